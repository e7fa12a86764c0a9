using NatCorderU.Docs;

namespace NatCorderU.Core
{
    /// <summary>
    /// Container formats supported by NatCorder.
    /// </summary>
    [Doc(@"Container")]
    public enum Container : byte
    {
        /// <summary>
        /// MP4 media container.
        /// </summary>
        [Doc(@"ContainerMP4", @"ContainerMP4Discussion")]
        MP4 = 1,
        /// <summary>
        /// Animated GIF container.
        /// </summary>
        [Doc(@"ContainerGIF", @"ContainerGIFDiscussion")]
        GIF = 2
    }
}
