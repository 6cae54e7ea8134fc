/// <summary>
/// Plain data pairing a type string with an integer amount.
/// </summary>
public class TypeAmountConfig
{
    public string type;

    public int amount;
}
