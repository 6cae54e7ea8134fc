/*
 * Builds and refreshes the shop screen. Start downloads the item config from "shop/items" and
 * saves it, copies the segments to GiftController, and personalizes them with random cards. Once
 * the UI graphics and the player profile exist, it creates one segment object for each available
 * config. Later profile events download the config again, update the existing segments in place
 * and drop those whose config vanished. Purchase limits come from the profile's limited orders,
 * which are kept in ordersHistory. Popups are created once under the root transform and reused.
 * The last opened popup type and item decide which purchase animation plays when the server
 * reports the received items.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class ShopUI : MonoBehaviour {

	public ShopUIConfig UIConfig;
	public GameObject segmentPrefab;
	public GameObject itemBigPrefab;
	public GameObject itemSmallPrefab;
	public GameObject simplePopupPrefab;

	[SerializeField]
	public List<GameObject> eventPasstargets;

	/// <summary>
	/// Static, so every ShopUI shares one simple popup, and InitAllPopups creates it only while it
	/// is null.
	/// </summary>
	public static ShopPopup simplePopup;
	public GameObject boosterPopupPrefab;
	private ShopPopup boosterPopup;
	public GameObject chestPopupPrefab;
	private ShopChestPopup chestPopup;
	public GameObject chestRandomCardsPopupPrefab;
	private ShopRandomCardsPopup chestRandomCardsPopup;
	/// <summary>
	/// none means no animation plays on a purchase response; wrongType is resolved later from the
	/// first gift's type.
	/// </summary>
	private PopupType lastOpenedPopupType = PopupType.none;
	private string lastOpenedItemID = string.Empty;
	public Transform itemsPanel;
	public ShopContentScroller contentScroller;
	public Transform mainCanvasObject;
	private Object[] textures;
	private IAPController iapController;
	public ShopItemSegmentConfig[] segmentConfigs;
	/// <summary>
	/// Item id to number of purchases, rebuilt from the profile's limitedOrders.
	/// </summary>
	private Dictionary<string, int> ordersHistory;
	/// <summary>
	/// Segments present in itemsPanel, matched by id against config names in UpdateUI.
	/// </summary>
	private List<ShopItemSegment> activeSegments;

	private ShopContentScroller shopContentScroller;
	private ShopPersonalizedOfferGenerator shopPersonalizedOfferGenerator;
	private List<ShopItem> iapItems;

	/// <summary>
	/// Set once, so the CARDS segment is dropped at most one time.
	/// </summary>
	private bool allCardsCollected;
	[SerializeField]
	private GameObject shopAdsSegmentPrefab;
	private ShopAdsSegment shopAdsSegment;

	/// <summary>
	/// While true, the condition in UpdateUI never removes the CARDS segment.
	/// </summary>
	private bool alwaysShowCards = true;

	private void Awake() {
		ordersHistory = new Dictionary<string, int>();
		iapItems = new List<ShopItem>();
		activeSegments = new List<ShopItemSegment>();

		mainCanvasObject = itemsPanel;

		// Climbs from itemsPanel to the topmost transform, which becomes the parent of every
		// popup.
		while (mainCanvasObject.transform.parent != null) {
			mainCanvasObject = mainCanvasObject.transform.parent;
		}

		// Created in Awake, before CreateUI adds the item segments, so the ads segment comes first
		// among itemsPanel's children.
		if (FeatureStatusConfig.featuresStatusConfig.displayAdsSegment) {
			shopAdsSegment = Instantiate(shopAdsSegmentPrefab, itemsPanel).GetComponent<ShopAdsSegment>();
		}
	}

	void Start() {
		DownloadShopConfig();
		// Both handlers are subscribed now, but InitiateUpdateUI does nothing until CreateUI has
		// made segments.
		NotificationCenter.Instance.ProfileReceivedMessageEvent += UpdateOrdersHistory;
		NotificationCenter.Instance.GetProfile += InitiateUpdateUI;
		InitAllPopups();
	}

	private void InitAllPopups() {
		if (chestPopup == null) {
			// Each popup is created inactive; DisplayPopUp activates it when needed.
			chestPopup = Instantiate(chestPopupPrefab, mainCanvasObject).GetComponent<ShopChestPopup>();
			chestPopup.Initialize(itemsPanel.GetComponent<ShopContentScroller>());
			chestPopup.gameObject.SetActive(false);
		}

		if (chestRandomCardsPopup == null) {
			chestRandomCardsPopup = Instantiate(chestRandomCardsPopupPrefab, mainCanvasObject).GetComponent<ShopRandomCardsPopup>();
			chestRandomCardsPopup.gameObject.SetActive(false);
		}

		if (boosterPopup == null) {
			boosterPopup = Instantiate(boosterPopupPrefab, mainCanvasObject).GetComponent<ShopPopup>();
			boosterPopup.gameObject.SetActive(false);
		}

		if (simplePopup == null) {
			simplePopup = Instantiate(simplePopupPrefab, mainCanvasObject).GetComponent<ShopPopup>();
			simplePopup.gameObject.SetActive(false);
		}
	}

	private void OnDestroy() {
		NotificationCenter.Instance.ProfileReceivedMessageEvent -= UpdateOrdersHistory;
		NotificationCenter.Instance.GetProfile -= InitiateUpdateUI;
	}

	private void UpdateOrdersHistory() {
		// A fresh dictionary each time, so ids removed from the profile also drop out. A duplicate
		// id in limitedOrders makes Add throw.
		ordersHistory = new Dictionary<string, int>();
		ShopProfileData shopProfileData = ProfileController.Instance.playerProfile.shop;
		if (shopProfileData != null && shopProfileData.limitedOrders != null) {
			foreach (ShopLimitedOrders item in shopProfileData.limitedOrders) {
				ordersHistory.Add(item.id, item.amount);
			}
		}
	}

	private void DownloadShopConfig() {
		HttpHelper.Instance.Request(Method.get, "shop/items", OnShopConfigDownloadSuccessful, OnShopConfigDownloadFailed);
	}

	private void OnShopConfigDownloadSuccessful(string success) {
		ShopConfigResponse response = JsonConvert.DeserializeObject<ShopConfigResponse>(success);
		// Saving must come before the copy and the generation, because both read
		// ShopOfferConfig.GetConfig.
		ShopOfferConfig.SaveConfig(response.data);
		CopyShopItemSegmentsToGiftController();
		GenerateOfferAndCreateUI();
	}

	private void GenerateOfferAndCreateUI() {
		shopPersonalizedOfferGenerator = new ShopPersonalizedOfferGenerator();
		ShopItemSegmentConfig[] segmentsConfig = shopPersonalizedOfferGenerator.UpdateShopConfigWithRandomCards(ShopOfferConfig.GetConfig(), ProfileController.Instance.playerProfile);

		// The coroutine waits for the graphics and the profile, so the download may finish before
		// either one is ready.
		StartCoroutine(CreateUI(segmentsConfig, this));
	}

	private void DownloadShopConfigAndUpdateSegnents() {
		HttpHelper.Instance.Request(Method.get, "shop/items", OnShopConfigDownloadSuccessful, OnShopConfigDownloadFailed);
	}

	public void DisplayPopUp(ShopItemConfig itemConfig) {
		AudioMgr.instance.PlayButtonSting();
		// Type and id are remembered so that UpdatePurchasedItemPopup can pick the animation after
		// the server replies.
		lastOpenedPopupType = ShopPopupType.GetItemPopupType(itemConfig.type, itemConfig.id);
		lastOpenedItemID = itemConfig.id;
		if (lastOpenedPopupType == PopupType.chest) {
			// A popup missing at this point is created here; a freshly made one starts active and
			// skips the activation branch.
			if (chestPopup == null) {
				chestPopup = Instantiate(chestPopupPrefab, mainCanvasObject).GetComponent<ShopChestPopup>();
				chestPopup.Initialize(itemsPanel.GetComponent<ShopContentScroller>());
			} else if (!chestPopup.gameObject.activeSelf) {
				chestPopup.gameObject.SetActive(true);
			}

			chestPopup.Display(itemConfig);
		} else if (lastOpenedPopupType == PopupType.chestRandomCards) {
			if (chestRandomCardsPopup == null) {
				chestRandomCardsPopup = Instantiate(chestRandomCardsPopupPrefab, mainCanvasObject).GetComponent<ShopRandomCardsPopup>();
			} else if (!chestRandomCardsPopup.gameObject.activeSelf) {
				chestRandomCardsPopup.gameObject.SetActive(true);
			}
			chestRandomCardsPopup.Display(itemConfig);
		} else if (lastOpenedPopupType == PopupType.simple) {
			if (simplePopup == null) {
				simplePopup = Instantiate(simplePopupPrefab, mainCanvasObject).GetComponent<ShopPopup>();
			} else if (!simplePopup.gameObject.activeSelf) {
				simplePopup.gameObject.SetActive(true);
			}
			simplePopup.Display(itemConfig);
		}
	}

	private void OnShopConfigDownloadFailed(string fail) {
		Debug.LogError("Fail\n" + fail);
	}

	private void GetAllTextures() {
		textures = Resources.LoadAll("Materials/Shop", typeof(Sprite));
	}

	public IEnumerator CreateUI(ShopItemSegmentConfig[] config, ShopUI shopUI) {
		// Polls once per frame until both the UI sprites and the player profile have loaded.
		while (WelcomeGraphicsConfig.ui == null || ProfileController.Instance.playerProfile == null) {
			yield return new WaitForEndOfFrame();
		}

		iapItems = new List<ShopItem>();

		// The ads segment fills itself in its own coroutine, alongside the item segments.
		if (FeatureStatusConfig.featuresStatusConfig.displayAdsSegment) {
			StartCoroutine(shopAdsSegment.Create(this));
		}

		UpdateSegmentsConfigs(ProfileController.Instance.playerProfile.shop, config);
		foreach (ShopItemSegmentConfig item in segmentConfigs) {
			// Segments marked unavailable by UpdateSegmentsConfigs get no object at all.
			if (item.available) {
				ShopItemSegment segment = Instantiate(segmentPrefab, itemsPanel).GetComponent<ShopItemSegment>();
				segment.Create(item, itemSmallPrefab, itemBigPrefab, shopUI, eventPasstargets);
				activeSegments.Add(segment);
			}
		}
		shopContentScroller = itemsPanel.GetComponent<ShopContentScroller>();
		// Initialized last, after every segment is a child of itemsPanel.
		shopContentScroller.Init();
	}

	/// <summary>
	/// Marks the items and segments in the given array in place and then stores the array as
	/// segmentConfigs. An item with limit &gt; 0 whose purchase count equals the limit becomes
	/// unavailable; for example, limit 3 with 3 bought. A segment is hidden if any of its items has
	/// a startTime still in the future, or if the counter reaches 0; for example, 2 items both at
	/// their limit give 2 → 1 → 0. A segment with no items starts at 0 and is hidden.
	/// </summary>
	public void UpdateSegmentsConfigs(ShopProfileData shopProfileData, ShopItemSegmentConfig[] segmentConfigs) {
		UpdateOrdersHistory();

		for (int i = 0; i < segmentConfigs.Length; i++) {
			int unavailableItems = segmentConfigs[i].items.Length;
			for (int j = 0; j < segmentConfigs[i].items.Length; j++) {
				if (segmentConfigs[i].items[j].limit > 0 && ordersHistory.ContainsKey(segmentConfigs[i].items[j].id) &&
				 ordersHistory[segmentConfigs[i].items[j].id] == segmentConfigs[i].items[j].limit) {
					segmentConfigs[i].items[j].available = false;
					unavailableItems--;
				}
				if (segmentConfigs[i].items[j].startTime > TimeHelper.GetCurrentUtcTimeStamp()) {
					segmentConfigs[i].available = false;
				}
			}
			if (unavailableItems == 0) {
				segmentConfigs[i].available = false;
			}
		}
		this.segmentConfigs = segmentConfigs;
	}

	public void UpdatePurchasedItemPopup(string msg) {
		ReceivedItemsResponse receivedItems = null;
		// Unparseable text is logged and ignored, with no animation.
		try {
			receivedItems = JsonConvert.DeserializeObject<ReceivedItemsResponse>(msg);
		} catch (System.Exception error) {
			Debug.LogError(msg);
			Debug.LogError(error);
			return;
		}

		if (receivedItems != null) {
			if (lastOpenedPopupType == PopupType.wrongType) {
				// The type is guessed from the first gift, which needs at least one gift in the
				// response.
				lastOpenedPopupType = ShopPopupType.GetItemPopupType(receivedItems.data.gifts[0].type);
			}
			if (lastOpenedPopupType != PopupType.none) {
				PlayAdequateAnimation(receivedItems, lastOpenedPopupType, lastOpenedItemID);
			}
		}
	}

	/// <summary>
	/// Does nothing visible when the response carries an error, which is only logged. Chest rewards
	/// pass the opened item id to the reward UI, and random-card chests pass an empty id. Gifts are
	/// copied into a new list before they are handed over.
	/// </summary>
	public void PlayAdequateAnimation(ReceivedItemsResponse receivedItems, PopupType lastOpenedPopupType, string lastOpenedItemID) {
		List<Gift> gifts = new List<Gift>();
		if (receivedItems.error == null) {
			switch (lastOpenedPopupType) {
				case PopupType.booster:
					WelcomeUIReferences.Instance.boosterPurchasePopupUI.PlayBoosterPurchasedAnim();
					break;
				case PopupType.simple:
					simplePopup.PlayPurchasedAnimation();
					break;
				case PopupType.chest:
					foreach (Gift item in receivedItems.data.gifts) {
						gifts.Add(item);
					}
					WelcomeUIReferences.Instance.rewardUI.SetGiftsToShow(gifts);
					WelcomeUIReferences.Instance.rewardUI.DisplayContent(PopupType.chest.ToString(), lootMagazine: false, itemID: lastOpenedItemID);
					break;
				case PopupType.chestRandomCards:
					foreach (Gift item in receivedItems.data.gifts) {
						gifts.Add(item);
					}
					WelcomeUIReferences.Instance.rewardUI.SetGiftsToShow(gifts);
					WelcomeUIReferences.Instance.rewardUI.DisplayContent(PopupType.chestRandomCards.ToString(), lootMagazine: false, itemID: string.Empty);
					break;
				default:
					Debug.LogError("Popup type not supported");
					break;
			}
		} else {
			Debug.LogError("Error! " + receivedItems.error.code + ": " + receivedItems.error.message);
		}
	}

	public void PlaySimplePopupAnimation() {
		simplePopup.PlayPurchasedAnimation();
	}

	public void InitiateUpdateUI() {
		// Refreshing is skipped until CreateUI has built the segments.
		if (activeSegments.Count > 0) {
			HttpHelper.Instance.Request(Method.get, "shop/items", UpdateUI, OnShopConfigDownloadFailed, false);
		}
	}

	/// <summary>
	/// Runs the same save, copy and personalize steps as the first download, but only updates or
	/// removes existing segments. A config whose name has no matching segment creates nothing here.
	/// </summary>
	public void UpdateUI(string response) {
		ShopConfigResponse deserializedResponse = JsonConvert.DeserializeObject<ShopConfigResponse>(response);
		ShopOfferConfig.SaveConfig(deserializedResponse.data);

		shopPersonalizedOfferGenerator = new ShopPersonalizedOfferGenerator();

		CopyShopItemSegmentsToGiftController();

		ShopItemSegmentConfig[] segmentsConfig = shopPersonalizedOfferGenerator.UpdateShopConfigWithRandomCards(ShopOfferConfig.GetConfig(), ProfileController.Instance.playerProfile);

		UpdateSegmentsConfigs(ProfileController.Instance.playerProfile.shop, segmentsConfig);

		Dictionary<string, ShopItemSegmentConfig> segmentConfigsDictionary = new Dictionary<string, ShopItemSegmentConfig>();
		foreach (ShopItemSegmentConfig item in segmentConfigs) {
			// Segment names act as keys, so a duplicate name makes Add throw.
			segmentConfigsDictionary.Add(item.name, item);
		}

		if (!allCardsCollected && DoesPlayerHaveAllCards() && !alwaysShowCards) {
			allCardsCollected = true;
			for (int i = activeSegments.Count - 1; i > -1; i--) {
				if (activeSegments[i].id.Contains("CARDS")) {
					segmentConfigsDictionary.Remove("CARDS");
					break;
				}
			}
		}

		// Walks backwards so that RemoveAt does not shift segments that have not been visited yet.
		for (int i = activeSegments.Count - 1; i > -1; i--) {
			if (segmentConfigsDictionary.ContainsKey(activeSegments[i].id)) {
				// Configs marked unavailable are still passed on, and UpdateSegment decides what
				// to show.
				activeSegments[i].UpdateSegment(segmentConfigsDictionary[activeSegments[i].id], this);
			} else {
				activeSegments[i].Disable();
				activeSegments.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// True when the player has an attachment for every world and the last attached world requires
	/// no cards.
	/// </summary>
	private bool DoesPlayerHaveAllCards() {
		ProfileDataResult playerProfile = ProfileController.Instance.playerProfile;
		int numberOfAttachedWorlds = playerProfile.attachments.worlds.Length;
		return numberOfAttachedWorlds == playerProfile.world.Length &&
						playerProfile.world[numberOfAttachedWorlds - 1].requiredCards.Length == 0;
	}

	public int GetUsesLeft(ShopItemConfig item) {
		if (ordersHistory.ContainsKey(item.id)) {
			// For example, limit 5 with 2 bought leaves 3; an item never bought returns its full
			// limit.
			return item.limit - ordersHistory[item.id];
		}
		return item.limit;
	}

	public void UpdateIAPItems() {
		for (int i = 0; i < iapItems.Count; i++) {
			iapItems[i].RefreshWithCurrentConfig();
		}
	}

	public void AddIapItem(ShopItem item) {
		// The same item is never registered twice, so UpdateIAPItems refreshes each item once.
		if (!iapItems.Contains(item)) {
			iapItems.Add(item);
		}
	}

	public void SetLastPurchasedPopupTypeBooster() {
		// Lets purchases started outside DisplayPopUp play the booster animation when the response
		// arrives.
		lastOpenedPopupType = PopupType.booster;
	}

	private void CopyShopItemSegmentsToGiftController() {
		ShopItemSegmentConfig[] configToShare = ShopOfferConfig.GetConfig();
		// Builds new segment objects and item arrays for GiftController, copied from the saved
		// config before the random-card step in both callers.
		GiftController.Instance.shopSegmentsConfig = new ShopItemSegmentConfig[configToShare.Length];

		for (int i = 0; i < GiftController.Instance.shopSegmentsConfig.Length; i++) {
			GiftController.Instance.shopSegmentsConfig[i] = new ShopItemSegmentConfig();
			GiftController.Instance.shopSegmentsConfig[i].name = configToShare[i].name;
			GiftController.Instance.shopSegmentsConfig[i].items = new ShopItemConfig[configToShare[i].items.Length];
			System.Array.Copy(configToShare[i].items, GiftController.Instance.shopSegmentsConfig[i].items, configToShare[i].items.Length);
			GiftController.Instance.shopSegmentsConfig[i].available = configToShare[i].available;
		}
	}

	public void OnShopFocus() {
		AnalyticsEvent.FocusedOnShop();
	}
}

/// <summary>
/// Serialized so that Unity stores its values in the inspector through the UIConfig field.
/// </summary>
[System.Serializable]
public class ShopUIConfig {
	public int segmentLabelDefaultHeight;
	public int segmentLabelTimeLimitedHeight;
	public int itemHeight;
	public int shopScreenWidth;

	public string discountSpriteID;
	public string priceLabelSpriteID;
	public string ribbonSpriteID;
}
