// Stand-in for the screen recorder plug-in: ReplayCam records between StartRecording and
// StopRecording and leaves the clip's path in outputVideo; the clip file holds its recorded length.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace NatCorderU.Docs
{
    public sealed class DocAttribute : Attribute
    {
        public DocAttribute(string descriptionKey) { }
        public DocAttribute(string summaryKey, string descriptionKey) { }
    }
}

namespace NatCorderU.Core
{
    public struct VideoFormat { }
    public struct AudioFormat { }
}

namespace NatCorderU.Examples
{
    public class ReplayCam : MonoBehaviour
    {
        public static ReplayCam instance;
        public string outputVideo;
        private float startTime;
        private bool recording;

        void Awake()
        {
            instance = this;
        }

        public void StartRecording()
        {
            startTime = Time.time;
            recording = true;
        }

        public void StopRecording()
        {
            if (!recording) return;
            recording = false;
            string path = Path.Combine(Application.persistentDataPath, "recording_" + DateTime.Now.Ticks + ".mp4");
            File.WriteAllText(path, "length=" + (Time.time - startTime).ToString(CultureInfo.InvariantCulture));
            outputVideo = path;
        }
    }
}
