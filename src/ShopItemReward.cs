/// <summary>
/// One reward entry, stored as type and value strings.
/// </summary>
public class ShopItemReward
{
	public string type;

	public string value;
}
