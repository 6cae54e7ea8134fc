/*
 * Acts as a hub for scene-wide notifications: components add handlers to its events, and other
 * components call its virtual dispatcher methods to raise them, so the sender and the receivers do
 * not need references to each other. Each dispatcher reads one event field, skips the call when
 * that field is null, and otherwise runs the subscribers synchronously on the calling thread with
 * the arguments it was given. Two dispatchers do extra work: a world unlock and a suspected
 * opponent departure are also reported to AnalyticsEvent, and the bundle dispatcher writes a Unity
 * log line. Only the subscriber lists are kept, so a handler added after an event was raised does
 * not see that earlier raise. Because the dispatchers are virtual, a subclass can change or extend
 * a notification without touching the subscribers.
 */
using UnityEngine;

/*
 *Class that handles all events and observers across scene.
 */
public partial class NotificationCenter
{
    #region Observer

    // Connection
    /// <summary>
    /// Subscribers are called in the order they subscribed. If one throws, the exception reaches
    /// the caller of the dispatcher and the handlers after it are not run.
    /// </summary>
    public event MessageEventHandler OnSocketConnectedEvent;
    /// <summary>
    /// Nested in NotificationCenter, so code outside the class must write
    /// NotificationCenter.FloatEventHandler to name this delegate type.
    /// </summary>
    public delegate void FloatEventHandler(float f);
    /// <summary>
    /// WarningReceivedEvent uses this type, and OnWarningReceivedEvent hands its WarningMessage to
    /// subscribers unchanged, including when it is null.
    /// </summary>
    public delegate void WarningEventHandler(WarningMessage m);

    // Loader
    public event MessageEventHandler ConfigsDownloaded;

    // Game
    public event MessageEventHandler GameReadyEvent;
    /// <summary>
    /// Like every event in this class, this is a field-like event. Outside code can only add or
    /// remove handlers, and only code inside NotificationCenter can raise it.
    /// </summary>
    public event MessageEventHandler ChatWindowOpened;
    /// <summary>
    /// OnLockBottomScroll raises this event with no arguments, so subscribers get no data about the
    /// scroll.
    /// </summary>
    public event MessageEventHandler LockBottomScrollEvent;

    // World
    /// <summary>
    /// WorldsLoaded hands subscribers the world Transforms in a single call rather than one event
    /// per world.
    /// </summary>
    public event TransformArrayEventHandler WorldsLoaded;

    // Summary
    public event MessageEventHandler GiftTimerStarted;
    //InAppStore purchases
    public event MessageEventHandler IapValidated;

    // Scene manager

    // Popups
    public event MessageEventHandler PopupCreated;
    /// <summary>
    /// OnTutorialCanvasClick raises this event. It is a separate event from BgClickEvent, which is
    /// raised by OnBgClicked.
    /// </summary>
    public event MessageEventHandler TutorialCanvasClick;

    // tutorial
    public event MessageEventHandler GiftTimerEnded;
    /// <summary>
    /// The dispatcher for this event is OnBgClicked, not OnBgClickEvent.
    /// </summary>
    public event MessageEventHandler BgClickEvent;
    /// <summary>
    /// OnBoosterTutorialComplete raises this event directly, with no arguments.
    /// </summary>
    public event MessageEventHandler BoosterTutorialComplete;


    /// <summary>
    /// Each of these tutorial events has a dispatcher whose name is "On" plus the event name, for
    /// example OnTutorialMistake raises TutorialMistake.
    /// </summary>
    public event MessageEventHandler TutorialToWelcome;
    public event MessageEventHandler PopUpProfile;
    public event MessageEventHandler ProfileCreated;
    public event MessageEventHandler TutorialMistake;
    public event MessageEventHandler TutorialSuccess;
    public event MessageEventHandler TutorialSetPlayers;

