/*
 * Manages the player's gift boxes: four slot boxes plus a memories box and a daily box, held in
 * one GiftsData and replaced section by section through UpdateGiftsData. Reward UI actions pick a
 * server request: open a ready slot box, start its unlock countdown, pay diamonds to open it
 * early, or open the memories or daily box. Each success handler parses the response, shows the
 * gifts through RewardUI, sends a delete of the matching gifts-history entry and writes the
 * history uuid to PlayerPrefs with value 1. The second region shows "received" popups in the
 * welcome scene for server transactions whose uuid is not yet marked that way. SetUiReference must
 * run before any handler that touches rewardUI.
 */
using Amazon.Runtime;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GiftController : MonoBehaviour {
	private static GiftController instance;
	private GameObject recivedWidowSimplePopup;
	private GameObject recivedWidowShopPopup;
	private TransactionData currentTransactionData;
	public ShopItemSegmentConfig[] shopSegmentsConfig;
	/// <summary>
	/// Seconds of remaining unlock time bought by one diamond; 600 until
	/// RefreshDiamondsToSecondsRatio replaces it from remote config.
	/// </summary>
	private int diamondsToSecondsRatio = 600;
	/// <summary>
	/// Length of the slot array and the cap checked by canGetNewSlotBoxes.
	/// </summary>
	private const int giftBoxSlotsCount = 4;
	private RewardUI rewardUI;
	public GiftTimer timer;
	/// <summary>
	/// Slot index stored by OnGiftBoxOpenPopup and read by the popup button handlers, so those
	/// handlers rely on the popup having been opened first.
	/// </summary>
	private int currentlySelectedGiftBox;
	private GiftsData data;
	public GiftBox[] receivedGiftBoxes;
	/// <summary>
	/// historyUuid of the most recently opened box; also used as the PlayerPrefs key marking that
	/// entry as seen.
	/// </summary>
	private string currentChestHistoryUuid = string.Empty;
	private int lastGiftCount = -1;

	/// <summary>
	/// Lazily creates a GameObject carrying this component on first access; DontDestroyOnLoad keeps
	/// it alive across scene loads.
	/// </summary>
	public static GiftController Instance { // Singleton
		get {
			if (instance == null) {
				instance = new GameObject ("GiftController").AddComponent<GiftController> ();
				DontDestroyOnLoad (instance);
			}
			return instance;
		}
	}

	/// <summary>
	/// Returns data.slots itself, so writing an element through this property changes the stored
	/// slots.
	/// </summary>
	public GiftBox[] ownedGiftBoxes { // Shortcuts for accessing playerprofile data
		get {
			return data.slots;
		}
	}

	public MemoryGiftBox memories {
		get {
			return data.memories;
		}
	}

	public DailyGift daily {
		get {
			return data.daily;
		}
	}

	/// <summary>
	/// Counts the slots in ProfileController's profile rather than in data.slots.
	/// </summary>
	public bool canGetNewSlotBoxes {
		get {
			return GetCurrentGiftCount() < giftBoxSlotsCount;
		}
	}

	/// <summary>
	/// Creates the timer and an empty four-slot array so ownedGiftBoxes can be iterated before any
	/// server data arrives.
	/// </summary>
	void Awake () {
		timer = gameObject.AddComponent<GiftTimer>();

		// Initializes the data objects
		data = new GiftsData();
		data.slots = new GiftBox[giftBoxSlotsCount];
	}

	void Start () {
		NotificationCenter.Instance.GiftReadyEvent += TimedOutGiftReady;
		// Reads the ratio half a second after Start rather than immediately.
		Invoke ("RefreshDiamondsToSecondsRatio", 0.5f);
	}

	void OnDestroy () {
		// Unsubscribes so NotificationCenter stops calling into a destroyed controller.
		NotificationCenter.Instance.GiftReadyEvent -= TimedOutGiftReady;
	}

	// Enables the rewardUI timer if there are timers enabled in the giftbox slots
	public void CheckGiftTimer () {
		foreach (GiftBox item in ownedGiftBoxes) {
			// date holds the end timestamp, so a box counts as running when it has a duration, a
			// recorded end, and that end is still in the future.
			if (item != null && item.timer > 0 && item.date > 0 &&
					item.date > TimeHelper.GetCurrentUtcTimeStamp ()) {
				timer.EnableTimer (item.id);
			}
		}
	}

	/// <summary>
	/// Linear search over the slots; logs an error and returns null when no slot has the id.
	/// </summary>
	public GiftBox GetGiftBox (string id) {
		for (int i = 0; i < ownedGiftBoxes.Length; i++) {
			if (ownedGiftBoxes [i] != null && ownedGiftBoxes [i].id == id) {
				return ownedGiftBoxes [i];
			}
		}

		Debug.LogError ("Gift box not found");
		return null;
	}

	public void OnGiftBoxOpenPopup (int index) {
		// The index is stored before the null check, so an empty slot stays selected after the
		// early return.
		currentlySelectedGiftBox = index;
		GiftBox box = ownedGiftBoxes[index];
		if(box == null){
			NotificationCenter.Instance.OnGiftBoxUnfocused();

			Debug.LogError("wrong index, giftbox does not exist");
			return;
		}
		Debug.Log("OnGiftBoxOpenPopup");




		// timer.enabled tells the popup whether any box is currently counting down.
		rewardUI.TempUpdatePopupContent(box, timer.enabled);
	}

	public void SetUiReference (RewardUI rewardUI) {
		this.rewardUI = rewardUI;
		// The timer gets both this controller and the UI, so it must be set up here before any
		// countdown is shown.
		timer.Initialize (this, rewardUI);
	}

	/// <summary>
	/// Replaces only the sections that are non-null in giftsData; a null argument changes nothing.
	/// </summary>
	public void UpdateGiftsData (GiftsData giftsData, bool fullDebug = false) {
		if (giftsData == null) {
			Debug.Log ("Empty gifts data");
			return;
		}

		if (giftsData.slots != null) {
			// Slots are rebuilt from scratch: each box goes to its own index, and slots missing
			// from the response become null. Example: boxes with index 0 and 2 give [box0, null,
			// box2, null]. Each index must lie in 0 to 3.
			data.slots = new GiftBox[giftBoxSlotsCount];

			foreach (GiftBox box in giftsData.slots) {
				data.slots[box.index] = box;
			}

			// The UI is refreshed only once SetUiReference has run; CheckGiftTimer then re-enables
			// the countdown for boxes still running.
			if (rewardUI != null) {
				rewardUI.RefreshSlotGiftBoxButtons ();
				CheckGiftTimer ();
			}

			if (fullDebug) {
				Debug.Log ("data.slots updated");
			}
		}

		if (giftsData.memories != null) {
			data.memories = giftsData.memories;

			if (fullDebug) {
				Debug.Log ("data.memories updated");
			}
		}

		if (giftsData.daily != null) {
			data.daily = giftsData.daily;

			if (fullDebug) {
				Debug.Log ("data.daily updated");
			}
		}
	}

	public void OpenMemoriesGiftBox () {
		// POSTs to the memories-box open endpoint for the current Cognito id; the reply goes to
		// SendMemoriesGiftBoxOpenRequestSuccess, a failure to OnRequestFailed.
		HttpHelper.Instance.Request (Method.post, string.Format("profile/{0}/memories-box/open", CognitoIdManager.Instance.GetCognitoId()), SendMemoriesGiftBoxOpenRequestSuccess, OnRequestFailed, true);
	}

	void SendMemoriesGiftBoxOpenRequestSuccess (string requestText) {
        // The input-blocking overlay is hidden before parsing, so the screen unblocks even if the
        // response cannot be parsed.
        UnclickableFieldSetActiveValue(false);
        try {
			NotificationCenter.Instance.OnServerRequesRecived ();
			OpenBoxResponse openBoxResponse = JsonConvert.DeserializeObject<OpenBoxResponse> (requestText);
			ProfileController.Instance.UpdateBoxesInfo (openBoxResponse);
			OpenBoxResult result = openBoxResponse.data;

			currentChestHistoryUuid = result.historyUuid;

			List<Gift> currentGifts = new List<Gift>();
			foreach (Gift item in result.gifts) {
				currentGifts.Add(item);
			}

			rewardUI.SetGiftsToShow(currentGifts);
			rewardUI.DisplayContent("memory", false, "");
			AnalyticsEvent.ReportInGameItemsBox(currentGifts.ToArray(), AnalyticsEvent.ChestType.memory);

			var resourcePath = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), result.historyUuid);
			// Fire-and-forget delete of the server's history entry; its failure callback does
			// nothing.
			HttpHelper.Instance.Request(Method.delete, resourcePath, (string s) => {
				Debug.Log ("[Loaders] succesfully delete");
			}, 
				(string s) => {
			}, false);

			// Value 1 is what UpdateUnseenTransactions treats as already seen, so this opening is
			// not shown again as a received popup.
			PlayerPrefs.SetInt(currentChestHistoryUuid, 1);

			// A null box in the result leaves the stored data unchanged, because UpdateGiftsData
			// returns early.
			UpdateGiftsData (result.box);
			AnalyticsEvent.MemoriesChestOpen ();
		}
		catch (Exception ex) {
			Debug.Log ("Json deserialization failed: " + ex.Message);
		}
	}

	/// <summary>
	/// Same flow as the memories handler, shown as "daily", except that ProfileController is not
	/// updated and the raw text is logged when parsing fails.
	/// </summary>
	void SendDailyBoxOpenRequestSuccess (string requestText) {
        UnclickableFieldSetActiveValue(false);
        try {
			NotificationCenter.Instance.OnServerRequesRecived ();
			OpenBoxResponse openBoxResponse = JsonConvert.DeserializeObject<OpenBoxResponse> (requestText);
			OpenBoxResult result = openBoxResponse.data;

			currentChestHistoryUuid = result.historyUuid;

			string giftsText = "Gifts received:";
			List<Gift> currentGifts = new List<Gift>();
			foreach (Gift item in result.gifts) {
				currentGifts.Add(item);
				giftsText += "\n" + item.type + " x " + item.amount;
			}

			rewardUI.SetGiftsToShow(currentGifts);
			rewardUI.DisplayContent("daily", false, "");
			AnalyticsEvent.ReportInGameItemsBox(currentGifts.ToArray(), AnalyticsEvent.ChestType.daily);

			var resourcePath = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), result.historyUuid);
			HttpHelper.Instance.Request(Method.delete, resourcePath, (string s) => {
				Debug.Log ("[Loaders] succesfully delete");
			}, 
				(string s) => {
			}, false);

			PlayerPrefs.SetInt(currentChestHistoryUuid, 1);

			UpdateGiftsData (result.box);
			AnalyticsEvent.FreeChestOpen ();
		}
		catch (Exception ex) {
			Debug.Log ("Json deserialization failed: " + ex.Message);
			Debug.Log (requestText);
		}

	}

	public void OpenDailyGiftBox () {
		HttpHelper.Instance.Request (Method.post, string.Format("profile/{0}/daily-box/open", CognitoIdManager.Instance.GetCognitoId ()), SendDailyBoxOpenRequestSuccess, OnRequestFailed, true);
	}

	public void SendOpenGiftBoxRequest (string id, bool isTutorialBox) {
		// Placeholder {1} takes the Cognito id and {0} the box id; the id and tutorial flag travel
		// as parameters[0] and parameters[1] to the success handler.
		HttpHelper.Instance.Request (Method.post, string.Format("profile/{1}/giftbox/{0}/open", id,  CognitoIdManager.Instance.GetCognitoId ()), SendOpenGiftBoxRequestSuccess,  new object[]{id, isTutorialBox}, OnRequestFailed);
	}

	void SendOpenGiftBoxRequestSuccess (string requestText, object[] parameters) {
		UnclickableFieldSetActiveValue(false);
		try{
			NotificationCenter.Instance.OnServerRequesRecived ();
			OpenBoxResponse openBoxResponse = JsonConvert.DeserializeObject<OpenBoxResponse>(requestText);
			ProfileController.Instance.UpdateBoxesInfo(openBoxResponse);
			// A non-null error means the server refused the open; the box is unfocused and nothing
			// is displayed.
			if (openBoxResponse.error == null) {
				currentChestHistoryUuid = openBoxResponse.data.historyUuid;

				AnalyticsEvent.GiftBoxOpen (parameters[0].ToString());

				TempDisplayGiftBoxContent(openBoxResponse.data, (bool)parameters[1]);

				var resourcePath = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), openBoxResponse.data.historyUuid);
				HttpHelper.Instance.Request(Method.delete, resourcePath, (string s) => {
					Debug.Log ("[Loaders] succesfully delete");
				}, 
					(string s) => {
				}, false);

				PlayerPrefs.SetInt(currentChestHistoryUuid, 1);
				AnalyticsEvent.ReportInGameItemsBox(openBoxResponse.data.gifts, AnalyticsEvent.ChestType.slot);
			} else {
				NotificationCenter.Instance.OnGiftBoxUnfocused();
				Debug.LogError(openBoxResponse.error);
			}
		}
		catch(Exception ex) {
			NotificationCenter.Instance.OnGiftBoxUnfocused();
			Debug.Log ("Json deserialization failed: " + ex.Message);
			Debug.LogError(requestText);
		}
		// Runs after the try in every path, including errors, so the slot buttons always reflect
		// the latest data.
		rewardUI.RefreshSlotGiftBoxButtons();
	}


	public void SendStartGiftBoxTimeoutRequest (string id) {
		// Starts the box's unlock countdown on the server; failures are ignored, and the overlay
		// is not used here.
		HttpHelper.Instance.Request (Method.post, string.Format("profile/{1}/giftbox/{0}/unlock", id,  CognitoIdManager.Instance.GetCognitoId ()), SendStartGiftBoxTimeoutRequestSuccess, (string s) => { });
	}

	void SendStartGiftBoxTimeoutRequestSuccess (string requestText) {
		GiftBoxUpdateResult giftBoxUpdateResult = null;
		try {
			NotificationCenter.Instance.OnServerRequesRecived ();
			giftBoxUpdateResult = JsonConvert.DeserializeObject<GiftBoxUpdateResult> (requestText);
			ProfileController.Instance.UpdateGiftboxInfo (giftBoxUpdateResult);
		} catch (Exception e) {
			Debug.Log ("Json deserialization failed: " + e.Message);
		}
		// A parse failure leaves the result null, so nothing below runs.
		if (giftBoxUpdateResult == null) {
			return;
		}
		if (giftBoxUpdateResult.error != null) {
			Debug.LogError (giftBoxUpdateResult.error.message);
		} else {
			GiftBox updatetGiftBox = giftBoxUpdateResult.data;
			// The end time is computed locally as now plus the box duration. Example: timer 3600
			// at timestamp T gives date T + 3600, which CheckGiftTimer and GetUnlockCost later
			// read.
			updatetGiftBox.date = TimeHelper.GetCurrentUtcTimeStamp () + updatetGiftBox.timer;
			// Written through ownedGiftBoxes, which is data.slots, at the box's own index.
			ownedGiftBoxes [updatetGiftBox.index] = updatetGiftBox;
			timer.EnableTimer (updatetGiftBox.id);
			rewardUI.RefreshSlotGiftBoxButtons();
		}
	}

	public void UnlockGiftBoxWithPremiumCurrency (string id) {
		// POSTs to the demand endpoint, the diamond-paid early open; the box id is passed on as
		// parameters[0].
		HttpHelper.Instance.Request (Method.post, string.Format("profile/{1}/giftbox/{0}/demand", id, CognitoIdManager.Instance.GetCognitoId ()), UnlockGiftBoxWithPremiumCurrencySucces, new object[] { id}, OnRequestFailed);
	}

	void UnlockGiftBoxWithPremiumCurrencySucces (string requestText, object[] parameters) {
        UnclickableFieldSetActiveValue(false);
        // Recorded before the response changes the slots: true when this box already had an end
        // time, meaning its countdown was running.
        bool running = GetGiftBox(parameters[0].ToString()).date > 0;
		try {
            OpenBoxResponse openBoxResponse = JsonConvert.DeserializeObject<OpenBoxResponse>(requestText);
            ProfileController.Instance.UpdateBoxesInfo(openBoxResponse);
            if (openBoxResponse.error == null)
            {
                currentChestHistoryUuid = openBoxResponse.data.historyUuid;

                // The cost is read before TempDisplayGiftBoxContent replaces the slots, after
                // which the selected slot may be empty.
                AnalyticsEvent.GiftboxForceUnlock(parameters[0].ToString(), GetUnlockCost(
                    ownedGiftBoxes[currentlySelectedGiftBox]));

                // The tutorial flag comes from the response's type rather than from the UI.
                TempDisplayGiftBoxContent(openBoxResponse.data, openBoxResponse.data.type.Equals("tutorial"));

                var resourcePath = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), openBoxResponse.data.historyUuid);
                HttpHelper.Instance.Request(Method.delete, resourcePath, (string s) =>
                {
                    Debug.Log("[Loaders] succesfully delete");
                },
                    (string s) =>
                    {
                    }, false);

                PlayerPrefs.SetInt(currentChestHistoryUuid, 1);
                // The shared countdown is stopped only when it is enabled and the opened box was
                // the one running.
                if (timer.enabled)
                {
                    if (running) timer.ForceStop();
                }
                rewardUI.RefreshSlotGiftBoxButtons();
                AnalyticsEvent.ReportInGameItemsBox(openBoxResponse.data.gifts, AnalyticsEvent.ChestType.slot);
            }
            else {
                NotificationCenter.Instance.OnGiftBoxUnfocused();
                Debug.LogError(openBoxResponse.error.message);
            }

        } catch(Exception ex) {
			NotificationCenter.Instance.OnGiftBoxUnfocused();
			Debug.Log ("Json deserialization failed: " + ex.Message);
		}
	}

	/// <summary>
	/// Shows the opened box's gifts as "slot" content, then stores the box state returned with the
	/// result.
	/// </summary>
	void TempDisplayGiftBoxContent(OpenBoxResult openBoxResult, bool isTutorialBox=false) {
		string giftsText = "Gifts received:";
		List<Gift> currentGifts = new List<Gift>();
		foreach (Gift item in openBoxResult.gifts) {
			currentGifts.Add(item);
			giftsText += "\n" + item.type + " x " + item.amount;
			if (item.amendType != null) {
				giftsText += "(" + item.amendType + ")";
			}
		}
		rewardUI.SetGiftsToShow (currentGifts);
		rewardUI.DisplayContent ("slot", isTutorialBox);
		UpdateGiftsData (openBoxResult.box);
	}

	/// <summary>
	/// Chooses the action for the selected box. If it has no duration or its end has passed, it is
	/// opened. Otherwise, while a countdown is active it is bought with diamonds when affordable,
	/// or the not-enough-diamonds panel opens; with no countdown active, this box's unlock is
	/// started. Example: timer 3600, date 0 and the timer disabled start an unlock.
	/// </summary>
	public void OnGiftBoxPopupButtonPressed () {
		GiftBox box = ownedGiftBoxes [currentlySelectedGiftBox];
		bool isTutorialBox = rewardUI.IsTutorialBox(currentlySelectedGiftBox);
		if (box == null) {
			NotificationCenter.Instance.OnGiftBoxUnfocused();
			Debug.LogError ("Box missing");
			return;
		}

		if (box.timer == 0 || (box.date > 0 && box.date < TimeHelper.GetCurrentUtcTimeStamp ())) {
			SendOpenGiftBoxRequest (box.id, isTutorialBox);
			// The overlay blocks input until the success or failure handler hides it.
			UnclickableFieldSetActiveValue(true);
		} else {
			if (timer.enabled) {
				if (GetUnlockCost (box) <= ProfileController.Instance.playerProfile.diamonds) {
					UnlockGiftBoxWithPremiumCurrency (box.id);
					UnclickableFieldSetActiveValue(true);
				} else {
					NotificationCenter.Instance.OnGiftBoxUnfocused();
					WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open ("diamonds");
				}
			} else if (!timer.enabled) {
				NotificationCenter.Instance.OnGiftBoxUnfocused();
				SendStartGiftBoxTimeoutRequest (box.id);
			}
		}
		// Reached in every path except a missing box, so the popup closes whatever action was
		// taken.
		rewardUI.CloseGiftBoxPopup ();
	}

	/// <summary>
	/// Speeds up the selected box through a rewarded video when one is loaded; otherwise shows a
	/// localized floating notice and leaves the popup open.
	/// </summary>
	public void OnSpeedupButtonClick () {
		GiftBox box = ownedGiftBoxes [currentlySelectedGiftBox];
		bool isTutorialBox = rewardUI.IsTutorialBox(currentlySelectedGiftBox);
		if (box == null) {
			NotificationCenter.Instance.OnGiftBoxUnfocused();
			Debug.LogError ("Box missing");
			return;
		}

		if (AdsController.IsVideoAdAvailable ()) {
			AdsController.Instance.ShowSpeedUpVictoryChestVideoAd (box.id);
			rewardUI.CloseGiftBoxPopup ();
		} else {
			NotificationCenter.Instance.OnFloatingText (transform, Localization.GetLocalizedString ("ad_loading_1", "AD IS NOT READY \nCHECK SOON."), 60, 1);
		}

	}

	public string GetCurrentlySelectedGiftBoxId () {
		// Assumes the selected slot holds a box.
		return ownedGiftBoxes [currentlySelectedGiftBox].id;
	}

	public string GetCurrentChestHistoryUuid () {
		return currentChestHistoryUuid;
	}

	/// <summary>
	/// The id is not read; all slot buttons are refreshed.
	/// </summary>
	void TimedOutGiftReady (string id) {
		rewardUI.RefreshSlotGiftBoxButtons();
	}


	/// <summary>
	/// With no end time yet the full duration is charged, otherwise the seconds left; the result is
	/// divided by the ratio and rounded up. Example: 601 seconds left at ratio 600 gives
	/// ceil(1.0017) = 2 diamonds. An end already passed gives a negative time, for example -300 /
	/// 600 = -0.5, which rounds up to 0.
	/// </summary>
	public int GetUnlockCost (GiftBox box) {
		float time;
		if (box.date == 0) {
			time = box.timer;
		} else {
			time = box.date - TimeHelper.GetCurrentUtcTimeStamp ();
		}
		return Mathf.CeilToInt (time / diamondsToSecondsRatio);
	}

	void RefreshDiamondsToSecondsRatio () {
		SingleConfig unlockTimeRatioConfig = MatchupFriendsSettings.GetParameter ("lobby.chest-unlock-time-to-cost-ratio");
		if (unlockTimeRatioConfig != null) {
			// The config value must be an integer string for int.Parse; when the parameter is
			// absent, the current ratio is kept.
			diamondsToSecondsRatio = int.Parse(unlockTimeRatioConfig.value.ToString());
		}
	}
	public int GetCurrentGiftCount () {
		int count = 0;
		// Counts from ProfileController's profile; a slot counts when it is non-null and its id is
		// longer than one character.
		foreach (GiftBox item in ProfileController.Instance.playerProfile.box.slots) {
			if (item != null && item.id.Length > 1) {
				count++;
			}
		}
		return count;
	}
	/// <summary>
	/// Scale and vertical offset applied to the shop popup image when it is created.
	/// </summary>
	public float imageScaleOnClaimRewardPopup = 0.8f;
	public float imageTranslationOnClaimRewardPopup = 60.0f;
    private void OnRequestFailed(string message)
    {
        // On any failed request the blocking overlay is only hidden.
        UnclickableFieldSetActiveValue(false);
    }

    #region Window recived
    /// <summary>
    /// Received popups are shown only while this scene is active.
    /// </summary>
    private const string WelcomeSceneName = "WelcomeScene";
    /// <summary>
    /// Shop item type whose OK button closes the popup after a delay and picks a card animation.
    /// </summary>
    private const string globalCardTypeIdentyficator = "cards";
    /// <summary>
    /// Toggles both the object and its raycast target, so the blur both shows and catches clicks.
    /// </summary>
    public void UnclickableFieldSetActiveValue(bool value)
    {
        WelcomeUIReferences.Instance.WelcomeSceneBlurUI.gameObject.SetActive(value);
        WelcomeUIReferences.Instance.WelcomeSceneBlurUI.GetComponent<Image>().raycastTarget = value;
    }

    /// <summary>
    /// Coroutine, so the shop branch can wait for shopSegmentsConfig to be assigned. It does
    /// nothing outside the welcome scene or for a null transaction. An unseen shop transaction
    /// looks up its item and opens the shop popup; any other origin that names an Origin value
    /// opens the simple popup with that origin's chest image. The transaction is then marked seen,
    /// or, if it already was, the next unseen one is requested. The server entry is deleted in both
    /// cases.
    /// </summary>
    public IEnumerator UpdateUnseenTransactions(TransactionData transaction)
    {
		Debug.Log ("Checking unseen transactions");
        if (SceneManager.GetActiveScene().name == WelcomeSceneName && transaction != null)
        {
            if (PlayerPrefs.GetInt(transaction.uuid, 0) != 1)
            {
                // Kept for the popup OK callbacks, which read it later in PlayAdequateAnimation.
                currentTransactionData = transaction;

                InitRecivedPopups();
                if (transaction.origin == Origin.shop.ToString())
                {
                    // Polls every half second with no limit until shopSegmentsConfig is assigned.
                    while (shopSegmentsConfig == null)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    ShopItemConfig currentShopItemConfig = GetShopItemConfigWithID(transaction.parameters.ID);
                    ShowShopPopup(currentShopItemConfig);
                }
                else if (Enum.IsDefined(typeof(Origin), transaction.origin))
                {
                    LoadImageFormID(recivedWidowSimplePopup.GetComponent<PopupSetup>().MainImage, string.Empty, transaction.GetOriginAsEnum());
                    recivedWidowSimplePopup.gameObject.SetActive(true);
                    PopupManager.AddOpenPopup(recivedWidowSimplePopup,
                      () => recivedWidowSimplePopup.gameObject.SetActive(false));
                }
                PlayerPrefs.SetInt(transaction.uuid, 1);
            }
            else
			{
				Debug.Log ("[loaders] trnsaction allready seen");
				WelcomeSceneLoad.nextUnseenTransaction();
			}

            // Reached for both seen and unseen transactions, so the entry is always deleted from
            // the server.
            var resourcePath = string.Format("{0}/gifts-history/{1}", CurrentPlayer.Instance.GetCognitoId(), transaction.uuid);
            HttpHelper.Instance.Request(Method.delete, resourcePath, (string s) => {
                Debug.Log("[Loaders] succesfully delete");
            }, (string s) =>
            {
            }, false);
        }
    }

    /// <summary>
    /// Copies the transaction gifts into a new OpenBoxResult; its other fields keep their defaults.
    /// </summary>
    private ReceivedItemsResponse ConvertTransactionToItemResponse(TransactionData transaction)
    {
        ReceivedItemsResponse temp = new ReceivedItemsResponse();
        temp.data = new OpenBoxResult();
        temp.data.gifts = new Gift[transaction.gifts.Length];
        transaction.gifts.CopyTo(temp.data.gifts, 0);
        return temp;
    }

    /// <summary>
    /// Each popup is instantiated once and reused; the shop popup starts hidden.
    /// </summary>
    private void InitRecivedPopups()
    {
        if (recivedWidowSimplePopup == null)
        {
            InitRecivedWindowSimplePopup();
        }
        if (recivedWidowShopPopup == null)
        {
            InitRecivedWindowShopPopup();
            recivedWidowShopPopup.SetActive(false);
        }

    }

    private void InitRecivedWindowSimplePopup()
    {
        recivedWidowSimplePopup = Instantiate(WelcomeUIReferences.Instance.RecivedWindowSimplePopupPrefab, WelcomeUIReferences.Instance.shopUI.mainCanvasObject);
        PopupSetup setup = recivedWidowSimplePopup.GetComponent<PopupSetup>();
        setup.SetTitle(Localization.GetLocalizedString("Rewards/reward_claimed", "REWARD CLAIMED"));
        setup.SetDescription(Localization.GetLocalizedString("Default/reward_get_1", "YOUR REWARD HAS FINALLY ARRIVED, GO AND GET IT!"));
        setup.SetDescriptionTextSize(60);
        setup.SetDescriptionPos(new Vector2(0, -100));

        setup.SetImageActive(true);
        setup.SetImagePos(new Vector2(0, 100));

        setup.SetClosePopupActive(false);
        // The simple popup is only shown for non-shop origins, and their branches in
        // PlayAdequateAnimation never read the item config, so a blank one is passed.
        recivedWidowSimplePopup.GetComponent<PopupSetup>().Init(() =>
        {
            if (currentTransactionData != null)
            {
                PlayAdequateAnimation(new ShopItemConfig());
            }
            recivedWidowSimplePopup.gameObject.SetActive(false);
        });
    }

    private void InitRecivedWindowShopPopup()
    {
        recivedWidowShopPopup = Instantiate(WelcomeUIReferences.Instance.RecivedWindowShopPopupPrefab, WelcomeUIReferences.Instance.shopUI.mainCanvasObject);
        ShopPopup popup = recivedWidowShopPopup.GetComponent<ShopPopup>();
        popup.SetImageScale(imageScaleOnClaimRewardPopup);
        popup.TranslateImage(new Vector3(0, imageTranslationOnClaimRewardPopup, 0));
        popup.SetActiveClaimRewardText(true);
    }

    /// <summary>
    /// Activates and registers the popup with PopupManager, which closes it through
    /// CloseWindowShopPopup, then fills in the item, the OK action and the title.
    /// </summary>
    private void ShowShopPopup(ShopItemConfig itemConfig)
    {
        recivedWidowShopPopup.SetActive(true);

        PopupManager.AddOpenPopup(recivedWidowShopPopup,
            () => CloseWindowShopPopup());

        ShopPopup popup = recivedWidowShopPopup.GetComponent<ShopPopup>();
        popup.Display(itemConfig);
        SetShopPopupButtonClickDelegat(itemConfig);
        popup.ActivateOKButtonAndDisablePriceButton();
        popup.SetTitle(Localization.GetLocalizedString("Rewards/reward_claimed", "REWARD CLAIMED"));
    }

    private void SetShopPopupButtonClickDelegat(ShopItemConfig itemConfig)
    {
        recivedWidowShopPopup.GetComponent<ShopPopup>().SetOnOKButonClickAction(() =>
        {
            if (currentTransactionData != null)
            {
                PlayAdequateAnimation(itemConfig);
            }
            // For cards the popup stays up one more second after the animation starts.
            if (itemConfig.type == globalCardTypeIdentyficator)
            {
                StartCoroutine(CloseWindowShopPopupDelyed());
            }
            else
            {
                CloseWindowShopPopup();
            }
        });
    }

    private IEnumerator CloseWindowShopPopupDelyed()
    {
        yield return new WaitForSeconds(1);
        CloseWindowShopPopup();
    }

    private void CloseWindowShopPopup()
    {
        recivedWidowShopPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dispatches on the transaction origin. Shop cards play the single or multiple animation by
    /// quantity, and a quantity of 0 plays none. A "giftbox" item hands the converted gifts to the
    /// shop UI's chest animation, and any other type plays the single animation. Daily, memory and
    /// slot show the gifts in RewardUI.
    /// </summary>
    private void PlayAdequateAnimation(ShopItemConfig itemConfig)
    {
        switch (currentTransactionData.GetOriginAsEnum())
        {
            case Origin.shop:
                try
                {
                    if (itemConfig.type == globalCardTypeIdentyficator)
                    {
                        if (itemConfig.quantity == 1)
                        {
                            recivedWidowShopPopup.GetComponent<ShopPopup>().PlayItemPurchasedAnimation();
                        }
                        else if (itemConfig.quantity > 1)
                        {
                            recivedWidowShopPopup.GetComponent<ShopPopup>().PlayMultipleCardsPurchasedAnimation();
                        }
                    }
                    else if (itemConfig.type == "giftbox")
                    {
                        WelcomeUIReferences.Instance.shopUI.PlayAdequateAnimation(ConvertTransactionToItemResponse(currentTransactionData), PopupType.chest, currentTransactionData.parameters.ID);
                    }
                    else
                    {
                        recivedWidowShopPopup.GetComponent<ShopPopup>().PlayItemPurchasedAnimation();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("[Loader] invalid id " + ex.Message);
                }
                break;
            case Origin.daily:
                rewardUI.SetGiftsToShow(new List<Gift>(currentTransactionData.gifts));
                rewardUI.DisplayContent("daily");
                AnalyticsEvent.FreeChestOpen();
                break;
            case Origin.memory:
                rewardUI.SetGiftsToShow(new List<Gift>(currentTransactionData.gifts));
                rewardUI.DisplayContent("memory");
                break;
            case Origin.slot:
                rewardUI.SetGiftsToShow(new List<Gift>(currentTransactionData.gifts));
                rewardUI.DisplayContent("slot");
                break;
        }
    }

    /// <summary>
    /// Sets the chest sprite for memory, daily and slot origins; any other origin leaves the image
    /// unchanged, and nothing happens while WelcomeGraphicsConfig.shop is null.
    /// </summary>
    private void LoadImageFormID(Image img, string ID, Origin origin)
    {
        if (WelcomeGraphicsConfig.shop != null)
        {
            try
            {
                if (origin == Origin.memory)
                {
                    img.sprite = WelcomeGraphicsConfig.ui.GetSprite("golden_chest");
                }
                else if (origin == Origin.daily)
                {
                    img.sprite = WelcomeGraphicsConfig.ui.GetSprite("treasure_chest 1");
                }
                else if (origin == Origin.slot)
                {
                    img.sprite = WelcomeGraphicsConfig.ui.GetSprite("treasure_chest");
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }

        }
    }

    /// <summary>
    /// Returns the first item with a matching id across all segments, or null.
    /// </summary>
    private ShopItemConfig GetShopItemConfigWithID(string ID)
    {
        foreach (ShopItemSegmentConfig segment in shopSegmentsConfig)
        {
            foreach (ShopItemConfig item in segment.items)
            {
                if (item.id == ID)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as GetShopItemConfigWithID, returning the item's imageID or an empty string.
    /// </summary>
    private string ConvertIdToImageID(string ID)
    {
        foreach (ShopItemSegmentConfig segment in shopSegmentsConfig)
        {
            foreach (ShopItemConfig item in segment.items)
            {
                if (item.id == ID)
                {
                    return item.imageID;
                }
            }
        }
        return string.Empty;
    }
    #endregion

}
