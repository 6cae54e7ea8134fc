/*
 * Bundles what ScaleAnimation needs: the curve it samples over normalized time, a per-axis
 * multiplier, and a duration in seconds measured against Time.deltaTime.
 */
using UnityEngine;

public struct ScaleAnimationParameters
{
    public AnimationCurve animationCurve;
    //determines which axies will be scalled
    public Vector3 axiesProportions;
    public float duration;

    public ScaleAnimationParameters(AnimationCurve _animationCurve, Vector3 _axiesProportions, float _duration)
    {
        animationCurve = _animationCurve;
        axiesProportions = _axiesProportions;
        duration = _duration;
    }
}
