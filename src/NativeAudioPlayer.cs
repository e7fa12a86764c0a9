using UnityEngine;
using NatShareU;
using NatShareU.Docs;

/// <summary>
/// Plays one clip through an AudioSource and ramps its volume over time in Update; a ramp to zero
/// may stop the clip when it ends.
/// </summary>
public class NativeAudioPlayer : MonoBehaviour
{
    private AudioSource source;
    private float targetVolume = 1f;
    private float volumeSpeed;
    private bool stopAtSilence;

    public NativeAudioPlayer()
    {

    }

    private AudioSource Source
    {
        get
        {
            if (source == null)
            {
                source = GetComponent<AudioSource>();
                if (source == null)
                    source = gameObject.AddComponent<AudioSource>();
            }
            return source;
        }
    }

    private void Start()
    {
     
    }

    private void Update()
    {
        if (Source.volume != targetVolume)
            Source.volume = Mathf.MoveTowards(Source.volume, targetVolume, volumeSpeed * Time.deltaTime);
        if (stopAtSilence && Source.volume == 0f)
        {
            stopAtSilence = false;
            Source.Stop();
        }
    }

    /// <summary>
    /// A null clip plays nothing.
    /// </summary>
    public void play(AudioClip clip, float volume)
    {
        stopAtSilence = false;
        Source.clip = clip;
        setVolume(volume, 0f);
        Source.Play();
    }

    public void stop(float fadeOut)
    {
        setVolume(0f, fadeOut);
        stopAtSilence = fadeOut > 0;
        if (fadeOut <= 0)
            Source.Stop();
    }

    public void pause()
    {
        Source.Pause();
    }

    public void unpause()
    {
        Source.UnPause();
    }

    public bool isPlaying()
    {
        return Source.isPlaying;
    }

    /// <summary>
    /// Ramps to volume over duration seconds; 0 sets it at once.
    /// </summary>
    public void setVolume(float volume, float duration)
    {
        targetVolume = volume;
        volumeSpeed = duration > 0 ? Mathf.Max(Mathf.Abs(volume - Source.volume), 0.0001f) / duration : float.MaxValue;
        if (duration <= 0)
            Source.volume = volume;
    }

    public float getAudioClipDuration()
    {
        return Source.clip != null ? Source.clip.length : 0f;
    }
}