    // tutorial
    public event MessageEventHandler ToPair;
    public event MessageEventHandler ToNoMatch;
    /// <summary>
    /// OnShowBg raises ShowBg and OnHideBG raises HideBG. Those are different identifiers from
    /// ShowBgEvent and HideBGEvent, so handlers added here are not run by those two dispatchers.
    /// </summary>
    public event MessageEventHandler ShowBgEvent;
    public event MessageEventHandler HideBGEvent;
    public event MessageEventHandler CallParallax;
    /// <summary>
    /// OnShowBubble raises ShowBubble and OnHideBubble raises HideBubble. Neither of them raises
    /// ShowBubbleEvent or HideBubbleEvent.
    /// </summary>
    public event StringMessageEventHandler ShowBubbleEvent;
    public event MessageEventHandler HideBubbleEvent;


    /// <summary>
    /// OnGoToStep passes its TutorialStep argument to these subscribers as it received it.
    /// </summary>
    public event TutorialStepEventHadler GoToStep;
    public event MessageEventHandler TutorialStep2;
    public event MessageEventHandler TutorialStep4;
    public event MessageEventHandler TutorialStepGameStart;
    public event MessageEventHandler TutorialStartEvent;
    public event MessageEventHandler TutorialCommandsBegin;
    public event MessageEventHandler TutorialCommandsFinish;
    public event MessageEventHandler OpponentMove;
    public event MessageEventHandler YourMove;
    /// <summary>
    /// These five tutorial events are raised by the dispatchers whose names are "On" plus the event
    /// name, each with no arguments.
    /// </summary>
    public event MessageEventHandler TutorialFirstClickHere;
    public event MessageEventHandler TutorialSecondClickHere;
    public event MessageEventHandler TutorialHideClick;
    public event MessageEventHandler TutorialHideBoosters;
    public event MessageEventHandler TutorialShowBoosters;
    public event MessageEventHandler TutorialPrepareUI;

    // Boosters
    public event MessageEventHandler BoostersSetupSentEvent;
    /// <summary>
    /// OnBoosterReceived forwards the player string, the int and the bool in that order. For
    /// example, OnBoosterReceived(p, 2, true) calls each handler with (p, 2, true).
    /// </summary>
    public event BoosterMessageEventHandler BoosterReceivedEvent;
    /// <summary>
    /// OnBoosterSetupReceived raises BoosterSetupReceived, not this event. Likewise,
    /// OnBoosterSetupSent raises BoosterSetupSend, not BoostersSetupSentEvent.
    /// </summary>
    public event StringArrayEventHandler BoosterSetupReceivedEvent;

    /// <summary>
    /// OnSwipe raises SwipedEvent. It does not raise Swipe.
    /// </summary>
    public event StringMessageEventHandler Swipe;

    // Gifts
    public event MessageEventHandler GiftBoxFocusedEvent;
    /// <summary>
    /// OnGiftBoxFocused and OnGiftBoxUnfocused raise this pair of events with no arguments.
    /// </summary>
    public event MessageEventHandler GiftBoxUnfocusedEvent;

    /// <summary>
    /// OnChatOptionsSpawned raises this event. It is a separate event from ChatOptionsSwitch.
    /// </summary>
    public event MessageEventHandler ChatOptionsSpawnedEvent;

    // Customization
    public event MessageEventHandler BundlesLoaded;
    /// <summary>
    /// OnGetProfile raises GetProfile, not GetProfileEvent. OnResetProfile does raise
    /// ResetProfileEvent.
    /// </summary>
    public event MessageEventHandler GetProfileEvent;
    public event MessageEventHandler ResetProfileEvent;
    /// <summary>
    /// The graphics dispatchers raise the identifiers with an "Event" suffix, for example
    /// OnGameplayGraphicsLoaded raises GameplayGraphicsLoadedEvent, so handlers on these unsuffixed
    /// events are not run by them.
    /// </summary>
    public event MessageEventHandler GameplayGraphicsLoaded;
    public event MessageEventHandler GameplayBundleLoaded;
    public event MessageEventHandler SummaryGraphicsLoaded;
    public event MessageEventHandler WelcomeGraphicsLoaded;
    public event MessageEventHandler BoosterGraphicsLoaded;
    public event MessageEventHandler ChatGraphicsLoaded;
    /// <summary>
    /// OnQuitClicked raises QuitClicked, not QuitButtonClicked.
    /// </summary>
    public event MessageEventHandler QuitButtonClicked;

