/*
 * Swaps a toggle's background sprite by looking up the on or off name's current value in the
 * shared graphics store on each change.
 */
using ScriptableObjectsArchitecture;
using UnityEngine;
using UnityEngine.UI;

public class SpriteToggleUI : MonoBehaviour 
{
	[SerializeField]
	private Image toggleBg;
	[SerializeField]
	private StringReference onStateSpriteName;
	[SerializeField]
	private StringReference offStateSpriteName;

	public void OnToggle ( bool isON )
	{
		toggleBg.sprite = SharedGraphics.shared.GetSprite ( isON ? onStateSpriteName.Value : offStateSpriteName.Value );
	}
}
