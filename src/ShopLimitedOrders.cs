/// <summary>
/// Pairs an item id with an integer amount.
/// </summary>
public class ShopLimitedOrders
{
	public string id;

	public int amount;
}
