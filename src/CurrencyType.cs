/// <summary>
/// The two currencies; the name forms the ad point, as free_coins.
/// </summary>
public enum CurrencyType
{
    coins,
    diamonds
}
