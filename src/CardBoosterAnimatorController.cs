/*
 * Drives a card's booster Animator through triggers for freezing, unfreezing, the tip shine and
 * the end of a turn, and plays matching sounds. Freeze sets Frozen at once, together with Player
 * or Opponent to mark who froze the card. Unfreeze and turn-end go through coroutines that set or
 * reset a trigger after a delay. The controller listens for turn transitions from Start until it
 * is disabled or destroyed.
 */
using System.Collections;
using UnityEngine;

public class CardBoosterAnimatorController : MonoBehaviour
{
	private const string frozen = "Frozen";

	private const string unfrozen = "Unfrozen";

	private const string opponent = "Opponent";

	private const string player = "Player";

	private const string tip = "Tip";

	private const string playerTurnEnd = "PlayerTurnEnd";

	private Animator animator;

	private float playerTurnTransitionDelay = 0.5f;

	private float playerTurnEndDelay = 1f;

	private float triggerResetTime = 0.1f;

	private void Start()
	{
		animator = GetComponent<Animator>();
		NotificationCenter.Instance.TurnTransitionEvent += OnTurnChange;
	}

	private void OnDisable()
	{
		NotificationCenter.Instance.TurnTransitionEvent -= OnTurnChange;
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.TurnTransitionEvent -= OnTurnChange;
	}

	public void StartFreezeAnimation(bool frozenByPlayer)
	{
		AudioMgr.instance.PlayBoosterCardFreezing();
		if (frozenByPlayer)
		{
			// Setting one owner trigger and clearing the other keeps a stale trigger from the
			// opposite side from being consumed.
			animator.SetTrigger("Player");
			animator.ResetTrigger("Opponent");
		}
		else
		{
			animator.SetTrigger("Opponent");
			animator.ResetTrigger("Player");
		}
		animator.SetTrigger("Frozen");
	}

	public void StopFreezeAnimation()
	{
		StartCoroutine(SetTriggerCoroutine("Unfrozen", playerTurnEndDelay));
		StartCoroutine(ResetTriggerCoroutine("Frozen", playerTurnEndDelay));
	}

	public void PlayShineAnimation()
	{
		animator.SetTrigger("Tip");
		AudioMgr.instance.PlayBoosterTipBounce();
		StartCoroutine(ResetTriggerCoroutine("Tip", triggerResetTime));
	}

	private void OnTurnChange()
	{
		TurnResult lastTurnResult = GameplayController.Instance.lastTurnResult;
		// Turn-end plays only after an invalid turn whose next player IsPlayerCognito does not
		// match.
		if (lastTurnResult != null && !lastTurnResult.valid && !CognitoIdManager.Instance.IsPlayerCognito(lastTurnResult.next.player))
		{
			StartCoroutine(SetTriggerCoroutine("PlayerTurnEnd", playerTurnTransitionDelay));
			// The reset comes triggerResetTime later than the set: the set fires at 0.5 s and the
			// reset at 0.6 s, so the trigger is live only briefly.
			StartCoroutine(ResetTriggerCoroutine("PlayerTurnEnd", playerTurnTransitionDelay + triggerResetTime));
		}
	}

	private IEnumerator ResetTriggerCoroutine(string triggerName, float triggerResetTime)
	{
		yield return new WaitForSeconds(triggerResetTime);
		animator.ResetTrigger(triggerName);
	}

	private IEnumerator SetTriggerCoroutine(string triggerName, float triggerSetTime)
	{
		yield return new WaitForSeconds(triggerSetTime);
		// Trigger names beginning with 'O' also play the opponent booster sound before the trigger
		// is set.
		if (triggerName[0] == 'O')
		{
			AudioMgr.instance.PlayBoosterUsedByOpponent();
		}
		animator.SetTrigger(triggerName);
		if (triggerName == "Unfrozen")
		{
			AudioMgr.instance.PlayBoosterCardUnFreezing();
		}
	}
}
