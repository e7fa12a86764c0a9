/*
 * Defines the persisted data shapes and the description of a new recording. LocalData is the JSON
 * root that DataManager stores; its version field lets DataManager discard data written by an
 * older layout. Deleting a clip removes its local files and list entry, then saves through the
 * DataManager singleton. RecordData gives each new recording a millisecond-time id and a thumbnail
 * path relative to the persistent data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


[Serializable]
public class LocalData
{
	/// <summary>
	/// Raising this makes DataManager.Awake drop any stored data carrying another number.
	/// </summary>
	public static readonly int CURRENT_VERSION=17; // will clear all data and start new
	public List<VideoData> savedVideos;
	public UserInfo user;
	/// <summary>
	/// New data takes the current version; JsonUtility overwrites it with the stored value when
	/// loading.
	/// </summary>
	public int version = CURRENT_VERSION;
	/// <summary>
	/// Lists and user start non-null so a fresh object can be used and saved at once.
	/// </summary>
	public  LocalData(){
		savedVideos = new List<VideoData> ();
		user = new UserInfo ();
	}


	/// <summary>
	/// Finds the clip by uid, deletes any existing video and thumbnail files, removes the entry and
	/// saves; an unknown id logs an error and returns false without saving.
	/// </summary>
	public bool deleteVideo(string videoId)
	{
		VideoData videoToDelete = getVideoById(videoId);
		if(videoToDelete!=null){
			if(!string.IsNullOrEmpty(videoToDelete.localPath) && File.Exists(videoToDelete.localPath)){
				File.Delete(videoToDelete.localPath);
			}
			if(!string.IsNullOrEmpty(videoToDelete.ThumbNailAbsolutePath) && File.Exists(videoToDelete.ThumbNailAbsolutePath)){
				File.Delete(videoToDelete.ThumbNailAbsolutePath);
			}
			savedVideos.Remove(videoToDelete);
		}else{
			Debug.LogError("not found video by id "+ videoId);
			return false;
		}
		DataManager.Instance.SaveLocalData ();
		return true;
	}

	public bool deleteVideo(VideoData data)
	{
		return deleteVideo (data.uid);
	}


	/// <summary>
	/// Linear search returning the first match, or null.
	/// </summary>
	public VideoData getVideoById(string id){
		for(int i=0;i<savedVideos.Count;i++){
			if(savedVideos[i].uid.Equals(id))
			{
				return savedVideos [i];
			}
		}
		return null;
	}
}

public class RecordData{
	static public readonly string SCREEN_SHOT_PATH="Shots";

	public string songName;
	public string songNameId;
	public string filterName;
	public string dateTime;
	public float duration;

	public string thumbNailPath;
	public string videoPath;

	public string id;// id of video which is time in milliseconds needed for caching and for playing from server
	public Vector2 ssWidthHeight;
	/// <summary>
	/// The id comes from the current time, so for id 1234 the thumbnail path becomes
	/// "/Shots/shot_1234.png" on a system using "/".
	/// </summary>
	public RecordData(){
		dateTime = DateTime.Now.ToLongDateString ();
		id = MillisecondsNow()+ "";
		// The path starts with a separator so that appending it to persistentDataPath gives a full
		// path.
		thumbNailPath = Path.DirectorySeparatorChar +RecordData.SCREEN_SHOT_PATH+ Path.DirectorySeparatorChar +"shot_" + id + ".png";
	}
	static public string ScreenShotSavePath
		{
			get{				
				return Application.persistentDataPath +Path.DirectorySeparatorChar+ RecordData.SCREEN_SHOT_PATH;
			}
		}

	/// <summary>
	/// Milliseconds since the Unix epoch in UTC.
	/// </summary>
	public static long MillisecondsNow(){
		return (long)(DateTime.Now.ToUniversalTime () - new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}

	public override string ToString ()
	{
		return string.Format ("[RecordData: songName={0}, filterName={1}, dateTime={2}, duration={3}, thumbNailPath={4}, videoPath={5}, id={6}, ssWidthHeight={7}]", songName, filterName, dateTime, duration, thumbNailPath, videoPath, id, ssWidthHeight);
	}
}
