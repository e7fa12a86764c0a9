// The player: builds the scene, runs the frames in real time (about 30 a second) and hands each line
// of standard input to the app as a command, one a frame. Usage: Player [persistent data folder]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Player
{
    public const float FrameTime = 1f / 30f;

    /// <summary>Runs frames for the given seconds of game time, as fast as they go.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.0001f; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    /// <summary>Answers the native side's calls that the app reads: string constants by their names.</summary>
    public static object Native(AndroidJavaObject target, string member, object[] args, Type result)
    {
        if (member == "googleSignIn")
            Console.WriteLine("[android] Google sign-in sheet: answer with  send AuthManager SignInWithGoogle ID EMAIL NAME PICTURE_URL");
        return result == typeof(string) && args.Length == 0 ? member : null;
    }

    /// <summary>Builds a new scene with its data kept in the given folder.</summary>
    public static GameObject Start(string dataPath)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        AndroidJavaObject.Hook = Native;
        Commands.Root = Scene.Build();
        return Commands.Root;
    }

    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Path.GetTempPath(), "player-data");
        Start(Path.GetFullPath(dataPath));
        Console.WriteLine("player started, data in " + Application.persistentDataPath + "\n" + Commands.Help);
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        double waitUntil = 0;
        while (true)
        {
            double frameStart = clock.Elapsed.TotalSeconds;
            Engine.Frame(FrameTime);
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out string line))
            {
                Console.WriteLine("> " + line);
                var words = Commands.Split(line);
                if (words.Count > 0 && words[0] == "quit") return;
                if (words.Count > 1 && words[0] == "wait") waitUntil = clock.Elapsed.TotalSeconds + double.Parse(words[1]);
                else
                {
                    try { Console.WriteLine(Commands.Run(line)); }
                    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
                }
            }
            if (lines.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil) return;
            int rest = (int)((frameStart + FrameTime - clock.Elapsed.TotalSeconds) * 1000);
            if (rest > 0) Thread.Sleep(rest);
        }
    }
}
