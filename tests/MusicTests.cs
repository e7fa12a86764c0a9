/*
 * Drives MusicManager through simulated frames and reads its AudioSource: the first song ramps in,
 * a second play fades the old clip down before swapping, then replay, pause, volume ramps, a timed
 * stop and a null play run in turn on the same source.
 */
using UnityEngine;
using Xunit;

/// <summary>MusicManager and NativeAudioPlayer over frames.</summary>
public class MusicTests : AppTest
{
    [Fact]
    public void PlayFadesBetweenSongsAndPlayLastStopPauseAndVolumeActOverTime()
    {
        Start();
        MusicManager music = MusicManager.Instance;
        AudioSource source = music.GetComponent<AudioSource>();
        AudioClip a = AudioClip.Create("A", 441000, 1, 44100, false), b = AudioClip.Create("B", 441000, 1, 44100, false);
        music.play(a, "a", 1f, 0f);
        Frames(0.5f);
        Assert.Equal(a, source.clip);
        Assert.Equal(0.5f, source.volume, 1);
        music.play(b, "b", 0.5f, 1f);
        Frames(0.5f);
        Assert.Equal(a, source.clip);
        // Halfway through the switch the old clip is still loaded at a quarter volume, and the new
        // clip takes over only once the whole second has passed.
        Assert.Equal(0.25f, source.volume, 2);
        Frames(0.6f);
        Assert.Equal(b, source.clip);
        Assert.Equal("B", music.LastPlayedSongName);
        Assert.Equal("b", music.lastSongNameId);
        // 441000 samples at 44100 Hz give 10 seconds.
        Assert.Equal(10f, music.getMusicPlayer().getAudioClipDuration());

        Frames(1);
        music.playLast(0f, 0f);
        Assert.Equal(0f, source.time);
        Assert.Equal(1f, source.volume);
        music.pause();
        Frames(1);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.time);
        music.unpause();
        Frames(1);
        Assert.Equal(1f, source.time, 1);

        music.setVolume(0.2f, 1f);
        Frames(0.5f);
        // Halfway through a one-second ramp from 1 to 0.2, the volume is 1 + (0.2 - 1) * 0.5 =
        // 0.6.
        Assert.Equal(0.6f, source.volume, 1);
        Frames(0.6f);
        Assert.Equal(0.2f, source.volume, 3);
        music.stop(1f);
        Frames(0.5f);
        Assert.True(source.isPlaying);
        Frames(0.6f);
        Assert.False(source.isPlaying);
        music.play(null);
        Frames(0.1f);
        Assert.False(source.isPlaying);
    }
}
