/// <summary>
/// Whose turn it is; during PlayerTurn, a freeze counts as the player's.
/// </summary>
public enum GameplayState
{
    NoTurn,
    PlayerTurn,
    OpponentTurn
}
