/// <summary>
/// Descriptive texts and the reward list attached to a shop item.
/// </summary>
public class ShopItemDescription
{
	public ShopItemReward[] rewards;

	public string title;

	public string subtitle;

	public string text;
}
