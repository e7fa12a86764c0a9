/*
 * Exercises recording, the My Videos list, deletion, upload, sharing and preview. Each test taps
 * UI objects by name through Do, advances simulated frames, and then checks the saved video
 * records, the text log in output and which screens are shown. Upload tests restart with
 * Start(dataPath) to check that cloud links survive a reload from the same data folder.
 */
using System.IO;
using System.Linq;
using NatCorderU.Examples;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Recording, My Videos, delete, upload, share and preview.</summary>
public class VideoTests : AppTest
{
    /// <summary>
    /// Copies the persisted video list into an array, so each call takes a fresh snapshot that
    /// assertions compare element by element.
    /// </summary>
    static VideoData[] Clips { get { return DataManager.Instance.savedData.savedVideos.ToArray(); } }
    /// <summary>
    /// Reads the Title objects numbered 1 to 20 and stops at the first missing one, so a gap ends
    /// the list and at most 20 titles are returned.
    /// </summary>
    static string[] Titles { get { return Enumerable.Range(1, 20).Select(i => Commands.Find("Title", i)).TakeWhile(t => t != null).Select(t => t.GetComponent<Text>().text).ToArray(); } }

    [Fact]
    public void RecordCountsDownRecordsForTheSongAndKeepsTheClip()
    {
        Start();
        Do("tap RecordButton");
        Frames(1);
        Do("tap CountDownClose");
        Frames(1);
        // Closing the countdown, and pausing and resuming before it ends, must leave no output
        // path, bring back the main UI and log no recording analytics.
        Do("tap RecordButton", "pause", "resume");
        Frames(5);
        Assert.Equal("", ReplayCam.instance.outputVideo);
        Assert.True(Shown("MainUI"));
        Assert.DoesNotContain("RecordingData", output.ToString());

        Do("tap RecordButton");
        Assert.Equal("3", Text("CountDownText"));
        Assert.False(Shown("MainUI"));
        // 4.2 seconds covers the countdown from 3, after which recording starts and the analytics
        // line names both the song and the filter.
        Frames(4.2f);
        Assert.Contains("[analytics] RecordingData Song Used=One Song, Filter Used=Glasses", output.ToString());
        Assert.True(Shown("Subtitles"));
        Frames(1.5f);
        Assert.Equal("One, two", Text("Lyrics"));
        Frames(2.6f);
        Assert.False(Shown("Subtitles"));
        Assert.True(Shown("MainUI"));
        Assert.Equal("length=4", File.ReadAllText(ReplayCam.instance.outputVideo).Substring(0, 8));
        // The recorded file already exists here, but the clip record is only saved 2.1 seconds
        // later, along with its thumbnail.
        Assert.Empty(Clips);
        Frames(2.1f);
        VideoData clip = Clips.Single();
        Assert.Equal("Glasses - One Song", clip.title);
        Assert.Equal(ReplayCam.instance.outputVideo, clip.localPath);
        Assert.True(File.Exists(clip.ThumbNailAbsolutePath));

        Do("tap RecordButton");
        Frames(4.2f);
        // The second recording is stopped early by a message instead of running to the end of the
        // song, and it still yields a saved clip.
        Do("send RecordManager ToggleRecording");
        Frames(7);
        Assert.Equal(2, Clips.Length);
    }

    [Fact]
    public void MyVideosListsTheNewestTenOrSaysThereAreNone()
    {
        Start();
        Do("tap MenuButton", "tap Menu_myvideos");
        Assert.Equal("No videos recorded yet.", Text("VideoMessage"));
        Assert.False(Shown("MainUI"));
        Do("tap MyVideosClose");
        // Adds Mask0 to Mask10, eleven clips in all, so the list shows the newest ten, Mask10 down
        // to Mask1, and leaves Mask0 out.
        for (int i = 0; i < 11; i++) AddClip("Mask" + i);
        Do("tap MenuButton", "tap Menu_myvideos");
        Frames(0.1f);
        Assert.Equal(Enumerable.Range(1, 10).Reverse().Select(i => "Mask" + i + " - One Song"), Titles);
        Assert.False(Shown("VideoMessage"));
        Assert.Equal(135, Get<RawImage>("Thumbnail").texture.width);
        // In newest-first order Mask1 and Mask0 sit at positions 9 and 10, so asking for three
        // from position 9 returns only those two.
        Assert.Equal(new[] { "Mask1 - One Song", "Mask0 - One Song" }, DataManager.Instance.GetMyVideos(9, 3).Select(v => v.title));
        Assert.Null(IMG2Sprite.LoadNewSprite(Path.Combine(dataPath, "none.png")));
    }

    [Fact]
    public void DeleteRemovesFileThumbnailAndRecordAndAMissingFileOffersRemoval()
    {
        Start();
        // The first clip's file is missing, which is why tapping its cell later offers to drop the
        // record. The newest clip, Tiger, is the one the first delete removes.
        VideoData kept = AddClip("Gone", false), clip = AddClip("Tiger");
        Do("tap MenuButton", "tap Menu_myvideos", "tap DeleteButton", "tap Yes");
        Assert.False(File.Exists(clip.localPath));
        Assert.False(File.Exists(clip.ThumbNailAbsolutePath));
        Assert.Equal(new[] { kept }, Clips);
        Assert.Equal(new[] { "Gone - One Song" }, Titles);

        Do("tap VideoCell(Clone)");
        Assert.Equal("This video have been removed from your device. You want to remove from my videos?", Text("PopupTitle"));
        Do("tap Yes");
        Assert.Empty(Clips);
        Assert.Equal("No videos recorded yet.", Text("VideoMessage"));
    }

