/*
 * Declares the UI-side events of the partial NotificationCenter component and two of the delegate
 * types they use. Because these are field-like events, only code inside NotificationCenter can
 * raise them, while other scripts can only subscribe or unsubscribe with += and -=.
 */
using UnityEngine;

public partial class NotificationCenter : MonoBehaviour {

	public event MessageEventHandler ChatGraphicsLoadedEvent;
	/// <summary>
	/// Subscribers receive a Transform array through the TransformArrayEventHandler delegate
	/// declared below.
	/// </summary>
	public event TransformArrayEventHandler WorldsLoadededEvent;
	public event StringMessageEventHandler SwipedEvent;
	/// <summary>
	/// Carries the text together with the Transform where it should appear, a size and a duration.
	/// </summary>
	public event FloatingTextEventHandler FloatingText;
	public event MessageEventHandler SpawnShopOptions; 
	public event MessageEventHandler ShowFriends;
	public event MessageEventHandler ShowLeaderboards;
	public event StringMessageEventHandler ShowNotification;
	public event MessageEventHandler GetPreferences;
	public event MessageEventHandler GridSizeOptionClicked;
	public event MessageEventHandler DeckOptionClicked;
	public event MessageEventHandler NextSceneTransition;
	public event MessageEventHandler SearchingForOpponent;
	public event MessageEventHandler PopupOpen;
	public event MessageEventHandler GameplayGraphicsLoadedEvent;
	public event MessageEventHandler GameplayBundleLoadedEvent;
	public event MessageEventHandler UpdatePointsUIEvent;
	/// <summary>
	/// Showing and hiding the blur are two separate signals, so a listener must subscribe to both
	/// to track the blur's state.
	/// </summary>
	public event MessageEventHandler ShowBlur;
	public event MessageEventHandler HideBlur;
	public event MessageEventHandler DisplayPointsUIEvent;
	public event MessageEventHandler HidePopupMenuEvent;
	public event MessageEventHandler ShowPopupMenuEvent;
	public event StringMessageEventHandler LogMessage;
	public event MessageEventHandler YourTurnAnimationEnded;
	public event MessageEventHandler YourTurnAnimationStarted;
	public event MessageEventHandler LoadingAnimationEnded;
	public event StringMessageEventHandler PairMessage;
	public event MessageEventHandler GridLoadedEvent;
	public event MessageEventHandler OpponentDidNotJoinGame;
	public event MessageEventHandler QuitClicked;
	public event MessageEventHandler CheckBoardState;
	public event MessageEventHandler ChatOptionsSpawned;

    /// <summary>
    /// Transform array event handler.
    /// </summary>
    public delegate void TransformArrayEventHandler(Transform[] worldTransformArray);

	/// <summary>
	/// Parameterless signal type used by most of these events, so handlers learn only that
	/// something happened.
	/// </summary>
	public delegate void MessageEventHandler();
	/// <summary>
	/// Single-string payload shared by SwipedEvent, ShowNotification, LogMessage and PairMessage.
	/// </summary>
	public delegate void StringMessageEventHandler(string message);
}
