/// <summary>
/// Per-player progress for one world, matched to world data by id. The length of requiredCards is
/// what WorldUnlockRequirements shows as still needed.
/// </summary>
public class WorldsResponse
{
    public bool active;
    public int id;
    public CardStatus[] cards;
    public int requiredLevel;
    public int[] requiredCards;
    public int gridSize;
}
