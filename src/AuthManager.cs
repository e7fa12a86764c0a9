/*
 * Sends sign-in, registration, password-reset and logout requests to ServerConnector, and stores
 * the user data that comes back through DataManager.UpdateUserInfo. The Instance getter creates a
 * GameObject with this component if none exists yet. Awake also assigns the static reference. Most
 * outcomes reach callers through callbacks after the server answers. Facebook sign-in runs in
 * three steps: Facebook login, then a profile fetch, then a server sign-in, with a loader shown
 * during the server step.
 */
using System;
using UnityEngine;

public class AuthManager : MonoBehaviour
{
    
    static AuthManager instance;
    public static AuthManager Instance
    {
        get
        {
            if(instance == null)
            {
                // Unity runs Awake while AddComponent runs on this new, active object, so Awake
                // sets instance here as well.
                instance = new GameObject("AuthManager").AddComponent<AuthManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Any instance that wakes takes over the static reference, so the last one to wake is the
        // one Instance returns.
        instance = this;
    }

    private void Start()
    {
        
    }

    public void ForgotPassword(string email, Action<bool,string> callback)
    {
        // The server's success message is dropped. Callers get true with an empty string, or false
        // with the server's error text.
        ServerConnector.Instance.PasswordReset(email,
        (string msg)=>{
            callback?.Invoke(true, string.Empty);
        },
        (string err)=>{
            callback?.Invoke(false, err);
        });
    }

    public void GoogleSignIn()
    {
        ScreenRecorderNative.GoogleSignIn();
    }
    
    public void FBSignIn(Action<bool> callBack)
    {
        Debug.Log("FBSignIn .. ");
       // The first lambda gets whether the login finished. The second lambda is the error path: it
       // shows an OK popup and reports false.
       FacebookManager.getInstance().callFBLogin((done) => {
           Debug.Log("login complete " + done);
           // A cancelled or failed login reports false at once and skips both the profile fetch
           // and the server call.
           if(!done)
           {
            callBack?.Invoke(done);
            return;
           }

           Debug.Log("getting fb profile data .. ");
           FacebookManager.getInstance().fetchFBProfile((user) => {
               Debug.Log("fb user data " + user.ToString());
               UserRequestData requestData = new UserRequestData();
               // The Facebook auth id is the profile id here, while the Google paths use the
               // email.
               requestData.profileId = user.authId;
               requestData.email = user.email;
               requestData.name = user.displayName;
               UIManager.Instance.ShowLoader("Signing In. Please wait");
               ServerConnector.Instance.UserSignIn(requestData,
               (data)=>{
                   Debug.Log("success login " + data.ToString());
                   // If the server gives back no image URL, the Facebook cloud picture path is
                   // used instead.
                   if(string.IsNullOrEmpty(data.profileImageUrl))
                   {
                       data.profileImageUrl = user.dpCloudPath;
                   }
                   DataManager.Instance.UpdateUserInfo(data);
                   // The loader is hidden on both the success and error paths before the callback,
                   // so no UI is left blocked either way.
                   UIManager.Instance.HideLoader();
                   callBack?.Invoke(true);
               },
               (err)=>{
                   UIManager.Instance.HideLoader();
                   Debug.LogError("error login " + err);
                   callBack?.Invoke(false);
               });
               
               
           });
       }, 
       (err) => { 
           Debug.LogError("error fb signin " + err); 
           UIManager.Instance.ShowOKPopUp("Error", err, null);
           callBack?.Invoke(false);
       });
    }

    public bool IsSignedIn()
    {
        // Signed-in state depends only on a stored authId that is not empty. The server is not
        // asked.
        if(string.IsNullOrEmpty(DataManager.Instance.savedData.user.authId))
            return false;
        return true;
    }

    public void SignInWithGoogle(string gId, string email, string name, string dpUrl)
    {
        UserRequestData requestData = new UserRequestData();
        requestData.email = email;
        // The email also serves as the profile id, and the Google id is sent in the token field.
        requestData.profileId = email;
        requestData.name = name;
        requestData.token = gId;
        requestData.profileImageUrl = dpUrl;
        // On success, only the stored user info changes. The error lambda is empty, so a failure
        // leaves state as it was.
        ServerConnector.Instance.UserSignIn(requestData,
               (data)=>{
                   DataManager.Instance.UpdateUserInfo(data);
               },
               (err)=>{
                   
               });
    }

    public void SignIn(string userName, string password, Action<bool, string> callback)
    {
        UserRequestData requestData = new UserRequestData();
        requestData.email = userName;
        requestData.password = password;
        // This uses the email-specific endpoint, and userName is sent in the email field.
        ServerConnector.Instance.UserSignInByEmail(requestData,
               (data)=>{
                   DataManager.Instance.UpdateUserInfo(data);
                   callback?.Invoke(true, string.Empty);
               },
               (err)=>{
                   callback?.Invoke(false, err);
               });
    }

    public bool RegisterWithGoogle(string gId, string email, string name, string dpUrl)
    {
        UserRequestData requestData = new UserRequestData();
        requestData.email = email;
        requestData.profileId = email;
        requestData.name = name;
        requestData.token = gId;
        requestData.profileImageUrl = dpUrl;
        ServerConnector.Instance.UserRegisterIn(requestData,
               (data)=>{
                   DataManager.Instance.UpdateUserInfo(data);
               },
               (err)=>{
                   
               });
        
        // True is returned before the server answers, so it says nothing about whether
        // registration worked.
        return true;
    }
    
    public bool Register(string name, string email, string password, Action<bool, string> callBack)
    {
        UserRequestData requestData = new UserRequestData();
        requestData.email = email;
        requestData.name = name;
        requestData.password = password;
        ServerConnector.Instance.UserRegisterIn(requestData,
               (data)=>{
                   Debug.Log("Registry done");
                   DataManager.Instance.UpdateUserInfo(data);
                   callBack?.Invoke(true, string.Empty);
               },
               (data)=>{
                   callBack?.Invoke(false, data);
               });
        // The return value is always true. The callback carries the real outcome.
        return true;
    }
    

    public void LogOut()
    {
        // Facebook logout runs whatever way the user signed in. Passing null then clears the
        // stored user info.
        FacebookManager.getInstance().callFBLogout();
        DataManager.Instance.UpdateUserInfo(null);
    }
}
