/*
 * Steps through the intro states using reflection: NextState starts the coroutine whose method
 * name matches the current State value. Each coroutine shows a bubble instruction and raises one
 * of two flags that tell outside code whether a background click or a card click should advance.
 * It then polls every frame until GoToNextState moves state on, clears its flag and calls
 * NextState for the following state.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialStateMachine : MonoBehaviour
{
	public Tutorial tutorial;
	public State state;
	private bool nextStateOnBGClick = false;
	private bool nextStateOnCardClick = false;

	/// <summary>
	/// Set only by the first instance to wake; later instances leave it pointing at the first one.
	/// </summary>
	public static TutorialStateMachine Instance;

	public bool GetNextStateOnBGClick() { return nextStateOnBGClick; }
	public bool GetNextStateOnCardClick() { return nextStateOnCardClick; }

	public enum State
	{
		/// <summary>
		/// Numbering starts at 1 and the rest follow in declaration order, so state + 1 yields the
		/// next listed state, e.g. Welcome (2) to AskToClickFirstCard (3).
		/// </summary>
		NoState = 1,
		Welcome,
		AskToClickFirstCard,        
		ClickFirstCard,
		AskToClickSecondCard,
		ClickSecondCard,

		FoundPair,
		StartMatching,
		YourTurn,

		FirstMistake,
		OpponentTurn,
	}

	public void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
	}

	void Start ()
	{
		state = State.NoState;
		NextState();
	}

	/// <summary>
	/// Waits until outside code advances the state; Start only sets NoState and does not advance
	/// it.
	/// </summary>
	IEnumerator NoState()
	{
		Debug.Log("state 1");
		while (state == State.NoState)
		{
			yield return 0;
		}
		Debug.Log("state 31");
		NextState();
    }
	
	IEnumerator Welcome()
	{
		nextStateOnBGClick = true;
		Debug.Log("state 2");
		// The background-click flag is raised before this 0.7 second pause, so a click during the
		// pause can advance the state before the bubble appears.
		yield return new WaitForSeconds(0.7f);
		TutorialBubble.Instance.ShowNewInstruction("Welcome to Memory Friends! Click anywhere on screen to continue.", true);
		while (state == State.Welcome)
		{
			yield return 0;
		}
		nextStateOnBGClick = false;
		NextState();
    }

    IEnumerator AskToClickFirstCard()
    {
		nextStateOnCardClick = true;
		Debug.Log("state 3");
		TutorialBubble.Instance.ShowNewInstruction("See this card? How about you click it or something", true);
        while (state == State.AskToClickFirstCard)
        {
			yield return 0;
        }
		nextStateOnCardClick = false;
		NextState();
    }

    IEnumerator ClickFirstCard()
    {
		nextStateOnBGClick = true;
		Debug.Log("state 3");
		TutorialBubble.Instance.ShowNewInstruction("You have revealed your first card! Congratulations!", true);
        while (state == State.ClickFirstCard)
        {
			yield return 0;
        }
		nextStateOnBGClick = false;
		NextState();
    }

    IEnumerator AskToClickSecondCard()
    {
		nextStateOnCardClick = true;
		Debug.Log("state 3");
		TutorialBubble.Instance.ShowNewInstruction("Onward to the next grand adventure! Click the next tile!", true);
        while (state == State.AskToClickSecondCard)
        {
			yield return 0;
        }
		nextStateOnCardClick = false;
		NextState();
    }

    IEnumerator ClickSecondCard()
    {
		nextStateOnBGClick = true;
		Debug.Log("state 3");
		TutorialBubble.Instance.ShowNewInstruction("Amazing! You have found a pair! Your score has increased", true);
        while (state == State.ClickSecondCard)
        {
			yield return 0;
        }
		nextStateOnBGClick = false;
		NextState();
    }

    public void GoToNextState()
    {
		state = state + 1;
	}

	/// <summary>
	/// Only non-public instance methods are searched, so each state's coroutine must be a private
	/// instance method named exactly like its enum member.
	/// </summary>
	void NextState()
	{
		Debug.Log("state change: " + state);
		string methodName = state.ToString();
		System.Reflection.MethodInfo info =
		GetType().GetMethod(methodName, 
			System.Reflection.BindingFlags.NonPublic | 
			System.Reflection.BindingFlags.Instance);
		StartCoroutine((IEnumerator)info.Invoke(this, null));
	}
}
