// GET GRAPHICS ASSETS FROM THE ASSET BUNDLE
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

/// <summary>
/// Loads the level, gameplay UI, booster and (outside the tutorial) chat bundles for gameplay. It
/// stores their assets in static configs and reports progress through loader steps.
/// </summary>
public class GamePlaySceneLoad : MonoBehaviour
{
	/// <summary>
	/// The bundles are kept so OnDestroy can unload them together with the assets loaded from them.
	/// </summary>
	private AssetBundle levelBundle;
	private AssetBundle uiBundle;
	private AssetBundle boosterBundle;
	private AssetBundle chatBundle;
	private bool uiReady;
	private bool worldReady;

	public GameObject canvas;

	/// <summary>
	/// The screen is undarkened only once both of these flags are true; see TryUndarken.
	/// </summary>
	private bool boostersLoaded;
	private bool gameplayGfxLoaded;

	private void Awake()
	{
		// Load runs from Start and again each time this tutorial event fires. OnDestroy removes
		// this handler.
		NotificationCenter.Instance.TutorialLoadBundles += Load;
	}

	void Start()
	{
		Load();
	}

	void Load()
	{
		// These are reset so that a repeated load waits again for both booster and gameplay
		// graphics.
		boostersLoaded = false;
		gameplayGfxLoaded = false;
		
		Scene currentScene = SceneManager.GetActiveScene();
		
		if (currentScene.name != "TutorialScene")
		{
			NotificationCenter.Instance.OnInitializeLoader(2f);
		}
		else
		{
			// The tutorial scene sets the language from the device and passes 4 rather than 2 to
			// the loader.
			Localization.SetLanguageByDeviceLang();
			NotificationCenter.Instance.OnInitializeLoader(4f);
		}

		// The level bundle's name comes from the stored preferences.
		LoadBundle(PreferencesConfig.preferences.assetbundle);
		LoadUI();

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TutorialScene")
		{ 
			// Chat icons are skipped in the tutorial scene, which matches the scene check in
			// OnDestroy.
			LoadChatIcons();
		}

		LoadBoosters();
	}

