/*
 * Forwards Open to the connection popup held on WelcomeUIReferences.Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenFacebookPanel : MonoBehaviour {

	public void Open()
    {
        WelcomeUIReferences.Instance.facebookConnectionPopup.Open();
    }
}
