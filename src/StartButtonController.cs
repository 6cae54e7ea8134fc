/*
 * Start button that localizes its label on Awake and reacts to clicks only after
 * SetButtonClickable(true). A click starts the matchmaking session, plays a sound, raises the
 * start-click notification and then locks the button again, so each enabling allows one click.
 */
using UnityEngine;
using TMPro;

public class StartButtonController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI buttonText;

    private bool isClickable = false;

    private void Awake()
    {
        buttonText.text = Localization.GetLocalizedString("Gameplay/start_button", "Start");
    }

    public void SetButtonClickable(bool setClickable)
    {
        isClickable = setClickable;
    }

    public void OnStartButtonClicked()
    {
        if (isClickable)
        {
            Ready();
            NotificationCenter.Instance.OnStartButtonClicked();
            isClickable = false;
        }
    }

    public void Ready()
    {
        MatchmakingSocketConnection.Instance.SessionStarted();
        AudioMgr.instance.PlayButtonSting();
    }
}
