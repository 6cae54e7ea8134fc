/*
 * Builds and maintains one titled shop section holding a grid of ShopItem tiles. Create sizes the
 * section and uses the big prefab for a single item or the small one otherwise. It then creates
 * and displays each visible item and registers in-app items with the shop UI. UpdateSegment later
 * redisplays the existing tiles by position with fresh visible configs instead of rebuilding them.
 * The component's enabled flag acts as the timer switch: AddSegmentTimer stores an end time and
 * enables Update, which counts down and asks the shop UI to refresh once the offer expires.
 */
using Newtonsoft.Json;
using SimpleUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemSegment : MonoBehaviour
{
	public string id;

	public TextMeshProUGUI labelText;

	public Transform contentPanel;

	public RectTransform labelPanel;

	public TextMeshProUGUI timerText;

	[SerializeField]
	private GameObject timer;

	[SerializeField]
	private Image headerBackground;

	/// <summary>
	/// Tiles in creation order; UpdateSegment matches them to the new configs by index.
	/// </summary>
	private List<ShopItem> displayedItemsList;

	private int endTime;

	private int timeLeft;

	/// <summary>
	/// Prevents more than one UI update request per expiry; UpdateSegment resets it.
	/// </summary>
	private bool updateRequestSend;

	/// <summary>
	/// Runs only while the component is enabled. The text is refreshed only when the whole-second
	/// count changes; with an endTime of 1000 and a current stamp of 940 it shows 60 seconds.
	/// </summary>
	private void Update()
	{
		int currentUtcTimeStamp = TimeHelper.GetCurrentUtcTimeStamp(false);
		int secondsLeft = endTime - currentUtcTimeStamp;
		if (timeLeft != secondsLeft)
		{
			timeLeft = secondsLeft;
			Localization.SetLocalizedString(timerText, "Shop/timed_offer", "TIMED OFFER", (string s) => string.Format("{0}: {1}", s, Localization.GetLocalizedTime(TimeHelper.TimeToString(secondsLeft, TimeHelper.TimeStringFormat.fullTime))));
			// An expiry that happens while the card popup is open is retried on a later frame,
			// because the negative count keeps changing every second.
			if (secondsLeft <= 0 && !ShopController.Instance.isCardPopupOpen && !updateRequestSend)
			{
				updateRequestSend = true;
				WelcomeUIReferences.Instance.shopUI.InitiateUpdateUI();
			}
		}
	}

	public void Create(ShopItemSegmentConfig config, GameObject itemSmallPrefab, GameObject itemBigPrefab, ShopUI shopUI, List<GameObject> passTargets)
	{
		// Expects at least one item; the first item's startTime decides whether the header
		// includes the timer.
		if (config.items[0].startTime > 0)
		{
			labelPanel.sizeDelta = new Vector2(labelPanel.sizeDelta.x, shopUI.UIConfig.segmentLabelTimeLimitedHeight);
			timer.SetActive(true);
			timerText.enabled = true;
		}
		else
		{
			labelPanel.sizeDelta = new Vector2(labelPanel.sizeDelta.x, shopUI.UIConfig.segmentLabelDefaultHeight);
			timer.SetActive(false);
			timerText.enabled = false;
		}
		displayedItemsList = new List<ShopItem>();
		id = config.name;
		Localization.GetLocalizedShopSegment(labelText, config.name);
		GridLayoutGroup grid = GetComponentInChildren<GridLayoutGroup>();
		RectTransform segmentRect = GetComponent<RectTransform>();
		// Height allows three items per row and counts all items, visible or not; 4 items give 2
		// rows plus the label height.
		segmentRect.sizeDelta = new Vector2(shopUI.UIConfig.shopScreenWidth, labelPanel.sizeDelta.y + Mathf.CeilToInt(config.items.Length / 3f) * shopUI.UIConfig.itemHeight);
		GameObject itemPrefab = null;
		if (config.items.Length == 1)
		{
			itemPrefab = itemBigPrefab;
			grid.cellSize = new Vector2(shopUI.UIConfig.shopScreenWidth, shopUI.UIConfig.itemHeight);
		}
		else
		{
			itemPrefab = itemSmallPrefab;
			grid.cellSize = new Vector2(grid.cellSize.x, shopUI.UIConfig.itemHeight);
		}
		ShopItemConfig[] items = config.items;
		for (int i = 0; i < items.Length; i++)
		{
			ShopItemConfig shopItemConfig = items[i];
			if (shopItemConfig.visible)
			{
				ShopItem shopItem = UnityEngine.Object.Instantiate(itemPrefab, contentPanel).GetComponent<ShopItem>();
				shopItem.Display(shopItemConfig, shopUI);
				shopItem.SetEventPass(passTargets);
				displayedItemsList.Add(shopItem);
				if (shopItemConfig.currency == "iap")
				{
					shopUI.AddIapItem(shopItem);
				}
				// Once a timer is added the component is enabled, so later timed items in this
				// loop do not replace the end time.
				if (!base.enabled && shopItemConfig.startTime > 0)
				{
					AddSegmentTimer(shopItemConfig.endTime);
				}
			}
		}
		SetHeaderBackground(config.name);
	}

	public void UpdateSegment(ShopItemSegmentConfig newConfig, ShopUI shopUI)
	{
		ShopItemSegmentConfig shopItemSegmentConfig = newConfig.ExtractVisible();
		Dictionary<string, ShopItemConfig> dictionary = new Dictionary<string, ShopItemConfig>();
		ShopItemConfig[] items = shopItemSegmentConfig.items;
		foreach (ShopItemConfig shopItemConfig in items)
		{
			// Dictionary.Add throws if two visible items share an id.
			dictionary.Add(shopItemConfig.id, shopItemConfig);
		}
		// Walking backward lets RemoveAt drop destroyed or extra tiles without skipping entries.
		// Tiles within the new count are redisplayed with the config at the same index, so with 3
		// tiles and 2 visible configs the third tile is hidden.
		for (int i = displayedItemsList.Count - 1; i >= 0; i--)
		{
			if (displayedItemsList[i] == null)
			{
				displayedItemsList.RemoveAt(i);
			}
			else if (i < shopItemSegmentConfig.items.Length)
			{
				displayedItemsList[i].Display(shopItemSegmentConfig.items[i], shopUI);
			}
			else
			{
				displayedItemsList[i].gameObject.SetActive(false);
				displayedItemsList.RemoveAt(i);
			}
		}
		int availableCount = 0;
		for (int j = 0; j < displayedItemsList.Count; j++)
		{
			if (displayedItemsList[j].config.available)
			{
				availableCount++;
			}
		}
		// A segment with no available tile is hidden.
		if (availableCount == 0)
		{
			Disable();
		}
		// The timer is switched off, then each visible timed item switches it back on, so the last
		// such item's end time is the one kept.
		base.enabled = false;
		foreach (ShopItemConfig item in newConfig.items)
		{
			if (item.visible && item.startTime > 0)
			{
				AddSegmentTimer(item.endTime);
			}
		}
		// Lets the next expiry request an update again.
		updateRequestSend = false;
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void AddSegmentTimer(int endTime)
	{
		this.endTime = endTime;
		base.enabled = true;
	}

	private void SetHeaderBackground(string segmentID)
	{
		SimpleUIMethods.SetImageSpriteSecure(headerBackground, GetHeaderBackgroundSprite(segmentID));
	}

	private Sprite GetHeaderBackgroundSprite(string segmentID)
	{
		// An unknown or null segment name falls back to the diamonds badge.
		if (segmentID != null)
		{
			switch (segmentID)
			{
			case "MEMORY COINS":
				return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_coins");
			case "MEMORY DIAMONDS":
				return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_diamonds");
			case "BOOSTERS":
				return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_cards");
			case "CHESTS":
				return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_chests");
			}
		}
		return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_diamonds");
	}
}
