/*
 * Holds the inspector-configured song and video button data and looks up a song clip by its name
 * id.
 */
using System;
using UnityEngine;

[Serializable]
public class StaticDataManager  : MonoBehaviour {

	static StaticDataManager instance;
	public UIVideoData[] uiVideoButtonData;
	public UISongData[] uiSongButtonData;
	public static StaticDataManager Instance{
		get{			
			return instance;
		}
	}

	void Awake(){
		instance = this;
	}

	/// <summary>
	/// Linear search for the first matching id; on no match it logs an error and returns null.
	/// </summary>
	public AudioClip GetClipByNameId(string nameId){
		for(int i=0;i<uiSongButtonData.Length;i++){
			if(uiSongButtonData[i].nameId.Equals(nameId)){
				return uiSongButtonData [i].songItem;
			}
		}
		Debug.LogError ("cannot find clip by nameid "+ nameId);
		return null;
	}

}
