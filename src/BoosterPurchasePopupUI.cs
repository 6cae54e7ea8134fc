/*
 * Drives a shop popup for buying one booster. SetPopup registers the popup with PopupManager,
 * fills its localized texts, sprites and price button, and hands the purchase callback to the
 * button. After a purchase, PlayBoosterPurchasedAnim spawns a copy of the icon that flies to
 * moveTarget and closes the popup shortly after. Close only deactivates the GameObject, so the
 * same instance is reused by the next SetPopup call.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoosterPurchasePopupUI : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI popupTitle;
    [SerializeField] TextMeshProUGUI boosterDescription;
    [SerializeField] ShopPriceButton buyButton;
    [SerializeField] Image boosterIcon;
    [SerializeField] Image boosterEffectImage;
    [SerializeField] GameObject animatedObjectPrefab;
    [SerializeField] Transform moveTarget;
    [SerializeField] Transform floatingMessageOrigin;

    /// <summary>
    /// Filled once in Awake with a fixed localized heading, separate from popupTitle, which changes
    /// on every SetPopup.
    /// </summary>
    [Header("Static Texts")]
    [SerializeField] TextMeshProUGUI popupTitleText;

    void Awake()
    {
        Localization.SetLocalizedString(popupTitleText, "Shop/purchase", "PURCHASE");
    }

    public void SetPopup(string popupTitleText, string boosterDescriptionText, string price, Sprite boosterIconSprite, Sprite boosterEffectImageSprite, UnityAction onClickPurchase)
    {
        // Registering with Close lets PopupManager dismiss this popup through the same path the
        // close button uses.
        PopupManager.AddOpenPopup(gameObject, Close);
        gameObject.SetActive(true);

        // The buy button may have been hidden by an earlier SetBuyButtonActive(false), so each new
        // setup shows it again.
        SetBuyButtonActive(true);
        // The title key doubles as its own fallback text, so an unknown key shows the key itself.
        Localization.SetLocalizedString(popupTitle, popupTitleText, popupTitleText);
        Localization.SetLocalizedString(boosterDescription, boosterDescriptionText, boosterDescriptionText, s =>
        {
            // Inserts a line break before the last occurrence of that phrase. Index 0 is skipped
            // so no empty first line appears, and -1 (phrase absent) leaves the text unchanged.
            int index = s.LastIndexOf("ONE IS A MATCH");
            if(index > 0 && index < s.Length)
            {
                s = s.Insert(index, "\n");
            }
            return $"{s}";
        });
        boosterIcon.sprite = boosterIconSprite;
        boosterEffectImage.sprite = boosterEffectImageSprite;
        // The -1 is passed through unchanged to ShopPriceButton.UpdateButton along with the price
        // and currency name.
        buyButton.UpdateButton(price, "diamonds", -1, onClickPurchase);
    }

    public void PlayBoosterPurchasedAnim()
    {
        AudioMgr.instance.PlayBoosterBuy();

        // Spawned under the popup's parent rather than the popup itself, so it keeps flying after
        // this popup is deactivated.
        GameObject go = Instantiate(animatedObjectPrefab, boosterIcon.transform.position, Quaternion.identity, transform.parent);
        Transform t = go.transform;
        // Scaled to 1.4 and given a 0.5 s flight to moveTarget.
        t.localScale = new Vector3(1.4f, 1.4f, 1f);
        ShopItemContainer sic = t.GetComponent<ShopItemContainer>();
        sic.SetSprites(boosterIcon.sprite, null);
        sic.StartMoveToPositionCoroutine(moveTarget.position, 0.5f);

        // Closing after 0.2 s, well before the 0.5 s flight ends, leaves the flying icon visible
        // on its own.
        StartCoroutine(CloseDelayed(0.2f));
    }

    public void SetBuyButtonActive(bool setActive)
    {
        buyButton.gameObject.SetActive(setActive);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Gives callers an anchor for floating messages shown over the popup.
    /// </summary>
    public Transform GetFloatingMessageOrigin()
    {
        return floatingMessageOrigin;
    }

    private IEnumerator CloseDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);

        Close();
    }
}
