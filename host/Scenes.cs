// What Unity's scene files would hold: the root components of each scene (shared/SCENES.md; "A+B" share an
// object), and a short table of scene data that code needs and that a plain object of the field's type can't give.
using System;
using System.Collections.Generic;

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
                "PrivacyPolicyChecker", "ErrorNotification", "HideBlur", "BlurUI" },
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
        static readonly Dictionary<string, Func<Stage, object>> Table = new Dictionary<string, Func<Stage, object>>
        {
        };
    }
}
