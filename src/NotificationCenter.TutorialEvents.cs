/*
 * Declares the publish–subscribe surface of NotificationCenter as public C# events, grouped for
 * gameplay, UI, store, gift timer and tutorial messages. Outside code can only add or remove
 * handlers with += and -=. Only code inside NotificationCenter, in any of its partial parts, can
 * raise these events.
 */
using UnityEngine;

/// <summary>
/// Observer pattern base class
/// </summary>
public partial class NotificationCenter {
    // Event handlers for gameplay messages
    public event MessageEventHandler GameReady;
    public event MessageEventHandler SocketConnected;
    /// <summary>
    /// TurnTransitionEvent uses its own delegate type, so its subscribers must match
    /// TurnTransitionEventHandler's signature, not MessageEventHandler's.
    /// </summary>
    public event TurnTransitionEventHandler TurnTransitionEvent;
    public event MessageEventHandler EnergyBallDestroyed;
    public event MessageEventHandler PlayIntroAnimation;
    /// <summary>
    /// This event is declared with FloatEventHandler rather than MessageEventHandler.
    /// </summary>
    public event FloatEventHandler StartEndTurnCounting;

    // Event handlers for UI messages
    public event MessageEventHandler StartButtonClicked;
    public event MessageEventHandler UndarkenStart;

    // store
    public event StringMessageEventHandler GiftReadyEvent;

    // Event handlers for gift timer messages
    public event MessageEventHandler GiftTimerStart;
    public event MessageEventHandler GiftTimerEnd;

    // Event handlers for tutorial messages
    public event MessageEventHandler TutorialLoadBundles;

    public event MessageEventHandler BgClicked;

    public event MessageEventHandler ShowBg;
    public event MessageEventHandler HideBG;

    public event MessageEventHandler DarkenScreen;
    public event MessageEventHandler UndarkenScreen;

    public event MessageEventHandler TutorialPair;
    public event MessageEventHandler TutorialNoMatch;
    public event MessageEventHandler TutorialCardClicked;
    public event MessageEventHandler TutorialBadCardClicked;

    /// <summary>
    /// ShowBubble and HideBubble use different delegate types, so the handlers for this pair need
    /// different signatures.
    /// </summary>
    public event StringMessageEventHandler ShowBubble;
    public event MessageEventHandler HideBubble;

    public event MessageEventHandler GoToNextStep;

    public event MessageEventHandler TutorialOpponentMove;
    public event MessageEventHandler TutorialLockGrid;
    public event MessageEventHandler TutorialUnlockGrid;
    public event MessageEventHandler TutorialOpponentTurn;
    public event MessageEventHandler TutorialYourTurn;
    public event MessageEventHandler TutorialOpponentMistake;

    public event MessageEventHandler StartTutorialGameplay;
    /// <summary>
    /// PopUpCardTutorial is the only event here typed IntMessageEventHandler.
    /// </summary>
    public event IntMessageEventHandler PopUpCardTutorial;

    public event MessageEventHandler TutorialDone;
}
