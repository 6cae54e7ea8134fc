/*
 * Runs scale animations on UI RectTransforms through one lazily created shared instance.
 * StartScaleAnimation remembers a base scale for each object by name and passes a coroutine to
 * CorrutineHelper. The coroutine drives the scale from the curve until the duration runs out, then
 * raises the static ScaledAnimationFinished event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleAnimation
{
    private static ScaleAnimation instance;
    public static ScaleAnimation Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new ScaleAnimation();
            }
            return instance;
        }
    }

    /// <summary>
    /// The event is static, so every subscriber hears the end of every scale animation, whichever
    /// object was animated.
    /// </summary>
    public static event NotificationCenter.MessageEventHandler ScaledAnimationFinished;
    public virtual void OnScaledAnimationFinished()
    {
        if (ScaledAnimationFinished != null)
        {
            ScaledAnimationFinished();
        }
    }

    /// <summary>
    /// Keyed by GameObject name, so objects that share a name also share one remembered base scale.
    /// </summary>
    private static Dictionary<string, Vector3> orginalScale = new Dictionary<string, Vector3>();

    public void StartScaleAnimation(RectTransform animatedObject, ScaleAnimationParameters parameters)
    {
        // A duration of zero or less starts nothing, and no finished event is raised.
        if(parameters.duration > 0)
        {
            Vector3 orginalAgleValue = new Vector3();

            if (!orginalScale.ContainsKey(animatedObject.name))
            {
                orginalScale.Add(animatedObject.name, animatedObject.localScale);

                // On first sight a zero scale is stored as zero, but this run animates around
                // (1,1,1) so that the multiplication does not stay at zero.
                if (animatedObject.localScale == Vector3.zero)
                {
                    orginalAgleValue = Vector3.one;
                }
                else
                {
                    orginalAgleValue = animatedObject.localScale;
                }
            }
            else
            {
                // On later calls the stored base is refreshed only from a non-zero scale. An
                // object that an earlier animation left at zero therefore grows back to its last
                // non-zero base.
                if(animatedObject.localScale != Vector3.zero)
                { 
                    orginalScale[animatedObject.name] = animatedObject.localScale;
                }

                orginalAgleValue = orginalScale[animatedObject.name];
            }  
            
            CorrutineHelper.Instance.MyStartCorrutin(ScaleAnimationCorutine(animatedObject, parameters, orginalAgleValue));
        }
    }

    private IEnumerator ScaleAnimationCorutine(RectTransform animatedObject, ScaleAnimationParameters parameters, Vector3 orginalScale)
    {
        float timePassed = 0.0f;

        while (timePassed < parameters.duration)
        {
            yield return new WaitForEndOfFrame();

            // timePassed can overshoot the duration on the last frame, so the final curve sample
            // may be taken past 1.
            timePassed += Time.deltaTime;
            var scaleValue = parameters.animationCurve.Evaluate(timePassed / parameters.duration);
            // Example: curve value 0.5, axiesProportions (1,1,0) and base (2,2,2) give
            // (0.5,0.5,0.5)·(1,1,0)·(2,2,2) = (1,1,0).
            animatedObject.localScale = new Vector3(scaleValue, scaleValue, scaleValue).ElementMultiplication(parameters.axiesProportions).ElementMultiplication(orginalScale);
        }

        OnScaledAnimationFinished();
    }
}
