/// <summary>
/// Declares private turn-time, attempt and pattern counters; nothing in this class reads or writes
/// them.
/// </summary>
public class PlayerStatistics
{
    private float turnTime;
    private float cumulativeTurnTime;
    private int attempts;
    private int cumulativePatternsMatched;
    private int patternsMatchedInARow;
    private int cumulativePatternsMatchedInARow;
}
