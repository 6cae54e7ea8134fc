/*
 * Renders one card slot in a world deck: the card art, its level frame, a level badge and progress
 * toward the next upgrade. Everything is greyed and faded to 0.7 alpha when the card isn't owned.
 * Every instance shares one static Sprites/Default material, created by the first card whose Start
 * runs. The deck calls UpdateVisuals with the card's status, and that call can also turn the slot
 * into an inert dummy. DisplayPopup passes the stored status and world to CollectionUI's card
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UI.Pagination;

public class CollectionDeckCard : MonoBehaviour
{

    /// <summary>
    /// The static flag generatedmatt guards this material, so only the first Start creates it and
    /// every later card reuses it.
    /// </summary>
    public static Material matt;
    public static bool generatedmatt;

    public bool greyBackground;
    public Image image;
    public Image frame;
    public Image levelBG;

    private CanvasGroup canvasGroup;

    public Material greyMaterial;

    private CardStatus cardStatus;
    private WorldsResponse world;

    public Slider fillSlider;

    public GameObject progressBarOBJ;
    public Image progressBar;
    public Image progressBarFill;

    private Sprite upgradeReadySprite;
    private Sprite upgradeNotReadySprite;

    public TextMeshProUGUI progressText;
    public TextMeshProUGUI maxedOutText;

    public TextMeshProUGUI levelText;

    public GameObject lightsweep;

    public Image upgradeAvailableIcon;


    [SerializeField]
    private PassThroughDragEvents eventPass;

    private void Awake()
    {
        this.canvasGroup = GetComponent<CanvasGroup>();
        this.upgradeReadySprite = WelcomeGraphicsConfig.ui.GetSprite("slot_upgraded");
        this.upgradeNotReadySprite = WelcomeGraphicsConfig.ui.GetSprite("slot_01_bg");

        Localization.SetLocalizedString(this.maxedOutText, "Rewards/legendary", "LEGENDARY");
    }

    private void Start()
    {
        if (!generatedmatt)
        {
            matt = new Material(Shader.Find("Sprites/Default"));
            generatedmatt = true;
        }

        this.image.material = matt;
        this.frame.material = matt;
        this.levelBG.material = matt;
        this.progressBar.material = matt;
        this.progressBarFill.material = matt;
        this.upgradeAvailableIcon.material = matt;
    }

    public void UpdateVisuals(CardStatus cardStatus, WorldsResponse world, bool dummy = false)
    {
        this.cardStatus = cardStatus;
        this.world = world;
        // Art is looked up only while the image has no sprite, using the world id and the card
        // value; world 2, value 5 gives cardsCard2-5. If that sprite is missing, the image stays
        // empty and the lookup is tried again on the next update.
        if (this.image.sprite == null && WelcomeGraphicsConfig.shop)
		{
			var sprite = WelcomeGraphicsConfig.shop.GetSprite($"cardsCard{world.id}-{cardStatus.value}");
			if (sprite)
			{
				this.image.sprite = sprite;
			}
		}

        this.image.material = !cardStatus.owned ? this.greyMaterial : null;
        this.image.color = new Color(this.image.color.r, this.image.color.g, this.image.color.b, !cardStatus.owned ? 0.7f : 1f);

        if (WelcomeGraphicsConfig.ui)
        {
            // Level is clamped to at least 1, so a level-0 card uses frame_lvl1, and the badge
            // below follows the same rule.
            Sprite frameSprite = WelcomeGraphicsConfig.ui.GetSprite($"frame_lvl{Mathf.Max(1, cardStatus.level)}");
            if (frameSprite)
            {
                this.frame.sprite = frameSprite;
            }
        }

        this.frame.material = this.image.material;
        this.frame.color = new Color(this.frame.color.r, this.frame.color.g, this.frame.color.b, !cardStatus.owned ? 0.7f : 1f);

        if (cardStatus.owned)
        {
            if (WelcomeGraphicsConfig.ui)
            {
                Sprite levelBGSprite = WelcomeGraphicsConfig.ui.GetSprite("level" + Mathf.Max(1, cardStatus.level) + "_fill");
                if (levelBGSprite)
                {
                    this.levelBG.sprite = levelBGSprite;
                }
            }

            this.levelBG.material = this.image.material;
            this.levelBG.color = new Color(this.levelBG.color.r, this.levelBG.color.g, this.levelBG.color.b, !cardStatus.owned ? 0.7f : 1f);
        }
        else
        {
            // Unowned cards hide the level badge by setting its alpha to 0 instead of deactivating
            // it.
            this.levelBG.color = new Color (1, 1, 1, 0);
        }

        if (cardStatus.owned)
        {
            Localization.SetLocalizedString(this.levelText, "Shared/level", "Level", s => $"{s} {Localization.GetLocalizedNumber(Mathf.Max(1, cardStatus.level))}");
            CardDisplayInfo cardsCounter = CardUpgradeController.Instance.GetDisplayInfo(cardStatus);

            if (cardStatus.level > 1)
            {
                this.lightsweep.SetActive(true);
            }
            else
            {
                this.lightsweep.SetActive(false);
            }

            if (!cardsCounter.maxedOut)
            {
                this.progressText.text = $"{Localization.GetLocalizedNumber(cardsCounter.acummulatedCards)}/{Localization.GetLocalizedNumber(cardsCounter.cardsRequired)}";
                // The slider gets the fraction of cards collected toward the upgrade, computed in
                // floats: 3 of 4 gives 0.75.
                this.fillSlider.value = (float)cardsCounter.acummulatedCards / (float)cardsCounter.cardsRequired;

                this.progressBar.gameObject.SetActive(true);

                // Reaching or passing the requirement swaps the fill sprite to the upgraded one
                // and shows the upgrade-available icon.
                if (cardsCounter.acummulatedCards >= cardsCounter.cardsRequired)
                {
                    this.progressBarFill.sprite = this.upgradeReadySprite;
                    this.upgradeAvailableIcon.enabled = true;
                }
                else
                {
                    this.progressBarFill.sprite = this.upgradeNotReadySprite;
                    this.upgradeAvailableIcon.enabled = false;
                }
            }
            else
            {
                // A maxed-out card swaps the progress bar for the legendary label, whose text is
                // set in Awake.
                this.progressBar.gameObject.SetActive(false);
                this.maxedOutText.gameObject.SetActive(true);
            }
        }
        else
        {
            // Unowned cards clear the level text and hide the whole progress object.
            this.levelText.text = String.Empty;
            this.progressBarOBJ.gameObject.SetActive(false);

        }
        
        // A dummy slot keeps its place in the grid but hides every visual. It also disables the
        // Button, which GetComponent expects to find on this same object.
        if(dummy){
            this.levelText.gameObject.SetActive(false);
            this.levelBG.gameObject.SetActive(false);
            this.image.gameObject.SetActive(false);
            this.frame.gameObject.SetActive(false);
            GetComponent<Button>().interactable = false;
            this.maxedOutText.gameObject.SetActive(false);
            this.progressBarOBJ.gameObject.SetActive(false);
        }
        

    }

    public void DisplayPopup()
    {
        // Uses the status and world stored by the latest UpdateVisuals call; both are null until
        // that first call.
        CollectionUI.instance.DisplayCardPopup (cardStatus, world);
    }

    public void SetEventPass(List<GameObject> passTargets)
    {
        this.eventPass.Targets = passTargets;
        this.eventPass.Initialise();
    }
}
