/*
 * Runs the tutorial's card-matching round against a bot, driven by NotificationCenter events that
 * are subscribed in Start and removed in OnDestroy. A reveal lands in PairFound, which reads the
 * two chosen cards from the static TutorialConfig and starts Destroy for a match or Hide for a
 * miss. Those coroutines clear the selection, update the scores in MainConfig and flip or keep the
 * turn, raising events that bring OpponentTurn back to ask the bot for a move. When the static
 * grid empties during play, completion is posted to the game server and TutorialDone is raised.
 */
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;
using UnityHTTP;

public class TutorialGameplay : MonoBehaviour
{
    /// <summary>
    /// Set by GameplayStart and cleared once the grid empties; it gates bot memorizing, turn
    /// switching, bot moves and the completion post.
    /// </summary>
    private bool gameplayStarted = false;

    [SerializeField]
    private TutorialBot bot;

    /// <summary>
    /// Local turn owner, kept in step with TutorialConfig.playerTurn; Hide flips both together, and
    /// Destroy reads it to decide who scores.
    /// </summary>
    private bool playerTurn = true;

    [SerializeField]
    private float timeToHideCards = 1.5f;

    // Use this for initialization
    private void Start()
    {
        NotificationCenter.Instance.TutorialPair += PairFound;
        // A non-matching reveal goes to the same handler as a pair; PairFound compares the card
        // values itself to tell them apart.
        NotificationCenter.Instance.TutorialNoMatch += PairFound;
        NotificationCenter.Instance.TutorialOpponentMove += OpponentMove;
        NotificationCenter.Instance.TutorialOpponentTurn += OpponentTurn;
        NotificationCenter.Instance.StartTutorialGameplay += GameplayStart;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.TutorialPair -= PairFound;
        NotificationCenter.Instance.TutorialNoMatch -= PairFound;
        NotificationCenter.Instance.TutorialOpponentMove -= OpponentMove;
        NotificationCenter.Instance.TutorialOpponentTurn -= OpponentTurn;
        NotificationCenter.Instance.StartTutorialGameplay -= GameplayStart;
    }

    private void GameplayStart()
    {
        Debug.Log("Gameplay start");
        TutorialConfig.gameplayStarted = true;
        NotificationCenter.Instance.OnTutorialYourTurn();
        gameplayStarted = true;
        TutorialConfig.playerTurn = true;
    }

    /// <summary>
    /// With a second card, the values decide between Destroy and Hide; with no second card, Hide
    /// runs with isOverTime true, which skips the delay and the cube return. The grid is locked on
    /// every path.
    /// </summary>
    private void PairFound()
    {
        if (TutorialConfig.card2 != null)
        {
            if (gameplayStarted)
            {
                // Skipped before gameplay starts, so the bot learns only from cards revealed in
                // the real round.
                bot.TryMemorizingOpponent(TutorialConfig.card1, TutorialConfig.card2);
            }

            if (TutorialConfig.card1.value == TutorialConfig.card2.value && TutorialConfig.card2 != null)
            {
                TutorialConfig.matchedLast = true;
                NotificationCenter.Instance.OnSpreadCubesMessageEvent(TutorialConfig.card1, TutorialConfig.card2);
                StartCoroutine(Destroy(TutorialConfig.card1, TutorialConfig.card2));
            }
            else
            {
                NotificationCenter.Instance.OnSpreadCubesMessageEvent(TutorialConfig.card1, TutorialConfig.card2);
                StartCoroutine(Hide(TutorialConfig.card1, TutorialConfig.card2, false));
            }
        }
        else
        {
            StartCoroutine(Hide(TutorialConfig.card1, TutorialConfig.card2, true));
        }

        NotificationCenter.Instance.OnTutorialLockGrid();
    }

    private void Response(string str)
    {
        Debug.Log("Tutorial done resonse: " + str);
    }

    /// <summary>
    /// The URL is built from the configured host, port, app version and player id. A response with
    /// no parsed Object counts as failure and passes the exception message to failCallback;
    /// otherwise the raw text goes to callback.
    /// </summary>
    private void SendTutorialDoneToServer(System.Action<string> callback, System.Action<string> failCallback)
    {
        var request = new UnityHTTP.Request(
            "post",
            "http://" + ServerConnectionConfig.gameserviceip + ":" + ServerConnectionConfig.gameserviceport + "/gs/"
            + AppConfig.appVersion + "/" + ServerConnectionConfig.p1ID + "/tutorial/main/complete"
        );
        request.Send((response) =>
        {
            var data = response.response.Object;
            if (data == null)
            {
                failCallback.Invoke(response.exception.Message);
            }
            else
            {
                callback.Invoke(response.response.Text);
            }
        }
        );
    }

