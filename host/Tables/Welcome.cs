// Scene data of WelcomeScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] WelcomeRoots => new[] { "WelcomeUIReferences", "WelcomeSceneLoad", "WelcomeScreenNavigation", "WelcomePanelController",
                "WelcomeHeaderController", "WelcomeSceneMaskController", "WorldLoader+WorldUI", "WorldPanelScroll", "MainButtonsWelcomeScene",
                "BottomUIBarController", "BottomPanelScript", "InfoPanelController", "SettingsPanelUI", "UIBuilder", "CardCollectionPopup",
                "ShopUI", "ShopContentScroller", "ShopController", "IAPController", "CurrencyPanel", "NotEnoughCoinsPanel",
                "NotEnoughDiamondsPanel", "RewardUI", "GiftBoxPopup", "OpenVictoryBoxButton", "GiftSlotController",
                "WelcomeScreenGiftBoxComponent", "ChestPopupRewardController", "FirstChestPanelController", "AdditionalRewardPopupController",
                "ProfilePanelUI", "AvatarController", "LeaderBoardsUI", "LeaderBoardController", "FriendController", "FriendsUI", "Login",
                "FacebookConnectionPopup", "OpenFacebookPanel", "RateUsPopupManager", "LanguagesUI", "PlayButtonController", "SearchPanel",
                "TutorialClickHere", "BoosterPurchasePopupUI", "BlurUI" };

        static readonly Dictionary<string, Func<Stage, Component, object>> WelcomeTable = new Dictionary<string, Func<Stage, Component, object>>
        {
        };
    }
}
