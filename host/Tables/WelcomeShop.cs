// Scene data of WelcomeScene's shop, gift boxes and cards that code needs (see Stage.Table).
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
        static readonly Dictionary<string, Func<Stage, Component, object>> WelcomeShopTable = WithShopPopups(new Dictionary<string, Func<Stage, Component, object>>
        {
            // The shop's items panel is the scroller's object, a list taller than the screen; popups go under its root.
            ["ShopUI.itemsPanel"] = (s, o) =>
            {
                var list = Object.FindObjectOfType<ShopContentScroller>().GetComponent<RectTransform>();
                list.sizeDelta = new Vector2(1080, 5000);
                return list;
            },
            ["ShopUI.segmentPrefab"] = (s, o) => s.Asset("Segment", "ShopItemSegment"),
            ["ShopItemSegment.contentPanel"] = (s, o) => s.Ui(o, "grid", new[] { typeof(GridLayoutGroup) }),
            // A segment's clock is off until a timed offer turns it on.
            ["ShopItemSegment.timer"] = (s, o) => { ((Behaviour)o).enabled = false; return s.Ui(o, "timer", new Type[0]).gameObject; },
            ["ShopUI.itemSmallPrefab"] = (s, o) => s.Asset("Item", "ShopItem+Button"),
            ["ShopUI.itemBigPrefab"] = (s, o) => s.Asset("Item", "ShopItem+Button"),
            ["ShopItem.newCardInfo"] = (s, o) => Off(s.Ui(o, "newCardInfo", new Type[0])),
            ["ShopItem.newCardText"] = (s, o) => s.Text(o.transform.Find("newCardInfo"), "newCardText"),
            // A text with an icon (price, amount) shows its text under its own name.
            ["TextNIcon.text"] = (s, o) => s.Text(o, o.name),
            ["ShopUI.simplePopupPrefab"] = (s, o) => s.Asset("SimplePopup", "ShopPopup+CanvasGroup"),
            ["ShopUI.boosterPopupPrefab"] = (s, o) => s.Asset("BoosterPopup", "ShopPopup+CanvasGroup"),
            ["ShopUI.chestRandomCardsPopupPrefab"] = (s, o) => s.Asset("RandomCardsPopup", "ShopRandomCardsPopup+CanvasGroup"),
            ["ShopUI.chestPopupPrefab"] = (s, o) => s.Asset("ChestPopup", "ShopChestPopup"),
            // The ads segment: the remove-ads item, the free diamonds item (its AdsButton) and the claimed item shown in its
            // place until the cooldown ends; each item's texts sit on it.
            ["ShopUI.shopAdsSegmentPrefab"] = (s, o) => s.Asset("AdsSegment", "ShopAdsSegment"),
            ["ShopAdsSegment.removeAdItem"] = (s, o) => s.Wired(o, "removeAdItem", "PurchaseAdBlock", typeof(PassThroughDragEvents), typeof(ShopItem)),
            ["ShopAdsSegment.getDiamondsItem"] = (s, o) => s.Wired(o, "getDiamondsItem", "WatchAdsForDiamonds", typeof(PassThroughDragEvents), typeof(AdsButton)),
            ["ShopAdsSegment.diamondsClaimedItem"] = (s, o) => Off(s.Wired(o, "diamondsClaimedItem", null, typeof(PassThroughDragEvents), typeof(ShopItem))).transform,
            ["AdsButton.currencyType"] = (s, o) => CurrencyType.diamonds,
            ["ShopAdsSegment.removeAdsScriptable"] = (s, o) => Product("remove_ads"),
            ["ShopAdsSegment.removeAdsText"] = (s, o) => s.Text(o.transform.Find("removeAdItem"), "removeAdsText"),
            ["ShopAdsSegment.getFreeDiamondsText"] = (s, o) => s.Text(o.transform.Find("getDiamondsItem"), "getFreeDiamondsText"),
            ["ShopAdsSegment.watchAdText"] = (s, o) => s.Text(o.transform.Find("getDiamondsItem"), "watchAdText"),
            ["ShopAdsSegment.alreadyClaimedText"] = (s, o) => s.Text(o.transform.Find("diamondsClaimedItem"), "alreadyClaimedText"),
            ["ShopAdsSegment.comeBackInText"] = (s, o) => s.Text(o.transform.Find("diamondsClaimedItem"), "comeBackInText"),
            // A duplicate card's popup offers its cards for an ad; the chest's extra gift popup has its watch button.
            ["ShopPopup.AdButton"] = (s, o) => s.Wired(o, "AdButton", "OnFreeCardadButton").GetComponent<Button>(),
            ["AdditionalRewardPopupController.watchButtonText"] = (s, o) => s.Text(s.Wired(o, "watchButton", "OnAdditionalRewardButton"), "watchButtonText"),
            // The chest popup's buy button is its price button (see WithShopPopups).
            ["ShopChestPopup.purchaseButton"] = (s, o) => s.PriceButton(o).GetComponent<Button>(),
            ["ShopPriceButton.buttonComponent"] = (s, o) => o.GetComponent<Button>(),
            // A bought item flies to its place along a straight curve.
            ["ShopItemContainer.moveCurve"] = (s, o) => new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
            ["BoosterPurchasePopupUI.animatedObjectPrefab"] = (s, o) => s.Asset("AnimatedObject", "ShopItemContainer"),
            ["BoosterPurchasePopupUI.buyButton"] = (s, o) => Hide(o, s.PriceButton(o).GetComponent<ShopPriceButton>()),
            // The store products the game sells (the shop's "iap" items and the starter pack).
            ["IAPController.availableProducts"] = (s, o) => new[] { Product("diamonds_small"), Product("diamonds_big"), Product("starterpack.1"), Product("remove_ads") },
            // The starter pack's button reopens the offer (its onClick wired in the scene); off until the offer shows it.
            ["WelcomeUIReferences.starterPackButton"] = (s, o) =>
            {
                var button = s.Ui(o, "StarterPackButton", new[] { typeof(Button), typeof(StarterPackButton) }).GetComponent<StarterPackButton>();
                s.Wired(button, null, "OnClick");
                Off(button.transform);
                return button;
            },

            // Popups of gifts that arrived while away (GiftController.UpdateUnseenTransactions).
            ["WelcomeUIReferences.RecivedWindowSimplePopupPrefab"] = (s, o) => s.Asset("RecivedWindowSimplePopup", "PopupSetup"),
            ["WelcomeUIReferences.RecivedWindowShopPopupPrefab"] = (s, o) => s.Asset("RecivedWindowShopPopup", "ShopPopup+CanvasGroup"),

            // Gift boxes: four victory slots, each a box (with the Button that opens it) over its slot.
            ["RewardUI.giftSlots"] = (s, o) => s.Many<GiftSlotController>(o, "VictorySlot", 4, 1),
            ["RewardUI.slotGiftBoxes"] = (s, o) => s.Many<WelcomeScreenGiftBoxComponent>(o, "GiftBox", 4, 1, typeof(Button)),
            ["WelcomeScreenGiftBoxComponent.openNow"] = (s, o) => s.Ui(o, "openNow", new Type[0], s.Ui(null, "openNowText", new[] { typeof(TextMeshProUGUI) })).gameObject,
            ["WelcomeScreenGiftBoxComponent.title"] = (s, o) => s.Ui(o, "title", new[] { typeof(TextMeshProUGUI) }).gameObject,
            ["WelcomeScreenGiftBoxComponent.ready"] = (s, o) => s.Ui(o, "ready", new[] { typeof(TextMeshProUGUI) }).gameObject,
            // The box popup's open button shows its own view; the speed-up text is on its button, the note on another
            // unlock in the unlock info.
            ["GiftBoxPopup.openButton"] = (s, o) => s.Ui(o, "OpenBoxButton", new[] { typeof(Button), typeof(OpenVictoryBoxButton) }).GetComponent<Button>(),
            ["GiftBoxPopup.openVictoryBoxButton"] = (s, o) => o.transform.Find("OpenBoxButton").GetComponent<OpenVictoryBoxButton>(),
            ["GiftBoxPopup.speedupButton"] = (s, o) => s.Wired(o, "speedupButton", "OnSpeedupButtonClick").gameObject,
            ["GiftBoxPopup.adsSpeedUpButtonText"] = (s, o) => s.Text(o.transform.Find("speedupButton"), "adsSpeedUpButtonText"),
            ["GiftBoxPopup.AnotherUnlockText"] = (s, o) => s.Text(o.transform.Find("unlockInfo"), "AnotherUnlockText"),
            // A victory box lists coins by tier and items; the tutorial box and shop chests list coins, cards and boosters.
            ["GiftBoxPopup.rewardPanelController"] = (s, o) => s.Ui(o, "rewards", new[] { typeof(RewardsPanelItems) }).GetComponent<RewardsPanelItems>(),
            ["GiftBoxPopup.tutorialRewardPanelController"] = (s, o) => s.Ui(o, "tutorialRewards", new[] { typeof(RewardsPanelBoosters) }).GetComponent<RewardsPanelBoosters>(),
            ["ShopChestPopup.rewardPanelController"] = (s, o) => s.Ui(o, "rewards", new[] { typeof(RewardsPanelBoosters) }).GetComponent<RewardsPanelBoosters>(),
            // A gift card of the chest: the bonus line (title, counter, icon) in its container, the duplicates bar in its
            // own; the NEW marker and the upgrade note show only when they apply.
            ["ChestCardComponent.bonusTitle"] = (s, o) => s.Text(o.transform.Find("bonusContainer"), "bonusTitle"),
            ["ChestCardComponent.bonusAmount"] = (s, o) => s.Ui(o.transform.Find("bonusContainer"), "bonusAmount", new[] { typeof(CounterController) }).GetComponent<CounterController>(),
            ["ChestCardComponent.duplicatesBar"] = (s, o) => s.Ui(s.Ui(o, "duplicates", new Type[0]), "duplicatesBar", new Type[0]),
            ["ChestCardComponent.newCardIndicator"] = (s, o) => Off(s.Ui(o, "newCardIndicator", new Type[0])),
            ["ChestCardComponent.newCardText"] = (s, o) => s.Text(o.transform.Find("newCardIndicator"), "newCardText"),
            ["ChestCardComponent.upgradeAvailable"] = (s, o) => Off(s.Text(o, "upgradeAvailable").transform).GetComponent<TextMeshProUGUI>(),
            // The card popup: its energy bonus line has its label as second child; the top level shows on the legendary badge.
            ["CardCollectionPopup.maxedOutEnergyBonus"] = (s, o) => s.Ui(o, "maxedOutEnergyBonus", new[] { typeof(TextMeshProUGUI) },
                s.Ui(null, "icon", new[] { typeof(Image) }), s.Ui(null, "energyLabel", new[] { typeof(TextMeshProUGUI) })).GetComponent<TextMeshProUGUI>(),
            ["CardCollectionPopup.maxUpgradeLegendaryText"] = (s, o) => s.Text(o.transform.Find("legendaryBadge"), "maxUpgradeLegendaryText"),
            ["CardCollectionPopup.maxUpgradeLevelText"] = (s, o) => s.Text(o.transform.Find("legendaryBadge"), "maxUpgradeLevelText"),
            // The upgrade price is the upgrade button's label, hidden with the button.
            ["CardCollectionPopup.buttonText"] = (s, o) => s.Text(o.GetComponentInChildren<CardUpgradeButtonController>(true), "buttonText"),
            // Popups are closed in the scene until opened.
            ["GiftBoxPopup.contentRect"] = (s, o) => Hide(o, s.Ui(o, "contentRect", new Type[0])),
            ["ChestPopupRewardController.receivedCards"] = (s, o) => Hide(o, s.Ui(o, "receivedCards", new Type[0])),
            ["ChestPopupRewardController.counterText"] = (s, o) => s.Text(o.transform.Find("counter"), "counterText"),
            ["FirstChestPanelController.firstChestText"] = (s, o) => Hide(o, s.Text(o, "firstChestText")),
            ["AdditionalRewardPopupController.titleText"] = (s, o) => Hide(o, s.Text(o, "titleText")),
            // The coins panel's texts are the prefab's own; each panel's SHOP button opens the shop on its section.
            ["NotEnoughCoinsPanel.blurAnimation"] = (s, o) =>
            {
                s.Text(o, "TitleText").text = "NOT ENOUGH COINS";
                s.Text(o, "InfoText").text = "SHORT ON COINS? GET SOME MORE IN THE SHOP!";
                s.ShopButton(o);
                return Hide(o, (AnimationClip)null);
            },
            ["NotEnoughDiamondsPanel.blurAnimation"] = (s, o) => { s.ShopButton(o); return Hide(o, (AnimationClip)null); },
        });

        // A shop popup (and the random cards one, a ShopPopup too): its buy button is its price button; the claim text,
        // the ad and OK buttons show only when used; a pack shows up to three cards.
        static Dictionary<string, Func<Stage, Component, object>> WithShopPopups(Dictionary<string, Func<Stage, Component, object>> table)
        {
            foreach (string p in new[] { "ShopPopup.", "ShopRandomCardsPopup." })
            {
                table[p + "button"] = (s, o) => s.PriceButton(o).GetComponent<Button>();
                table[p + "claimRewardText"] = (s, o) => Off(s.Text(o, "claimRewardText").transform).GetComponent<TextMeshProUGUI>();
                table[p + "wchatAdButtonText"] = (s, o) => s.Text(o.transform.Find("AdButton"), "wchatAdButtonText");
                table[p + "okButtonText"] = (s, o) => s.Text(o.transform.Find("OKButton"), "okButtonText");
                table[p + "newCardText"] = (s, o) => s.Text(o.transform.Find("singleCardObject"), "newCardText");
                table[p + "animatedObjectPrefab"] = (s, o) => s.Asset("AnimatedObject", "ShopItemContainer");
                foreach (string f in new[] { "multipleCardsImages", "multipleFramesImages", "multipleLevelBgImages" })
                    table[p + f] = (s, o) => s.Many<Image>(o.transform.Find("multipleCardObject"), f, 3);
            }
            return table;
        }

        static ProductScriptableObject Product(string id)
        {
            return new ProductScriptableObject { name = id, productID = id, availableOnAndroid = true, type = UnityEngine.Purchasing.ProductType.Consumable };
        }

        /// <summary>The owner's Button of that name (made once, with more components; the owner's own object when no name is
        /// given), its onClick wired in the inspector (kept in a prefab's clones) to the owner's method, when one is given.</summary>
        Transform Wired(Component owner, string name, string method, params Type[] more)
        {
            Transform t = name == null ? owner.transform : owner.transform.Find(name) ?? Ui(owner, name, new[] { typeof(Button) }.Concat(more).ToArray());
            Button button = t.GetComponent<Button>() ?? t.gameObject.AddComponent<Button>();
            if (method != null) button.onClick.AddPersistentListener(owner, method);
            return t;
        }

        // A not-enough panel's SHOP button, wired to its OpenShop.
        void ShopButton(Component panel)
        {
            Text(Wired(panel, "shopButton", "OpenShop"), "shopButtonText").text = "SHOP";
        }

        /// <summary>A price button that is itself the Button pressed to buy.</summary>
        Transform PriceButton(Component owner)
        {
            return Ui(owner, "BuyButton", new[] { typeof(Button), typeof(ShopPriceButton) });
        }

        // An object the scene holds inactive: its Awake and OnEnable wait for its first activation, as in Unity.
        static GameObject Off(Transform t)
        {
            t.gameObject.SetActive(false);
            return t.gameObject;
        }

        // The owner held inactive (a popup closed until opened), its field given the value.
        static T Hide<T>(Component o, T value)
        {
            o.gameObject.SetActive(false);
            return value;
        }
    }
}
