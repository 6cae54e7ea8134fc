/*
 * Fills a scrolling list once with one language button per entry in
 * Localization.languagesNativNames. Each button gets a language code and its native name. The
 * content rectangle grows with each button, and the button's drag events are passed on to the
 * scroll target.
 */
using System.Collections.Generic;
using UI.Pagination;
using UnityEngine;
using UnityEngine.UI;

public class LanguagesUI : MonoBehaviour
{
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private GameObject languageButtonPrefab;
    [SerializeField]
    private GameObject ScrollRectTarget;

    private bool isInitialized = false;
    private VerticalLayoutGroup vlg;

    private void Start()
    {
        if (!isInitialized) { 

            vlg = content.GetComponent<VerticalLayoutGroup>();
            // Keys and Values are enumerated in the same order, so index i pairs a code with its
            // own native name.
            List<string> langCodeKeys = new List<string>(Localization.languagesNativNames.Keys);
            List<string> langCodeValues = new List<string>(Localization.languagesNativNames.Values);
            for (int i = 0; i < Localization.languagesNativNames.Count; i++)
            {
               AddLanguageButton(langCodeKeys[i], langCodeValues[i]);
            }
            isInitialized = true;
        }
    }

    private void AddLanguageButton(string langCode, string langName)
    {
        GameObject obj = Instantiate(languageButtonPrefab, content.transform);
        // Content height grows by button height plus layout spacing; an 80-unit button with
        // spacing 10 adds 90.
        content.sizeDelta += new Vector2(0, obj.GetComponent<RectTransform>().sizeDelta.y + vlg.spacing);

        PassThroughDragEvents pass = obj.GetComponent<PassThroughDragEvents>();
        // Only the first drag target is replaced, and only when the list already has one. This
        // lets drags that start on a button still scroll the list.
        if (pass && pass.Targets.Count > 0)
        {
            pass.Targets[0] = ScrollRectTarget;
        }

        LanguageButton langObj = obj.GetComponent<LanguageButton>();
        langObj.setButtonLanguage(langCode);
        langObj.setButtonText(langName);
    }

}
