//Unity
using UnityEngine;
using UnityEngine.UI;

public class BoosterScript : MonoBehaviour
{

    /// <summary>
    /// Holds the sprite the Image showed at Start; OnClick treats any other sprite as meaning a
    /// booster has been placed in this slot.
    /// </summary>
    private Sprite startImg;

    private CustomizationBooster booster;

    /// <summary>
    /// Set by the ReadySent event; once true, OnClick ignores clicks, and nothing in this class
    /// sets it back to false.
    /// </summary>
    private bool locked = false;

    void Start()
    {
        startImg = GetComponent<Image>().sprite;

        NotificationCenter.Instance.ReadySent += Lock;
    }

    void OnDestroy()
    {
        NotificationCenter.Instance.ReadySent -= Lock;
    }

    void Lock()
    {
        locked = true;
    }

    void Update()
    {
    }

    public void SetBooster(CustomizationBooster booster)
    {
        this.booster = booster;

        // A null booster clears the slot by hiding the Image; otherwise the atlas sprite named
        // booster.sprite plus "Selected" is shown.
        if (booster == null)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Image>().sprite = BoosterBundleConfig.atlas.GetSprite(booster.sprite + "Selected"); 
        }
    }

    /// <summary>
    /// The the customization booster.
    /// </summary>
    /// <returns>The booster.</returns>
    public CustomizationBooster GetBooster()
    {
        return booster;
    }

    public void OnClick()
    {
        if (!locked )
        {
            // Removal only happens when the slot shows something other than its starting sprite.
            if (GetComponent<Image>().sprite != startImg)
            {
                GetComponent<Image>().enabled = false;

                // The booster is kept in temp so that the field is already null when the removal
                // notification is sent with the removed booster.
                var temp = booster;
                booster = null;

                NotificationCenter.Instance.OnBoosterRemoved(temp);
            }
        }
    }

    public bool IsBoosterAssigned()
    {
        if (booster == null)
        {
            return false;
        }

        return true;
    }
}
