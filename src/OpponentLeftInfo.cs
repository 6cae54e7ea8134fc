/*
 * Shows a localized message, with the key doubling as the default text, and hides it after five
 * seconds.
 */
using UnityEngine;
using TMPro;

public class OpponentLeftInfo : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI textComponent; 
    float hideDelay = 5;

    public void Display(string message)
    {
       textComponent.SetText(Localization.GetLocalizedString(message,message));
        gameObject.SetActive(true);
        // Each call schedules its own Hide. A second Display within five seconds is therefore cut
        // short by the first timer.
        Invoke("Hide", hideDelay);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
