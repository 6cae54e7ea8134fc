/*
 * Counts a lobby timer down once per second and, at zero, tells the matchmaking connection that
 * the session has started. Timer shows the clock and starts the countdown. A start-button
 * notification calls Stop, which hides the clock, shows the waiting text and sets a flag that
 * makes later countdowns end at once.
 */
using Newtonsoft.Json;
using System.Collections;
using TMPro;
using UnityEngine;

public class CustomizationClock : MonoBehaviour
{
    [SerializeField]
    private GameObject TimerObject;
    [SerializeField]
    private TextMeshProUGUI WaitingForPlayerText;

    public TextMeshProUGUI text;
    public int maxTime;

    /// <summary>
    /// Nothing here clears this flag, so a Timer call after Stop shows the clock but never counts.
    /// </summary>
    private bool stopped = false;

    Coroutine timerCoroutine;

    private void Start()
    {
        text.text = Localization.GetLocalizedNumber(maxTime);
        NotificationCenter.Instance.StartButtonClicked += Stop;

        TimerObject.SetActive(false);
        WaitingForPlayerText.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.StartButtonClicked -= Stop;
    }

    public void Timer()
    {
        TimerObject.SetActive(true);
        StartTimerCoroutine();
    }

    public void Stop()
    {
        TimerObject.SetActive(false);
        WaitingForPlayerText.gameObject.SetActive(true);
        StopAllCoroutines();
        stopped = true;
    }

    private void StartTimerCoroutine()
    {
        StopTimerCoroutine();
        timerCoroutine = StartCoroutine(TimerCoroutine());
    }

    public void StopTimerCoroutine()
    {
        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
            timerCoroutine = null;
        }
    }

    public IEnumerator TimerCoroutine()
    {
        if (!stopped)
        {
            // This decrements maxTime itself. For example, 3 displays 2, 1 and 0 over three
            // seconds, then the session starts.
            while (maxTime > 0)
            {
                yield return new WaitForSeconds(1f);

                maxTime--;
                text.text = Localization.GetLocalizedNumber(maxTime);
            }

            if (maxTime == 0)
            {
                MatchmakingSocketConnection.Instance.SessionStarted();
            }
        }
    }
}
