/*
 * Runs a per-turn countdown clock. Turn-start and sync notifications reset the remaining time and
 * restart one coroutine, which lowers the time each frame, sends it to TimerUI, and fires the
 * clock's "ChangeTurn" trigger when it reaches zero. Resuming after an app pause subtracts the
 * wall-clock seconds spent paused. It also passes the clock's scale-down completion on through its
 * own static event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimerController : MonoBehaviour {

    public Animator clockAnimator;
    [SerializeField] RectTransform clockTransform;
    public Transform yourTurn;
    private float duration;
    private float currentTime;
    /// <summary>
    /// Starts true, so no countdown runs until a turn starts. Setting it true ends the coroutine
    /// loop on its next pass.
    /// </summary>
    private bool hasEnded = true;
    private Coroutine lastRoutine;
    /// <summary>
    /// Set in Start to the length of the clip named "PopUpYourTurn". If no clip has that name it
    /// stays 0.
    /// </summary>
    private float animLength;
    private int pauseTime = 0;
    private System.DateTime pauseTimeStart;

    void Start() {
        Animator animator = yourTurn.GetComponent<Animator>();
        RuntimeAnimatorController ac = animator.runtimeAnimatorController;
        for (int i = 0; i < ac.animationClips.Length; i++) {
            if (ac.animationClips[i].name == "PopUpYourTurn") {
                animLength = ac.animationClips[i].length;
            }
        }
        NotificationCenter.Instance.FinishMessageEvent += StopCountdown;
        NotificationCenter.Instance.SyncEvent += StartTimerOnSync;
        NotificationCenter.Instance.TurnStartEvent += StartTimer;
        NotificationCenter.Instance.SinglePlayerModeEvent += HideClock;
        NotificationCenter.Instance.AFK += HideClock;
        EndTurnCounter.cunterScaleAnimationFinished += StartClockScaleAnimation;
    }

    public void HideClock() {
        clockAnimator.gameObject.SetActive(false);
    }

    void OnDestroy() {
        NotificationCenter.Instance.FinishMessageEvent -= StopCountdown;
        NotificationCenter.Instance.SyncEvent -= StartTimerOnSync;
        NotificationCenter.Instance.TurnStartEvent -= StartTimer;
        EndTurnCounter.cunterScaleAnimationFinished -= StartClockScaleAnimation;
        NotificationCenter.Instance.AFK -= HideClock;
        NotificationCenter.Instance.SinglePlayerModeEvent -= HideClock;
    }

    void OnApplicationPause(bool isPaused) {
        if (isPaused == true) {
            pauseTimeStart = System.DateTime.Now;
        } else {
            // The int cast drops fractions, so a 4.9-second pause subtracts 4 seconds.
            pauseTime = (int)(System.DateTime.Now - pauseTimeStart).TotalSeconds;
            Debug.Log("pause time: " + pauseTime);
            NotificationCenter.Instance.NewLogMessage("pause time: " + pauseTime);
            SyncTimer(pauseTime);
        }
    }

    void SyncTimer(int time) {
        // Can push currentTime below zero, and the countdown then ends on its next frame.
        currentTime -= time;
    }

    public float GetDuration() {
        return duration;
    }

    /// <summary>
    /// The remaining time always restarts at the configured turnTime, whatever argument is passed.
    /// </summary>
    void StartTimer(double turnStartUTC) {
        duration = MainConfig.Instance.gameplayConf.turnTime;
        TimerUI.Instance.ResetTimer();
        TimerUI.Instance.SetMaxTime(duration);
        currentTime = duration;
        clockAnimator.SetTrigger("TurnChanged");
        if (hasEnded) {
            hasEnded = false;
        }
        // Stopping the previous coroutine keeps a single loop lowering currentTime. Two loops
        // would drain it twice as fast.
        if (lastRoutine != null) {
            this.StopCoroutine(lastRoutine);
            lastRoutine = null;
        }
        // The myTurn flag is read once here, so a change in gameplay state mid-turn does not reach
        // UpdateTimer.
        lastRoutine = StartCoroutine(this.CountDown(MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn));
    }

    void StartTimerOnSync(float timeLeft) {
        duration = MainConfig.Instance.gameplayConf.turnTime;
        TimerUI.Instance.ResetTimer();
        TimerUI.Instance.SetMaxTime(duration);
        // The clock resumes from the synced remaining time, while the UI's maximum stays the full
        // turnTime.
        currentTime = timeLeft;
        clockAnimator.SetTrigger("TurnChanged");
        if (hasEnded) {
            hasEnded = false;
        }
        if (lastRoutine != null) {
            this.StopCoroutine(lastRoutine);
            lastRoutine = null;
        }
        lastRoutine = StartCoroutine(this.CountDown(MainConfig.Instance.gameplayConf.gameplayState == GameplayState.PlayerTurn));
    }

    IEnumerator CountDown(bool myTurn) {
        while (!hasEnded) {
            // Yielding first means the first decrement happens on the frame after the start.
            yield return null;
            currentTime -= Time.deltaTime;
            if (currentTime > 0) {
              TimerUI.Instance.UpdateTimer(currentTime, myTurn);
            }
            if (currentTime <= 0) {
                // StopCountdown may set hasEnded during the yield, and this check then skips the
                // ChangeTurn trigger.
                if (!hasEnded) {
                  clockAnimator.SetTrigger("ChangeTurn");
                }
                hasEnded = true;
                
            }
        }
    }

    public void StopCountdown() {
        hasEnded = true;
    }

    public static event NotificationCenter.BoolEventHandler clockScaleAnimationFinished;

    public void StartClockScaleAnimation(ScaleAnimationParameters parameters, bool UpScaleAnimation) {
        // Only a scale-down subscribes to the completion event, so only a scale-down leads to
        // clockScaleAnimationFinished(true).
        if (!UpScaleAnimation) {
            ScaleAnimation.ScaledAnimationFinished += OnScaledDownAnimationFinished;
        }
        ScaleAnimation.Instance.StartScaleAnimation(clockTransform, parameters);
    }

    public virtual void OnScaledDownAnimationFinished() {
        if (clockScaleAnimationFinished != null) {
            clockScaleAnimationFinished(true);
            // The unsubscribe sits inside the listener check, so the handler stays attached when
            // there is no listener.
            ScaleAnimation.ScaledAnimationFinished -= OnScaledDownAnimationFinished;
        }
    }
}
