/*
 * Shows the "your turn" and "opponent's turn" banner in response to NotificationCenter events for
 * normal play, pair results and tutorial steps. Start subscribes and OnDestroy unsubscribes the
 * same handlers. Every display path activates the YourTurn panel, sets its text, and restarts the
 * PopUpYourTurn animation from the beginning.
 */
using UnityEngine;
using TMPro;

public class YourTurnUI : MonoBehaviour {

public YourTurn yourTurnPanel;

/// <summary>
/// Cleared only after the tutorial's first banner actually shows, so earlier calls before gameplay
/// starts do not use it up.
/// </summary>
bool firstTutorialTurn = true;

/// <summary>
/// Counts opponent banners in a row. The opponent's name is written only while it is 1, and
/// StartTurn resets it to 1 on the player's turn.
/// </summary>
int enemyTurns = 1;

	void Start () {
        NotificationCenter.Instance.StartMessageEvent += StartTurn;
        NotificationCenter.Instance.PairMessage += PopUp;
        NotificationCenter.Instance.TutorialPair += TutorialPopUp;
        NotificationCenter.Instance.TutorialNoMatch += TutorialPopUpInstant;
        NotificationCenter.Instance.TutorialYourTurn += FirstTutorialTurn;
        NotificationCenter.Instance.SinglePlayerModeEvent += SinglePlayerMode;
    }

    public void PopUp(string message)
    {   
        yourTurnPanel.ActivateText();
        yourTurnPanel.gameObject.SetActive(true);
        yourTurnPanel.ChangeText(message);
        // Layer -1 with normalized time 0 restarts the state from its start even if it is already
        // playing.
        yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
    }

    void FirstTutorialTurn()
    {
        if(firstTutorialTurn)
        {
            if(TutorialConfig.gameplayStarted)
            {
            Debug.Log("First turn");
            yourTurnPanel.ActivateText();
            yourTurnPanel.gameObject.SetActive(true);
            yourTurnPanel.ChangeText(Localization.GetLocalizedString("Gameplay/your_turn", "Your turn"));
            yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
            firstTutorialTurn = false;
            }
        }
    }

    public void StartTurn()
    {
        yourTurnPanel.ActivateText();
        // Player's turn: the timer resets, and the banner shows when there is no earlier result or
        // the last one was invalid. A valid last result gives no banner.
        if(MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn)
        {
            
            TimerUI.Instance.ResetTimer();
            if(LastTurnResult.turnResult != null)
            {
                if(!LastTurnResult.turnResult.valid)
                {
                    yourTurnPanel.gameObject.SetActive(true);
                    yourTurnPanel.ChangeText(Localization.GetLocalizedString("Gameplay/your_turn", "Your turn"));
                    yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
                }
            }
            else
            {
                yourTurnPanel.gameObject.SetActive(true);
                yourTurnPanel.ChangeText(Localization.GetLocalizedString("Gameplay/your_turn", "Your turn"));
                yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
            }
            enemyTurns = 1;
        }
        else if(LastTurnResult.turnResult != null)
        {
        // Opponent's turn: shown only after an invalid previous result. A null result shows
        // nothing.
        if(!LastTurnResult.turnResult.valid)
            {yourTurnPanel.gameObject.SetActive(true);
        // Removes the '+' from the template and then puts the player-two username in place of the
        // "opponent's name" placeholder.
        string s = Localization.GetLocalizedString("Gameplay/opponent's_turn", "opponent's name + 'S TURN").Replace("+", string.Empty);
        // Later opponent turns replay the animation with the text already on the panel.
        if(enemyTurns == 1)
        {
        yourTurnPanel.ChangeText(s.Replace("opponent's name", ServerConnectionConfig.p2username));
        }
        yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
        enemyTurns++;
        }
        }
    }

    public void TutorialPopUp()
    {
        if(TutorialConfig.gameplayStarted)
        {
        // Invoke finds the method by its string name, so renaming DelayedTutorialPopUp stops both
        // delayed calls with no compile error.
        Invoke("DelayedTutorialPopUp", 1.6f);
        }
    }
    public void TutorialPopUpInstant()
    {
        if(TutorialConfig.gameplayStarted)
        {
        // The shorter 0.3 s delay is used for the no-match event, against 1.6 s after a pair.
        Invoke("DelayedTutorialPopUp", 0.3f);
        }
    }

    void DelayedTutorialPopUp()
    {
        yourTurnPanel.ActivateText();
        // After a match on the player's turn, no banner is shown.
        if(TutorialConfig.playerTurn)
        {
            if(!TutorialConfig.matchedLast)
            {
        yourTurnPanel.gameObject.SetActive(true);
        yourTurnPanel.ChangeText(Localization.GetLocalizedString("Gameplay/your_turn", "Your turn"));
        yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
            }
        }
        else
        {
        // On the bot's turn the panel is shown, with the bot's name, only if the last move was not
        // a match.
        yourTurnPanel.gameObject.SetActive(!TutorialConfig.matchedLast);
        string botName = Localization.GetLocalizedString("bot_name","CHARLIE");
        string s = Localization.GetLocalizedString("Gameplay/opponent's_turn", "opponent's name + 'S TURN").Replace("+", string.Empty);
        if(!TutorialConfig.matchedLast)
        yourTurnPanel.ChangeText(s.Replace("opponent's name", botName));
        yourTurnPanel.gameObject.GetComponent<Animator>().Play("PopUpYourTurn", -1, 0f);
        }
    }

    void SinglePlayerMode()
    {
        // From this event on, start messages no longer show banners. The same removal in OnDestroy
        // is harmless, since removing a handler that is not subscribed does nothing.
        NotificationCenter.Instance.StartMessageEvent -= StartTurn;
    }

    void OnDestroy(){
        NotificationCenter.Instance.StartMessageEvent -= StartTurn;
         NotificationCenter.Instance.PairMessage -= PopUp;
        NotificationCenter.Instance.TutorialPair -= TutorialPopUp;
        NotificationCenter.Instance.TutorialNoMatch -= TutorialPopUpInstant;
        NotificationCenter.Instance.TutorialYourTurn -= FirstTutorialTurn;
        NotificationCenter.Instance.SinglePlayerModeEvent  -= SinglePlayerMode;
    }
}
