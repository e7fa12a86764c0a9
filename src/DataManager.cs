/*
 * Keeps the player's clip list and profile as one JSON string in PlayerPrefs and runs cloud
 * uploads of those clips. Awake loads or rebuilds the stored data, and SaveLocalData writes the
 * whole object back after every change, on pause and after each upload result. Uploads follow one
 * path: uploadVideo checks sign-in, StartUpload picks a clip, marks it Uploading and raises
 * isUploading, then ServerConnector reports back through UploadProgress, UploadComplete or
 * UploadError. The isUploading flag makes StartUpload refuse a second upload until one of the two
 * end callbacks clears it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataManager : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs key under which the serialized LocalData is kept.
	/// </summary>
	public readonly string LOCAL_DATA_KEY ="LOCAL_DATA_KEY";

	/// <summary>
	/// Root of all persisted state; SaveLocalData serializes this object whole.
	/// </summary>
	public LocalData savedData;

	private static DataManager instance;

	/// <summary>
	/// Creates a host GameObject when no instance exists yet; Unity runs Awake inside AddComponent,
	/// so the returned component has already loaded its data.
	/// </summary>
	public static DataManager Instance
	{
		get
		{
			if(instance==null){
				instance = new GameObject("DataManager").AddComponent<DataManager>();
			}
			return instance;
		}
	}

	public bool isUploading;
	private VideoData currentUpload=null;

	void Awake(){
		// A scene-placed copy replaces whatever the static held.
		instance = this;
		string localDataStr = PlayerPrefs.GetString(LOCAL_DATA_KEY);
		// No stored string means a first run, so fresh data is written at once.
		if(string.IsNullOrEmpty(localDataStr)){
			savedData = new LocalData();
			SaveLocalData();
		}else{
			savedData = JsonUtility.FromJson<LocalData>(localDataStr);
			// Only the PlayerPrefs entry is replaced; clip files recorded earlier stay on disk but
			// drop out of the list.
			if(savedData.version != LocalData.CURRENT_VERSION){ // if new version is updated then make new local data
				PlayerPrefs.DeleteKey(LOCAL_DATA_KEY);
				savedData = new LocalData();
				SaveLocalData();
			}
		}
	}

	// Use this for initialization
	void Start () {
		// Shows the profile cached from the last session without waiting for the server.
		if(AuthManager.Instance.IsSignedIn())
		{
			UIManager.Instance.UpdateUserInfo (savedData.user);
		}
	}

	/// <summary>
	/// Appends a sample entry without saving; its thumbnail path is relative and is resolved later
	/// by ThumbNailAbsolutePath.
	/// </summary>
	void AddDummyVideo(bool shareable)
	{
		VideoData newData = new VideoData ();
		newData.isOnCloud = shareable;
		newData.uid = "1234";
		newData.title = "Tiger - One Song";
		newData.videoDuration = 10;
		if (shareable) {
			newData.sharelableLink = "dummy share";
		}
		newData.audioName = "One_Song.mp3";
		newData.thumbPath = Path.DirectorySeparatorChar +RecordData.SCREEN_SHOT_PATH+ Path.DirectorySeparatorChar +"shot_" + 1 + ".png";
		newData.localPath = @"C:\Users\zenrovio\Desktop\bratefen\abc.mp4";
		savedData.savedVideos.Add (newData);
	}

	/// <summary>
	/// Runs on both pause and resume because the flag is ignored.
	/// </summary>
	void OnApplicationPause(bool pause){
		SaveLocalData ();
	}

	/// <summary>
	/// Serializes the full list on every call, and PlayerPrefs.Save flushes it to disk immediately.
	/// </summary>
	public void SaveLocalData(){
		PlayerPrefs.SetString (LOCAL_DATA_KEY, JsonUtility.ToJson (savedData));
		PlayerPrefs.Save ();
		Debug.Log ("saving data = " + JsonUtility.ToJson (savedData));
	}

	/// <summary>
	/// start counts back from the newest clip and the result is newest first. With 10 clips, start
	/// 2 and count 3 it returns items 7, 6, 5; near the oldest clip the page is shorter. A start
	/// larger than the list size throws.
	/// </summary>
	public List<VideoData> GetMyVideos(int start,int count){
		// Caps the page to the clips older than the offset: with 10 clips, start 9 and count 3,
		// count becomes 1.
		count = Mathf.Min (count, savedData.savedVideos.Count - start);
		// Turns the offset into an exclusive end index counted from the front; in that example it
		// becomes 1, so GetRange(0, 1) returns just the oldest clip.
		start = savedData.savedVideos.Count - start;
		List<VideoData> data = savedData.savedVideos.GetRange (start-count, count);
		data.Reverse ();
		return data;
	}

	/// <summary>
	/// Only the path is set, and nothing is persisted until the next SaveLocalData.
	/// </summary>
	public bool AddVideo(string localPath){
		VideoData newData = new VideoData ();
		newData.localPath = localPath;
		savedData.savedVideos.Add (newData);
		return true;
	}


	/// <summary>
	/// Returns a clip that is not on the cloud and is in UploadQueued state, scanning newest-first
	/// or oldest-first; null when none match.
	/// </summary>
	public VideoData GetUnsavedVideo(bool latestFirst){
		List<VideoData> data = savedData.savedVideos;
		VideoData latest=null;
		if(latestFirst){
			for(int i=data.Count-1;i>-1;i--){
				if(!data[i].isOnCloud && data[i].uploadState == FileState.UploadQueued){
					latest = data [i];
					break;
				}
			}			
		}else{
			for(int i=0;i<data.Count;i++){
				if(!data[i].isOnCloud && data[i].uploadState == FileState.UploadQueued){
					latest = data [i];
					break;
				}
			}	
		}
		return latest;
	}
		
	/// <summary>
	/// Saves even when nothing was removed; LocalData.deleteVideo also saves on success.
	/// </summary>
	public bool deleteVideo(VideoData video)
	{
		bool isDeleted = false;
		if (savedData != null) {
			isDeleted = savedData.deleteVideo (video);
		}
		SaveLocalData ();
		return isDeleted;
	}

	/// <summary>
	/// When signed out the clip is not queued; the popup only offers the login screen.
	/// </summary>
	public void uploadVideo(VideoData video){
		if (AuthManager.Instance.IsSignedIn()) {
			StartUpload (video);
		} else {
			UIManager.Instance.ShowConfirmPopUp ("Please Login", "To uplaod and share this video you must first login.",(string res)=>
				{
					if(PopupUI.YES_CALL_BACK.Equals(res)){
						UIManager.Instance.ShowLoginScreen();
					}
				});
		}
	}

	/// <summary>
	/// The title joins mask and song with " - ", and the clip's uid is the recording's
	/// millisecond-based id; the entry is saved immediately.
	/// </summary>
	public bool addNewVideo(string selectedMask,string selectedSong,string songNameId, string thumbnail, string video,Vector2 thumbSpecs, RecordData record){
		VideoData newData = new VideoData ();
		newData.localPath = video;
		newData.thumbPath = thumbnail;
		newData.title = selectedMask + " - " + selectedSong;
		newData.dateAdded = RecordData.MillisecondsNow().ToString();
		newData.uid = record.id;
		newData.videoDuration = record.duration;
		newData.audioName = songNameId;
		savedData.savedVideos.Add (newData);
		SaveLocalData ();	
		return true;
	}

	void StartUpload(VideoData toUpload){
		
		if(AuthManager.Instance.IsSignedIn() && !isUploading) {
			// The oldest queued clip is taken first.
			if (toUpload == null) { // if no video specified then check queue
				toUpload = GetUnsavedVideo (false);
			}
			if (toUpload != null) {
				currentUpload = toUpload;
				// Leaving UploadQueued keeps GetUnsavedVideo from handing out the same clip again.
				currentUpload.ChangeUploadState (FileState.Uploading);
				isUploading = true;
				UIManager.Instance.ShowLoader ("Uploading video.. please wait");
				ServerConnector.Instance.UploadFile (toUpload.localPath, toUpload.ThumbNailAbsolutePath,toUpload.title,toUpload.audioName, UploadComplete, UploadError, UploadProgress);
			} else {
				Debug.Log ("No more videos to upload");
			}
		}else{
			Debug.Log("cannot upload now as alreadyUploading="+isUploading+" and signin="+ AuthManager.Instance.IsSignedIn());
		}

	}

	/// <summary>
	/// The indicator is told only when a cell is showing the clip, as in UploadProgress.
	/// </summary>
	private void UploadComplete(CloudFileData response){
		isUploading = false;
		currentUpload.isOnCloud = true;
		currentUpload.ChangeUploadState(FileState.Default);
		currentUpload.cloudPath = response.videoUrl;
		currentUpload.sharelableLink = response.sharableUrl;
		if (currentUpload.Indicator != null) {
			currentUpload.Indicator.Done ();
		}
		this.SaveLocalData ();
		UIManager.Instance.HideLoader ();
	}

	/// <summary>
	/// A fraction such as 0.25 is passed to the indicator as 25.
	/// </summary>
	void UploadProgress (float done)
	{
		if (currentUpload != null && currentUpload.Indicator != null) {
			currentUpload.Indicator.Progress (done * 100f, true);
		}
	}

	/// <summary>
	/// The state goes back to Default rather than UploadQueued, so GetUnsavedVideo will not pick
	/// this clip up again by itself.
	/// </summary>
	void UploadError (string error)
	{
		isUploading = false;
		currentUpload.ChangeUploadState(FileState.Default);
		currentUpload = null;
		SaveLocalData ();
		UIManager.Instance.HideLoader ();
    }

	/// <summary>
	/// Null data resets to a blank profile; otherwise fields are copied onto the existing object,
	/// so dpLocalPath survives. Both paths save and refresh the UI.
	/// </summary>
	public void UpdateUserInfo(CloudUserData data){
		if (data == null) {
			savedData.user = new UserInfo ();
		} else {
			Instance.savedData.user.displayName = data.name;
			Instance.savedData.user.email = data.email;
			Instance.savedData.user.dpCloudPath = data.profileImageUrl;
			Instance.savedData.user.authId = data.userId;
			Instance.savedData.user.phone = data.phone;
			Instance.savedData.user.countryCode = data.countryCode;
            Debug.Log("UpdateUserInfo " + savedData.user.ToString());
        }
		Instance.SaveLocalData ();
		UIManager.Instance.UpdateUserInfo (savedData.user);
	}

}
