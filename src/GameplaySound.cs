/*
 * Plays three gameplay sounds in response to NotificationCenter events. It subscribes in Start and
 * removes the same handlers in OnDestroy, so a destroyed object is no longer called. The
 * wow-effect and successful-booster events share one handler, and every handler plays only while
 * AudioMgr reports effects enabled.
 */
using UnityEngine;

public class GameplaySound : MonoBehaviour
{
    public AudioSource wowEffectsAudio;
    public AudioSource chatMessageAudio;
    public AudioSource updatePointsAudio;

    private void Start()
    {
        NotificationCenter.Instance.WowEffectsEvent += PlayWowEffectsSound;
        NotificationCenter.Instance.BoosterSuccessfulUseEvent += PlayWowEffectsSound;
        NotificationCenter.Instance.ChatMessageEvent += PlayChatSound;
        NotificationCenter.Instance.UpdatePointsUIEvent += PlayUpdatePointsSound;
    }

    private void PlayUpdatePointsSound()
    {
        // Silent while either player's points are 0: 10 and 0 plays nothing, 10 and 5 plays the
        // clip.
        if (AudioMgr.instance.isSFXEnabled && MainConfig.Instance.gameplayConf.playerPoints != 0 && MainConfig.Instance.gameplayConf.opponentPoints != 0)
        {
            updatePointsAudio.Play();
        }
    }

    private void PlayChatSound(string player, string message)
    {
        // The player and message arguments are ignored; any chat message plays the same sound.
        if (AudioMgr.instance.isSFXEnabled)
        {
            chatMessageAudio.Play();
        }
    }

    private void PlayWowEffectsSound()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            wowEffectsAudio.Play();
        }
    }

    private void OnDestroy()
    {
        NotificationCenter.Instance.WowEffectsEvent -= PlayWowEffectsSound;
        NotificationCenter.Instance.BoosterSuccessfulUseEvent -= PlayWowEffectsSound;
        NotificationCenter.Instance.ChatMessageEvent -= PlayChatSound;
        NotificationCenter.Instance.UpdatePointsUIEvent -= PlayUpdatePointsSound;
    }
}
