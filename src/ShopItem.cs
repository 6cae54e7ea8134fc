/*
 * Renders one shop tile from a ShopItemConfig and wires its button to the matching purchase path:
 * an in-app purchase, the booster popup, or the shop's coin and diamond popup. Display is the
 * entry point, and it runs again on each refresh. For card items it parses imageID into a world
 * and a card index and reads that card's status from the user profile. It then fills in the level,
 * progress and stacked duplicate-card visuals. The isBlocked field is shared state: the sold-out
 * and new-offer checks or SetBlockedStatus set it, blocking hides the price, and every click
 * listener checks it again at click time.
 */
using Newtonsoft.Json;
using SimpleUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public enum PriceType { coins, diamonds }

	[SerializeField]
	private TextNIcon amount;

	[SerializeField]
	private TextNIcon price;

	[SerializeField]
	private TextMeshProUGUI ownedText;

	public GameObject content;

	public ShopItemConfig config;

	public TextMeshProUGUI labelText;

	public TextMeshProUGUI discountText;

	public TextMeshProUGUI amountText;

	public Image discountImage;

	public Image itemImage;

	public Image cardFrameImage;

	public TextMeshProUGUI purchasesLeftText;

	/// <summary>
	/// Each anchor Vector4 packs anchorMin in x,y and anchorMax in z,w, as unpacked by
	/// SetItemImageAnchors.
	/// </summary>
	[SerializeField]
	private Vector4 cardItemImageAnchors = default(Vector4);

	[SerializeField]
	private Vector4 chestItemImageAnchors = default(Vector4);

	[SerializeField]
	private Vector4 currencyItemImageAnchors = default(Vector4);

	[SerializeField]
	private PassThroughDragEvents eventPass;

	public Slider fillSlider;

	public Image upgradeAvailableIcon;

	public Image levelBG;

	public Image progressBar;

	/// <summary>
	/// Sprite names looked up in the UI atlas for the progress fill; the full variant is used once
	/// the collected cards reach the requirement.
	/// </summary>
	[SerializeField]
	private string progressBarFillGfxName = "slot_01_bg";

	[SerializeField]
	private string progressBarFullFillGfxName = "slot_upgraded";

	public Image progressBarFill;

	public GameObject level;

	public GameObject progressBarObj;

	public TextMeshProUGUI progressText;

	public TextMeshProUGUI levelText;

	public GameObject newCardInfo;

	public Image SlotImage;

	public Image newCardInfoImage;

	[SerializeField]
	[Header("Static Text")]
	private TextMeshProUGUI newCardText;

	private const string IAP = "iap";

	private const string COIN = "coins";

	private const string DIAMOND = "diamonds";

	private const string BOOSTER = "booster";

	/// <summary>
	/// Parsed from config.imageID in Display; worldID is one-based and is reduced by one to index
	/// the profile's world list.
	/// </summary>
	private int worldID;

	private int cardID;

	private CardStatus currentCardStatus;

	private CardDisplayInfo currnetCardDisplayInfo;

	private bool isCard;

	private int amountOfCards;

	/// <summary>
	/// Set only after a pack with more than one card has built its clones, so single-card packs
	/// rebuild ImageTab on every Display.
	/// </summary>
	private bool createdDuplicatedCards;

	/// <summary>
	/// Index 0 is always itemImage itself; later entries are clones stacked behind it.
	/// </summary>
	private Image[] ImageTab;

	private const int MAX_CARDS_ON_DISPLAY = 3;

	private StringBuilder builder;

	private ShopItemConfig lastConfig;

	/// <summary>
	/// Keeps its value between Display calls, so the price branch of Display reads what the
	/// previous call or SetBlockedStatus left.
	/// </summary>
	private bool isBlocked;

	/// <summary>
	/// Cached parse of the saved shopOffer JSON, loaded on first use by CheckIfItWasANewOffer.
	/// </summary>
	private ShopItemSegmentConfig[] offer;

	private void Awake()
	{
		if (newCardText != null)
		{
			Localization.SetLocalizedString(newCardText, "Rewards/new", "NEW!");
		}
	}

	public void Display(ShopItemConfig itemConfig, ShopUI shopUI)
	{
		config = itemConfig;
		// The rest of Display reads the card fields set here whenever isCard is true.
		isCard = config.type == ShopConfigItemType.cards.ToString();
		if (isCard)
		{
			amountOfCards = config.quantity;
			// The last character of the part before the dash is the world digit, and the part
			// after the dash is the card index; an imageID of w3-12 gives world 3 and card 12,
			// read from world[2].cards[12]. Only a single-digit world is read.
			string[] array = config.imageID.Split('-');
			string s = array[0];
			char c = s[s.Length - 1];
			worldID = int.Parse(c.ToString());
			cardID = int.Parse(config.imageID.Split('-')[1]);
			currentCardStatus = ProfileConfig.userProfile.world[worldID - 1].cards[cardID];
			currnetCardDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(currentCardStatus);
		}
		// Unity runs a coroutine synchronously up to its first yield, so when shop graphics are
		// already loaded the sprite and anchors are set before Display continues.
		StartCoroutine(LoadImage());
		// A title containing # gets the localized word followed by the one-based settings index,
		// such as Card #3 for index 2.
		if (itemConfig.title.Contains("#"))
		{
			Localization.SetLocalizedString(labelText, itemConfig.titleKey, "Card", delegate(string s)
			{
				return $"{s} #{Localization.GetLocalizedNumber(itemConfig.settings.index + 1)}";
			});
		}
		else if (itemConfig.type.Contains("booster"))
		{
			Localization.SetLocalizedString(labelText, itemConfig.titleKey, itemConfig.title, "Shared/booster", string.Empty, (string s, string s1) => s + " " + s1);
		}
		else
		{
			Localization.SetLocalizedString(labelText, itemConfig.titleKey, itemConfig.title);
		}
		// A non-empty discount shows its localized number before the localized sale suffix;
		// otherwise both discount visuals are hidden.
		if (!string.IsNullOrEmpty(itemConfig.discount))
		{
			Localization.SetLocalizedString(discountText, "Shop/sale", "%Off", delegate(string s)
			{
				return $"{Localization.GetLocalizedNumber(itemConfig.discount)}{s}";
			});
		}
		else
		{
			discountText.enabled = false;
			discountImage.enabled = false;
		}
		string priceString = null;
		// isBlocked still holds the value from the previous Display or SetBlockedStatus call, so a
		// tile that was blocked keeps its old price text.
		if (!isBlocked)
		{
			switch (itemConfig.currency)
			{
			case "iap":
				priceString = IAPController.GetProductPriceString(itemConfig.id);
				// Until the store reports a price, the text cycles through 0 to 3 dots over time;
				// at Time.time 6.5 the remainder 2.5 truncates to 2, giving Loading..
				if (priceString == null)
				{
					StringBuilder stringBuilder = new StringBuilder("Loading");
					stringBuilder.Append('.', (int)(Time.time % 4f));
					priceString = stringBuilder.ToString();
				}
				price.SetTextNoIcon(Localization.GetLocalizedPrice(priceString));
				break;
			case "coins":
				priceString = itemConfig.price.ToString();
				price.SetTextNIcon(Localization.GetLocalizedNumber(priceString), GetCurrencySprite("coins"));
				break;
			case "diamonds":
				priceString = itemConfig.price.ToString();
				price.SetTextNIcon(Localization.GetLocalizedNumber(priceString), GetCurrencySprite("diamonds"));
				break;
			default:
				priceString = "Currency error";
				price.SetTextNoIcon(Localization.GetLocalizedPrice(priceString));
				break;
			}
		}
		// A negative count clears the label; otherwise the label reads like x2.
		int usesLeft = shopUI.GetUsesLeft(itemConfig);
		if (usesLeft < 0)
		{
			purchasesLeftText.text = string.Empty;
		}
		else
		{
			purchasesLeftText.text = $"x{Localization.GetLocalizedNumber(usesLeft)}";
		}
		// Listeners are cleared first because Display runs again on refresh and would otherwise
		// add duplicate handlers.
		Button component = GetComponent<Button>();
		component.RemoveAllOnClickListeners();
		// Each listener checks isBlocked when clicked, not when it is added, so blocking the tile
		// after Display still stops the purchase.
		if (itemConfig.currency == "iap")
		{
			component.onClick.AddListener(delegate
			{
				if (!isBlocked)
				{
					IAPController.InitiatePurchase(itemConfig, itemImage);
				}
			});
		}
		else if (itemConfig.type.Contains("booster"))
		{
			component.onClick.AddListener(delegate
			{
				if (!isBlocked)
				{
					DisplayBoosterPopup();
				}
			});
		}
		else if (itemConfig.currency == "coins" || itemConfig.currency == "diamonds")
		{
			component.onClick.AddListener(delegate
			{
				if (!isBlocked)
				{
					shopUI.DisplayPopUp(itemConfig);
				}
			});
		}
		else
		{
			Debug.LogError("Wrong item currency! (" + itemConfig.currency + ")");
		}
		component.interactable = itemConfig.available;
		// Only coin and diamond items show the amount widget, with the icon for their currency.
		if ((bool)amount && (itemConfig.type == "diamonds" || itemConfig.type == "coins"))
		{
			amount.gameObject.SetActive(true);
			amount.SetTextNIcon(Localization.GetLocalizedNumber(itemConfig.quantity), GetCurrencySprite(itemConfig.type));
		}
		else if ((bool)amount)
		{
			amount.gameObject.SetActive(false);
		}
		// The price is shown again and the owned label hidden before the card checks, which may
		// block the tile and reverse both.
		price.gameObject.SetActive(true);
		ownedText.gameObject.SetActive(false);
		if (isCard)
		{
			level.SetActive(true);
			progressBarObj.SetActive(true);
			// Level 0 is displayed as Level 1 through Mathf.Max.
			Localization.SetLocalizedString(levelText, "Shared/level", "Level", (string s) => string.Format("{0} {1}", s, Localization.GetLocalizedNumber(Mathf.Max(1, currentCardStatus.level))));
			CardDisplayInfo displayInfo = CardUpgradeController.Instance.GetDisplayInfo(currentCardStatus);
			if (!displayInfo.maxedOut)
			{
				progressText.text = $"{Localization.GetLocalizedNumber(displayInfo.acummulatedCards)}/{Localization.GetLocalizedNumber(displayInfo.cardsRequired)}";
				// With 3 of 10 cards the slider reads 0.3 and the text reads 3/10; a maxed-out
				// card hides the bar instead.
				fillSlider.value = (float)displayInfo.acummulatedCards / (float)displayInfo.cardsRequired;
				progressBar.gameObject.SetActive(true);
				SetProgressBarView(currnetCardDisplayInfo.acummulatedCards >= currnetCardDisplayInfo.cardsRequired);
			}
			else
			{
				progressBar.gameObject.SetActive(false);
			}
			// The xN count appears only for cards above level 0.
			if (displayInfo.level > 0)
			{
				amountText.gameObject.SetActive(true);
				builder = new StringBuilder();
				amountText.text = builder.Append("x").Append(Localization.GetLocalizedNumber(amountOfCards)).ToString();
			}
			// Order matters: the duplicates copy the sprite already set by LoadImage, and the
			// offer checks decide isBlocked before the new-card badge below is set.
			InstantainMultipleCardPack();
			CheckIfYouCanBuyOffer(itemConfig, displayInfo);
			// When the tile is blocked, newCardInfo keeps whatever the offer checks or an earlier
			// call left.
			if (!isBlocked)
			{
				if (!currentCardStatus.owned)
				{
					newCardInfo.SetActive(true);
				}
				else
				{
					newCardInfo.SetActive(false);
				}
			}
		}
		else if (itemConfig.type.Contains("booster"))
		{
			amountText.gameObject.SetActive(true);
			builder = new StringBuilder();
			amountText.text = builder.Append("x").Append(Localization.GetLocalizedNumber(itemConfig.quantity)).ToString();
		}
		// Stored so RefreshWithCurrentConfig and the booster popup callback can reuse it.
		lastConfig = itemConfig;
	}

	/// <summary>
	/// Maps the booster type string to a BoosterType and opens the shared booster popup with that
	/// booster's texts, price and icons. Buying is handled inside the popup's callback. An unknown
	/// type logs an error and opens nothing.
	/// </summary>
	private void DisplayBoosterPopup()
	{
		BoosterType boosterType = BoosterType.tip;
		switch (config.type)
		{
		case "booster_tip":
			boosterType = BoosterType.tip;
			break;
		case "booster_shuffle":
			boosterType = BoosterType.shuffle;
			break;
		case "booster_freeze":
			boosterType = BoosterType.freeze;
			break;
		default:
			Debug.LogError(config.type + " is not proper booster type");
			return;
		}
		string labelKey = BoostersConfig.boostersConfig[boosterType].labelKey;
		string descriptionKey = BoostersConfig.boostersConfig[boosterType].descriptionKey;
		int boosterPrice = lastConfig.price;
		Sprite boosterIconSprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[boosterType].infoIcon);
		Sprite boosterEffectSprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[boosterType].infoEffectIcon);
		WelcomeUIReferences.Instance.shopUI.SetLastPurchasedPopupTypeBooster();
		WelcomeUIReferences.Instance.boosterPurchasePopupUI.SetPopup(labelKey, descriptionKey, boosterPrice.ToString(), boosterIconSprite, boosterEffectSprite, delegate
		{
			// Affordability is checked when the buy button is pressed. On success the buy button
			// is disabled; otherwise the popup closes and the not-enough panel opens for the
			// item's currency.
			if (ShopController.CanItemBeBought(lastConfig))
			{
				ShopController.PurchaseItem(config);
				WelcomeUIReferences.Instance.boosterPurchasePopupUI.SetBuyButtonActive(false);
			}
			else
			{
				WelcomeUIReferences.Instance.boosterPurchasePopupUI.gameObject.SetActive(false);
				WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open(lastConfig.currency);
			}
		});
	}

	/// <summary>
	/// Uses an exact string comparison; any type other than diamonds or coins returns null, and
	/// callers pass that on as the icon.
	/// </summary>
	private Sprite GetCurrencySprite(string type)
	{
		if (string.Compare(type, "diamonds") == 0)
		{
			return SharedGraphics.shared.GetSprite("Diamond_BIG");
		}
		if (string.Compare(type, "coins") == 0)
		{
			return SharedGraphics.shared.GetSprite("Coin_BIG");
		}
		return null;
	}

	/// <summary>
	/// Does nothing until Display has run once, and it uses the shop UI from WelcomeUIReferences
	/// rather than the one first passed to Display.
	/// </summary>
	public void RefreshWithCurrentConfig()
	{
		if (lastConfig != null)
		{
			Display(lastConfig, WelcomeUIReferences.Instance.shopUI);
		}
	}

	/// <summary>
	/// If shop graphics are not loaded yet, waits a single frame and does not check again. Sets the
	/// item sprite and picks anchors by type. For cards with settings it also picks the frame and
	/// level background by level, so level 0 uses frame_lvl1 and level1_fill. Any exception is
	/// logged and swallowed.
	/// </summary>
	private IEnumerator LoadImage()
	{
		if (WelcomeGraphicsConfig.shop == null)
		{
			yield return null;
		}
		try
		{
			Sprite sprite = WelcomeGraphicsConfig.shop.GetSprite(config.imageID);
			itemImage.sprite = sprite;
			if (string.Compare(config.type, "cards") == 0)
			{
				SetItemImageAnchors(cardItemImageAnchors);
			}
			else if (string.Compare(config.type, "coins") == 0 || string.Compare(config.type, "diamonds") == 0)
			{
				SetItemImageAnchors(currencyItemImageAnchors);
			}
			else
			{
				SetItemImageAnchors(chestItemImageAnchors);
			}
			if (string.Compare(config.type, "cards") == 0 && config.settings != null && (bool)WelcomeGraphicsConfig.ui)
			{
				sprite = WelcomeGraphicsConfig.ui.GetSprite("frame_lvl" + Mathf.Max(1, currentCardStatus.level));
				if ((bool)sprite)
				{
					cardFrameImage.sprite = sprite;
					cardFrameImage.gameObject.SetActive(true);
				}
				sprite = WelcomeGraphicsConfig.ui.GetSprite("level" + Mathf.Max(1, currentCardStatus.level) + "_fill");
				if ((bool)sprite)
				{
					levelBG.sprite = sprite;
					levelBG.gameObject.SetActive(true);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}
	}

	/// <summary>
	/// Builds at most three stacked card images: a quantity of 5 gives an array of 3, and a
	/// quantity of 1 gives an array holding only itemImage. On the first multi-card build, the
	/// original image and the count text move 15 units left.
	/// </summary>
	private void InstantainMultipleCardPack()
	{
		if (!createdDuplicatedCards)
		{
			ImageTab = new Image[(amountOfCards <= MAX_CARDS_ON_DISPLAY) ? amountOfCards : MAX_CARDS_ON_DISPLAY];
			ImageTab[0] = itemImage;
			if (amountOfCards > 1)
			{
				createdDuplicatedCards = true;
				itemImage.GetComponent<RectTransform>().Translate(new Vector3(-15f, 0f, 0f));
				amountText.gameObject.GetComponent<RectTransform>().Translate(new Vector3(-15f, 0f, 0f));
			}
			for (int i = 1; i < ImageTab.Length; i++)
			{
				CreateImageAtIndex(i);
			}
		}
		else
		{
			// On later calls the array keeps its first size. If the sprite has changed, the clones
			// are recreated. Each slot is then shown only when its index is below the current card
			// count, and every slot takes the current sprite.
			if (ImageTab[0].sprite != itemImage.sprite)
			{
				ImageTab[0] = itemImage;
				for (int j = 1; j < ImageTab.Length; j++)
				{
					UnityEngine.Object.Destroy(ImageTab[j]);
					CreateImageAtIndex(j);
				}
			}
			for (int k = 0; k < ImageTab.Length; k++)
			{
				ImageTab[k].gameObject.SetActive(k < amountOfCards);
				ImageTab[k].sprite = itemImage.sprite;
			}
		}
	}

	/// <summary>
	/// Each clone becomes the first sibling so it draws behind the original, and it moves 15 units
	/// right per index.
	/// </summary>
	private void CreateImageAtIndex(int i)
	{
		ImageTab[i] = UnityEngine.Object.Instantiate(itemImage, content.transform);
		ImageTab[i].gameObject.transform.SetAsFirstSibling();
		ImageTab[i].GetComponent<RectTransform>().Translate(new Vector3(15 * i, 0f, 0f));
	}

	/// <summary>
	/// Zero offsets make the image fill exactly the anchor rectangle.
	/// </summary>
	private void SetItemImageAnchors(Vector4 anchors)
	{
		itemImage.rectTransform.anchorMin = new Vector2(anchors.x, anchors.y);
		itemImage.rectTransform.anchorMax = new Vector2(anchors.z, anchors.w);
		itemImage.rectTransform.offsetMax = new Vector2(0f, 0f);
		itemImage.rectTransform.offsetMin = new Vector2(0f, 0f);
	}

	/// <summary>
	/// The sold-out result sets isBlocked first; only an unblocked tile goes on to the new-offer
	/// check, which otherwise clears the block again.
	/// </summary>
	private void CheckIfYouCanBuyOffer(ShopItemConfig itemConfig, CardDisplayInfo displayInfo)
	{
		CheckIfSoldOut(itemConfig, displayInfo);
		if (!isBlocked)
		{
			CheckIfNewCardWasBought(itemConfig, displayInfo);
		}
	}

	private void CheckIfSoldOut(ShopItemConfig itemConfig, CardDisplayInfo displayInfo)
	{
		// A card whose collected count has reached the collection cap is shown as sold out.
		if (displayInfo.acummulatedCards >= displayInfo.maxCardsToCollect)
		{
			BlockedSetUp("Shop/sold_out", "SOLD OUT", localize: true);
		}
		else
		{
			BlockedSetUp(string.Empty, string.Empty, localize: false);
		}
	}

	private void CheckIfNewCardWasBought(ShopItemConfig itemConfig, CardDisplayInfo displayInfo)
	{
		// Blocks the tile with the purchased text when some cards are already collected and the
		// saved offer marks this item as new; in that case it also turns on the new-card badge.
		if (displayInfo.acummulatedCards != 0 && CheckIfItWasANewOffer(itemConfig))
		{
			BlockedSetUp("Shop/purchased", "SOLD OUT", localize: true);
			newCardInfo.SetActive(true);
		}
		else
		{
			BlockedSetUp(string.Empty, string.Empty, localize: false);
		}
	}

	/// <summary>
	/// A non-empty message blocks the tile, shows ownedText and hides the price. An empty message
	/// unblocks the tile and hides ownedText but leaves the price as it is. Without localize, the
	/// message is shown as given and the key is ignored.
	/// </summary>
	private void BlockedSetUp(string msgKey, string message, bool localize = false)
	{
		if (message != string.Empty)
		{
			ownedText.gameObject.SetActive(true);
			if (localize)
			{
				Localization.SetLocalizedString(ownedText, msgKey, message);
			}
			else
			{
				ownedText.text = message;
			}
			isBlocked = true;
			price.gameObject.SetActive(false);
		}
		else
		{
			ownedText.gameObject.SetActive(false);
			isBlocked = false;
		}
	}

	/// <summary>
	/// isTime is passed on as the localize flag together with an empty key; disabling always
	/// unblocks the tile.
	/// </summary>
	public void SetBlockedStatus(bool enabled, bool isTime, string ownedMessage)
	{
		if (enabled)
		{
			BlockedSetUp(string.Empty, ownedMessage, isTime);
		}
		else
		{
			BlockedSetUp(string.Empty, string.Empty, isTime);
		}
	}

	/// <summary>
	/// Parses the shopOffer PlayerPrefs JSON once per tile. Returns isNew for the first item with
	/// the same id across all segments, or false when no item matches.
	/// </summary>
	private bool CheckIfItWasANewOffer(ShopItemConfig itemConfig)
	{
		if (offer == null)
		{
			string str = PlayerPrefs.GetString("shopOffer");
			offer = JsonConvert.DeserializeObject<ShopItemSegmentConfig[]>(str);
		}
		for (int i = 0; i < offer.Length; i++)
		{
			for (int j = 0; j < offer[i].items.Length; j++)
			{
				if (itemConfig.id == offer[i].items[j].id)
				{
					return offer[i].items[j].isNew;
				}
			}
		}
		return false;
	}

	private void SetProgressBarView(bool isFull)
	{
		// The upgrade-available icon and the full fill sprite appear together only when isFull is
		// true.
		upgradeAvailableIcon.gameObject.SetActive(isFull);
		if (isFull)
		{
			progressBarFill.sprite = WelcomeGraphicsConfig.ui.GetSprite(progressBarFullFillGfxName);
		}
		else
		{
			progressBarFill.sprite = WelcomeGraphicsConfig.ui.GetSprite(progressBarFillGfxName);
		}
	}

	public void SetEventPass(List<GameObject> passTargets)
	{
		// Targets must be assigned before Initialise runs.
		eventPass.Targets = passTargets;
		eventPass.Initialise();
	}

	/// <summary>
	/// Also shows the price object again, even if a block had hidden it.
	/// </summary>
	public void SetPriceString(string price)
	{
		this.price.SetTextNoIcon(Localization.GetLocalizedPrice(price));
		this.price.gameObject.SetActive(true);
	}
}
