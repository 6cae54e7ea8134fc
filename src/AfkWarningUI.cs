/*
 * Displays an inactivity warning with a per-second countdown. Open shows it and starts the timer,
 * and any AFK notification closes it while it is enabled.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AfkWarningUI : MonoBehaviour
{
	private void OnEnable()
	{
		// The AFK handler is added here and removed in OnDisable, so only a visible warning reacts
		// to it.
		NotificationCenter.Instance.AFK += this.Close;
		Localization.SetLocalizedString(this.contentText, "Gameplay/wakey", "WAKEY WAKEY! GET BACK TO GAME OR YOU'LL BE DISCONNECTED");
		Localization.SetLocalizedString(this.closeButton, "OK", "OK");
	}

	private void OnDisable()
	{
		NotificationCenter.Instance.AFK -= this.Close;
	}

	public void Open(int time)
	{
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.TimerCoroutine(time));
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}

	private IEnumerator TimerCoroutine(int time)
	{
		this.timer.text = Localization.GetLocalizedNumber(time);
		// Counts down in one-second steps: time 3 shows 3, 2, 1, 0 over three seconds.
		// Deactivating the object stops the coroutine.
		while (time > 0)
		{
			yield return new WaitForSeconds(1f);
			time--;
			this.timer.text = Localization.GetLocalizedNumber(time);
		}
		yield break;
	}

	[SerializeField]
	private TextMeshProUGUI timer;

	[SerializeField]
	private TextMeshProUGUI contentText;

	[SerializeField]
	private TextMeshProUGUI closeButton;
}