    // Animations

    public event MessageEventHandler NetworkChecked;
    /// <summary>
    /// OnCloseConnection raises CloseConnection, not CloseConnectionEvent.
    /// </summary>
    public event MessageEventHandler CloseConnectionEvent;

    /// <summary>
    /// The default values apply when the delegate is invoked directly. OnFloatingText declares the
    /// same defaults, so OnFloatingText(tr, "x") reaches handlers as (tr, "x", 60, 1).
    /// </summary>
    public delegate void FloatingTextEventHandler(Transform tr, string message, float f = 60, float duration = 1);
    /// <summary>
    /// OnFloatingText raises FloatingText. It does not raise this event.
    /// </summary>
    public event FloatingTextEventHandler FloatingTextEvent;

    /// <summary>
    /// OnShowBlur and OnHideBlur raise these two events directly, with no arguments.
    /// </summary>
    public event MessageEventHandler ShowBlurEvent;
    public event MessageEventHandler HideBlurEvent;

    /// <summary>
    /// OnSendLog raises SendLogToServerEvent, not SendLogEvent.
    /// </summary>
    public event StringMessageEventHandler SendLogEvent;

    /// <summary>
    /// OnPair raises PairMessage, not Pair.
    /// </summary>
    public event StringMessageEventHandler Pair;

    public event MessageEventHandler YourTurn;
    public event MessageEventHandler OpponentTurn;
    public event MessageEventHandler MyTurnTurnTimerEnded;
    public event MessageEventHandler OpTurnTurnTimerEnded;

    /// <summary>
    /// NewLogMessage raises LogMessage. This LogMessageEvent is a separate event.
    /// </summary>
    public event StringMessageEventHandler LogMessageEvent;

    /// <summary>
    /// OnOpponentDidNotJoinGame raises OpponentDidNotJoinGame, not OpponentDidNotJoinTheMatch.
    /// </summary>
    public event MessageEventHandler OpponentDidNotJoinTheMatch;


    /// <summary>
    /// OnGridErrorEvent raises this event directly.
    /// </summary>
    public event MessageEventHandler GridErrorEvent;
    /// <summary>
    /// OnCantSyncError raises CantSyncErrorEvent, not CantSyncError.
    /// </summary>
    public event MessageEventHandler CantSyncError;
    public event MessageEventHandler OpponentLeft;
    public event MessageEventHandler OpponentLeftCobi;
    public event MessageEventHandler OpponentFuckedUp;
    /// <summary>
    /// OnSinglePlayerMode raises SinglePlayerModeEvent, not SinglePlayer.
    /// </summary>
    public event MessageEventHandler SinglePlayer;

    public event MessageEventHandler ChatOptionsSwitch;

    /// <summary>
    /// OnShowNotification raises ShowNotification, which is separate from these score and card
    /// notification events.
    /// </summary>
    public event StringMessageEventHandler ShowScoreNotification;
    public event StringMessageEventHandler ShowCardNotification;
    public event MessageEventHandler NotificationClicked;


    public event MessageEventHandler KeyboardOpened;
    public event MessageEventHandler KeyboardClosed;
    public event MessageEventHandler ChatMessageSend;
    public event MessageEventHandler ChatMessageReceived;

    public event MessageEventHandler NoConnectionEvent;
    public event StringMessageEventHandler InputChanged;
    /// <summary>
    /// CustomizationBoosterEventHandler is nested in this class, so code outside it names the type
    /// NotificationCenter.CustomizationBoosterEventHandler.
    /// </summary>
    public delegate void CustomizationBoosterEventHandler(CustomizationBooster booster);
    /// <summary>
    /// One declaration creates two independent events with separate handler lists. OnBoosterClicked
    /// raises only BoosterClicked, and OnBoosterRemoved raises only BoosterRemoved.
    /// </summary>
    public event CustomizationBoosterEventHandler BoosterClicked, BoosterRemoved;

    /// <summary>
    /// OnGetPreferences raises this event with no arguments.
    /// </summary>
    public event MessageEventHandler GetPreferencesEvent;

    public event StringMessageEventHandler InputEdited;

