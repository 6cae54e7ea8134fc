/// <summary>
/// Memories box: puzzles collected towards the goal, and the UTC time stamp it opens from.
/// </summary>
public class MemoryGiftBox
{
    public int puzzles;
    public int availableFrom;
}
