/*
 * Shows or hides the coin and diamond panels and sets whether their buttons respond. A static
 * Instance is set by the first panel to run Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPanel : MonoBehaviour {

    public Button coinBtn;
    public Button diamondBtn;

    public Transform coinPanel;
    public Transform diamondPanel;


    public static CurrencyPanel Instance;
	// Use this for initialization
	void Start () {

		// Any later instance leaves Instance pointing at the first one.
		if(Instance == null)
        {
            Instance = this;
        }
	}

    public void Enable()
    {
        coinPanel.gameObject.SetActive(true);
        diamondPanel.gameObject.SetActive(true);
    }

    public void Disable()
    {
        coinPanel.gameObject.SetActive(false);
        diamondPanel.gameObject.SetActive(false);
    }

    public void SetActive()
    {
        Enable();

        coinBtn.interactable = true;
        diamondBtn.interactable = true;
    }

    /// <summary>
    /// Only the buttons are disabled; the panels stay visible, unlike Disable.
    /// </summary>
    public void SetInactive()
    {
        coinBtn.interactable = false;
        diamondBtn.interactable = false;
    }
}
