using TMPro;
using UnityEngine;

public class CoinGiftBoxComponent : MonoBehaviour
{

    public TextMeshProUGUI mainText;
    public TextMeshProUGUI optionalText;
    public Transform optionalTextPanel;

    [Header("Static Text")]
    [SerializeField] private TextMeshProUGUI titleText;

    private void Awake()
    {
        if(titleText != null)
        {
            titleText.text = Localization.GetLocalizedString("Gameplay/win", "WIN");
        }
    }

    /// <summary>
    /// With no optional text its panel is hidden, but passing text never shows it again.
    /// </summary>
    public void Display(string main, string optional = null)
    {
        mainText.text = Localization.GetLocalizedNumber(main);

        if (optional == null)
        {
            optionalTextPanel.gameObject.SetActive(false);
        }
        else
        {
            optionalText.text = optional;
        }
    }
}
