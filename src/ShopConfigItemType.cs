/// <summary>
/// Shop item types compared by name with ShopItemConfig.type.
/// </summary>
public enum ShopConfigItemType
{
    cards
}
