using UnityEngine;

namespace NatShareU
{
    /// <summary>
    /// Share sheet callback.
    /// </summary>
    public delegate void ShareCallback ();

    /// <summary>
    /// Platform-specific native share sheet implementation.
    /// </summary>
    public interface INatShare
    {
        /// <summary>
        /// The PNG overloads take encoded image bytes, while the string overloads take a media
        /// path.
        /// </summary>
        bool Share (byte[] pngData, ShareCallback callback);
        bool Share (string media, ShareCallback callback);

        bool SaveToCameraRoll (byte[] pngData, string album);
        bool SaveToCameraRoll (string path, string album, bool copy);

        /// <summary>
        /// time is the position in the video the thumbnail is taken from.
        /// </summary>
        Texture2D GetThumbnail (string videoPath, float time);
    }
}
