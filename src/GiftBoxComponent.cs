/*
 * Localizes an optional title in Awake from a serialized key and fallback. SetText fills the main
 * text on request.
 */
using TMPro;
using UnityEngine;

public class GiftBoxComponent : MonoBehaviour
{
	public TextMeshProUGUI text;

	[Header("Static Text")]
	[SerializeField]
	private TextMeshProUGUI titleText;

	[SerializeField]
	private string defaultTextKey;

	[SerializeField]
	private string defaultTextTitle;

	public GiftBoxComponent()
	{
	}

	private void Awake()
	{
		if (this.titleText != null)
		{
			this.titleText.text = Localization.GetLocalizedString(this.defaultTextKey, this.defaultTextTitle);
		}
	}

	public void SetText(string newtext)
	{
		this.text.text = newtext;
	}
}
