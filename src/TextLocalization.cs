/*
 * Applies one key and its fallback to a TextMeshPro label in Start, through Localization.
 */
using UnityEngine;
using TMPro;

public class TextLocalization : MonoBehaviour
{
	public TextMeshProUGUI text;
	public string localizationKey;
	public string defaultValue;

	private void Start()
	{
		Localization.SetLocalizedString( text, localizationKey, defaultValue );
	}
}