    /// <summary>
    /// OnWarningReceivedEvent raises this event, using the WarningEventHandler type declared near
    /// the top of the class.
    /// </summary>
    public event WarningEventHandler WarningReceivedEvent;

    /// <summary>
    /// Each rematch and match event here takes no arguments, so subscribers must get any match data
    /// from somewhere other than the call.
    /// </summary>
    public event MessageEventHandler RematchOpt;
    public event MessageEventHandler RematchRefused;
    public event MessageEventHandler CancelMatchCheck;
    public event MessageEventHandler RematchAccepted;
    public event MessageEventHandler MatchStarted;

    #endregion

    #region Dispatcher

    // Connection
    public virtual void OnSocketConnected()
    {
        // Invoking a null delegate throws NullReferenceException, so this test turns an event with
        // no subscribers into a no-op. The dispatchers below use the same guard.
        if (OnSocketConnectedEvent != null)
            OnSocketConnectedEvent();
    }

    // Game
    public virtual void OnGameReady()
    {
        // OnGameReady raises GameReady. GameReadyEvent is a separate member that this dispatcher
        // does not raise.
        if (GameReady != null)
            GameReady();
    }
    public virtual void OnTurnTransition()
    {
        if (TurnTransitionEvent != null)
            TurnTransitionEvent();
    }

    public virtual void OnLockBottomScroll()
    {
        if (LockBottomScrollEvent != null)
            LockBottomScrollEvent();
    }

    // Summary
    public virtual void OnWorldUnlockedAnimationEnded()
    {
        if (WorldUnlockedAnimationEnded != null)
            WorldUnlockedAnimationEnded();
    }

    // Loader
    public virtual void OnUpdateCoinsSummary(float f)
    {
        // The float goes to subscribers unchanged. The coins and diamonds dispatchers do the same
        // thing on separate events.
        if (UpdateCoinsSummary != null)
            UpdateCoinsSummary(f);
    }

    public virtual void OnUpdateDiamondsSummary(float f)
    {
        if (UpdateDiamondsSummary != null)
            UpdateDiamondsSummary(f);
    }

    // Tutorials
    public virtual void OnTutorialFirstClickHere()
    {
        if (TutorialFirstClickHere != null)
            TutorialFirstClickHere();
    }

    public virtual void OnTutorialSecondClickHere()
    {
        if (TutorialSecondClickHere != null)
            TutorialSecondClickHere();
    }

    public virtual void OnTutorialHideClick()
    {
        if (TutorialHideClick != null)
            TutorialHideClick();
    }

    public virtual void OnTutorialHideBoosters()
    {
        if (TutorialHideBoosters != null)
            TutorialHideBoosters();
    }

    public virtual void OnTutorialShowBoosters()
    {
        if (TutorialShowBoosters != null)
            TutorialShowBoosters();

    }

    public virtual void OnTutorialPrepareUI()
    {
        if (TutorialPrepareUI != null)
            TutorialPrepareUI();

    }

    public virtual void OnGoToStep(TutorialStep step)
    {
        // The step value is not checked here. Any value the caller passes, including
        // default(TutorialStep), reaches every handler.
        if (GoToStep != null)
            GoToStep(step);
    }

    // Loader
    public virtual void OnLoaderNextStep()
    {
        // OnLoaderNextStep takes no arguments, so subscribers cannot tell which loader step they
        // are moving to.
        if (LoaderNextStep != null)
            LoaderNextStep();
    }

    // Loader
    public virtual void OnConfigsDownloaded()
    {
        // OnConfigsDownloaded raises ConfigDownloaded (singular), not ConfigsDownloaded.
        if (ConfigDownloaded != null)
            ConfigDownloaded();
    }

