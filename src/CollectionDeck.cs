/*
 * Builds one collapsible deck of a world's cards in the collection list and animates its expanding
 * and collapsing. CreateDeck sizes the grid panel, the mask and the deck height from the world's
 * card count and spawns the card views; UpdateDeck then fills those views from the player's world
 * data. Use toggles targetState between 0 (collapsed) and 1 (expanded) and enables the component.
 * LateUpdate then moves currentState toward the target, resizes every frame and disables itself on
 * arrival. The parent's vertical layout is toggled each frame so sibling decks reflow around the
 * changing height.
 */
using System.Collections.Generic;
using TMPro;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

public class CollectionDeck : MonoBehaviour
{
    public RectTransform cardsPanel;

    public RectTransform maskRectTransform;
    
    public TextMeshProUGUI countText;
    public TextMeshProUGUI deckNameText;
    
    public Image deckImage;
    private RectTransform deckRectTransform;
    private RectTransform panelDeck;

    private float staticComponentsHeight;
    
    public float transitionDuration;

    private int maskOffset = 240;
    private int panelOffset = 5;
    private float hiddenItemsMaskHeight;
    private float expandedItemsMaskHeight;
    private float panelSize;
    private float expandedCardsPanelPositionY;
    private int deckHeight;
    
    private float currentState;
    private float targetState;

    private WorldDataResult worldData;
    
    private List<CollectionDeckCard> cards;
    
    private RectTransform[] previousDecks;

    private void Awake()
    {
        this.deckRectTransform = GetComponent<RectTransform>();
        this.cards = new List<CollectionDeckCard>();
        this.currentState = 1f;
        this.targetState = 1f;
    }

    private void Start()
    {
        this.staticComponentsHeight = gameObject.GetComponentInParent<CollectionUI>().staticComponentsHeight;
    }

    private void LateUpdate()
    {
        // The step is deltaTime/transitionDuration, so a full change from 0 to 1 takes
        // transitionDuration seconds.
        currentState = Mathf.MoveTowards(currentState, targetState, Time.deltaTime/transitionDuration); 
        Resize(currentState);
        
        if (currentState == targetState)
            enabled = false;
        
        // Disabling and re-enabling the layout group makes it lay out the decks again with this
        // deck's new height.
        CollectionUI.instance.verticalLayoutGroup.enabled = false;
        CollectionUI.instance.verticalLayoutGroup.enabled = true;
    }

    private void Resize(float state)
    {
        // At state 0 the cards panel sits at panelSize, the mask height is 0 and the deck shrinks
        // to maskOffset + panelOffset (245). At state 1 all three reach the values computed in
        // CreateDeck.
        this.cardsPanel.anchoredPosition = new Vector2(this.cardsPanel.anchoredPosition.x, Mathf.Lerp(this.panelSize, this.expandedCardsPanelPositionY, state));
        this.maskRectTransform.sizeDelta = new Vector2(this.maskRectTransform.sizeDelta.x, Mathf.Lerp(this.hiddenItemsMaskHeight, this.expandedItemsMaskHeight, state));
        this.deckRectTransform.sizeDelta = new Vector2(this.deckRectTransform.sizeDelta.x, Mathf.Lerp(this.maskOffset + this.panelOffset, this.deckHeight, state));
        // Zeroing the scroll velocity stops inertial scrolling while the deck changes size.
        gameObject.GetComponentInParent<ScrollRect>().velocity = Vector2.zero;
    }

    private void Stahp()
    {
        gameObject.GetComponentInParent<ScrollRect>().velocity = Vector2.zero;
    }

