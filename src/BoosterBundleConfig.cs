/*
 * Static booster atlas and loaded flag, filled by WelcomeSceneLoad.LoadBoosters and read by
 * UILoader.
 */
using UnityEngine;
using UnityEngine.U2D;

public class BoosterBundleConfig
{

	public static bool loaded;
	
	public static SpriteAtlas atlas;

}
