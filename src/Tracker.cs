using UnityEngine;

/// <summary>
/// Runs the camera and keeps the chosen mask on the tracked face. The face object is moved by the
/// tracking device only; masks are indexed by their place in StaticDataManager's mask data, mesh
/// masks by their place among mesh masks.
/// </summary>
public class Tracker : MonoBehaviour
{
    public static Tracker Instance;

    /// <summary>
    /// The object showing the camera image (scaled by VideoController).
    /// </summary>
    public GameObject cameraView;

    public Transform face;

    public GameObject[] masks;

    public GameObject[] meshMasks;

    public EffectController effectController;

    private WebCamTexture webCam;

    private bool frontCamera = true;

    private bool tracking = true;

    private GameObject activeMask;

    private VideoAddons selectedAddon;

    public int TexWidth { get { return webCam != null ? webCam.width : 0; } }

    public int TexHeight { get { return webCam != null ? webCam.height : 0; } }

    public int ImageWidth { get { return TexWidth; } }

    public int ImageHeight { get { return TexHeight; } }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        OpenCamera();
    }

    void OpenCamera()
    {
        foreach (WebCamDevice device in WebCamTexture.devices)
        {
            if (device.isFrontFacing == frontCamera)
            {
                webCam = new WebCamTexture(device.name);
                webCam.Play();
                return;
            }
        }
    }

    public void ToggleCamera(bool show)
    {
        if (webCam != null)
        {
            if (show)
                webCam.Play();
            else
                webCam.Stop();
        }
        cameraView.SetActive(show);
    }

    public void ToggleSourceCam()
    {
        if (webCam != null)
            webCam.Stop();
        frontCamera = !frontCamera;
        OpenCamera();
    }

    public void ToggleTracking(bool start)
    {
        tracking = start;
        PlaceActiveMask();
    }

    public void SetActiveMask(int index, bool isMesh, VideoAddons addon)
    {
        GameObject[] list = isMesh ? meshMasks : masks;
        activeMask = index >= 0 && index < list.Length ? list[index] : null;
        selectedAddon = addon;
        foreach (GameObject mask in masks)
            Park(mask);
        foreach (GameObject mask in meshMasks)
            Park(mask);
        effectController.SetFilterEffect(addon.maskIndex);
        PlaceActiveMask();
    }

    void Park(GameObject mask)
    {
        if (mask != null && mask != activeMask)
            mask.transform.localPosition = FilterEffectsController.DEFAULT_FILTER_LOCATION;
    }

    /// <summary>
    /// While tracking, the chosen mask sits on the face; otherwise it is parked.
    /// </summary>
    void PlaceActiveMask()
    {
        if (activeMask == null)
            return;
        if (tracking)
        {
            activeMask.transform.SetParent(face, false);
            activeMask.transform.localPosition = Vector3.zero;
            activeMask.transform.localScale = FilterEffectsController.FILTER_DEFAULT_SCALE;
        }
        else
        {
            activeMask.transform.localPosition = FilterEffectsController.DEFAULT_FILTER_LOCATION;
        }
    }

    public string GetSelectedFilter()
    {
        return selectedAddon != null ? selectedAddon.displayName : string.Empty;
    }
}
