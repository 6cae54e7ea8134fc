/*
 * Opens an info popup for one booster. It parses the booster's type name into BoosterType and
 * reads the title, description and icons for that type from BoostersConfig. It then registers
 * Close with PopupManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CollectionBoosterPopup : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI popupTitle;
    private TextMeshProUGUILocalized popupTitleL;
    [SerializeField] private TextMeshProUGUI boosterDescription;
    private TextMeshProUGUILocalized boosterDescriptionL;

    [SerializeField] private Image boosterIcon;
    [SerializeField] private Image boosterEffectImage;

    void Awake()
    {
        popupTitleL = popupTitle.GetComponent<TextMeshProUGUILocalized>();
        boosterDescriptionL = boosterDescription.GetComponent<TextMeshProUGUILocalized>();
    }

    public void OpenPopup(BoosterDataResult boosterData)
    {
        // Enum.Parse throws if the type string matches no BoosterType name.
        BoosterType type = (BoosterType)System.Enum.Parse(typeof(BoosterType), boosterData.type);
        popupTitle.text = Localization.GetLocalizedString(BoostersConfig.boostersConfig[type].labelKey, BoostersConfig.boostersConfig[type].label);

        string desc = Localization.GetLocalizedString(BoostersConfig.boostersConfig[type].descriptionKey, BoostersConfig.boostersConfig[type].description);
        // A line break is inserted before the last "ONE IS A MATCH". It is left out when the
        // phrase is absent or opens the text.
        int breakIndex = desc.LastIndexOf("ONE IS A MATCH");
        if (breakIndex > 0 && breakIndex < desc.Length)
        {
        desc = desc.Insert(breakIndex, "\n");
        }

        // The size tag is opened and never closed, so it applies to the whole description.
        boosterDescription.text = string.Format("<size=55>{0}", desc);

        boosterIcon.sprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[type].infoIcon);
        boosterEffectImage.sprite = SharedGraphics.shared.GetSprite(BoostersConfig.boostersConfig[type].infoEffectIcon);

        gameObject.SetActive(true);
        PopupManager.AddOpenPopup(gameObject, Close);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
