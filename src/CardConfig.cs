/// <summary>
/// Pairs an index with a value, both set by the constructor.
/// </summary>
public class CardConfig 
{
	public int value;
	public int index;

	public CardConfig(int index, int value)
	{
		this.index = index;
		this.value = value;
	}
}
