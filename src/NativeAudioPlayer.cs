using UnityEngine;
using NatShareU;
using NatShareU.Docs;

/// <summary>
/// Constructor, Start and Update are empty, so this component does nothing at runtime.
/// </summary>
public class NativeAudioPlayer : MonoBehaviour
{
    public NativeAudioPlayer()
    {

    }

    private void Start()
    {
     
    }

    private void Update()
    {
    }

}