    // Game controller
    public virtual void OnAFK()
    {
        if (AFK != null)
            AFK();
    }
    // Loader
    public virtual void OnReadyToMoveToWorld()
    {
        if (ReadyToMoveToWorld != null)
            ReadyToMoveToWorld();
    }
    /// <summary>
    /// The value goes straight to InitializeLoader subscribers. No range is checked here.
    /// </summary>
    public virtual void OnInitializeLoader(float f)
    {
        if (InitializeLoader != null)
            InitializeLoader(f);
    }
    // Worlds
    public virtual void OnNewWorldUnlocked(int f)
    {
        // Subscribers run before the analytics report. For example, OnNewWorldUnlocked(3) gives 3
        // to each handler and then calls AnalyticsEvent.NewWorldUnlocked(3).
        if (NewWorldUnlocked != null)
            NewWorldUnlocked(f);
        // The report is made even when there are no subscribers. It is skipped if a handler
        // throws, because it comes after them.
        AnalyticsEvent.NewWorldUnlocked(f);
    }

    public virtual void OnScrollToWorld(int f)
    {
        if (ScrollToWorld != null)
            ScrollToWorld(f);
    }

    // Summary
    public virtual void OnGiftTimerStart()
    {
        // OnGiftTimerStart raises GiftTimerStarted, which keeps the event name and the dispatcher
        // name different.
        if (GiftTimerStarted != null)
            GiftTimerStarted();
    }

    // Scene manager
    public virtual void OnNextSceneTransition()
    {
        if (NextSceneTransition != null)
            NextSceneTransition();
    }

    public virtual void OnSearchingForOpponent()
    {
        if (SearchingForOpponent != null)
            SearchingForOpponent();
    }

    // Popups
    public virtual void OnPopupOpen()
    {
        // OnPopupOpen raises PopupOpen; PopupCreated is a separate event it does not raise.
        if (PopupOpen != null)
            PopupOpen();
    }

    public virtual void OnTutorialCanvasClick()
    {
        if (TutorialCanvasClick != null)
            TutorialCanvasClick();
    }

    public virtual void OnGiftTimerEnd()
    {
        // OnGiftTimerEnd raises GiftTimerEnd, not GiftTimerEnded.
        if (GiftTimerEnd != null)
            GiftTimerEnd();
    }

    public virtual void OnBoosterTutorialComplete()
    {
        if (BoosterTutorialComplete != null)
            BoosterTutorialComplete();

    }

    public virtual void OnTutorialLockGrid()
    {
        if (TutorialLockGrid != null)
            TutorialLockGrid();

    }

    public virtual void OnTutorialUnlockGrid()
    {
        if (TutorialUnlockGrid != null)
            TutorialUnlockGrid();

    }

    public virtual void OnPopUpProfile()
    {
        if (PopUpProfile != null)
            PopUpProfile();

    }

    public virtual void OnTutorialSetPlayers()
    {
        if (TutorialSetPlayers != null)
            TutorialSetPlayers();
    }


    public virtual void OnTutorialMistake()
    {
        if (TutorialMistake != null)
            TutorialMistake();
    }

    public virtual void OnTutorialSuccess()
    {
        if (TutorialSuccess != null)
            TutorialSuccess();
    }

    public virtual void OnProfileCreated()
    {
        if (ProfileCreated != null)
            ProfileCreated();

    }

    /// <summary>
    /// The int is forwarded unchecked, so every card tutorial subscriber must handle any range it
    /// might receive.
    /// </summary>
    public virtual void OnPopUpCardTutorial(int i)
    {
        if (PopUpCardTutorial != null)
            PopUpCardTutorial(i);
    }

    public virtual void OnTutorialOpponentMove()
    {
        if (TutorialOpponentMove != null)
            TutorialOpponentMove();

    }

    public virtual void OnTutorialDone()
    {
        if (TutorialDone != null)
            TutorialDone();

    }

    public virtual void OnTutorialToWelcome()
    {
        if (TutorialToWelcome != null)
            TutorialToWelcome();
    }

    public virtual void OnTutorialOpponentMistake()
    {
        if (TutorialOpponentMistake != null)
            TutorialOpponentMistake();

    }


    public virtual void OnStartTutorialGameplay()
    {
        if (StartTutorialGameplay != null)
            StartTutorialGameplay();

    }

    public virtual void OnTutorialOpponentTurn()
    {
        if (TutorialOpponentTurn != null)
            TutorialOpponentTurn();

    }

    public virtual void OnTutorialYourTurn()
    {
        if (TutorialYourTurn != null)
            TutorialYourTurn();

    }

