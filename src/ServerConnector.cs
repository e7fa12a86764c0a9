/*
 * Talks to the backend over HTTP. ServerConnector is a scene singleton whose public calls start
 * coroutines that send a WWW request, wait for it and pass it to ManageResponse. ManageResponse
 * reads the status line, parses the body into an ApiResponse wrapper with JsonUtility, and then
 * either calls the success callback or shows a popup and calls the error callback. Uploads go
 * through UploadRoutine as a multipart form holding a video and a preview image. FormUpload
 * separately assembles multipart bodies by hand for HttpWebRequest, and the serializable classes
 * describe the request and response payloads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.SceneManagement;
using System.IO;

/// <summary>
/// Builds multipart/form-data bodies in memory and sends them with an asynchronous HttpWebRequest
/// write followed by a response fetch.
/// </summary>
public static class FormUpload
{
    /// <summary>
    /// Holds the most recent request; each PostForm call overwrites it.
    /// </summary>
    static HttpWebRequest request;

    private static readonly Encoding encoding = Encoding.UTF8;

   public static void MultipartFormDataPost(string postUrl, Dictionary<string,object> postParameters, Action<string> callBack)
    {
        // The boundary is ten dashes plus the GUID in 'N' format (32 hex digits without hyphens),
        // which makes it unlikely to occur inside file bytes.
        string formDataBoundary = String.Format("----------{0:N}", Guid.NewGuid());
        // The same boundary has to appear in the content type and in the body for a server to
        // split the parts.
        string contentType = "multipart/form-data; boundary=" + formDataBoundary;

        byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);
        Debug.Log("in multipart form data");

    }


   static AsyncCallback bs;
	/// <summary>
	/// Sends formData as the POST body; the request itself is passed as the async state so the
	/// write callback can reach it.
	/// </summary>
	static void PostForm(string postUrl, string contentType, byte[] formData, Action<string> callBack)
	{
        request = WebRequest.Create(postUrl) as HttpWebRequest;
        Debug.Log("in post form data");
        // The 'as' cast yields null when the URL scheme produces a non-HTTP request, e.g. a file
        // URL, and that case is raised as an exception.
        if (request == null)
        {
            throw new NullReferenceException("request is not a http request");
           
        }

        // Set up the request properties.
        request.Method = "POST";

        request.ContentType = contentType;
        // ContentLength has to equal the exact number of bytes written to the body.
        request.ContentLength = formData.Length;
        
        request.Headers.Add("user-auth-key", "YOUR_USER_AUTH_KEY");
        // Send the form data to the request.
        using (Stream requestStream = request.GetRequestStream())
        {
            if (requestStream.CanWrite)
            {
                Debug.Log("in uploading ");
                // The write starts asynchronously; asyncCallBack continues the exchange once it
                // completes.
                requestStream.BeginWrite(formData,0,formData.Length, asyncCallBack, request);
            }
            else
            {
                Debug.LogError("sorry cannot write to this strream");
            }
        }
        Debug.Log("in response "+request.ContentType);




    }



   /// <summary>
   /// Second step of the chain: recovers the request from AsyncState and starts reading the
   /// response, which is handed to AsyncResponseCallBack.
   /// </summary>
   static  void asyncCallBack(IAsyncResult rs)
    {
        Debug.Log("----------- call back--------  "+rs.AsyncState);
        
         if (rs.IsCompleted)
        {

            HttpWebRequest sentRequest = (HttpWebRequest)rs.AsyncState;
            sentRequest.BeginGetResponse(AsyncResponseCallBack, sentRequest);
        }


    }

    static void AsyncResponseCallBack(IAsyncResult rs)
    {

    }
    /// <summary>
    /// Encode several post paramenters as a single blob of bytes.
    /// </summary>
    static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
    {
        // Parts are written in enumeration order: a header block and raw bytes for each file, CRLF
        // between parts, and a closing boundary. Example with files A and B: header A, bytes A,
        // CRLF, header B, bytes B, footer.
        Stream formDataStream = new System.IO.MemoryStream();
        bool needsCLRF = false;

        foreach (var param in postParameters)
        {
            Debug.Log("here in params "+param.Key+" value is "+param.Value);
            // Add a CRLF to allow multiple parameters to be added.
            // Skip it on the first parameter, add it to subsequent parameters.
            if (needsCLRF)
                formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));

            needsCLRF = true;

            // Only FileParameter values produce a part; other value types add no header or data.
            if (param.Value is FileParameter)
            {
                Debug.Log("file parametrs "); 
                // The filename falls back to the parameter key and the content type to
                // application/octet-stream when unset, and each part header also carries a
                // user-auth-key line.
                FileParameter fileToUpload = (FileParameter)param.Value;

                // Add just the first part of this param, since we will write the file data directly to the Stream
                string header = string.Format(
                    "--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\";\r\nContent-Type: {3};\r\nuser-auth-key: {4}\r\n\r\n",
                    boundary,
                    param.Key,
                    fileToUpload.FileName ?? param.Key,
                    fileToUpload.ContentType ?? "application/octet-stream", "YOUR_USER_AUTH_KEY");
                Debug.Log("header is written for "+param.Key);
                formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));

                // Write the file data directly to the Stream, rather than serializing it to a string.
                formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
            }
        }

        // Add the end of the request.  Start with a newline
        string footer = "\r\n--" + boundary + "--\r\n";
        // A boundary followed by two dashes marks the end of the multipart body.
        formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

        // Dump the Stream into a byte[]
        formDataStream.Position = 0;
        // The stream is rewound and read back whole into an array sized to its length.
        byte[] formData = new byte[formDataStream.Length];
        formDataStream.Read(formData, 0, formData.Length);
        formDataStream.Close();
        Debug.Log(" form data is "+ formData.ToString());
        return formData;
    }

	/// <summary>
	/// Raw bytes plus an optional name and MIME type; the shorter constructors leave those null,
	/// which selects the fallbacks in GetMultipartFormData.
	/// </summary>
	public class FileParameter
	{
		public byte[] File { get; set; }
		public string FileName { get; set; }
		public string ContentType { get; set; }
		public FileParameter(byte[] file) : this(file, null) { }
		public FileParameter(byte[] file, string filename) : this(file, filename, null) { }

		public FileParameter(byte[] file, string filename, string contenttype)
		{
			File = file;
			FileName = filename;
			ContentType = contenttype;
		}
	}





}




[Serializable]
public class ApiError
{


    public string message;



}

/// <summary>
/// Wrapper each 200 response is parsed into: status 'success' selects result, otherwise statusCode
/// and error.message produce the error text.
/// </summary>
[Serializable]
public class ApiResponse<T>
{
    public T result;
    public int statusCode;
    public string status;
    public ApiError error;

}



[Serializable]
public class CloudFileData
{

    public int videoId;
    public  string videoUrl;
    public string name;
    public string previewUrl;
    public string sharableUrl;
    public string audioName;
    public string uploadedOn;

    

    /// <summary>
    /// Returns null for a null or empty previewUrl and previewUrl unchanged when it contains
    /// 'http'; otherwise BASE_URL_FILE is prefixed, e.g. 'p/1.png' becomes the file base followed
    /// by 'p/1.png'.
    /// </summary>
    public string CloudPreviewUrl
    {

        get
        {
            if (string.IsNullOrEmpty(previewUrl))
                return null;

            if (previewUrl.Contains("http"))
                return previewUrl;
            else
                return ServerConnector.BASE_URL_FILE + previewUrl;
        }
    } 

}





[Serializable]
public class CloudUserData
{

    public string name;
    public string profileImageUrl;
    public string email;
    public string userId;
    public string token;
    public string phone;
    public string countryCode;

    /// <summary>
    /// Leaves token, phone and countryCode out of the text.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[CloudUserData: name={0}, profileImageUrl={1}, email={2}, userId={3}]", name, profileImageUrl, email, userId);
    }
}





[Serializable]
public class UserRequestData
{
    /// <summary>
    /// "email, name ,profileImageUrl "
    /// </summary>
    public string token;
     /// <summary>
     /// facebook id
     /// </summary>
    public string profileId;
    public string email;
    public string name;
    public string profileImageUrl;
    public string password;
    public string phone;
    public string countryCode;

    /// <summary>
    /// Builds the form fields for sign-in and sign-up. Email is always included, even when null,
    /// while name and password are added only when set; token, profileId, profileImageUrl, phone
    /// and countryCode are not sent.
    /// </summary>
    public Dictionary<string, string> GetDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("email", email);
        if (name != null)
        {
            dict.Add("name", name);
        }
        if(password!=null)
            dict.Add("password", password);

        return dict;


      

    }

}



/// <summary>
/// Server connector.
/// </summary>
public class ServerConnector : MonoBehaviour
{
	private static ServerConnector instance;

	/// <summary>
	/// Read once from the SERVER_URL environment variable, else the fallback; the endpoint paths
	/// below are appended with no separator, so the base must end with '/'.
	/// </summary>
	private static readonly string BASE_URL = Environment.GetEnvironmentVariable("SERVER_URL") ?? "http://203.0.113.1/";

	/// <summary>
	/// Base for relative preview paths in CloudFileData.CloudPreviewUrl, overridable through
	/// FILE_SERVER_URL.
	/// </summary>
	public static readonly string BASE_URL_FILE=Environment.GetEnvironmentVariable("FILE_SERVER_URL") ?? "http://203.0.113.2:8080/";

	public static readonly string FILE_UPLOAD_URL = BASE_URL + "video";
	
	public static readonly string LOGIN_URL = BASE_URL + "cameo/public/user/login";
	
	public static readonly string LOGIN_BY_EMAIL_URL = BASE_URL + "cameo/public/user/loginbyEmail";
	
	public static readonly string SIGNUP_BY_EMAIL_URL = BASE_URL + "cameo/public/user/signupByEmail";
	
	public static readonly string VIDEO_GET_URL = BASE_URL +  "videobyid";
	
	public static readonly string USER_VIDEOS_GET_URL = BASE_URL +  "videos/me";
	
	public static readonly string TOP_VIDEOS_GET_URL = BASE_URL +  "videos/top";
	
	public static readonly string PASSWORD_RESET_URL = BASE_URL +  "cameo/public/password/forgot";
	
	// Keys
	public static readonly string EMAIL_KEY = "email";
	
	public static readonly string VIDEOBYID_FIRST_KEY = "videoid";
	
	/// <summary>
	/// Header name under which the saved user's authId is sent.
	/// </summary>
	public static readonly string HEADER_AUTH_KEY = "userId";
	
	public static ServerConnector Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("ServerConnector").AddComponent<ServerConnector>();
			}
			return instance;
		}
	}
	
	// Use this for initialization
	
	void Awake()
	{
		instance = this;
	}
	void Start()
	{
	}
	
	/// <summary>
	/// Logging handlers matching the callback types of UploadFile.
	/// </summary>
	void OnResponse(CloudFileData finalResponse)
	{
		Debug.Log("hurray " + finalResponse);
	}

	void OnErrorResponse(string error)
	{
		Debug.Log(":( " + error);
	}


	void OnProgress(float done)
	{
		Debug.Log(":| " + done);
	}



	/// <summary>
	/// Returns true as soon as the coroutine starts; success, failure and progress arrive only
	/// through the callbacks.
	/// </summary>
	public bool UploadFile(string filepath,string imgFilePath, string videoName, string audioName, Action<CloudFileData> 
	                  callBack, Action<string> errBack,Action<float> prgBack)
	{
		Debug.Log("uploading file from "+filepath+" "+videoName+" "+audioName);
		StartCoroutine(UploadRoutine<CloudFileData>(filepath,imgFilePath, videoName, audioName, callBack, errBack,prgBack));

		return true;
	}


	IEnumerator UploadRoutine<T> (string filePath,string imgFilePath, string videoName, string audioName, Action<T> 
	                     callBack, Action<string> errBack,Action<float> prgBack)
	{
		WWWForm form = new WWWForm();

		WWW www = null;


		// Both the video and the preview image must exist, otherwise no request is sent.
		bool exists = File.Exists(filePath) && File.Exists(imgFilePath);
		if (exists)
		{

            byte[] fileData = File.ReadAllBytes(filePath);
			byte[] imgFileData = File.ReadAllBytes(imgFilePath);

			// Both parts carry fixed names, abc.mp4 and abc.png, whatever the source files are
			// called; the title travels in videoName.
			form.AddBinaryData("file",fileData,"abc.mp4","video/mp4");
			form.AddBinaryData("previewFile",imgFileData,"abc.png","image/png");
			form.AddField("videoName",videoName);
			form.AddField("audioName",audioName);
			form.AddField("fileName","abc.mp4");

			Dictionary<string,string> headers = form.headers;

			byte[] rawData = form.data;

			Debug.Log("header  "+HEADER_AUTH_KEY);

			// The upload always sets the saved user's authId without checking AuthManager, so
			// savedData.user must be set.
			headers[HEADER_AUTH_KEY] = DataManager.Instance.savedData.user.authId;

			www = new WWW(FILE_UPLOAD_URL,rawData,headers);
			
			while(!www.isDone)
			{
				
				// Yielding the WWW suspends until the transfer finishes, so the loop body usually
				// runs once and prgBack reports the final upload progress.
				yield return www;
				if(prgBack!=null)
					prgBack(www.uploadProgress);
			}
		}
		else
		{

			Debug.LogError("sorry file does not exists at "+filePath+" or "+imgFilePath);
			UIManager.Instance.ShowOKPopUp("Error", "File not found", null);
			if (errBack != null) 
				errBack("File not found");

			yield return null;
		}
	
		// www stays null on the missing-file path, so ManageResponse runs only for a request that
		// was sent.
		if (www != null && www.isDone)
		{
            
          
			ManageResponse<T>(www, callBack, errBack);
		}
		

	}

	/// <summary>
	/// Parses the status line stored under STATUS: 'HTTP/1.1 404 Not Found' splits on spaces to
	/// '404' and gives 404. Without that header the result is -1.
	/// </summary>
	int GetResponseCode(Dictionary<string, string> headers)
	{
		int rCode = -1;

		if (headers.ContainsKey("STATUS"))
		{
			
			rCode = int.Parse(headers["STATUS"].Split(' ')[1]);
			
		}
		
		Debug.Log("Rcode" + rCode);
		return rCode;
	}


	/// <summary>
	/// Routes a finished request: success calls callBack with the parsed result, and each error
	/// branch shows an OK popup and then calls errBack when it is set.
	/// </summary>
	void ManageResponse<T>(WWW www, Action<T> callBack, Action<string> errBack)
	{
		var headers = www.responseHeaders;
	
		int rCode = GetResponseCode(headers);

		Debug.Log("ManageResponse "+rCode);

		// Only a 200 status reaches JSON parsing; any other code, including -1 for a missing
		// status line, gets the generic network message.
		if (rCode == 200)
		{
			string responseStr = Encoding.UTF8.GetString(www.bytes);
			Debug.Log("response " + responseStr);
			ApiResponse<T> finalResponse = JsonUtility.FromJson<ApiResponse<T>>(responseStr);
			// A 'success' status with a null result is treated as an error.
			if (finalResponse.status.Equals("success"))
			{
				if (finalResponse.result != null)
				{
					if (callBack != null) 
						callBack(finalResponse.result);
				}
				else
				{
					UIManager.Instance.ShowOKPopUp("Error", "Unexpected Error",null);
					if (errBack != null) 
						errBack("Unexpected Error");   
				}
			}
			else
			{
				// Server-side failures arrive inside a 200 response and are turned into text from
				// statusCode and error.message.
				string err = GetCustomErrorMessage(finalResponse.statusCode, finalResponse.error.message);
				UIManager.Instance.ShowOKPopUp("Error", err, null);
				if (errBack != null) 
					errBack(err);
			}
		}
		else
		{
			string err = GetNetworkErrorMessage(rCode);
			UIManager.Instance.ShowOKPopUp("Error", err, null);

			if (errBack != null) 
				errBack(err);
		}


	}

	/// <summary>
	/// Known codes replace the server text with generic messages, while 800 and any unlisted code
	/// keep the server's message; e.g. 901 gives 'File upload error' and 500 returns err unchanged.
	/// </summary>
	private string GetCustomErrorMessage(int rCode, string err)
	{
		string errMsg = err;
		if (rCode == 800) 
			errMsg = err;
		else if (rCode == 404) 
			errMsg = "API Not found (Generic)";
		else if (rCode == 400) 
			errMsg = "Request param error (Generic)";
		else if (rCode == 403) 
			errMsg = "User not logged in , Forbidden(Generic)";
		else if (rCode == 901) 
			errMsg = "File upload error";
		else if (rCode == 902) 
			errMsg = "File save in system & database error";
				
				
		Debug.LogError("GetCustomErrorMessage "+rCode+" "+errMsg);
		return errMsg;
	}


	/// <summary>
	/// Returns one message for any code.
	/// </summary>
	private string GetNetworkErrorMessage(int code)
	{
		return "Network Error. Please check internet connection.";
	}
	
	
	
	/// <summary>
	/// A GET with the id as the videoid query parameter, e.g. id 42 gives VIDEO_GET_URL followed by
	/// '?videoid=42&amp;'.
	/// </summary>
	public bool GetVideoById(string videoId, Action<CloudFileData> callBack, Action<string> errBack)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add(VIDEOBYID_FIRST_KEY, videoId);
		return ServerRequest<CloudFileData>(VIDEO_GET_URL, info, null, true, callBack, errBack);
	}
	
	/// <summary>
	/// A GET with empty fields, so the URL gains only a trailing '?'.
	/// </summary>
	public bool GetUserVideos(Action<List<CloudFileData>> callBack, Action<string> errBack)
	{
		return ServerRequest<List<CloudFileData>>(USER_VIDEOS_GET_URL, new Dictionary<string, string>(), new Dictionary<string, string>(), true, callBack, errBack);
	}
	
	public bool GetTopVideos(Action<List<CloudFileData>> callBack, Action<string> errBack)
	{
		return ServerRequest<List<CloudFileData>>(TOP_VIDEOS_GET_URL, new Dictionary<string, string>(), new Dictionary<string, string>(), true, callBack, errBack);
	}
	
	/// <summary>
	/// Sign-in and sign-up POST the fields from GetDictionary; the userId header is added only if
	/// AuthManager already reports a sign-in.
	/// </summary>
	public bool UserSignIn(UserRequestData data, Action<CloudUserData> callBack, Action<string> errBack)
	{
		return ServerRequest<CloudUserData>(LOGIN_URL, data.GetDictionary(), null, false, callBack, errBack);
	}
	
	public bool UserSignInByEmail(UserRequestData data, Action<CloudUserData> callBack, Action<string> errBack)
	{
		return ServerRequest<CloudUserData>(LOGIN_BY_EMAIL_URL, data.GetDictionary(), null, false, callBack, errBack);
	}
	
	public bool UserRegisterIn(UserRequestData data, Action<CloudUserData> callBack, Action<string> errBack)
	{
		bool started = ServerRequest<CloudUserData>(SIGNUP_BY_EMAIL_URL, data.GetDictionary(), null, false, callBack, errBack);
		Debug.Log(started);
		return started;
	}
	
	/// <summary>
	/// POSTs only the email field and expects a string result.
	/// </summary>
	public bool PasswordReset(string email, Action<string> callBack, Action<string> errBack)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add(EMAIL_KEY, email);
		return ServerRequest<string>(PASSWORD_RESET_URL, info, null, false, callBack, errBack);
	}
	
	/// <summary>
	/// fields must not be null here because the logging loop enumerates it, though RequestRoutine
	/// accepts null. Values under the 'password' key are masked in the log, and the method returns
	/// true once the coroutine starts.
	/// </summary>
	public bool ServerRequest<T>(string url, Dictionary<string, string> fields, Dictionary<string, string> headers, bool
	                             isGet, Action<T> callBack, Action<string> errBack)
	{
		Debug.Log("ServerRequest "+url);
		foreach(KeyValuePair<string,string> pair in fields)
		{
			Debug.Log(pair.Key+" - "+ (pair.Key == "password" ? "***" : pair.Value));
		}
		StartCoroutine(RequestRoutine<T>(url, fields, headers, isGet, callBack, errBack));
		
		return true;
	}
	
	IEnumerator RequestRoutine<T>(string url, Dictionary<string, string> fields, Dictionary<string, string> headers, bool isGet, Action<T>
	                    callBack, Action<string> errBack)
	{
		WWW www = null;
		Debug.Log("RequestRoutine url=" + url + " isGet=" + isGet);
		// POST branch: fields become form fields, and caller headers are merged into the form's
		// own headers.
		if (!isGet)
		{
			WWWForm form = new WWWForm();
			Debug.Log("Fields"+fields);
			if (fields != null)
			{
				foreach (KeyValuePair<string, string> field in fields)
				{
					form.AddField(field.Key, field.Value);
				}
			}
			Dictionary<string, string> formHeaders = form.headers;
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> field in headers)
				{
					// Add throws on a duplicate key, so a caller header that repeats one of the
					// form's headers, or a caller-supplied userId while signed in, fails here.
					formHeaders.Add(field.Key, field.Value);
				}
			}
			if(AuthManager.Instance.IsSignedIn())
				formHeaders.Add(HEADER_AUTH_KEY,DataManager.Instance.savedData.user.authId);
			Debug.Log("I am here in request Routine");
			www = new WWW(url, form.data, formHeaders);
		}
		else
		{
			if (fields != null)
			{
				url = url + "?";
				foreach (KeyValuePair<string, string> field in fields)
				{
					// Each key and value is URL-escaped and followed by '&', e.g. fields a=1 and
					// b=2 give '?a=1&b=2&'.
					url = url + WWW.EscapeURL(field.Key) + "=" + WWW.EscapeURL(field.Value) + "&";
				}
			}
			// When the caller passes headers, that same dictionary receives the userId entry; the
			// indexer replaces an existing value instead of throwing.
			Dictionary<string, string> getHeaders = headers != null ? headers : new Dictionary<string, string>();
			if(AuthManager.Instance.IsSignedIn())
				getHeaders[HEADER_AUTH_KEY] = DataManager.Instance.savedData.user.authId;
			www = new WWW(url, null, getHeaders);
		}
		
		// Yielding the WWW waits for completion before ManageResponse handles the result.
		while (!www.isDone)
		{
			yield return www;
		}
		
		if (www != null && www.isDone)
		{
            
          
			ManageResponse<T>(www, callBack, errBack);
		}
		
		
	}
	
	
	
	
	
	
}
