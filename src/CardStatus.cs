/// <summary>
/// Card value, level and copy count; owned means level one or higher.
/// </summary>
public class CardStatus 
{
	public int value;
	public int level;
	public int quantity;
	
	public bool owned
	{
		get
		{
			return level >= 1;
		}
	}

	public CardStatus(int value)
	{
		this.value = value;
		this.level = 0;
		this.quantity = 0;
	}
}
