/*
 * Opens the device mail client with a message whose body is the token held by DeltaDnaController.
 */
using UnityEngine;

public class DeltaDnaDebug : MonoBehaviour
{
    public static DeltaDnaDebug Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void SendDeltaKey()
    {
        var email = "developer@studio.example";
        var subject = "tok";
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + DeltaDnaController.token);
    }
}