    [Fact]
    public void UploadAsksToLogInThenSendsTheClipWhoseLinkIsSharedAndServed()
    {
        Start();
        VideoData clip = AddClip("Upload");
        Do("tap MenuButton", "tap Menu_myvideos", "tap UploadButton");
        Assert.Equal("Please Login", Text("PopupTitle"));
        Do("tap Yes");
        Assert.True(Shown("Login"));
        Do("tap Login_close");

        // Before sign-in, upload only opens a login prompt. After sign-in the same button starts
        // the upload with a loader.
        SignIn();
        Do("tap UploadButton");
        Assert.Equal("Uploading video.. please wait", Text("LoaderText"));
        Until(() => clip.isOnCloud);
        Assert.Equal(1f, Get<Image>("Progress").fillAmount);
        Assert.StartsWith(Backend + "files/videos/", clip.sharelableLink);
        // Restarting on the same data folder shows that the share link was saved with the record.
        Start(dataPath);
        Assert.Equal(clip.sharelableLink, Clips.Single().sharelableLink);

        Do("tap MenuButton", "tap Menu_myvideos", "tap ShareButton");
        Assert.Equal(clip.sharelableLink, Text("ShareLink"));
        Do("tap Share_close", "tap TopTab");
        Until(() => Titles.Contains("Upload - One Song"));

        // The video id is the cloud file name without its extension.
        string id = Path.GetFileNameWithoutExtension(Clips.Single().cloudPath);
        Do("send VideoManager OpenVideoById " + id);
        Until(() => VideoManager.Instance.myMediaPlayer.IsPlaying);
        Assert.True(Shown("VideoPreview"));
    }

    [Fact]
    public void UploadOfAClipNoCellShowsHidesTheLoaderAndIsSaved()
    {
        Start();
        SignIn();
        // Uploads a clip with no cell on screen, so only the loader shows progress, and it must
        // hide again when the upload completes.
        DataManager.Instance.uploadVideo(AddClip());
        Assert.True(Shown("Loader"));
        Until(() => !Shown("Loader"));
        Start(dataPath);
        Assert.StartsWith(Backend + "files/videos/", Clips.Single().sharelableLink);
    }

    [Fact]
    public void ShareSendsTheLinkAsAnIntentToFacebookOrToTheShareSheet()
    {
        Start();
        VideoData clip = AddClip();
        Do("tap MenuButton", "tap Menu_myvideos", "tap NativeShareButton");
        Assert.Contains("[share sheet] " + clip.localPath, output.ToString());
        // The link-based share screen builds Android intents, recorded in the log: WhatsApp
        // receives the app title and the link as text, and email receives them percent-encoded in
        // a mailto URI.
        UIManager.Instance.showVideoSharingScreen(new VideoData { sharelableLink = "http://127.0.0.1/v/1.mp4" });
        Do("tap Share_whatsapp");
        string shared = output.ToString();
        Assert.Contains("android.content.Intent.putExtra(EXTRA_TEXT, BTC Starmaker\nhttp://127.0.0.1/v/1.mp4)", shared);
        Assert.Contains("android.content.Intent.setPackage(com.whatsapp)", shared);
        Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser)", shared);
        Do("tap Share_email");
        Assert.Contains("android.net.Uri.parse(mailto:?subject=BTC%20Starmaker&body=BTC%20Starmaker%0Ahttp%3A%2F%2F127.0.0.1%2Fv%2F1.mp4)", output.ToString());
        // The Facebook button logs both a share sheet and a Facebook link share.
        Do("tap ShareVideo", "tap Share_fb");
        Assert.Contains("[share sheet] http://127.0.0.1/v/1.mp4", output.ToString());
        Assert.Contains("[facebook] share link http://127.0.0.1/v/1.mp4", output.ToString());
        Do("tap Share_close");
        Assert.False(Shown("Share"));
    }

    [Fact]
    public void PreviewPlaysTheClipWithItsSongPausesOnTapAndEndsBackOnTheList()
    {
        Start();
        AddClip();
        Do("tap MenuButton", "tap Menu_myvideos", "tap VideoCell(Clone)");
        var player = VideoManager.Instance.myMediaPlayer;
        var song = MusicManager.Instance.GetComponent<AudioSource>();
        // Opening a cell plays the video together with its song and hides the filters. Each tap on
        // the preview pauses or resumes both and shows a matching label.
        Until(() => player.IsPlaying);
        Assert.False(Shown("Filters"));
        Assert.Equal("One Song", song.clip.name);
        Assert.True(song.isPlaying);
        Do("tap PreviewTap");
        Assert.False(player.IsPlaying);
        Assert.False(song.isPlaying);
        Assert.Contains("Paused", GUI.lastFrameLabels);
        Do("tap PreviewTap");
        Assert.True(player.IsPlaying);
        Assert.True(song.isPlaying);
        Assert.Contains("Playing", GUI.lastFrameLabels);
        // Once the clip ends, the preview closes back to My Videos and the song stops.
        Frames(2.1f);
        Assert.False(Shown("VideoPreview"));
        Assert.True(Shown("MyVideos"));
        Assert.False(song.isPlaying);
    }
}
