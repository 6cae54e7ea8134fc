/*
 * Raise methods for the NotificationCenter event hub, plus the delegate types its events use. Each
 * On... method invokes one event only when it has subscribers, because invoking a null delegate
 * throws NullReferenceException. Publishers such as FriendController call these methods, and
 * subscribers such as FriendsUI and BoosterSelectionController attach to the events. All raise
 * methods are virtual, so a subclass can change or intercept any raise. Subscribers run in attach
 * order on the caller's thread, and an exception in one stops the rest.
 */
using System;
using UnityEngine;

/// <summary>
/// Object that connects all scripts (model-view-controller pattern), using publish and subscribe pattern.
/// </summary>
public partial class NotificationCenter
{
    /// <summary>
    /// With no subscribers the call does nothing; the same holds for every raise method below.
    /// </summary>
    public virtual void OnSyncMessageEvent()
    {
        if (SyncMessageEvent != null)
        {
            SyncMessageEvent();
        }
    }

    public virtual void OnSpawnShopOptions()
    {
        if (SpawnShopOptions != null)
        {
            SpawnShopOptions();
        }
    }

    /// <summary>
    /// FriendController calls this once the friend list is stored, and FriendsUI.SpawnFriends
    /// rebuilds its rows in response.
    /// </summary>
    public virtual void OnShowFriends()
    {
        if (ShowFriends != null)
        {
            ShowFriends();
        }
    }

    public virtual void OnShowLeaderboards()
    {
        if (ShowLeaderboards != null)
        {
            ShowLeaderboards();
        }
    }

    public virtual void OnOpenMessageReceived()
    {
        if (OpenMessageEvent != null)
        {
            OpenMessageEvent();
        }
    }

    /// <summary>
    /// The log line is written after the event, even when nobody is subscribed.
    /// </summary>
    public virtual void OnProfileCreatedMessageReceived()
    {
        if (ProfileCreatedMessageEvent != null)
        {
            ProfileCreatedMessageEvent();
        }

        Debug.Log("OnProfileCreatedMessageReceived fired");
    }

    /// <summary>
    /// BoosterSelectionController listens here to rebuild its booster counts and options from the
    /// new profile.
    /// </summary>
    public virtual void OnProfileReceivedMessageReceived()
    {
        if (ProfileReceivedMessageEvent != null)
        {
            ProfileReceivedMessageEvent();
        }
    }

    /// <summary>
    /// Passes both cards through unchanged; the bring-back raise below does the same with its own
    /// event.
    /// </summary>
    public virtual void OnSpreadCubesMessageEvent(CardConfig card1, CardConfig card2)
    {
        if (SpreadCubesMessageEvent != null)
        {
            SpreadCubesMessageEvent(card1, card2);
        }
    }

    public virtual void OnBringBackCubesMessageEvent(CardConfig card1, CardConfig card2)
    {
        if (BringBackCubesMessageEvent != null)
        {
            BringBackCubesMessageEvent(card1, card2);
        }
    }

    public virtual void OnSendChatMessage(string player, string message)
    {
        if (SendChatMessage != null)
        {
            SendChatMessage(player, message);
        }
    }

    public virtual void OnChatMessageReceived(string player, string message)
    {
        if (ChatMessageEvent != null)
        {
            ChatMessageEvent(player, message);
        }
    }

    /// <summary>
    /// BoosterSelectionController uses this event to start sending its booster setup.
    /// </summary>
    public virtual void OnInitReceived()
    {
        if (InitMessageEvent != null)
        {
            InitMessageEvent();
        }
    }

    /// <summary>
    /// OnStartTurnReceived raises the same StartMessageEvent, so subscribers cannot tell the two
    /// calls apart.
    /// </summary>
    public virtual void OnStartReceived()
    {
        if (StartMessageEvent != null)
        {
            StartMessageEvent();
        }
    }

    public virtual void OnProfileCreationFailed(string msg)
    {
        if (ProfileCreationFailed != null)
        {
            ProfileCreationFailed(msg);
        }
    }

