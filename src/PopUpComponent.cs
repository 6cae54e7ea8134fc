/*
 * A single message popup whose button destroys it. It also registers with PopupManager so the back
 * key destroys it too. Its message text serves as both the localization key and the fallback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopUpComponent : MonoBehaviour {

	public TextMeshProUGUI text;
	public Image img;
	public Button button;

	[SerializeField] TextMeshProUGUI Title;
	[SerializeField] TextMeshProUGUI CloseButtonText;

 	void Start () {
		button.onClick.AddListener(() => {
			Destroy(gameObject);
		});
		Title.text = Localization.GetLocalizedString("Shared/info", "Info");
		CloseButtonText.text = Localization.GetLocalizedString("Shared/close", "Close");
		// Needs PopupManager to have initialised its static collections before this Start runs.
		PopupManager.AddOpenPopup(gameObject, () => Destroy(gameObject));
	}

	public void Set(string t, Sprite spr, StringConvert convert)
	{
		Localization.SetLocalizedString(text, t, t, convert);
		img.sprite = spr;
	}

	public void AddAction(UnityAction action)
	{
		button.onClick.AddListener(action);
	}
}
