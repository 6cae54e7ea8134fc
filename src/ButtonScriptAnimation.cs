/*
 * Scales a target transform along animation curves in answer to pointer events: a press curve on
 * down or re-enter, a release curve on exit or drag start, a bounce on click. Each new animation
 * stops the running one and blends from the current scale factor into the new curve, so switching
 * mid-animation does not jump. Starting a drag turns the button's interactivity off, and releasing
 * it (end drag) or a new pointer-down turns it back on. While isInteractable is false, no
 * animation starts.
 */
using System.Collections;
using ScriptableObjectsArchitecture;
using UnityEngine;
using UnityEngine.UI;

public class ButtonScriptAnimation : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private Button targetButton;

    [SerializeField] private AnimationCurveReference bouncingCurve;
    [SerializeField] private AnimationCurveReference pressCurve;
    [SerializeField] private AnimationCurveReference releaseCurve;

    /// <summary>
    /// Example: a curve whose last key is at 0.3 s with blendDuration 0.2 blends over the first
    /// 0.06 s.
    /// </summary>
    [Tooltip("A fraction of the duration of current AnimationCurve")]
    [Range(0, 1f)]
    [SerializeField] private float blendDuration = 0.2f;

    public bool isInteractable = true;

    /// <summary>
    /// The current scale multiplier, kept between animations so the next one can blend from it. 1
    /// means baseScale.
    /// </summary>
    private float evaluation = 1f;
    private bool isPointerDown;
    private Vector3 baseScale = new Vector3(0f, 0f, 0f);
    private Coroutine animationCoroutine;

    private void Awake()
    {
        // The scale at Awake is the reference that every curve value multiplies.
        baseScale = target.localScale;
    }

    public void OnPointerClick()
    {
        StartAnimationCoroutine(bouncingCurve.Value);
    }

    public void OnPointerDown()
    {
        isPointerDown = true;

        if (targetButton != null)
        {
            // A new press undoes the non-interactable state left by a drag.
            isInteractable = true;
            targetButton.interactable = true;
        }

        StartAnimationCoroutine(pressCurve.Value);
    }

    public void OnPointerUp()
    {
        isPointerDown = false;
    }

    public void OnPointerEnter()
    {
        if (!isPointerDown)
        {
            return;
        }

        StartAnimationCoroutine(pressCurve.Value);
    }

    public void OnPointerExit()
    {
        if (!isPointerDown)
        {
            return;
        }

        StartAnimationCoroutine(releaseCurve.Value);
    }

    public void DefocusOnBeginDrag()
    {
        if (!isPointerDown)
        {
            return;
        }

        // Plays the release curve before disabling, since StartAnimationCoroutine skips animations
        // once isInteractable is false.
        StartAnimationCoroutine(releaseCurve.Value);

        if (targetButton != null)
        {
            isInteractable = false;
            targetButton.interactable = false;
        }
    }

    public void InteractableOnEndDrag()
    {
        if (targetButton != null)
        {
            isInteractable = true;
            targetButton.interactable = true;
        }
    }

    private void StartAnimationCoroutine(AnimationCurve animationCurve)
    {
        // Only one animation runs at a time. The old one stops wherever it is and its evaluation
        // becomes the next start point.
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
            animationCoroutine = null;
        }

        if (isInteractable)
        {
            if (gameObject.activeInHierarchy == true)
            {
                animationCoroutine = StartCoroutine(AnimationCoroutine(animationCurve));
            }
            else
            {
                // Coroutines cannot start on an inactive object, so the scale snaps back to its
                // base instead.
                target.localScale = baseScale;
            }
        }
    }

    private IEnumerator AnimationCoroutine(AnimationCurve animationCurve)
    {
        float time = 0f;

        float curveTime = GetCurveTime(animationCurve);
        float blendTime = curveTime * blendDuration;

        float startEvaluation = evaluation;

        while (time < curveTime)
        {
            // Weight time/blendTime rises from 0 to 1, moving from the previous factor to the
            // curve's own value. Past blendTime the curve is followed exactly.
            evaluation = Mathf.Lerp(startEvaluation, animationCurve.Evaluate(time), Mathf.Clamp01(time / blendTime));
            target.localScale = baseScale * evaluation;

            time += Time.deltaTime;

            yield return null;
        }

        // Ends exactly on the last key's value, since frame steps usually overshoot the curve's
        // end time.
        evaluation = animationCurve.keys[animationCurve.length - 1].value;
        target.localScale = baseScale * evaluation;
    }

    /// <summary>
    /// The duration is the last key's time, so every curve needs at least one key.
    /// </summary>
    private float GetCurveTime(AnimationCurve animationCurve)
    {
        return animationCurve.keys[animationCurve.length - 1].time;
    }
}
