using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The welcome screen's gift boxes: the four victory slots, the box popup, and the chest screen
/// that hands out opened gifts one per chest click. GiftController drives it once Start has
/// handed it over.
/// </summary>
public class RewardUI : MonoBehaviour
{
    private const string TUTORIAL = "tutorial";
    private const string SLOT = "slot";
    public const string ADDITIONAL = "additional";

    [SerializeField] private GiftBoxPopup giftBoxPopup;
    [SerializeField] private GiftBoxPopupConfigContainer giftBoxPopupConfigs;
    /// <summary>
    /// One per slot index (0..3); each slot object also has the Button that opens its box.
    /// </summary>
    [SerializeField] private WelcomeScreenGiftBoxComponent[] slotGiftBoxes;
    [SerializeField] private GiftSlotController[] giftSlots;
    [SerializeField] private ChestCardComponent chestCardPrefab;

    private readonly Queue<Gift> giftsToShow = new Queue<Gift>();
    private readonly List<ChestCardComponent> shownCards = new List<ChestCardComponent>();
    private string displayedType;
    private bool lootMagazine;

    private void Start()
    {
        GiftController.Instance.SetUiReference(this);
        giftBoxPopup.Initialize(GiftController.Instance);
        for (int i = 0; i < slotGiftBoxes.Length; i++)
        {
            int index = i;
            Button button = slotGiftBoxes[i].GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(() => OnSlotClicked(index));
            }
        }
        RefreshSlotGiftBoxButtons();
        GiftController.Instance.CheckGiftTimer();
    }

    public void OnSlotClicked(int index)
    {
        AudioMgr.instance.PlayButtonSting();
        NotificationCenter.Instance.OnPopupOpen();
        GiftController.Instance.OnGiftBoxOpenPopup(index);
    }

    /// <summary>
    /// Opens the popup of a slot's box with the config of its type (the first config, or a plain
    /// victory box, when none matches).
    /// </summary>
    public void TempUpdatePopupContent(GiftBox box, bool isTimerEnabled)
    {
        GiftBoxPopupConfig config = null;
        if (giftBoxPopupConfigs != null && giftBoxPopupConfigs.giftConfigArray != null)
        {
            foreach (GiftBoxPopupConfig c in giftBoxPopupConfigs.giftConfigArray)
            {
                if (config == null || c.type == box.type)
                {
                    config = c;
                }
            }
        }
        if (config == null)
        {
            config = new GiftBoxPopupConfig { type = box.type, imageId = "treasure_chest", title = "Rewards/chest_victory" };
        }
        giftBoxPopup.Display(config, box, isTimerEnabled);
    }

    public void CloseGiftBoxPopup()
    {
        giftBoxPopup.CloseGiftBoxPopup();
    }

    public bool IsTutorialBox(int index)
    {
        GiftBox box = GiftController.Instance.ownedGiftBoxes[index];
        return box != null && box.type == TUTORIAL;
    }

    /// <summary>
    /// Shows each slot as free or holding its box. A box without a timer opens at once, so it is
    /// shown as ready.
    /// </summary>
    public void RefreshSlotGiftBoxButtons()
    {
        GiftBox[] boxes = GiftController.Instance.ownedGiftBoxes;
        for (int i = 0; i < slotGiftBoxes.Length && i < giftSlots.Length && i < boxes.Length; i++)
        {
            GiftBox box = boxes[i];
            bool taken = box != null && box.id != null && box.id.Length > 1;
            slotGiftBoxes[i].gameObject.SetActive(taken);
            if (!taken)
            {
                giftSlots[i].SetSlotFree();
                continue;
            }
            slotGiftBoxes[i].Initialize(box.timer, box.timer == 0 ? 1 : box.date, giftSlots[i]);
            UpdateOpenNowPrice(box);
        }
    }

    public void UpdateOpenNowPrice(GiftBox box)
    {
        if (box.index >= 0 && box.index < slotGiftBoxes.Length)
        {
            slotGiftBoxes[box.index].UpdateOpenNowPrice(GiftController.Instance.GetUnlockCost(box).ToString());
        }
    }

    public void OpenDailyGiftBoxButton()
    {
        GiftController.Instance.OpenDailyGiftBox();
    }

    public void OpenMemoriesGiftBoxButton()
    {
        GiftController.Instance.OpenMemoriesGiftBox();
    }

    public void SetGiftsToShow(List<Gift> gifts)
    {
        giftsToShow.Clear();
        foreach (Gift gift in gifts)
        {
            giftsToShow.Enqueue(gift);
        }
    }

    /// <summary>
    /// Opens the chest screen for the gifts set by SetGiftsToShow. type names where they came from
    /// ("slot", "daily", "memory", a shop PopupType name, or empty for an in-app purchase) and
    /// picks the chest shown; lootMagazine marks the special first box.
    /// </summary>
    public void DisplayContent(string type, bool lootMagazine = false, string itemID = "")
    {
        displayedType = type;
        this.lootMagazine = lootMagazine;
        ChestPopupRewardController chest = WelcomeUIReferences.Instance.chestPopupRewardController;
        chest.Memories_Chest.gameObject.SetActive(type == "memory");
        chest.Victory_chest.gameObject.SetActive(type == SLOT || type == ADDITIONAL);
        chest.Shop_ChestRandomCards.gameObject.SetActive(type == PopupType.chestRandomCards.ToString());
        chest.Shop_BlueChest.gameObject.SetActive(type == "daily");
        bool shopChest = type == PopupType.chest.ToString() || type == string.Empty;
        chest.Shop_GoldenChest.gameObject.SetActive(shopChest && itemID != null && itemID.Contains("gold"));
        chest.Shop_RoyalChest.gameObject.SetActive(shopChest && !chest.Shop_GoldenChest.gameObject.activeSelf);
        WelcomeUIReferences.Instance.firstChestPanelController.gameObject.SetActive(lootMagazine);

        chest.gameObject.SetActive(true);
        chest.ShowCounter(true);
        chest.UpdateGiftsCounter(giftsToShow.Count, false);
        PopupManager.AddOpenPopup(chest.gameObject, CloseChest);
    }

    /// <summary>
    /// Each click on the chest shows the next gift; the one before it moves to the row of received
    /// gifts. The click after the last gift closes the chest.
    /// </summary>
    public void OnChestClicked()
    {
        ChestPopupRewardController chest = WelcomeUIReferences.Instance.chestPopupRewardController;
        if (giftsToShow.Count == 0)
        {
            CloseChest();
            return;
        }
        if (shownCards.Count > 0)
        {
            shownCards[shownCards.Count - 1].ChangeToDisplayable();
        }
        ChestCardComponent card = Instantiate(chestCardPrefab, chest.receivedCards);
        shownCards.Add(card);
        card.Initialize(giftsToShow.Dequeue());
        chest.UpdateGiftsCounter(giftsToShow.Count);
        if (giftsToShow.Count == 0)
        {
            chest.ShowCounter(false);
        }
    }

    /// <summary>
    /// Closing refreshes the profile, so the new currency totals are shown. After a victory box an
    /// ad may offer one more gift.
    /// </summary>
    private void CloseChest()
    {
        giftsToShow.Clear();
        foreach (ChestCardComponent card in shownCards)
        {
            Destroy(card.gameObject);
        }
        shownCards.Clear();
        WelcomeUIReferences.Instance.chestPopupRewardController.gameObject.SetActive(false);
        WelcomeUIReferences.Instance.firstChestPanelController.gameObject.SetActive(false);
        NotificationCenter.Instance.OnGiftBoxUnfocused();
        NotificationCenter.Instance.OnTempDisplayGiftBox();
        ProfileController.Instance.GetProfile(false);

        if (displayedType == SLOT && !lootMagazine && FeatureStatusConfig.featuresStatusConfig.allowAdditionalChestReward
            && ProfileController.Instance.IsTutorialFinished() && AdsController.IsVideoAdAvailable())
        {
            WelcomeUIReferences.Instance.additionalRewardPopup.ShowPopup();
        }
    }
}
