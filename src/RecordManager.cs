/*
 * Runs one recording session per song. StartRecord mutes and replays the last song, waits for the
 * UI countdown, then fills a RecordData, logs an analytics event, starts the replay camera and a
 * thumbnail coroutine, and schedules a stop after the song's length. ToggleRecording stops the
 * camera and hides the subtitles. Unless the clip is discarded, GetVideoURL runs two seconds later
 * and hands the record to DataManager. The current RecordData is the state these steps share, so a
 * stop needs a session that has already started.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NatCorderU.Examples;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class RecordManager : MonoBehaviour
{
    public static readonly string RECORD_PATH = "Records";
    public static readonly string ANDROID_STORAGE_PATH = "sdcard";
    public static string APP_FOLDER_NAME = "VELVERO Starmaker";
    public static RecordManager instance;

    bool complete;
    public GameObject textSubs;
    public bool startRecording = false;

    /// <summary>
    /// A zero-second wait reused by PrepareForRecording's polling, so each check resumes on a later
    /// frame.
    /// </summary>
    private YieldInstruction waitOne = new WaitForSeconds(0f);


    private RecordData currentRecordingData;

    public static string RecordingSavePath
    {
        // Example: a persistent data base P gives P/Records on platforms whose separator is '/'.
        get { return Application.persistentDataPath + Path.DirectorySeparatorChar + RECORD_PATH; }
    }
    public RecordData CurrentRecordData
    {
        get { return currentRecordingData;  }
    }
    
    
    public string outputVideoURL;
    public class RecordEventData
    {
        public bool isAutoStop;

        /// <summary>
        /// The constructor is private, so only RecordEventData itself can create instances.
        /// </summary>
        RecordEventData(bool autoStop)
        {
            isAutoStop = autoStop;
        }
    }

    public delegate void RecordEvent();
    public event RecordEvent OnRecordingWillStart;
    public event RecordEvent OnRecordingDidStart;
    public event RecordEvent OnRecordingWillStop;
    public event RecordEvent OnRecordingDidStop;


    /// <summary>
    /// Returns the component set in Awake or Start, or creates a new GameObject carrying one when
    /// none exists yet.
    /// </summary>
    public static RecordManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("RecordManager").AddComponent<RecordManager>();
            }
            return instance;
        }
    }


    void HideUI()
    {

    }

    void ShowUI()
    {
        UIManager.Instance.toggleMainUI(true,gameObject);
        
    }

    void Awake()
    {
        instance = this;
        // Replaces the default folder name with the player's product name before Start runs.
        APP_FOLDER_NAME = Application.productName;
    }
    // Use this for initialization
    void Start()
    {

        instance = this;
        // Raising OnRecordingWillStart calls HideUI, and raising OnRecordingDidStop calls ShowUI,
        // which reopens the main UI.
        OnRecordingWillStart += HideUI;
        OnRecordingDidStop += ShowUI;
        startRecording = false;
        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists(RecordData.ScreenShotSavePath))
        {
            Directory.CreateDirectory(RecordData.ScreenShotSavePath);
        }
    }


    void OnApplicationPause(bool pause)
    {

    }


    public void StartRecord()
    {

        // Cancels any pending timed stop from an earlier session so it cannot end this one early.
        Debug.Log("StartRecord   ");  CancelInvoke("ToggleRecording");

        // Silences the music and replays the last song during the countdown; the callback below
        // restores full volume whether or not the countdown completed.
        MusicManager.Instance.setVolume(0f, 0f); 
        MusicManager.Instance.playLast(0f, 0f);
        Debug.Log("I am here");
        UIManager.Instance.StartCountDown(delegate (bool complete)
        {
            MusicManager.Instance.setVolume(1f,0f);
            // An incomplete countdown records nothing and leaves currentRecordingData unchanged.
            if (complete)
            {
                // Clip length has a floor of two seconds, e.g. a 1.5 s clip gives 2 and a 180 s
                // clip gives 180.
                float songDuration = Mathf.Max(MusicManager.Instance.getMusicPlayer().getAudioClipDuration(),2);
                Debug.Log("RecordingStarted");
               currentRecordingData = new RecordData();
                currentRecordingData.songName = MusicManager.Instance.LastPlayedSongName;
                currentRecordingData.songNameId = MusicManager.Instance.lastSongNameId;
                currentRecordingData.filterName = Tracker.Instance.GetSelectedFilter();
                currentRecordingData.duration = songDuration;


                string eventNameToLog = "RecordingData";
                Dictionary<string, object> eventInfo = new Dictionary<string, object>();
                eventInfo.Add("Song Used", currentRecordingData.songName);
                eventInfo.Add("Filter Used", currentRecordingData.filterName);
                // The combined value pairs the two choices in one field, e.g. filter Warm and song
                // A give 'Warm/A'.
                eventInfo.Add("Filter/Song Used", currentRecordingData.filterName + "/" + currentRecordingData.songName);

                Analytics.CustomEvent(eventNameToLog, eventInfo);

                // Notify
                if (OnRecordingWillStart != null)
                    OnRecordingWillStart();

                // Listeners of OnRecordingWillStart run before capture begins, and
                // OnRecordingDidStart listeners run only after the stop is scheduled.
                ReplayCam.instance.StartRecording();
                StartCoroutine(TakeScreenShot());
                // The duration is read again once recording has started and overwrites the earlier
                // value in the record.
                songDuration = Mathf.Max(MusicManager.Instance.getMusicPlayer().getAudioClipDuration(), 2);
                currentRecordingData.duration = songDuration;

                // The timed stop calls the parameterless ToggleRecording, so the clip is kept; the
                // delay equals the duration just stored.
                Invoke("ToggleRecording", songDuration);

                if (OnRecordingDidStart != null)
                    OnRecordingDidStart();
            }
        }
           );

    }

    IEnumerator TakeScreenShot()
    {
        // A zero-second wait resumes on a later frame, so the screenshot is requested after
        // recording has begun.
        yield return new WaitForSeconds(0f);
        Debug.Log("Taking Screen Shots");
        ScreenCapture.CaptureScreenshot(currentRecordingData.thumbNailPath);


        // Subtitles are enabled only after the capture call, so the thumbnail is requested without
        // them on screen.
        yield return new WaitForSeconds(.01f);
        textSubs.SetActive(true);

        // textSubs must carry a SongsSubtitles component for this call to succeed.
        textSubs.GetComponent<SongsSubtitles>().ActivateNow(MusicManager.Instance.musicID);
    }

    /// <summary>
    /// Reports readiness through callBack. It reports at once when the native recorder is already
    /// prepared; otherwise it asks the recorder to prepare, polls IsPreparing until that returns
    /// false, then reports IsReadyForRecording. A null callBack is allowed.
    /// </summary>
    IEnumerator PrepareForRecording(Action<bool> callBack)
    {
        if (ScreenRecorderNative.IsReadyForRecording())
        {
            if (callBack != null)
                callBack(true);
        }
        else
        {
            ScreenRecorderNative.PrepareForRecording();
            // The do-while waits at least once before the first IsPreparing check.
            do
            {
                yield return waitOne;
            } while (ScreenRecorderNative.IsPreparing());

            if (callBack != null)
                callBack(ScreenRecorderNative.IsReadyForRecording());
        }
    }

    public void StartRecording()
    {
        StartRecord();
    }

    /// <summary>
    /// The parameterless form, which Invoke can call by name; it keeps the clip.
    /// </summary>
    public void ToggleRecording()
    {
        ToggleRecording(false);
    }


    /// <summary>
    /// Passing true for discard still stops the camera and hides the subtitles, but skips handing
    /// the video to DataManager.
    /// </summary>
    public void ToggleRecording(bool discard)
    {
        Debug.Log("Ok I am here now");
        // A stop before the song ends cancels the timed stop, so the clip is kept once.
        CancelInvoke("ToggleRecording");
        UIManager.Instance.toggleMainUI(true, gameObject);
        ReplayCam.instance.StopRecording();

        textSubs.SetActive(false);
        // Requires a session started by StartRecord, since currentRecordingData is dereferenced
        // here.
        Debug.Log("adding video " + currentRecordingData.ToString());

        if (!discard)
        {
            // The record is handed over two seconds after the stop, when GetVideoURL reads the
            // camera's output path.
            Invoke("GetVideoURL", 2);
        }
    }

    void GetVideoURL()
    {
        // Takes whatever outputVideo holds at this moment; the other fields passed below were
        // filled in StartRecord.
        currentRecordingData.videoPath = ReplayCam.instance.outputVideo;
        Debug.Log("DataSedning");
        DataManager.Instance.addNewVideo(currentRecordingData.filterName, currentRecordingData.songName, currentRecordingData.songNameId, currentRecordingData.thumbNailPath, currentRecordingData.videoPath, currentRecordingData.ssWidthHeight, currentRecordingData);
    }
}
