/*
 * Shared popup used both for yes/no questions and for OK-only messages. Init sets the texts and
 * the callback, and hides the no button for OK-only use. Either button passes its constant string
 * to the callback, then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour {

    public Text mtitle;
    public Text mbody;

    private System.Action<string> callBack;

    public static readonly string YES_CALL_BACK = "yes";
    public static readonly string NO_CALL_BACK = "no";

    public GameObject yes;
    public GameObject no;

    public void Init(string title, string body, bool isOk, System.Action<string> callBack)
    {
        this.callBack = callBack;
        this.mbody.text = body;
        this.mtitle.text = title;

        if (isOk)
        {
            no.SetActive(false);
        }
        else
        {
            no.SetActive(true);
        }
    }

	public void OnYes()
    {
        // The callback runs before the popup hides itself.
        if (callBack != null)
            callBack(YES_CALL_BACK);
        gameObject.SetActive(false);
    }

    public void OnNo()
    {
        if (callBack != null)
            callBack(NO_CALL_BACK);
        gameObject.SetActive(false);
    }

}
