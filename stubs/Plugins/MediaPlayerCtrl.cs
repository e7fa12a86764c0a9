// Stand-in for the video player plug-in: loads a local file or a URL, reports ready (on a later
// frame) or an error, plays, pauses, stops, and ends once the clip's recorded length has played.
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_ERROR
    {
        MEDIA_ERROR_UNKNOWN = 1,
        MEDIA_ERROR_IO = -1004,
        MEDIA_ERROR_UNSUPPORTED = -1010,
    }

    public delegate void VideoReady();
    public delegate void VideoEnd();
    public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

    public VideoReady OnReady;
    public VideoEnd OnEnd;
    public VideoError OnVideoError;
    public bool m_bLoop;
    public bool m_bAutoPlay = true;

    private WWW request;
    private string localFile;
    private bool loaded;
    private float length;
    private float position;
    private Texture2D texture;

    public bool IsPlaying { get; private set; }

    public void Load(string path)
    {
        UnLoad();
        if (path.StartsWith("file://"))
            localFile = path.Substring("file://".Length);
        else
            request = new WWW(path);
    }

    void Update()
    {
        if (localFile != null)
        {
            string file = localFile;
            localFile = null;
            Loaded(File.Exists(file) ? File.ReadAllBytes(file) : null);
        }
        else if (request != null && request.isDone)
        {
            WWW done = request;
            request = null;
            Loaded(done.error == null ? done.bytes : null);
        }
        if (IsPlaying)
        {
            position += Time.deltaTime;
            if (position >= length)
            {
                position = 0;
                IsPlaying = m_bLoop;
                if (!m_bLoop && OnEnd != null) OnEnd();
            }
        }
    }

    /// <summary>A clip holds "length=seconds", as the recorder stand-in writes it.</summary>
    void Loaded(byte[] clip)
    {
        string text = clip == null ? "" : Encoding.UTF8.GetString(clip);
        if (!text.StartsWith("length=") || !float.TryParse(text.Substring(7), NumberStyles.Float, CultureInfo.InvariantCulture, out length))
        {
            if (OnVideoError != null)
                OnVideoError(clip == null ? MEDIAPLAYER_ERROR.MEDIA_ERROR_IO : MEDIAPLAYER_ERROR.MEDIA_ERROR_UNSUPPORTED, MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN);
            return;
        }
        loaded = true;
        texture = new Texture2D(640, 480);
        if (m_bAutoPlay) Play();
        if (OnReady != null) OnReady();
    }

    public void Play() { IsPlaying = loaded; }
    public void Pause() { IsPlaying = false; }

    public void Stop()
    {
        IsPlaying = false;
        position = 0;
    }

    public void UnLoad()
    {
        Stop();
        loaded = false;
        localFile = null;
        request = null;
    }

    public Texture2D GetVideoTexture() { return loaded ? texture : null; }
}
