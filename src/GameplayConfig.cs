/*
 * Holds per-match state: whose turn it is, turn timing, scores, streak and XP results, and chosen
 * boosters. SetGameplayState decides the turn by comparing a player id with the local one. Its
 * coroutine overload first waits the controller's next-turn delay for the turn result, then
 * applies the next player.
 */
using System.Collections;
using UnityEngine;

public class GameplayConfig
{
    public GameplayState gameplayState = GameplayState.NoTurn;
    public float baseTime;
    public float turnTime = 30;
    public float turnTimeRemaining = 30;
    public int playerPoints;
    public int opponentPoints;
    public int cardsLeft;
    public string winner = "";
    public int successInRow;
    public int xpGained;
    public bool levelUp;
    public bool isAi;
    public string booster1;
    public string booster2;
    public string booster3;

    public void SetGameplayState(string first)
    {
        // Any id other than the local player's counts as the opponent's turn; a null first throws
        // on Equals.
        if (first.Equals(ServerConnectionConfig.playerId))
        {
            gameplayState = GameplayState.PlayerTurn;
            Debug.Log("My turn");
        }
        else
        {
            gameplayState = GameplayState.OpponentTurn;
            Debug.Log("Not my turn");
        }
    }

    public IEnumerator SetGameplayState(TurnResult turnResult)
    {
        yield return new WaitForSeconds(
            GameplayController.Instance.GetNextTurnDelay(turnResult));

        SetGameplayState(turnResult.next.player);
    }

    /// <summary>
    /// Restores only the remaining turn time; scores and other results keep their values.
    /// </summary>
    public void Reset()
    {
        turnTimeRemaining = turnTime;
    }
}
