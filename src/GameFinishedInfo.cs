/*
 * Shows a "match finished" banner a set delay after the finish event; it subscribes in Awake and
 * unsubscribes in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameFinishedInfo : MonoBehaviour
{
	[SerializeField]
	private GameObject container;
	[SerializeField]
	private TextMeshProUGUI text;

	[SerializeField]
	private float delay;

	private void Awake()
	{
		NotificationCenter.Instance.FinishMessageEvent += DisplayGameFinishMessage;

		text.text = Localization.GetLocalizedString("Match_finish_1", "match finished!");
	}

	public void DisplayGameFinishMessage()
	{
		StartCoroutine(DisplayDelayed());
	}

	private IEnumerator DisplayDelayed()
	{
		// The delay is the serialized value in seconds; the container is only ever turned on here.
		yield return new WaitForSeconds(delay);

		container.SetActive(true);
	}

	private void OnDestroy()
	{
		NotificationCenter.Instance.FinishMessageEvent -= DisplayGameFinishMessage;
	}
}
