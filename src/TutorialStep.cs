/// <summary>
/// Models tutorial steps as objects that subscribe to NotificationCenter events, show their visuals
/// through events, and say which step follows. Outside code calls InitListeners and InitVisuals,
/// reads GetDelay, and asks GetNextStep for the successor. A step leaves either through
/// GoToNextStep, which unsubscribes and raises OnGoToNextStep, or by unsubscribing itself and
/// raising OnGoToStep with a chosen step; that second route is how card attempts branch into
/// Success or Failure. From LoginStep the chain runs to VsStep, then Gameplay, then GameOver, whose
/// null successor ends it.
/// </summary>
abstract public class TutorialStep
{
	protected abstract void UpdateVisuals();
	protected abstract void AddListeners();
	protected abstract void RemoveListeners();
	abstract public TutorialStep GetNextStep();

	/// <summary>
	/// Zero unless overridden; the steps here use 0, 0.5 or 2 seconds.
	/// </summary>
	virtual protected float delay { get { return 0; } }

	public void InitListeners()
	{
		AddListeners();
	}

	public void InitVisuals()
	{
		UpdateVisuals();
	}

	/// <summary>
	/// Listeners are removed before the event is raised, so this step stops reacting before its
	/// successor takes over.
	/// </summary>
	protected void GoToNextStep()
    {
		UnityEngine.Debug.Log("Went to next step");
		RemoveListeners();
		NotificationCenter.Instance.OnGoToNextStep();
	}

	public float GetDelay()
	{
		return delay;
	}
}

public class FirstStep : TutorialStep
{
	protected override float delay { get { return 0.5f; } }

	protected override void AddListeners()
	{
		NotificationCenter.Instance.TutorialMistake += Mistake;
		NotificationCenter.Instance.TutorialSuccess += Match;
	}

	/// <summary>
	/// A miss moves to Failure, whose handlers repeat this same branching until a match.
	/// </summary>
	public void Mistake()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new Failure());
	}

	public void Match()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new Success());
	}

	public override TutorialStep GetNextStep()
	{
		return new Gameplay();
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.TutorialMistake -= Mistake;
		NotificationCenter.Instance.TutorialSuccess -= Match;
	}

	protected override void UpdateVisuals()
	{
		NotificationCenter.Instance.OnShowBubble("step_1");
	}
}


public class Success : TutorialStep
{
	protected override float delay { get { return 0.5f; } }

	protected override void AddListeners()
	{
		NotificationCenter.Instance.TutorialMistake += Mistake;
		NotificationCenter.Instance.TutorialSuccess += Match;
	}

	public void Mistake()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new Failure());
	}

	/// <summary>
	/// A match while in Success moves on to profile creation instead of to the GetNextStep result.
	/// </summary>
	public void Match()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new LoginStep());
	}

	public override TutorialStep GetNextStep()
	{
		return new Gameplay();
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.TutorialMistake -= Mistake;
		NotificationCenter.Instance.TutorialSuccess -= Match;
	}

	protected override void UpdateVisuals()
	{
		NotificationCenter.Instance.OnShowBubble("step_3");
    }
}

public class Failure : TutorialStep
{
	protected override float delay { get { return 0.5f; } }

	protected override void AddListeners()
	{
		NotificationCenter.Instance.TutorialMistake += Mistake;
		NotificationCenter.Instance.TutorialSuccess += Match;
	}

	public override TutorialStep GetNextStep()
	{
		return new Gameplay();
	}

	public void Mistake()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new Failure());
	}

	public void Match()
	{
		RemoveListeners();
		NotificationCenter.Instance.OnGoToStep(new Success());
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.TutorialMistake -= Mistake;
		NotificationCenter.Instance.TutorialSuccess -= Match;
	}

	protected override void UpdateVisuals()
	{
		// Gives the turn back to the player before showing the retry bubble.
		NotificationCenter.Instance.OnTutorialYourTurn();
		NotificationCenter.Instance.OnShowBubble("step_2");
	}
}

public class LoginStep : TutorialStep
{
	protected override float delay { get { return 0.5f; } }

	protected override void AddListeners()
	{
		// A created profile triggers the shared GoToNextStep, and the successor is VsStep.
		NotificationCenter.Instance.ProfileCreated += GoToNextStep;
	}

	public override TutorialStep GetNextStep()
	{
		return new VsStep();
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.ProfileCreated -= GoToNextStep;
	}

	protected override void UpdateVisuals()
	{
		NotificationCenter.Instance.OnShowBubble("step_4");
		NotificationCenter.Instance.OnPopUpProfile();
	}
}

public class VsStep : TutorialStep
{
	protected override float delay { get { return 0; } }

	/// <summary>
	/// Subscribes to nothing, so nothing in this class moves the tutorial past this step.
	/// </summary>
	protected override void AddListeners()
    {
	}

	public override TutorialStep GetNextStep()
	{
		return new Gameplay();
	}

	protected override void RemoveListeners()
	{
	}

	protected override void UpdateVisuals()
	{
		NotificationCenter.Instance.OnTutorialShowBoosters();
	}
}

public class Gameplay : TutorialStep
{
	protected override float delay { get { return 0; } }

	protected override void AddListeners()
	{
		NotificationCenter.Instance.TutorialDone += GoToNextStep;
	}

	public override TutorialStep GetNextStep()
	{
		return new GameOver();
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.TutorialDone -= GoToNextStep;
	}

	/// <summary>
	/// Names are set before OnTutorialSetPlayers so that listeners see the profile name and the
	/// fixed opponent name; gameplay starts last, after the bubble is hidden.
	/// </summary>
	protected override void UpdateVisuals()
	{
		ServerConnectionConfig.p1username = ProfileConfig.userProfile.name;
		ServerConnectionConfig.p2username = "CHARLIE";
		NotificationCenter.Instance.OnTutorialSetPlayers();
		NotificationCenter.Instance.OnTutorialYourTurn();
		NotificationCenter.Instance.OnHideBubble();
		NotificationCenter.Instance.OnStartTutorialGameplay();
	}
}

public class GameOver : TutorialStep
{
	protected override float delay { get { return 2f; } }

	protected override void AddListeners()
	{
		NotificationCenter.Instance.TutorialCanvasClick += GoToNextStep;
	}

	public override TutorialStep GetNextStep()
	{
		// A null successor marks the end of the step chain.
		return null;
	}

	protected override void RemoveListeners()
	{
		NotificationCenter.Instance.TutorialCanvasClick -= GoToNextStep;
	}

	protected override void UpdateVisuals()
	{
		NotificationCenter.Instance.OnTutorialToWelcome();
	}
}
