/*
 * Fills a shop price button with a localized price, a currency icon picked by comparing the
 * currency string to the coin and diamond price type names, and, if one is given, a new click
 * handler. SetPlainText shows text with the icon hidden, and SetImage shows a UI sprite in the
 * icon slot with the text cleared. Each setter applies the font size first and calls Resize last.
 */
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopPriceButton : MonoBehaviour {
	public TextMeshProUGUI buttonText;
	public Image currencyImage;
	public float currencySpriteOffset;
	[SerializeField]
	private Button buttonComponent;
	private float buttonMarginSize = 200f;
	private RectTransform rTransform;
	private float defaultTextSize = -1f;
	private Vector3 defaultImagePosition;

	private void Awake() {
		// Captured once so that UpdateButton can move the icon back to its starting spot before
		// each update.
		defaultImagePosition = currencyImage.rectTransform.localPosition;
	}

	public void UpdateButton(string text, string currency, float textSize = -1f, UnityEngine.Events.UnityAction onClick = null) {
		SetFontSize(textSize);
		buttonText.text = Localization.GetLocalizedNumber(text);
		if (currencyImage != null) {
			currencyImage.rectTransform.localPosition = defaultImagePosition;
			Sprite sprite = null;
			// Any currency other than the two price type names leaves sprite null, which disables
			// the icon below while keeping its previous sprite.
			if (currency == ShopItem.PriceType.coins.ToString()) {
				sprite = SharedGraphics.shared.GetSprite("Coin_BIG");
			} else if (currency == ShopItem.PriceType.diamonds.ToString()) {
				sprite = SharedGraphics.shared.GetSprite("icon_diamond");
			}

			if (sprite != null) {
				currencyImage.sprite = sprite;
			}
			currencyImage.enabled =  sprite != null;
		}

		//Updating onClick method
		if (onClick != null) {
			// Handlers are replaced only when onClick is given; passing null keeps whatever
			// listeners the button already has.
			buttonComponent.RemoveAllOnClickListeners();
			buttonComponent.onClick.AddListener(delegate { onClick(); });
		}

		Resize();
	}

	public void SetPlainText(string text, float textSize = -1f) {
		SetFontSize(textSize);
		// Unlike UpdateButton, this also reactivates the button object.
		gameObject.SetActive(true);
		buttonText.text = text;
		if (currencyImage) {
			currencyImage.enabled = false;
		}
		Resize();
	}

	/// <summary>
	/// Reuses the currency icon slot for any sprite from the UI sheet; the icon's enabled flag is
	/// not changed here.
	/// </summary>
	public void SetImage(string imageID, Vector3 localPosition) {
		Sprite sprite = WelcomeGraphicsConfig.ui.GetSprite(imageID);
		if (sprite != null) {
			currencyImage.sprite = sprite;
		}
		buttonText.text = string.Empty;
		Resize();
	}

	private void SetFontSize(float textSize) {
	}

	private void Resize() {
	}

	public void DisplayShopIcon(){
		SetImage("shop_icon", new Vector3(0f, 30f, 0f));
	}
}