    /// <summary>
    /// Selection state is cleared before the turn flips, so the next player starts with no cards
    /// chosen.
    /// </summary>
    private IEnumerator Hide(CardConfig c1, CardConfig c2, bool isOverTime)
    {
        if (!isOverTime)
        {
            yield return new WaitForSeconds(timeToHideCards);

            NotificationCenter.Instance.OnBringBackCubesMessageEvent(c1, c2);
        }

        NotificationCenter.Instance.OnHideCardImageEvent(c1);
        NotificationCenter.Instance.OnHideCardImageEvent(c2);

        NotificationCenter.Instance.OnTutorialMistake();

        TutorialConfig.card1 = null;
        TutorialConfig.card2 = null;

        TutorialConfig.matchedLast = false;

        // Before the real round starts, a miss leaves the turn unchanged.
        if (gameplayStarted == true)
        {
            if (playerTurn == true)
            {
                playerTurn = false;
                TutorialConfig.playerTurn = false;
                
                NotificationCenter.Instance.OnTutorialOpponentTurn();
            }
            else
            {
                playerTurn = true;
                TutorialConfig.playerTurn = true;
                NotificationCenter.Instance.OnTutorialYourTurn();
            }
        }

        yield return null;
    }

    /// <summary>
    /// The pair leaves the grid before the half-second wait, so the empty-grid check below sees the
    /// updated count. Whoever scores keeps the turn: the player gets the grid unlocked, and the
    /// opponent is asked to move again.
    /// </summary>
    private IEnumerator Destroy(CardConfig c1, CardConfig c2)
    {
        TutorialConfig.grid.Remove(c1.index);
        TutorialConfig.grid.Remove(c2.index);

        yield return new WaitForSeconds(0.5f);

        NotificationCenter.Instance.OnDestroyCardsEvent(c1, c2);
        NotificationCenter.Instance.OnTutorialSuccess();

        TutorialConfig.card1 = null;
        TutorialConfig.card2 = null;

        if (playerTurn == true)
        {
            MainConfig.Instance.gameplayConf.playerPoints++;
            NotificationCenter.Instance.OnTutorialUnlockGrid();
        }

        if (playerTurn == false)
        {
            MainConfig.Instance.gameplayConf.opponentPoints++;

            NotificationCenter.Instance.OnTutorialOpponentTurn();
        }

        NotificationCenter.Instance.OnUpdatePointsUIEvent();
        NotificationCenter.Instance.OnDisplayPointsUIEvent();

        // The completion post and TutorialDone happen only if gameplay had started; clearing the
        // flag stops later events from driving the bot.
        if (TutorialConfig.grid.Count == 0)
        {
            if (gameplayStarted == true)
            {
                SendTutorialDoneToServer(Response, Response);
                NotificationCenter.Instance.OnTutorialDone();
            }

            gameplayStarted = false;
        }
    }

    private void OpponentMove()
    {
        if (gameplayStarted)
        {
            // prob is 12 minus two per point scored: with 2 player points and 1 opponent point,
            // prob is 12 - 6 = 6.
            var matchedCards = MainConfig.Instance.gameplayConf.opponentPoints
                               + MainConfig.Instance.gameplayConf.playerPoints;

            var grid = 12;

            var prob = grid - matchedCards * 2;

            bot.BotMove(prob, MainConfig.Instance.gameplayConf.opponentPoints);
        }
    }

    /// <summary>
    /// Same computation as OpponentMove, reached through the TutorialOpponentTurn event that Hide
    /// and Destroy raise.
    /// </summary>
    private void OpponentTurn()
    {
        if (gameplayStarted == true)
        {
            var matchedCards = MainConfig.Instance.gameplayConf.opponentPoints
                               + MainConfig.Instance.gameplayConf.playerPoints;

            var grid = 12;

            var prob = grid - matchedCards * 2;

            bot.BotMove(prob, MainConfig.Instance.gameplayConf.opponentPoints);
        }
    }
}
