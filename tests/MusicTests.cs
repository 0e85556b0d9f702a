/*
 * Tests the audio handler from MenuScenes.Singletons: zero music or sound volume mutes the
 * matching sources, PlayAudio picks an effect channel or returns -1, a one-shot effect frees its
 * channel by the next frame, MusicHolder fades new music in, and FadeOutMusic takes it to silence.
 */
using UnityEngine;
using Xunit;

public class MusicTests
{
    [Fact]
    public void SettingsMuteOrSetTheVolumeOfMusicAndSoundsAndSoundOffPlaysNothing()
    {
        TestHost.Fresh();
        Settings settings = new Settings { musicVolume = 0f, soundVolume = 0.5f };
        MusicHandler music = MenuScenes.Singletons(settings);
        Assert.True(music.musicSource.mute);
        Assert.All(music.sfxSource, s => Assert.False(s.mute));
        Assert.All(music.sfxSource, s => Assert.Equal(0.5f, s.volume));

        settings.musicVolume = 0.3f;
        settings.soundVolume = 0f;
        // Changed Settings fields reach the sources only when this static call reapplies them.
        MusicHandler.RefreshMusicSounds();
        Assert.False(music.musicSource.mute);
        Assert.Equal(0.3f, music.musicSource.volume);
        Assert.All(music.sfxSource, s => Assert.True(s.mute));
        Assert.Equal(-1, music.PlayAudio(new AudioClip()));
        Assert.All(music.sfxSource, s => Assert.False(s.isPlaying));
    }

    [Fact]
    public void PlayAudioTakesAFreeChannelOrTheOneWithTheSameClipAndRefusesADuplicateThatMayNotRestart()
    {
        TestHost.Fresh();
        MusicHandler music = MenuScenes.Singletons(new Settings { soundVolume = 0.5f });
        AudioClip a = new AudioClip(), b = new AudioClip();
        Assert.Equal(0, music.PlayAudio(a, volume: 0.5f));
        // The expected volume is the call's 0.5 times the 0.5 sound setting, which is 0.25, and
        // the range allows up to ten percent below that.
        Assert.InRange(music.sfxSource[0].volume, 0.9f * 0.25f, 0.25f);
        Assert.Equal(1, music.PlayAudio(b));
        // Clip a still holds channel 0, so that channel is reused instead of a free one.
        Assert.Equal(0, music.PlayAudio(a));
        // Clip b is playing and may not restart, so -1 comes back and both clips stay where they
        // are.
        Assert.Equal(-1, music.PlayAudio(b, restart: false));
        Assert.Same(a, music.sfxSource[0].clip);
        Assert.Same(b, music.sfxSource[1].clip);
    }

    [Fact]
    public void AOneShotSoundFreesItsChannelByTheNextFrameWhileALoopingOneKeepsIt()
    {
        TestHost.Fresh();
        MusicHandler music = MenuScenes.Singletons(new Settings());
        Assert.Equal(0, music.PlayAudio(new AudioClip(), looping: true));
        Assert.Equal(1, music.PlayAudio(new AudioClip()));
        EngineLoop.Frame();
        // The one-shot on channel 1 has ended within the frame, so that channel is handed out
        // again while the looping clip keeps channel 0.
        Assert.Equal(1, music.PlayAudio(new AudioClip()));
        Assert.True(music.sfxSource[0].isPlaying);
    }

    [Fact]
    public void MusicHolderFadesNewMusicInFromSilenceToTheMusicVolumeAndLeavesTheTrackAlreadyPlayingAsItIs()
    {
        TestHost.Fresh();
        MusicHandler music = MenuScenes.Singletons(new Settings { musicVolume = 0.8f });
        AudioClip track = new AudioClip();
        MusicHolder.instance.PlayMusic(track, 2f);
        Assert.Same(track, music.musicSource.clip);
        Assert.True(music.musicSource.isPlaying);

        EngineLoop.Frame();
        // The fade is expected to climb from near 0 after one frame to the full 0.8 after 121
        // frames.
        Assert.InRange(music.musicSource.volume, 0f, 0.1f);
        EngineLoop.RunFrames(59);
        Assert.InRange(music.musicSource.volume, 0.2f, 0.75f);
        EngineLoop.RunFrames(61);
        Assert.Equal(0.8f, music.musicSource.volume, 3);

        // Asking for the track that is already playing starts no new fade from zero.
        MusicHolder.instance.PlayMusic(track, 2f);
        EngineLoop.Frame();
        Assert.Equal(0.8f, music.musicSource.volume, 3);

        music.FadeOutMusic();
        EngineLoop.RunFrames(31);
        Assert.Equal(0f, music.musicSource.volume);
    }
}
