using NatCorderU.Docs;

namespace NatCorderU.Core
{
    /// <summary>
    /// Callback invoked when an MP4 recording completes.
    /// </summary>
    /// <param name="path">Path to recorded MP4.</param>
    [Doc(@"RecordingCallback")]
    public delegate void RecordingCallback (string path);
}
