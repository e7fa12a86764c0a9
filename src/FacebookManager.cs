/*
 * Wraps the Facebook SDK: it initializes on Start, logs in with public_profile and email
 * permissions, and fetches a profile. The login callbacks are stored in fields until HandleResult
 * turns the SDK result into exactly one of them. The profile fetch chains two Graph calls, name
 * and email and then picture, and fills one UserInfo. getInstance returns null until Awake has
 * run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;

public class FacebookManager : MonoBehaviour {

	private static FacebookManager _instance = null;
	/// <summary>
	/// Callbacks for the pending login; each new login call replaces them.
	/// </summary>
	private UnityAction<bool> onFBRequestComplete;
	private UnityAction<string> onFBRequestError;
	private Texture2D profilePic;


	public static FacebookManager getInstance() {
		return _instance;
	}

	void Awake() {
		_instance = this;
	}

	// Use this for initialization
	void Start () {
		FBInit();
	}


	public void FBInit() {
		FB.Init (OnInitComplete);
	}


	void OnInitComplete() {
		if (FB.IsLoggedIn) {
			Debug.Log ("AccessToken :" + AccessToken.CurrentAccessToken.UserId);
		}
	}


	/// <summary>
	/// When already logged in, onComplete(true) runs at once without an SDK call.
	/// </summary>
	public void callFBLogin(UnityAction<bool> onComplete, UnityAction<string> onError) {
		Debug.Log ("callFBLogin :");
		if (FB.IsLoggedIn) {
			Debug.Log ("ALREADY logged in fb :");
			if(onComplete!=null){
				onComplete(true);
			}
		} else {
			onFBRequestComplete = onComplete;
			onFBRequestError = onError;
			var perms = new List<string>() { "public_profile", "email" };
			FB.LogInWithReadPermissions (perms, HandleResult);
		}
	}

	public void callFBLogout() {
		FB.LogOut ();
	}

	/// <summary>
	/// A null result counts as an error, just like non-empty error text.
	/// </summary>
	private bool checkError(IResult result){
		return result == null || !string.IsNullOrEmpty(result.Error);
	}

	/// <summary>
	/// Null leads to the error callback with a generic message, error text to the error callback, a
	/// cancel to complete(false), and a non-empty raw result to complete(true); an empty response
	/// calls nothing.
	/// </summary>
	protected void HandleResult(ILoginResult result) {
		Debug.Log ("HandleResult :" + result);
		if (result == null) {
			Debug.Log("REsponse...NULL Response");
			if(onFBRequestError!=null){
				onFBRequestError("Something went wrong");
			}	
			return;
		}

		if( !string.IsNullOrEmpty(result.Error) ) {
			Debug.Log("REsponse...Error :"+result.Error);
			if(onFBRequestError!=null){
				onFBRequestError(result.Error);
			}	
		}
		else if (result.Cancelled) {
			Debug.Log("REsponse...Cancelled:"+result.RawResult);
			if(onFBRequestComplete!=null){
				onFBRequestComplete(false);
			}	
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			Debug.Log("REsponse...Success");
			if(onFBRequestComplete!=null){
				onFBRequestComplete(true);
			}	
		}
		else {
			Debug.Log("REsponse...Empty Response");
		}
	}

	/// <summary>
	/// Profile name and email are fetched first, then the picture URL; a failure of either still
	/// returns the user, without the fields it could not get.
	/// </summary>
	public void fetchFBProfile(System.Action<UserInfo> callBack){
		FB.API ("/me?fields=name,email", HttpMethod.GET, (IGraphResult result) => {
			UserInfo user = new UserInfo();
			if(!checkError(result)){
				fetchProfileCallback(result,user);
			}
			// The picture request runs even when the name request failed.
			FB.API("/me/picture?redirect=false",HttpMethod.GET,(IGraphResult pResult)=>{
				if(checkError(pResult))
				{
					if(callBack!=null){
						callBack(user);
					}
					return;
				}
				// The picture URL sits under "data" because redirect=false returns JSON instead of
				// the image.
				IDictionary dict =  pResult.ResultDictionary["data"] as IDictionary;
				user.dpCloudPath = dict["url"] as string;
				if(callBack!=null){
					callBack(user);
				}
			}, new Dictionary<string,string>());
		}, new Dictionary<string,string>());
	}

	/// <summary>
	/// A field the response lacks, for example the email when its permission was declined, stays
	/// null.
	/// </summary>
	private void fetchProfileCallback(IGraphResult result,UserInfo user){		
		IDictionary dict = (Dictionary < string, object >)result.ResultDictionary;
		Debug.Log("Facebook name:"+dict["name"]);
		Debug.Log("Facebook email:"+dict["email"]);
		foreach (string key in dict.Keys) {
			Debug.Log ( "key "+ key +" value "+ dict[key]); 
		}
		user.displayName = dict["name"] as string;
		user.email = dict["email"] as string;
		user.authId = dict ["id"] as string;
	}


}