	void OnDestroy()
	{
		
		NotificationCenter.Instance.TutorialLoadBundles -= Load;
		
		if (levelBundle)
		{
			// Unload(true) also destroys the assets loaded from the bundle, so the textures and
			// atlases stored in the static configs go with it.
			levelBundle.Unload(true);
		}

		if (uiBundle)
		{
			uiBundle.Unload(true);
		}

		if (boosterBundle)
		{
			boosterBundle.Unload(true);
		}

		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "TutorialScene")
		{
			if (chatBundle)
			{
				chatBundle.Unload(true);
			}
		}
	}

	public void LoadChatIcons()
	{
		Debug.Log("Loading emoji...");

		var emojiBundleId = "emojibundle";
		// The try covers only starting the request. The callback runs later, and errors inside it
		// are not caught here.
		try
		{
			AssetBundleActions.Instance.RequestForAssetBundle(emojiBundleId, (www) =>
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
					www.Dispose();
				}
				else
				{
					var r = www.assetBundle;
					// The bundle is kept so OnDestroy can unload it.
					chatBundle = r;
					var atlas = (SpriteAtlas)r.LoadAsset("emojiAtlas", typeof(SpriteAtlas));
					Debug.Log("Chat atlas loaded!");
					GameplayGraphicsConfig.chatAtlas = atlas;
					NotificationCenter.Instance.OnChatGraphicsLoaded();
					Debug.Log("Chat icons loaded successfully " + atlas.spriteCount);
				}
			});
		}
		catch (System.Exception e)
		{
			NotificationCenter.Instance.OnShowNotification(e.Message);
		}
	}

	public void LoadBoosters()
	{
		Debug.Log("Loading boosters...");

		string boostersBundleId = "boosters";

		try
		{
			AssetBundleActions.Instance.RequestForAssetBundle(boostersBundleId, (www) =>
			{
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.error);
					NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
				}
				else
				{
					var r = www.assetBundle;
					var atlas = (SpriteAtlas)r.LoadAsset("Atlas", typeof(SpriteAtlas));
					BoosterBundleConfig.loaded = true;
					BoosterBundleConfig.atlas = atlas;
					boosterBundle = r;
					NotifyUIBooster();
					Debug.Log("Boosters loaded successfully " + atlas.spriteCount);
				}
			});
		}
		catch (System.Exception e)
		{
			NotificationCenter.Instance.OnShowNotification(e.Message);
		}
	}

	private void NotifyUI()
	{
		Debug.Log("[GAMEPLAY LOAD] All assets ready");
		// Invoke calls by method name after 0.2 s. Renaming OnUILoaded, OnBundleLoaded or
		// OnBoostersLoaded would silently stop these calls.
		Invoke("OnUILoaded", 0.2f);
	}

	private void NotifyUIBundle()
	{
		Debug.Log("[GAMEPLAY LOAD] All bundle assets ready");
		Invoke("OnBundleLoaded", 0.2f);
	}

	private void NotifyUIBooster()
	{
		Debug.Log("[GAMEPLAY LOAD] All booster assets ready");
		Invoke("OnBoostersLoaded", 0.2f);
	}

	void TryUndarken()
	{
		// Whichever of UI or boosters finishes last triggers the undarkening.
		if(boostersLoaded && gameplayGfxLoaded == true)
			NotificationCenter.Instance.OnUndarkenScreen();
	}

	void OnChatLoaded()
	{
		NotificationCenter.Instance.OnLoaderNextStep();
		NotificationCenter.Instance.OnChatGraphicsLoaded();
	}

	void OnBoostersLoaded()
	{
		NotificationCenter.Instance.OnLoaderNextStep();
		NotificationCenter.Instance.OnBoosterGraphicsLoaded();
		boostersLoaded = true;
		TryUndarken();
	}

	void OnUILoaded()
	{
		NotificationCenter.Instance.OnLoaderNextStep();
		NotificationCenter.Instance.OnGameplayGraphicsLoaded();
		gameplayGfxLoaded = true;
		TryUndarken();
	}

	void OnBundleLoaded()
	{
		NotificationCenter.Instance.OnLoaderNextStep();
		NotificationCenter.Instance.OnGameplayBundleLoaded();
	}

	/// <summary>
	/// Loads the UI atlas from Resources instead of a bundle, then follows the same NotifyUI path
	/// as LoadUI.
	/// </summary>
	public void LoadUIEditor()
	{
		Debug.Log("Loading gameplay ui...");
		SpriteAtlas atlas = (SpriteAtlas)Resources.Load("GameplayUI\\GameplayUIAtlas", typeof(SpriteAtlas));
		GameplayGraphicsConfig.ui = atlas;
		uiReady = true;
		NotifyUI();
		Debug.Log("[GAMEPLAY LOAD] UI loaded successfully (from resources)");
	}

	public void LoadUI()
	{
		string gameplayUIBundleId = "gameplayui";

		AssetBundleActions.Instance.RequestForAssetBundle(gameplayUIBundleId, (www) =>
		{
			// On failure only a notification is shown and NotifyUI is not called, so
			// gameplayGfxLoaded stays false and the screen stays dark.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error);
				NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
			}
			else
			{
				var r = www.assetBundle;
				uiBundle = r;
				GameplayGraphicsConfig.uiBundle = r;
				GetUI();
				uiReady = true;
				NotifyUI();
			}
		});

	}
	public void LoadBundle(string levelName)
	{
		string levelBundleId = levelName;

		AssetBundleActions.Instance.RequestForAssetBundle(levelBundleId, (www) =>
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError(www.error);
				NotificationCenter.Instance.OnShowNotification("Failed: " + www.error);
			}
			else
			{
				// levelBundle must be assigned before GetIcons, GetBackground and GetFront run,
				// because all three read it.
				var r = www.assetBundle;
				levelBundle = r;
				GameplayGraphicsConfig.bundle = r;
				GetIcons();
				GetBackground();
				GetFront();
				worldReady = true;
				NotifyUIBundle();
			}
		});
	}

	/// <summary>
	/// Finds the highest numeric asset file name, then loads textures 0 to highest by name into an
	/// array indexed by ID. Assets ".../3.png" and ".../7.png" give an array of 8, and slots whose
	/// name is not in the bundle come back null.
	/// </summary>
	public void GetIcons()
	{

		string[] names = levelBundle.GetAllAssetNames();

		int highest = 0;

		for (int x = 0; x < names.Length; x++)
		{
			string[] s = names[x].Split('/');
			string name = s[s.Length - 1];
			// Strips the last four characters, which matches an extension such as ".png".
			name = name.Remove(name.Length - 4);

			int ID;
			// Names that are not numbers are ignored. If none are numeric, highest stays 0 and a
			// one-slot array is built.
			if (int.TryParse(name, out ID) == true && ID > highest)
			{
				highest = ID;
			}
		}

		Texture[] textures = new Texture[highest + 1];

		for (int x = 0; x <= highest; x++)
		{
			textures[x] = (Texture)levelBundle.LoadAsset(x + "", typeof(Texture));
		}
	
		GameplayGraphicsConfig.textures = textures;
		Debug.Log("[TEXTURE LOADING] Textures loaded from assetbundle: " + textures.Length + " " + textures[1] + " " + textures[2]);
	}

	public void GetBackground()
	{
		Object o = levelBundle.LoadAsset("Background");

		Debug.Log("BACKGROUND" + o.name);
		
		GameObject bg = (GameObject)(GameObject.Instantiate(o,canvas.transform));

		Debug.Log(bg.transform.name);
		// The background is created under the canvas and moved to the first sibling, so it draws
		// behind the other children.
		bg.transform.SetAsFirstSibling();

		Debug.Log("[GAMEPLAY LOAD] Background loaded from assetbundle: " + o.name);
	}

	public void GetUI()
	{
		// uiBundle must already be set; LoadUI assigns it before calling this.
		SpriteAtlas atlas = (SpriteAtlas)uiBundle.LoadAsset("GameplayUIAtlas", typeof(SpriteAtlas));
		Debug.Log("[GAMEPLAY LOAD] Atlas " + atlas.spriteCount);
		GameplayGraphicsConfig.ui = atlas;
		Debug.Log("[GAMEPLAY LOAD] UI loaded from assetbundle: " + atlas.name);
	}

	public void GetFront()
	{
		Texture o = (Texture)levelBundle.LoadAsset("Front", typeof(Texture));
		GameplayGraphicsConfig.front = o;
		Debug.Log("[GAMEPLAY LOAD] Front loaded from assetbundle: " + o.name);
	}
}
