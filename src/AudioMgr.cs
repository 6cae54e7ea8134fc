/*
 * Plays the game's looping music and its one-shot sound effects through two pools of AudioSources
 * set in the Inspector, and other scripts reach it through a static instance. Music requests go
 * through PlayMusicInLoop. It puts the new clip on an idle music source, then stops, fades or
 * crossfades the source already playing, based on the previous track's end mode and the new start
 * mode, using coroutines. Effect requests go through PlaySfxOneShot, which takes an idle source
 * from the effect pool. Both paths share the enable flags and global volumes, and each toggle
 * copies its flag to PrefsMgr.
 */
using System.Collections;
using UnityEngine;

public class AudioMgr : MonoBehaviour
{

    //********* SINGLETON PATTERN ********//

    [HideInInspector]
    public static AudioMgr instance = null;

    /// <summary>
    /// The first AudioMgr to start registers itself as the static instance and survives scene
    /// loads. If an instance already exists, this object is not registered but still runs the setup
    /// below on its own sources.
    /// </summary>
    void Start()
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        
        // Restores the saved enable flags; each toggle writes its flag back to PrefsMgr, so the
        // stored values are rewritten unchanged.
        playingMainTheme = false;
        ToggleMusic(PrefsMgr.IsMusicEnabled);
        ToggleSfx(PrefsMgr.IsSoundEnabled);
        
