/*
 * Each time the object is enabled, it shows one entry chosen at random from the serialized cheer
 * texts.
 */
using System;
using SimpleUI;
using TMPro;
using UnityEngine;

public class LoserCheer : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI cheerText;

	[SerializeField]
	private string[] cheerTexts;

	public LoserCheer()
	{
	}

	private void OnEnable()
	{
		this.SetRandomCheerText();
	}

	public void SetRandomCheerText()
	{
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
		// An empty array makes the index 0 out of range.
		SimpleUIMethods.SetTMProUGUITextSecure(this.cheerText, this.cheerTexts[UnityEngine.Random.Range(0, this.cheerTexts.Length)]);
	}
}
