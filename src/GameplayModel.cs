/*
 * Lazily created singleton that holds the state of the current match: tap permission, turn state
 * and timers, both players, statistics and revealed cards. Reset clears the turn fields and the
 * revealed cards but keeps the players, statistics and last card result. ResetCards clears only
 * the revealed-card count and list.
 */
using System.Collections.Generic;

public class GameplayModel
{
    private static GameplayModel instance;
    public bool canTap;
    public GameplayState gameplayState;
    public float baseTime;
    public float turnTime;
    public int numberOfCardsCurrentlyRevealed;
    public PlayerModel player;
    public PlayerModel opponent;
    public PlayerStatistics statistics;
    public List<CardConfig> recentlyRevealedCards;
    public CardResult lastCardResult;

    /// <summary>
    /// Private, so Instance is the only way to obtain the model.
    /// </summary>
    private GameplayModel()
    {
        numberOfCardsCurrentlyRevealed = 0;
        player = new PlayerModel();
        opponent = new PlayerModel();
        statistics = new PlayerStatistics();
        // Starts with room for 10 cards, and the list still grows past that.
        recentlyRevealedCards = new List<CardConfig>(10);
    }

    public void Reset()
    {
        canTap = false;
        gameplayState = GameplayState.NoTurn;
        baseTime = 0;
        turnTime = 0;
        numberOfCardsCurrentlyRevealed = 0;
        recentlyRevealedCards.Clear();
    }

    public void ResetCards()
    {
        numberOfCardsCurrentlyRevealed = 0;
        recentlyRevealedCards.Clear();
    }

    public static GameplayModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameplayModel();
            }
            return instance;
        }
    }
}
