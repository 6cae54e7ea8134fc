/*
 * Drives welcome-scene loading: it requests the welcome UI, emoji and shop asset bundles,
 * publishes their sprite atlases in WelcomeGraphicsConfig, and raises the welcome-graphics-loaded
 * event once all three are ready. The loader is set up with three steps, and each finished bundle
 * advances it by one through NotifyUI. Start also plays the main theme, queries unseen gift
 * transactions and hooks the shop-purchase event so those transactions are shown one at a time.
 * Bundles are kept in fields and unloaded, together with their loaded assets, when the object is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.Assertions;


using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class WelcomeSceneLoad : MonoBehaviour
{
	
	private bool debug = false;
	
	AssetBundle uiBundle;
	AssetBundle chatBundle;
	AssetBundle shopBundle;

	/// <summary>
	/// Set only by successful loads; a bundle that reports an error leaves its flag false, so the
	/// welcome-graphics event never fires.
	/// </summary>
	private bool uiReady;
	private bool shopReady;
	private bool chatReady;


    void Start()
    {

	    ProfileController.Instance.profileLoaded = false;
		Debug.Log("loading scene started");
		
		// Three matches the three NotifyUI calls made by the UI, chat and shop steps.
		NotificationCenter.Instance.OnInitializeLoader(3);
        LoadUI();

		// In the tutorial scene the chat bundle is not requested, so its step is marked ready at once.
		if(SceneManager.GetActiveScene().name != "TutorialScene")
		{
			LoadChatIcons();
		}
		else
		{
			chatReady = true;
			NotifyUI();
		}
		LoadShop();

		AudioMgr.instance.PlayMainTheme();

		CheckUnseenTransactions();

		CardUpgradeController.Instance.GenerateCardEnergyGainConfig();

		// Each finished shop purchase shows the next unseen transaction.
		NotificationCenter.Instance.ShopPurchaseEnd += nextUnseenTransaction;
    }
    
    void OnEnable()
    {
	    // Forces a full garbage collection every time this component is enabled.
	    System.GC.Collect();
    }

    void OnDestroy()
    {
	    if (uiBundle != null)
		    uiBundle.Unload(true);

	    // In TutorialScene the chat bundle is never requested, so there is nothing to unload.
	    if(SceneManager.GetActiveScene().name != "TutorialScene" && chatBundle != null)
	    {
		    chatBundle.Unload(true);
	    }
	    if (shopBundle != null)
		    shopBundle.Unload(true);

	    NotificationCenter.Instance.ShopPurchaseEnd -= nextUnseenTransaction;
    }

    /// <summary>
    /// Advances the loader by one step per call and raises OnWelcomeGraphicsLoaded only on a call
    /// that finds all three flags set.
    /// </summary>
    void NotifyUI()
    {
	    NotificationCenter.Instance.OnLoaderNextStep();
        if (uiReady && shopReady && chatReady)
        {
	        NotificationCenter.Instance.OnWelcomeGraphicsLoaded();
	        Debug.Log("loading scene ended");
        }
	}

	public void LoadShop()
	{
		if(debug)
			Debug.Log("Loading shop...");
		
		var bundleId = "shopbundle";
		AssetBundleActions.Instance.RequestForAssetBundle(bundleId, (www) =>
        {
	        if (!string.IsNullOrEmpty(www.error))
	        {
		        NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
		        www.Dispose();
		        return;
	        }
	        var loadedAssetBundle = www.assetBundle;
	        shopBundle = loadedAssetBundle;

	        // The bundle must contain a SpriteAtlas named shopAtlas; otherwise LoadAsset returns
	        // null and reading spriteCount throws.
	        SpriteAtlas shopAtlas = (SpriteAtlas)shopBundle.LoadAsset("shopAtlas", typeof(SpriteAtlas));
	        
	        Sprite[] assets = new Sprite[shopAtlas.spriteCount];
	        shopAtlas.GetSprites(assets);
            
	        WelcomeGraphicsConfig.shop = shopAtlas;
	        if(debug)

			Debug.Log("Shop loaded successfully "+shopAtlas.spriteCount);
			shopReady = true;
	        NotifyUI();
        });

	}

	public void LoadChatIcons()
	{
		if(debug)
			Debug.Log("Loading emoji...");
		
		var bundleId = "emojibundle";
		try
		{
			AssetBundleActions.Instance.RequestForAssetBundle(bundleId, (www) =>
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
					www.Dispose();
					return;
				}
				var loadedAssetBundle = www.assetBundle;
				chatBundle = loadedAssetBundle;

				SpriteAtlas chatAtlas = (SpriteAtlas)chatBundle.LoadAsset("emojiAtlas", typeof(SpriteAtlas));
				WelcomeGraphicsConfig.emoji = chatAtlas;
				
				if(debug)
					Debug.Log("Chat icons loaded successfully "+chatAtlas.spriteCount);
				chatReady = true;
				NotifyUI();
			});
		}
		catch (Exception e)
		{
			NotificationCenter.Instance.OnShowNotification(e.Message);
		}
		
	}

	/// <summary>
	/// Fills BoosterBundleConfig rather than WelcomeGraphicsConfig and takes no part in the
	/// three-step loader count.
	/// </summary>
	public void LoadBoosters()
	{
		var bundleId = "boosters";
		try
		{
			AssetBundleActions.Instance.RequestForAssetBundle(bundleId, (www) =>
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					if (debug)
						Debug.LogError(www.error);
					NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
					return;
				} 
				var loadedAssetBundle = www.assetBundle;
				uiBundle = loadedAssetBundle; 
				SpriteAtlas boosterAtlas = (SpriteAtlas)uiBundle.LoadAsset("Atlas", typeof(SpriteAtlas));

				BoosterBundleConfig.loaded = true;
				BoosterBundleConfig.atlas = boosterAtlas;
				
				if(debug)
					Debug.Log("Boosters loaded successfully "+boosterAtlas.spriteCount);
			});
		}
		catch (Exception e)
		{
			NotificationCenter.Instance.OnShowNotification(e.Message);
		}
	}

	public void LoadUI()
	{
		var bundleId = "welcomeui";

		NotificationCenter.Instance.OnShowNotification("Start");
		
		try
		{
			AssetBundleActions.Instance.RequestForAssetBundle(bundleId, (www) =>
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					if (debug)
						Debug.LogError(www.error);
					NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
					return;
				} 
				var loadedAssetBundle = www.assetBundle;
				uiBundle = loadedAssetBundle;

				// Reading index 1 requires the bundle to hold at least two assets.
				NotificationCenter.Instance.OnShowNotification("Loading: " + uiBundle.name + ", " + uiBundle.GetAllAssetNames()[1]);

				foreach (var name in uiBundle.GetAllAssetNames())
				{
					if(debug)
					    Debug.Log ("loaded " + name);
				}
				
				GetUI();
				uiReady = true;
				NotifyUI();

				if(debug)
					Debug.Log("UI loaded successfully");
			});
		}
		catch (Exception e)
		{
			NotificationCenter.Instance.OnShowNotification(e.Message);
		}

			
		
	}

	public void LoadUIEditor()
	{
		// Loads the welcome atlas from Resources instead of a bundle, then counts as the UI step
		// just as LoadUI does.
		var atlas = (SpriteAtlas)Resources.Load("WelcomeUI\\WelcomeUIAtlas", typeof (SpriteAtlas));
		WelcomeGraphicsConfig.ui = atlas;
		uiReady = true;
		NotifyUI();
		if(debug)
			Debug.Log("UI loaded successfully (from resources)");
		
	}

	public void GetUI()
	{
		SpriteAtlas mainAtlas = (SpriteAtlas)uiBundle.LoadAsset("WelcomeUIAtlas", typeof(SpriteAtlas));
		WelcomeGraphicsConfig.ui = mainAtlas;
	}
	
	
	// unseen transaction related callbacks and methods. about rarely but it happens
	
	private void CheckUnseenTransactions()
	{
		// Loaders are hidden only while the request is issued and shown again right after the call
		// returns.
		NotificationCenter.Instance.ShowLoaders = false;
		HttpHelper.Instance.Request(Method.get, $"{CurrentPlayer.Instance.GetCognitoId()}/gifts-history", 
			UnseenTransactionRequestSucces, UnseenTransactionRequestFalied, false);
		NotificationCenter.Instance.ShowLoaders = true;
	}
	
	/// <summary>
	/// Shared across instances; each purchase end pops the next pending transaction.
	/// </summary>
	private static Stack<TransactionData> unseenTransaction;

	public static void nextUnseenTransaction()
	{
		
		if (unseenTransaction != null && unseenTransaction.Count > 0)
		{
			// A Stack built from the response array pops in reverse order: for data [A, B, C], C
			// is shown first, then B, then A.
			var transaction = unseenTransaction.Pop();
			CorrutineHelper.Instance.StartCoroutine(GiftController.Instance.UpdateUnseenTransactions(transaction));
		}
	}

	private void UnseenTransactionRequestSucces(string response)
	{
		try
		{
			var responseObject = JsonConvert.DeserializeObject<TransactionDataResult>(response);
			// Replaces any earlier pending set and shows the first transaction at once; the rest
			// wait for ShopPurchaseEnd.
			unseenTransaction = new Stack<TransactionData>(responseObject.data);
			nextUnseenTransaction();
		}
		catch (Exception e)
		{
			// Malformed JSON, or a null data array that the Stack constructor rejects, ends here
			// and nothing is shown.
			Debug.LogError("[UnseenTrans]Json deserialization failed: " + e.Message);
			Debug.LogError(response);
		}
	}

	private void UnseenTransactionRequestFalied(string response)
	{
		Debug.LogError("[UnseenTrans] Failed to get response");
	}
}
