/*
 * Maps a shop item's type and id to the popup kind; checks run in order and the first match wins,
 * and an unknown type logs an error and returns wrongType.
 */
using UnityEngine;

public class ShopPopupType : MonoBehaviour
{
	public static PopupType GetItemPopupType(string itemType, string id = "")
	{
		// giftbox_booster is tested before the giftbox prefix so it opens as a booster.
		if (itemType == "giftbox_booster" || StringStartWith(itemType, "booster") || StringStartWith(itemType, "powerUp"))
		{
			return PopupType.booster;
		}
		if (string.Compare(id, "3_random_cards") == 0)
		{
			return PopupType.chestRandomCards;
		}
		if (StringStartWith(itemType, "giftbox"))
		{
			return PopupType.chest;
		}
		if (StringStartWith(itemType, "card") || StringStartWith(itemType, "coins") || StringStartWith(itemType, "diamonds"))
		{
			return PopupType.simple;
		}
		if (itemType == "special")
		{
			return PopupType.special;
		}
		Debug.LogError("wrong item type (" + itemType + ").");
		return PopupType.wrongType;
	}

	/// <summary>
	/// Ordinal prefix test; an empty comparer always matches.
	/// </summary>
	private static bool StringStartWith(string src, string comparer)
	{
		if (src.Length < comparer.Length)
		{
			return false;
		}
		for (int i = 0; i < comparer.Length; i++)
		{
			if (src[i] != comparer[i])
			{
				return false;
			}
		}
		return true;
	}
}
