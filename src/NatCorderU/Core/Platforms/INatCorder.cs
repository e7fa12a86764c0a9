/*
 * Platform recording backend that is also a clock, so it supplies timestamps for committed frames
 * and samples.
 */
using UnityEngine;
using NatCorderU.Core.Clocks;

namespace NatCorderU.Core.Platforms
{
    /// <summary>
    /// NatCorder implementation.
    /// </summary>
    public interface INatCorder:IClock
    {
        bool IsRecording { get; }
        void StartRecording (Container container, VideoFormat videoFormat, AudioFormat audioFormat, RecordingCallback recordingCallback);
        void StopRecording ();
        /// <summary>
        /// Frames are acquired from the backend, drawn into, then handed back via CommitFrame with
        /// a timestamp.
        /// </summary>
        RenderTexture AcquireFrame ();
        void CommitFrame (RenderTexture frame, long timestamp);
        void CommitSamples (float[] sampleBuffer, long timestamp);
    }
}
