/// <summary>
/// Where a gift transaction came from; the names match TransactionData.origin.
/// </summary>
public enum Origin
{
    shop,
    daily,
    memory,
    slot
}