    public virtual void OnBgClicked()
    {
        if (BgClickEvent != null)
            BgClickEvent();
    }

    public virtual void OnHideBubble()
    {
        // OnHideBubble raises HideBubble, which is a different identifier from HideBubbleEvent.
        if (HideBubble != null)
            HideBubble();
    }
    /// <summary>
    /// OnTutorialPair raises TutorialPair and OnTutorialNoMatch raises TutorialNoMatch, not ToPair
    /// and ToNoMatch.
    /// </summary>
    public virtual void OnTutorialPair()
    {
        if (TutorialPair != null)
            TutorialPair();
    }

    public virtual void OnTutorialNoMatch()
    {
        if (TutorialNoMatch != null)
            TutorialNoMatch();
    }

    public virtual void OnGoToNextStep()
    {
        if (GoToNextStep != null)
            GoToNextStep();
    }

    public virtual void OnShowBg()
    {
        if (ShowBg != null)
            ShowBg();
    }

    public virtual void OnHideBG()
    {
        if (HideBG != null)
            HideBG();
    }
    public virtual void OnDarkenScreen()
    {
        if (DarkenScreen != null)
            DarkenScreen();
    }

    public virtual void OnUndarkenScreen()
    {
        if (UndarkenScreen != null)
            UndarkenScreen();
    }

    public virtual void OnShowBubble(string str)
    {
        // The string is forwarded unchanged, including when it is null or empty.
        if (ShowBubble != null)
            ShowBubble(str);
    }

    public virtual void OnTutorialCardClicked()
    {
        if (TutorialCardClicked != null)
            TutorialCardClicked();
    }

    public virtual void OnTutorialBadCardClicked()
    {
        if (TutorialBadCardClicked != null)
            TutorialBadCardClicked();
    }

    public virtual void OnTutorialLoadBundles()
    {
        if (TutorialLoadBundles != null)
            TutorialLoadBundles();
    }

    // Game manager
    public virtual void OnReadySent()
    {
        if (ReadySent != null)
            ReadySent();
    }

    public virtual void OnFloatingText(Transform tr, string message, float f = 60f, float duration = 1f)
    {
        // All four arguments are forwarded in their declared order to FloatingText.
        if (FloatingText != null)
            FloatingText(tr, message, f, duration);
    }

    // Boosters
    public virtual void OnBoosterSetupSent()
    {
        // OnBoosterSetupSent raises BoosterSetupSend, not BoostersSetupSentEvent.
        if (BoosterSetupSend != null)
            BoosterSetupSend();
    }

    public virtual void OnBoosterReceived(string player, int i, bool b)
    {
        if (BoosterReceivedEvent != null)
            BoosterReceivedEvent(player, i, b);
    }

    public virtual void OnBoosterSetupReceived(string[] a)
    {
        // Arrays are reference types, so each subscriber receives the same array object, and a
        // change one handler makes is visible to the handlers after it.
        if (BoosterSetupReceived != null)
            BoosterSetupReceived(a);
    }

    // Mouse events
    public virtual void OnSwipe(string a)
    {
        // OnSwipe raises SwipedEvent. The string argument is passed as given.
        if (SwipedEvent != null)
            SwipedEvent(a);
    }

    // Gifts
    public virtual void OnGiftBoxFocused()
    {
        if (GiftBoxFocusedEvent != null)
            GiftBoxFocusedEvent();
    }

    public virtual void OnTempDisplayGiftBox()
    {
        if (TempDisplayGiftBoxEvent != null)
            TempDisplayGiftBoxEvent();
    }

    public virtual void OnCardBought()
    {
        if (CardBoughtEvent != null)
            CardBoughtEvent();
    }

    public virtual void OnGiftBoxUnfocused()
    {
        if (GiftBoxUnfocusedEvent != null)
            GiftBoxUnfocusedEvent();
    }

    public virtual void OnChatOptionsSpawned()
    {
        if (ChatOptionsSpawnedEvent != null)
            ChatOptionsSpawnedEvent();
    }

