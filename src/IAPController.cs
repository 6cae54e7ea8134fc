/*
 * Runs in-app purchases through Unity IAP and has a server validate each receipt before the
 * purchase is confirmed. Start schedules store initialization and a one-second shop refresh loop
 * that repeats until the store is ready; the static methods then start purchases through the
 * instance registered in Awake. ProcessPurchase keeps a purchase that has a receipt pending and
 * posts the receipt to the server; only a successful or already-processed server reply calls
 * ConfirmPendingPurchase. While a purchase from InitiatePurchase waits for the store, a loading
 * background is shown and Update counts down a 30-second timeout that ends in a connection-lost
 * popup.
 */
using System;
using System.Collections;   
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPController : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static members read it, and all but
    /// GetProductPriceString need it to be set.
    /// </summary>
    private static IAPController instance;
    
    public ProductScriptableObject[] availableProducts;
    /// <summary>
    /// Product whose receipt is being validated; set in ProcessPurchase and read by the validation
    /// callbacks, so it holds only one purchase at a time.
    /// </summary>
    private Product currentlyProcessedProduct;

    /// <summary>
    /// Seconds the loading background waits for a store callback before Update shows the
    /// connection-lost popup.
    /// </summary>
    private float maxWaitingTimeForResponse = 30f;
    /// <summary>
    /// Seconds between RefreshButtons calls while the store is not yet initialized.
    /// </summary>
    private float iapShopItemsRefreshRate = 1f;
    private bool debugMode;

    /// <summary>
    /// Store handles received in OnInitialized; they stay null until then, which GetProduct and
    /// GetProductPriceString check.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;

    private int productsCount;
    /// <summary>
    /// Item ID of the last purchase started, sent to analytics when validation fails.
    /// </summary>
    private string lastProcessedItemID;
    /// <summary>
    /// Countdown in seconds that Update decrements; DisplayIapLoadingBackground resets it to
    /// maxWaitingTimeForResponse.
    /// </summary>
    private float waitingTimeForResponseLeft;
    private bool initialized;
    /// <summary>
    /// Seconds Start waits before calling Initialize; it defaults to zero.
    /// </summary>
    private int initializationDelay;
    
    private static Image lastClickedTileImage;
    
    /// <summary>
    /// Server error code meaning the receipt was already validated; ValidationResponseReceived
    /// still confirms the purchase when it gets this code.
    /// </summary>
    public const int TRANSACTION_ALREADY_PROCESSED = 19001;
    
    public static bool Initialized
    {
        get
        {
            return instance.initialized;
        }
    }
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Both calls name their methods as strings, so renaming Initialize or RefreshButtons means
        // changing these strings too.
        Invoke("Initialize", initializationDelay);
        Invoke("RefreshButtons", iapShopItemsRefreshRate);
    }
    
    private void Initialize()
    {
        // Products must be added to the builder before UnityPurchasing.Initialize, which then
        // answers through OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        
        AddProducts(builder, availableProducts);
        
        UnityPurchasing.Initialize(this, builder);
    }

    private void Update()
    {
        // Acts as the purchase timeout: the component is enabled only from
        // DisplayIapLoadingBackground until a store callback, and the countdown runs only once the
        // store is ready.
        if (initialized)
        {
            waitingTimeForResponseLeft -= Time.deltaTime;
            if (waitingTimeForResponseLeft <= 0)
            {
                // Disabling first stops any further Update calls, so the popup appears once per
                // timeout.
                enabled = false;
                DisplayLostConnectionPopup();
            }
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Updates the shop tiles and reschedules itself until OnInitialized sets initialized, so the
    /// last run happens after the store is ready.
    /// </summary>
    private void RefreshButtons()
    {
        WelcomeUIReferences.Instance.shopUI.UpdateIAPItems();
        
        if(!initialized)
        {
            Invoke("RefreshButtons", iapShopItemsRefreshRate);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;

        if (debugMode)
        {
            productsCount = controller.products.all.Length;
            Debug.Log("[IAP] IAP Manager initialized " + productsCount);
            foreach (var product in instance.controller.products.all)
            {
                Debug.Log("[IAP] " + product.metadata.localizedDescription);
            }
        }

        WelcomeUIReferences.Instance.shopUI.InitiateUpdateUI();

        // Setting initialized lets the static purchase methods proceed; disabling the component
        // keeps the Update timer idle until a purchase starts.
        initialized = true;
        enabled = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // initialized stays false here, so RefreshButtons keeps polling and InitiatePurchase only
        // shows the waiting-for-store text.
        if (debugMode)
        {
            Debug.Log("[IAP] IAP Manager initialization failed. \n" + error.ToString());
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        HideIapLoadingBackground();
        
        if (debugMode)
        {
            Debug.Log("[IAP] Purchase failed. \nReason: " + p);
        }

        // On a user cancel the reply notification is sent, pairing with the OnServerRequestSend
        // posted by InitiatePurchaseFromDelta.
        if (p == PurchaseFailureReason.UserCancelled)
        {
            NotificationCenter.Instance.OnServerRequesRecived();
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Any store answer ends the waiting state, which stops the timeout before validation
        // starts.
        HideIapLoadingBackground();

        if (debugMode)
        {
            Debug.Log("[IAP] [ProcessPurchase] Receipt: " + e.purchasedProduct.receipt);
        }

        UnifiedReceipt unifiedReceipt = null;
        try
        {
            // If parsing throws, unifiedReceipt stays null and the else branch runs.
            unifiedReceipt = JsonUtility.FromJson<UnifiedReceipt>(e.purchasedProduct.receipt);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }

        if (unifiedReceipt != null && !string.IsNullOrEmpty(unifiedReceipt.Payload))
        {
            if (debugMode)
            {
                Debug.Log("[IAP] PurchaseProcessingResult.Pending");
            }
            
            // Pending keeps the transaction open in the store until ConfirmPendingPurchase runs
            // after validation; currentlyProcessedProduct must be set before Validate reads it.
            currentlyProcessedProduct = e.purchasedProduct;
            Validate();
            return PurchaseProcessingResult.Pending;
        }
        else
        {
            Debug.LogError("[IAP] Receipt malformated / missing error");
            // Complete closes the transaction without calling Validate.
            return PurchaseProcessingResult.Complete;
        }
    }

    private void Validate()
    {
        // Posts the raw receipt string under the player's id to the process-payment endpoint; the
        // reply goes to ValidationResponseReceived or to ValidationResponseFail.
        string path = $"shop/{CognitoIdManager.Instance.GetCognitoId()}/process-payment";
        Hashtable dummyHash = new Hashtable();
        dummyHash.Add("receipt", currentlyProcessedProduct.receipt);
        
        if (debugMode)
        {
            Debug.Log("[IAP] sending request for validation, hash " + dummyHash);
        }

        HttpHelper.Instance.Request(Method.post, path, ValidationResponseReceived, ValidationResponseFail, true, dummyHash);
    }

    //server response
    private void ValidationResponseReceived(string msg)
    {
        Debug.Log("[IAP] Server validation response: " + msg);
        
        IAPPurchaseResponse response = null;
        
        try
        {
            response = JsonConvert.DeserializeObject<IAPPurchaseResponse>(msg);
        }
        catch
        {
            Debug.LogError("[IAP] Unable to deserialize server validation response.");
            AnalyticsEvent.PurchasingFailed(instance.lastProcessedItemID, "cannot deserialize validation response", true);
        }
        
        // If deserialization failed, response is null and nothing else runs, which leaves the
        // purchase pending.
        if (response != null)
        {
            if(response.error == null)
            {
                Debug.Log("[IAP] before confirmed purchase");
                // Confirmation comes first, so the store transaction is closed even if the UI and
                // follow-up steps below throw.
                controller.ConfirmPendingPurchase(currentlyProcessedProduct);
                Debug.Log("[IAP] confirmed purchase");

                NotificationCenter.Instance.OnIapValidated();
                
                // Each of the next three steps has its own try block, so a failure in one does not
                // skip the others.
                try
                {
                    WelcomeUIReferences.Instance.shopUI.InitiateUpdateUI();
                    ProfileController.Instance.GetProfile(false);
                }
                catch(Exception ex)
                {
                    Debug.LogError("[IAP] couldn't refresh shop or profile: " + ex.Message);
                }

                try
                {
                    // Deletes the gift-history entry named by the reply's historyUuid; success is
                    // logged and failure is ignored.
                    string path = $"{CurrentPlayer.Instance.GetCognitoId()}/gifts-history/{response.data.historyUuid}";

                    HttpHelper.Instance.Request(Method.delete, path,
                        e => { Debug.Log("[Loaders] succesfully delete from gift history"); },
                        e => { });
                    Debug.Log("[IAP] removed from transaction history");
                }
                catch(Exception ex)
                {
                    Debug.LogError("[IAP] couldn't remove from giftHistory: " + ex.Message);
                }

                    try
                    {
                        // Shows the popup for ShopController's currentlyProcessedItem, which
                        // InitiatePurchase or InitiatePurchaseFromDelta set.
                        ShopUI.simplePopup.Display(ShopController.Instance.currentlyProcessedItem);
                        ShopUI.simplePopup.PlayItemPurchasedAnimation();
                        Debug.Log("[IAP] Spawn Image of dimaonds");
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("[IAP] couldn't display animation: " + ex.Message);
                    }
               

                // The reward screen appears only for more than one gift: with one gift only the
                // popup above is shown, and with two or more all of them are listed.
                if(response.data.gifts.Length > 1)
                {
                    try
                    {
                        var reward = WelcomeUIReferences.Instance.rewardUI;
                        reward.SetGiftsToShow(new List<Gift>(response.data.gifts));
                        reward.DisplayContent(string.Empty);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError("[IAP] bad stuff happened: " + ex.Message);
                    }
                }

                // Reports the confirmed transaction with the product's id, currency code,
                // localized price, transaction id and receipt, and a quantity of 1.
                AnalyticsEvent.Transaction();
                Debug.Log("[IAP] Analitysa event");
                TenjinController.ReportIAP(currentlyProcessedProduct.definition.id, currentlyProcessedProduct.metadata.isoCurrencyCode, 1, (double)currentlyProcessedProduct.metadata.localizedPrice, currentlyProcessedProduct.transactionID, currentlyProcessedProduct.receipt, currentlyProcessedProduct);
                Debug.Log("[IAP] TenjinController");

            }
            else
            {
                int transactionState = 0;
                // A non-numeric code leaves transactionState at 0, which never matches.
                int.TryParse(response.error.code, out transactionState);
                // An already-processed receipt is still confirmed, so it does not stay pending,
                // and the profile is reloaded; any other error code leaves the purchase pending.
                if (transactionState == TRANSACTION_ALREADY_PROCESSED)
                {
                    Debug.LogError("transaction already confirmed");
                    controller.ConfirmPendingPurchase(currentlyProcessedProduct);
                    ProfileController.Instance.GetProfile(true);
                }

                // Logged and reported for every error code, including the already-processed case.
                Debug.LogError("[IAP] Validation failed. Reason: " + response.error.code + ": " + response.error.message);
                AnalyticsEvent.PurchasingFailed(instance.lastProcessedItemID, response.error.message, true);
            }
        }
    }

    /// <summary>
    /// A transport failure is only reported to analytics; the purchase stays pending.
    /// </summary>
    private void ValidationResponseFail(string msg)
    {
        Debug.LogError("[IAP] Server failed to respond.");
        AnalyticsEvent.PurchasingFailed(instance.lastProcessedItemID, msg, true);
    }
     #region Helpers

     private void AddProducts(ConfigurationBuilder builder, ProductScriptableObject[] products)
     {
         // The try wraps the whole loop, so an exception aborts all the products after the one
         // that threw.
         try
         {
             foreach (ProductScriptableObject p in products)
             {
                 Debug.Log("[IAP] Adding: " + p.productID);
                 
                 // An empty ID is only logged; the product is still added.
                 if (p.productID.Length < 1)
                 {
                     Debug.LogError("[IAP] " + p.name + " productID missing!");
                 }
                 
                 // The same productID is registered as the store-specific ID for each enabled
                 // store, Google Play and/or Mac App Store.
                 IDs ids = new IDs();
             
                 if (p.availableOnAndroid)
                 {
                     ids.Add(p.productID, GooglePlay.Name);
                 }
                 if (p.availableOnMac)
                 {
                     ids.Add(p.productID, MacAppStore.Name);
                 }
             
                 builder.AddProduct(p.productID, p.type, ids);
             }
             if (debugMode)
             {
                 Debug.Log("[IAP] Products successfully added");
             }
         }
         catch (Exception e)
         {
             Debug.LogError("[IAP] Unable to add products.\n" + e);
         }
     }

     public static void InitiatePurchaseFromDelta(string itemID)
     {
         // Before initialization this does nothing at all; when it runs there is no loading
         // background and no timeout.
         if (instance.initialized)
         {
             instance.controller.InitiatePurchase(itemID);
             instance.lastProcessedItemID = itemID;

             Product product = GetProduct(itemID);

             // A ShopItemConfig with currency iap and type deltaItem is built for the success
             // popup, and its title comes from the store's localized metadata.
             ShopItemConfig item = new ShopItemConfig();
             item.id = itemID;
             item.currency = "iap";
             item.title = product.metadata.localizedTitle; 
             item.type = "deltaItem";
             
             ShopController.Instance.currentlyProcessedItem = item;
             
             NotificationCenter.Instance.OnServerRequestSend();
         }
     }

     public static void InitiatePurchase(ShopItemConfig itemConfig, Image displayImage = null)
    {
        lastClickedTileImage = displayImage;

        if (instance.initialized)
        {
            if (instance.debugMode)
            {
                Debug.Log("[IAP] Purchasing: " + itemConfig.id);
            }
            instance.controller.InitiatePurchase(itemConfig.id);
            instance.lastProcessedItemID = itemConfig.id;
            // Shows the loading background and starts the timeout that Update counts down.
            instance.DisplayIapLoadingBackground();
            
            // ValidationResponseReceived reads this to show the purchased-item popup.
            ShopController.Instance.currentlyProcessedItem = itemConfig;
        }
        else
        {
            if (instance.debugMode)
            {
                Debug.Log("[IAP] Waiting for store");
            }

            string text =  Localization.GetLocalizedString("store_loading_1", "Waiting for store...");
            // Before initialization the player gets only floating text, and no purchase is queued.
            NotificationCenter.Instance.OnFloatingText(WelcomeUIReferences.Instance.transform, text, 60, 1);
        }
    }

    public static string GetProductPriceString(string id)
    {
        string priceString = null;
        if (instance != null && instance.controller != null)
        {
            // Looks up the store-specific ID, matching the IDs registered in AddProducts; the
            // result is null for an unknown ID.
            var product = instance.controller.products.WithStoreSpecificID(id);
            if (product != null)
            {
                priceString = product.metadata.localizedPriceString;
            }
            else
            {
                Debug.LogWarning("[IAP] Product missing");
            }
        }
        else
        {
            Debug.Log("Initialization failed");
        }
        return priceString;
    }

    private void DisplayIapLoadingBackground()
    {
        WelcomeUIReferences.Instance.loadingBackground.SetActive(true);
        // Resets the countdown to 30 seconds; enabling the component lets Update run it.
        instance.waitingTimeForResponseLeft = instance.maxWaitingTimeForResponse;
        instance.enabled = true;
    }

    private void HideIapLoadingBackground()
    {
        WelcomeUIReferences.Instance.loadingBackground.SetActive(false);
        // Disabling stops the countdown; the time left is kept and gets reset on the next display.
        instance.enabled = false;
    }

    private void DisplayLostConnectionPopup()
    {
        string title = Localization.GetLocalizedString("Default/connection_1", "Connection lost");
        string description = Localization.GetLocalizedString("Default/connection_3", "No response from server, check your connection");
        
        MNPopup popup = new MNPopup(title, description);
        string buttonText = Localization.GetLocalizedString("Default/OK", "Ok");
        // The OK button hides the loading background, while dismissing the popup only logs.
        popup.AddAction(buttonText, delegate {
            HideIapLoadingBackground();
        });
        
        popup.AddDismissListener(() =>
        {
            Debug.Log("Listener dismissed");
            
        });
        
        popup.Show();
    }

    public static Product GetProduct(string id)
    {
        // Null until OnInitialized stores the controller.
        if (instance.controller != null)
        {
            return instance.controller.products.WithStoreSpecificID(id);
        }

        return null;
    }
    
#endregion
}
