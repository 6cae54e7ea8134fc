/// <summary>
/// Shop segment kinds; COINS and DIAMONDS share the lower-case names' values.
/// </summary>
public enum ShopContentSegmentType
{
    coins,
    diamonds,
    boosters,
    chest,
    COINS = coins,
    DIAMONDS = diamonds
}
