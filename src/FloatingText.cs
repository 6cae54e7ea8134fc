/*
 * Shows short messages that rise and fade at a given transform, in answer to the FloatingText
 * event. A cooldown drops repeats: the same message within one second of the last shown one, or
 * any other message within a third of a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class FloatingText : MonoBehaviour
{
	public TextMeshProUGUI prefab;

	private float differentTextCooldown = 0.33f;
	private float sameTextCooldown = 1f;
	private float lastDisplayedTextTime = 0f;
	private string lastMessage = string.Empty;

	private void Start() {
		NotificationCenter.Instance.FloatingText += ShowText;
	}

	private void OnDestroy() {
		NotificationCenter.Instance.FloatingText -= ShowText;
	}

	/// <summary>
	/// Fontsize is accepted but not used. The message is both the localization key and its fallback
	/// text. Suppressed calls don't reset the cooldown clock.
	/// </summary>
	private void ShowText(Transform tr, string message, float fontsize = 60f, float duration = 1f) {
		if (!IsFloatingTextOnCooldown(message)) {
			lastMessage = message;
			lastDisplayedTextTime = Time.time;
			TextMeshProUGUI text = Instantiate(prefab, tr);
			Localization.SetLocalizedString(text, message, message);
			StartCoroutine(Move(text, duration, new Vector3(0, 70, 0)));
		}
	}

	private bool IsFloatingTextOnCooldown(string message) {
		bool isLastMessageDuplicate = message.Equals(lastMessage);
		// E.g. with "A" shown at t=0: "A" at t=0.5 is dropped (before 1.0), "B" at t=0.2 is
		// dropped (before 0.33), and "B" at t=0.4 is shown.
		return (isLastMessageDuplicate && Time.time < lastDisplayedTextTime + sameTextCooldown) || (!isLastMessageDuplicate && Time.time < (lastDisplayedTextTime + differentTextCooldown));
	}

	/// <summary>
	/// Moves the text by vector over time seconds. For the second half it fades from its start
	/// colour to the same colour with alpha 0. The fade fraction runs from 0 to 1 over that half;
	/// with time = 1, at 0.75 s it is (0.75 - 0.5) / 1 * 2 = 0.5.
	/// </summary>
	private IEnumerator Move(TextMeshProUGUI text, float time, Vector3 vector) {
		float startTime = Time.time;
		Vector3 startPos = text.transform.position;
		Transform tr = text.transform;
		Color startcolor = text.color;
		float alpha = 0;
		Color color = startcolor;
		color.a = alpha;

		while (Time.time < (startTime + time))
		{
			tr.position = Vector3.Lerp(startPos, startPos + vector, ((Time.time - startTime) / time));
			if (Time.time - startTime > time / 2)
			{
				text.color = Color.Lerp(startcolor, color, (Time.time - (startTime + time / 2f)) / time * 2f);
			}
			yield return new WaitForFixedUpdate();
		}

		// Snaps to the exact end point, since the last loop step can stop short of it, then
		// destroys the text.
		tr.position = startPos + vector;
		Destroy(tr.gameObject);
	}
}
