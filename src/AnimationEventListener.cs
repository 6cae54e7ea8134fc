/*
 * Relays an animation's middle event to a UnityEvent supplied from outside, and spawns a burst of
 * coin or diamond reward particles that fly to a goal transform. GainReward starts a coroutine
 * that waits delay seconds, takes coinamount particles from the pool at the root transform and
 * starts each one moving. OnDestroy hands the latest batch back to the pool.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventListener : MonoBehaviour
{
	private UnityEvent middleAnimationEvent;

	[SerializeField]
	private GainReward coinPrefab;

	[SerializeField]
	private GainReward diamondPrefab;

	public int coinamount;

	public Transform coinGoal;

	public Transform diamondGoal;

	public bool isCoin;

	public bool isDiamond;

	public float delay;

	private GainReward[] particles;

	public void SetMiddleAnimationEvent(UnityEvent eventToSet)
	{
		middleAnimationEvent = eventToSet;
	}

	public void OnAnimationMiddle()
	{
		// Does nothing until SetMiddleAnimationEvent has supplied an event.
		if (middleAnimationEvent != null)
		{
			middleAnimationEvent.Invoke();
		}
	}

	public void GainReward()
	{
		StartCoroutine(GainRewardCoroutine(delay));
	}

	private IEnumerator GainRewardCoroutine(float delay)
	{
		// The array is sized before the wait, so a coinamount of zero spawns nothing.
		particles = new GainReward[coinamount];
		yield return new WaitForSeconds(delay);
		ParticleType type = GetType();
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i] = ParticelPollingSystem.Insatnce.Spawn(type, base.transform.root, base.transform.root.position);
			// Each particle heads for coinGoal when isCoin is set, otherwise for diamondGoal, with
			// a random value between 0.5 and 1.
			particles[i].StartMove(particles[i].transform.position, (!isCoin) ? diamondGoal.position : coinGoal.position, Random.Range(0.5f, 1f));
		}
	}

	private ParticleType GetType()
	{
		if (isCoin)
		{
			return ParticleType.coin;
		}
		if (isDiamond)
		{
			return ParticleType.diamond;
		}
		return ParticleType.coin;
	}

	private void OnDestroy()
	{
		if (particles != null)
		{
			for (int i = 0; i < particles.Length; i++)
			{
				ParticelPollingSystem.Insatnce.Despawn(particles[i]);
			}
		}
	}
}
