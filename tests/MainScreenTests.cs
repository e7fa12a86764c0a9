/*
 * Drives the main screen with tap, drag and face commands and with direct Tracker calls, then
 * checks where the mask objects sit, which effect and overlay sprite are on, what the music plays,
 * which camera runs and which native calls reach the output. A mask counts as worn when it is a
 * child of the tracker's face at local position zero; a mask not worn sits at
 * FilterEffectsController.DEFAULT_FILTER_LOCATION.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main screen: side menu and pages, masks, songs, camera, filters and the native side.</summary>
public class MainScreenTests : AppTest
{
    static Transform Mask(int index) { return Tracker.Instance.masks[index].transform; }
    static bool OnFace(Transform mask) { return mask.parent == Tracker.Instance.face && mask.localPosition == Vector3.zero; }
    /// <summary>
    /// The overlay sprite's name, or null while the overlay is switched off.
    /// </summary>
    static string Overlay { get { return UIManager.Instance.effectOverlay.enabled ? UIManager.Instance.effectOverlay.sprite.name : null; } }

    [Fact]
    public void SideMenuSlidesAndAboutStopsTrackingUntilClosed()
    {
        Start();
        var slide = Get<Animator>("SideMenu");
        Do("tap MenuButton");
        // lastTrigger holds the last trigger the side menu's Animator received.
        Assert.Equal("SlideIn", slide.lastTrigger);
        Do("tap Menu_close");
        Assert.Equal("SlideOut", slide.lastTrigger);

        Do("tap MenuButton", "tap Menu_about");
        Assert.True(Shown("About"));
        // About hides the main UI and the filters and takes the mask at index 1 off the face;
        // closing it brings all three back.
        Assert.False(Shown("MainUI"));
        Assert.False(Shown("Filters"));
        Assert.False(OnFace(Mask(1)));
        Do("tap AboutLink1");
        // The opened link shows up in the output captured by Start.
        Assert.Contains("[open url] https://example.com/terms", output.ToString());
        Do("tap AboutClose");
        Assert.True(Shown("MainUI"));
        Assert.True(Shown("Filters"));
        Assert.True(OnFace(Mask(1)));

        Do("tap MenuButton", "tap Menu_howtouse");
        Assert.True(Shown("HowToUse"));
        Do("tap HowToUseClose");
        Assert.True(Shown("MainUI"));
    }

    [Fact]
    public void TrackerPutsTheChosenMaskOnTheFaceWithItsEffect()
    {
        Start();
        Tracker tracker = Tracker.Instance;
        tracker.SetActiveMask(0, false, Get<VideoAddons>("Tiger"));
        Frames(0.1f);
        Assert.True(OnFace(Mask(0)));
        Assert.Equal(Vector3.one, Mask(0).localScale);
        // Masks not chosen stay at the default location; mask 1 is checked as one of them.
        Assert.Equal(FilterEffectsController.DEFAULT_FILTER_LOCATION, Mask(1).localPosition);
        // Exactly one effect component is left enabled, the chosen mask's.
        Assert.Equal(new[] { "EffectTiger" }, tracker.effectController.effectComponent.Where(e => e.enabled).Select(e => e.name));
        Assert.Equal("effect_Tiger", Overlay);
        Assert.Equal("Tiger", tracker.GetSelectedFilter());

        // Tracking off moves the worn mask to the default location, and tracking on puts it back
        // on the face.
        tracker.ToggleTracking(false);
        Assert.Equal(FilterEffectsController.DEFAULT_FILTER_LOCATION, Mask(0).localPosition);
        tracker.ToggleTracking(true);
        Assert.True(OnFace(Mask(0)));
    }

    [Fact]
    public void MaskTapAndDragSelectTheShownMasks()
    {
        Start();
        Assert.Equal(new[] { "Tiger", "Glasses", "Crown", "Bunny" }, VideoLoadingZoneMasks());
        Do("tap Bunny");
        Frames(2);
        Assert.Equal("Bunny", Text("MaskName"));
        // Bunny is fourth in the list but its object is masks[4], so list positions and indexes
        // into masks differ.
        Assert.True(OnFace(Mask(4)));
        Assert.Equal("effect_Bunny", Overlay);

        // The drag moves the mask strip by 230 with 100 between items; the selection settles on
        // Crown, a mesh mask worn through meshMasks[0], and Bunny's mask leaves the face.
        Do("drag MaskScroll 230");
        Frames(2);
        Assert.Equal("Crown", Text("MaskName"));
        Assert.True(Get<VideoAddons>("Crown").isSelected);
        Assert.True(OnFace(Tracker.Instance.meshMasks[0].transform));
        Assert.False(OnFace(Mask(4)));
        Assert.Equal("effect_Crown", Overlay);
    }

    static string[] VideoLoadingZoneMasks() { return Get<VideoLoadingZone>("VideoLoading").maskList.Select(m => m.displayName).ToArray(); }

    [Fact]
    public void SongTapPlaysTheSong()
    {
        Start();
        // The number picks one of several objects named SongItem(Clone); this one plays "Three
        // Song", whose musicID is 2.
        Do("tap SongItem(Clone) 3");
        Frames(1);
        Assert.Equal("Three Song", Text("SongName"));
        var song = MusicManager.Instance.GetComponent<AudioSource>();
        Assert.Equal("Three Song", song.clip.name);
        Assert.True(song.isPlaying);
        Assert.Equal(2, MusicManager.Instance.musicID);
    }

    [Fact]
    public void CameraSwapsDevicesAndTheViewIsScaledFromItsSize()
    {
        Start();
        // The private webCam field is read by reflection; after a swap this texture is stopped and
        // the listing shows the back device instead.
        var camera = (WebCamTexture)typeof(Tracker).GetField("webCam", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Tracker.Instance);
        Assert.Equal("front", camera.deviceName);
        Do("tap SwapCameraButton");
        Assert.False(camera.isPlaying);
        Assert.Contains("back", Commands.Show());
        Do("tap SwapCameraButton");
        Assert.Contains("front 640x480", Commands.Show());
        // 640 / 480 × 100 gives 133.33, matching the camera's size; the minus sign mirrors the
        // view.
        Assert.Equal(-133.33f, Find("CameraView").transform.localScale.x, 2);
    }

    [Fact]
    public void FaceMovingStartsTheFiltersParticles()
    {
        Start();
        Do("tap Tiger");
        Frames(6);
        Transform tiger = Mask(0);
        // Six seconds after choosing Tiger no effect child has appeared, though its shine and cape
        // are already on; only the face movement below brings one.
        Assert.DoesNotContain(tiger.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("effect"));
        Assert.True(Find("TigerShine").activeSelf);
        Assert.True(Get<Cloth>("TigerCape").enabled);
        Do("face 0.5 0.2");
        Frames(0.6f);
        Assert.Contains(tiger.GetComponentsInChildren<Transform>(), t => t.name == "effect1");
    }

    [Fact]
    public void FpsIsShownAndTheCountryListFilters()
    {
        Start();
        Frames(2);
        // The shown rate is read back as 29 to 31, around the 30 fps the label reports.
        Assert.InRange(int.Parse(Text("FPSText")), 29, 31);
        Assert.Contains(GUI.lastFrameLabels, l => l.EndsWith("(30 fps)"));

        Do("tap MenuButton", "tap Menu_login", "tap Login_create", "tap CountryCode");
        var search = Get<SelectionList>("CountrySearch");
        // "(+4" matches more entries than the cap, so the list is cut to MAX_FILTERED_RESULTS,
        // each holding the text; "GB (" matches a single entry.
        search.FilterData("(+4");
        Assert.Equal(SelectionList.MAX_FILTERED_RESULTS, search.data.Count);
        Assert.All(search.data, code => Assert.Contains("(+4", code));
        search.FilterData("GB (");
        Assert.Equal(new[] { "GB (+44)" }, search.data);
        Frames(0.1f);
        // A frame later only the filtered entries are drawn as labels.
        Assert.Contains("GB (+44)", GUI.lastFrameLabels);
        Assert.DoesNotContain("IN (+91)", GUI.lastFrameLabels);
    }

    [Fact]
    public void NativeRecorderGetsTheTrackersImageSizeAndDpi()
    {
        Start();
        ScreenRecorderNative.StartRecording();
        // The call carries 480 and 640, the camera's 640x480 in the other order, then True and
        // 420.
        Assert.Contains("currentActivity.startRecord(480, 640, True, 420)", output.ToString());
    }
}
