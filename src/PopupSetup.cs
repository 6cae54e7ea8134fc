/*
 * Configures a reusable popup from values stored by setter calls. The setters only record values.
 * Init applies them to the UI, wires the button and leaves the popup hidden, so the setters must
 * come before Init and the caller shows the popup afterwards. A click runs the given action and
 * then hides the popup.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;

public class PopupSetup : MonoBehaviour
{
    public GameObject popup;
    public Button button;
    public Button closePopupButton;
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI descriptionText;
    public GameObject descryptionTextObject;
    public TextMeshProUGUI buttonText;
    public Image MainImage;
    public Image OverMainImage;
    public Image purchaseButtonImage;

    /// <summary>
    /// Defaults used when the matching setter is not called before Init: zero positions, font size
    /// 45, close button shown and main image hidden.
    /// </summary>
    private Vector2 descriptionPos = new Vector2(0, 0);
    private Vector2 imagePos = new Vector2(0, 0);
    private int descriptionTextSize = 45;
    private bool closePopupButtonActive = true;
    private string title;
    private string description;
    private string purchaseButtonText;
    private bool imageActive = false;
    private UnityEngine.Events.UnityAction clickListener;

    public void Init(Action onClick)
    {
        itemName.text = title;
        descriptionText.text = description;
        descriptionText.fontSize = descriptionTextSize;
        descryptionTextObject.GetComponent<RectTransform>().anchoredPosition = descriptionPos;
        MainImage.gameObject.SetActive(imageActive);
        MainImage.gameObject.GetComponent<RectTransform>().anchoredPosition = imagePos;
        // Init always hides OverMainImage and the purchase button image, and no setter here turns
        // them on.
        OverMainImage.gameObject.SetActive(false);
        // Each Init call replaces the listener added by the previous call, so a click runs onClick
        // once.
        if (clickListener != null) button.onClick.RemoveListener(clickListener);
        clickListener = () =>
        {
            // onClick runs first; if it throws, the hide below is not reached and the popup stays
            // open.
            onClick();
            popup.SetActive(false);
        };
        button.onClick.AddListener(clickListener);
        buttonText.text = purchaseButtonText;
        purchaseButtonImage.gameObject.SetActive(false);
        closePopupButton.gameObject.SetActive(closePopupButtonActive);
        popup.SetActive(false);
    }

    public void SetTitle(string Title)
    {
        this.title = Title;
    }

    public void SetDescription(string Description)
    {
        this.description = Description;
    }

    public void SetPurchaseButtonText(string PurchaseButtonText)
    {
        this.purchaseButtonText = PurchaseButtonText;
    }

    public void SetDescriptionPos(Vector2 pos)
    {
        descriptionPos = pos;
    }

    public void SetDescriptionTextSize(int fontSize)
    {
        descriptionTextSize = fontSize;
    }

    public void SetClosePopupActive(bool active)
    {
        closePopupButtonActive = active;
    }

    public void SetImageActive(bool active)
    {
        imageActive = active;
    }

    public void SetImagePos(Vector2 pos)
    {
        imagePos = pos;
    }
}
