/*
 * Cancels matchmaking from a button, and ignores clicks unless the button has been made clickable.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// This class handles the cancel button actions.
/// </summary>
public class CancelSearchButonController : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI buttonText;
    private bool isClickable;

    private void Awake()
    {
        // The text field is optional, and the label is localized once in Awake.
        if (buttonText)
        {
            buttonText.text = Localization.GetLocalizedString("Gameplay/cancel_button", "Cancel");
        }
    }

    public void SetButtonClickable(bool setClickable)
    {
        isClickable = setClickable;
    }

    public void OnCancelButtonClicked()
    {
        // The flag is cleared after cancelling, so later clicks do nothing until
        // SetButtonClickable(true) runs again.
        if (isClickable)
        {
            CancelSearch();
            isClickable = false;
        }
    }


    /// <summary>
    /// Calling this directly skips the clickable check.
    /// </summary>
    public void CancelSearch()
    {
        MatchmakingSocketConnection.Instance.NukeTheSearch();
        AudioMgr.instance.PlayButtonSting();
    }
}
