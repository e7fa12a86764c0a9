/*
 * Checks the engine behaviour the app relies on, through the app's own components: saved data
 * across new scenes, the count down, the loader's delayed hide and the country list. Time is moved
 * on by running frames, so results are read after a set number of frames or seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The engine behaviour that the app rests on, through its own classes.</summary>
public class EngineTests : AppTest
{
    [Fact]
    public void SavedClipsAndProfileComeBackInANewSceneAndAVersionChangeWipesThem()
    {
        Start();
        User.displayName = "Ann";
        User.authId = "u1";
        AddClip("Bunny");
        Assert.True(Shown("Splash"));
        Frames(3f);
        Assert.False(Shown("Splash"));

        // Starting again on the same folder loads what the scene before it saved.
        Start(dataPath);
        Assert.Equal("Bunny - One Song", DataManager.Instance.savedData.savedVideos.Single().title);
        Assert.Equal("Ann", Text("UserName"));

        // The saved data are JSON under LOCAL_DATA_KEY; writing version 16 where 17 stood makes
        // the next start drop the clips and the profile.
        PlayerPrefs.SetString("LOCAL_DATA_KEY", PlayerPrefs.GetString("LOCAL_DATA_KEY").Replace("\"version\":17", "\"version\":16"));
        PlayerPrefs.Save();
        Start(dataPath);
        Assert.Empty(DataManager.Instance.savedData.savedVideos);
        Assert.False(AuthManager.Instance.IsSignedIn());
        Assert.Equal("Click to sign in", Text("UserName"));
    }

    [Fact]
    public void CountDownCountsThreeToZeroAndCallsBackOnceAFrameLater()
    {
        Start();
        var countDown = Get<CountDownUI>("CountDown");
        var calls = new List<bool>();
        countDown.callBack += calls.Add;
        countDown.StartCountDown(3);
        var shown = new List<string>();
        while (Find("CountDownRings").activeSelf)
        {
            shown.Add(Text("CountDownText"));
            Engine.Frame(Player.FrameTime);
        }
        Assert.Equal(new[] { "3", "2", "1", "0" }, shown.Distinct());
        // At the 30 frames a second the fps test expects, about 120 frames is four seconds, one
        // for each digit shown.
        Assert.InRange(shown.Count, 119, 121);
        // The callback has not run when the rings hide; it runs within the next second of frames,
        // with true.
        Assert.Empty(calls);
        Frames(1);
        Assert.Equal(new[] { true }, calls);
        Assert.False(Shown("CountDown"));

        countDown.StartCountDown(3);
        Frames(1);
        // Closing the count down while it runs calls back with false.
        Do("tap CountDownClose");
        Frames(4);
        Assert.Equal(new[] { true, false }, calls);
    }

    [Fact]
    public void HideLoaderHidesOnlyAfterItsNewestDelay()
    {
        Start();
        UIManager.Instance.ShowLoader("Working");
        UIManager.Instance.HideLoader(0.5f);
        // The second, later delay replaces the first: after 1.2 s the 0.5 s hide would already
        // have happened, yet the loader is still there, and after 1.7 s it is gone.
        UIManager.Instance.HideLoader(1.5f);
        Frames(1.2f);
        Assert.Equal("Working", Text("LoaderText"));
        Assert.True(Shown("Loader"));
        Frames(0.5f);
        Assert.False(Shown("Loader"));
    }

    [Fact]
    public void CountryListHasARowPerEntryInOrderAndHandsBackTheTappedOne()
    {
        Start();
        var list = Get<CountryListManager>("CountryList");
        string picked = null;
        string[] data = { "AA (+1)", "BB (+22)", "CC (+333)" };
        list.ShowSelectionList(data, code => picked = code, true);
        // Child 0 of contentParent is not a row and stays when the rows are removed, so the rows
        // are children 1 to childCount − 1; three entries give a childCount of 4.
        var rows = Enumerable.Range(1, list.contentParent.childCount - 1).Select(i => list.contentParent.GetChild(i)).ToList();
        Assert.Equal(data, rows.Select(r => r.GetComponentInChildren<Text>().text));

        list.onItemClick(rows[1]);
        Assert.Equal("BB (+22)", picked);
        Assert.False(list.gameObject.activeSelf);
        Assert.Equal(1, list.contentParent.childCount);
    }
}
