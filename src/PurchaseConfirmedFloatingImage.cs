/*
 * Shows a sprite on this object's Image and destroys the object after destroyDelay seconds.
 */
using UnityEngine;

public class PurchaseConfirmedFloatingImage : MonoBehaviour
{
    public void Init(Sprite sprite, float destroyDelay)
    {
        GetComponent<UnityEngine.UI.Image>().sprite = sprite;

        Destroy(gameObject, destroyDelay);
    }
    
}
