/*
 * Static store for the latest shop segment configs; the instance is created on the first
 * SaveConfig call.
 */
using UnityEngine;

public class ShopOfferConfig
{
	private static ShopOfferConfig instance;

	private ShopItemSegmentConfig[] segmentConfigs;

	public static void SaveConfig(ShopItemSegmentConfig[] segmentConfigs)
	{
		if (instance == null)
		{
			instance = new ShopOfferConfig();
		}
		instance.segmentConfigs = segmentConfigs;
	}

	/// <summary>
	/// Logs an error and returns null until SaveConfig has stored a non-null array.
	/// </summary>
	public static ShopItemSegmentConfig[] GetConfig()
	{
		if (instance == null || instance.segmentConfigs == null)
		{
			Debug.LogError("Shop offer config not saved");
			return null;
		}
		return instance.segmentConfigs;
	}

	/// <summary>
	/// Returns the first item with a matching id across all segments, or null if none matches.
	/// </summary>
	public static ShopItemConfig GetItem(string itemID)
	{
		if (instance == null || instance.segmentConfigs == null)
		{
			Debug.LogError("Shop offer config not saved");
			return null;
		}
		foreach (ShopItemSegmentConfig shopItemSegmentConfig in instance.segmentConfigs)
		{
			foreach (ShopItemConfig shopItemConfig in shopItemSegmentConfig.items)
			{
				if (shopItemConfig.id.Equals(itemID))
				{
					return shopItemConfig;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads the instance without a check, so SaveConfig must have run before this is called.
	/// </summary>
	public static ShopItemSegmentConfig[] GetSengmentsConfig()
	{
		return instance.segmentConfigs;
	}
}
