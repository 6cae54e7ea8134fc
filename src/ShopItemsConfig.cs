/// <summary>
/// Wrapper holding a flat array of shop item configs.
/// </summary>
public class ShopItemsConfig
{
	public ShopItemConfig[] ShopItemConfigs;
}
