/// <summary>
/// Holds a single integer points value and has no behaviour of its own.
/// </summary>
public class PlayerModel
{
    public int points;
}
