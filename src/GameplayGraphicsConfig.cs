/*
 * Static holders that GamePlaySceneLoad fills: the level and UI bundles, the front texture, icon
 * textures indexed by numeric ID, and the UI and chat atlases.
 */
using UnityEngine;
using UnityEngine.U2D;

public class GameplayGraphicsConfig
{
	public static AssetBundle bundle;
	public static AssetBundle uiBundle;
	public static GameObject background;
	public static Texture front;
	public static SpriteAtlas icons;
	public static Texture[] textures;

	public static SpriteAtlas ui;

	public static Transform loadingAnimation;

	public static SpriteAtlas chatAtlas;
	public static Sprite[] chatIcons;
	public static string[] chatTexts;
}
