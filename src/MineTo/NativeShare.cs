using System;
using UnityEngine;

namespace MineTo
{
	public class NativeShare : MonoBehaviour {
		
		public static void Share(string title, string text, string package = null ,bool isEmail = false, bool isSMS = false)
		{
			
			#if UNITY_ANDROID
			
			// The message is the title followed by the text.
			var message = title + "\n" + text;
			
			
			Debug.Log ("android native sharing");
			
			var intentClass = new AndroidJavaClass("android.content.Intent");
			var intentObject = new AndroidJavaObject("android.content.Intent");
			
			if(isSMS){
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SENDTO"));
				var uriString = "smsto:?subject=" + Uri.EscapeDataString(title) + "&body=" + Uri.EscapeDataString(message);
				intentObject.Call<AndroidJavaObject>("setData", new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", uriString));
			}else if(!isEmail){
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
				
				intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			}else{
				intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SENDTO"));
				var uriString = "mailto:?subject=" + Uri.EscapeDataString(title) + "&body=" + Uri.EscapeDataString(message);
				intentObject.Call<AndroidJavaObject>("setType", "message/rfc822");
				intentObject.Call<AndroidJavaObject>("setData", new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", uriString));
			}
			// Specify the title of the email
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);
			// Put the text of the message
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
			
			if(package != null)
			{
				intentObject.Call<AndroidJavaObject>("setPackage", package);
			}
			
			var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var currentActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
			
			currentActivity.Call("startActivity", chooser);
			
			#endif
		}
	}
}
