/*
 * Creates message popups from a prefab under a canvas. The first instance to start becomes the
 * shared Instance, and only the most recent popup is remembered for Hide.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopUp : UnityEngine.MonoBehaviour {

	public Transform canvas;
	public PopUpComponent prefab;
	private PopUpComponent current;

	public static PopUp Instance;

	// Use this for initialization
	void Start () {
		if (Instance == null) Instance = this;
	}
	
	public void Show(string message, Sprite image, StringConvert convert)
	{
		var popup = Instantiate(prefab, canvas);
		popup.Set(message, image, convert);
		current = popup;
	}

	public void Hide()
	{
		Destroy(current.gameObject);
	}

	public void Show(string message, Sprite image, UnityAction action, StringConvert convert)
	{
		Show(message, image, convert);
		// The extra action is added after Set, next to the close listener that the popup adds for
		// itself.
		current.AddAction(action);
	}
}