    /// <summary>
    /// This raises BundlesLoadedEvent, not BundlesLoaded. Both are declared with the same handler
    /// type, so subscribing to the wrong one compiles but never fires from here.
    /// </summary>
    public virtual void OnBundlesLoadedEvent()
    {
        // This line is logged on every call, even when BundlesLoadedEvent has no subscribers.
        Debug.Log("bundles loaded");
        if (BundlesLoadedEvent != null)
            BundlesLoadedEvent();
    }

    public virtual void OnWorldsLoaded(Transform[] a)
    {
        // The same Transform array object reaches every WorldsLoaded subscriber, so changes one
        // handler makes are visible to the handlers after it.
        if (WorldsLoaded != null)
            WorldsLoaded(a);
    }

    public virtual void OnGetProfile()
    {
        if (GetProfile != null)
            GetProfile();
    }

    public virtual void OnResetProfile()
    {
        if (ResetProfileEvent != null)
            ResetProfileEvent();
    }

    public virtual void OnGameplayGraphicsLoaded()
    {
        if (GameplayGraphicsLoadedEvent != null)
            GameplayGraphicsLoadedEvent();
    }

    public virtual void OnGameplayBundleLoaded()
    {
        if (GameplayBundleLoadedEvent != null)
            GameplayBundleLoadedEvent();
    }

    public virtual void OnSummaryGraphicsLoaded()
    {
        if (SummaryGraphicsLoadedEvent != null)
            SummaryGraphicsLoadedEvent();
    }

    public virtual void OnWelcomeGraphicsLoaded()
    {
        if (WelcomeGraphicsLoadedEvent != null)
            WelcomeGraphicsLoadedEvent();
    }

    public virtual void OnBoosterGraphicsLoaded()
    {
        if (BoosterGraphicsLoadedEvent != null)
            BoosterGraphicsLoadedEvent();
    }

    public virtual void OnChatGraphicsLoaded()
    {
        if (ChatGraphicsLoadedEvent != null)
            ChatGraphicsLoadedEvent();
    }

    public virtual void OnSyncTimer(int message)
    {
        // The int parameter is named message, and it is passed to SyncTimer subscribers unchanged.
        if (SyncTimer != null)
            SyncTimer(message);
    }

    /// <summary>
    /// OnNetworkChanged raises NetworkChanged, not the separate NetworkChecked.
    /// </summary>
    public virtual void OnNetworkChanged()
    {
        if (NetworkChanged != null)
            NetworkChanged();
    }

    public virtual void OnCloseConnection()
    {
        // OnCloseConnection raises CloseConnection. CloseConnectionEvent is a separate event.
        if (CloseConnection != null)
            CloseConnection();
    }

    public virtual void OnShowBlur()
    {
        if (ShowBlurEvent != null)
            ShowBlurEvent();
    }

    public virtual void OnHideBlur()
    {
        if (HideBlurEvent != null)
            HideBlurEvent();
    }

    /// <summary>
    /// SendLogToServerEvent and LogMessage are separate events with separate dispatchers. Subscribing
    /// to one does not receive messages sent through the other.
    /// </summary>
    public virtual void OnSendLog(string a)
    {
        if (SendLogToServerEvent != null)
            SendLogToServerEvent(a);
    }

    public virtual void OnQuitClicked()
    {
        if (QuitClicked != null)
            QuitClicked();
    }

    // Animations
    public virtual void OnCheckBoardState()
    {
        if (CheckBoardState != null)
            CheckBoardState();
    }

    public virtual void OnGridErrorEvent()
    {
        if (GridErrorEvent != null)
            GridErrorEvent();
    }

    // Animations
    public virtual void OnProgressBarStartedEvent()
    {
        // OnProgressBarStartedEvent, OnProgressBarEndedEvent and OnProgressBarReachedEndEvent each
        // raise only their own matching event, with no arguments.
        if (ProgressBarStartedEvent != null)
            ProgressBarStartedEvent();
    }

    // Animations
    public virtual void OnProgressBarEndedEvent()
    {
        if (ProgressBarEndedEvent != null)
            ProgressBarEndedEvent();
    }

    // Animations
    public virtual void OnProgressBarReachedEndEvent()
    {
        if (ProgressBarReachedEndEvent != null)
            ProgressBarReachedEndEvent();
    }

