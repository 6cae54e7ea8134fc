/*
 * Switches the horizontal scrolling of a ScrollRect and the interactivity of the Button on
 * wrapperContent. Turning scrolling on also activates CurrencyPanel, makes the bottom panel
 * clickable and raises the world-unlock-animation-ended notice; turning it off does none of these.
 * SetWorldButtonNonInteractable also raises that notice.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrapperController : MonoBehaviour
{

    [SerializeField]
    private GameObject wrapperContent;

    public ScrollRect scrRect;

    public GameObject GetWrapperContent()
    {
        return wrapperContent;
    }

    public void SetPanelScrollable()
    {
        CurrencyPanel.Instance.SetActive();
        WelcomeUIReferences.Instance.bottomPanelScript.SetClickableTrue();
        NotificationCenter.Instance.OnWorldUnlockedAnimationEnded(); 
        scrRect.horizontal = true;
        scrRect.enabled = true;
    }

    public void SetPanelUnScrollable()
    {
        scrRect.horizontal = false;
        scrRect.enabled = false;
    }

    public void SetWorldButtonInteractable()
    {
        ChangeButtonInteractivity(true);
    }

    public void SetWorldButtonNonInteractable()
    {
        NotificationCenter.Instance.OnWorldUnlockedAnimationEnded();
        ChangeButtonInteractivity(false);
    }

    private void ChangeButtonInteractivity(bool interactive)
    {
        // wrapperContent must carry a Button component.
        wrapperContent.GetComponent<Button>().interactable = interactive;
    }
}
