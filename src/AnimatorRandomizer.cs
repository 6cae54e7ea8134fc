/*
 * Sets the Animator's playback speed once, at start, to a random value between min and max.
 */
using UnityEngine;

public class AnimatorRandomizer : MonoBehaviour
{
	private Animator anim;

	public float min = 0.9f;

	public float max = 1.1f;

	private void Start()
	{
		anim = base.gameObject.GetComponent<Animator>();
		anim.speed = Random.Range(min, max);
	}
}
