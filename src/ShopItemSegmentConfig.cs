/*
 * A named shop section with its items. ExtractVisible returns a new config with the same name and
 * availability and only the visible items, sharing the same item objects; generatedOfferVesion is
 * not copied.
 */
using System.Collections.Generic;

public class ShopItemSegmentConfig
{
	public string name;

	public bool available = true;

	public ShopItemConfig[] items;

	public string generatedOfferVesion;

	public ShopItemSegmentConfig ExtractVisible()
	{
		ShopItemSegmentConfig shopItemSegmentConfig = new ShopItemSegmentConfig();
		List<ShopItemConfig> list = new List<ShopItemConfig>();
		foreach (ShopItemConfig shopItemConfig in items)
		{
			if (shopItemConfig.visible)
			{
				list.Add(shopItemConfig);
			}
		}
		shopItemSegmentConfig.items = list.ToArray();
		shopItemSegmentConfig.name = name;
		shopItemSegmentConfig.available = available;
		return shopItemSegmentConfig;
	}
}
