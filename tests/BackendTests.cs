/*
 * Calls ServerConnector's methods directly with an answer callback and an error callback, runs
 * frames until one of them fires, and checks the answer or the error text. One test also calls the
 * private GetCustomErrorMessage by reflection for each code.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>ServerConnector's calls against the backend replacement, and its error messages.</summary>
public class BackendTests : AppTest
{
    string error;

    /// <summary>
    /// Clears error, hands in callbacks that keep the answer or the message, and runs frames until
    /// either is set. A failure returns null with its message in error; the bool the call returns
    /// is not looked at.
    /// </summary>
    T Ask<T>(System.Func<System.Action<T>, System.Action<string>, bool> call) where T : class
    {
        T answer = null;
        error = null;
        call(a => answer = a, e => error = e);
        Until(() => answer != null || error != null);
        return answer;
    }

    [Fact]
    public void VideosOfTheUserTheTopAndById()
    {
        Start();
        var server = ServerConnector.Instance;
        Assert.Null(Ask<List<CloudFileData>>(server.GetUserVideos));
        // Before sign-in the video list is refused with the message for code 403, and the same
        // text is shown in the popup.
        Assert.Equal("User not logged in , Forbidden(Generic)", error);
        Assert.Equal(error, Text("PopupBody"));

        SignIn();
        VideoData clip = AddClip("Mine");
        CloudFileData sent = Ask<CloudFileData>((ok, fail) => server.UploadFile(clip.localPath, clip.ThumbNailAbsolutePath, clip.title, clip.audioName, ok, fail, null));
        Assert.Equal("Mine - One Song", sent.name);
        Assert.Equal("One_Song", sent.audioName);
        // Adding ".gone" to the path names a file that does not exist, so the upload fails before
        // any answer with a video.
        Assert.Null(Ask<CloudFileData>((ok, fail) => server.UploadFile(clip.localPath + ".gone", clip.ThumbNailAbsolutePath, clip.title, clip.audioName, ok, fail, null)));
        Assert.Equal("File not found", error);
        Assert.Equal(new[] { sent.videoId }, Ask<List<CloudFileData>>(server.GetUserVideos).Select(v => v.videoId));
        Assert.Equal(sent.videoId, Ask<List<CloudFileData>>(server.GetTopVideos).First().videoId);
        Assert.Equal(sent.videoUrl, Ask<CloudFileData>((ok, fail) => server.GetVideoById(sent.videoId + "", ok, fail)).videoUrl);
        Assert.Null(Ask<CloudFileData>((ok, fail) => server.GetVideoById("99999", ok, fail)));
        // "99999" is used as an id with no video behind it; the failure carries the message for
        // code 404.
        Assert.Equal("API Not found (Generic)", error);
    }

    [Fact]
    public void ErrorCodesBecomeTheAppsMessagesAndNoServerIsANetworkError()
    {
        Start();
        var message = typeof(ServerConnector).GetMethod("GetCustomErrorMessage", BindingFlags.NonPublic | BindingFlags.Instance);
        var expected = new Dictionary<int, string>
        {
            { 800, "as sent" }, { 404, "API Not found (Generic)" }, { 400, "Request param error (Generic)" },
            { 403, "User not logged in , Forbidden(Generic)" }, { 901, "File upload error" }, { 902, "File save in system & database error" }, { 500, "as sent" },
        };
        // Codes with a message of their own map to it; others, such as 800 and 500, give back the
        // second argument unchanged.
        foreach (var pair in expected)
            Assert.Equal(pair.Value, message.Invoke(ServerConnector.Instance, new object[] { pair.Key, "as sent" }));

        // A registration with only an email is refused with the code 400 message.
        Assert.Null(Ask<CloudUserData>((ok, fail) => ServerConnector.Instance.UserRegisterIn(new UserRequestData { email = NewEmail() }, ok, fail)));
        Assert.Equal("Request param error (Generic)", error);
        // Nothing listens on port 1 of the loopback address, so the request cannot connect and the
        // failure gives the network text instead of a code's message.
        Assert.Null(Ask<string>((ok, fail) => ServerConnector.Instance.ServerRequest("http://127.0.0.1:1/none", new Dictionary<string, string>(), null, true, ok, fail)));
        Assert.Equal("Network Error. Please check internet connection.", error);
    }
}
