/*
 * Plays this object's own AudioSource, but only while AudioMgr reports effects enabled.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
    public void PlaySound ()
    {
        if(AudioMgr.instance.isSFXEnabled)
            GetComponent<AudioSource>().Play();
    }
}
