/*
 * Plays the shuffle flight of one tile in three phases: lift along negative z while growing, slide
 * to the target, then drop while shrinking back. The tile's Animator is off for the whole flight
 * so it cannot overwrite the transform, and TileScripts.animationDone stays false until the flight
 * ends. MoveCoroutine and RescaleCoroutine are curve-driven tweens that the main coroutine chains,
 * waiting on each move while the rescales run alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShuffleCardMover : MonoBehaviour
{
	private ShuffleBoosterConfig config;
	private Vector3 startLocalPosition;
	private Vector3 targetLocalPosition;
	private Transform originalParent;
	
	private TileScripts orginalTileScript;

	public void StartMovement(ShuffledCard card, Vector3 targetLocalPosition, ShuffleBoosterConfig config)
	{
		this.config = config;
		this.targetLocalPosition = targetLocalPosition;
		startLocalPosition = transform.localPosition;
		
		//original tile script to trigger downtween after the preceding up animation
		orginalTileScript = GetComponent<TileScripts>();
		orginalTileScript.animationDone = false;
		
		StartCoroutine(StartMovementCoroutine());
	}

	private IEnumerator StartMovementCoroutine()
	{
		//We move and resacle this object upwards
		Vector3 heightOffset = new Vector3(0, 0, -UnityEngine.Random.Range(config.minMovementHeight, config.maxMovementHeight));
		Vector3 originalScale = transform.localScale;
		Vector3 targetScale = originalScale * config.scaleIncrease;

		var anim = GetComponent<Animator>();
		anim.enabled = false;
		
		StartCoroutine(RescaleCoroutine(originalScale, targetScale, config.movingUpAnimationCurve, config.movingUpDuration, this.transform));
		
		yield return StartCoroutine(MoveCoroutine(startLocalPosition, startLocalPosition + heightOffset, config.movingUpAnimationCurve, config.movingUpDuration, this.transform));

		//We move it horizontally
		yield return StartCoroutine(MoveCoroutine(startLocalPosition + heightOffset, targetLocalPosition + heightOffset, config.movingHorizontallyAnimationCurve, config.movingHorizontallyDuration, this.transform));
		
		//And rescale it downwards
		StartCoroutine(RescaleCoroutine(targetScale, originalScale, config.movingUpAnimationCurve, config.movingUpDuration, this.transform));
		yield return StartCoroutine(MoveCoroutine(targetLocalPosition + heightOffset, targetLocalPosition, config.movingDownAnimationCurve, config.movingDownDuration, this.transform));

		transform.localScale = originalScale;
		
		anim.enabled = true;
		
		//reset original tile script
		orginalTileScript.animationDone = true;
	}

	private IEnumerator MoveCoroutine(Vector3 startPosition, Vector3 endPosition, AnimationCurve animationCurve, float movementDuration, Transform movedObject)
	{
		float timeLeft = movementDuration;
		while (timeLeft > 0f)
		{
			yield return new WaitForEndOfFrame();
			timeLeft -= Time.deltaTime;
			// Progress is the elapsed share of the duration, clamped to 0..1 and then shaped by
			// the curve; a 0.5 s tween after 0.2 s gives 0.4 before the curve. The last frame
			// always reaches 1, because timeLeft has reached zero or below, and a zero duration
			// skips the loop entirely.
			float progress = Mathf.Clamp01((movementDuration - timeLeft) / movementDuration);
			progress = animationCurve.Evaluate(progress);
			movedObject.localPosition = Vector3.Lerp(startPosition, endPosition, progress);
		}
	}

	private IEnumerator RescaleCoroutine(Vector3 startScale, Vector3 endScale, AnimationCurve animationCurve, float rescaleDuration, Transform rescaledObject)
	{
		float timeLeft = rescaleDuration;
		while (timeLeft > 0f)
		{
			yield return new WaitForEndOfFrame();
			timeLeft -= Time.deltaTime;
			float progress = Mathf.Clamp01((rescaleDuration - timeLeft) / rescaleDuration);
			progress = animationCurve.Evaluate(progress);
			rescaledObject.localScale = Vector3.Lerp(startScale, endScale, progress);
		}
		rescaledObject.localScale = endScale;
	}

}
