/*
 * Runs the pre-match booster picker: it keeps a count of boosters the player can still pick, draws
 * one option per configured booster type and lets the player pick up to three or remove them
 * again. It offers a diamond purchase when a type has none left. Start subscribes to
 * NotificationCenter events: the gameplay bundle load or a profile update rebuilds counts and
 * options, socket init allows sending the setup, the opponent's setup fills the second chosen
 * panel, and ReadySent closes the purchase popup. Every pick or removal writes the ordered picks
 * into MainConfig's gameplayConf and raises the booster-setup-sent event once sending is allowed.
 * A purchase goes out over HTTP, and a booster gift in the reply is picked automatically.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BoosterSelectionController : MonoBehaviour
{
    /// <summary>
    /// Passed to Localization.GetLocalizedString together with the "no_diamonds_1" key when the
    /// player lacks diamonds for a booster.
    /// </summary>
    [SerializeField]
    private string notEnoughDiamondsMessage = "Not enough diamonds!";

    /// <summary>
    /// The shop item of the purchase request in flight. BuyItem sets it and both outcomes clear it.
    /// The failure paths read its id for analytics, and a second BuyItem before the reply
    /// overwrites it.
    /// </summary>
    private ShopItemConfig currentlyProcessedItem;

    /// <summary>
    /// Pairs a picked type with its slot. SlotID must equal the entry's index in selectedBoosters,
    /// because RemoveBooster removes by SlotID and then renumbers every entry.
    /// </summary>
    private class SelectedBooster
    {
        private BoosterType type;
        private int slotID;

        public SelectedBooster(BoosterType type, int slotID)
        {
            this.type = type;
            this.slotID = slotID;
        }

        public BoosterType Type { get { return type; } }

        public int SlotID { get { return slotID; } }

        public void setSlotId(int id)
        {
            slotID = id;
        }
    }

    /// <summary>
    /// Picks in order: index 0 fills booster1, index 1 fills booster2, index 2 fills booster3 in
    /// SetupBoosters.
    /// </summary>
    private List<SelectedBooster> selectedBoosters = new List<SelectedBooster>();
    /// <summary>
    /// Number each type still shows as available: the profile amount minus the picks of that type.
    /// Each configured type has a key, with 0 when the profile lacks it.
    /// </summary>
    private Dictionary<BoosterType, int> AvailableBoosterAmounts = new Dictionary<BoosterType, int>();
    /// <summary>
    /// The cap checked by the option click handler; SetupBoosters writes only three slots whatever
    /// this value is.
    /// </summary>
    private int boosterSlotsCount = 3;

    /// <summary>
    /// Gates SendBoosterSetupToServer. Init sets it to false and OnSocketInit sets it to true, so
    /// only changes made after the socket init are announced.
    /// </summary>
    private bool canSendSetupToServer = false;


    private void Start()
    {
        NotificationCenter.Instance.ProfileReceivedMessageEvent += RefreshButtons;
        NotificationCenter.Instance.GameplayBundleLoadedEvent += Init;

        NotificationCenter.Instance.BoosterSetupReceived += SetEnemyBoosters;
        NotificationCenter.Instance.InitMessageEvent += OnSocketInit;

        NotificationCenter.Instance.ReadySent += CloseBoosterPurchasePopup;
    }

    /// <summary>
    /// Removes the same handlers Start added, so NotificationCenter does not keep calling into a
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        NotificationCenter.Instance.ProfileReceivedMessageEvent -= RefreshButtons;
        NotificationCenter.Instance.GameplayBundleLoadedEvent -= Init;

        NotificationCenter.Instance.BoosterSetupReceived -= SetEnemyBoosters;
        NotificationCenter.Instance.InitMessageEvent -= OnSocketInit;

        NotificationCenter.Instance.ReadySent -= CloseBoosterPurchasePopup;
    }

    /// <summary>
    /// Counts must be built before the options, because each option reads its starting amount from
    /// AvailableBoosterAmounts.
    /// </summary>
    private void Init()
    {
        canSendSetupToServer = false;
        SetupAvailableTypeAmounts();
        SetBoostersOptions();
    }

    /// <summary>
    /// Example: the profile holds 2 of A, the config lists A and B, and one A is picked. That gives
    /// A = 2 - 1 = 1 and B = 0. Enum.Parse throws on a type name that is not a BoosterType, and Add
    /// throws if the profile lists a type twice.
    /// </summary>
    private void SetupAvailableTypeAmounts()
    {
        AvailableBoosterAmounts.Clear();
        int index;
        //fill dictionary with data from server
        for (index = 0; index < ProfileController.Instance.playerProfile.booster.Length; index++)
        {
            AvailableBoosterAmounts.Add(
                (BoosterType)Enum.Parse(typeof(BoosterType), ProfileController.Instance.playerProfile.booster[index].type),
                ProfileController.Instance.playerProfile.booster[index].amount
                );
        }

        BoosterType[] availableTypes = BoostersConfig.GetAvailableBoosterTypes();
        //add empty boosters
        for (int i = 0; i < availableTypes.Length; i++)
        {
            if (!AvailableBoosterAmounts.ContainsKey(availableTypes[i]))
            {
                AvailableBoosterAmounts.Add(availableTypes[i], 0);
            }
        }

        if (selectedBoosters == null)
            return;

        //actualize dictionary if selected boosters were not bought yet
        for (int i = 0; i < selectedBoosters.Count; i++)
        {
            // Without this, a profile refresh would count picked boosters as still available and
            // let them be picked twice.
            AvailableBoosterAmounts[selectedBoosters[i].Type]--;
        }
    }

    /// <summary>
    /// Clears the panel first, so calling this again on each profile update does not stack
    /// duplicate options.
    /// </summary>
    private void SetBoostersOptions()
    {
        GameplayUIReferences.Instance.boosterSelectionUI.boosterSelectionPanel.ClearBoosterSelectionPanel();
        BoosterType[] types = BoostersConfig.GetAvailableBoosterTypes();

        foreach (var type in types)
        {
            AddBoosterOption(type);
        }
    }

    /// <summary>
    /// A type whose icon sprite is not found gets no option at all.
    /// </summary>
    private void AddBoosterOption(BoosterType type)
    {
        Sprite sprite = GetBoosterSprite(BoostersConfig.boostersConfig[type].iconWithBackground);
        if (sprite == null)
        {
            return;
        }

        GameplayUIReferences.Instance.boosterSelectionUI.boosterSelectionPanel
            .AddBoosterSelectionOption(
            type,
            BoostersConfig.boostersConfig[type].labelKey,
            sprite,
            AvailableBoosterAmounts[type],
            delegate
            {
                //handle limit of boosters
                if (selectedBoosters.Count == boosterSlotsCount)
                    return;

                // The cap is checked first, so a full selection ignores clicks even on a type with
                // none left. A type at 0 opens the purchase offer instead of being picked.
                if (AvailableBoosterAmounts[type] <= 0)
                {
                    SetboosterPurchasePopup(type);
                    return;
                }

                ChooseBooster(type);
            });
    }

    private Sprite GetBoosterSprite(string spriteName)
    {
        return GameplayGraphicsConfig.ui.GetSprite(spriteName);
    }

    /// <summary>
    /// A new pick always goes to the end: with two picked, it gets SlotID 2. The count drops and
    /// the option badge updates before the chosen panel and the config are synced.
    /// </summary>
    private void ChooseBooster(BoosterType type)
    {
        if (selectedBoosters == null)
        {
            selectedBoosters = new List<SelectedBooster>();
        }

        //put booster into chosen list and update available amount
        int slotID = selectedBoosters.Count;
        SelectedBooster selectedBooster = new SelectedBooster(type, slotID);
        selectedBoosters.Add(selectedBooster);

        AvailableBoosterAmounts[type]--;
        GameplayUIReferences.Instance.boosterSelectionUI.boosterSelectionPanel.GetBoosterOFType(type).SetBoosterAmount(AvailableBoosterAmounts[type]);

        //add booster to ui
        AddBoosterToChoosenUI(GameplayUIReferences.Instance.boosterSelectionUI.chosenBoostersPanelP1, type,
            delegate {
                // Captures the SelectedBooster object rather than an index, so the click uses its
                // SlotID as renumbered by later removals.
                RemoveBooster(selectedBooster);
            });

        SetupBoosters();
        SendBoosterSetupToServer();
    }

    private void SetupBoosters()
    {
        // Unused slots become null: with one pick, booster1 holds its name and booster2 and
        // booster3 are null.
        MainConfig.Instance.gameplayConf.booster1 = selectedBoosters.Count > 0 ? selectedBoosters[0].Type.ToString() : null;
        MainConfig.Instance.gameplayConf.booster2 = selectedBoosters.Count > 1 ? selectedBoosters[1].Type.ToString() : null;
        MainConfig.Instance.gameplayConf.booster3 = selectedBoosters.Count > 2 ? selectedBoosters[2].Type.ToString() : null;
    }

    private void SendBoosterSetupToServer()
    {
        if (canSendSetupToServer)
        {
            // Only raises the event; the setup is read from MainConfig by whichever subscriber
            // sends it.
            NotificationCenter.Instance.OnBoosterSetupSent();
        }
    }

    private void OnSocketInit()
    {
        canSendSetupToServer = true;
    }

    private void SetEnemyBoosters(string[] boosters)
    {
        // Clears every opponent slot and redraws the whole list. The null click handler leaves
        // those slots without a click action.
        GameplayUIReferences.Instance.boosterSelectionUI.chosenBoostersPanelP2.ClearSlots(0);

        for (int i = 0; i < boosters.Length; i++)
        {
            AddBoosterToChoosenUI(GameplayUIReferences.Instance.boosterSelectionUI.chosenBoostersPanelP2, (BoosterType)Enum.Parse(typeof(BoosterType), boosters[i]), null);
        }
    }

    private void AddBoosterToChoosenUI(ChosenBoostersPanelUI target, BoosterType type, UnityAction onClick)
    {
        Sprite sprite = GetBoosterSprite(BoostersConfig.boostersConfig[type].iconWithBackground);
        if (sprite == null)
        {
            return;
        }

        target.AddBooster(sprite, onClick);
    }

    /// <summary>
    /// Example: picks [A(0), B(1), C(2)] and B is removed. A's count is restored, the list becomes
    /// [A, C] and C is renumbered to 1. Then chosen slots are redrawn from 1 on, where C now sits.
    /// </summary>
    private void RemoveBooster(SelectedBooster selectedBooster)
    {
        AvailableBoosterAmounts[selectedBooster.Type]++;
        GameplayUIReferences.Instance.boosterSelectionUI.boosterSelectionPanel.GetBoosterOFType(selectedBooster.Type).SetBoosterAmount(AvailableBoosterAmounts[selectedBooster.Type]);

        selectedBoosters.RemoveAt(selectedBooster.SlotID);

        for (int i = 0; i < selectedBoosters.Count; i++)
        {
            selectedBoosters[i].setSlotId(i);
        }

        RefreshChoosenBoosters(selectedBooster.SlotID);

        SetupBoosters();
        SendBoosterSetupToServer();
    }

    /// <summary>
    /// Slots before startIndex are left as they are, and each slot from startIndex on is rebuilt
    /// with a fresh remove handler.
    /// </summary>
    private void RefreshChoosenBoosters(int startIndex = 0)
    {
        GameplayUIReferences.Instance.boosterSelectionUI.chosenBoostersPanelP1.ClearSlots(startIndex);

        for (int i = startIndex; i < selectedBoosters.Count; i++)
        {
            // A per-loop copy, so each handler keeps its own index. The booster is looked up only
            // when clicked.
            int id = i;
            AddBoosterToChoosenUI(GameplayUIReferences.Instance.boosterSelectionUI.chosenBoostersPanelP1, selectedBoosters[i].Type,
                        delegate {
                            RemoveBooster(selectedBoosters[id]);
                        });
        }
    }

    /// <summary>
    /// The price is read once when the popup opens. The buy handler compares it with the diamond
    /// count at click time. The popup closes right after the request is sent, before any reply
    /// comes back.
    /// </summary>
    private void SetboosterPurchasePopup(BoosterType type)
    {
        string name = BoostersConfig.boostersConfig[type].labelKey;
        string description = BoostersConfig.boostersConfig[type].descriptionKey;
        string shopItemId = BoostersConfig.boostersConfig[type].shopItemId;
        int boosterPrice = ShopOfferConfig.GetItem(shopItemId).price;

        Sprite boosterSprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[type].infoIcon);
        Sprite boosterEffectSprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[type].infoEffectIcon);

        GameplayUIReferences.Instance.boosterPurchasePopup.SetPopup(
            name,
            description,
            boosterPrice.ToString(),
            boosterSprite,
            boosterEffectSprite,
            delegate
            {
                if (boosterPrice > ProfileConfig.userProfile.diamonds)
                {
                    NotificationCenter.Instance.OnFloatingText(GameplayUIReferences.Instance.boosterPurchasePopup.GetFloatingMessageOrigin(), Localization.GetLocalizedString("no_diamonds_1", notEnoughDiamondsMessage), 60f, 1f);
                    return;
                }


                BuyItem(ShopOfferConfig.GetItem(shopItemId));

                GameplayUIReferences.Instance.boosterPurchasePopup.SetBuyButtonActive(false);
                GameplayUIReferences.Instance.boosterPurchasePopup.Close();
            });
    }

    private void BuyItem(ShopItemConfig item)
    {
        currentlyProcessedItem = item;
        // The request path is built from the Cognito id and the shop item id.
        string path = $"shop/{CognitoIdManager.Instance.GetCognitoId()}/purchase/{item.id}";
        HttpHelper.Instance.Request(Method.post, path, ItemPurchaseResponseReceived, PurchaseFailed, true, null);
    }

    /// <summary>
    /// A body that fails to parse is logged raw and handled like a request failure.
    /// </summary>
    private void ItemPurchaseResponseReceived(string msg)
    {
        ReceivedItemsResponse response = null;
        try
        {
            response = JsonConvert.DeserializeObject<ReceivedItemsResponse>(msg);
        }
        catch (Exception exception)
        {
            Debug.LogError(msg);
            PurchaseFailed(exception.Message);
            return;
        }

        if (response.error == null)
        {
            //get profile again to update profile data
            ProfileController.Instance.GetProfile(false);
            // Stores the purchase's history uuid in PlayerPrefs with value 1.
            PlayerPrefs.SetInt(response.data.historyUuid, 1);

            currentlyProcessedItem = null;

            // Only the first gift is checked, with an exact, case-sensitive match on "booster";
            // its value must parse as a BoosterType.
            if (response.data.gifts.Length > 0 && string.Compare(response.data.gifts[0].type, "booster") == 0)
            {
                ChooseBooster((BoosterType)Enum.Parse(typeof(BoosterType), response.data.gifts[0].value));
            }
        }
        else
        {
            // A server error is reported twice: here with the server's message and true, then by
            // PurchaseFailed with the raw body and false.
            AnalyticsEvent.PurchasingFailed(currentlyProcessedItem.id, response.error.message, true);
            PurchaseFailed(msg);
        }
    }

    /// <summary>
    /// Reached both from the HTTP failure callback and from the two error paths above. Each call
    /// clears the in-flight item.
    /// </summary>
    private void PurchaseFailed(string msg)
    {
        AnalyticsEvent.PurchasingFailed(currentlyProcessedItem.id, msg, false);
        currentlyProcessedItem = null;
    }

    /// <summary>
    /// Same rebuild as Init but leaves canSendSetupToServer unchanged, so a profile update
    /// mid-selection does not stop setup sending.
    /// </summary>
    private void RefreshButtons()
    {
        SetupAvailableTypeAmounts();
        SetBoostersOptions();
    }

    private void CloseBoosterPurchasePopup()
    {
        GameplayUIReferences.Instance.boosterPurchasePopup.SetBuyButtonActive(false);
        GameplayUIReferences.Instance.boosterPurchasePopup.Close();
    }
}
