using Newtonsoft.Json;
using SimpleUI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One titled group of shop tiles. It counts down when it holds a timed offer.
/// </summary>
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

	private List<ShopItem> displayedItemsList;

	private int endTime;

	private int timeLeft;

	private bool updateRequestSend;

	private void Update()
	{
		// The text is rebuilt only when the remaining whole seconds change, not on every frame.
		int currentUtcTimeStamp = TimeHelper.GetCurrentUtcTimeStamp(false);
		int num = endTime - currentUtcTimeStamp;
		if (timeLeft != num)
		{
			timeLeft = num;
			Localization.SetLocalizedString(timerText, "Shop/timed_offer", "TIMED OFFER", (string s) => string.Format("{0}: {1}", s, Localization.GetLocalizedTime(TimeHelper.TimeToString(num, TimeHelper.TimeStringFormat.fullTime))));
			// Only one refresh is requested per expiry, and none while a card popup is open.
			// UpdateSegment clears the flag.
			if (num <= 0 && !ShopController.Instance.isCardPopupOpen && !updateRequestSend)
			{
				updateRequestSend = true;
				WelcomeUIReferences.Instance.shopUI.InitiateUpdateUI();
			}
		}
	}

	public void Create(ShopItemSegmentConfig config, GameObject itemSmallPrefab, GameObject itemBigPrefab, ShopUI shopUI, List<GameObject> passTargets)
	{
		// Whether the header has a timer depends only on the first item. An empty items array
		// throws here.
		if (config.items[0].startTime > 0)
		{
			RectTransform rectTransform = labelPanel;
			Vector2 sizeDelta = labelPanel.sizeDelta;
			float x = sizeDelta.x;
			float segmentLabelTimeLimitedHeight = (float)shopUI.UIConfig.segmentLabelTimeLimitedHeight;
			rectTransform.sizeDelta = new Vector2(x, segmentLabelTimeLimitedHeight);
			timer.SetActive(true);
			timerText.enabled = true;
		}
		else
		{
			RectTransform rectTransform2 = labelPanel;
			Vector2 sizeDelta2 = labelPanel.sizeDelta;
			float x2 = sizeDelta2.x;
			float segmentLabelDefaultHeight = (float)shopUI.UIConfig.segmentLabelDefaultHeight;
			rectTransform2.sizeDelta = new Vector2(x2, segmentLabelDefaultHeight);
			timer.SetActive(false);
			timerText.enabled = false;
		}
		displayedItemsList = new List<ShopItem>();
		id = config.name;
		Localization.GetLocalizedShopSegment(labelText, config.name);
		GridLayoutGroup componentInChildren = GetComponentInChildren<GridLayoutGroup>();
		RectTransform component = GetComponent<RectTransform>();
		float x3 = shopUI.UIConfig.shopScreenWidth;
		Vector2 sizeDelta3 = labelPanel.sizeDelta;
		// The grid has three columns. For example, 4 items gives 2 rows, so the height is label
		// height plus 2 times itemHeight.
		component.sizeDelta = new Vector2(x3, sizeDelta3.y + (float)Mathf.CeilToInt((float)config.items.Length / 3f) * (float)shopUI.UIConfig.itemHeight);
		GameObject original = null;
		// A segment with a single item uses the large tile at full screen width.
		if (config.items.Length == 1)
		{
			original = itemBigPrefab;
			componentInChildren.cellSize = new Vector2(shopUI.UIConfig.shopScreenWidth, shopUI.UIConfig.itemHeight);
		}
		else
		{
			original = itemSmallPrefab;
			componentInChildren.cellSize = new Vector2(componentInChildren.cellSize.x, (float)shopUI.UIConfig.itemHeight);
		}
		ShopItemConfig[] items = config.items;
		for (int i = 0; i < items.Length; i++)
		{
			ShopItemConfig shopItemConfig = items[i];
			if (shopItemConfig.visible)
			{
				ShopItem component2 = UnityEngine.Object.Instantiate(original, contentPanel).GetComponent<ShopItem>();
				component2.Display(shopItemConfig, shopUI);
				component2.SetEventPass(passTargets);
				displayedItemsList.Add(component2);
				if (shopItemConfig.currency == "iap")
				{
					shopUI.AddIapItem(component2);
				}
				// Only the first timed item starts the timer, because that enables the component.
				// Later items do not change endTime.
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
		// Tiles are matched to the visible items by position, not by id.
		ShopItemSegmentConfig shopItemSegmentConfig = newConfig.ExtractVisible();
		Dictionary<string, ShopItemConfig> dictionary = new Dictionary<string, ShopItemConfig>();
		ShopItemConfig[] items = shopItemSegmentConfig.items;
		foreach (ShopItemConfig shopItemConfig in items)
		{
			// Duplicate item ids make Add throw.
			dictionary.Add(shopItemConfig.id, shopItemConfig);
		}
		int num;
		// The loop runs backwards so RemoveAt does not shift indexes that are still to be visited.
		for (num = displayedItemsList.Count - 1; num >= 0; num--)
		{
			if (displayedItemsList[num] == null)
			{
				displayedItemsList.RemoveAt(num);
			}
			else if (num < shopItemSegmentConfig.items.Length)
			{
				displayedItemsList[num].Display(shopItemSegmentConfig.items[num], shopUI);
			}
			else
			{
				// Extra tiles are hidden and dropped from the list but not destroyed.
				displayedItemsList[num].gameObject.SetActive(false);
				displayedItemsList.RemoveAt(num);
			}
		}
		int num2 = 0;
		for (int j = 0; j < displayedItemsList.Count; j++)
		{
			if (displayedItemsList[j].config.available)
			{
				num2++;
			}
		}
		if (num2 == 0)
		{
			Disable();
		}
		// The full config is read here, not the visible copy. The last timed item's endTime
		// replaces the current one.
		ShopItemConfig[] items2 = newConfig.items;
		base.enabled = false;
		foreach (ShopItemConfig shopItemConfig2 in items2)
		{
			if (shopItemConfig2.visible && shopItemConfig2.startTime > 0)
			{
				AddSegmentTimer(shopItemConfig2.endTime);
			}
		}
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
		// Unknown or null segment names use the diamonds header.
		return WelcomeGraphicsConfig.ui.GetSprite("horizontal_badge_9slice_diamonds");
	}
}
