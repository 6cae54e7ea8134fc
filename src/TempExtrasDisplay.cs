/*
 * Shows the last turn's coin and diamond extras as text on each turn message and schedules
 * HideExtras after displayDuration seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TempExtrasDisplay : MonoBehaviour
{
    public Text extrasDisplayText;
    public float displayDuration = 3f;

    private void Start()
    {
        HideExtras();
        NotificationCenter.Instance.TurnMessageEvent += DisplayExtras;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.TurnMessageEvent -= DisplayExtras;
    }

    private void DisplayExtras()
    {
        // Cancels the pending hide from the previous turn so the new text gets the full duration.
        CancelInvoke("HideExtras");
        string extras = string.Empty;
        ProgressionItemInterface[] extrasArray = LastTurnResult.turnResult.extras;
        if (extrasArray.Length > 0)
        {
            for (int i = 0; i < extrasArray.Length; i++)
            {
                if (ShouldDisplay(extrasArray[i].type))
                {
                    // Writes one line per shown extra as name: type: value; with none, the text is
                    // set empty but still enabled.
                    extras += extrasArray[i].name + ": " + extrasArray[i].type + ": " + extrasArray[i].value + "\n";
                }
            }
        }
        extrasDisplayText.text = extras;
        extrasDisplayText.enabled = true;
        Invoke("HideExtras", displayDuration);
    }

    private bool ShouldDisplay(string type)
    {
        // Exact, case-sensitive match against diamonds and coins.
        string[] types = { "diamonds", "coins" };

        foreach (var t in types)
        {
            if (type == t)
            {
                return true;
            }
        }

        return false;
    }

    private void HideExtras()
    {
    }
}
