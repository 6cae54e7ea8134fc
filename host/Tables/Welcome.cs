// Scene data of WelcomeScene that code needs (see Stage.Table).
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public sealed partial class Stage
    {
        static string[] WelcomeRoots => new[] { "WelcomeUIReferences", "WelcomeSceneLoad", "WelcomeScreenNavigation", "WelcomePanelController",
                "WelcomeHeaderController+InitializeGUI", "WelcomeSceneMaskController", "WorldLoader+WorldUI", "WorldPanelScroll", "MainButtonsWelcomeScene",
                "BottomUIBarController", "BottomPanelScript", "InfoPanelController", "SettingsPanelUI", "UIBuilder+Canvas",
                "ShopUI", "ShopContentScroller+VerticalLayoutGroup", "ShopController", "IAPController", "CurrencyPanel", "NotEnoughCoinsPanel",
                "NotEnoughDiamondsPanel", "RewardUI", "GiftBoxPopup",
                "ChestPopupRewardController", "FirstChestPanelController", "AdditionalRewardPopupController",
                "ProfilePanelUI", "AvatarController", "LeaderBoardsUI", "LeaderBoardController", "FriendController", "FriendsUI", "Login",
                "FacebookConnectionPopup", "OpenFacebookPanel", "RateUsPopupManager", "LanguagesUI", "PlayButtonController", "SearchPanel",
                "TutorialClickHere", "BoosterPurchasePopupUI", "BlurUI+Image+Animator", "FloatingText" };

        // A prefab (asset): a root with the given components ("A+B"), and children made by `children` under it.
        GameObject Asset(string name, string components, Action<Transform> children = null)
        {
            return Engine.BuildAsset(() =>
            {
                GameObject go = Prefab(name, components.Split('+'));
                children?.Invoke(go.transform);
                return go;
            });
        }

        // The scene's one PagedRect (made once, on the welcome canvas): page 1 the shop, page 2 the main page it starts
        // on (UIBuilder adds the collection as page 3); a page change highlights its slot on the bottom bar.
        PagedRect Paged()
        {
            PagedRect rect = Object.FindObjectOfType<PagedRect>();
            if (rect != null) return rect;
            rect = Ui(Object.FindObjectOfType<UIBuilder>(), "pagedRect", new[] { typeof(PagedRect) }).GetComponent<PagedRect>();
            rect.DefaultPage = 2;
            foreach (var (name, roots) in new[] { ("shopPage", new[] { "ShopContentScroller" }), ("mainPage", new[] { "RewardUI", "PlayButtonController" }) })
            {
                Transform page = Ui(rect, name, new[] { typeof(Page) });
                foreach (string root in roots) ((Component)Object.FindObjectOfType(GameType(root))).transform.SetParent(page, false);
                rect.Pages.Add(page.GetComponent<Page>());
            }
            rect.PageChangedEvent.AddPersistentListener(Object.FindObjectOfType<BottomUIBarController>(), "HighlightSlot");
            return rect;
        }

        // A settings sound toggle: the Toggle on its own object, its change wired in the scene to the panel's method.
        ToggleUI SoundToggle(Component settings, string name, string method)
        {
            Transform t = Ui(settings, name, new[] { typeof(Toggle), typeof(ToggleUI) });
            t.GetComponent<Toggle>().onValueChanged.AddPersistentListener(settings, method);
            return t.GetComponent<ToggleUI>();
        }

        // The card popup's upgrade button (made once): UPGRADE and its cost on it; a tap runs UpgradeCard.
        Transform UpgradeButton(Component popup)
        {
            return popup.transform.Find("UpgradeButton") ?? Wired(popup, "UpgradeButton", "UpgradeCard", typeof(CardUpgradeButtonController));
        }

        // The profile popup's panel (under ProfilePanelUI), made once, closed.
        Transform ProfilePanel()
        {
            Component owner = Object.FindObjectOfType<ProfilePanelUI>();
            return owner.transform.Find("profilePanel") ?? Off(Ui(owner, "profilePanel", new[] { typeof(Animator) })).transform;
        }

        // The leaderboard, inside the profile popup.
        LeaderBoardsUI Board()
        {
            Transform panel = ProfilePanel();
            Transform board = panel.Find("LeaderBoardsUI") ?? Object.FindObjectOfType<LeaderBoardsUI>().transform;
            board.SetParent(panel, false);
            return board.GetComponent<LeaderBoardsUI>();
        }

        // A text of the profile popup (in the scene that has one), else of the owner.
        TextMeshProUGUI ProfileText(Component owner, string name)
        {
            return Text(Object.FindObjectOfType<ProfilePanelUI>() != null ? ProfilePanel() : owner.transform, name);
        }

        TextMeshProUGUI Text(Component owner, string name) { return Ui(owner, name, new[] { typeof(TextMeshProUGUI) }).GetComponent<TextMeshProUGUI>(); }

        // The owner's child of that name, made once.
        Transform Part(Component owner, string name) { return owner.transform.Find(name) ?? Ui(owner, name, new Type[0]); }

        // That many children of the owner with T (and more components), named by number from `first` on.
        T[] Many<T>(Component owner, string name, int count, int first = 0, params Type[] more) where T : Component
        {
            var all = new T[count];
            for (int i = 0; i < count; i++) all[i] = Ui(owner, name + (first + i), new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
            return all;
        }

        // Texts that sit inside a panel: the profile popup's (the leaderboard's loader and column titles show by turns) and
        // those of the Facebook popup's choice of saves.
        static Dictionary<string, Func<Stage, Component, object>> WithPanelTexts(Dictionary<string, Func<Stage, Component, object>> table)
        {
            foreach (string f in new[] { "titleText", "statsPanelTitleText", "statsPanelPlayerLevelText", "statsPanelWonText", "statsPanelWinRatioText" })
                table["ProfilePanelUI." + f] = (s, o) => s.ProfileText(o, f);
            table["ProfilePanelUI.loaderText"] = (s, o) => s.Text(s.Part(s.Board(), "loader"), "loaderText");
            foreach (string f in new[] { "SelectTitle", "SelectDescription", "SelectLocalButtonText", "SelectFBButtonText", "localLevel", "faceLevel" })
                table["FacebookConnectionPopup." + f] = (s, o) => s.Text(s.Part(o, "selectSavePanel"), f);
            foreach (string f in new[] { "descriptionRankText", "descriptionPlalersText", "descriptionWonText" })
                table["ProfilePanelUI." + f] = (s, o) => s.Text(s.Part(s.Board(), "descriptions"), f);
            table["LeaderBoardsUI.loader"] = (s, o) => s.Part(o, "loader").gameObject;
            table["LeaderBoardsUI.descriptions"] = (s, o) => s.Part(o, "descriptions").gameObject;
            return table;
        }

        static readonly Dictionary<string, Func<Stage, Component, object>> WelcomeTable = WithPanelTexts(new Dictionary<string, Func<Stage, Component, object>>
        {
            // The header (InitializeGUI also fetches the profile in LoginScene): its xp bar is an Image.
            ["InitializeGUI.xpBar"] = (s, o) => s.Ui(o, "xpBar", new[] { typeof(Image) }),
            // Persistent AudioMgr: both pools hold sources (code reads [0]).
            ["AudioMgr.musicSources"] = (s, o) => s.Many<AudioSource>(o, "music", 2),
            ["AudioMgr.sfxSources"] = (s, o) => s.Many<AudioSource>(o, "sfx", 4),
            // One PagedRect for the pages; the collection page goes into it; a bottom bar slot per page.
            ["WelcomeUIReferences.pagedRect"] = (s, o) => s.Paged(),
            ["UIBuilder.pagedRect"] = (s, o) => s.Paged(),
            ["UIBuilder.scrollPanelsParent"] = (s, o) => s.Paged().transform,
            ["WelcomeScreenNavigation.bottomScroll"] = (s, o) => s.Paged(),
            ["BottomUIBarController.slots"] = (s, o) => s.Many<BottomButtonSlotController>(o, "slot", 3),
            ["BottomButtonSlotController.elementController"] = (s, o) => s.Ui(o, "element", new[] { typeof(LayoutElement), typeof(LayoutElementController) }).GetComponent<LayoutElementController>(),
            ["BottomButtonSlotController.elementBackgroundController"] = (s, o) => s.Ui(o, "background", new[] { typeof(LayoutElement), typeof(LayoutElementController) }).GetComponent<LayoutElementController>(),
            // A new player's privacy popup (PrivacyPolicyChecker.prefab): its body shows once the config is read; accepting
            // needs the toggle on.
            ["PrivacyPolicyChecker.prefab"] = (s, o) => s.Prefab("PrivacyPolicyPopup", typeof(PrivacyPolicyPopup)),
            ["PrivacyPolicyPopup.popupBody"] = (s, o) => Off(s.Part(o, "popupBody")).transform,
            ["PrivacyPolicyPopup.title"] = (s, o) => s.Text(s.Part(o, "popupBody"), "title"),
            ["PrivacyPolicyPopup.content"] = (s, o) => s.Text(s.Part(o, "popupBody"), "content"),
            ["PrivacyPolicyPopup.toggle"] = (s, o) => s.Ui(s.Part(o, "popupBody"), "toggle", new[] { typeof(Toggle) }).GetComponent<Toggle>(),
            ["PrivacyPolicyPopup.toggleDescription"] = (s, o) => s.Text(s.Part(o, "popupBody"), "toggleDescription"),
            ["PrivacyPolicyPopup.acceptButton"] = (s, o) =>
            {
                Button accept = s.Ui(s.Part(o, "popupBody"), "AcceptButton", new[] { typeof(Button), typeof(Image) }).GetComponent<Button>();
                accept.interactable = false;
                accept.onClick.AddPersistentListener(o, "AcceptTerms");
                return accept;
            },
            ["PrivacyPolicyPopup.acceptButtonImage"] = (s, o) => o.transform.Find("popupBody/AcceptButton").GetComponent<Image>(),
            // A chest's gift card counts its cards up along a straight curve.
            ["ChestCardComponent.progressBarUpdateMaxDuration"] = (s, o) => 1f,
            ["ChestCardComponent.progressBarCurve"] = (s, o) => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
            // Short rising texts (a locked world's needs, LEVEL UP!) show as FloatingText.
            ["FloatingText.prefab"] = (s, o) => s.Prefab("FloatingText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>(),
            // Panel slides take 1/swapSpeed s.
            ["WelcomeScreenNavigation.swapSpeed"] = (s, o) => 3f,
            // Worlds: one page per world from WorldLoader.prefab (WrapperController, its wrapperContent the WorldComponent).
            ["WorldLoader.prefab"] = (s, o) => s.Asset("World", "WrapperController").transform,
            // The page after the worlds ("more worlds"): WorldUI reads its WorldComponent, never loaded, so not enabled.
            ["WorldLoader.moreWorldsPrefab"] = (s, o) => Engine.BuildAsset(() => new GameObject("MoreWorlds").AddComponent<WorldComponent>()).transform,
            ["WorldLoader.panel"] = (s, o) => s.Ui(o, "worldsPanel", new[] { typeof(HorizontalLayoutGroup) }),
            ["WrapperController.wrapperContent"] = (s, o) => s.Ui(o, "WorldButton", new[] { typeof(Button), typeof(WorldComponent) }).gameObject,
            ["WorldComponent.wrapperAnimator"] = (s, o) => o.transform.parent.GetComponent<Animator>(),
            ["WorldComponent.bonusAmount"] = (s, o) => new[] { "50", "1", "5" },
            // Shown only as the game switches them on: a world's fee and prize once unlocked, its unlock note by its clip.
            ["WorldComponent.feeText"] = (s, o) => s.Text(Off(s.Part(o, "feePanel")).transform, "feeText"),
            ["WorldComponent.rewardText"] = (s, o) => s.Text(Off(s.Part(o, "prizePanel")).transform, "rewardText"),
            ["WorldComponent.entryFeeText"] = (s, o) => s.Text(s.Part(o, "feePanel"), "entryFeeText"),
            ["WorldComponent.prizeText"] = (s, o) => s.Text(s.Part(o, "prizePanel"), "prizeText"),
            ["WorldComponent.feePanel"] = (s, o) => s.Part(o, "feePanel"),
            ["WorldComponent.prizePanel"] = (s, o) => s.Part(o, "prizePanel"),
            ["WorldComponent.unlockText"] = (s, o) => Off(s.Text(o, "unlockText").transform).GetComponent<TextMeshProUGUI>(),
            ["WorldComponent.eventPass"] = (s, o) => s.Ui(o, "eventPass", new[] { typeof(PassThroughDragEvents) }).GetComponent<PassThroughDragEvents>(),
            ["WorldPanelScroll.canvas"] = (s, o) => s.Ui(o, "canvas", new[] { typeof(Canvas), typeof(CanvasScaler) }),
            ["WorldPanelScroll.content"] = (s, o) => s.Ui(o, "content", new[] { typeof(ScrollRect) }),
            ["WorldPanelScroll.movementCurve"] = (s, o) => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
            ["WorldPanelScroll.panel"] = (s, o) => s.Ui(o, "panel", new[] { typeof(HorizontalLayoutGroup) }),
            // Profile popup (closed until opened): its Animator; the player's stats (InitializeGUI) and the leaderboard inside it.
            ["ProfilePanelUI.profilePanel"] = (s, o) => s.ProfilePanel(),
            ["ProfilePanelUI.leaderboard"] = (s, o) => s.Board(),
            ["InitializeGUI.PopUpLevel"] = (s, o) => s.ProfileText(o, "PopUpLevel"),
            ["InitializeGUI.PopUpWins"] = (s, o) => s.ProfileText(o, "PopUpWins"),
            ["InitializeGUI.PopUpRatio"] = (s, o) => s.ProfileText(o, "PopUpRatio"),
            ["LeaderBoardsUI.prefab"] = (s, o) => s.Asset("LeaderBoardRow", "LeaderBoardComponent").transform,
            ["LeaderBoardsUI.morePrefab"] = (s, o) => s.Asset("More", "Button").transform,
            ["LeaderBoardsUI.panel"] = (s, o) => s.Ui(o, "leaderboardPanel", new[] { typeof(VerticalLayoutGroup) }),
            ["LeaderBoardsUI.max"] = (s, o) => 10,
            // Friends: a button that asks for the list (wired to FriendController.GetFriends), the panel of rows, a row per
            // friend with legacy Texts.
            ["FriendsUI.panel"] = (s, o) =>
            {
                s.Wired(Object.FindObjectOfType<FriendController>(), "friendsButton", "GetFriends");
                return s.Ui(o, "friendsPanel", new[] { typeof(VerticalLayoutGroup) });
            },
            ["FriendsUI.prefab"] = (s, o) => s.Asset("FriendRow", "Friend").transform,
            ["Friend.namePanel"] = (s, o) => s.Ui(o, "friendName", new[] { typeof(Text) }),
            ["Friend.levelPanel"] = (s, o) => s.Ui(o, "friendLevel", new[] { typeof(Text) }),
            // Settings (closed until opened): each sound toggle is its own Toggle, wired to the panel's method, with its icon.
            // The languages list sits in the settings panel.
            ["SettingsPanelUI.laguageTitleText"] = (s, o) => { Object.FindObjectOfType<LanguagesUI>().transform.SetParent(o.transform, false); return s.Text(o, "laguageTitleText"); },
            ["SettingsPanelUI.helpshiftButton"] = (s, o) => Hide(o, s.Wired(o, "helpshiftButton", "OpenHelpshift").gameObject),
            ["SettingsPanelUI.musicToggle"] = (s, o) => s.SoundToggle(o, "musicToggle", "OnToggleMusic"),
            ["SettingsPanelUI.sfxToggle"] = (s, o) => s.SoundToggle(o, "sfxToggle", "OnToggleSFX"),
            ["ToggleUI.toggle"] = (s, o) => o.GetComponent<Toggle>(),
            ["SettingsPanelUI.musicUILoader"] = (s, o) => s.Ui(o, "musicIcon", new[] { typeof(Image), typeof(UILoader) }).GetComponent<UILoader>(),
            ["SettingsPanelUI.sfxUILoader"] = (s, o) => s.Ui(o, "sfxIcon", new[] { typeof(Image), typeof(UILoader) }).GetComponent<UILoader>(),
            // The Facebook popup (closed until opened): a connect and a disconnect button (inactive until a connect) with their labels; the choice of saves, closed.
            ["FacebookConnectionPopup.connectButton"] = (s, o) => Hide(o, s.Wired(o, "connectButton", "Connect").GetComponent<Button>()),
            ["FacebookConnectionPopup.disconnectButton"] = (s, o) => Off(s.Wired(o, "disconnectButton", "Disconnect")).GetComponent<Button>(),
            ["FacebookConnectionPopup.ConnectButtonText"] = (s, o) => s.Text(s.Part(o, "connectButton"), "ConnectButtonText"),
            ["FacebookConnectionPopup.DisconnectButtonText"] = (s, o) => s.Text(s.Part(o, "disconnectButton"), "DisconnectButtonText"),
            ["FacebookConnectionPopup.selectSavePanel"] = (s, o) => Off(s.Part(o, "selectSavePanel")).transform,
            ["FacebookConnectionPopup.selectLocalSaveButton"] = (s, o) => s.Wired(s.Part(o, "selectSavePanel"), "selectLocalSaveButton", null).GetComponent<Button>(),
            ["FacebookConnectionPopup.selectFaceSaveButton"] = (s, o) => s.Wired(s.Part(o, "selectSavePanel"), "selectFaceSaveButton", null).GetComponent<Button>(),
            // Reward particles (LoginSceneLoader's prefabs) fly along a curve.
            ["GainReward.moveCurve"] = (s, o) => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)),
            // The languages list: a button per language.
            ["LanguagesUI.content"] = (s, o) => s.Ui(o, "content", new[] { typeof(VerticalLayoutGroup) }),
            ["LanguagesUI.languageButtonPrefab"] = (s, o) => s.Asset("LanguageButton", "Button+LanguageButton"),
            ["LanguageButton.buttonText"] = (s, o) => s.Text(s.Wired(o, null, "setGlobalLanguage"), "buttonText"),
            // Collection: UIBuilder's page (Page + CollectionUI) under the welcome canvas; its content sits in a scroll view with
            // PassThroughDragEvents (one Targets slot) whose child(0).child(0) is the content (ContentSizeFitter, VerticalLayoutGroup).
            ["UIBuilder.collectionPanelPrefab"] = (s, o) => s.Asset("CollectionPanel", "Page+CollectionUI"),
            ["CollectionUI.collectionContent"] = (s, o) =>
            {
                Transform content = s.Ui(null, "collectionContent", new[] { typeof(ContentSizeFitter), typeof(VerticalLayoutGroup) });
                s.Ui(o, "collectionScroll", new[] { typeof(ScrollRect), typeof(PassThroughDragEvents) }, s.Ui(null, "viewport", new Type[0], content))
                    .GetComponent<PassThroughDragEvents>().Targets.Add(null);
                return content;
            },
            ["CollectionUI.config"] = (s, o) => new CollectionUIConfig { itemsPerRow = 4, screenWidth = 1080 },
            ["CollectionUI.availableBoosters"] = (s, o) => new[] { "tip", "freeze", "shuffle" }.Select(t => new BoosterDataResult { type = t }).ToArray(),
            ["CollectionUI.labelPrefab"] = (s, o) => s.Asset("Label", "RectTransform", root => s.Ui(root, "labelText", new[] { typeof(TextMeshProUGUI) })),
            ["CollectionUI.boosterSegmentPrefab"] = (s, o) => s.Asset("BoostersSegment", "CollectionBoostersSegment+GridLayoutGroup"),
            ["CollectionUI.boosterPrefab"] = (s, o) => s.Asset("Booster", "Button+CollectionBoosterUI"),
            ["CollectionUI.boosterPopupPrefab"] = (s, o) => s.Asset("BoosterPopup", "CollectionBoosterPopup"),
            ["CollectionUI.deckSegmentPrefab"] = (s, o) => s.Asset("DecksSegment", "CollectionDecksSegment"),
            ["CollectionUI.deckPrefab"] = (s, o) => s.Asset("Deck", "CollectionDeck"),
            ["CollectionDeck.cardsPanel"] = (s, o) => s.Ui(o, "cardsPanel", new[] { typeof(GridLayoutGroup) }),
            ["CollectionDeck.transitionDuration"] = (s, o) => 0.3f,
            ["CollectionUI.deckCardPrefab"] = (s, o) => s.Asset("DeckCard", "Button+CollectionDeckCard+CanvasGroup"),
            ["CollectionDeckCard.eventPass"] = (s, o) => s.Ui(s.Wired(o, null, "DisplayPopup"), "eventPass", new[] { typeof(PassThroughDragEvents) }).GetComponent<PassThroughDragEvents>(),
            // A card's LEGENDARY shows only when it is maxed out.
            ["CollectionDeckCard.maxedOutText"] = (s, o) => Off(s.Text(o, "maxedOutText").transform).GetComponent<TextMeshProUGUI>(),
            ["CollectionUI.upgradePopupPrefab"] = (s, o) => s.Asset("UpgradePopup", "CardCollectionPopup"),
            ["CardCollectionPopup.cardUpgradeButton"] = (s, o) => s.UpgradeButton(o).GetComponent<CardUpgradeButtonController>(),
            ["CardUpgradeButtonController.button"] = (s, o) => o.GetComponent<Button>(),
        });
    }
}
