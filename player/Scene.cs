// The engine's part that a scene file would hold: every object, component and wiring of the app's
// one scene, built in code under an inactive root that is then activated. Art is blank placeholders,
// songs are silent clips.
using System.Collections.Generic;
using System.Linq;
using MineTo;
using NatCorderU.Examples;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Order matters: HiddenMask and MeshMask index into it, and the mask data, the mask objects
    /// and the image effects are all built from it in this order.
    /// </summary>
    static readonly string[] MaskNames = { "Tiger", "Glasses", "Hidden", "Crown", "Bunny" };
    /// <summary>
    /// Index 2 is Hidden, left out by its show flag; index 3 is Crown, the only mesh mask.
    /// </summary>
    const int HiddenMask = 2, MeshMask = 3;
    /// <summary>
    /// Each song comes after five unused entries in both uiSongButtonData and SongsList, so index 5
    /// is One Song in both; its seconds set both the clip length and the lyric timing.
    /// </summary>
    static readonly (string name, float seconds, string[] lyrics)[] Songs =
    {
        ("One Song", 4f, new[] { "One, two", "One song for you" }),
        ("Two Song", 5f, new[] { "Two hearts", "Two songs", "Two for two" }),
        ("Three Song", 6f, new[] { "Three is a crowd", "Sing it loud" }),
    };
    /// <summary>
    /// One AboutLink button is made per entry, passing its index, and AboutUI gets the same array.
    /// </summary>
    public static readonly string[] AboutLinks = { "https://example.com/privacy", "https://example.com/terms" };

    /// <summary>
    /// The transform joins its parent without keeping world position, so local values stay as set.
    /// An object set active is still hidden until every ancestor up to the root is active.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Each call makes its own 4 by 4 texture, and the sprite covers all of it, with its pivot at
    /// the bottom-left corner.
    /// </summary>
    static Sprite Blank(string name)
    {
        return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.zero);
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Commands.Run finds the button by this name. The persistent listener calls the method on
    /// target with the optional argument, so Menu_about calls SideMenuUI.OnButtonClick with about.
    /// </summary>
    static Button Btn(string name, GameObject parent, Object target, string method, object argument = null)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<Image>();
        Button button = g.AddComponent<Button>();
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// Returns the Image, not the field: the UI classes keep the box and reach the InputField
    /// through GetComponent. The listener gets the InputField itself as its argument, as
    /// OnEmailEnter(InputField) expects.
    /// </summary>
    static Image Field(string name, GameObject parent, Object target, string method)
    {
        GameObject g = Obj(name, parent);
        Image box = g.AddComponent<Image>();
        InputField field = g.AddComponent<InputField>();
        field.onEndEdit.AddPersistentListener(target, method, field);
        return box;
    }

    /// <summary>A carousel: ScrollRect, centre, content with the layout, first/last items, padding and a template.</summary>
    static ScrollRectExtension Carousel(string name, GameObject parent, int padding, out GameObject template)
    {
        GameObject g = Obj(name + "Scroll", parent);
        ScrollRect scroll = g.AddComponent<ScrollRect>();
        scroll.vertical = false;
        // The centre is created first because it is read back below as child 0 of the scroll
        // object.
        Obj(name + "Center", g);
        GameObject content = Obj(name + "Content", g);
        content.AddComponent<HorizontalLayoutGroup>().spacing = 200;
        scroll.content = (RectTransform)content.transform;
        ScrollRectExtension carousel = g.AddComponent<ScrollRectExtension>();
        carousel._center = (RectTransform)g.transform.GetChild(0);
        // Content order is First, the padding objects, the inactive item template, then Last; with
        // padding 2 the song carousel holds SongFirst, SongPad0, SongPad1, SongItem, SongLast.
        carousel.first = Obj(name + "First", content);
        for (int i = 0; i < padding; i++) Obj(name + "Pad" + i, content);
        template = Obj(name + "Item", content, false);
        // Bg must be the template's first child, because the next step takes child 0 as the
        // add-on's background.
        Obj("Bg", template).AddComponent<Image>();
        VideoAddons addon = template.AddComponent<VideoAddons>();
        addon.Bg = template.transform.GetChild(0).GetComponent<Image>();
        template.AddComponent<Image>();
        addon.addOnBtn = template.AddComponent<MyButton>();
        carousel.last = Obj(name + "Last", content);
        return carousel;
    }

    public static GameObject Build()
    {
        // The root starts inactive so that the components added below do not start while their
        // references are still unset; one SetActive at the end wakes the whole scene.
        GameObject root = Obj("Scene", null, false);
        // Prefabs is inactive and outside Canvas, so Show never lists its templates, and Commands
        // reaches them only through searches that include inactive objects.
        GameObject prefabs = Obj("Prefabs", root, false);

        // managers
        Obj("DataManager", root).AddComponent<DataManager>();
        Obj("AuthManager", root).AddComponent<AuthManager>();
        Obj("FacebookManager", root).AddComponent<FacebookManager>();
        Obj("ServerConnector", root).AddComponent<ServerConnector>();
        StaticDataManager data = Obj("StaticDataManager", root).AddComponent<StaticDataManager>();
        // One entry per mask name: show is false only for Hidden, and isMeshType is true only for
        // Crown.
        data.uiVideoButtonData = MaskNames.Select((n, i) => new UIVideoData { displayName = n, displayImg = Blank("mask_" + n), show = i != HiddenMask, isMeshType = i == MeshMask }).ToArray();
        // Five unused entries come first, then the songs. nameId swaps spaces for underscores, so
        // One Song gives One_Song, and each clip is mono at 44100 samples a second: the 6-second
        // Three Song holds 264600 samples.
        data.uiSongButtonData = Enumerable.Range(0, 5).Select(i => new UISongData { displayName = "Unused " + i, nameId = "unused_" + i })
            .Concat(Songs.Select(s => new UISongData { displayName = s.name, nameId = s.name.Replace(' ', '_'), displayImg = Blank("song"),
                songItem = AudioClip.Create(s.name, (int)(s.seconds * 44100), 1, 44100, false) })).ToArray();
        GameObject music = Obj("MusicManager", root);
        music.AddComponent<MusicManager>();
        // NativeAudioPlayer sits beside MusicManager, which finds it with GetComponent instead of
        // adding its own.
        music.AddComponent<NativeAudioPlayer>();
        Obj("ReplayCam", root).AddComponent<ReplayCam>();

        // camera side: tracker, camera view, face with the masks, image effects
        Tracker tracker = Obj("Tracker", root).AddComponent<Tracker>();
        tracker.cameraView = Obj("CameraView", tracker.gameObject);
        // The camera view is a child of the tracker object, and its VideoController points back at
        // the tracker.
        tracker.cameraView.AddComponent<VideoController>().Tracker = tracker;
        GameObject filters = Obj("Filters", root);
        // Face lives under Filters, which is also handed to UIManager as filterParent.
        tracker.face = Obj("Face", filters).transform;
        GameObject sparkle = Obj("Sparkle", prefabs);
        var masks = new List<GameObject>();
        foreach (string n in MaskNames)
        {
            // Every mask starts at DEFAULT_FILTER_LOCATION, the spot Commands.Show reads as off
            // the face, with its Shine child inactive.
            GameObject mask = Obj("Mask" + n, tracker.face.gameObject);
            mask.transform.localPosition = FilterEffectsController.DEFAULT_FILTER_LOCATION;
            FilterEffectsController effects = mask.AddComponent<FilterEffectsController>();
            effects.filterVisibleObjects = new[] { Obj(n + "Shine", mask, false) };
            // Only Tiger gets the random-motion particle template and a Cloth cape.
            if (n == "Tiger")
            {
                effects.randomMotionTriggeredParticles = new[] { sparkle };
                Obj("TigerCape", mask).AddComponent<Cloth>();
            }
            masks.Add(mask);
        }
        // Crown moves to meshMasks, and its slot in masks is nulled rather than removed, so masks
        // keeps five entries in line with MaskNames; Show skips the null.
        tracker.meshMasks = new[] { masks[MeshMask] };
        masks[MeshMask] = null;
        tracker.masks = masks.ToArray();
        GameObject effectsRoot = Obj("Effects", root);
        tracker.effectController = effectsRoot.AddComponent<EffectController>();
        // One image effect is made per mask name, in MaskNames order, each with its own blank
        // source sprite, and stored as plain MonoBehaviours.
        tracker.effectController.effectComponent = MaskNames.Select(n =>
        {
            ImageEffectsController e = Obj("Effect" + n, effectsRoot).AddComponent<ImageEffectsController>();
            e.sourceSprite = Blank("effect_" + n);
            return (MonoBehaviour)e;
        }).ToArray();

        GameObject canvas = Obj("Canvas", root);

        // main screen
        GameObject main = Obj("MainUI", canvas);
        // UIManager collects each page built below in its fields; every page is a sibling under
        // Canvas, and all but MainUI, SideMenu, EffectOverlay, FPS and Splash start inactive.
        UIManager ui = main.AddComponent<UIManager>();
        ui.filterParent = filters;
        Btn("MenuButton", main, ui, "showSlideMenu");
        ui.dynamicUI = Obj("DynamicUI", main);
        // VideoLoading holds both the loading zone and the manager, and the record and swap-camera
        // buttons on MainUI call that manager.
        GameObject loading = Obj("VideoLoading", ui.dynamicUI);
        loading.AddComponent<VideoLoadingZone>();
        VideoLoadingManager manager = loading.AddComponent<VideoLoadingManager>();
        Btn("RecordButton", main, manager, "onRecordBtnClick");
        Btn("SwapCameraButton", main, manager, "onSwapCameraBtnClick");
        manager.filterSelectedText = Label("MaskName", loading);
        manager.songSelectedText = Label("SongName", loading);
        // The out parameters give the manager each carousel's item template; masks get no padding,
        // songs get two pads.
        manager.maskScroll = Carousel("Mask", loading, 0, out manager.maskRef);
        manager.songScroll = Carousel("Song", loading, 2, out manager.songRef);

        // side menu
        GameObject side = Obj("SideMenu", canvas);
        side.AddComponent<Animator>();
        ui.sideMenu = side.AddComponent<SideMenuUI>();
        ui.sideMenu.photo = Obj("Photo", side).AddComponent<RawImage>();
        ui.sideMenu.name = Label("UserName", side, "Click to sign in");
        // Menu_about through Menu_close each pass their own word to SideMenuUI.OnButtonClick.
        foreach (string item in new[] { "about", "howtouse", "myvideos", "login", "close" })
            Btn("Menu_" + item, side, ui.sideMenu, "OnButtonClick", item);

        // about and how-to-use
        ui.aboutUI = Obj("About", canvas, false).AddComponent<AboutUI>();
        ui.aboutUI.links = AboutLinks;
        // AboutLink0 calls OnLinkClick with 0, and so on for each link.
        for (int i = 0; i < AboutLinks.Length; i++) Btn("AboutLink" + i, ui.aboutUI.gameObject, ui.aboutUI, "OnLinkClick", i);
        Btn("AboutClose", ui.aboutUI.gameObject, ui.aboutUI, "OnCloseButton");
        ui.howToUseUI = Obj("HowToUse", canvas, false);
        // How-to-use reuses AboutUI with isHowToUse set, and only its close button is wired.
        AboutUI howTo = ui.howToUseUI.AddComponent<AboutUI>();
        howTo.isHowToUse = true;
        Btn("HowToUseClose", ui.howToUseUI, howTo, "OnCloseButton");

        // share page
        ui.shareUI = Obj("Share", canvas, false);
        ShareUI share = ui.shareUI.AddComponent<ShareUI>();
        share.linkText = Label("ShareLink", ui.shareUI);
        // Each share button passes its word, such as fb or close, to ShareUI.OnButtonClick;
        // ShareVideo calls its own method.
        foreach (string item in new[] { "fb", "whatsapp", "twitter", "email", "message", "close" })
            Btn("Share_" + item, ui.shareUI, share, "OnButtonClick", item);
        Btn("ShareVideo", ui.shareUI, share, "ShareVideo");

        // my videos, with its cell prefab
        ui.myVideosUI = Obj("MyVideos", canvas, false);
        VideoPanelUI panel = ui.myVideosUI.AddComponent<VideoPanelUI>();
        // The two tabs and the close button pass mine, top and close to the same VideoPanelUI
        // handler.
        panel.myVideoButton = Btn("MyTab", ui.myVideosUI, panel, "OnButtonClick", "mine");
        panel.topVideoButton = Btn("TopTab", ui.myVideosUI, panel, "OnButtonClick", "top");
        Btn("MyVideosClose", ui.myVideosUI, panel, "OnButtonClick", "close");
        panel.message = Label("VideoMessage", ui.myVideosUI);
        panel.scrollViewContentRef = Obj("VideoList", ui.myVideosUI);
        panel.mySelected = Blank("my_selected");
        panel.myDefault = Blank("my_default");
        panel.topSelected = Blank("top_selected");
        panel.topDefault = Blank("top_default");
        // The video cell is a template under Prefabs and reaches the panel as videoToSharePrefab;
        // a Button on the cell itself calls onCellClick.
        GameObject cellObject = Obj("VideoCell", prefabs);
        cellObject.AddComponent<Image>();
        VideoSharingCell cell = cellObject.AddComponent<VideoSharingCell>();
        cellObject.AddComponent<Button>().onClick.AddPersistentListener(cell, "onCellClick");
        Image progress = Obj("Progress", cellObject).AddComponent<Image>();
        // Progress starts empty, and the cell's NetworkTransferIndicator is pointed at it.
        progress.fillAmount = 0;
        cellObject.AddComponent<NetworkTransferIndicator>().target = progress;
        cell.title = Label("Title", cellObject);
        cell.thumbnail = Obj("Thumbnail", cellObject).AddComponent<RawImage>();
        cell.shareButton = Btn("ShareButton", cellObject, cell, "onShareBtnClick").gameObject;
        cell.deleteButton = Btn("DeleteButton", cellObject, cell, "onDeleteBtnClick").gameObject;
        cell.uploadButton = Btn("UploadButton", cellObject, cell, "onUploadClick").gameObject;
        GameObject sharing = Obj("NativeShare", cellObject);
        // The native share button calls Share on the SharingVideo of its NativeShare parent.
        Btn("NativeShareButton", sharing, sharing.AddComponent<SharingVideo>(), "Share");
        panel.videoToSharePrefab = cellObject;

        // popup
        ui.confirmPopUp = Obj("Popup", canvas, false);
        PopupUI popup = ui.confirmPopUp.AddComponent<PopupUI>();
        popup.mtitle = Label("PopupTitle", ui.confirmPopUp);
        popup.mbody = Label("PopupBody", ui.confirmPopUp);
        popup.yes = Btn("Yes", ui.confirmPopUp, popup, "OnYes").gameObject;
        popup.no = Btn("No", ui.confirmPopUp, popup, "OnNo").gameObject;

        // login
        ui.loginUI = Obj("Login", canvas, false);
        LoginUI login = ui.loginUI.AddComponent<LoginUI>();
        login.emailBox = Field("LoginEmail", ui.loginUI, login, "OnEmailEnter");
        login.passBox = Field("LoginPassword", ui.loginUI, login, "OnPasswordEnter");
        // The password field is read back from the box that Field returned; the placeholders below
        // are children of their boxes.
        login.passwordInputField = login.passBox.GetComponent<InputField>();
        login.emailPlaceholder = Label("LoginEmailPlaceholder", login.emailBox.gameObject, "Email");
        login.pasPlaceholder = Label("LoginPasswordPlaceholder", login.passBox.gameObject, "Password");
        login.errorMsg = Label("LoginError", ui.loginUI);
        login.passwordShow = Blank("password_show");
        login.passwordHide = Blank("password_hide");
        foreach (string item in new[] { "login", "fb", "g+", "create", "forgot", "close" })
            Btn("Login_" + item, ui.loginUI, login, "OnButtonClick", item);
        // The eye button passes eye to OnButtonClick, and its Image becomes passwordContainer.
        login.passwordContainer = Btn("Login_eye", ui.loginUI, login, "OnButtonClick", "eye").GetComponent<Image>();

        // sign-up, with the country list
        ui.signUpUI = Obj("SignUp", canvas, false);
        SignUpUI signUp = ui.signUpUI.AddComponent<SignUpUI>();
        signUp.nameBox = Field("SignUpName", ui.signUpUI, signUp, "OnNameEnter");
        signUp.emailBox = Field("SignUpEmail", ui.signUpUI, signUp, "OnEmailEnter");
        signUp.passwordBox = Field("SignUpPassword", ui.signUpUI, signUp, "OnPasswordEnter");
        signUp.confirmpasswordBox = Field("SignUpConfirm", ui.signUpUI, signUp, "OnConfirmPasswordEnter");
        signUp.contactBox = Field("SignUpContact", ui.signUpUI, signUp, "OnContactEnter");
        signUp.passwordInputField = signUp.passwordBox.GetComponent<InputField>();
        // The country code box is a button, not a field: a tap calls OnCountryCodeClick, and both
        // of its labels sit under it.
        signUp.countryCodeBox = Btn("CountryCode", ui.signUpUI, signUp, "OnCountryCodeClick").GetComponent<Image>();
        signUp.countryCodeText = Label("CountryCodeText", signUp.countryCodeBox.gameObject);
        signUp.countryCodePlaceholder = Label("CountryCodePlaceholder", signUp.countryCodeBox.gameObject, "Code");
        signUp.errorMsg = Label("SignUpError", ui.signUpUI);
        signUp.passwordShow = Blank("password_show");
        signUp.passwordHide = Blank("password_hide");
        signUp.passwordContainer = Btn("SignUp_eye", ui.signUpUI, signUp, "OnButtonClick", "eye").GetComponent<Image>();
        Btn("SignUpSubmit", ui.signUpUI, signUp, "OnSubmit");
        Btn("SignUpClose", ui.signUpUI, signUp, "OnClose");
        // The country list starts hidden and holds an inactive row template, kept as objref; a tap
        // on a row calls onItemClick with that row's transform.
        GameObject countries = Obj("CountryList", ui.signUpUI, false);
        signUp.selectionList = countries.AddComponent<CountryListManager>();
        signUp.selectionList.contentParent = Obj("CountryContent", countries).transform;
        GameObject row = Obj("CountryRow", signUp.selectionList.contentParent.gameObject, false);
        row.AddComponent<Button>().onClick.AddPersistentListener(signUp.selectionList, "onItemClick", row.transform);
        Label("CountryRowText", row);
        signUp.selectionList.objref = row;
        Btn("CountryListClose", countries, signUp.selectionList, "onClose");
        GameObject search = Obj("CountrySearch", countries);
        search.AddComponent<SelectionList>();

        // forgot password
        ui.forgotUI = Obj("Forgot", canvas, false);
        ForgotPasswordUI forgot = ui.forgotUI.AddComponent<ForgotPasswordUI>();
        forgot.emailBox = Field("ForgotEmail", ui.forgotUI, forgot, "OnEmailEnter");
        forgot.errorMsg = Label("ForgotError", ui.forgotUI);
        Btn("ForgotSubmit", ui.forgotUI, forgot, "OnButtonClick", "submit");
        Btn("ForgotClose", ui.forgotUI, forgot, "OnButtonClick", "close");

        // video preview; its full-screen GUI button is a plain button here
        ui.videoPreview = Obj("VideoPreview", canvas, false);
        VideoPreviewUI preview = ui.videoPreview.AddComponent<VideoPreviewUI>();
        Btn("PreviewTap", ui.videoPreview, preview, "OnTap");
        Btn("PreviewClose", ui.videoPreview, preview, "OnCloseClick");
        // VideoManager sits on the root, outside Canvas, while VideoScreen is an inactive Canvas
        // page; videoGameObject and videoObject are the same object.
        VideoManager video = Obj("VideoManager", root).AddComponent<VideoManager>();
        video.myMediaPlayer = video.gameObject.AddComponent<MediaPlayerCtrl>();
        video.videoGameObject = Obj("VideoScreen", canvas, false);
        video.videoGameObject.AddComponent<RawImage>();
        video.videoObject = video.videoGameObject;
        video.gameText = Label("VideoId", video.videoGameObject);

        // recording: subtitles, countdown, loader, effect overlay
        GameObject subtitles = Obj("Subtitles", canvas, false);
        SongsSubtitles lyrics = subtitles.AddComponent<SongsSubtitles>();
        lyrics.textShow = Label("Lyrics", subtitles);
        lyrics.imageFill = Obj("LyricsFill", subtitles);
        lyrics.imageFill.AddComponent<Image>().fillAmount = 0;
        // These entries line up with uiSongButtonData: five empty entries that wait 1 second, then
        // one per song with lyrics+1 equal waits summing to its length, so One Song gets three
        // waits of 4/3 s.
        lyrics.SongsList = Enumerable.Range(0, 5).Select(i => new SongsSubtitles.NumberOfSongs { songLyrics = new string[0], timeWait = new float[] { 1 } })
            .Concat(Songs.Select(s => new SongsSubtitles.NumberOfSongs { songLyrics = s.lyrics, timeWait = Enumerable.Repeat(s.seconds / (s.lyrics.Length + 1), s.lyrics.Length + 1).ToArray() })).ToArray();
        // RecordManager gets the subtitles object itself, not its SongsSubtitles component.
        Obj("RecordManager", root).AddComponent<RecordManager>().textSubs = subtitles;

        ui.countDown = Obj("CountDown", canvas, false);
        CountDownUI countDown = ui.countDown.AddComponent<CountDownUI>();
        // The three rings and the counter sit under CountDownRings, which is mainParent.
        countDown.mainParent = Obj("CountDownRings", ui.countDown);
        countDown.outer = Obj("Outer", countDown.mainParent).transform;
        countDown.middle = Obj("Middle", countDown.mainParent).transform;
        countDown.inner = Obj("Inner", countDown.mainParent).transform;
        countDown.counter = Label("CountDownText", countDown.mainParent);
        Btn("CountDownClose", ui.countDown, countDown, "OnClosePressed");

        ui.loaderUI = Obj("Loader", canvas, false).AddComponent<LoaderUI>();
        ui.loaderUI.text = Label("LoaderText", ui.loaderUI.gameObject);
        ui.loaderUI.loaderImg = Obj("LoaderImage", ui.loaderUI.gameObject).AddComponent<Image>();
        ui.effectOverlay = Obj("EffectOverlay", canvas).AddComponent<Image>();
        // The overlay's Image is disabled, so Commands.Show leaves it out until it is enabled.
        ui.effectOverlay.enabled = false;

        GameObject fps = Obj("FPS", canvas);
        fps.AddComponent<ShowFPS>().fpsText = Label("FPSText", fps);
        fps.AddComponent<FPSDisplay>();
        Obj("Splash", canvas).AddComponent<Splash>();

        // Activating the root last brings up every object built above whose own active flag is
        // set.
        root.SetActive(true);
        return root;
    }
}
