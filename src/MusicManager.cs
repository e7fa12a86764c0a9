using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the chosen song through NativeAudioPlayer, fading between songs; the last song played with
/// a name id is kept so that it can be played again from its start.
/// </summary>
public class MusicManager : MonoBehaviour
{
    private static MusicManager instance;

    public int musicID;

    public string lastSongNameId;

    private AudioClip lastClip;

    /// <summary>
    /// The level set by setVolume; a song fades in to it.
    /// </summary>
    private float volume = 1f;

    private NativeAudioPlayer musicPlayer;

    public static MusicManager Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("MusicManager").AddComponent<MusicManager>();
            return instance;
        }
    }

    public string LastPlayedSongName
    {
        get { return lastClip != null ? lastClip.name : null; }
    }

    void Awake()
    {
        instance = this;
    }

    public NativeAudioPlayer getMusicPlayer()
    {
        if (musicPlayer == null)
        {
            musicPlayer = GetComponent<NativeAudioPlayer>();
            if (musicPlayer == null)
                musicPlayer = gameObject.AddComponent<NativeAudioPlayer>();
        }
        return musicPlayer;
    }

    public void play(AudioClip clip, string nameId, float fadeIn, float fadeOut)
    {
        lastClip = clip;
        lastSongNameId = nameId;
        StopAllCoroutines();
        StartCoroutine(switchSong(clip, fadeIn, fadeOut));
    }

    public void play(AudioClip clip)
    {
        StopAllCoroutines();
        StartCoroutine(switchSong(clip, 0f, 0f));
    }

    public void playLast(float fadeIn, float fadeOut)
    {
        play(lastClip, lastSongNameId, fadeIn, fadeOut);
    }

    /// <summary>
    /// The current song fades out over fadeOut seconds, then the new one starts and fades in.
    /// </summary>
    IEnumerator switchSong(AudioClip clip, float fadeIn, float fadeOut)
    {
        NativeAudioPlayer player = getMusicPlayer();
        if (player.isPlaying() && fadeOut > 0)
        {
            player.setVolume(0f, fadeOut);
            yield return new WaitForSeconds(fadeOut);
        }
        player.play(clip, 0f);
        player.setVolume(volume, fadeIn);
    }

    public void stop(float fadeOut)
    {
        StopAllCoroutines();
        getMusicPlayer().stop(fadeOut);
    }

    public void stop()
    {
        stop(0f);
    }

    public void pause()
    {
        getMusicPlayer().pause();
    }

    public void unpause()
    {
        getMusicPlayer().unpause();
    }

    public void setVolume(float volume, float duration)
    {
        this.volume = volume;
        getMusicPlayer().setVolume(volume, duration);
    }
}
