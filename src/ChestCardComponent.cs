/*
 * Fills in one reward card from a Gift. Initialize turns the gift's type string into a GiftType
 * and runs a fixed sequence: amend ribbon and bonus, card level info, content, icon, frame, texts,
 * sound, and animation-event targets. Later steps read UI state set by earlier ones. For a card
 * gift the player already owns, SetCardInfo reads the profile, works out the old and new fill of
 * the duplicates bar, and starts two coroutines that animate the bar width and the
 * "owned/required" counter. FetchSprite keeps only the last path segment of a name and turns
 * lookup exceptions into null. ChangeToDisplayable swaps the animator and hides the texts for a
 * static view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChestCardComponent : MonoBehaviour
{
	[SerializeField] private Image Frame;
	[SerializeField] private Image Content;
	[SerializeField] private Image ribbonImage;
	[SerializeField] private TextMeshProUGUI ribbonText;
	[SerializeField] private Transform ribbonCoinIcon;
	[SerializeField] private Image Icon;
	[SerializeField] private TextMeshProUGUI Amount;
	[SerializeField] private RuntimeAnimatorController displayAnimator;

	[SerializeField] private TextMeshProUGUI Title;
	TextMeshProUGUILocalized TitleL;
	[SerializeField] private TextMeshProUGUI Description;
	TextMeshProUGUILocalized DescriptionL;
	[SerializeField] private TextMeshProUGUI Duplicate;
	TextMeshProUGUILocalized DuplicateL;

	[SerializeField] private GameObject bonusContainer;
	[SerializeField] private TextMeshProUGUI bonusTitle;
	TextMeshProUGUILocalized bonusTitleL;
	[SerializeField] private CounterController bonusAmount;
	[SerializeField] private Image bonusImage;

	[SerializeField] private Transform particleTarget;

	[SerializeField] private AnimationEventListener animationEventListener;

	public Animator animator;

	// Level upgrade section
	[SerializeField] private GameObject upgradeArrow;
	[SerializeField] private GameObject newCardIndicator;
	[Header("Level indicator")]
	[SerializeField] private RectTransform upgradeSlot;
	[SerializeField] private RectTransform duplicatesBar;
	[SerializeField] private RectTransform duplicatesMax;
	[SerializeField] private TextMeshProUGUI duplicatesCount;
	[SerializeField] private TextMeshProUGUI levelText;
	[SerializeField] TextMeshProUGUILocalized levelTextL;
	[SerializeField] private TextMeshProUGUI upgradeAvailable;
	[SerializeField] private TextMeshProUGUI deckName;
	[SerializeField] TextMeshProUGUILocalized deckNameL;
	[SerializeField] private RectTransform cardUpgradedPanel;
	[SerializeField] private RectTransform amendPanel;
	[SerializeField] private SimpleUI.TextNIcon amendsAmount;
	[SerializeField] private TextMeshProUGUI receivedGiftCount;
	/// <summary>
	/// SetCardInfo enlarges Content to this scale for card gifts; SetDefaultCardScale puts both
	/// Content and Frame back to defaultImageLocalScale.
	/// </summary>
	private Vector3 cardImagesLocalScale = new Vector3(1.2f, 1.2f, 1.2f);
	private Vector3 defaultImageLocalScale = Vector3.one;

	// Progress bar changes duration
	[Header("Progress bar")]
	[SerializeField] private float progressBarUpdateMaxDuration;
    [SerializeField] private AnimationCurve progressBarCurve;

    // Static text
	[Header("Static Text")]
    [SerializeField] private TextMeshProUGUI newCardText;

    /// <summary>
    /// Caches the localized-text components that sit on the same objects as the serialized text
    /// fields, and sets the two static labels once.
    /// </summary>
    void Awake()
    {
		upgradeAvailable.text = Localization.GetLocalizedString("Shared/upgrade_available", "UPGRADE AVAILABLE!");
        newCardText.text = Localization.GetLocalizedString("Rewards/new", "NEW!");

		bonusTitleL = bonusTitle.GetComponent<TextMeshProUGUILocalized>();
		DuplicateL = Duplicate.GetComponent<TextMeshProUGUILocalized>();
		TitleL = Title.GetComponent<TextMeshProUGUILocalized>();
		DescriptionL = Description.GetComponent<TextMeshProUGUILocalized>();
		deckNameL = deckName.GetComponent<TextMeshProUGUILocalized>();
		levelTextL = levelText.GetComponent<TextMeshProUGUILocalized>();
    }

	public void Initialize(Gift gift)
	{
		// With a null gift the error is logged and the card is left untouched.
		if (gift == null)
		{
			Debug.LogError("Gift == null");
			return;
		}

		GiftType giftType = Gift.ConvertGiftTypeToEnum(gift.type);
		// SetAmends must run before SetAnimations, which checks whether the ribbon is active to
		// choose where coin particles fly.
		SetAmends(gift);
		SetCardInfo(gift);
		SetContent(gift, giftType);
		SetIcon(gift, giftType);
		SetFrame(gift, giftType);
		DisplayGiftInformations(gift, giftType);
		PlayGiftAudio(giftType);
        SetAnimations(gift, giftType);

	}

	/// <summary>
	/// A non-null amendType marks an amend bonus. Other gifts show the ribbon with "+value", while
	/// card gifts hide only the ribbon's coin icon and text. The early return keeps the ribbon from
	/// being hidden by the last line, which runs only when there is no amend.
	/// </summary>
	public void SetAmends(Gift gift)
	{
		if (gift.amendType != null)
		{
			if (!gift.type.Equals("cards"))
			{
				ribbonImage.gameObject.SetActive(true);
				ribbonImage.sprite = FetchSprite("AmendsCards");
				// For example, an amendValue of 50 shows as "+50", with the number formatted by
				// Localization.
				ribbonText.text = string.Format("+{0}", Localization.GetLocalizedNumber(gift.amendValue));
			}
			else
			{
				ribbonCoinIcon.gameObject.SetActive(false);
				ribbonText.gameObject.SetActive(false);
			}

			SimpleUI.SimpleUIMethods.SetImageSpriteSecure(bonusImage, SharedGraphics.shared.GetSprite("Coin_BIG"));

			bonusTitle.text = Localization.GetLocalizedString("Shared/bonus", "BONUS");
			// The counter is started only when its component is active and enabled; otherwise the
			// bonus amount is not animated.
			if (bonusAmount.isActiveAndEnabled)
				bonusAmount.StartDeduction(1, gift.amendValue);

			if (gift.type.Equals("chat-image") || gift.type.Equals("chat-text"))
				Duplicate.text = Localization.GetLocalizedString("duplicate", "Duplicate");
			return;
		}

		ribbonImage.gameObject.SetActive(false);
	}

    /// <summary>
    /// Sets up the shared animation listener. Particle count is gift.amount capped at
    /// maxParticlesInGiftBox, and only for coin and diamond gifts. Diamonds fly to particleTarget,
    /// card gifts to the image inside amendsAmount, and every other type is flagged as coin.
    /// </summary>
    public void SetAnimations(Gift gift, GiftType type)
    {
        animationEventListener.delay = gainRewardAnimationDelay;

        if (type == GiftType.coin || type == GiftType.diamond)
        {
            animationEventListener.coinamount = Mathf.Min(gift.amount, ParticelPollingSystem.maxParticlesInGiftBox);
        }
        else
        {
            animationEventListener.coinamount = 0;
        }

        if (type == GiftType.diamond)
        {
            animationEventListener.diamondGoal = particleTarget;
            animationEventListener.isDiamond = true;
        }
        else if (type == GiftType.card)
        {
            animationEventListener.diamondGoal = amendsAmount.GetComponentInChildren<Image>().transform;
        }
        else
        { 
            // Coins fly to the ribbon's coin icon when SetAmends left the ribbon visible;
            // otherwise they go to particleTarget.
            if (ribbonImage.gameObject.activeSelf)
            {
                animationEventListener.coinGoal = ribbonCoinIcon;
            }
            else
            {
                animationEventListener.coinGoal = particleTarget; 
            }

            animationEventListener.isCoin = true;
        }
    }

    /// <summary>
    /// The animator is disabled while its controller is swapped and then enabled again, so it runs
    /// from displayAnimator.
    /// </summary>
    public void ChangeToDisplayable()
    {
        animator.enabled = false;
        animator.runtimeAnimatorController = displayAnimator;
        animator.enabled = true;

        Amount.enabled = false;
        Title.enabled = false;
        Description.enabled = false;
        Duplicate.enabled = false;

        SetDefaultCardScale();
    }

    /// <summary>
    /// Picks the card's background image by gift type. Card art is named
    /// "cards/cardsCard{world}-{value}", which FetchSprite cuts to its last segment: world "2" and
    /// value "5" become "cardsCard2-5" in the shop atlas. Unlisted types, or a failed lookup, leave
    /// Content unchanged.
    /// </summary>
    private void SetContent(Gift gift, GiftType type)
	{
		Sprite sprite = null;

		switch (type)
		{
			case GiftType.booster:
				sprite = WelcomeGraphicsConfig.ui.GetSprite("booster_bg_chest");
				break;
			case GiftType.card:
				sprite = FetchSprite("cards/cardsCard" + gift.world + "-" + gift.value);
				break;
			case GiftType.boosterPack:
				sprite = FetchSprite("boosters_cards");
				break;
			case GiftType.cardPack:
				sprite = FetchSprite("animal_cards");
				break;
			case GiftType.emotePack:
				sprite = FetchSprite("emote_cards");
				break;
			case GiftType.chatText:
			case GiftType.chatEmote:
            case GiftType.coin:
            case GiftType.diamond:
                sprite = WelcomeGraphicsConfig.ui.GetSprite("emoji-bg-base");
				break;
			default:
				break;
		}

		// A UnityEngine.Object converts to false when null, so a failed lookup skips the
		// assignment and the resize.
		if (sprite)
		{
			Content.sprite = sprite;
			Content.SetNativeSize();
		}
	}

    private void SetDefaultCardScale()
    {
        Frame.rectTransform.localScale = defaultImageLocalScale;
        Content.rectTransform.localScale = defaultImageLocalScale;
    }

    /// <summary>
    /// Only card gifts get a level frame. gift.world is 1-based, hence the -1 on the profile's
    /// world array. The level is raised to at least 1, so level 0 uses "frame_lvl1" and level 3
    /// uses "frame_lvl3". For every other type, or a missing sprite, the Frame is hidden.
    /// </summary>
    private void SetFrame(Gift gift, GiftType type)
	{
		Sprite sprite = null;

		switch (type)
		{
			case GiftType.card:
				CardStatus card = ProfileConfig.userProfile.world[int.Parse(gift.world) - 1].cards[int.Parse(gift.value)];
				sprite = WelcomeGraphicsConfig.ui.GetSprite("frame_lvl" + Mathf.Max(1, card.level));
				break;
		}

        if (sprite)
        {
            Frame.sprite = sprite;
        }
        Frame.enabled = sprite != null;
    }

    /// <summary>
    /// Names that contain "emoji" are looked up in the emoji atlas and all others in the shop
    /// atlas. For example, "emoji/smile" becomes "smile". Any exception thrown during lookup is
    /// logged and returns null, which callers treat as no sprite.
    /// </summary>
    private Sprite FetchSprite(string name)
	{
		try
		{
            if (name.Contains("emoji"))
            {
                // Split keeps the whole name when it has no '/', so plain names pass through
                // unchanged.
                name = name.Split('/')[name.Split('/').Length - 1];
                Debug.Log("Fetching emoji from atlas: " + name);
                return WelcomeGraphicsConfig.emoji.GetSprite(name);
            }

            name = name.Split('/')[name.Split('/').Length - 1];
			Debug.Log("Fetching from atlas: " + name);
			return WelcomeGraphicsConfig.shop.GetSprite(name);
		}
		catch (System.Exception e) {
			Debug.Log("Fetching failed" +e.Message);
			return null;
		}
	}

	/// <summary>
	/// Only booster, coin, diamond and chat gifts get an icon; other types hide it. Booster gifts
	/// parse gift.value as a BoosterType name with Enum.Parse, which throws on an unknown name and
	/// is not caught here.
	/// </summary>
	private void SetIcon(Gift gift, GiftType type)
	{
		Sprite sprite = null;

		switch (type)
		{
			case GiftType.booster:
                BoosterType boosterType = (BoosterType)System.Enum.Parse(typeof(BoosterType), gift.value);
                sprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[boosterType].infoIcon);
				break;
		    case GiftType.coin:
		        sprite = FetchSprite("Coins");
		        break;
            case GiftType.diamond:
                sprite = FetchSprite("Diamonds");
                break;
            case GiftType.chatEmote:
                // The "emoji/" prefix sends FetchSprite to the emoji atlas, then is stripped
                // before lookup.
                sprite = FetchSprite("emoji/"+gift.value);
                break;
            case GiftType.chatText:
                sprite = SharedGraphics.shared.GetSprite("chat_icon_all 1");
                break;
		}

		if (sprite)
		{
			Icon.sprite = sprite;
			// Only booster icons are resized to their sprite's native size; the others keep the
			// Image's layout size.
			if (type == GiftType.booster)
			{
				Icon.SetNativeSize();
			}
		}
		Icon.enabled = sprite != null;
	}

	private void DisplayGiftInformations(Gift gift, GiftType type)
	{
		switch (type)
		{
			case GiftType.booster:
			    // The size is applied as a TextMeshPro rich-text <size> tag in front of the
			    // description, after a leading line break.
			    var fontSize = 40;
                BoosterType boosterType = (BoosterType)System.Enum.Parse(typeof(BoosterType), gift.value);
			    // The "{1} {0}" order puts the booster's label before the word, so with default
			    // strings a label X reads "X BOOSTER".
			    Title.text = string.Format("{1} {0}",
				                                    Localization.GetLocalizedString("Shared/booster", "BOOSTER"),
				                                      Localization.GetLocalizedString(BoostersConfig.boostersConfig[boosterType].labelKey,
				                                                                BoostersConfig.boostersConfig[boosterType].label)
				                           );
                string descriptionText = Localization.GetLocalizedString(BoostersConfig.boostersConfig[boosterType].descriptionKey,
                                                                         BoostersConfig.boostersConfig[boosterType].description);
                // Adds a line break before the last occurrence of this English phrase. The break
                // is added only when the phrase is found past the start of the text, so localized
                // texts without it are left as they are.
                var breakLineInLvl2_4 = descriptionText.LastIndexOf("ONE IS A MATCH");

                if(breakLineInLvl2_4 > 0 && breakLineInLvl2_4 < descriptionText.Length)
                {
                    descriptionText = descriptionText.Insert(breakLineInLvl2_4, "\n");
                }

                Description.text = string.Format("<size={0}>\n{1}", 
                    fontSize,
                    descriptionText);
			    Description.gameObject.SetActive(true);

				// The count includes amend copies: an amount of 2 with amendQuantity 1 shows "x3".
				receivedGiftCount.text = string.Format("x{0}", Localization.GetLocalizedNumber(gift.amount + gift.amendQuantity));
				receivedGiftCount.enabled = true;
				break;
			case GiftType.boosterPack:
				Title.text = Localization.GetLocalizedString("booster_pack", "Booster pack");
				Description.text = string.Format("{0} new boosters!", Localization.GetLocalizedNumber(gift.amount));
				break;
			case GiftType.cardPack:
				Title.text = Localization.GetLocalizedString("cards_pack", "Cards pack");
				Description.text = string.Format("{0} new cards!", Localization.GetLocalizedNumber(gift.amount));
				break;
			case GiftType.emotePack:
				Title.text = Localization.GetLocalizedString("chat_emote_pack", "Chat emote pack");
				// The texts treat amendValue as the number of new emotes. With amount 5 and
				// amendValue 2 the text is "5 chat emotes, 2 new!", with 0 it is "5 chat emotes!",
				// and with amendValue at or above amount it is "5 new chat emotes!".
				if (gift.amendValue < gift.amount)
				{
					if (gift.amendValue != 0)
					{
						Description.text = string.Format("{0} chat emotes, {1} new!", Localization.GetLocalizedNumber(gift.amount), Localization.GetLocalizedNumber(gift.amendValue));
					}
					else
					{
						Description.text = string.Format("{0} chat emotes!", Localization.GetLocalizedNumber(gift.amount));
					}
				}
				else
				{
					Description.text = string.Format("{0} new chat emotes!", Localization.GetLocalizedNumber(gift.amount));
				}

				break;
		    case GiftType.chatText:
		        Title.text = Localization.GetLocalizedString(ChatDictionary.GetText(gift.value), string.Empty);
		        Description.text =  Localization.GetLocalizedString("Default/chat_text", "Chat text");
		        break;
		    case GiftType.chatEmote:
                // The empty key makes the upper-cased gift value the fallback text. For example,
                // "smile" gives "SMILE Emote" with default strings.
                Title.text = string.Format("{0} {1}",
                                           Localization.GetLocalizedString(string.Empty, gift.value.ToUpper()),
                                           Localization.GetLocalizedString("emote", "Emote"));
		        break;
            case GiftType.diamond:
                Title.text = Localization.GetLocalizedString("Shop/diamonds", "Diamonds");

				// Coin and diamond gifts reuse the bonus container to count up to the received
				// amount next to the matching big icon.
				SimpleUI.SimpleUIMethods.SetGameObjectActiveSecure(bonusContainer, true);
                SimpleUI.SimpleUIMethods.SetImageSpriteSecure(bonusImage, SharedGraphics.shared.GetSprite("Diamond_BIG"));
				bonusTitle.text = Localization.GetLocalizedString("amount", "AMOUNT");
				bonusAmount.StartDeduction(1, gift.amount);
                break;
		    case GiftType.coin:
				Title.text = Localization.GetLocalizedString("Shop/coins", " Coins");

				SimpleUI.SimpleUIMethods.SetGameObjectActiveSecure(bonusContainer, true);
				SimpleUI.SimpleUIMethods.SetImageSpriteSecure(bonusImage, SharedGraphics.shared.GetSprite("Coin_BIG"));
				bonusTitle.text = Localization.GetLocalizedString("amount", "AMOUNT?");
				bonusAmount.StartDeduction(1, gift.amount);
				break;
			case GiftType.card:
				// gift.value is a 0-based card index, so value "0" is titled "Card #1".
				Title.text = string.Format("{0} #{1}", Localization.GetLocalizedString("Shared/card", "Card"), Localization.GetLocalizedNumber(int.Parse(gift.value) + 1));

				// The "xN" count appears only when the profile already holds more than one copy of
				// this card.
				if (ProfileConfig.userProfile.world[int.Parse(gift.world) - 1].cards[int.Parse(gift.value)].quantity > 1) {
					receivedGiftCount.text = string.Format("x{0}", Localization.GetLocalizedNumber(gift.amount + gift.amendQuantity));
					receivedGiftCount.enabled = true;
				}

				break;
		}
	}

	private void PlayGiftAudio(GiftType type)
	{
		// Diamonds get their own sting; every other gift type plays the coins sting.
		switch (type)
		{
			case GiftType.diamond:
				AudioMgr.instance.PlayTreasureChestGetDiamondsSting();
				break;
			default:
				AudioMgr.instance.PlayTreasureChestGetCoinsSting();
				break;
		}
	}

	/// <summary>
	/// Runs only for card gifts that the profile already holds at least once. In every other case
	/// the duplicates bar's parent and the deck name are hidden.
	/// </summary>
	private void SetCardInfo(Gift gift)
	{
		if (gift.type.Equals("cards") && ProfileConfig.userProfile.world[int.Parse(gift.world) - 1].cards[int.Parse(gift.value)].quantity > 0)
		{
			int currentCardQuantity = 
                ProfileConfig.userProfile.world[int.Parse(gift.world) - 1].cards[int.Parse(gift.value)].quantity;
            int deckIndex = int.Parse(gift.world);

			CardStatus cardStatus = ProfileConfig.userProfile.world[int.Parse(gift.world) - 1].cards[int.Parse(gift.value)];
			CardDisplayInfo cardDisplayInfo = CardUpgradeController.Instance.GetDisplayInfo(cardStatus);
            WorldDataResult deckData = null;

            // The deck is matched by world id against the parsed gift.world, and the lazy "<.*?>"
            // pattern strips each rich-text tag from its localized name. If several worlds match,
            // the last one wins; if none match, deckName keeps its previous text.
            foreach (var world in ProfileController.Instance.playerProfile.attachments.worlds)
            {
                if (deckIndex == world.id)
                {
                    deckData = world;
                    deckName.text = System.Text.RegularExpressions.Regex.Replace(Localization.GetLocalizedString(deckData.nameKey, deckData.name), "<.*?>", string.Empty);
                }
            }

            bool showDuplicatesBar = true;

            // Level 1 with one accumulated copy means the card was just obtained for the first
            // time, so the NEW indicator replaces the duplicates bar.
            if (cardStatus.level == 1 && cardDisplayInfo.acummulatedCards == 1)
            {
                newCardIndicator.SetActive(true);
                showDuplicatesBar = false;
            }
            else
            {                  
                if (gift.amendType != null)
                {
                    amendPanel.gameObject.SetActive(true);

                    var text = amendPanel.GetComponent<TextMeshProUGUI>();
                    text.text = Localization.GetLocalizedString("extra_coins", "EXTRA COINS");

                    amendsAmount.SetTextNIcon("+" + gift.amendValue, SharedGraphics.shared.GetSprite("Coin_BIG"));

                    if (cardDisplayInfo.maxedOut || gift.amount == 0)
                    {
                        if (cardDisplayInfo.maxedOut)
                        {
                            showDuplicatesBar = false;
                        }
                    }
                }
            }

            // Panel visibility is decided here for every card gift by amendType alone, whichever
            // branch ran above.
            amendPanel.gameObject.SetActive(gift.amendType != null);
            cardUpgradedPanel.gameObject.SetActive(cardDisplayInfo.maxedOut);

            if (showDuplicatesBar)
            {
                int acummulatedCards = cardDisplayInfo.acummulatedCards;
                int cardsWithoutCurrentGift = acummulatedCards - gift.amount;

                // unit is bar width per card. With duplicatesMax 300 wide, 10 cards required, 7
                // accumulated and 2 gifted: unit 30, old fill 5×30=150, new fill 210, not ready.
                // With 12 accumulated the new fill is capped at 10×30=300 and readyToUpgrade is
                // true.
                float unit = duplicatesMax.sizeDelta.x / cardDisplayInfo.cardsRequired;
                float oldProgressValue = unit * Mathf.Min(cardDisplayInfo.cardsRequired, cardsWithoutCurrentGift);
                float updatedProgressValue = unit * Mathf.Min(cardDisplayInfo.cardsRequired, acummulatedCards);

                bool readyToUpgrade = cardDisplayInfo.acummulatedCards >= cardDisplayInfo.cardsRequired;

                // Both coroutines wait the same delay. The bar animates pixel width and the
                // counter animates card counts.
                StartCoroutine(UpdateProgressCoroutine(progressBarUpdateDelay, oldProgressValue, updatedProgressValue, readyToUpgrade));

                StartCoroutine(UpdateTextProgress   (progressBarUpdateDelay, cardsWithoutCurrentGift, acummulatedCards, cardDisplayInfo.cardsRequired));
            } 
            else
            {
                upgradeSlot.gameObject.SetActive(false);
                duplicatesCount.enabled = false;
            }

            levelText.text = string.Format("{0} {1}", Localization.GetLocalizedString("Shared/level", "LEVEL"), Localization.GetLocalizedNumber(cardStatus.level));
			deckName.gameObject.SetActive(true);
            Content.rectTransform.localScale = cardImagesLocalScale; 
			// Card gifts hide the bonus container, which coin and diamond gifts use for their
			// amount.
			SimpleUI.SimpleUIMethods.SetGameObjectActiveSecure(bonusContainer, false);
			deckName.gameObject.SetActive(true);
		}
		else
		{
			duplicatesBar.parent.gameObject.SetActive(false);
			deckName.gameObject.SetActive(false);
		}
	}

    public void SetCardShowedEvent(UnityEngine.Events.UnityEvent eventToSet)
    {
        animationEventListener.SetMiddleAnimationEvent(eventToSet);
    }

    /// <summary>
    /// progressBarUpdateDelay is the wait before both progress coroutines animate;
    /// gainRewardAnimationDelay is handed to the animation listener in SetAnimations.
    /// </summary>
    [SerializeField] float progressBarUpdateDelay = .5f;
    private float gainRewardAnimationDelay = .5f;
    /// <summary>
    /// Sets the bar to its old width at once. The fill time is progressBarUpdateMaxDuration times
    /// the share of the final width that is gained: with 1 s, 150→210 takes about 0.29 s. When
    /// start equals end the loop is skipped.
    /// </summary>
    IEnumerator UpdateProgressCoroutine(float initialDelay, float startSize, float endSize, bool changeBarAfterUpdate)
    {
        duplicatesBar.sizeDelta = new Vector2(startSize, duplicatesBar.sizeDelta.y);
        float progressDuration = progressBarUpdateMaxDuration * (endSize - startSize) / (endSize);
        float timeLeft = progressDuration;

        // Before the delay, the upgrade-ready state is shown only if the bar does not grow and is
        // already full; otherwise the label and arrow are hidden until the fill ends.
        ChangeBar(startSize == endSize && changeBarAfterUpdate);

        yield return new WaitForSeconds(initialDelay);

        while (timeLeft > 0)
        {
            yield return new WaitForEndOfFrame();
            timeLeft -= Time.deltaTime;
            // Elapsed time is turned into 0–1 progress, reshaped by progressBarCurve, then used to
            // interpolate the width.
            float progress = Mathf.Clamp01((progressDuration - timeLeft) / progressDuration);
            progress = progressBarCurve.Evaluate(progress);
            duplicatesBar.sizeDelta = new Vector2(Mathf.Lerp(startSize, endSize, progress), duplicatesBar.sizeDelta.y);
        }

        ChangeBar(changeBarAfterUpdate);
    }

    /// <summary>
    /// Counts the "owned/required" text from the old card count to the new one, over a duration
    /// scaled by the share of cards gained. The float-to-int cast truncates, so each number shows
    /// until the next whole step is reached. The count is not capped, so "12/10" can appear.
    /// </summary>
    IEnumerator UpdateTextProgress(float initialDelay, int cardsWithoutCurrentGift, int currentCards, int cardsRequiredToUpgrade)
    {
        float timeLeft = progressBarUpdateMaxDuration * (currentCards - cardsWithoutCurrentGift) / currentCards;
        float progressDuration = timeLeft;

        duplicatesCount.text = string.Format("{0}/{1}", Localization.GetLocalizedNumber(cardsWithoutCurrentGift), Localization.GetLocalizedNumber(cardsRequiredToUpgrade));

        yield return new WaitForSeconds(initialDelay);

        int prevnum = cardsWithoutCurrentGift;

        while (timeLeft > 0)
        {

            yield return new WaitForEndOfFrame();
            timeLeft -= Time.deltaTime;
            float progress = Mathf.Clamp01((progressDuration - timeLeft) / progressDuration);
            int displayedOwnedCards = (int)Mathf.Lerp(cardsWithoutCurrentGift, currentCards, progress);

            // A tick sound plays each time the displayed number changes.
            if (prevnum != displayedOwnedCards)
            {
                AudioMgr.instance.PlayCardsProgressBar();
            }

            prevnum = displayedOwnedCards;

            duplicatesCount.text = string.Format("{0}/{1}", Localization.GetLocalizedNumber(displayedOwnedCards), Localization.GetLocalizedNumber(cardsRequiredToUpgrade));
        }
    }

    /// <summary>
    /// When ready, swaps the growing bar for the full-bar object, shows the upgrade label and
    /// arrow, and plays the ready sound. Otherwise it only hides the label and arrow and leaves
    /// both bars as they are.
    /// </summary>
    void ChangeBar(bool readyToUpgrade)
    {
        if (readyToUpgrade)
        {
            duplicatesBar.gameObject.SetActive(false);
            duplicatesMax.gameObject.SetActive(true);
            upgradeAvailable.gameObject.SetActive(true);
            upgradeArrow.gameObject.SetActive(true);
            AudioMgr.instance.PlayCardUpgradeReady();
        }
        else
        {
            upgradeAvailable.gameObject.SetActive(false);
            upgradeArrow.gameObject.SetActive(false);
        }
    }
}
