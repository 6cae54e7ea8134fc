/*
 * Shows the player and opponent scores as localized numbers and refreshes them from the shared
 * gameplay config when the display event fires. An update event first sets a one-shot flag, so the
 * next display event bounces both score animators and writes the points once. In the tutorial
 * scene every display event refreshes the scores whether or not the flag is set. Both handlers are
 * subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class ScoreUI : MonoBehaviour 
{
	public TextMeshProUGUI s1, s2;

	[SerializeField]
	private TextMeshProUGUI s1Label;
	[SerializeField]
	private TextMeshProUGUI s2Label;

	private Animator a1;
	private Animator a2;

	private bool isUpdating = false;
	// Use this for initialization
	void Start ()
	{
		NotificationCenter.Instance.UpdatePointsUIEvent += AllowPointUpdating;
		NotificationCenter.Instance.DisplayPointsUIEvent += UpdatePointsUI;

		a1 = s1.GetComponent<Animator>();
		a2 = s2.GetComponent<Animator>();

		s1Label.text = Localization.GetLocalizedString("Gameplay/score", "score") + ':';
		s2Label.text = Localization.GetLocalizedString("Gameplay/score", "score") + ':';
		s1.text = Localization.GetLocalizedNumber ( 0 );
		s2.text = Localization.GetLocalizedNumber (0);
	}

	private void AllowPointUpdating()
	{
		isUpdating = true;
		Debug.Log("AllowPointUpdating");
	}
	private void UpdatePointsUI()
	{
		// This runs only once per update event, because the flag is cleared below. Later display
		// events with no new update event skip this block.
		if (isUpdating)
		{
			Debug.Log("updating points");
            a1.SetTrigger("Bounce");
			a2.SetTrigger("Bounce");
			Debug.Log("updating points: " + MainConfig.Instance.gameplayConf.playerPoints + " " + MainConfig.Instance.gameplayConf.opponentPoints);
            SetP1Score(MainConfig.Instance.gameplayConf.playerPoints);
			SetP2Score(MainConfig.Instance.gameplayConf.opponentPoints);
			isUpdating = false;
		}
		// This check does not depend on the flag. In the tutorial, a display event after an update
		// event runs both blocks.
		if(SceneManager.GetActiveScene().name == "TutorialScene")
		{
            a1.SetTrigger("Bounce");
            a2.SetTrigger("Bounce");			
			SetP1Score(MainConfig.Instance.gameplayConf.playerPoints);
			SetP2Score(MainConfig.Instance.gameplayConf.opponentPoints);
			Debug.Log("Points: " + MainConfig.Instance.gameplayConf.playerPoints + " " + MainConfig.Instance.gameplayConf.opponentPoints);


		}

	}
	public void SetP1Score(int score)
	{
		s1.text = Localization.GetLocalizedNumber ( score );
	}

	public void SetP2Score(int score)
	{
		s2.text = Localization.GetLocalizedNumber(score);
	}

    void OnDestroy()
    {
        NotificationCenter.Instance.UpdatePointsUIEvent -= AllowPointUpdating;
        NotificationCenter.Instance.DisplayPointsUIEvent -= UpdatePointsUI;
    }
}
