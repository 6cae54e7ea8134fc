/*
 * Enters and leaves a search state on the world screen. StartSearch shows the search panel, hides
 * the button, hides any visible arrows and freezes the world scroll. StopSearch reverses this.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchPanel : MonoBehaviour 
{
    public Transform searchPanel, searchButton, leftArrow, rightArrow;
    public ScrollRect worldScroll;

    /// <summary>
    /// These record which arrows StartSearch hid, so StopSearch shows again only those and not
    /// arrows that were already hidden.
    /// </summary>
    bool leftDisabled = false, rightDisabled = false;

	void Start () 
	{
		
	}
    
    public void StartSearch()
    {
        searchPanel.gameObject.SetActive(true);
        searchButton.gameObject.SetActive(false);
        if(leftArrow.gameObject.activeSelf)
        {
            leftArrow.gameObject.SetActive(false);
            leftDisabled = true;
        }
        if(rightArrow.gameObject.activeSelf)
        {
            rightArrow.gameObject.SetActive(false);
            rightDisabled = true;
        }
        worldScroll.enabled = false;
    }

    public void StopSearch()
    {
        searchPanel.gameObject.SetActive(false);
        searchButton.gameObject.SetActive(true);
        worldScroll.enabled = true;
        if(leftDisabled)
        {
            leftArrow.gameObject.SetActive(true);
            leftDisabled = false;
        }
        if(rightDisabled)
        {
            rightArrow.gameObject.SetActive(true);
            rightDisabled = false;
        }
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.NoInternetConnectionAlertEvent -= StopSearch;
    }

}
