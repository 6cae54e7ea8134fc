/// <summary>
/// Data holder carrying only the integer availableFrom, with no behavior of its own.
/// </summary>
public class DailyGift
{
    public int availableFrom;
}
