// What Unity's scene files would hold: the root components of each scene (shared/SCENES.md; "A+B" share an
// object), and a short table of scene data that code needs and that a plain object of the field's type can't give.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static readonly Dictionary<string, string[]> Scenes = new Dictionary<string, string[]>
        {
            ["Persistent"] = new[] { "CognitoIdManager", "ProfileController", "MainSettingsLoader", "MainConfig",
                "AssetBundleActions", "AudioMgr", "PopupManager", "DeltaDnaController", "StarterPackController", "LocalNotifications+NotificationController",
                "AdMobController", "UnityAdsController", "AdsController", "CorrutineHelper", "WorldsManager", "DontDestroy" },
            ["LoginScene"] = new[] { "LoginSceneLoader+CheckInternetConnection", "PanelControls", "InitializeGUI", "DeviceSettings",
                "PrivacyPolicyChecker", "ErrorNotification+Text", "HideBlur", "BlurUI" },
            ["WelcomeScene"] = new[] { "WelcomeUIReferences", "WelcomeSceneLoad", "WelcomeScreenNavigation", "WelcomePanelController",
                "WelcomeHeaderController", "WelcomeSceneMaskController", "WorldLoader+WorldUI", "WorldPanelScroll", "MainButtonsWelcomeScene",
                "BottomUIBarController", "BottomPanelScript", "InfoPanelController", "SettingsPanelUI", "UIBuilder", "CardCollectionPopup",
                "ShopUI", "ShopContentScroller", "ShopController", "IAPController", "CurrencyPanel", "NotEnoughCoinsPanel",
                "NotEnoughDiamondsPanel", "RewardUI", "GiftBoxPopup", "OpenVictoryBoxButton", "GiftSlotController",
                "WelcomeScreenGiftBoxComponent", "ChestPopupRewardController", "FirstChestPanelController", "AdditionalRewardPopupController",
                "ProfilePanelUI", "AvatarController", "LeaderBoardsUI", "LeaderBoardController", "FriendController", "FriendsUI", "Login",
                "FacebookConnectionPopup", "OpenFacebookPanel", "RateUsPopupManager", "LanguagesUI", "PlayButtonController", "SearchPanel",
                "TutorialClickHere", "BoosterPurchasePopupUI", "BlurUI" },
            ["GameplayScene"] = new[] { "GameplayUIReferences", "GameplayController", "MatchmakingSocketConnection", "ServerConnection",
                "GridUI+GridGeneratorV2+GridController", "TimerUI", "TimerController", "ScoreUI", "PlayersUI", "YourTurnUI", "EndTurnCounter",
                "AfkWarningUI", "OpponentLeftInfo", "GameFinishedInfo", "StartButtonController", "CancelSearchButonController", "ChatUI",
                "GameplaySound", "WowEffectsUI", "NotificationUI", "FloatingText", "LoadingScreenScript", "IntroScript", "ServerTimeout",
                "GamePlaySceneLoad", "OnTouchDown", "BoosterSelectionController", "BoosterUsageController", "BoostersManager",
                "SlotSpinnerController", "CustomizationUI", "CustomizationClock", "CoinDeductionUI", "BoostersSelectionUI", "BoosterPanelUI",
                "TutorialBoosterUI", "GameOverScreen", "BgController", "InternetController", "AI", "BlurUI" },
            ["TutorialScene"] = new[] { "TutorialUIReferences", "Tutorial", "TutorialController", "TutorialGameplay", "TutorialBot",
                "TutorialBubble", "TutorialCanvasClickTracker", "TutorialStartButtonUI", "GameplayController", "GridUI+GridGeneratorV2",
                "TimerUI", "ScoreUI", "PlayersUI", "YourTurnUI", "GamePlaySceneLoad", "OnTouchDown", "SlotSpinnerController", "BlurUI" },
            ["SummaryScene"] = new[] { "SummaryUIReferences", "SummaryInit", "ScoreController", "SummaryUI", "SummaryScreenLoad",
                "SummaryScreenSound", "SummarySceneCanvasFixer", "LoserCheer", "EnlargeRewardPopupController", "GoToWelcomeButtonController", "BlurUI" },
        };

        // "Type.field" → the value Unity's scene or prefab would give it.
        static readonly Dictionary<string, Func<Stage, Component, object>> Table = new Dictionary<string, Func<Stage, Component, object>>
        {
            ["LoginSceneLoader.loader"] = (s, o) => s.Ui(o, "loader", new[] { typeof(Image) }),
            ["BlurUI.TimeOutPopup"] = (s, o) => s.Prefab("TimeOutPopup", "PopupSetup"),
            ["LoginSceneLoader.coinPrefab"] = (s, o) => s.Prefab("coin", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.diamondPrefab"] = (s, o) => s.Prefab("diamond", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.energyPrefab"] = (s, o) => s.Prefab("energy", "GainReward", "Animator").GetComponent("GainReward"),
            ["LoginSceneLoader.keyPrefab"] = (s, o) => s.Prefab("key", "GainReward", "Animator").GetComponent("GainReward"),
            ["BlurUI.blurPanel"] = (s, o) => s.Ui(o, "blurPanel", new[] { typeof(Image), typeof(Animator) }, s.Ui(null, "loadingIcon", new[] { typeof(Image) })),
        };
    }
}
