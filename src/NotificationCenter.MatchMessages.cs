public partial class NotificationCenter {
  /// <summary>
  /// Public flag that starts as true; callers read and set it directly.
  /// </summary>
  public bool ShowLoaders = true;
  public event StringMessageEventHandler StringMessageLog;
  public event TurnMessageEventHandler TurnMessageLog;
  /// <summary>
  /// This and TurnOvertimeMessageEvent below are separate events with near-identical names, so
  /// subscribe to the one actually raised.
  /// </summary>
  public event TurnMessageEventHandler TurnOverTimeMessageLog;
  public event CardEventHandler CardMessageLog;
  public event MessageEventHandler OpenMessageEvent;
  public event MessageEventHandler InitMessageEvent;
  public event MessageEventHandler StartMessageEvent;
  public event MessageEventHandler TurnMessageEvent;
  public event MessageEventHandler FinishMessageEvent;
  public event MessageEventHandler KickMessageEvent;
  public event MessageEventHandler SyncMessageEvent;
  public event MessageEventHandler CardMessageEvent;
  public event TurnMessageEventHandler TurnOvertimeMessageEvent;
  public event MessageEventHandler StartTurnMessageEvent;
  public event StringMessageEventHandler SendLogToServerEvent;
  public event TurnMessageEventHandler FinishTurnEvent;
  public event InitResultEventHandler InitResultEvent;
  public event DoubleEventHandler TurnStartEvent;
  public event FloatEventHandler SyncEvent;
  public event MessageEventHandler GameEnding;
  public event MessageEventHandler PlayerMatchCard;
  public event MessageEventHandler PlayerTurnStart;
  public event MessageEventHandler NoInternetConnectionAlertEvent;
  public event MessageEventHandler BoosterSetupSend;
  public event StringArrayEventHandler BoosterSetupReceived;
  public event MessageEventHandler CloseNoInternetConnectionAlertEvent;
  public event MessageEventHandler SinglePlayerModeEvent;
  public event MessageEventHandler LagEvent;
  public event StringMessageEventHandler PingReceivedEvent;
  public event MessageEventHandler CantSyncErrorEvent;
  public event StringMessageEventHandler ServerErrorEvent;
  public event MessageEventHandler LooksLikeOpponentLeftMatchEvent;

  /// <summary>
  /// Private so outside code cannot use new; the single instance comes from AddComponent in
  /// Instance.
  /// </summary>
  private NotificationCenter() {
  }


  /// <summary>
  /// Lazily creates the shared component on first access and returns it afterwards, so all
  /// subscribers and raisers share one set of events.
  /// </summary>
  public static NotificationCenter Instance {
    get {
      // Unity's == also treats a destroyed component as null, so it gets replaced by a fresh
      // GameObject whose events have no subscribers.
      if (instance == null) {
        instance = new UnityEngine.GameObject("NotificationCenter").AddComponent<NotificationCenter>();
        // Keeps the object across scene loads; otherwise a scene change would destroy it and drop
        // every subscription.
        DontDestroyOnLoad(instance.gameObject);
      }
      return instance;
    }
  }
}
