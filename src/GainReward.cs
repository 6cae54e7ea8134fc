/*
 * A pooled reward icon that flies from a start point to an end point along a randomly bowed curve.
 * It plays a sound for its type when launched and fires its Animator's "Show" trigger on arrival.
 * Energy icons also raise an energy-ball notification, and an optional callback then runs; the
 * callers shown use it to return the icon to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GainReward : MonoBehaviour
{
	[SerializeField]
	private RewardType type;
	[SerializeField]
	private AnimationCurve moveCurve;

	private Coroutine moveCoroutine;

	public void StartMove(Vector3 startPosition, Vector3 endPosition, float time, UnityAction onEnd = null) {
		switch (type)
		{
			default:
				// nothing
				break;

			case RewardType.coin:
				AudioMgr.instance.PlayFlyingCoins();
				break;

			case RewardType.diamond:
				AudioMgr.instance.PlayFlyingDiamond();
				break;

			case RewardType.key:
				AudioMgr.instance.PlayFlyingKey();
				break;

			case RewardType.energy:
				AudioMgr.instance.PlayBoosterEnergyParticleBorn();
				break;
		}

		// Stops any flight still running, so a reused pooled icon starts cleanly instead of two
		// coroutines moving it.
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
		moveCoroutine = StartCoroutine(MoveCoroutine(startPosition, endPosition, time, onEnd));
	}

	private IEnumerator MoveCoroutine (Vector3 startPosition, Vector3 endPosition, float time, UnityAction onEnd = null) {
		transform.position = startPosition;
		Vector2 middle = GetCurveMiddlePosition(startPosition, endPosition);
		float timePast = 0f;
		while (timePast < time)
		{
			// The move curve reshapes time, and the three lerps compute a quadratic Bézier point
			// from start through the bow point to end.
			float t = moveCurve.Evaluate(timePast / time);
			Vector2 mid1 = Vector2.Lerp(startPosition, middle, t);
			Vector2 mid2 = Vector2.Lerp(middle, endPosition, t);
			Vector2 pos = Vector2.Lerp(mid1, mid2, t);
			// Sets z to 0 during flight; the final assignment after the loop restores
			// endPosition's own z.
			transform.position = new Vector3(pos.x, pos.y, 0);
			// Elapsed time comes from frame deltas, so the loop ends on the first frame at or past
			// time; a time of 0 skips straight to arrival.
			timePast += Time.deltaTime;
			yield return null;
		}

		transform.position = endPosition;
		GetComponent<Animator>().SetTrigger("Show");

        if (type == RewardType.energy)
		{
			NotificationCenter.Instance.OnEnergyBallDestroyed();
		}
		
		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// Offsets the midpoint along a perpendicular of the start-to-end vector by up to half its
	/// length either way. E.g. start (0,0), end (100,0): perpendicular (0,100), and a random 1.5
	/// gives 0.25 * 1.5 = 0.375, so the bow point is (50, 37.5). Every reward type uses the same
	/// formula.
	/// </summary>
	private Vector2 GetCurveMiddlePosition (Vector3 startPosition, Vector3 endPosition) {
		Vector3 vector = endPosition - startPosition;
		Vector2 rotatedVector = new Vector2(-vector.y, vector.x);
		Vector3 middle = (endPosition + startPosition) / 2f;

		switch (type)
		{
			default:
				middle += (Vector3)rotatedVector * 0.25f * Random.Range(-2f, 2f);
				break;

			case RewardType.coin:
				middle += (Vector3)rotatedVector * 0.25f * Random.Range(-2f, 2f);
				break;

			case RewardType.diamond:
				middle += (Vector3)rotatedVector * 0.25f * Random.Range(-2f, 2f);
				break;

			case RewardType.key:
				middle += (Vector3)rotatedVector * 0.25f * Random.Range(-2f, 2f);
				break;

			case RewardType.energy:
				middle += (Vector3)rotatedVector * 0.25f * Random.Range(-2f, 2f);
				break;
		}

		return middle;
	}

	private enum RewardType {
		other,
		coin,
		diamond,
		key,
		energy
	}
}
