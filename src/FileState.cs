/// <summary>
/// Transfer states for a file: idle, or queued or running upload or download.
/// </summary>
public enum FileState
{
    Default,
    UploadQueued,
    Uploading,
    DownloadQueued,
    Downloading,
}
