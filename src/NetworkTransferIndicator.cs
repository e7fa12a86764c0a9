/*
 * Shows transfer progress as an Image fill and runs completeCallBack when Done is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkTransferIndicator : MonoBehaviour
{
    public Image target;

    public System.Action completeCallBack;

    public void Progress(float percentDone, bool isUpload)
    {
        // Takes a percentage, so 45 becomes a fill of 0.45.
        target.fillAmount = percentDone / 100;
    }

    public void Done()
    {
        if(completeCallBack != null)
        {
            completeCallBack();
        }
    }
}
