/*
 * Side menu with a string-keyed handler that opens screens through UIManager. Under the login key
 * it opens the login screen when signed out. When signed in it asks for confirmation and logs out
 * only on the yes answer. UpdateUserInfo fills the name label and the photo, downloading the
 * picture in a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SideMenuUI : MonoBehaviour
{

    public RawImage photo;
    public Text name;

    private YieldInstruction waitOne = new WaitForSeconds(0);

    public void OnButtonClick(string type)
    {
        switch (type)
        {
            case "about":
                UIManager.Instance.showAboutScreen();
                break;
            case "howtouse":
                UIManager.Instance.showHowToUseScreen();
                break;
            case "myvideos":
                UIManager.Instance.showMyVideosScreen();
                break;
            case "logout":
                break;
            case "login":
                if (AuthManager.Instance.IsSignedIn())
                {
                    UIManager.Instance.ShowConfirmPopUp("Confirm","Are you sure, You want to log out?",(string res) 
                    => {
                        if (res.Equals(PopupUI.YES_CALL_BACK))
                        {
                            AuthManager.Instance.LogOut();
                        }
                    });
                }
                else
                {
                    UIManager.Instance.ShowLoginScreen();
                }
                break;
            case "edit":
                break;
            case "close":
                UIManager.Instance.hideSlideMenu();
                break;
        }
    }

    public void UpdateUserInfo(UserInfo data)
    {
        // Name priority: a display name first, then a sign-in prompt when signed out, then a guest
        // greeting for a signed-in user with no name.
        if (!string.IsNullOrEmpty(data.displayName))
        {
            name.text = data.displayName;
        }else if (!AuthManager.Instance.IsSignedIn())
        {
            name.text = "Click to sign in";
        }else
        {
            name.text = "Hello, guest";
        }

        if(!string.IsNullOrEmpty(data.dpCloudPath))
        {
            downloadImageFromUrl(photo, data.dpCloudPath);
        }else
        {
            Debug.Log("not a valid dp");
            // Without a picture path, the texture of a bundled sprite loaded from Resources is
            // used instead.
            photo.texture = Resources.Load<Sprite>("masks_icons/mask_12").texture;
        }
    }

    public void downloadImageFromUrl(RawImage image, string url)
    {
        // The coroutine belongs to this component, so it stops if this GameObject is deactivated
        // or destroyed.
        StartCoroutine(downloadImage(image, url));
    }

    IEnumerator downloadImage(RawImage image, string url)
    {
        // Yields once before the request starts.
        yield return waitOne;

        WWW www = new WWW(url);
        yield return www;

        // The texture is kept only when the download succeeds; on failure the earlier picture stays.
        if (string.IsNullOrEmpty(www.error))
        {
            image.texture = www.texture;
        }
        www.Dispose();
    }

}
