/// <summary>
/// Serializable data for one shop entry: identity, texts, price and currency, limits, time window,
/// visibility, type and reward description.
/// </summary>
[System.Serializable]
public class ShopItemConfig
{
	public ShopItemConfigSettings settings;

	public string id;

	public string title;

	public string titleKey;

	public string discount;

	public string imageID;

	public int price;

	public int limit;

	public int quantity;

	public int startTime;

	public int endTime;

	public bool available = true;

	public bool visible = true;

	public string currency;

	public bool isNew;

	public string type;

	public ShopItemDescription description;
}
