/*
 * Runs the scrolling collection screen: a boosters label and segment, followed by the world decks
 * segment, all instantiated under collectionContent. The UI is built lazily. The graphics-loaded
 * event builds it if needed, refreshes it and sets preloaded; the profile-received event only
 * refreshes once preloaded is set. Each refresh first copies booster amounts from the profile into
 * availableBoosters by type, then updates both segments. A static instance, set in Start, lets
 * decks and cards reach the layout group and the card popup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectionUI : MonoBehaviour
{
    public static CollectionUI instance;

    public CollectionUIConfig config;

    public BoosterDataResult[] availableBoosters;

    public Transform collectionContent;

    public GameObject labelPrefab;

    public GameObject boosterPrefab;
    public GameObject boosterSegmentPrefab;
    
    public GameObject deckPrefab;

    public GameObject deckCardPrefab;
    public GameObject deckSegmentPrefab;

    public GameObject boosterPopupPrefab;

    [SerializeField]
    private GameObject upgradePopupPrefab;
    private CardCollectionPopup upgradePopup;

    public float staticComponentsHeight;

    public VerticalLayoutGroup verticalLayoutGroup;

    private CollectionBoostersSegment boostersSegment;

    private CollectionDecksSegment decksSegment;

    [SerializeField]
    private List<GameObject> eventPassTargets = new List<GameObject>();

    private bool preloaded = false;

    private void Awake()
    {
        this.verticalLayoutGroup = collectionContent.GetComponent<VerticalLayoutGroup>();
        // The handlers are added in Awake and removed in OnDestroy, so a destroyed panel no longer
        // receives these events.
        NotificationCenter.Instance.ProfileReceivedMessageEvent += UpdateCollectionPanel;
        NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += EarlyUpdateCollectionPanel;
    }

    void Start()
    {
        // instance stays null until Start, so decks and cards that read CollectionUI.instance
        // depend on Start having run.
        instance = this;
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.ProfileReceivedMessageEvent -= UpdateCollectionPanel;
        NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= EarlyUpdateCollectionPanel;
    }

    // UI
    private void CreateUI()
    {
        this.CreateBoosters ();
        this.CreateCardDecks ();
    }

    private void CreateBoosters()
    {
        if (ProfileController.Instance.playerProfile.booster != null)
        {
            UpdateBoostersData();
        }

        RectTransform labelComponentRectTransform = Instantiate(this.labelPrefab, this.collectionContent).GetComponent<RectTransform>();
        Localization.SetLocalizedString(labelComponentRectTransform.GetComponentInChildren<TextMeshProUGUI>(), "Shared/boosters_section", "BOOSTERS");

        // Boosters
        this.boostersSegment = Instantiate(this.boosterSegmentPrefab, this.collectionContent).GetComponent<CollectionBoostersSegment>();
        this.boostersSegment.CreateBoosters(this.availableBoosters, this, eventPassTargets);

        // staticComponentsHeight adds the label and booster segment heights to the inspector
        // value. Decks read it in Start to offset FocusOnDeck.
        this.staticComponentsHeight += labelComponentRectTransform.sizeDelta.y + boostersSegment.GetComponent<RectTransform>().sizeDelta.y;
    }

    private void CreateCardDecks()
    {
        // Decks
        this.decksSegment = Instantiate(this.deckSegmentPrefab, this.collectionContent).GetComponent<CollectionDecksSegment>();
        this.decksSegment.CreateDecks(ProfileConfig.userProfile.attachments.worlds, ProfileController.Instance.playerProfile.world, this, eventPassTargets);
    }

    public void EarlyUpdateCollectionPanel()
    {
        // decksSegment is null only before the first build, so CreateUI runs once. That first
        // build also performs its own booster copy and deck update before this refresh repeats
        // them.
        if (this.decksSegment == null)
        {
            CreateUI();
        }

        if (ProfileController.Instance.playerProfile.booster != null)
        {
            UpdateBoostersData();
        }


        this.boostersSegment.UpdateBoostersState(this.availableBoosters, eventPassTargets);
        this.decksSegment.UpdateDecks(ProfileController.Instance.playerProfile.world, eventPassTargets);
        preloaded = true;
    }

    public void UpdateCollectionPanel()
    {
        // Profile updates that arrive before the graphics-loaded event are ignored. The early
        // update reads the profile as it stands when it runs.
        if (preloaded)
        {
            if (this.decksSegment == null)
            {
                CreateUI();
            }

            if (ProfileController.Instance.playerProfile.booster != null)
            {
                UpdateBoostersData();
            }

            this.boostersSegment.UpdateBoostersState(this.availableBoosters, eventPassTargets);
            this.decksSegment.UpdateDecks(ProfileController.Instance.playerProfile.world, eventPassTargets);
        }
    }

    private void UpdateBoostersData ()
    {
        BoosterDataResult[] boostersData = ProfileController.Instance.playerProfile.booster;

        // Boosters are matched by type, and profile entries with no matching available booster are
        // skipped. Available boosters the profile omits keep their previous amount. The amounts
        // are written into availableBoosters, the array passed to the booster segment on every
        // refresh.
        foreach (var booster in boostersData)
        {
            for (var i = 0; i < this.availableBoosters.Length; i++)
            {
                if (booster.type == availableBoosters[i].type)
                {
                    this.availableBoosters[i].amount = booster.amount;
                    break;
                }
            }
        }
    }

    public void DisplayCardPopup(CardStatus cardStatus, WorldsResponse world)
    {
        // The popup is created once under the parent Canvas and reused for every later card.
        if (this.upgradePopup == null)
        {
            this.upgradePopup = Instantiate(this.upgradePopupPrefab, GetComponentInParent<Canvas>().transform).GetComponent<CardCollectionPopup>();
        }

        this.upgradePopup.Display (cardStatus, world);
    }

    public void AddEventPassTarget(GameObject target)
    {
        // Adds to the same list that every booster and deck card is given on each refresh.
        this.eventPassTargets.Add(target);
    }
}

[System.Serializable]
public class CollectionUIConfig
{
    /// <summary>
    /// This is a float, so CollectionDeck's card count divided by it rounds up to whole rows
    /// instead of truncating.
    /// </summary>
    public float itemsPerRow;
    public int screenWidth;
}