    public virtual void OnHidePopupMenuEvent()
    {
        if (HidePopupMenuEvent != null)
        {
            HidePopupMenuEvent();
        }
    }

    public virtual void OnShowPopupMenuEvent()
    {
        if (ShowPopupMenuEvent != null)
        {
            ShowPopupMenuEvent();
        }
    }

    public virtual void OnCardReceived()
    {
        if (CardMessageEvent != null)
        {
            CardMessageEvent();
        }
    }

    /// <summary>
    /// Raises TurnMessageEvent with no arguments; OnFinishTurn below logs the same text but passes the
    /// TurnResult to FinishTurnEvent.
    /// </summary>
    public virtual void OnTurnReceived()
    {
        Debug.Log("OnTurnReceived");
        if (TurnMessageEvent != null)
        {
            TurnMessageEvent();
        }
    }

    public virtual void OnFinishTurn(TurnResult turnResult)
    {
        Debug.Log("OnTurnReceived");
        if (FinishTurnEvent != null)
        {
            FinishTurnEvent(turnResult);
        }
    }

    public virtual void OnPlayerMatchCard()
    {

        if (PlayerMatchCard != null)
        {
            PlayerMatchCard();
        }
    }

    public virtual void OnPlayerTurnStart()
    {

        if (PlayerTurnStart != null)
        {
            PlayerTurnStart();
        }
    }

    /// <summary>
    /// Hands the InitResult object itself to each subscriber.
    /// </summary>
    public virtual void OnInitResultReceived(InitResult initResult)
    {
        if (InitResultEvent != null)
        {
            InitResultEvent(initResult);
        }
    }

    /// <summary>
    /// The start time is forwarded as a double, whereas OnSyncReceived forwards its time as a
    /// float.
    /// </summary>
    public virtual void OnTurnStartReceived(double startTime)
    {
        if (TurnStartEvent != null)
        {
            TurnStartEvent(startTime);
        }
    }

    public virtual void OnSyncReceived(float time)
    {
        if (SyncEvent != null)
        {
            SyncEvent(time);
        }
    }

    /// <summary>
    /// Shares the TurnResult argument type with OnFinishTurn but raises a separate event.
    /// </summary>
    public virtual void OnTurnOvertimeReceived(TurnResult turnResult)
    {
        if (TurnOvertimeMessageEvent != null)
        {
            TurnOvertimeMessageEvent(turnResult);
        }
    }

    /// <summary>
    /// Logs first, then raises StartMessageEvent.
    /// </summary>
    public virtual void OnStartTurnReceived()
    {

        Debug.Log("StartTurn fired");
        if (StartMessageEvent != null)
        {
            StartMessageEvent();
        }
    }

    public virtual void OnFinishReceived()
    {
        if (FinishMessageEvent != null)
        {
            FinishMessageEvent();
        }
    }

    public virtual void OnGameEnding()
    {
        if (GameEnding != null)
        {
            GameEnding();
        }
    }

    public virtual void OnFlashbackAnimationEvent(CardConfig card)
    {
        if (FlashbackAnimationEvent != null)
        {
            FlashbackAnimationEvent(card);
        }
    }

    public virtual void OnPopUpAnimationMessageEvent(CardModel card)
    {
        if (PopUpAnimationMessageEvent != null)
        {
            PopUpAnimationMessageEvent(card);
        }
    }

    public virtual void OnRevealAnimationMessageEvent(CardConfig card)
    {
        if (RevealAnimationMessageEvent != null)
        {
            RevealAnimationMessageEvent(card);
        }
    }

    public virtual void OnKickReceived()
    {
        if (KickMessageEvent != null)
        {
            KickMessageEvent();
        }
    }

    public virtual void OnWowEffects()
    {
        if (WowEffectsEvent != null)
        {
            WowEffectsEvent();
        }
    }

    public virtual void OnWowParticles(CardConfig card)
    {
        if (WowParticlesEvent != null)
        {
            WowParticlesEvent(card);
        }
    }

    public virtual void OnWowEffectsSoClose()
    {
        if (WowEffectsSoCloseEvent != null)
        {
            WowEffectsSoCloseEvent();
        }
    }

