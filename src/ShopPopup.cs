/*
 * Shows a shop item in a popup using one of three layouts: non-card, a single new card, or a stack
 * of duplicates. Display picks the layout and loads the card's status and sprites into fields that
 * the layout methods and purchase animations read. It also wires the buy button to ShopController
 * and, through runPurchaseAnimation, picks the animation that PlayPurchasedAnimation runs, so
 * Display must come first. The component stays disabled, keeping Update idle, until FadeOut
 * enables it; the fade then closes the popup. ShopController.Instance.isCardPopupOpen is true
 * while a card is shown, and ClosePopup clears it.
 */
using ScriptableObjectsArchitecture;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopPopup : MonoBehaviour
{
	private delegate void RunPurchaseAnimation();

	public Button button;

	public TextMeshProUGUI itemName;

	public TextMeshProUGUI claimRewardText;

	/// <summary>
	/// Seconds for the alpha to fall from 1 to 0 in UpdateFadeout.
	/// </summary>
	public float fadeoutDuration = 1f;

	protected ShopPriceButton priceButton;

	public GameObject animatedObjectPrefab;

	public GameObject multipleCardsBG;

	[SerializeField]
	private GameObject nonCardObject;

	[SerializeField]
	private NonCardRewardPanelController nonCardReward;

	[SerializeField]
	private GameObject singleCardObject;

	[SerializeField]
	private GameObject multipleCardObject;

	[SerializeField]
	private Image nonCardImage;

	[SerializeField]
	private Image singleCardImage;

	[SerializeField]
	private Image singleFrameImage;

	[SerializeField]
	private Image singleLevelBgImage;

	[SerializeField]
	private Image[] multipleCardsImages;

	[SerializeField]
	private Image[] multipleFramesImages;

	[SerializeField]
	private Image[] multipleLevelBgImages;

	[SerializeField]
	private GameObject progressBarArrow;

	[SerializeField]
	private Image progressBarFill;

	[SerializeField]
	private ProgressBarUI amountProgressBar;

	[SerializeField]
	private TextMeshProUGUI singleCardAmount;

	[SerializeField]
	private TextMeshProUGUI multipleCardsAmount;

	[SerializeField]
	private TextMeshProUGUI singleCardLevel;

	[SerializeField]
	private TextMeshProUGUI multipleCardsLevel;

	[SerializeField]
	private TextMeshProUGUI amountProgressText;

	[SerializeField]
	private Button OKButton;

	[SerializeField]
	private Button AdButton;

	[SerializeField]
	private StringReference progressBarFillGfxName;

	[SerializeField]
	private StringReference progressBarFullFillGfxName;

	[SerializeField]
	[Header("Static Text")]
	private TextMeshProUGUI newCardText;

	[SerializeField]
	private TextMeshProUGUI TitleText;

	[SerializeField]
	private TextMeshProUGUI wchatAdButtonText;

	[SerializeField]
	private TextMeshProUGUI okButtonText;

	protected CanvasGroup cg;

	protected float currentPanelAlpha;

	private Sprite itemSprite;

	private Sprite itemAdditionalSprite;

	private CardStatus currentCardStatus;

	private CardDisplayInfo currnetCardDisplayInfo;

	/// <summary>
	/// Running count of accumulated copies, seeded in Display and raised by each duplicate purchase
	/// animation.
	/// </summary>
	private int acummulatedCards;

	private string lastItemID = string.Empty;

	private ShopItemConfig currentItemConfig;

	private Vector3 animationPosition = new Vector3(0f, 0f);

	/// <summary>
	/// Set by the layout method to the matching purchase animation; it is null until Display has
	/// run.
	/// </summary>
	private RunPurchaseAnimation runPurchaseAnimation;

	/// <summary>
	/// Quantity of the duplicate item shown; it is added to acummulatedCards after each purchase
	/// and handed to AdsController.
	/// </summary>
	private int lastItemsAmount;

	/// <summary>
	/// Disabling here keeps the fade in Update idle until FadeOut; only the static texts that are
	/// assigned get localized.
	/// </summary>
	private void Awake()
	{
		priceButton = GetComponentInChildren<ShopPriceButton>();
		base.enabled = false;
		if (TitleText != null)
		{
			Localization.SetLocalizedString(TitleText, "Shop/purchase", "Purchase");
		}
		if (newCardText != null)
		{
			Localization.SetLocalizedString(newCardText, "Rewards/new", "NEW!");
		}
		if (wchatAdButtonText != null)
		{
			Localization.SetLocalizedString(wchatAdButtonText, "Rewards/watch_ad_short", "Watch AD");
		}
		if (claimRewardText != null)
		{
			Localization.SetLocalizedString(claimRewardText, "Default/reward_get_1", "YOUR REWARD HAS FINALLY ARRIVED, GO AND GET IT!");
		}
		if (okButtonText != null)
		{
			Localization.SetLocalizedString(okButtonText, "Default/OK", "OK");
		}
	}

	private void Update()
	{
		UpdateFadeout();
	}

	public void Display(ShopItemConfig itemConfig)
	{
		if (!cg)
		{
			cg = GetComponent<CanvasGroup>();
		}
		currentItemConfig = itemConfig;
		// A '#' in the title marks a numbered card, and the number shown is 1-based, so
		// settings.index 4 appears as #5. Booster types get the localized booster word appended.
		if (itemConfig.title.Contains("#"))
		{
			Localization.SetLocalizedString(itemName, itemConfig.titleKey, "Card", (string s) => $"{s} #{Localization.GetLocalizedNumber(itemConfig.settings.index + 1)}");
		}
		else if (itemConfig.type.Contains("booster"))
		{
			Localization.SetLocalizedString(itemName, itemConfig.titleKey, itemConfig.title, "Shared/booster", string.Empty, (string s, string s1) => s + " " + s1);
		}
		else
		{
			Localization.SetLocalizedString(itemName, itemConfig.titleKey, itemConfig.title);
		}
		button.gameObject.SetActive(true);
		button.interactable = true;
		// The OK button starts hidden, and its handler is reset to ClosePopup, replacing any
		// action set through SetOnOKButonClickAction earlier.
		OKButton.gameObject.SetActive(false);
		OKButton.RemoveAllOnClickListeners();
		OKButton.onClick.AddListener(delegate
		{
			ClosePopup();
		});
		itemSprite = WelcomeGraphicsConfig.shop.GetSprite(itemConfig.imageID);
		itemAdditionalSprite = null;
		if (itemConfig.type == ShopConfigItemType.cards.ToString())
		{
			// While this flag is set, ShopPersonalizedOfferGenerator does not regenerate the
			// offer.
			ShopController.Instance.isCardPopupOpen = true;
			// imageID is split on '-': the last character of the first part, minus 1, gives the
			// world index, and the second part gives the card index. A first part ending in 3 with
			// a second part of 7 selects world[2].cards[7].
			string[] imageIdParts = itemConfig.imageID.Split('-');
			string worldPart = imageIdParts[0];
			currentCardStatus = ProfileConfig.userProfile.world[int.Parse(worldPart[worldPart.Length - 1].ToString()) - 1].cards[int.Parse(itemConfig.imageID.Split('-')[1])];
			currnetCardDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(currentCardStatus);
			acummulatedCards = currnetCardDisplayInfo.acummulatedCards;
			// Levels below 1 use the level-1 frame; new cards get the single layout, owned ones
			// the duplicate layout.
			itemAdditionalSprite = WelcomeGraphicsConfig.ui.GetSprite("frame_lvl" + Mathf.Max(1, currentCardStatus.level));
			if (itemConfig.isNew)
			{
				DisplaySingleCard(itemConfig);
			}
			else
			{
				DisplayMultipleCard(itemConfig);
			}
		}
		else
		{
			DisplayNonCard(itemConfig);
		}
		currentPanelAlpha = 1f;
		cg.alpha = currentPanelAlpha;
		// Keeps the fade idle while the popup is visible.
		base.enabled = false;
		priceButton.UpdateButton(itemConfig.price.ToString(), itemConfig.currency, -1f);
		button.RemoveAllOnClickListeners();
		// The button disables itself first so repeated taps cannot start a second purchase;
		// PlayMultipleCardsPurchasedAnimation re-enables it.
		button.onClick.AddListener(delegate
		{
			button.interactable = false;
		});
		button.onClick.AddListener(delegate
		{
			// Affordability is checked against currentItemConfig, whose price the duplicate
			// animation updates; on failure the popup closes and the panel for the item's currency
			// opens.
			bool canBeBought = ShopController.CanItemBeBought(currentItemConfig);
			if (canBeBought)
			{
				ShopController.PurchaseItem(itemConfig);
			}
			else
			{
				ClosePopup();
				WelcomeUIReferences.Instance.notEnoughDiamondsPanel.Open(itemConfig.currency);
			}
		});
		// Registers ClosePopup as this popup's close callback with PopupManager.
		PopupManager.AddOpenPopup(base.gameObject, ClosePopup);
	}

	private void DisplayNonCard(ShopItemConfig itemConfig)
	{
		HideSingleCard();
		HideMultuipleCards();
		nonCardObject.SetActive(true);
		nonCardImage.sprite = itemSprite;
		animationPosition = nonCardImage.rectTransform.position;
		nonCardReward.SetRewardPanel(itemConfig);
		runPurchaseAnimation = PlayItemPurchasedAnimation;
		AdButton.gameObject.SetActive(false);
	}

	private void HideNonCard()
	{
		nonCardObject.SetActive(false);
	}

	private void DisplaySingleCard(ShopItemConfig itemConfig)
	{
		HideNonCard();
		HideMultuipleCards();
		singleCardObject.SetActive(true);
		singleCardImage.sprite = itemSprite;
		UpdateFrame(singleFrameImage, singleLevelBgImage, itemConfig);
		singleCardAmount.text = $"x{Localization.GetLocalizedNumber(itemConfig.quantity)}";
		Localization.SetLocalizedString(singleCardLevel, "Shared/level", "Level", (string s) => $"{s} {Localization.GetLocalizedNumber(Mathf.Max(1, currentCardStatus.level))}");
		animationPosition = singleCardImage.rectTransform.position;
		runPurchaseAnimation = PlayItemPurchasedAnimation;
		AdButton.gameObject.SetActive(false);
	}

	private void HideSingleCard()
	{
		singleCardObject.SetActive(false);
	}

	private void DisplayMultipleCard(ShopItemConfig itemConfig)
	{
		HideNonCard();
		HideSingleCard();
		multipleCardObject.SetActive(true);
		for (int i = 0; i < multipleCardsImages.Length; i++)
		{
			multipleCardsImages[i].sprite = itemSprite;
			UpdateFrame(multipleFramesImages[i], multipleLevelBgImages[i], itemConfig);
		}
		lastItemID = itemConfig.id;
		lastItemsAmount = itemConfig.quantity;
		// The item's id and quantity are handed to AdsController for the free-card ad.
		AdsController.Instance.SetFreeCardParams(lastItemID, lastItemsAmount);
		multipleCardsAmount.text = $"<size=60>x</size>{Localization.GetLocalizedNumber(itemConfig.quantity)}";
		Localization.SetLocalizedString(multipleCardsLevel, "Shared/level", "Level", (string s) => $"{s} {Localization.GetLocalizedNumber(Mathf.Max(1, currentCardStatus.level))}");
		// Maxed-out cards hide the bar. Otherwise it shows accumulated/required and takes the full
		// look once accumulated reaches required. The ad button shows only if the duplicate-price
		// entry for the current count allows ads, a video ad is ready and free duplicates are
		// enabled.
		if (!currnetCardDisplayInfo.maxedOut)
		{
			amountProgressBar.gameObject.SetActive(true);
			SetProgressBarView(currnetCardDisplayInfo.acummulatedCards >= currnetCardDisplayInfo.cardsRequired);
			amountProgressText.text = $"{Localization.GetLocalizedNumber(currnetCardDisplayInfo.acummulatedCards)}/{Localization.GetLocalizedNumber(currnetCardDisplayInfo.cardsRequired)}";
			amountProgressBar.SetProgressBarInstant(currnetCardDisplayInfo.acummulatedCards, currnetCardDisplayInfo.cardsRequired);
			AdButton.gameObject.SetActive(CardsDuplicatesPricesConfig.cardDuplicatesPriceConfig[currnetCardDisplayInfo.acummulatedCards].ads && AdsController.IsVideoAdAvailable() && FeatureStatusConfig.featuresStatusConfig.allowFreeDuplicate);
		}
		else
		{
			amountProgressBar.gameObject.SetActive(false);
		}
		animationPosition = multipleCardsImages[0].rectTransform.position;
		runPurchaseAnimation = PlayMultipleCardsPurchasedAnimation;
	}

	private void HideMultuipleCards()
	{
		multipleCardObject.SetActive(false);
	}

	private void UpdateFrame(Image frameImage, Image levelBg, ShopItemConfig config)
	{
		frameImage.sprite = itemAdditionalSprite;
		levelBg.sprite = WelcomeGraphicsConfig.ui.GetSprite("level" + Mathf.Max(1, currentCardStatus.level) + "_fill");
	}

	/// <summary>
	/// Waits half a second, then raises three NotificationCenter events in this order.
	/// </summary>
	private IEnumerator CheckWorldStatus()
	{
		Debug.Log("ShopPopup");
		Debug.Log("qweasd Readytomove");
		yield return new WaitForSeconds(0.5f);
		NotificationCenter.Instance.OnReadyToMoveToWorld();
		NotificationCenter.Instance.OnShopPurchaseEnd();
		NotificationCenter.Instance.OnLoaderDisplayOn();
	}

	public void PlayPurchasedAnimation()
	{
		runPurchaseAnimation();
	}

	/// <summary>
	/// Parenting the animated copy to the popup's parent keeps it active after the popup closes.
	/// When this object is inactive the coroutine runs on CorrutineHelper, because Unity cannot
	/// start a coroutine on an inactive GameObject.
	/// </summary>
	public void PlayItemPurchasedAnimation()
	{
		Transform transform = UnityEngine.Object.Instantiate(animatedObjectPrefab, animationPosition, Quaternion.identity, base.transform.parent).transform;
		transform.GetComponent<ShopItemContainer>().SetSprites(itemSprite, itemAdditionalSprite);
		nonCardObject.SetActive(false);
		singleCardObject.SetActive(false);
		FadeOut();
		if (base.isActiveAndEnabled)
		{
			StartCoroutine(CheckWorldStatus());
		}
		else
		{
			CorrutineHelper.Instance.MyStartCorrutin(CheckWorldStatus());
		}
	}

	/// <summary>
	/// Does not fade, so the popup stays open for further buys. Example: 4 accumulated plus a
	/// quantity of 2 gives 6, shown as 6/required, and the price and ad button follow the
	/// duplicate-price entry for 6.
	/// </summary>
	public void PlayMultipleCardsPurchasedAnimation()
	{
		Transform transform = UnityEngine.Object.Instantiate(animatedObjectPrefab, multipleCardObject.transform.position, Quaternion.identity, base.transform.parent).transform;
		transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		transform.GetComponent<ShopItemContainer>().SetSprites(itemSprite, itemAdditionalSprite);
		acummulatedCards += lastItemsAmount;
		amountProgressText.text = $"{Localization.GetLocalizedNumber(acummulatedCards)}/{Localization.GetLocalizedNumber(currnetCardDisplayInfo.cardsRequired)}";
		amountProgressBar.SetProgressBarDynamic(acummulatedCards, currnetCardDisplayInfo.cardsRequired, delegate(float value)
		{
			if (value == 1f)
			{
				SetProgressBarView(isFull: true);
			}
		});
		currentItemConfig.price = CardsDuplicatesPricesConfig.cardDuplicatesPriceConfig[acummulatedCards].price;
		AdButton.gameObject.SetActive(CardsDuplicatesPricesConfig.cardDuplicatesPriceConfig[acummulatedCards].ads && AdsController.IsVideoAdAvailable() && FeatureStatusConfig.featuresStatusConfig.allowFreeDuplicate);
		priceButton.UpdateButton(currentItemConfig.price.ToString(), currentItemConfig.currency, -1f);
		// A fresh CardStatus from the stored value, with the shown level, supplies cardsRequired
		// for that level.
		CardStatus cs = new CardStatus(currentCardStatus.value);
		// Once progress reaches the card's requirement, the buy button is hidden instead of
		// re-enabled.
		cs.level = currentCardStatus.level;
		CardDisplayInfo displayInfo = CardUpgradeController.Instance.GetDisplayInfo(cs);
		if (acummulatedCards < displayInfo.cardsRequired)
		{
			button.interactable = true;
		}
		else
		{
			button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The full view shows the arrow, plays the upgrade-ready sound and swaps in the full fill
	/// sprite.
	/// </summary>
	private void SetProgressBarView(bool isFull)
	{
		progressBarArrow.SetActive(isFull);
		if (isFull)
		{
			AudioMgr.instance.PlayCardUpgradeReady();
			progressBarFill.sprite = SharedGraphics.shared.GetSprite(progressBarFullFillGfxName.Value);
		}
		else
		{
			progressBarFill.sprite = SharedGraphics.shared.GetSprite(progressBarFillGfxName.Value);
		}
	}

	public void FadeOut()
	{
		base.enabled = true;
		currentPanelAlpha = 1f;
	}

	/// <summary>
	/// Alpha drops by deltaTime / fadeoutDuration each frame; with 1 second at 60 fps it reaches 0
	/// after about 60 frames, then the component disables itself and closes the popup.
	/// </summary>
	private void UpdateFadeout()
	{
		currentPanelAlpha -= Time.deltaTime / fadeoutDuration;
		if (currentPanelAlpha <= 0f)
		{
			currentPanelAlpha = 0f;
			base.enabled = false;
			ClosePopup();
		}
		else
		{
			cg.alpha = currentPanelAlpha;
		}
	}

	/// <summary>
	/// Replaces the OK button's handlers; the next Display resets them to ClosePopup.
	/// </summary>
	public void SetOnOKButonClickAction(UnityAction call)
	{
		OKButton.RemoveAllOnClickListeners();
		OKButton.onClick.AddListener(call);
	}

	public void ActivateOKButtonAndDisablePriceButton()
	{
		button.gameObject.SetActive(false);
		OKButton.gameObject.SetActive(true);
	}

	public void SetTitle(string title)
	{
		itemName.text = title;
	}

	public void SetActiveClaimRewardText(bool value)
	{
		claimRewardText.gameObject.SetActive(value);
	}

	/// <summary>
	/// The duplicate layout is scaled and moved through multipleCardsBG, not through its card
	/// images.
	/// </summary>
	public void SetImageScale(float scaleFactor)
	{
		singleCardImage.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		multipleCardsBG.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		nonCardImage.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
	}

	public void TranslateImage(Vector3 value)
	{
		singleCardImage.transform.Translate(value);
		multipleCardsBG.transform.Translate(value);
		nonCardImage.transform.Translate(value);
	}

	/// <summary>
	/// Clearing the flag lets offer regeneration resume.
	/// </summary>
	public void ClosePopup()
	{
		base.gameObject.SetActive(value: false);
		ShopController.Instance.isCardPopupOpen = false;
	}

	/// <summary>
	/// When no ad is ready, a localized not-ready message floats over the popup instead.
	/// </summary>
	public void OnFreeCardadButton()
	{
		if (AdsController.IsVideoAdAvailable())
		{
			AdsController.Instance.ShowFreeCardVideoAd();
		}
		else
		{
			NotificationCenter.Instance.OnFloatingText(base.transform, Localization.GetLocalizedString("ad_loading_1", "AD IS NOT READY \nCHECK SOON."), 60f);
		}
	}
}
