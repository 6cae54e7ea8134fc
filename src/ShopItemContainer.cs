/*
 * A short-lived shop visual that shows a main sprite and an optional frame sprite, moves to a
 * target along an animation curve, and destroys itself three seconds after Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemContainer : MonoBehaviour
{
	[SerializeField]
	private Image mainImage;

	[SerializeField]
	private Image frameImage;

	[SerializeField]
	private AnimationCurve moveCurve;

	private Coroutine moveCoroutine;

	private void Start()
	{
		UnityEngine.Object.Destroy(base.gameObject, 3f);
	}

	/// <summary>
	/// A null frame sprite disables the frame image instead of clearing it.
	/// </summary>
	public void SetSprites(Sprite s1, Sprite s2)
	{
		mainImage.sprite = s1;
		if ((bool)s2)
		{
			frameImage.sprite = s2;
		}
		else
		{
			frameImage.enabled = false;
		}
	}

	/// <summary>
	/// Any running move is stopped first, so only one coroutine drives the position.
	/// </summary>
	public void StartMoveToPositionCoroutine(Vector3 endPos, float moveTime)
	{
		if (moveCoroutine != null)
		{
			StopCoroutine(moveCoroutine);
			moveCoroutine = null;
		}
		moveCoroutine = StartCoroutine(MoveToPosition(endPos, moveTime));
	}

	/// <summary>
	/// The curve maps elapsed time over moveTime; the final assignment snaps exactly to endPos, and
	/// a moveTime of zero snaps at once.
	/// </summary>
	private IEnumerator MoveToPosition(Vector3 endPos, float moveTime)
	{
		Vector3 startPos = base.transform.position;
		float timePast = 0f;
		while (timePast < moveTime)
		{
			base.transform.position = Vector3.Lerp(startPos, endPos, moveCurve.Evaluate(timePast / moveTime));
			timePast += Time.deltaTime;
			yield return null;
		}
		base.transform.position = endPos;
	}
}
