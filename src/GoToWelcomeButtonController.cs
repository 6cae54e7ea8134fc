/*
 * Sets the button's caption from Localization on Awake, passing "OK" as the default, and only when
 * a text field is assigned. On click it plays AudioMgr's button sting and asks AdsController to
 * try showing the summary interstitial ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class GoToWelcomeButtonController : MonoBehaviour
{
    [Header ("Static Text")]
    [SerializeField] private TextMeshProUGUI buttonText;

    void Awake()
    {
        if(buttonText != null)
            buttonText.text = Localization.GetLocalizedString("Default/OK", "OK");
    }

    public void SetButtonActive(bool setActive)
    {
        gameObject.SetActive(setActive);
    }

    public void GoToWelcomeScene()
    {        
        AudioMgr.instance.PlayButtonSting();
        AdsController.Instance.TryToShowSummaryInterstitialAd();        
    }
}
