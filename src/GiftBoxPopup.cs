/*
 * Shows a gift box popup whose layout depends on the box's unlock state: locked and not yet
 * started, unlocking with a live countdown, or ready to open. Initialize supplies a
 * GiftController, which receives the open and speed-up presses and is also called directly when
 * Display finds the box already unlocked. Display copies the box's unlock timestamp into a field
 * that the one-second clock coroutine reads. Only one countdown coroutine runs at a time, because
 * starting one stops any previous one first. Tutorial boxes show rewards built from the tutorial
 * config and a free open button instead of a priced one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleUI;

public class GiftBoxPopup : MonoBehaviour
{
    [SerializeField] private RectTransform contentRect;
    [SerializeField] private GameObject unlockInfo;
    [SerializeField] private GameObject speedupButton;

    public Button openButton;
    private ShopPriceButton openBoxButton = null;
    public TextMeshProUGUI popupClockText;
    public TextMeshProUGUI popupTitle;
    public Image popupImage;
    private GiftController giftController;
    [SerializeField] private PopUpRewardPanelController rewardPanelController;
    [SerializeField] private PopUpRewardPanelController tutorialRewardPanelController;

    [SerializeField] private OpenVictoryBoxButton openVictoryBoxButton;

    [Header("Static Text")]
    [SerializeField] private TextMeshProUGUI boxNameText;
    [SerializeField] private TextMeshProUGUI unlockingTakesText;
    [SerializeField] private TextMeshProUGUI startUnlockButtonText;
    [SerializeField] private TextMeshProUGUI adsSpeedUpButtonText;
    [SerializeField] private TextMeshProUGUI AnotherUnlockText;

    /// <summary>
    /// Absolute UTC timestamp at which unlocking finishes, copied from box.date by Display and
    /// counted down against by ClockRefresh.
    /// </summary>
    private int unlockTimeStamp;
    private int unlockTimer;
    private Coroutine clockRefreshCoroutine;

    /// <summary>
    /// The box.type value that makes Display show tutorial rewards and a free open button.
    /// </summary>
    private string TUTORIAL = "tutorial";

    void Start()
    {
        NotificationCenter.Instance.GiftTimerEnd += UpdateStuff;

        Localization.SetLocalizedString(boxNameText, "Rewards/chest_victory", "Victory box");
        Localization.SetLocalizedString(unlockingTakesText, "Rewards/unlocking_timer", "Unlocking takes:");
        Localization.SetLocalizedString(startUnlockButtonText, "Rewards/start_unlock", "START UNLOCK");
        Localization.SetLocalizedString(adsSpeedUpButtonText, "Rewards/speed_up", "Speed-up");
        Localization.SetLocalizedString(AnotherUnlockText, "Rewards/unlock_in_progress", "Another unlock is still in progress");
    }

    void OnDestroy()
    {
        // Mirrors the subscription in Start, so the shared NotificationCenter stops calling into
        // this destroyed component.
        NotificationCenter.Instance.GiftTimerEnd -= UpdateStuff;
    }

    public void Initialize(GiftController giftController)
    {
        this.giftController = giftController;
        // Display and OnSpeedupButtonClick both use the controller stored here, so Initialize has
        // to run before either of them.
        openButton.onClick.AddListener(() => { giftController.OnGiftBoxPopupButtonPressed(); });
    }

    public void Display(GiftBoxPopupConfig config, GiftBox box, bool isTimerEnabled)
    {
        gameObject.SetActive(true);

        popupImage.sprite = WelcomeGraphicsConfig.ui.GetSprite(config.imageId);

        Localization.SetLocalizedString(popupTitle, config.title, config.title);

        Debug.Log($"Chest image id: " + box.type);

        unlockTimeStamp = box.date;
        unlockTimer = box.timer;

        // Exactly one of the two reward panels stays active. Which one depends only on whether the
        // box type matches the tutorial marker.
        if (box.type == TUTORIAL)
        {
            ContentData newContent = CreateTutorialContentData(TutorialGiftboxConfig.tutorialGiftConfig.description.rewards);
            tutorialRewardPanelController.gameObject.SetActive(true);
            rewardPanelController.gameObject.SetActive(false);

            tutorialRewardPanelController.DisplayRewards(newContent);
        }
        else
        {
            // dont show tutorial rewards after first chest
            tutorialRewardPanelController.gameObject.SetActive(false);
            rewardPanelController.gameObject.SetActive(true);
            rewardPanelController.DisplayRewards(box.content);
        }


        // First state: the box has a duration but no unlock timestamp yet, so the clock shows the
        // full duration statically instead of counting down.
        if (box.timer > 0 && box.date == 0)
        {
            speedupButton.gameObject.SetActive(false);
            // With isTimerEnabled true, the popup shows an open button (free for tutorial boxes,
            // otherwise priced) and the extra unlock info. With it false, it shows the
            // start-unlock button and hides that info.
            if (isTimerEnabled)
            {
                gameObject.SetActive(true);
                if (box.type == TUTORIAL)
                {
                    openVictoryBoxButton.SetButtonView(OpenVictoryBoxButton.ButtonType.free, 0);
                }
                else
                {
                    openVictoryBoxButton.SetButtonView(OpenVictoryBoxButton.ButtonType.price, giftController.GetUnlockCost(box));
                }
                // Stops a countdown left over from an earlier Display call, so it cannot overwrite
                // the static duration text or close the popup later.
                StopClockRefreshCoroutine();

                popupClockText.text = Localization.GetLocalizedTime(TimeHelper.TimeToString(box.timer, TimeHelper.TimeStringFormat.fullTime));
                ShowUnlockInfo(true);
            }
            else
            {
                openVictoryBoxButton.SetButtonView(OpenVictoryBoxButton.ButtonType.unlock, 0);
                StopClockRefreshCoroutine();
                popupClockText.text = Localization.GetLocalizedTime(TimeHelper.TimeToString(box.timer, TimeHelper.TimeStringFormat.fullTime));
                ShowUnlockInfo(false);
            }

        }
        else if (box.timer > 0 && box.date > TimeHelper.GetCurrentUtcTimeStamp(false))
        {
            // Speed-up is offered only while the box's speed-up count is below the configured
            // limit, the tutorial is finished, a video ad is available and the feature flag allows
            // it.
            speedupButton.SetActive(box.speedUp < AdsMonetizationConfig.standardGiftBoxSpeedUpLimit && ProfileController.Instance.IsTutorialFinished()
                && AdsController.IsVideoAdAvailable() && FeatureStatusConfig.featuresStatusConfig.allowChestSpeedUp);
            gameObject.SetActive(true);

            Debug.Log($"Box type: " + box.type);
            if (box.type == TUTORIAL)
            {
                openVictoryBoxButton.SetButtonView(OpenVictoryBoxButton.ButtonType.free, 0);
            }
            else
            {
                openVictoryBoxButton.SetButtonView(OpenVictoryBoxButton.ButtonType.price, giftController.GetUnlockCost(box));
            }

            StartClockRefreshCoroutine();
            ShowUnlockInfo(false);
        }
        else
        {
            // Third state: the box has no timer or its timestamp has passed. The controller is
            // told the button was pressed, and the early return skips registering the popup with
            // PopupManager.
            speedupButton.gameObject.SetActive(false);
            giftController.OnGiftBoxPopupButtonPressed();
            return;
        }

        // Registers the popup with CloseGiftBoxPopup as its close action. Only the first two
        // states reach this line.
        PopupManager.AddOpenPopup(gameObject, CloseGiftBoxPopup);
    }

    public void OnSpeedupButtonClick() => giftController.OnSpeedupButtonClick();

    private void ShowUnlockInfo(bool showInfo)
    {
        if (contentRect != null)
        {
            // The content area is 200 units taller when the unlock info is visible (1390 instead
            // of 1190). The resize is skipped when no RectTransform is assigned.
            contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, showInfo ? 1390 : 1190);
        }

        unlockInfo.SetGameObjectActiveSecure(showInfo);
    }

    private void UpdateStuff()
    {
    }

    public void CloseGiftBoxPopup()
    {
        gameObject.SetActive(false);
    }

    #region Clock tick

    /// <summary>
    /// Totals the tutorial rewards into one ContentData, summing entries of the same type. For
    /// example, coin entries "50" and "25" give 75 coins. Coin values go through int.Parse, which
    /// throws on non-numeric text, while card and booster values use GetIntFormString.
    /// </summary>
    private ContentData CreateTutorialContentData(TutorialGiftReward[] rewards)
    {
        ContentData currentContent = new ContentData();

        for (int i = 0; i < rewards.Length; i++)
        {
            switch (rewards[i].type)
            {
                case "coins":
                    currentContent.amounts.coins += int.Parse(rewards[i].value);
                    break;
                case "diamonds":
                    Debug.Log("[Shop] chest popup shopItemReward type: diamonds");
                    break;
                case "cards":
                    currentContent.amounts.cards.duplicate += rewards[i].value.GetIntFormString();
                    break;
                case "booster":
                    currentContent.amounts.boosters += rewards[i].value.GetIntFormString();
                    break;
                case "emoji":
                    Debug.Log("[Shop] chest popup shopItemReward type: emoji");
                    break;
                default:
                    Debug.LogError("[shop] chest popup wrong type expected : coins, diamonds, cards, booster, emoji got:" + rewards[i].type);
                    break;
            }
        }

        return currentContent;
    }

    private void StartClockRefreshCoroutine()
    {
        StopClockRefreshCoroutine();
        clockRefreshCoroutine = StartCoroutine(ClockRefresh());
    }

    private void StopClockRefreshCoroutine()
    {
        if (clockRefreshCoroutine != null)
        {
            StopCoroutine(clockRefreshCoroutine);
            clockRefreshCoroutine = null;
        }
    }

    /// <summary>
    /// The remaining time is recomputed from the clock on every tick rather than decremented. For
    /// example, with unlockTimeStamp 1000 and the current time 997, the clock shows 3, 2, 1 and
    /// then 0 on successive seconds, and after that the loop ends.
    /// </summary>
    private IEnumerator ClockRefresh()
    {
        int timeLeft = unlockTimeStamp - TimeHelper.GetCurrentUtcTimeStamp(false);
        while (timeLeft > 0)
        {
            timeLeft = unlockTimeStamp - TimeHelper.GetCurrentUtcTimeStamp(false);
            popupClockText.text = Localization.GetLocalizedTime(TimeHelper.TimeToString(timeLeft, TimeHelper.TimeStringFormat.fullTime));
            yield return new WaitForSeconds(1);
        }
        // Reached right away when the timestamp has already passed. In either case the popup
        // closes itself once the countdown is over.
        popupClockText.text = Localization.GetLocalizedNumber(0);
        CloseGiftBoxPopup();
    }

    #endregion
}

/// <summary>
/// Popup presentation settings. Display reads imageId for the sprite and uses title as both the
/// localization key and its fallback text.
/// </summary>
[System.Serializable]
public class GiftBoxPopupConfig
{
    public string type;
    public string imageId;
    public string title;
}
