public partial class NotificationCenter
{
    #region Events
    /// <summary>
    /// Declared as field-like events, so only code inside NotificationCenter, across any of its
    /// partial parts, can raise these; other classes can only add or remove handlers.
    /// </summary>
    public event GameObjectEventHandler RevealAnimationEndedMessageEvent;
    public event GameObjectEventHandler HideAnimationEndedMessageEvent;
    public event MessageEventHandler SecondCardRevealAnimationEndedMessageEvent;
    public event MessageEventHandler SecondCardHideAnimationEndedMessageEvent;
    public event CardsEventHandler SpreadCubesMessageEvent;
    public event CardsEventHandler BringBackCubesMessageEvent;
    public event MessageEventHandler GiftBoxFocused;
    public event MessageEventHandler TempDisplayGiftBoxEvent;
    public event MessageEventHandler CardBoughtEvent;
    public event MessageEventHandler GiftBoxUnfocused;
    /// <summary>
    /// Uses FloatEventHandler rather than MessageEventHandler, so a handler must match that
    /// delegate's signature.
    /// </summary>
    public event FloatEventHandler InitializeLoader;
    public event MessageEventHandler LoaderNextStep;
    public event MessageEventHandler ConfigDownloaded;
    /// <summary>
    /// BoosterEvent and BoosterReceived share one delegate type, so a single method can handle
    /// both.
    /// </summary>
    public event BoosterMessageEventHandler BoosterEvent;
    public event BoosterMessageEventHandler BoosterReceived;
    /// <summary>
    /// A field-like event's delegate stays null until a handler is added, so raising it needs a
    /// null check.
    /// </summary>
    public event ChatMessageEventHandler StartBoosterEffect;
    public event ChatMessageEventHandler StopBoosterEffect;
    public event MessageEventHandler BoosterSuccessfulUseEvent;
    public event MessageEventHandler BundlesLoadedEvent;
    public event MessageEventHandler LoginDisplayEvent;
    public event MessageEventHandler SummaryGraphicsLoadedEvent;
    public event MessageEventHandler ProgressBarReachedEndEvent;
    public event MessageEventHandler ProgressBarStartedEvent;
    public event MessageEventHandler ProgressBarEndedEvent;
    public event FloatEventHandler UpdateCoinsSummary;
    public event FloatEventHandler UpdateDiamondsSummary;
    /// <summary>
    /// Handlers run in the order they were added, and an exception thrown by one stops the ones
    /// after it.
    /// </summary>
    public event IntMessageEventHandler NewWorldUnlocked;
    public event IntMessageEventHandler ScrollToWorld;
    public event MessageEventHandler ReadyToMoveToWorld;
    public event MessageEventHandler LockBottomScroll;
    public event MessageEventHandler WorldUnlockedAnimationEnded;
    public event MessageEventHandler WelcomeGraphicsLoadedEvent;
    public event MessageEventHandler BoosterGraphicsLoadedEvent;
    #endregion
}