        // Each setter also writes the value to every source in its pool.
        GlobalMusicVolume = 1.0f;
        GlobalSfxVolume = 1.0f;
    }

    void OnDestroy()
    {
    }

    //******* PUBLIC MODIFIERS ********//

    bool _isMusicEnabled;

    /// <summary>
    /// Read-only view of the music flag; only ToggleMusic changes it.
    /// </summary>
    [HideInInspector]
    public bool isMusicEnabled
    {
        get { return _isMusicEnabled; }
    }

    bool _isSFXEnabled;

    /// <summary>
    /// Read-only view of the effect flag; ButtonSound, GameplaySound, SummaryScreenSound and
    /// TileSound check it before playing.
    /// </summary>
    [HideInInspector]
    public bool isSFXEnabled
    {
        get { return _isSFXEnabled; }
    }

    /// <summary>
    /// Muting sets every music source's volume to 0 instead of stopping it, so a playing loop keeps
    /// running silently; enabling restores the global music volume.
    /// </summary>
    public void ToggleMusic(bool toggle)
    {
        var vol = !toggle ? 0.0f : globalMusicVolume;
        _isMusicEnabled = toggle;
        
        SetVolumeForEveryMusicSource(vol);
        PrefsMgr.IsMusicEnabled = _isMusicEnabled;
    }

    /// <summary>
    /// Works like ToggleMusic on the effect pool; while effects are off, PlaySfxOneShot returns
    /// before playing.
    /// </summary>
    public void ToggleSfx(bool toggle)
    {
        var vol = !toggle ? 0.0f : globalSfxVolume;
        _isSFXEnabled = toggle;
        
        SetVolumeForEverySFXSource(vol);
        PrefsMgr.IsSoundEnabled = _isSFXEnabled;
    }
    
    /// <summary>
    /// Length in seconds of each fade and crossfade, and of the extra start delay added after a
    /// fade-out.
    /// </summary>
    private const float TRANSITION_INTERVAL = 1.0f;

    float globalMusicVolume;
    /// <summary>
    /// Volume used by music sources while music is enabled; fade-ins read its backing field every
    /// frame as their target.
    /// </summary>
    public float GlobalMusicVolume
    {
        get { return globalMusicVolume; }
        set
        {
            globalMusicVolume = value;
            SetVolumeForEveryMusicSource(globalMusicVolume);
        }
    }
    
    float globalSfxVolume;
    public float GlobalSfxVolume
    {
        get { return globalSfxVolume; }
        set
        {
            globalSfxVolume = value;
            SetVolumeForEverySFXSource(globalSfxVolume);
        }
    }
    
    private void SetVolumeForEveryMusicSource(float vol)
    {
        for (int i = 0; i < musicSources.Length; i++)
        {
            musicSources[i].volume = vol;
        }
    }

    private void SetVolumeForEverySFXSource(float vol)
    {
        for (int i = 0; i < sfxSources.Length; i++)
        {
            sfxSources[i].volume = vol;
        }
    }

    /// <summary>
    /// hard starts the new track at once, or after a pending fade-out delay; fadein ramps its
    /// volume up after a delay.
    /// </summary>
    public enum TrackStartMode {hard, fadein};
    /// <summary>
    /// Stored in currentTrackEndMode and applied when the next track replaces this one: hard cuts
    /// it, fadeout fades it before the next starts, crossfade overlaps both fades.
    /// </summary>
    public enum TrackEndMode {hard, fadeout, crossfade};

    /// <summary>
    /// The flag is set only when music is enabled, but the clip is requested either way.
    /// </summary>
    public void PlayMainTheme()
    {
        if (_isMusicEnabled)
        {
            playingMainTheme = true;
        }
        
        PlayMusicInLoop(mainThemeMusic, TrackStartMode.fadein, TrackEndMode.crossfade);
    }

    /// <summary>
    /// Loops the roulette clip on the music pool; PlaySlotSpinOnce plays the same clip once as an
    /// effect.
    /// </summary>
    public void PlaySlotSpinner()
    {
        playingMainTheme = false;
        PlayMusicInLoop(oponentRoulette, TrackStartMode.hard, TrackEndMode.fadeout);
    }
    
    public void PlayCardProgressBar()
    {
        playingMainTheme = false;
        PlayMusicInLoop(cardsProgressBar, TrackStartMode.hard, TrackEndMode.fadeout);
    }

    public void PlayWorldTheme(int worldNumber)
    {
        playingMainTheme = false;
        // For world 1, every playing music source fades out over TRANSITION_INTERVAL seconds.
        if (worldNumber == 1)
        {
            FadeOutAllTheMusic(TRANSITION_INTERVAL);
        }
        else if (worldNumber > 0 && worldNumber <= worldThemeMusic.Length)
        {
            worldNumber--;
        }
    }

    /// <summary>
    /// Remembers the clip of the first playing music source (source 0's clip when none plays), then
    /// stops all music at once without a fade.
    /// </summary>
    public void GentlyStopMusic()
    {
        playingMainTheme = false;
        audioPlayed = GetActiveMusicAudioSource().clip;
        StopAllTheMusic();
    }
    
    /// <summary>
    /// Same steps as GentlyStopMusic; ResumeStopped replays the clip kept in audioPlayed.
    /// </summary>
    public void StopToResumeLater()
    {
        playingMainTheme = false;
        audioPlayed = GetActiveMusicAudioSource().clip;
        StopAllTheMusic();
    }
    
    /// <summary>
    /// Replays the remembered clip with a hard start and the last stored end mode. audioPlayed is
    /// not cleared, so later calls can replay it again.
    /// </summary>
    public void ResumeStopped()
    {
        if (audioPlayed != null)
        {
            PlayMusicInLoop(audioPlayed, TrackStartMode.hard, currentTrackEndMode);
        }
    }
    
   
    public void PlaySlotSpinOnce ()
    {
        PlaySfxOneShot(oponentRoulette);
    }
    
    public void PlayMatchSummaryThemeSting ()
    {
        PlaySfxOneShot(matchSummaryThemeStinger);
    }
    
    public void PlayWorldUnlockSting ()
    {
        PlaySfxOneShot(worldUnlockStinger);
    }

    public void PlayChestRewardSting ()
    {
        PlaySfxOneShot(chestRewardStinger);
    }

    public void PlaySubChestRewardSting ()
    {
        PlaySfxOneShot(chestRewardStingerSub);
    }

    public void PlayTreasureChestUnlockSting()
    {
        // These stings pass a fixed volume that replaces GlobalSfxVolume; for example, the chest
        // unlock plays at 0.5 whatever the global effect volume is.
        PlaySfxOneShot(treasureChestUnlock, 0.5f);
    }

    public void PlayTreasureChestOpenSting()
    {
        PlaySfxOneShot(treasureChestOpen, 0.5f);
    }

    public void PlayTreasureChestGetCoinsSting()
    {
        PlaySfxOneShot(treasureChestGetCoins, 0.5f);
    }

    public void PlayTreasureChestGetDiamondsSting()
    {
        PlaySfxOneShot(treasureChestGetDiamonds, 0.5f);
    }

    public void PlayButtonSting()
    {
        PlaySfxOneShot(buttonSfx, 0.3f);
    }

     public void PlayFlyingCoins ()
    {
        PlaySfxOneShot(flyingCoinsSfx, 0.35f);
    }

    public void PlayFlyingDiamond ()
    {
        PlaySfxOneShot(flyingDiamondSfx, 0.5f);
    }

    public void PlayFlyingKey()
    {
        PlaySfxOneShot(flyingKeySfx, 0.5f);
    }

    public void PlayWorldRuleSetItem()
    {
        PlaySfxOneShot(worldRuleSetItemSfx, 0.5f);
    }

    public void PlayIapChest()
    {
        PlaySfxOneShot(iapChest);
    }

    public void PlayIapCard()
    {
        PlaySfxOneShot(iapCard);
    }
    
    public void PlayCoinsChest()
    {
        PlaySfxOneShot(coinsChest, 2.0f);
    }

    public void PlayCoinsMatchMaking()
    {
        PlaySfxOneShot(coinsMatchmaking, 0.5f);
    }

    public void PlayCardUpgradeEpic()
    {
        PlaySfxOneShot(cardUpgradeEpic);
    }
    
    public void PlayCardUpgradeLegendary()
    {
        PlaySfxOneShot(cardUpgradeLegendary);
    }

    public void PlayCardUpgradeReady ()
    {
        PlaySfxOneShot(cardUpgradeReady);
    }

    public void PlayBoosterBuy ()
    {
        PlaySfxOneShot(boosterBuy);
    }
    
    /// <summary>
    /// Plays the progress bar clip once as an effect, unlike PlayCardProgressBar, which loops it on
    /// the music pool.
    /// </summary>
    public void PlayCardsProgressBar ()
    {
        PlaySfxOneShot(cardsProgressBar);
    }

    public void PlayBoosterTipUse()
    {
        PlaySfxOneShot(boosterTipUse);
    }

    public void PlayBoostShuffleUse()
    {
        PlaySfxOneShot(boosterShuffleUse);
    }

    public void PlayBoosterFreeze()
    {
        PlaySfxOneShot(boosterFreeze);
    }
    
    public void PlayBoosterTipBounce ()
    {
        PlaySfxOneShot(boosterTipBounce);
    }
    
    public void PlayBoosterCardFreezing()
    {
        PlaySfxOneShot(boosterCardFreezing);
    }
    
    public void PlayBoosterEnergyParticleBorn()
    {
        PlaySfxOneShot(boosterEnergyParticleBorn);
    }
    
    public void PlayBoosterParticleDied()
    {
        PlaySfxOneShot(boosterParticleDied);
    }
    
    public void PlayBoosterEnergyBarSegment()
    {
        PlaySfxOneShot(boosterEnergyBarSegment);
    }
    
    public void PlayBoosterUsedByOpponent()
    {
        PlaySfxOneShot(boosterUsedByOpponent);
    }

    public void PlayBoosterCardUnFreezing()
    {
        PlaySfxOneShot(boosterCardUnFreezing);
    }
    
    /// <summary>
    /// The Legacy calls take their volume from the caller; TileSound passes its per-object fields.
    /// </summary>
    public void PlayLegacyPopUp(float vol)
    {
        PlaySfxOneShot(popUp, vol);
    }
    
    public void PlayLegacyMatching(float vol)
    {
        PlaySfxOneShot(matching, vol);
    }
    
    public void PlayLegacyHiding(float vol)
    {
        PlaySfxOneShot(hiding, vol);
    }
    
    public void PlayLegacyReveal(float vol)
    {
        PlaySfxOneShot(revealing, vol);
    }
    
    

    //***********  HELPERS *********//

    void PlayMusicInLoop(AudioClip clip, TrackStartMode howDoWeKickIn, TrackEndMode howToEndThisTrack)
    {
        // Active is the first playing music source, or source 0 if none plays; inactive is the
        // first idle one, or source 0 if all play. When nothing plays, both are the same source.
        AudioSource activeAudioSource = GetActiveMusicAudioSource();
        AudioSource inactiveAudioSource = GetInactiveMusicAudioSource();
        
        // Already playing this clip so nothing to do
        if (activeAudioSource.isPlaying && activeAudioSource.clip == clip && activeAudioSource.volume >= GlobalMusicVolume)
        {
            return;
        }
        // The new clip goes on the idle source, so with two sources consecutive tracks alternate
        // between them.
        inactiveAudioSource.clip = clip;
        inactiveAudioSource.loop = true;

        
        // The previous end mode decides below how the outgoing track ends; the new mode is kept
        // for the next call and for ResumeStopped.
        var previousTrackEndMode = currentTrackEndMode;
        currentTrackEndMode = howToEndThisTrack;

        float startDelay = 0.0f;
        float fadeInLength = 1.0f;

       
        
        
        // Once started here, the idle source counts as playing, so the count check below exceeds 1
        // only when another source was already playing.
        if(_isMusicEnabled)
            inactiveAudioSource.Play();
        
        
        
        
        
        //Handle finish of last track played, start of next track delay
        if(GetActiveMusicAudioCount() > 1)
        {
            //Must have something active in crossfade but in his case handle the first clip to be crossfade
            if(previousTrackEndMode == TrackEndMode.crossfade || howToEndThisTrack == TrackEndMode.crossfade)
            {
                // Crossfade applies if either track asks for it. For example, leaving the main
                // theme (crossfade) for the slot spinner fades the theme out and the spinner in
                // over the same 1 s, ignoring the spinner's hard start.
                PlayCrossFade(activeAudioSource, inactiveAudioSource, TRANSITION_INTERVAL);
                return;
            }
            else
            {
                switch(previousTrackEndMode)
                {
                    case TrackEndMode.hard:
                        {
                            // The old track is cut; the new one was already started above.
                            activeAudioSource.Stop();
                            break;
                        }

                    case TrackEndMode.fadeout:
                        {
                            // The old track fades for 1 s and the new start is pushed back by the
                            // same amount. With a fadein start next, startDelay becomes 1 + 1 = 2
                            // s before the 1 s fade-in.
                            float fadeOutLength = TRANSITION_INTERVAL;
                            StartCoroutine(FadeOutMusic(activeAudioSource, fadeOutLength));
                            startDelay += TRANSITION_INTERVAL;
                            break;
                        }
                }
            }
        }
        else
        {
            //Nothing active in crossfade mode, fade from black, if it was active crossfade ended up the pair with a fade out
            if(howToEndThisTrack == TrackEndMode.crossfade)
            {
                // Nothing else was playing and this track ends by crossfade, so it just fades in
                // from silence over 1 s and skips the start-mode handling below.
                if(_isMusicEnabled)
                    StartCoroutine(FadeInMusic(inactiveAudioSource, TRANSITION_INTERVAL));
                
                return;
            }
                
        }
        
        
        //Delayed start if needed
        switch(howDoWeKickIn)
        {
            case TrackStartMode.hard:
                {
                    // startDelay is 0 here, or 1 s when the old track is fading out.
                    if(_isMusicEnabled)
                        inactiveAudioSource.PlayDelayed(startDelay);
                    break;
                }

            case TrackStartMode.fadein:
                {
                    // The fade-in waits its own length on top of any fade-out delay: 1 s with
                    // nothing fading, 2 s after a fade-out.
                    startDelay += fadeInLength;

                    if(_isMusicEnabled)
                       StartCoroutine(DelayedFadeInMusic(inactiveAudioSource, fadeInLength, startDelay));
                    break;
                }
        }
    }

    /// <summary>
    /// Sets both sources to the global volume (0 when music is off), then runs the fade-out and
    /// fade-in side by side over t seconds; the fade-out starts from the volume just set.
    /// </summary>
    void PlayCrossFade(AudioSource audioSourceToBeFinished, AudioSource audioSourceToBePlayed, float t)
    {
        if (_isMusicEnabled)
        {
            audioSourceToBeFinished.volume = GlobalMusicVolume;
            audioSourceToBePlayed.volume = GlobalMusicVolume;
        }
        else
        {
            audioSourceToBeFinished.volume = 0;
            audioSourceToBePlayed.volume = 0;
        }
        
        StartCoroutine(FadeOutMusic (audioSourceToBeFinished, t));
        StartCoroutine(FadeInMusic (audioSourceToBePlayed, t));
    }

    /// <summary>
    /// Reuses the first idle effect source, or source 0 when all are busy, replacing whatever
    /// source 0 was playing. When effects are off, the source gets the clip and volume 0 but is not
    /// played.
    /// </summary>
    void PlaySfxOneShot (AudioClip clip)
    {
        AudioSource audioSource = GetInactiveSfxAudioSource();
        audioSource.pitch = 1.0f;
        audioSource.clip = clip;
        audioSource.loop = false;

        if (_isSFXEnabled)
            audioSource.volume = GlobalSfxVolume;
        else
        {
            audioSource.volume = 0.0f;
            return;
        }
            
        
        audioSource.Play();
    }
    
     /// <summary>
     /// Same steps as the overload above, but the caller's volume replaces GlobalSfxVolume.
     /// </summary>
     void PlaySfxOneShot (AudioClip clip, float vol)
    {
        AudioSource audioSource = GetInactiveSfxAudioSource();
        audioSource.pitch = 1.0f;
        audioSource.clip = clip;
        audioSource.loop = false;
        if (_isSFXEnabled)
            audioSource.volume = vol;
        else
        {
            audioSource.volume = 0.0f;
            return;
        }
        
        audioSource.Play();
    }

    /// <summary>
    /// Stops every playing music source immediately, with no fade.
    /// </summary>
    void StopAllTheMusic()
    {
        for(int i = 0; i < musicSources.Length; i++)
        {
            if(musicSources[i].isPlaying)
            {
                musicSources[i].Stop();
            }
        }
    }
    
    /// <summary>
    /// Starts a separate fade-out coroutine for each playing music source; each one stops its
    /// source when the fade ends.
    /// </summary>
    void FadeOutAllTheMusic(float timeInSecondsToStop)
    {
        for(int i = 0; i < musicSources.Length; i++)
        {
            if(musicSources[i].isPlaying)
            {
                StartCoroutine(FadeOutMusic (musicSources[i], timeInSecondsToStop));
            }
        }
    }

    /// <summary>
    /// Lerps from the volume at call time down to 0, advancing by frame time, then stops the
    /// source. Example: starting at 1.0 with inSeconds 1, a frame at t = 0.4 sets 0.6. With
    /// inSeconds 0 the loop is skipped and the source stops at once.
    /// </summary>
    IEnumerator FadeOutMusic (AudioSource activeSoundSource, float inSeconds)
    {
        float t = 0.0f; 
        float currVol = activeSoundSource.volume;
        
        while(t < inSeconds)
        {
            activeSoundSource.volume = Mathf.Lerp(currVol, 0, t / inSeconds);
            t += Time.deltaTime;
            yield return null;
        }
        activeSoundSource.Stop();
    }

    /// <summary>
    /// Ramps from 0 toward globalMusicVolume, which is read each frame. The last lerp step stops
    /// short of the target, so the final line sets it exactly. Example: inSeconds 1, t = 0.25 gives
    /// 0.25 × global.
    /// </summary>
    IEnumerator FadeInMusic (AudioSource audioSourceToBePlayed, float inSeconds)
    {
        float t = 0.0f; 
        while(t < inSeconds)
        {
            audioSourceToBePlayed.volume = Mathf.Lerp(0, globalMusicVolume, t / inSeconds);
            t += Time.deltaTime;
            yield return null;
        }
        audioSourceToBePlayed.volume = GlobalMusicVolume;
    }

    IEnumerator DelayedFadeInMusic (AudioSource audioSourceToBePlayed, float inSeconds, float delay)
    {
        // Waits delay seconds before ramping; during the wait the source keeps whatever volume it
        // already had.
        yield return new WaitForSeconds (delay);
        
        float t = 0.0f; 
        while(t < inSeconds)
        {
            audioSourceToBePlayed.volume = Mathf.Lerp(0, globalMusicVolume, t / inSeconds);
            t += Time.deltaTime;
            yield return null;
        }
        audioSourceToBePlayed.volume = GlobalMusicVolume;
    }

    /// <summary>
    /// Returns source 0 when none plays, so callers always get a source; an empty pool throws.
    /// </summary>
    AudioSource GetActiveMusicAudioSource()
    {
        for(int i = 0; i < musicSources.Length; i++)
        {
            if(musicSources[i].isPlaying)
            {
                return musicSources[i];
            }
        }
        return musicSources[0];
    }

    /// <summary>
    /// PlayMusicInLoop calls this after starting the new track, so the count includes that track.
    /// </summary>
    int GetActiveMusicAudioCount()
    {
        int count = 0;
        for(int i = 0; i < musicSources.Length; i++)
        {
            if(musicSources[i].isPlaying)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Falls back to source 0 when every source plays, so the caller may take over a source that is
    /// still sounding.
    /// </summary>
    AudioSource GetInactiveMusicAudioSource()
    {
        for(int i = 0; i < musicSources.Length; i++)
        {
            if(!musicSources[i].isPlaying)
            {
                return musicSources[i];
            }
        }
        return musicSources[0];
    }

    /// <summary>
    /// Same lookup over the effect pool, with the same fallback to source 0.
    /// </summary>
    AudioSource GetInactiveSfxAudioSource()
    {
        for(int i = 0; i < sfxSources.Length; i++)
        {
            if(!sfxSources[i].isPlaying)
            {
                return sfxSources[i];
            }
        }
        return sfxSources[0];
    }

    //********** VARIABLES *********//

    public bool playingMainTheme;

    /// <summary>
    /// Music pool: every lookup needs at least one source, and overlapping fades need at least two.
    /// </summary>
    [Header("Players")]

    [SerializeField]
    AudioSource[] musicSources;

    [SerializeField]
    AudioSource[] sfxSources;
    

    [Header("Music")]

    [SerializeField]
    AudioClip mainThemeMusic;

    [SerializeField]
    AudioClip[] worldThemeMusic;

    [SerializeField]
    AudioClip oponentRoulette;
    
    [Header("Legacy SFX")]

    [SerializeField]
    AudioClip popUp;

    [SerializeField]
    AudioClip revealing;

    [SerializeField]
    AudioClip hiding;

    [SerializeField]
    AudioClip matching;

    [Header("SFX")]

    [SerializeField]
    AudioClip matchSummaryThemeStinger;

    [SerializeField]
    AudioClip worldUnlockStinger;

    [SerializeField]
    AudioClip chestRewardStinger;

    [SerializeField]
    AudioClip chestRewardStingerSub;

    [SerializeField]
    AudioClip treasureChestUnlock;
    
    [SerializeField]
    AudioClip treasureChestOpen;

    [SerializeField]
    AudioClip treasureChestGetCoins;

    [SerializeField]
    AudioClip treasureChestGetDiamonds;

    [SerializeField]
    AudioClip buttonSfx;

    [SerializeField]
    AudioClip flyingCoinsSfx;

    [SerializeField]
    AudioClip flyingDiamondSfx;

    [SerializeField]
    AudioClip flyingKeySfx;

    [SerializeField]
    AudioClip worldRuleSetItemSfx;

    [SerializeField]
    AudioClip iapChest;

    [SerializeField]
    AudioClip iapCard;
    
    [SerializeField]
    AudioClip coinsMatchmaking;

    [SerializeField]
    AudioClip coinsChest;

    [SerializeField]
    AudioClip cardUpgradeEpic;

    [SerializeField]
    AudioClip cardUpgradeLegendary;

    [SerializeField]
    AudioClip cardUpgradeReady;

    [SerializeField]
    AudioClip boosterBuy;
    
    [SerializeField]
    AudioClip cardsProgressBar;

    [SerializeField]
    AudioClip boosterTipUse;

    [SerializeField]
    AudioClip boosterShuffleUse;

    [SerializeField]
    AudioClip boosterFreeze;

    [SerializeField]
    AudioClip boosterTipBounce;

    [SerializeField]
    AudioClip boosterCardFreezing;

    [SerializeField]
    AudioClip boosterEnergyParticleBorn;

    [SerializeField]
    AudioClip boosterParticleDied;

    [SerializeField]
    AudioClip boosterEnergyBarSegment;
    
    [SerializeField]
    AudioClip boosterUsedByOpponent;

    [SerializeField]
    AudioClip boosterCardUnFreezing;

    /// <summary>
    /// Set by GentlyStopMusic and StopToResumeLater for ResumeStopped; null until one of them runs.
    /// </summary>
    AudioClip audioPlayed;

    /// <summary>
    /// End mode of the most recently requested track; PlayMusicInLoop treats it as the outgoing
    /// track's mode.
    /// </summary>
    TrackEndMode currentTrackEndMode = TrackEndMode.hard;
}
