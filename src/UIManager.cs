/*
 * Central screen controller reached through the static Instance set in Awake; other UI classes
 * call it to open panels, show popups and loaders, and pass on user info. Opening a full screen
 * closes the side menu, turns off tracking and filters, deactivates this manager's own GameObject
 * and stops the music. Video preview switches the camera, tracker, filters and dynamic UI
 * together. The countdown hides the main UI and routes its result back through a stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

    public SideMenuUI sideMenu;

    public AboutUI aboutUI;

    public GameObject howToUseUI;

    public GameObject shareUI;

    public GameObject myVideosUI;

    public GameObject confirmPopUp;

    public GameObject loginUI;

    public GameObject signUpUI;

    public GameObject videoPreview;

    public GameObject dynamicUI;

    public GameObject filterParent;

    public GameObject forgotUI;

    public LoaderUI loaderUI;

    public GameObject countDown;
    System.Action<bool> countDownCallBack;

    public Image effectOverlay;

    /// <summary>
    /// Tracks whether the menu is slid in, so each animator trigger fires only on a real change.
    /// </summary>
    private bool currentSlideShow;

    public static UIManager Instance;

    void Awake()
    {
        // Each Awake overwrites Instance, so with several managers the last one awake wins.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Subscribed in Start so that countdown results reach CountDownComplete.
        countDown.GetComponent<CountDownUI>().callBack += CountDownComplete;
    }

    public void showSlideMenu()
    {
        if(!currentSlideShow)
            sideMenu.GetComponent<Animator>().SetTrigger(GameConstants.slideInTrigger);
        currentSlideShow = true;
    }

    public void hideSlideMenu()
    {
        if(currentSlideShow)
            sideMenu.GetComponent<Animator>().SetTrigger(GameConstants.slideOutTrigger);
        currentSlideShow = false;
    }

    public void toggleMainUI(bool show, GameObject caller)
    {   
        // caller is not used; show turns this manager's own GameObject on or off.
        this.gameObject.SetActive(show);
    }

    public void showAboutScreen()
    {
        hideSlideMenu();
        aboutUI.gameObject.SetActive(true);
        OnMainFocusChange(false);
        toggleMainUI(false, gameObject);
        MusicManager.Instance.stop(0.5f);
    }

    public void showHowToUseScreen()
    {
        hideSlideMenu();
        howToUseUI.SetActive(true);
        OnMainFocusChange(false);
        toggleMainUI(false, gameObject);
        MusicManager.Instance.stop(0.5f);
    }

    public void showMyVideosScreen()
    {
        hideSlideMenu();
        myVideosUI.SetActive(true);
        OnMainFocusChange(false);
        toggleMainUI(false, gameObject);
        MusicManager.Instance.stop(0.5f);
    }

    public void showVideoSharingScreen(VideoData data)
    {
        hideSlideMenu();
        // Unlike the other screens, sharing leaves the main UI and tracking as they are.
        shareUI.SetActive(true);
        shareUI.GetComponent<ShareUI>().Init(data.sharelableLink, data.title);
        MusicManager.Instance.stop(0.5f);
    }

    public void ShowLoginScreen()
    {
        hideSlideMenu();
        loginUI.SetActive(true);
        MusicManager.Instance.stop(0.5f);
    }

    public void ShowRegisterScreen()
    {
        signUpUI.SetActive(true);
        MusicManager.Instance.stop(0.5f);
    }

    public void ShowForgotPasswordScreen()
    {
        forgotUI.SetActive(true);
        MusicManager.Instance.stop(0.5f);
    }

    //---------------- POP UP--------------------
    public void ShowConfirmPopUp(string title, string text, System.Action<string> callBack)
    {
        // With no popup assigned, nothing is shown and callBack is never called.
        if(confirmPopUp != null)
        {
            confirmPopUp.SetActive(true);
            confirmPopUp.GetComponent<PopupUI>().Init(title,text,false, callBack);
        }
    }

    public void ShowOKPopUp(string title, string text, System.Action<string> callBack=null)
    {
        if (confirmPopUp != null)
        {
            // OK popups pass isOk true, which hides the no button. The same GameObject serves both
            // kinds, so a new popup replaces the one showing.
            confirmPopUp.SetActive(true);
            confirmPopUp.GetComponent<PopupUI>().Init(title, text, true,callBack);
        }
    }

    //------------------MAIN UI--------------------
    public void VideoPreview(bool start)
    {
        // A start value of true shows the preview and turns off dynamic UI, filters, the tracker
        // and the camera. False reverses each of these and stops playback.
        videoPreview.SetActive(start);
        if (!start)
        {
            VideoManager.Instance.StopPlayback(true);
        }

        ToggleDynamicUI(!start);
        ToggleFilters(!start);
        Tracker.Instance.gameObject.SetActive(!start);
        ToggleCameraPreview(!start);
    }

    // ------------- COUNT DOWN ----------------
    public void StartCountDown(System.Action<bool> completeCallBack)
    {
        // A second call before the countdown ends replaces the stored callback.
        countDownCallBack = completeCallBack;
        countDown.GetComponent<CountDownUI>().StartCountDown(3);
        toggleMainUI(false, gameObject);
        hideSlideMenu();
    }

    private void CountDownComplete(bool done)
    {
        // The main UI returns only when done is false; when true it stays hidden and the caller's
        // callback decides what follows.
        if (!done)
            toggleMainUI(true, gameObject);
        if (countDownCallBack != null)
            countDownCallBack(done);
    }
    
    //----------- ui functionality of center buttons ------------------

    public void ToggleDynamicUI(bool show)
    {
        dynamicUI.SetActive(show);
    }

    public void ToggleFilters(bool show)
    {
        filterParent.SetActive(show);
    }

    public void ToggleCameraPreview(bool show)
    {
        Tracker.Instance.ToggleCamera(show);
    }

    public void ToggleTracking(bool start)
    {
        Tracker.Instance.ToggleTracking(start);
    }

    public void OnMainFocusChange(bool inFocus)
    {
        ToggleTracking(inFocus);
        ToggleFilters(inFocus);
    }


    //--------------- UPLOADING CIRCLE ------------------
    public void ShowLoader(string msg)
    {
        loaderUI.ShowLoader(msg);
    }
    public void HideLoader(float delay)
    {
        // Drops any pending delayed hide, so only the latest delay counts: calling with 2 then
        // with 0.5 hides after 0.5 seconds.
        this.CancelInvoke("HideLoader");
        Invoke("HideLoader", delay);
    }

    public void HideLoader()
    {
        loaderUI.gameObject.SetActive(false);
    }

    public static void downloadImageFromUrl(MonoBehaviour target, RawImage image, string url)
    {
        // The coroutine runs on target, so it stops if target's GameObject is deactivated or
        // destroyed.
        target.StartCoroutine(downloadImage(image, url));
    }

    /// <summary>
    /// Static so that any MonoBehaviour can host the coroutine; the image keeps its texture if the
    /// download fails.
    /// </summary>
    static IEnumerator downloadImage(RawImage image, string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            image.texture = www.texture;
        }
        www.Dispose();
    }

    public void UpdateUserInfo(UserInfo data)
    {
        sideMenu.UpdateUserInfo(data);
    }

}
