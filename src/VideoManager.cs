/*
 * Plays saved or streamed videos through a media player while a paired audio clip plays through
 * the music manager. A single instance is reached through Instance, which creates one on demand.
 * Awake also sets it, so the newest awakened component replaces the previous one. Start hooks the
 * player's ready, error and end events. PlayVideo stores the clip and starts loading. When the
 * player reports ready, video and audio start together and the loader hides. OpenVideoById looks
 * up saved data first and falls back to a server fetch.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class VideoManager : MonoBehaviour
{
    public static readonly Quaternion playerRot = Quaternion.AngleAxis(180f, Vector3.forward);

    /// <summary>
    /// An angle of zero gives the identity rotation whatever the axis.
    /// </summary>
    public static readonly Quaternion origRot = Quaternion.AngleAxis(0f, Vector3.one);

    private static VideoManager instance;

    private VideoData currentVideo;

    public GameObject videoObject;

    public GameObject videoGameObject;

    public Text gameText;

    public MediaPlayerCtrl myMediaPlayer;

    private AudioClip clipToPlay;

    private WaitForSeconds waitTime = new WaitForSeconds(1f);

    public static VideoManager Instance
    {
        get
        {
            // AddComponent runs Awake, which assigns instance as well.
            if (instance == null)
                instance = new GameObject("VideoManager").AddComponent<VideoManager>();

            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        myMediaPlayer.OnReady += VideoReady;
        myMediaPlayer.OnVideoError += VideoError;
        myMediaPlayer.OnEnd += VideoEnd;
        // With looping and autoplay off, VideoReady decides when playback begins and VideoEnd can
        // close the preview.
        myMediaPlayer.m_bLoop = false;
        myMediaPlayer.m_bAutoPlay = false;
    }

    private void VideoReady()
    {
        myMediaPlayer.Play();
        PlayAudioClip();
        UIManager.Instance.HideLoader(2);
    }

    private void VideoError(MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCode,
            MediaPlayerCtrl.MEDIAPLAYER_ERROR errorCodeExtra)
    {
        Debug.LogError("error with playback errorCode " + errorCode + " errorCodeExtra " + errorCodeExtra);
        UIManager.Instance.HideLoader();
        UIManager.Instance.VideoPreview(false);
    }

    private void VideoEnd()
    {
        Debug.Log("PlayBackLoopComplete ");
        UIManager.Instance.HideLoader();
        UIManager.Instance.VideoPreview(false);
    }

    public void OpenVideoById(string videoId)
    {
        gameText.text = videoId;
        VideoData videoData = DataManager.Instance.savedData.getVideoById(videoId);
        if (videoData != null)
        {
            // The uid is passed so a missing local file can be offered for removal from saved
            // videos.
            PlayVideo(videoData.localPath, StaticDataManager.Instance.GetClipByNameId(videoData.audioName), false, videoData.uid);
        }
        else
        {
            Debug.Log("cannot find video by id " + videoId + " hence fetching from server");
            ServerConnector.Instance.GetVideoById(videoId, (CloudFileData data) =>
            {
                // Server results stream with no audio clip and no id, so no music plays and no
                // removal is offered.
                PlayVideo(data.videoUrl, null, true);
            },
            (string err) =>
            {
                Debug.LogError("error fetching video data from server for id " + videoId + " err = " + err);
            });
        }
    }

    public void PlayVideo(string path, AudioClip clip, bool isCloud, string videoId = null)
    {
        Debug.Log("PlayVideo " + path + " " + isCloud + " " + videoId);
        // Stored before loading because VideoReady later plays whatever clip is held here.
        clipToPlay = clip;

        if (!string.IsNullOrEmpty(path))
        {
            if (!isCloud)
            {
                if (File.Exists(path))
                {
                    UIManager.Instance.ShowLoader("Preparing");
                    VideoPlayStart();
                    if (!path.Contains("file://"))
                    {
                        path = "file://" + path;
                    }
                    myMediaPlayer.Load(path);
                }
                else
                {
                    Debug.LogError("could not find file at 1 " + path);
                    UIManager.Instance.ShowConfirmPopUp("This video have been removed from your device." + (videoId != null ? " You want to remove from my videos?" : string.Empty), string.Empty, (data) =>
                    {
                        // Deletion happens only on a yes answer and only when an id was given.
                        if (data.Equals(PopupUI.YES_CALL_BACK) && videoId != null)
                        {
                            DataManager.Instance.savedData.deleteVideo(videoId);
                        }
                    });
                }
            }
            else
            {
                // Any path containing "http", https included, is kept. Other paths are treated as
                // relative to the file server base.
                if (!path.Contains("http"))
                {
                    path = ServerConnector.BASE_URL_FILE + path;
                }
                Debug.Log("stream video from " + path);
                VideoPlayStart();
                myMediaPlayer.Load(path);
            }

        }
        else
        {
            Debug.LogError("path is not set for video file");
        }
        // Runs whatever branch was taken: any existing video texture is painted black, so the last
        // frame of the previous video does not show while the new one loads.
        if (myMediaPlayer != null && myMediaPlayer.GetVideoTexture() != null)
        {
            Color32[] resetColorArray = myMediaPlayer.GetVideoTexture().GetPixels32();
            for (int i = 0; i < resetColorArray.Length; i++)
            {
                resetColorArray[i] = Color.black;
            }
            myMediaPlayer.GetVideoTexture().SetPixels32(resetColorArray);
            myMediaPlayer.GetVideoTexture().Apply();
        }
    }

    public void StopPlayback(bool exit = false)
    {
        clipToPlay = null;
        myMediaPlayer.Stop();
        MusicManager.Instance.stop();
        // Only an exit unloads the player and hides the video object. Otherwise the object stays
        // active.
        if (exit)
        {
            myMediaPlayer.UnLoad();
        }

        videoGameObject.SetActive(!exit);
    }

    public void ToggleCurrentVideo()
    {
        Debug.Log("ToggleCurrentVideo");
        // Music is paused or resumed in step with the video so the two stay together.
        if (myMediaPlayer.IsPlaying)
        {
            myMediaPlayer.Pause();
            MusicManager.Instance.pause();
            Debug.Log("ToggleCurrentVideo pausing");
        }
        else
        {
            myMediaPlayer.Play();
            MusicManager.Instance.unpause();
        }
    }

    private void VideoPlayStart()
    {
        // Shows the video object and preview before Load is called, so the UI is up while the
        // player prepares.
        videoGameObject.SetActive(true);
        UIManager.Instance.VideoPreview(true);
    }

    public void PlayAudioClip()
    {
        MusicManager.Instance.play(clipToPlay);
    }
}
