/// <summary>
/// Shop response with a status, an error object and the shop item entries.
/// </summary>
public class ShopItemsResult
{
	public string status;

	public ErrorResult error;

	public ShopItemConfig[] data;
}