    public void CreateDeck(WorldDataResult world, CollectionUI collectionUI, RectTransform[] previousDecks)
    {
        this.previousDecks = previousDecks;
        
        GridLayoutGroup gridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();

        // world.cards is divided by the float itemsPerRow, so CeilToInt rounds up partial rows.
        // For example, 10 cards at 4 per row give 2.5, which becomes 3 rows.
        int rowCount = Mathf.CeilToInt(world.cards / collectionUI.config.itemsPerRow);
        
        this.worldData = world;

        // The prefab's current y is captured as the expanded position, so CreateDeck must run
        // before any Resize moves the panel.
        this.expandedCardsPanelPositionY = this.cardsPanel.anchoredPosition.y;
        
        // Panel height is the cell heights of all rows, plus the spacing between rows, plus top
        // and bottom padding. For example, 3 rows of 200 with 10 spacing and 20+20 padding give
        // 600+20+40 = 660.
        this.panelSize = (gridLayoutGroup.spacing.y * (rowCount - 1)) + (gridLayoutGroup.cellSize.y * rowCount) + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom;
        
        this.expandedItemsMaskHeight = this.panelSize + this.panelOffset;
        this.hiddenItemsMaskHeight = 0;

        this.deckHeight = (int) this.panelSize + this.panelOffset + this.maskOffset;

        // When the card count leaves remainder 2 after dividing by 4, one extra view is spawned,
        // so 6 cards get 7 views. UpdateDeck turns that extra slot into a dummy.
        for (var i = 0; i < (world.cards % 4 != 2 ? world.cards : world.cards + 1); i++)
        {
            var card = Instantiate(collectionUI.deckCardPrefab, this.cardsPanel).GetComponent<CollectionDeckCard>();

            this.cards.Add(card);
        }

        this.deckImage.sprite = WelcomeGraphicsConfig.ui.GetSprite($"worldBanner{world.id}");
        
        Localization.SetLocalizedString(this.deckNameText, $"Shared/world{world.id}", world.name);
    }

    public void UpdateDeck(WorldsResponse world, List<GameObject> eventPassTargets)
    {
        if (world == null)
        {
            Debug.LogError("World data missing!");
            return;
        }

        for (int i = 0; i < cards.Count; i++)
        {
            // With 6 cards and 7 views, views 0–3 show cards 0–3 and view 4 is a hidden dummy
            // built from card 0. Views 5 and 6 show cards 4 and 5. The view count from CreateDeck
            // must match world.cards.Length for these indices to line up.
            if (world.cards.Length % 4 == 2)
            {
                if (i == world.cards.Length) 
                {
                    cards[i].UpdateVisuals (world.cards[i - 1], world, false);
                }
                else if (i == world.cards.Length - 1)
                {
                    cards[i].UpdateVisuals (world.cards[i - 1], world, false);
                }
                else if (i == world.cards.Length - 2)
                {
                    cards[i].UpdateVisuals (world.cards[0], world, true);
                }
                else
                {
                    cards[i].UpdateVisuals (world.cards[i], world, false);
                }
            }
            else
            {
                cards[i].UpdateVisuals (world.cards[i], world, false);
            }

            cards[i].SetEventPass(eventPassTargets);
        }
        
        // The profile's world array is indexed by id - 1, so world ids are taken as 1-based and in
        // array order. The counter shows total minus still-required cards, so 10 total with 3
        // required reads 7/10.
        int cardsNeeded = ProfileController.Instance.playerProfile.world[this.worldData.id-1].requiredCards.Length;

        this.countText.text = $"{Localization.GetLocalizedNumber(this.worldData.cards - cardsNeeded)}/{Localization.GetLocalizedNumber(this.worldData.cards)}";
    }

    public void Use()
    {
        if (targetState == 0)
        {
            targetState = 1;

            FocusOnDeck();
        }
        else
        {
            // Collapsing hides the cards panel at once, while expanding shows it again in
            // FocusOnDeck before the animation starts.
            cardsPanel.gameObject.SetActive(false);
            targetState = 0;
        }
        
        enabled = true;
    }

    public void FocusOnDeck()
    {
        cardsPanel.gameObject.SetActive(true);
        
        // The content is scrolled to the summed heights of the decks created before this one, plus
        // the static header height less 150. This brings this deck toward the top of the view.
        var offsetTop = staticComponentsHeight - 150f;
        
        panelDeck = gameObject.GetComponentInParent<CollectionUI>().collectionContent.GetComponent<RectTransform>();
        
        float decksHeight = 0;
        foreach (var deckRectTransform in previousDecks)
        {
            decksHeight += deckRectTransform.sizeDelta.y;
        }
        
        panelDeck.localPosition = new Vector3(panelDeck.localPosition.x, (decksHeight+offsetTop), panelDeck.localPosition.z);
    }
}
