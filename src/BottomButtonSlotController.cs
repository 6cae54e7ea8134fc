/*
 * Highlights or un-highlights one slot of the bottom bar by widening both its element and its
 * background to highlightScale, or back to 1, and firing the matching animator trigger. The
 * isHighlighted flag makes both calls idempotent, so repeated calls do not refire animations.
 */
using UnityEngine;

public class BottomButtonSlotController : MonoBehaviour
{
    [SerializeField] private LayoutElementController elementController;
    [SerializeField] private LayoutElementController elementBackgroundController;
    [SerializeField] private Animator slotButtonWrapperAnimator;

    /// <summary>
    /// Guard flag: Highlight does nothing while it is true and Downlight does nothing while it is
    /// false.
    /// </summary>
    public bool isHighlighted = false;

    /// <summary>
    /// Multiplier for the preferred width while highlighted; 2 doubles the slot's width.
    /// </summary>
    [SerializeField] private float highlightScale = 2f;

    public void Highlight()
    {
        if (isHighlighted)
        {
            return;
        }

        isHighlighted = true;
        // false asks the layout controllers for an animated change rather than an instant one.
        ScaleSlot(highlightScale, false);

        SetAnimationTrigger("Highlight");
    }
    
    public void Downlight()
    {
        if (!isHighlighted)
        {
            return;
        }

        isHighlighted = false;
        ScaleSlot(1f, false);

        SetAnimationTrigger("Downlight");
    }

    private void ScaleSlot(float scale, bool instant)
    {
        if (elementController == null)
        {
            Debug.LogError("elementController is null");
            return;
        }

        // If the element controller is missing, the background is left unscaled too, because the
        // method returns first.
        elementController.ScalePreferredWidth(scale, instant);

        if (elementBackgroundController == null)
        {
            Debug.LogError("elementController is null");
            return;
        }

        elementBackgroundController.ScalePreferredWidth(scale, instant);
    }

    private void SetAnimationTrigger(string trigger)
    {
        if (slotButtonWrapperAnimator == null)
        {
            Debug.LogError("slotButtonWrapperAnimator is null");
            return;
        }

        slotButtonWrapperAnimator.SetTrigger(trigger);
    }
}
