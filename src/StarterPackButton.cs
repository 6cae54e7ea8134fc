using UnityEngine;

/// <summary>
/// Welcome screen button that reopens the starter pack offer once it has been shown once.
/// </summary>
public class StarterPackButton : MonoBehaviour
{
    private StarterPackController starterPackController;

    public void Show(StarterPackController controller)
    {
        starterPackController = controller;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        AudioMgr.instance.PlayButtonSting();
        if (starterPackController != null)
        {
            starterPackController.DisplayStarterPack();
        }
    }
}
