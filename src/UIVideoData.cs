/*
 * Serializable data for UI buttons, the user profile and a saved clip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIData{
	public string displayName;
	public Sprite displayImg;
	/// <summary>
	/// Defaults to true, so an entry is visible unless unticked.
	/// </summary>
	public bool show = true;
}
[Serializable]
public class UISongData :UIData
{
	public AudioClip songItem;
	/// <summary>
	/// Key used by StaticDataManager.GetClipByNameId; VideoData.audioName stores the same value.
	/// </summary>
	public string nameId;
}

 public class VideoUIData : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

[Serializable]
public class UserInfo{
	public string displayName;
	public string authId;
	public string dpCloudPath;
	public string dpLocalPath;
	public string email;

	public string phone;
	public string countryCode;

	public override string ToString ()
	{
		// Phone and country code are left out of this text.
		return string.Format ("[UserInfo: displayName={0}, authId={1}, dpCloudPath={2}, dpLocalPath={3}, email={4}]", displayName, authId, dpCloudPath, dpLocalPath, email);
	}
}
[Serializable]
public class VideoData
{
	/// <summary>
	/// Indexed by videoType, with 0 for the player's own clips and 1 for top picks; any other value
	/// throws IndexOutOfRangeException.
	/// </summary>
	public static readonly Color[] COLOR_BASED_ON_VIDEO_TYPE = 
		new Color[2]{new Color32 (254, 118, 118, 255),new Color32 (14, 203, 245, 255)};

	public static readonly int VIDEO_TYPE_MY=0;
	public static readonly int VIDEO_TYPE_TOP_PICK=1;

	public bool isOnCloud;
	public string cloudPath;
	public string localPath;

	public string thumbPath;
	public string thumbPathCloud;

	public string dateAdded;
	public string sharelableLink;
	public string audioName;
	public string uploadedOn;
	public string uid;
	public float videoDuration;
	public FileState uploadState;

	public string title="My Video";
	public int videoType=VIDEO_TYPE_MY;

	/// <summary>
	/// Private and without SerializeField, so JsonUtility leaves it out of saved data, and after a
	/// reload it is null until set again.
	/// </summary>
	private NetworkTransferIndicator indicator;
	public  NetworkTransferIndicator Indicator{
		get
		{
			return indicator;
		}
		set
		{
			indicator = value;
		}
	}

	/// <summary>
	/// An empty thumbPath falls back to the cloud path, a value containing "http" is returned as
	/// is, and a relative path such as "/Shots/shot_1234.png" is appended to persistentDataPath.
	/// </summary>
	public string ThumbNailAbsolutePath{
		get{
			if (string.IsNullOrEmpty (thumbPath)) {
				return thumbPathCloud;
			}else if(thumbPath.Contains("http"))
			{
				return thumbPath;
			}
			return Application.persistentDataPath + thumbPath;
		}
	}

	public static Color getColorBasedOnVideoType(int videoType){
		return COLOR_BASED_ON_VIDEO_TYPE [videoType];
	}

	public void ChangeUploadState(FileState newState){
		uploadState = newState;
	}

    ~VideoData(){
		indicator = null;
	}

}
[Serializable]
public class UIVideoData  : UIData{
	public bool isMeshType;
}
