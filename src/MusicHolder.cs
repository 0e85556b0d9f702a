/*
 * Scene-placed registry of audio clips with helpers that forward playback to
 * MusicHandler.currentHandler. The first instance to wake becomes the static instance. Music
 * helpers give a newly chosen track a slower fade-in than MusicHandler's default. Effect helpers
 * pass fixed volumes to PlayAudio.
 */
using UnityEngine;

public class MusicHolder : MonoBehaviour
{
    /// <summary>
    /// Only assigned when empty; later instances are not destroyed, but they are never referenced
    /// through it.
    /// </summary>
    public static MusicHolder instance = null;

    public AudioClip[] soundtracks;

    public AudioClip[] mapSoundtracks;

    public AudioClip[] purchasableIslandSoundtracks;

    public AudioClip marketSoundtrack;

    public AudioClip mainmenuSoundtrack;

    public AudioClip giantSoundtrack;

    public AudioClip confirmSound;

    public AudioClip cancelSound;

    public AudioClip touristHmm;

    public AudioClip successSound;

    public AudioClip lightningThunder;

    public AudioClip chargeUpSound;

    public AudioClip chargeUpParticleCollisionSound;

    public AudioClip coinParticleCollisionSound;

    public AudioClip purchaseDoneSound;

    public AudioClip eatSound;

    public AudioClip throwSound;

    public AudioClip appearRumble;

    public AudioClip disappearRumble;

    public AudioClip openMouth;

    public AudioClip mouthDone;

    public AudioClip appearDone;

    public AudioClip gainSound;

    public AudioClip failSound;

    public AudioClip questStart;

    public AudioClip questDone;

    public AudioClip buildingBeingBuilt;

    public AudioClip buildingDoneBuilt;

    public AudioClip audienceClapsApplause;

    public AudioClip fireworkSound;

    public AudioClip[] itemPlaced;

    public AudioClip[] menuSlides;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void PlayRandomSoundtrack(float fadeInSpeed = 4f)
    {
        // The integer Random.Range excludes its upper bound, so any soundtrack index can be
        // picked.
        AudioClip clip = soundtracks[Random.Range(0, soundtracks.Length)];
        // Checked before PlayMusic, which replaces musicSource.clip and would make the comparison
        // always false.
        bool newClip = MusicHandler.currentHandler.musicSource.clip != clip;
        MusicHandler.currentHandler.PlayMusic(clip, 1f, true);
        // After PlayMusic, a new track starts from zero volume and fades in over fadeInSpeed
        // seconds; the track already playing goes on as it is.
        if (newClip && MusicHandler.currentHandler.activeInterface.isMusicOn())
            MusicHandler.FadeIn(MusicHandler.currentHandler.musicSource, 
                0f, 
                MusicHandler.currentHandler.activeInterface.getMusicVolume(), 
                fadeInSpeed, false);
    }

    /// <summary>
    /// Same flow as PlayRandomSoundtrack for a given clip. A new clip is restarted by FadeIn and
    /// ramps to the music volume over fadeInSpeed seconds, 4 by default.
    /// </summary>
    public void PlayMusic(AudioClip clip, float fadeInSpeed = 4f)
    {
        bool newClip = MusicHandler.currentHandler.musicSource.clip != clip;
        MusicHandler.currentHandler.PlayMusic(clip, 1f, true);
        if (newClip && MusicHandler.currentHandler.activeInterface.isMusicOn())
            MusicHandler.FadeIn(MusicHandler.currentHandler.musicSource,
                0f,
                MusicHandler.currentHandler.activeInterface.getMusicVolume(),
                fadeInSpeed, false);
    }

    public void PlayItemPlacedSound()
    {
        // Random placement variant at half volume and fixed pitch.
        MusicHandler.currentHandler.PlayAudio(itemPlaced[Random.Range(0, itemPlaced.Length)], 1f, 1f, 0.5f);
    }

    public void PlayButtonConfirm()
    {
        // Half volume and fixed pitch; returns nothing, so a skipped sound goes unreported.
        MusicHandler.currentHandler.PlayAudio(confirmSound, 1f, 1f, 0.5f);
    }

    public void PlayButtonCancel()
    {
        // Default PlayAudio arguments: full volume, fixed pitch, restart allowed.
        MusicHandler.currentHandler.PlayAudio(cancelSound);
    }
}
