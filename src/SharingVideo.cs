using UnityEngine;
using NatShareU;

public class SharingVideo : MonoBehaviour
{
     public string sharedLink;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Opens the native share sheet for sharedLink, passing no completion callback.
    /// </summary>
    public void Share()
    {
        NatShare.Share(sharedLink, null);
    }
}