    public virtual void OnLevelUp()
    {
        if (LevelUpEvent != null)
        {
            LevelUpEvent();
        }
    }

    public virtual void OnGainedXp()
    {
        if (GainXpEvent != null)
        {
            GainXpEvent();
        }
    }

    public virtual void OnRevealCardImageEvent(CardConfig card)
    {
        if (RevealCardImageEvent != null)
        {
            RevealCardImageEvent(card);
        }
    }

    public virtual void OnHideCardImageEvent(CardConfig card)
    {
        if (HideCardImageEvent != null)
        {
            HideCardImageEvent(card);
        }
    }

    public virtual void OnHideCardOnSyncEvent(CardConfig card)
    {
        if (HideCardOnSync != null)
        {
            HideCardOnSync(card);
        }
    }

    /// <summary>
    /// Takes an int index rather than a card, unlike the other hide raises.
    /// </summary>
    public virtual void OnHideCardOnErrorEvent(int index)
    {
        if (HideCardOnError != null)
        {
            HideCardOnError(index);
        }
    }

    /// <summary>
    /// Logs "OnDestroy" on every call, then passes both cards on.
    /// </summary>
    public virtual void OnDestroyCardsEvent(CardConfig card1, CardConfig card2)
    {
        Debug.Log("OnDestroy");
        if (DestroyCardsEvent != null)
        {
            DestroyCardsEvent(card1, card2);
        }
    }

    public virtual void OnSimpleDestroy(CardConfig card)
    {
        if (SimpleDestroy != null)
        {
            SimpleDestroy(card);
        }
    }

    public virtual void OnUpdatePointsUIEvent()
    {
        if (UpdatePointsUIEvent != null)
        {
            UpdatePointsUIEvent();
        }
    }

    public virtual void OnDisplayPointsUIEvent()
    {
        if (DisplayPointsUIEvent != null)
        {
            DisplayPointsUIEvent();
        }
    }

    public virtual void OnNoInternetConnectionAlertEvent()
    {
        if (NoInternetConnectionAlertEvent != null)
        {
            NoInternetConnectionAlertEvent();
        }
    }

    public virtual void OnCloseNoInternetConnectionAlertEvent()
    {
        if (CloseNoInternetConnectionAlertEvent != null)
        {
            CloseNoInternetConnectionAlertEvent();
        }
    }

    /// <summary>
    /// Forwards the booster code, an index and a valid flag in that order.
    /// </summary>
    public virtual void OnBoosterUse(string boosterCode, int index, bool valid)
    {
        if (BoosterEvent != null)
        {
            BoosterEvent(boosterCode, index, valid);
        }
    }

    public virtual void OnBoosterSuccessfulUseEvent()
    {
        if (BoosterSuccessfulUseEvent != null)
        {
            BoosterSuccessfulUseEvent();
        }
    }

    public virtual void OnGiftReadyEvent(string giftId)
    {
        if (GiftReadyEvent != null)
        {
            GiftReadyEvent(giftId);
        }
    }

    /// <summary>
    /// Skipped while ShowLoaders is false, so loader subscribers see no request start then.
    /// </summary>
    public virtual void OnServerRequestSend()
    {
        if (ShowLoaders && ServerRequesSend != null)
        {
            ServerRequesSend();
        }
    }

    /// <summary>
    /// Gated by ShowLoaders in the same way as OnServerRequestSend.
    /// </summary>
    public virtual void OnLoaderRequiredInstant()
    {
        if (ShowLoaders && DisplayLoaderInstant != null)
        {
            DisplayLoaderInstant();
        }
    }

    /// <summary>
    /// Not gated by ShowLoaders, so the request-received event reaches subscribers even when the
    /// start events were skipped.
    /// </summary>
    public virtual void OnServerRequesRecived()
    {
        if (ServerRequesRecived != null)
        {
            ServerRequesRecived();
        }
    }

    public virtual void OnShopPurchaseStart()
    {
        if (ShopPurchaseStart != null)
        {
            ShopPurchaseStart();
        }
    }

