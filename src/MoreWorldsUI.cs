/*
 * Localizes the assigned text in Awake, with an English fallback, when the reference is set.
 */
using TMPro;
using UnityEngine;

public class MoreWorldsUI : MonoBehaviour
{
	[Header("Static Text")]
	[SerializeField]
	private TextMeshProUGUI text;

	public MoreWorldsUI()
	{
	}

	private void Awake()
	{
		if (this.text != null)
		{
			Localization.SetLocalizedString(this.text, "Shared/more_worlds", "More worlds coming soon!");
		}
	}
}
