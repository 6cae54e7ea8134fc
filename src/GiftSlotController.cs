/*
 * Switches a reward slot between free and taken. Both states set the same localized label, and a
 * free slot shows its background and label while a taken slot hides both.
 */
using System;
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftSlotController : MonoBehaviour
{
	[SerializeField]
	private Image background;

	[SerializeField]
	private TextMeshProUGUI slotText;

	public GiftSlotController()
	{
	}

	public void SetSlotFree()
	{
		if (this.background != null)
		{
			this.background.enabled = true;
		}
		Localization.SetLocalizedString(this.slotText, "Rewards/victory_slot", "VICTORY \nSLOT", delegate(string s)
		{
			// Breaks the label before its last space, so "VICTORY SLOT" (last space at 7) becomes
			// "VICTORY" and " SLOT" on two lines. A string with no space (-1) or only a leading
			// space (0) is returned unchanged.
			int lastSpaceIndex = s.LastIndexOf(" ");
			if (lastSpaceIndex > 0 && lastSpaceIndex < s.Length)
			{
				return s.Insert(lastSpaceIndex, "\n");
			}
			return s;
		});
		SimpleUIMethods.SetGameObjectActiveSecure(this.slotText.gameObject, true);
	}

	public void SetSlotTaken()
	{
		if (this.background != null)
		{
			this.background.enabled = false;
		}
		Localization.SetLocalizedString(this.slotText, "Rewards/victory_slot", "VICTORY \nSLOT", delegate(string s)
		{
			int lastSpaceIndex = s.LastIndexOf(" ");
			if (lastSpaceIndex > 0 && lastSpaceIndex < s.Length)
			{
				return s.Insert(lastSpaceIndex, "\n");
			}
			return s;
		});
		SimpleUIMethods.SetGameObjectActiveSecure(this.slotText.gameObject, false);
	}
}
