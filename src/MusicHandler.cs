/*
 * Keeps a single audio player alive across scenes. The first instance survives scene loads and
 * collects every AudioSource on its SoundPlayer child as a sound-effect channel; later instances
 * destroy themselves. Connect must be called before playback, because PlayAudio, PlayMusic and
 * ReadjustMusicSounds read on/off flags and volumes from the connected interface. Effects go to a
 * chosen channel with a random pitch and volume. Music uses one source that fades in only when its
 * clip changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MusicHandler : MonoBehaviour
{
    /// <summary>
    /// Settings source that playback reads at each call, so changed settings apply to the next
    /// sound; ReadjustMusicSounds pushes them onto sources already playing.
    /// </summary>
    public interface MusicInterface
    {
        //is the sound option enabled
        bool isSoundOn();
        //retrieve the users configured volume for sound
        float getSoundVolume();
        //is the music option enabled
        bool isMusicOn();
        //retrieve the users configured volume for music
        float getMusicVolume();
    }
    /// <summary>
    /// Set by the first Awake and used as the global access point.
    /// </summary>
    public static MusicHandler currentHandler = null;

    public MusicInterface activeInterface;
    public AudioSource musicSource;

    [HideInInspector]
    public AudioSource[] sfxSource;
    
    public void PlayRandomizedAudio(AudioClip[] clips, float lowPitchRange = 1f, 
        float highPitchRange = 1f, float volume = 1f)
    {
        // Random.Range with int bounds excludes the upper bound, so any clip index from 0 to
        // Length − 1 can be picked; an empty array only logs.
        if(clips.Length > 0)
            PlayAudio(clips[Random.Range(0, clips.Length)], lowPitchRange, highPitchRange, volume);
        else
            Debug.Log("Audio not found");
    }

    public void StopChannel(int channel, float fadeTime = 0.1f)
    {
        // Out-of-range channels are ignored. The channel fades to zero and then stops, so its
        // volume stays at zero until PlayAudio sets it again.
        if (channel < sfxSource.Length && channel >= 0)
        {
            sfxSource[channel].DOFade(0f, fadeTime).OnComplete(() =>
            {
                sfxSource[channel].Stop();
            });
        }
    }

    //returns the sfx channel on which the audio plays in the case that it returns an index >= 0. Returns
    //-1 otherwise if the sound couldn't be played
    public int PlayAudio(AudioClip clip, float lowPitchRange = 1f, float highPitchRange = 1f, 
        float volume = 1f, bool restart = true, bool looping = false, bool duplicateSound=false,
        bool fadeIn=false, float fadeTime=0.1f)
    {
        // With sound disabled nothing plays, and −1 is returned.
        if (!activeInterface.isSoundOn())
            return -1;

        // With equal bounds, such as the 1 and 1 defaults, the pitch is fixed.
        float pitch = Random.Range(lowPitchRange, highPitchRange);

        int activeIndex = 0;
        //check if an audio with the exact same clip instance as the incoming clip is allowed to be played and 
        //abort by setting the channel index to -1
        if (restart == false && duplicateSound == false)
            for(int n = 0; n < sfxSource.Length; n++)
                if (sfxSource[n].clip == clip && sfxSource[n].isPlaying)
                {
                    // With both restart and duplicates off, a clip already playing on any channel
                    // is not played again, and −1 is returned.
                    activeIndex = -1;
                    break;
                }


        if (activeIndex != -1)
        {
            ////firsst chekc for sfx channels that are not even playing sound
            for (int n = 0; n < sfxSource.Length; n++)
            {
                // The first idle channel is used, or the first channel already holding this clip
                // when duplicates are off, which restarts that clip. If every channel is busy with
                // other clips, activeIndex stays 0 and channel 0 is cut off.
                if (sfxSource[n].isPlaying == false)
                {
                    activeIndex = n;
                    break;
                }
                else if(sfxSource[n].clip == clip && duplicateSound == false)
                {
                    activeIndex = n;
                    break;
                }
            }



            // Completes any running fade on the channel, so an old tween cannot overwrite the
            // volume set below.
            sfxSource[activeIndex].DOComplete(true);
            sfxSource[activeIndex].pitch = pitch;


            if(fadeIn)
            {
                sfxSource[activeIndex].volume = 0;
                // Target volume is random 0.9–1 × volume × setting; volume 0.5 with a setting of
                // 0.8 gives 0.36–0.4.
                sfxSource[activeIndex].DOFade(Random.Range(0.9f, 1f) * volume * activeInterface.getSoundVolume(), fadeTime);
            }
            else
                sfxSource[activeIndex].volume = Random.Range(0.9f, 1f) * volume * activeInterface.getSoundVolume();

            sfxSource[activeIndex].clip = clip;
            sfxSource[activeIndex].Play();
            sfxSource[activeIndex].loop = looping;
        }

        return activeIndex;
    }

    public void FadeOutMusic(float fadeOutTime = 0.5f)
    {
        // Only tweens the volume to zero; the source keeps playing and keeps its clip.
        musicSource.DOFade(0f, fadeOutTime);
    }

    /// <summary>
    /// Static entry point that does nothing when no handler exists yet.
    /// </summary>
    public static void RefreshMusicSounds()
    {
        if(currentHandler != null)
            currentHandler.ReadjustMusicSounds();
    }

    public void PlayMusic(AudioClip musicClip, float sound = 1f, bool looping = true, float fadeInTime = 0.5f)
    {
        musicSource.loop = looping;
        if (activeInterface.isMusicOn())
        {
            // Requesting the clip already assigned leaves playback and volume untouched.
            if (musicSource.clip != musicClip)
            {
                musicSource.volume = 0;
                musicSource.DOFade(sound * activeInterface.getMusicVolume(), fadeInTime);
                musicSource.clip = musicClip;
                musicSource.Play();
            }
        }
        else
        {
            // With music disabled the clip is not changed, and the source is silenced by volume
            // alone.
            musicSource.volume = 0f;
        }
    }

    public void Connect(MusicInterface newInterface)
    {
        this.activeInterface = newInterface;
        ReadjustMusicSounds();
    }

    public void ReadjustMusicSounds()
    {
        // Mute follows the settings, and volumes are only rewritten while the option is on. A
        // muted source keeps its previous volume.
        musicSource.mute = !activeInterface.isMusicOn();
        if (activeInterface.isMusicOn())
            musicSource.volume = activeInterface.getMusicVolume();

        for (int n = 0; n < sfxSource.Length; n++)
        {
            sfxSource[n].mute = !activeInterface.isSoundOn();

            if (activeInterface.isSoundOn())
                sfxSource[n].volume = activeInterface.getSoundVolume();
        }
    }

    void Awake()
    {
        // Singleton check: only the first instance persists and claims the sound channels.
        if (currentHandler == null)
        {
            currentHandler = this;
            DontDestroyOnLoad(this.gameObject);
            sfxSource = transform.Find("SoundPlayer").GetComponents<AudioSource>();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Coroutine that lowers volume by startVolume × unscaled delta / fadeTime each frame, so it
    /// works while timeScale is 0. Starting at 1 with fadeTime 0.5 it ends after about 0.5 s. A
    /// source already at 0 skips the loop.
    /// </summary>
    public static IEnumerator FadeOut(AudioSource audioSource, float fadeTime, bool pause)
    {
        float startVolume = audioSource.volume;

        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.unscaledDeltaTime / fadeTime;
            yield return null;
        }
        if (pause)
            audioSource.Pause();
        else
            audioSource.Stop();
        // Restores the original volume after stopping or pausing, so the next play is not silent.
        audioSource.volume = startVolume;
    }

    /// <summary>
    /// Resumes a paused source or restarts it from the beginning, then tweens from startVolume to
    /// endVolume over fadeTime.
    /// </summary>
    public static void FadeIn(AudioSource audioSource, float startVolume, float endVolume, float fadeTime, bool unpause)
    {
        audioSource.volume = 0;
        audioSource.volume = startVolume;
        if (unpause)
            audioSource.UnPause();
        else
            audioSource.Play();

        
        audioSource.DOFade(endVolume, fadeTime);
    }
    
    




    // Update is called once per frame
    void Update()
    {

    }
}
