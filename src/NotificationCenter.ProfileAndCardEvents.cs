public partial class NotificationCenter
{
    /// <summary>
    /// Each event here is field-like: outside code can only add or remove handlers with += and -=,
    /// and only NotificationCenter can raise it. Its backing delegate is null until the first
    /// handler is added, so raising it needs a null check.
    /// </summary>
    public event NotificationCenter.MessageEventHandler AFK;

    public event NotificationCenter.MessageEventHandler GridError;

    public event NotificationCenter.MessageEventHandler CloseConnection;

    public event NotificationCenter.MessageEventHandler NetworkChanged;

    /// <summary>
    /// Unlike the events around it, this one uses IntMessageEventHandler, so its handlers must
    /// match that delegate's signature.
    /// </summary>
    public event NotificationCenter.IntMessageEventHandler SyncTimer;

    public event NotificationCenter.MessageEventHandler ReadySent;

    public event NotificationCenter.MessageEventHandler ResetProfile;

    public event NotificationCenter.MessageEventHandler GetProfile;

    public event NotificationCenter.MessageEventHandler ProfileCreatedMessageEvent;

    public event NotificationCenter.MessageEventHandler ProfileReceivedMessageEvent;

    public event NotificationCenter.MessageEventHandler LevelUpEvent;

    public event NotificationCenter.MessageEventHandler GainXpEvent;

    /// <summary>
    /// Declared with StringMessageEventHandler, so its handlers need that signature rather than
    /// MessageEventHandler's.
    /// </summary>
    public event NotificationCenter.StringMessageEventHandler ProfileCreationFailed;

    public event NotificationCenter.MessageEventHandler ServerRequesSend;

    public event NotificationCenter.MessageEventHandler ServerRequesRecived;

    public event NotificationCenter.MessageEventHandler ShopPurchaseStart;

    public event NotificationCenter.MessageEventHandler ShopPurchaseEnd;

    public event NotificationCenter.MessageEventHandler LoaderDisplayOff;

    public event NotificationCenter.MessageEventHandler LoaderDisplayOn;

    public event NotificationCenter.MessageEventHandler DisplayLoaderInstant;

    public event NotificationCenter.MessageEventHandler WowEffectsEvent;

    /// <summary>
    /// Takes CardEventHandler, unlike the neighbouring effect events that use MessageEventHandler.
    /// </summary>
    public event NotificationCenter.CardEventHandler WowParticlesEvent;

    public event NotificationCenter.MessageEventHandler WowEffectsSoCloseEvent;

    public event NotificationCenter.ChatMessageEventHandler ChatMessageEvent;

    /// <summary>
    /// Shares ChatMessageEventHandler with ChatMessageEvent, so one method can be attached to both.
    /// </summary>
    public event NotificationCenter.ChatMessageEventHandler SendChatMessage;

    public event NotificationCenter.CardEventHandler FlashbackAnimationEvent;

    public event NotificationCenter.CardModelAnimationEventHandler PopUpAnimationMessageEvent;

    public event NotificationCenter.CardEventHandler RevealCardImageEvent;

    public event NotificationCenter.CardEventHandler RevealAnimationMessageEvent;

    public event NotificationCenter.CardEventHandler HideCardImageEvent;

    public event NotificationCenter.CardEventHandler HideCardOnSync;

    /// <summary>
    /// Uses IntEventHandler, a different delegate from the IntMessageEventHandler on SyncTimer.
    /// </summary>
    public event NotificationCenter.IntEventHandler HideCardOnError;

    public event NotificationCenter.CardsEventHandler DestroyCardsEvent;

    /// <summary>
    /// Handlers on a multicast event run in the order they were added; if one throws, the later
    /// ones are not called.
    /// </summary>
    public event NotificationCenter.CardEventHandler SimpleDestroy;
}
