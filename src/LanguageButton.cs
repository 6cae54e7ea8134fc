/*
 * Stores a language name per button and applies it through Localization when setGlobalLanguage is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    [SerializeField]
    private string languageInitials;
    [SerializeField]
    private TMPro.TextMeshProUGUI buttonText;

    public void setButtonText(string text)
    {
        buttonText.text = text;
    }

    public void setButtonLanguage(string language)
    {
        this.languageInitials = language;
    }

    /// <summary>
    /// Uses the value last passed to setButtonLanguage, or the serialized inspector value if it was
    /// never called.
    /// </summary>
    public void setGlobalLanguage()
    {
        Localization.SetLanguageByLangName(this.languageInitials);
    }
}
