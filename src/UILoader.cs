/*
 * Binds a sprite by name from one of the static sprite atlases to this object's Image or
 * SpriteRenderer. Load picks the atlas from flags and the active scene name, then binds the
 * sprite. It runs when the welcome, gameplay or summary graphics finish loading (and the booster
 * graphics, on customization screens), and optionally on Start or OnEnable. UI images still on the
 * default UI material are switched to one shared Sprites/Default material created on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using UnityEngine.U2D;

using Facebook.Unity;
using UnityEngine.SceneManagement;

//this class attaches to image components and loads their sprites from sprite atlases
public class UILoader : MonoBehaviour
{

	public string spriteName;
	private SpriteAtlas atlas;
    /// <summary>
    /// Shared by every UILoader; created once in BindSprite and reused afterwards.
    /// </summary>
    public static Material globalUIMaterial;
    public static bool hasGlobalMaterialBeenGenerated = false;
	public bool loadOnEnable;

	public bool loadOnStart;
	public bool customizationScreen;
	public bool sharedAsset;

    
	void Start()
	{
		// Each subscription here is undone in OnDestroy under the same customizationScreen
		// condition, so that flag must not change in between.
		NotificationCenter.Instance.WelcomeGraphicsLoadedEvent += Load;
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent += Load;
		NotificationCenter.Instance.SummaryGraphicsLoadedEvent += Load;
		if (customizationScreen)
		{
			NotificationCenter.Instance.BoosterGraphicsLoadedEvent += Load;
		}

		// Exceptions from this early Load are swallowed; the loaded events above trigger another
		// attempt.
		if (loadOnStart)
			try
			{
				Load();
			}catch{}
	}

	void OnEnable()
	{
		// Unity calls OnEnable before Start, so on the first enable this runs before the event
		// subscriptions exist.
		if (loadOnEnable)
			try
			{
				Load();
			} catch {}
	}

	void BindSprite()
	{
        try
		{
			Sprite sp = atlas.GetSprite(spriteName);

			//if this sprite resides on the UI, let it run
			if (gameObject.GetComponent<Image>()!=null)
			{
				// Outside TutorialScene, images on the default UI material also get the shared
				// material; in TutorialScene only the sprite is set.
				if(SceneManager.GetActiveScene().name != "TutorialScene")
				{
					GetComponent<Image>().sprite = atlas.GetSprite(spriteName);
					if (GetComponent<Image>().material.name == "UI/Default" || GetComponent<Image>().material.name == null)
					{
                        if (!hasGlobalMaterialBeenGenerated)
                        {
                            globalUIMaterial = new Material(Shader.Find("Sprites/Default"));
                            hasGlobalMaterialBeenGenerated = true;
                        }
						
                        GetComponent<Image>().material = globalUIMaterial;
					}
				}
				else
				{
					GetComponent<Image>().sprite = atlas.GetSprite(spriteName);
				}
			}
			//if this sprite is supposed to load on 2D objects, let it run
			if (gameObject.GetComponent<SpriteRenderer>()!=null)
			{
				GetComponent<SpriteRenderer>().sprite = atlas.GetSprite(spriteName);
			}
		}
		
		catch(Exception e)
		{
			Debug.LogError(String.Format("Sprite could not have been loaded from atlas: {0} . Exception: {1}; {2}", spriteName, e.Message, gameObject.name));
		}
	}


	Sprite SetAtlasUntilYouShitThySelf(string _spriteName)
	{
        atlas = BoosterBundleConfig.atlas;
        Sprite sp = atlas.GetSprite(_spriteName);
        if (sp != null)
		{
			return sp;
		}
		
		//try loading gameplay ui
        atlas = GameplayGraphicsConfig.ui;
        sp = atlas.GetSprite(_spriteName);
		if (sp != null)
		{
			return sp;
		}
        
        //try loading welcome ui
        atlas = WelcomeGraphicsConfig.ui;
        sp = atlas.GetSprite(_spriteName);
        if (sp != null)
        {
	        return sp;
        }
        
        //try loading summary ui
        atlas = SummaryGraphicsConfig.ui;
        sp = atlas.GetSprite(_spriteName);
        if (sp != null)
        {
	        return sp;
        }

        //try loading shared ui
        atlas = SharedGraphics.shared;
        sp = atlas.GetSprite(_spriteName);
        if (sp != null)
        {
	        return sp;
        }
        
		return null;
	}

	void SetAtlas()
	{
		// The last matching rule wins, so sharedAsset overrides every other choice. If no rule
		// matches, atlas keeps the value from the previous Load, which is null on the first call.
		if (customizationScreen)
		{
			atlas = BoosterBundleConfig.atlas;
		}
		else
		{
			if (SceneManager.GetActiveScene().name.Equals("GameplayScene") || SceneManager.GetActiveScene().name.Equals("TutorialScene"))
			{
				atlas = GameplayGraphicsConfig.ui;
			}
			if (SceneManager.GetActiveScene().name.Equals("WelcomeScene"))
			{
				atlas = WelcomeGraphicsConfig.ui;
			}
			if (SceneManager.GetActiveScene().name.Equals("SummaryScene"))
			{
				atlas = SummaryGraphicsConfig.ui;
			}
		}
		
		if (sharedAsset)
		{
			atlas = SharedGraphics.shared;
		}
	}


	public void Load()
	{
		// Objects showing these two sprites are deactivated, yet their sprite is still bound
		// below.
		if(spriteName == "booster_bg_glow" || spriteName == "badge_diamond"){
			gameObject.SetActive(false);
		}			
		SetAtlas();
		if (atlas != null)
		{
			BindSprite();
		}
		else{
			Debug.Log("Sprite "+ spriteName + " couldn't be loaded: sprite atlas has not yet been set");
		}
	}





	void OnDestroy()
	{
		NotificationCenter.Instance.GameplayGraphicsLoadedEvent -= Load;
		NotificationCenter.Instance.WelcomeGraphicsLoadedEvent -= Load;
		NotificationCenter.Instance.SummaryGraphicsLoadedEvent -= Load;
		
		if (customizationScreen)
		{
			NotificationCenter.Instance.BoosterGraphicsLoadedEvent -= Load;
		}
	}
}
