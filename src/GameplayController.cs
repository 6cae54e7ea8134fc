/*
 * Drives a match on the client. Start subscribes to NotificationCenter messages, and each handler
 * answers with further NotificationCenter events and UI calls; join, reveal, next and quit go out
 * through serverConnection. Card taps pass through RevealCard's checks before a reveal is sent. A
 * turn result, normal or overtime, hides or destroys the two cards and, after GetNextTurnDelay,
 * sends next to the server. An opponent-left warning switches the match to single-player handling
 * at the next start message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameplayController : MonoBehaviour
{
    public ServerConnection serverConnection;
    /// <summary>
    /// Set by the first instance constructed or awakened; later instances do not overwrite it.
    /// </summary>
    private static GameplayController instance;
    /// <summary>
    /// Stores the turn result from either finish path; it is null until the first result arrives.
    /// </summary>
    public TurnResult lastTurnResult { get; private set; }
    /// <summary>
    /// Once the opponent has left, this makes GetNextTurnDelay use the valid-match delay for every
    /// turn.
    /// </summary>
    private bool singlePlayerMode = false;
    /// <summary>
    /// The length of this clip is used as the wait before hiding the booster overlay.
    /// </summary>
    [SerializeField] private AnimationClip darkenAnim;

    /// <summary>
    /// Warning type strings matched against WarningMessage.type.
    /// </summary>
    private const string PLAYER_AFK = "player-afk";
    private const string OPPONENT_LEFT_GAME = "opponent-left-game";

    private const string OPPONENT_LEFT_GAME_FLOATING_TEXT_KEY = "gameplay.turn-based.message.opponent-left-floating";

    public GameplayController()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public static GameplayController Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // Clears any result from a previous match before messages arrive.
        lastTurnResult = null;
    }

    // Use this for initialization
    void Start()
    {
        // OnDestroy removes these same handlers; each subscription added here needs a matching
        // removal there.
        NotificationCenter.Instance.InitMessageEvent += InitGame;
        NotificationCenter.Instance.StartMessageEvent += StartGame;
        NotificationCenter.Instance.StartTurnMessageEvent += StartTurn;
        NotificationCenter.Instance.FinishTurnEvent += FinishTurn;
        NotificationCenter.Instance.TurnOvertimeMessageEvent += FinishTurnOvertime;
        NotificationCenter.Instance.FinishMessageEvent += FinishGame;
        NotificationCenter.Instance.KickMessageEvent += FinishGame;
        NotificationCenter.Instance.WarningReceivedEvent += WarningReceived;
        // GameReady invokes its handlers in subscription order, so the screen is undarkened before
        // the grid is built.
        NotificationCenter.Instance.GameReady += NotificationCenter.Instance.OnUndarkenScreen;
        NotificationCenter.Instance.GameReady += GenerateGrid;
    }

    public void JoinGame()
    {
        serverConnection.SendJoinToServer();
    }

    private void GenerateGrid()
    {
        // The grid size comes from the world chosen in preferences and must be set before
        // InitializeGrid reads it.
        MainConfig.Instance.gridConf.size = WorldsManager.Instance
                .GetWorld(PreferencesConfig.preferences.world).gridSize;
        GameplayUIReferences.Instance.gridUI.InitializeGrid();
    }

    /// <summary>
    /// Darkens the screen at once, hides the booster overlay once the darken clip has played, and
    /// immediately announces readiness.
    /// </summary>
    public void InitGame()
    {
        Debug.Log(MainConfig.Instance.gameplayConf.gameplayState);
        GameplayUIReferences.Instance.blurUI.ForceDarkenScreen();
        StartCoroutine(HideBoosterOverlayDelayed(darkenAnim.length));
        OnReady();
    }

    private IEnumerator HideBoosterOverlayDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameplayUIReferences.Instance.customizationUI.HideOverlay();
    }

    private void OnReady()
    {
        // The booster setup is announced before readiness, then the world's theme music starts.
        NotificationCenter.Instance.OnBoosterSetupSent();
        NotificationCenter.Instance.OnReadySent();

        AudioMgr.instance.PlayWorldTheme(PreferencesConfig.preferences.world);
    }

    /// <summary>
    /// StartTurn only logs, so a start message has no other effect here.
    /// </summary>
    public void StartGame()
    {
        StartTurn();
    }

    /// <summary>
    /// Replays up to six of the most recently revealed cards, newest first. With 10 cards the loop
    /// runs i from 9 down to 4 (stopping at 9 - 6 = 3); with 4 cards the count drops to 4 and i
    /// runs from 3 to 0.
    /// </summary>
    private void FlashbackBoosterUsed()
    {
        Debug.Log("gameplay controller flashback booster " + GameplayModel.Instance.recentlyRevealedCards.Count);
        int numberOfCardsToFlashback = 6;
        if (GameplayModel.Instance.recentlyRevealedCards.Count < numberOfCardsToFlashback)
        {
            numberOfCardsToFlashback = GameplayModel.Instance.recentlyRevealedCards.Count;
        }

        for (int i = GameplayModel.Instance.recentlyRevealedCards.Count - 1; i > (GameplayModel.Instance.recentlyRevealedCards.Count - 1 - numberOfCardsToFlashback); i--)
        {
            CardConfig cardToRevealForFlashback = GameplayModel.Instance.recentlyRevealedCards[i];
            NotificationCenter.Instance.OnFlashbackAnimationEvent(cardToRevealForFlashback);
            Debug.Log("flashback card: " + cardToRevealForFlashback.index);
        }
    }

    private void WarningReceived(WarningMessage warning)
    {
        // The AFK value must be integer text, or int.Parse throws.
        if (string.Compare(warning.type, PLAYER_AFK) == 0)
        {
            GameplayUIReferences.Instance.afkWarningUI.Open(int.Parse(warning.value));
        }
        else if (warning.type == OPPONENT_LEFT_GAME)
        {
            // Handling is deferred to the next start message; DelayedOpponentLeftMessage
            // unsubscribes itself, so it runs once per warning.
            NotificationCenter.Instance.StartMessageEvent += DelayedOpponentLeftMessage;
        }
    }

    private void DelayedOpponentLeftMessage()
    {
        singlePlayerMode = true;

        string opponentName = "Opponent";
        if (!string.IsNullOrEmpty(ServerConnectionConfig.p2username))
        {
            opponentName = ServerConnectionConfig.p2username;
        }

        // The message appears 2 seconds after the start message.
        float delay = 2.0f;
        StartCoroutine(OpponentLeftMessage(delay));
        NotificationCenter.Instance.StartMessageEvent -= DelayedOpponentLeftMessage;
    }

    IEnumerator OpponentLeftMessage(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The text is split at every period; only when there are exactly two pieces is it shown,
        // as two lines. Single-player mode is announced either way.
        string[] localizedString = Localization.GetLocalizedString("Gameplay/opponent_left_float",
            "OPPONENT LEFT. MATCH ALL CARDS TO WIN!").Split('.');

        if (localizedString.Length == 2)
        {
            GameplayUIReferences.Instance.opponentLeftInfo.Display($"{localizedString[0]} \n {localizedString[1]}");
        }

        NotificationCenter.Instance.OnSinglePlayerMode();
    }

    /// <summary>
    /// In the tutorial scene none of the tap checks apply and the value comes from
    /// TutorialConfig.grid. The first tap fills card1, and every later tap overwrites card2 and
    /// raises a tutorial pair while card1 stays set.
    /// </summary>
    public void RevealCard(CardModel card)
    {
        //TUTORIAL
        if (SceneManager.GetActiveScene().name.Equals("TutorialScene"))
        {
            CardConfig tutCard = new CardConfig(card.index, TutorialConfig.grid[card.index]);
            NotificationCenter.Instance.OnRevealAnimationMessageEvent(tutCard);

            if (TutorialConfig.card1 == null)
            {
                TutorialConfig.card1 = tutCard;
            }
            else
            {
                TutorialConfig.card2 = tutCard;
                NotificationCenter.Instance.OnTutorialPair();
            }
        }
        else
        {
            CardConfig cardConfig = new CardConfig(card.index, card.value);

            // Checks run in order, and the first one that fails returns without changing anything.
            if (!GameplayModel.Instance.canTap)
            {
                Debug.Log("canTap false");
                return;
            }
            if (MainConfig.Instance.gameplayConf.gameplayState != GameplayState.PlayerTurn)
            {
                Debug.Log("not your turn");
                return;
            }
            if (card.revealed)
            {
                Debug.Log("card already revealed");
                return;
            }
            // At most two cards can be revealed at once; the count is raised below and is not
            // lowered in this class.
            if (GameplayModel.Instance.numberOfCardsCurrentlyRevealed >= 2)
            {
                Debug.Log("2 cards already revealed");
                return;
            }
            // Taps that land on UI elements are ignored so that they do not flip cards underneath.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                Debug.Log("Touched the UI");
                return;
            }

            GameplayModel.Instance.numberOfCardsCurrentlyRevealed++;

            // Marking the card before the server answers blocks a second tap on the same card.
            card.revealed = true;
            serverConnection.SendRevealToServer(card);
            SubscribeHideOnOverTime(card.gameObject);
            NotificationCenter.Instance.OnPopUpAnimationMessageEvent(card);
            Debug.Log("Card turning animation starts");
        }
    }

    private void SubscribeHideOnOverTime(GameObject card)
    {
        card.GetComponent<TileScripts>().SubscribeToOnOverTime();
    }

    public void StartTurn()
    {
        Debug.Log("Start turn");
    }

    /// <summary>
    /// In overtime either card may be missing, so each one is null-checked. An invalid result hides
    /// the cards at once and starts the countdown; a valid one destroys them.
    /// </summary>
    public void FinishTurnOvertime(TurnResult turnResult)
    {
        lastTurnResult = turnResult;

        Debug.Log("Overtime");
        NotificationCenter.Instance.NewLogMessage("Started Finish Overtime");

        CardConfig card1 = null;
        if (turnResult.cards.firstCard != null)
        {
            card1 = new CardConfig(turnResult.cards.firstCard.index,
                turnResult.cards.firstCard.value);
        }

        CardConfig card2 = null;
        if (turnResult.cards.secondCard != null)
        {
            card2 = new CardConfig(turnResult.cards.secondCard.index,
                turnResult.cards.secondCard.value);
        }

        if (!turnResult.valid)
        {
            StartCoroutine(HideCardsDelayed(card1, card2, 0, true));
            NotificationCenter.Instance.NewLogMessage("Hide cards event was fired");
        }
        else
        {
            NotificationCenter.Instance.OnDestroyCardsEvent(card1, card2);

            // Effects fire from the second match in a row onward.
            if (MainConfig.Instance.gameplayConf.successInRow > 1)
            {
                NotificationCenter.Instance.OnWowParticles(card2);
                NotificationCenter.Instance.OnWowEffects();
                Debug.Log("Wow effects sent");
            }

            if (MainConfig.Instance.gameplayConf.xpGained != 0)
            {
                // Invoke finds the method by name, so renaming GainedXp or LevelUp stops them
                // running without a compile error; XP shows after 1 second and level-up after 2.
                Invoke("GainedXp", 1f);
            }

            if (MainConfig.Instance.gameplayConf.levelUp)
            {
                Invoke("LevelUp", 2f);
            }
        }

        StartCoroutine(SendNextToServerDelayed(GetNextTurnDelay(turnResult)));
    }

    /// <summary>
    /// Both cards are dereferenced here, so a normal finish needs both to be present. The cubes
    /// spread before the result is shown.
    /// </summary>
    public void FinishTurn(TurnResult turnResult)
    {
        lastTurnResult = turnResult;

        NotificationCenter.Instance.NewLogMessage("[Finishturn] starting finishturn");
        CardConfig card1 = new CardConfig(turnResult.cards.firstCard.index,
            turnResult.cards.firstCard.value);
        CardConfig card2 = new CardConfig(turnResult.cards.secondCard.index,
            turnResult.cards.secondCard.value);

        NotificationCenter.Instance.OnSpreadCubesMessageEvent(card1, card2);

        if (!turnResult.valid)
        {
            // The hide delay is configured in milliseconds, so 1500 becomes 1.5 seconds.
            StartCoroutine(
                HideCardsDelayed(
                    card1, card2,
                    GameplayDelaysConfig.gameplayDelaysConfig.delays.cardHideDelay / 1000.0f, 
                    true
                )
            );
            NotificationCenter.Instance.NewLogMessage("Hide cards event was fired");
        }
        else
        {
            NotificationCenter.Instance.OnDestroyCardsEvent(card1, card2);

            if (MainConfig.Instance.gameplayConf.successInRow > 1)
            {
                NotificationCenter.Instance.OnWowParticles(card2);
                NotificationCenter.Instance.OnWowEffects();
                Debug.Log("Wow effects sent");
            }

            if (MainConfig.Instance.gameplayConf.xpGained != 0)
            {
                Invoke("GainedXp", 1f);
            }

            if (MainConfig.Instance.gameplayConf.levelUp)
            {
                Invoke("LevelUp", 2f);
            }
        }

        NotificationCenter.Instance.NewLogMessage("[Finishturn] finishTurn ended");
        // In the tutorial the turn ends here and next is never sent.
        if (SceneManager.GetActiveScene().name.Equals("TutorialScene"))
        {
            return;
        }

        StartCoroutine(SendNextToServerDelayed(GetNextTurnDelay(turnResult)));
    }

    /// <summary>
    /// Hides both card images and brings the cubes back after the delay; with showCounter it also
    /// starts a countdown lasting invalidMatchDelay, converted to seconds.
    /// </summary>
    private IEnumerator HideCardsDelayed(CardConfig card1, CardConfig card2, float delay, bool showCounter = false)
    {
        yield return new WaitForSeconds(delay);
        NotificationCenter.Instance.OnHideCardImageEvent(card1);
        NotificationCenter.Instance.OnHideCardImageEvent(card2);
        NotificationCenter.Instance.OnBringBackCubesMessageEvent(card1, card2);
        if (showCounter)
        {
            NotificationCenter.Instance.OnStartEndTurnCounting(GameplayDelaysConfig.gameplayDelaysConfig.delays.invalidMatchDelay / 1000f);
        }
    }

    /// <summary>
    /// Announces the turn transition locally before asking the server for the next turn.
    /// </summary>
    private IEnumerator SendNextToServerDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        Debug.Log("Sending next @ " + delay);
        NotificationCenter.Instance.OnTurnTransition();
        serverConnection.SendNextToServer();
    }

    private void GainedXp()
    {
        NotificationCenter.Instance.OnGainedXp();
    }

    private void LevelUp()
    {
        NotificationCenter.Instance.OnLevelUp();
    }

    /// <summary>
    /// Both finish and kick messages arrive here, and this only logs.
    /// </summary>
    public void FinishGame()
    {
        Debug.Log("Finish game");
    }

    public void QuitGame()
    {
        serverConnection.SendQuitToServer();
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.InitMessageEvent -= InitGame;
        NotificationCenter.Instance.StartMessageEvent -= StartGame;
        NotificationCenter.Instance.StartTurnMessageEvent -= StartTurn;
        NotificationCenter.Instance.FinishTurnEvent -= FinishTurn;
        NotificationCenter.Instance.FinishMessageEvent -= FinishGame;
        NotificationCenter.Instance.KickMessageEvent -= FinishGame;
        NotificationCenter.Instance.TurnOvertimeMessageEvent -= FinishTurnOvertime;
        NotificationCenter.Instance.WarningReceivedEvent -= WarningReceived;
        NotificationCenter.Instance.GameReady -= NotificationCenter.Instance.OnUndarkenScreen;
        NotificationCenter.Instance.GameReady -= GenerateGrid;
        // Server address selection runs whenever the controller is destroyed.
        ServerSelector.SetServerIpAndPort();
    }

    /// <summary>
    /// Delays are configured in milliseconds. With cardHideDelay 1000 and invalidMatchDelay 3000: a
    /// valid match, or single-player mode, uses validMatchDelay; an invalid result with a missing
    /// card waits 3 seconds; with both cards it waits 4 seconds, which in FinishTurn covers the
    /// hide and then the countdown.
    /// </summary>
    public float GetNextTurnDelay(TurnResult turnResult)
    {
        if (turnResult.valid || singlePlayerMode)
        {
            return GameplayDelaysConfig.gameplayDelaysConfig.delays.validMatchDelay / 1000f;
        }
        
        if (turnResult.cards.firstCard == null
            || turnResult.cards.secondCard == null
        )
        {
            return GameplayDelaysConfig.gameplayDelaysConfig.delays.invalidMatchDelay / 1000f;
        }

        return (GameplayDelaysConfig.gameplayDelaysConfig.delays.cardHideDelay +
            GameplayDelaysConfig.gameplayDelaysConfig.delays.invalidMatchDelay) / 1000f;
    }
    //TUTORIAL
    public void ResetRevealedCards()
    { GameplayModel.Instance.ResetCards(); }
}
