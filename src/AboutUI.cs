/*
 * Panel with a close button and a list of links. Closing hides the panel and returns it to the
 * main UI; a link index selects from the links array to open.
 */
using System;
using UnityEngine;

public class AboutUI : MonoBehaviour
{
	public string[] links;
    public bool isHowToUse;
    public void OnCloseButton()
    {
        GC.Collect();
        gameObject.SetActive(false);
        // The main UI is restored and refocused only after this panel is hidden.
        UIManager.Instance.toggleMainUI(true, gameObject);
        UIManager.Instance.OnMainFocusChange(true);
    }

    public void OnLinkClick(int index)
    {
        Debug.Log("open link " + links[index]);
        Application.OpenURL(links[index]);
    }

    void OnEnable() {
        if (isHowToUse) {
        }
    }
}
