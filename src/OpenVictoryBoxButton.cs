/*
 * Switches a victory box button between three layouts: free, paid in diamonds, and start-unlock.
 * SetButtonView picks the layout. Each layout rewrites the open label's text, font size and
 * vertical position, and the price label's anchors, alignment and visibility, so any layout can
 * follow any other.
 */
using UnityEngine;
using TMPro;

public class OpenVictoryBoxButton : MonoBehaviour
{
    public enum ButtonType
    {
        free,
        price,
        unlock
    }

    [SerializeField] private GameObject diamondIcon;
    [SerializeField] private TextMeshProUGUI openText;
    [SerializeField] private TextMeshProUGUI priceText;

    /// <summary>
    /// Local y used by the unlock layout; it stays 0 unless set in the inspector.
    /// </summary>
    [SerializeField] private float openTextCenterPosition;
    [SerializeField] private float openTextTopPosition = 35;

    [SerializeField] private float openTextSmallFontSize = 45;
    [SerializeField] private float openTextBigFontSize =70;

    /// <summary>
    /// These are localization keys, not display text.
    /// </summary>
    string freeText = "Rewards/free";
    string openNowText = "Rewards/open_now";
    string startUnlock = "Rewards/start_unlock";


    /// <summary>
    /// Only the price layout reads price; the other types ignore it.
    /// </summary>
    public void SetButtonView(ButtonType type, int price = 0)
    {
        switch (type)
        {
            case ButtonType.free:
                SetFreeView();
                break;
            case ButtonType.price:
                SetPriceView(price);
                break;
            case ButtonType.unlock:
                SetUnlockView();
                break;
        }
    }

    private void SetFreeView()
    {
        Localization.SetLocalizedString(openText, openNowText, "OPEN NOW");
        openText.fontSize = openTextSmallFontSize;
        openText.transform.localPosition = new Vector3(openText.transform.localPosition.x, openTextTopPosition, openText.transform.localPosition.z); 
        diamondIcon.SetActive(false);
        Localization.SetLocalizedString(priceText, freeText, "FREE");
        // A right anchor at 1 with zero right offset stretches the label across the full width, so
        // "FREE" is centred on the button.
        priceText.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0);
        priceText.GetComponent<RectTransform>().offsetMax = new Vector2(0, priceText.GetComponent<RectTransform>().offsetMax.y);
        priceText.alignment = TextAlignmentOptions.Center;
        priceText.gameObject.SetActive(true);
    }

    private void SetPriceView(int price)
    {
        Localization.SetLocalizedString(openText, openNowText, "OPEN NOW");
        openText.fontSize = openTextSmallFontSize;
        openText.transform.localPosition = new Vector3(openText.transform.localPosition.x, openTextTopPosition, openText.transform.localPosition.z);
        diamondIcon.SetActive(true);
        priceText.text = Localization.GetLocalizedNumber(price);
        // A right anchor at the middle confines the number to the left half, where it is
        // right-aligned against the centre.
        priceText.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0);
        priceText.GetComponent<RectTransform>().offsetMax = new Vector2(0, priceText.GetComponent<RectTransform>().offsetMax.y);
        priceText.alignment = TextAlignmentOptions.Right;
        priceText.gameObject.SetActive(true);
    }

    private void SetUnlockView()
    {
        // The key itself is also passed as the default text.
        Localization.SetLocalizedString(openText, startUnlock, startUnlock);
        // This layout uses the big font at the centre position while the price label is hidden.
        openText.fontSize = openTextBigFontSize;
        openText.transform.localPosition = new Vector3(openText.transform.localPosition.x, openTextCenterPosition, openText.transform.localPosition.z);
        diamondIcon.SetActive(false);
        priceText.gameObject.SetActive(false);
    }
}
