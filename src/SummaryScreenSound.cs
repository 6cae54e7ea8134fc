/*
 * Plays a win or lose sound once when the summary screen starts, then XP and level-up sounds on
 * progress bar events, removing those handlers in OnDestroy. Every sound here plays only while
 * AudioMgr reports effects enabled.
 */
using UnityEngine;

public class SummaryScreenSound : MonoBehaviour
{
    public AudioSource winAudio;
    public AudioSource loseAudio;
    public AudioSource xpAudio;
    public AudioSource levelUpAudio;

    private void Start()
    {
        // Win only when the recorded winner equals this player's id; any other value plays the
        // lose sound.
        if (MainConfig.Instance.gameplayConf.winner.Equals(ServerConnectionConfig.playerId) &&
            AudioMgr.instance.isSFXEnabled)
        {
            winAudio.Play();
        }
        else if(AudioMgr.instance.isSFXEnabled)
        {
            loseAudio.Play();
        }
        // Subscribed after the win/lose check, so progress events raised before Start runs are not
        // heard.
        NotificationCenter.Instance.ProgressBarStartedEvent += PlayXp;
        NotificationCenter.Instance.ProgressBarReachedEndEvent += PlayLevelUp;
    }

    private void PlayLevelUp()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            levelUpAudio.Play();
        }
    }

    private void PlayXp()
    {
        if (AudioMgr.instance.isSFXEnabled)
        {
            xpAudio.Play();
        }
    }
    
    private void OnDestroy()
    {
        NotificationCenter.Instance.ProgressBarStartedEvent -= PlayXp;
        NotificationCenter.Instance.ProgressBarReachedEndEvent -= PlayLevelUp;
    }

}
