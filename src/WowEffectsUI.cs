/*
 * Turns gameplay notifications into short on-screen praise. Handlers subscribed in Start and
 * removed in OnDestroy either pass text to NotificationCenter.OnPair or set wowEffectsText and
 * show it for two real-time seconds. Streak messages read MainConfig's successInRow counter and
 * need a streak of at least two.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WowEffectsUI : MonoBehaviour
{
    public GameObject wowEffectsText;
    public GameObject yourTurnPanel;

    void Start()
    {
        NotificationCenter.Instance.WowEffectsEvent += DisplayMatchedInARowMessage;
        NotificationCenter.Instance.BoosterSuccessfulUseEvent += DisplayBoosterSuccessfulUseMessage;
        NotificationCenter.Instance.WowEffectsSoCloseEvent += DisplayWowEffectsSoCloseEvent;
        NotificationCenter.Instance.LevelUpEvent += DisplayLevelUp;
        NotificationCenter.Instance.GainXpEvent += DisplayXpGained;        
    }

    private void DisplayLevelUp()
    {
        NotificationCenter.Instance.OnPair("Level up!");
    }

    private void DisplayXpGained()
    {
        // Example: an xpGained of 25 produces "XP + 25".
        NotificationCenter.Instance.OnPair("XP + " + MainConfig.Instance.gameplayConf.xpGained);
    }

    private void DisplayWowEffectsSoCloseEvent()
    {
        wowEffectsText.GetComponent<Text>().text = "So close!";
        StartCoroutine(ShowWowEffects());
    }

    private static string[] feedbackPool =
    {
        "Well played!",
        "Nice move!",
        "Tactical!"
    };

    private void DisplayBoosterSuccessfulUseMessage()
    {
        // A booster success only earns praise during a streak of two or more.
        if (MainConfig.Instance.gameplayConf.successInRow < 2)
        {
            return;
        }

        // Unity's integer Random.Range excludes the upper bound, so the index is 0, 1 or 2.
        var rnd = Random.Range(0, feedbackPool.Length);

        wowEffectsText.GetComponent<Text>().text = feedbackPool[rnd];

        StartCoroutine(ShowWowEffects());
    }

    private IEnumerator ShowWowEffects()
    {
        wowEffectsText.SetActive(true);
        // Real-time waiting keeps the two seconds unchanged when Time.timeScale is altered or
        // zero.
        yield return new WaitForSecondsRealtime(2.0f);
        wowEffectsText.SetActive(false);
    }

    public void DisplayMatchedInARowMessage()
    {
        string message = string.Empty;

        if (MainConfig.Instance.gameplayConf.successInRow < 2)
        {
            return;
        }

        // A streak of 2 gives "Nice!", 3 gives "Awesome!", 4 gives "OMG!", and 5 or more gives "On
        // Fire!".
        switch (MainConfig.Instance.gameplayConf.successInRow)
        {
            case 2:
                message = "Nice!";
                break;
            case 3:
                message = "Awesome!";
                break;
            case 4:
                message = "OMG!";
                break;
            default:
                message = "On Fire!";
                break;
        }
        NotificationCenter.Instance.OnPair(message);
        Debug.Log("Wow effects " + MainConfig.Instance.gameplayConf.successInRow);
    }

    public void DisplayGameOverParticles()
    {
        Debug.Log("Game over particles were displayed");
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.WowEffectsEvent -= DisplayMatchedInARowMessage;
        NotificationCenter.Instance.BoosterSuccessfulUseEvent -= DisplayBoosterSuccessfulUseMessage;
        NotificationCenter.Instance.WowEffectsSoCloseEvent -= DisplayWowEffectsSoCloseEvent;
        NotificationCenter.Instance.LevelUpEvent -= DisplayLevelUp;
        NotificationCenter.Instance.GainXpEvent -= DisplayXpGained;    
    }
}
