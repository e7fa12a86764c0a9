// Each test runs a new scene of the player against the backend replacement, started once on a free
// loopback port with the settings pointing the app at it. Tests run one at a time: the engine
// stand-in and the managers' Instance fields are shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class AppTest : IDisposable
{
    protected static readonly string Backend;
    readonly List<string> exceptions = new List<string>();
    protected StringWriter output;
    protected string dataPath;

    static AppTest()
    {
        var server = Server.BackendServer.Start("http://127.0.0.1:0", Path.Combine(Path.GetTempPath(), "backend-" + Guid.NewGuid()));
        Backend = server.Urls.First() + "/";
        Environment.SetEnvironmentVariable("SERVER_URL", Backend);
        Environment.SetEnvironmentVariable("FILE_SERVER_URL", Backend + "files/");
    }

    protected AppTest()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", null);
        Application.logMessageReceived = (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
    }

    /// <summary>A new scene; with the folder of an earlier one, its saved data comes back.</summary>
    protected void Start(string folder = null)
    {
        dataPath = folder ?? Path.Combine(Path.GetTempPath(), "app-" + Guid.NewGuid());
        output = new StringWriter();
        Console.SetOut(output);
        Player.Start(dataPath);
        Frames(0.2f);
    }

    protected static void Frames(float seconds) { Player.Run(seconds); }

    /// <summary>Frames run (with real time passing for the network) until done.</summary>
    protected static void Until(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Engine.Frame(Player.FrameTime);
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    /// <summary>The player's commands, one a frame.</summary>
    protected static string Do(params string[] commands)
    {
        string answer = null;
        foreach (string c in commands)
        {
            answer = Commands.Run(c);
            Engine.Frame(Player.FrameTime);
        }
        return answer;
    }

    /// <summary>An active object of that name, else an inactive one.</summary>
    protected static GameObject Find(string name) { return Commands.Find(name) ?? Commands.Find(name, 1, true); }
    protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    protected static string Text(string name) { return Get<Text>(name).text; }
    protected static bool Shown(string name) { return Commands.Find(name) != null; }
    protected static UserInfo User { get { return DataManager.Instance.savedData.user; } }

    protected static string NewEmail() { return Guid.NewGuid().ToString("N") + "@example.com"; }

    /// <summary>Registers a new account (password "secret"), which signs it in; returns its e-mail.</summary>
    protected static string SignIn(string name = "Ann")
    {
        string email = NewEmail();
        AuthManager.Instance.Register(name, email, "secret", null);
        Until(() => AuthManager.Instance.IsSignedIn());
        return email;
    }

    /// <summary>A clip as the recorder leaves it (2 s long, "One Song"), with its thumbnail.</summary>
    protected static VideoData AddClip(string mask = "Tiger", bool withFile = true)
    {
        Thread.Sleep(2);
        var record = new RecordData { duration = 2 };
        ScreenCapture.CaptureScreenshot(record.thumbNailPath);
        string video = Path.Combine(Application.persistentDataPath, record.id + ".mp4");
        if (withFile) File.WriteAllText(video, "length=2");
        DataManager.Instance.addNewVideo(mask, "One Song", "One_Song", record.thumbNailPath, video, Vector2.zero, record);
        return DataManager.Instance.savedData.savedVideos.Last();
    }

    public void Dispose()
    {
        Engine.Reset();
        Assert.Empty(exceptions);
    }
}
