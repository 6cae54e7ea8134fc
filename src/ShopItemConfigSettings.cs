/// <summary>
/// Extra per-item settings; index supplies the number shown in # titles.
/// </summary>
public class ShopItemConfigSettings
{
	public string giftboxType;

	public int index;

	public int world;
}
