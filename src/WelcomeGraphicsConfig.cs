/*
 * Static welcome-scene atlases, filled by WelcomeSceneLoad once their bundles load.
 */
using UnityEngine;

using UnityEngine.U2D;

public class WelcomeGraphicsConfig
{
	public static SpriteAtlas ui;
	public static SpriteAtlas shop;
	public static SpriteAtlas emoji;
}