    /// <summary>
    /// Only LooksLikeOpponentLeftMatchEvent is raised here. OpponentLeft, OpponentLeftCobi and
    /// OpponentFuckedUp are separate events, and this dispatcher never raises them.
    /// </summary>
    public virtual void OnLooksLikeOpponentLeftMatch()
    {
        // Listeners of LooksLikeOpponentLeftMatchEvent run before the analytics report, so any state
        // they change is already in place when the report is made.
        if (LooksLikeOpponentLeftMatchEvent != null)
            LooksLikeOpponentLeftMatchEvent();
        // The analytics call runs whether or not LooksLikeOpponentLeftMatchEvent has subscribers. It is
        // skipped if a handler throws, because it comes after them.
        AnalyticsEvent.OpponentLeftMatch();
    }

    public virtual void OnDeckOptionClicked()
    {
        if (DeckOptionClicked != null)
            DeckOptionClicked();
    }

    public virtual void OnGridSizeOptionClicked()
    {
        if (GridSizeOptionClicked != null)
            GridSizeOptionClicked();
    }

    public virtual void OnCantSyncError()
    {
        if (CantSyncErrorEvent != null)
            CantSyncErrorEvent();
    }

    public virtual void OnOpponentDidNotJoinGame()
    {
        if (OpponentDidNotJoinGame != null)
            OpponentDidNotJoinGame();
    }

    public virtual void OnGridLoaded()
    {
        if (GridLoadedEvent != null)
            GridLoadedEvent();
    }

    public virtual void OnBoosterClicked(CustomizationBooster booster)
    {
        // OnBoosterClicked passes the CustomizationBooster unchanged, including when it is null.
        if (BoosterClicked != null)
            BoosterClicked(booster);
    }

    public virtual void OnBoosterRemoved(CustomizationBooster booster)
    {
        if (BoosterRemoved != null)
            BoosterRemoved(booster);
    }

    public virtual void OnLagEvent()
    {
        if (LagEvent != null)
            LagEvent();
    }

    public virtual void OnGetPreferences()
    {
        if (GetPreferencesEvent != null)
            GetPreferencesEvent();
    }

    public virtual void OnPingReceivedEvent(string m)
    {
        // The ping string goes to PingReceivedEvent subscribers exactly as received.
        if (PingReceivedEvent != null)
            PingReceivedEvent(m);
    }

    public virtual void OnWarningReceivedEvent(WarningMessage m)
    {
        if (WarningReceivedEvent != null)
            WarningReceivedEvent(m);
    }

    public virtual void OnPair(string a)
    {
        // OnPair raises PairMessage. The Pair event is separate, and this dispatcher does not
        // raise it.
        if (PairMessage != null)
            PairMessage(a);
    }

    public virtual void OnYourTurnAnimationStarted()
    {
        if (YourTurnAnimationStarted != null)
            YourTurnAnimationStarted();
    }

    public virtual void OnYourTurnAnimationEnded()
    {
        if (YourTurnAnimationEnded != null)
            YourTurnAnimationEnded();
    }

    /// <summary>
    /// Unlike the other dispatchers, this one has no "On" prefix. It raises LogMessage.
    /// </summary>
    public virtual void NewLogMessage(string m)
    {
        if (LogMessage != null)
            LogMessage(m);
    }

    public virtual void OnSinglePlayerMode()
    {
        // OnSinglePlayerMode raises SinglePlayerModeEvent, not SinglePlayer.
        if (SinglePlayerModeEvent != null)
            SinglePlayerModeEvent();
    }

    public virtual void OnShowNotification(string notification)
    {
        // OnShowNotification raises ShowNotification. ShowScoreNotification and
        // ShowCardNotification are separate events that this dispatcher does not raise.
        if (ShowNotification != null)
            ShowNotification(notification);
    }

    public virtual void OnLoginDisplayEvent()
    {
        // OnLoginDisplayEvent raises LoginDisplayEvent with no arguments.
        if (LoginDisplayEvent != null)
            LoginDisplayEvent();
    }
    #endregion
}
