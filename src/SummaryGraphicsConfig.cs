/*
 * Static holder for the summary screen's UI atlas, set by SummaryScreenLoad.
 */
using UnityEngine;
using UnityEngine.U2D;

public class SummaryGraphicsConfig
{
	public static SpriteAtlas ui;
}
