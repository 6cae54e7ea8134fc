/*
 * Drives one booster button: it shows or hides the slot, wires a click callback and greys the icon
 * until the player's energy reaches the booster's cost. SetBoosterButton fills or empties the
 * slot. The two fill methods push energy into both progress bars, and the background bar's
 * callback switches the ready look and the animator's IsReady flag. StartHideBoosterButton drops
 * the click handler and plays the Activated trigger once a booster has been used.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class BoosterButtonUI : MonoBehaviour
{
    [SerializeField] private GameObject boosterBadge;
    [SerializeField] private Image boosterIcon;
    [SerializeField] private Image boosterIconBackground;
    [SerializeField] private Image boosterBackground;
    [SerializeField] private ProgressBarUI boosterIconBar;
    [SerializeField] private ProgressBarUI boosterBackgroundBar;
    [SerializeField] private Button boosterButton;

    [SerializeField] private TextMeshProUGUI energycost;
    [SerializeField] private Animator anim;

    [SerializeField] private Material GrayscaleMaterial;
    [SerializeField] private Color tintColor;

    public void SetBoosterButton(Sprite icon, int cost, UnityAction onClick)
    {
        // A null icon marks an empty slot, so its visuals are switched off, the handler is
        // removed, and cost and onClick are ignored.
        if (icon == null)
        {
            boosterIcon.gameObject.SetActive(false);
            boosterIconBackground.gameObject.SetActive(false);
            boosterBackgroundBar.gameObject.SetActive(false);
            boosterBadge.SetActive(false);
            boosterButton.RemoveAllOnClickListeners();
            return;
        }

        boosterIcon.gameObject.SetActive(true);
        boosterIconBackground.gameObject.SetActive(true);
        boosterBackgroundBar.gameObject.SetActive(true);
        boosterBadge.SetActive(true);

        boosterIcon.sprite = icon;
        boosterIconBackground.sprite = icon;
        energycost.text = cost.ToString();

        // Listeners are cleared before one is added, so repeated calls don't stack click handlers.
        boosterButton.RemoveAllOnClickListeners();

        if (onClick != null)
        {
            boosterButton.onClick.AddListener(() => { onClick(); });
        }
 
    }

    public void UpdateBackgroundFillInstant(int actualValue, int maxValue)
    {
        // An inactive background bar means the slot is empty, so the fill is skipped and the ready
        // state is left alone.
        if (!boosterBackgroundBar.gameObject.activeSelf)
            return;

        boosterIconBar.SetProgressBarInstant(actualValue, maxValue);
        // Only this bar's callback sets readiness. The value is compared with 1 as a fill
        // fraction, so the button turns ready when energy reaches the cost, e.g. 50 of 50.
        boosterBackgroundBar.SetProgressBarInstant(actualValue, maxValue, value => SetButtonReady(value >= 1));
    }

    private void SetButtonReady(bool isReady)
    {
        boosterIcon.material = !isReady ? GrayscaleMaterial : null;
        boosterIcon.color = !isReady ? tintColor : Color.white;
        boosterBackground.material = !isReady ? GrayscaleMaterial : null;
        boosterBackground.color = !isReady ? tintColor : Color.white;
        anim.SetBool("IsReady", isReady);
    }

    public void StartHideBoosterButton()
    {
        boosterButton.RemoveAllOnClickListeners();
        anim.SetTrigger("Activated");
        SetButtonReady(false);
    }

    public void HideButton()
    {
        // Passing a null icon takes the empty-slot branch, so the zero cost is never shown.
        SetBoosterButton(null, default(int), null);
    }

    public void UpdateBackGroundFillDynamic(int actualValue, int maxValue)
    {
        if (!boosterBackgroundBar.gameObject.activeSelf)
            return;

        boosterIconBar.SetProgressBarDynamic(actualValue, maxValue);
        boosterBackgroundBar.SetProgressBarDynamic(actualValue, maxValue, value => SetButtonReady(value >= 1));
    }
}
