/*
 * Static bridge to recording and helper methods on the Android activity, reached through the
 * currentActivity field of the Unity player class. The activity handle is cached in a static
 * field. StartRecording and PrepareForRecording fetch the handle only while the class is unset,
 * and IsRecording, SetRecordingPath, GoogleSignIn and ShowLoader fetch it again on every call.
 * GetRecordFilePath, StopRecording, IsReadyForRecording and IsPreparing use the cached handle as
 * it is, so one of the fetching methods must run first.
 */
using UnityEngine;


public class ScreenRecorderNative{
	public static int SCREEN_DPI_HIGH = 720;
	public static int SCREEN_RES_HEIGHT_HIGH = 1080;
	public static int SCREEN_RES_WIDTH_HIGH = 1080;
	private static AndroidJavaObject androidCameraActivity;
	private static AndroidJavaClass androidCamClass;	

	private static AndroidJavaObject CurrentLoader;

	    public static void StartRecording()
    {

        if (androidCamClass == null)
        {
            androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
        }
        // Passes the tracker's height, then its width, a true flag, and the screen DPI truncated
        // to int; PrepareForRecording sends the same native call with false.
        androidCameraActivity.Call<bool>("startRecord",Tracker.Instance.ImageHeight,Tracker.Instance.ImageWidth,true,(int) Screen.dpi);
    }

	public static string GetRecordFilePath(){

		return androidCameraActivity.Call<string>("getVideoSavePath");
		
	}

    public static bool PrepareForRecording()
    {


        if (androidCamClass == null)
        {
            androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        return androidCameraActivity.Call<bool>("startRecord", Tracker.Instance.ImageHeight, Tracker.Instance.ImageWidth, false, (int)Screen.dpi);
    }

	public static void StopRecording(bool discard){
		
		// The native stop always runs; discard only suppresses the toast, which reports either
		// success with the saved path or a failure.
		bool stop = androidCameraActivity.Call<bool>("stopRecording");

		if (!discard) { 

		if (stop){

			androidCameraActivity.Call("showToast","Video saved at " + GetRecordFilePath(),true);

		} else {

			androidCameraActivity.Call("showToast","Some error ocurred stopping the recording ",false);

		}	

		}


	}
	
		
	
	public static bool IsRecording() {
		if (androidCamClass == null) {
			androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
        return androidCameraActivity.Call<bool>("isRecording");
    }

	public static bool IsReadyForRecording(){
        return androidCameraActivity.Call<bool>("isPreparedForRecording");
	}

   public static bool IsPreparing()
   {
       return androidCameraActivity.Call<bool>("isPreparingForRecording");
    }


	public static void SetRecordingPath(string path){
		
		if (androidCamClass == null) {
			androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
		androidCameraActivity.Call("setRecordingPath",path);
	
	}
	
	
	public static void GoogleSignIn(){

		if (androidCamClass == null) {
			androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
		Debug.Log("GoogleSignIn   ");
		androidCameraActivity.Call("googleSignIn");

	}

	public static void ShowLoader(string msg){
		if (androidCamClass == null) {
			androidCamClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		androidCameraActivity = androidCamClass.GetStatic<AndroidJavaObject>("currentActivity");
		Debug.Log("ShowLoader   ");
		// Keeps the returned native loader so HideLoader can dismiss it; each call replaces the
		// stored reference.
		CurrentLoader =  androidCameraActivity.Call<AndroidJavaObject>("showNativeLoader","Loading",msg);
	}

	public static void HideLoader(){

		// With no loader stored, this does nothing except leave the field null.
		if (CurrentLoader != null) {
			CurrentLoader.Call("dismiss");
		}
		CurrentLoader = null;

	}




}
