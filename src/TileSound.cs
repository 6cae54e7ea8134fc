/*
 * Plays the four tile clips through AudioMgr's legacy one-shot calls at volumes set per component,
 * checking the effect flag before each call.
 */
using UnityEngine;

public class TileSound : MonoBehaviour
{
    /// <summary>
    /// Passed straight through as the one-shot volume, so they are not scaled by AudioMgr's global
    /// effect volume.
    /// </summary>
    public float popUpVol;
    public float revealingVol;
    public float hidingVol;
    public float matchingVol;

    private void PlayPopUp()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            AudioMgr.instance.PlayLegacyPopUp(popUpVol);
        }
    }
    
    private void PlayMatch()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            AudioMgr.instance.PlayLegacyMatching(matchingVol);
        }
    }
    
    private void PlayHide()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            AudioMgr.instance.PlayLegacyHiding(hidingVol);
        }
    }
    
    private void PlayReveal()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            AudioMgr.instance.PlayLegacyReveal(revealingVol);
        }
    }
}
