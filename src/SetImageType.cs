/*
 * On Start, copies the Image.Type chosen in the inspector onto the Image component of the same
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetImageType : MonoBehaviour
{
    public Image.Type type;

    // Use this for initialization
    void Start()
    {
        this.gameObject.GetComponent<Image>().type = this.type;
    }
}