    public virtual void OnShopPurchaseEnd()
    {
        if (ShopPurchaseEnd != null)
        {
            ShopPurchaseEnd();
        }
    }

    public virtual void OnLoaderDisplayOff()
    {
        if (LoaderDisplayOff != null)
        {
            LoaderDisplayOff();
        }
    }

    public virtual void OnLoaderDisplayOn()
    {
        if (LoaderDisplayOn != null)
        {
            LoaderDisplayOn();
        }
    }

    /// <summary>
    /// The sound plays on every call, before and regardless of subscribers.
    /// </summary>
    public virtual void OnEnergyBallDestroyed()
    {
        AudioMgr.instance.PlayBoosterParticleDied();
        if (EnergyBallDestroyed != null)
        {
            EnergyBallDestroyed();
        }
    }

    public virtual void OnPlayIntroAnimation()
    {
        if (PlayIntroAnimation != null)
        {
            PlayIntroAnimation();
        }
    }

    /// <summary>
    /// Forwards the time value unchanged.
    /// </summary>
    public virtual void OnStartEndTurnCounting(float time)
    {
        if (StartEndTurnCounting != null)
        {
            StartEndTurnCounting(time);
        }
    }

    public virtual void OnStartButtonClicked()
    {
        if (StartButtonClicked != null)
        {
            StartButtonClicked();
        }
    }

    public virtual void OnUndarkenStart()
    {
        if (UndarkenStart != null)
        {
            UndarkenStart();
        }
    }

    public virtual void OnIapValidated()
    {
        if (IapValidated != null)
        {
            IapValidated();
        }
    }

    /// <summary>
    /// The log raises below carry a plain string, a TurnResult or a CardConfig to log subscribers.
    /// </summary>
    public virtual void OnStringMessageLog(string message)
    {
        if (StringMessageLog != null)
        {
            StringMessageLog(message);
        }
    }

    public virtual void OnTurnMessageLog(TurnResult turnResult)
    {
        if (TurnMessageLog != null)
        {
            TurnMessageLog(turnResult);
        }
    }

    public virtual void OnTurnOverTimeMessageLog(TurnResult turnResult)
    {
        if (TurnOverTimeMessageLog != null)
        {
            TurnOverTimeMessageLog(turnResult);
        }
    }

    public virtual void OnCardMessageLog(CardConfig card)
    {
        if (CardMessageLog != null)
        {
            CardMessageLog(card);
        }
    }


    /// <summary>
    /// Handler signatures for the hub's events, grouped by the argument they pass.
    /// </summary>
    public delegate void BoolEventHandler(bool b);
    /// <summary>
    /// Same parameter order as OnBoosterUse: code, index, valid.
    /// </summary>
    public delegate void BoosterMessageEventHandler(string message, int index, bool valid);
    public delegate void CardModelAnimationEventHandler(CardModel card);
    public delegate void CardEventHandler(CardConfig card);
    /// <summary>
    /// Two-card shape, as passed by the spread, bring-back and destroy raises.
    /// </summary>
    public delegate void CardsEventHandler(CardConfig card1, CardConfig card2);
    public delegate void ChatMessageEventHandler(string player, string message);
    public delegate void DoubleEventHandler(double d);
    public delegate void GameObjectEventHandler(GameObject gameObject);
    public delegate void InitResultEventHandler(InitResult initResult);
    public delegate void IntArrayEventHandler(int[] array);
    public delegate void IntEventHandler(int i);
    public delegate void IntMessageEventHandler(int message);
    /// <summary>
    /// Carries a ScaleAnimationParameters value together with a bool.
    /// </summary>
    public delegate void ScaleAnimationEventHandler(ScaleAnimationParameters p, bool b);
    public delegate void SpriteEventHandler(Sprite sprite);
    public delegate void StringArrayEventHandler(string[] array);
    public delegate void TurnMessageEventHandler(TurnResult turnResult);
    public delegate void TurnTransitionEventHandler();
    /// <summary>
    /// Takes a single TutorialStep.
    /// </summary>
    public delegate void TutorialStepEventHadler(TutorialStep step);
}
