/*
 * Share panel. Init stores a public URL both in the label and in link, and OnButtonClick maps a
 * key to a share target. Most targets go through one native share call at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Facebook.Unity;

public class ShareUI : MonoBehaviour {

    public Text linkText;
    public string link;

    private void Start()
    {
    }

    public void OnClose()
    {
        Debug.Log(this+" OnClose ");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Facebook shares through its SDK; WhatsApp, Twitter, e-mail and SMS share the shown link as an
    /// Android share intent.
    /// </summary>
    public void OnButtonClick(string type)
    {        
        Debug.Log(this+" on button click "+type);
        string package = null;
        bool showFinalTick = true;
        bool isMail = false;
        bool isMessage = false;

        switch (type)
        {
            case "close":
                OnClose();
                return;
            case "whatsapp":
                package = "com.whatsapp";
                break;
            case "twitter":
                package = "com.twitter.android";
                break;
            case "fb":
                // This path shares through the SDK and skips the native share below, since package
                // stays null and both flags stay false; only an error result shows a popup.
                showFinalTick = false;
                FB.ShareLink(new Uri(linkText.text), "BTC Starmaker", "" , null,
                    delegate (IShareResult result) 
                    {
                        if (!string.IsNullOrEmpty(result.Error))
                        {
                            UIManager.Instance.ShowOKPopUp("Error",result.Error);
                        }
                });
                break;
            case "email":
                isMail = true;
                break;
            case "message":
                isMessage = true;
                break;
            default:
                break;
        }
        // Unknown keys leave package null and both flags false, so nothing is shared.
        if (package != null || isMail || isMessage)
        {
            MineTo.NativeShare.Share("BTC Starmaker", linkText.text, package, isMail, isMessage);
        }
    }

    public void Init(string publicUrl, string name)
    {
        Debug.Log("share data "+publicUrl);
        linkText.text = publicUrl;
        link = publicUrl;
    }

    public void ShareVideo()
    {
        // Uses the stored link field, not the label text.
        NatShareU.NatShare.Share(link, null);
    }
}
