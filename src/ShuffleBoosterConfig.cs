using UnityEngine;

/// <summary>
/// Set in the inspector on BoostersManager: how a shuffled card lifts (local z, scaled up), slides
/// to its new place and lowers again. Durations are in seconds; the curves map 0..1 progress.
/// </summary>
[System.Serializable]
public class ShuffleBoosterConfig
{
	public float minMovementHeight = 0.5f;
	public float maxMovementHeight = 1f;
	public float scaleIncrease = 1.2f;

	public float movingUpDuration = 0.3f;
	public AnimationCurve movingUpAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public float movingHorizontallyDuration = 0.5f;
	public AnimationCurve movingHorizontallyAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public float movingDownDuration = 0.3f;
	public AnimationCurve movingDownAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
}
