/*
 * Each frame, sizes and places this object to fit the tracker's image within its texture.
 */
using UnityEngine;

public class VideoController : MonoBehaviour
{
    public Tracker Tracker;
    private float aspect;
    private Vector3 scale;
    private Vector3 offset;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Tracker != null)
        {
            float scaleY = (float)Tracker.TexHeight / (float)Tracker.ImageHeight;
            float height = 100;
            float aspectTexture = (float)Tracker.TexWidth / (float)Tracker.TexHeight;
            float offsetScale = (Tracker.TexWidth - Tracker.ImageWidth) / (float)Tracker.TexWidth;

            // Negative x mirrors horizontally. With texture 1024x512 and image 640x480, scaleY is
            // about 1.067, aspect 2, offsetScale 0.375, giving scale (-213.3, 106.7, 1) and
            // position (40, -3.3, 100).
            scale = new Vector3(-height * scaleY*aspectTexture, height * scaleY, 1);
            offset = new Vector3(scaleY * height * offsetScale * aspectTexture / 2, (height - scale.y) / 2, 100);

            gameObject.transform.localScale = scale;
            gameObject.transform.position = offset;
        }
    }
}
