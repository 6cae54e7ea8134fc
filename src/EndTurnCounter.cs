/*
 * Shows an end-of-turn countdown and scales the end-turn panel in and out. A countdown request,
 * which is subscribed in Start only when the feature flag allows it, shrinks the timer clock and
 * starts a coroutine that ticks the shown number down to zero, pulsing it on each tick. At zero
 * the panel scales down. When ScaleAnimation then reports it has finished, the static
 * cunterScaleAnimationFinished event is raised with the scale-up settings. The panel also scales
 * whenever the timer's clock animation finishes, and single-player mode drops further countdown
 * requests.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class EndTurnCounter : MonoBehaviour
{
    /// <summary>
    /// Raised from OnScaledUpAnimationFinished with the scale-up parameters and true; being static,
    /// listeners need no reference to this component.
    /// </summary>
    public static event NotificationCenter.ScaleAnimationEventHandler cunterScaleAnimationFinished;

    /// <summary>
    /// Number of ticks the counting time is split into; with 0 the loop is skipped and the panel
    /// scales down at once.
    /// </summary>
    [SerializeField] private int numberOfTheCounting = 3;
    [SerializeField] private TextMeshProUGUI counterText;

    [SerializeField] private RectTransform endTurnTransforn;
    [SerializeField] private RectTransform textNumberTransfor;

    [Tooltip("Animation duration in seconds")]
    [SerializeField] private float scaleDownTime = 0.5f;
    [Tooltip("Proportions of animation scale for each axies")]
    [SerializeField] private Vector3 downAnimationProportion = Vector3.one;
    [SerializeField] private AnimationCurve scaleDownAnimation;

    [Tooltip("Animation duration in seconds")]
    [SerializeField] private float scaleUpTime = 0.5f;
    [Tooltip("Proportions of animation scale for each axies")]
    [SerializeField] private Vector3 upAnimationProportion = Vector3.one;
    [SerializeField] private AnimationCurve scaleUpAnimation;

    [SerializeField] private AnimationCurve scaleDownNumAnim;

    [SerializeField] private Animator countdownAnimator;
    [SerializeField] private string bounceAnimationTrigger = "bounce";

    private Coroutine countingCoroutine;

    private void Start()
    {
        // Without the flag no countdown is ever started, but the clock-animation subscription
        // below still scales the panel.
        if (FeatureStatusConfig.featuresStatusConfig.displayEndOfRoundCountdown)
        {
            NotificationCenter.Instance.StartEndTurnCounting += StartEndTurnCounter;
            NotificationCenter.Instance.SinglePlayerModeEvent += DisableCounter;
        }

        // The clock event hands over a bool that picks between the scale-up and scale-down
        // settings in StartScaleAnimation.
        TimerController.clockScaleAnimationFinished += StartScaleAnimation;

        // The panel starts invisible at zero scale until a scale-up runs.
        endTurnTransforn.localScale = Vector3.zero;
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added to a C# event does nothing, so this is fine even
        // when the feature flag skipped the subscription.
        NotificationCenter.Instance.StartEndTurnCounting -= StartEndTurnCounter;
        NotificationCenter.Instance.SinglePlayerModeEvent -= DisableCounter;
        TimerController.clockScaleAnimationFinished -= StartScaleAnimation;
    }

    /// <summary>
    /// Shrinks the clock with the scale-down settings, passing false, and then starts the countdown
    /// over the same counting time.
    /// </summary>
    private void StartEndTurnCounter(float countingTime)
    {
        ScaleAnimationParameters parameters = new ScaleAnimationParameters(scaleDownAnimation,
            downAnimationProportion, scaleDownTime);
        GameplayUIReferences.Instance.timerController.StartClockScaleAnimation(parameters, false);
        StartCountingCoroutine(countingTime);
    }

    private void StartCountingCoroutine(float countingTime)
    {
        // A repeated request replaces the stored handle with the new countdown.
        if (countingCoroutine != null)
        {
            StopCoroutine(countingCoroutine);
            countingCoroutine = null;
        }
        
        // The coroutine runs on the shared CorrutineHelper instance rather than on this component.
        countingCoroutine = CorrutineHelper.Instance.MyStartCorrutin(Counting(countingTime));
    }

    private IEnumerator Counting(float countingTime)
    {
        // For example, 3 seconds over 3 ticks gives 1-second intervals, showing 3, 2, 1 and then
        // 0.
        float countingInterval = countingTime / numberOfTheCounting;

        int counter = numberOfTheCounting;
        counterText.text = Localization.GetLocalizedNumber(counter);
        // Each number pulse lasts exactly one interval, so a pulse ends as the next number
        // appears.
        ScaleAnimationParameters parameters = new ScaleAnimationParameters(scaleDownNumAnim, Vector3.one, countingInterval);

        while (counter > 0)
        {
            ScaleAnimation.Instance.StartScaleAnimation(textNumberTransfor, parameters);
            yield return new WaitForSeconds(countingInterval);
            counter--;
            counterText.text = Localization.GetLocalizedNumber(counter);
            // Resets the scale so the next pulse starts from full size.
            textNumberTransfor.localScale = Vector3.one;
        }

        StartScaleAnimation(false);
    }

    /// <summary>
    /// True uses the scale-up settings. False uses the scale-down settings and also hooks
    /// OnScaledUpAnimationFinished to ScaleAnimation's static finished event.
    /// </summary>
    public void StartScaleAnimation(bool UpScaleAnimation)
    {
        ScaleAnimationParameters parameters;
        if (UpScaleAnimation) 
        {
            parameters = new ScaleAnimationParameters(scaleUpAnimation, upAnimationProportion, scaleUpTime);
        } 
        else 
        {
            parameters = new ScaleAnimationParameters(scaleDownAnimation, downAnimationProportion, scaleDownTime);
            // The handler removes itself only when cunterScaleAnimationFinished has listeners, so
            // each call with false adds one more subscription until then.
            ScaleAnimation.ScaledAnimationFinished += OnScaledUpAnimationFinished;
        }

        ScaleAnimation.Instance.StartScaleAnimation(endTurnTransforn, parameters);
    }

    /// <summary>
    /// Only stops new countdowns; scaling driven by the clock event keeps working.
    /// </summary>
    private void DisableCounter()
    {
        NotificationCenter.Instance.StartEndTurnCounting -= StartEndTurnCounter;
    }

    public void OnHideAnimationEnd()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Forwards the end of the scale-down as cunterScaleAnimationFinished, carrying the scale-up
    /// settings for the listener to use next.
    /// </summary>
    public virtual void OnScaledUpAnimationFinished()
    {
        if (EndTurnCounter.cunterScaleAnimationFinished != null)
        {
            ScaleAnimationParameters parameters = new ScaleAnimationParameters(scaleUpAnimation,
                upAnimationProportion, scaleUpTime);
            EndTurnCounter.cunterScaleAnimationFinished(parameters, true);     // is ending is always true for now.
            ScaleAnimation.ScaledAnimationFinished -= OnScaledUpAnimationFinished;
        }
    }
}
