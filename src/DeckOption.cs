/*
 * A clickable deck entry: the text it shows is the deck name, and a click stores that name as the
 * chosen deck in both the user profile and the saved preferences and tints the entry gray until
 * UnClick restores the colour cached in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DeckOption : MonoBehaviour, IPointerClickHandler
{
	public Text textField;
    public Image imageField;
    private Color mainColor;

    private string deck;

    // Use this for initialization
    void Start()
    {
        mainColor = GetComponent<Image>().color;
    }

    public void ChangeText(string text)
    {
        textField.text = text;
        // The shown label is also the value saved on click, so the text passed here must be the
        // deck's identifier.
        deck = text;
    }

    public void ChangeImage(Sprite img) {
        imageField.sprite = img;
    }

    public void UnClick()
    {
        transform.GetComponent<Image>().color = mainColor;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Raises the deck-clicked notification before saving the choice and marking this option
        // gray.
        NotificationCenter.Instance.OnDeckOptionClicked();
        ProfileConfig.userProfile.deck = deck;
        PreferencesConfig.preferences.deck = deck;
        transform.GetComponent<Image>().color = Color.gray;
    }
}
