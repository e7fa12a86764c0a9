// The player's commands: what the user's taps, typing and drags, and the phone's native code, hand
// to the app; and a plain print of the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Run returns this for any unrecognised first word; wait and quit are listed although Run
    /// never sees them, because Main handles those two before calling Run.
    /// </summary>
    public const string Help = "commands: tap NAME|LABEL [N], type FIELD TEXT, drag SCROLL DX, wait SECONDS, send OBJECT METHOD [ARG...], "
        + "pause, resume, face X Y, show, inspect NAME, quit";

    /// <summary>
    /// Find, Show and Send all walk from here, so Root has to be set (Player.Start sets it to the
    /// built scene) before the first command runs.
    /// </summary>
    public static GameObject Root;

    /// <summary>
    /// Depth-first, each parent before its children, in sibling order, with inactive objects
    /// included so callers do the filtering; for the scene this yields Scene, then Prefabs and its
    /// subtree, then DataManager, and so on.
    /// </summary>
    static IEnumerable<GameObject> All(GameObject g)
    {
        yield return g;
        foreach (Transform t in g.transform)
            foreach (GameObject c in All(t.gameObject)) yield return c;
    }

    /// <summary>The N-th (from 1) object of that name, or the N-th button whose label reads so; active ones only unless all.</summary>
    public static GameObject Find(string name, int n = 1, bool all = false)
    {
        // Matches come in All's order, so N counts within that walk. A button also matches when
        // any Text under it reads the name, so tap Share_fb 2 picks the second active match; fewer
        // than N matches gives null.
        var found = All(Root).Where(g => (all || g.activeInHierarchy) && (g.name == name
            || (g.GetComponent<Button>() != null && g.GetComponentsInChildren<Text>().Any(t => t.text == name)))).ToList();
        return n <= found.Count ? found[n - 1] : null;
    }

    public static List<string> Split(string line)
    {
        // A double-quoted run becomes one word without its quotes, and any other run of non-space
        // characters is a word: send AuthManager X "Ann Lee" gives four words, the last Ann Lee.
        return Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToList();
    }

    /// <summary>Runs one command (but wait and quit, which the frame loop takes) and returns what it prints.</summary>
    public static string Run(string line)
    {
        List<string> a = Split(line);
        if (a.Count == 0) return "";
        string arg = a.Count > 1 ? a[1] : "";
        // A count applies only to tap, and only when its third word is an integer: tap Share_fb 2
        // gives 2, tap Share_fb x gives 1.
        int n = a[0] == "tap" && a.Count > 2 && int.TryParse(a[2], out int k) ? k : 1;
        // Looked up once for every verb with an argument, among active objects only; inspect
        // repeats the search with inactive ones too.
        GameObject target = a.Count > 1 ? Find(arg, n) : null;
        switch (a[0])
        {
            case "tap":
                if (target == null || target.GetComponent<Button>() == null) return "no button " + arg;
                target.GetComponent<Button>().onClick.Invoke();
                return "tapped " + target.name;
            case "type":
                if (target == null || target.GetComponent<InputField>() == null) return "no input field " + arg;
                InputField field = target.GetComponent<InputField>();
                // The text is the rest of the raw line after the first occurrence of the field
                // name, so inner spacing survives: type SignUpName Ann  Lee sets Ann  Lee.
                field.text = line.Substring(line.IndexOf(arg) + arg.Length).Trim();
                // Raising onEndEdit hands the value on; handlers wired by Scene.Field, such as
                // ForgotPasswordUI.OnEmailEnter, then read the new text from the field.
                field.onEndEdit.Invoke(field.text);
                return "typed into " + arg;
            case "drag":
                if (target == null || a.Count < 3) return "no scroll " + arg;
                // Only a horizontal delta is sent: drag MaskScroll -300 gives (-300, 0). The
                // begin, drag and end handlers on the target's own components all get this one
                // event, in that order.
                var pointer = new PointerEventData { delta = new Vector2(float.Parse(a[2]), 0) };
                foreach (var h in target.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(pointer);
                foreach (var h in target.GetComponents<IDragHandler>()) h.OnDrag(pointer);
                foreach (var h in target.GetComponents<IEndDragHandler>()) h.OnEndDrag(pointer);
                return "dragged " + arg + " by " + a[2];
            case "send":
                return Send(arg, a.Count > 2 ? a[2] : "", a.Skip(3).ToArray());
            case "pause":
            case "resume":
                Engine.ApplicationPause(a[0] == "pause");
                return "app " + (a[0] == "pause" ? "paused" : "resumed");
            case "face":
                Tracker.Instance.face.localPosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
                return "face moved to " + Tracker.Instance.face.localPosition;
            case "show":
                return Show();
            case "inspect":
                target = Find(arg, 1, true);
                return target == null ? "no object " + arg : Inspect(target);
            default:
                return Help;
        }
    }

    /// <summary>A message from native code: a public method of a component on the named object, or a static one of a class.</summary>
    static string Send(string objectName, string method, object[] args)
    {
        // Inactive objects are searched too. If the object exists, its components are tried in
        // order; otherwise a single null target means a static call.
        GameObject g = Find(objectName, 1, true);
        var targets = g != null ? g.GetComponents<Component>().Cast<object>() : new object[] { null };
        // When no object has the name, the class is looked up in the Game assembly; if there is
        // none, the null-conditional below leaves the method null.
        Type type = Type.GetType(objectName + ", Game");
        foreach (object t in targets)
        {
            // The method must be public, instance or static to match the target, and take exactly
            // one string per remaining word: send AuthManager SignInWithGoogle ID EMAIL NAME URL
            // needs four string parameters.
            MethodInfo m = (t != null ? t.GetType() : type)?.GetMethod(method, BindingFlags.Public | (t != null ? BindingFlags.Instance : BindingFlags.Static),
                null, args.Select(x => typeof(string)).ToArray(), null);
            if (m == null) continue;
            // The first matching component wins; an exception thrown inside arrives wrapped, which
            // Main unwraps through InnerException.
            object result = m.Invoke(t, args);
            return "sent " + objectName + "." + method + (result != null ? " -> " + result : "");
        }
        return "no method " + objectName + "." + method + " taking " + args.Length + " strings";
    }

    static string Describe(GameObject g)
    {
        var parts = new List<string>();
        foreach (Component c in g.GetComponents<Component>())
        {
            // Disabled behaviours are skipped, so the EffectOverlay image, disabled in
            // Scene.Build, never shows.
            if (c is Behaviour b && !b.enabled) continue;
            // Each component adds at most one part, from the first branch that fits. An image
            // counts only with a sprite, a partial fill or a green channel below 0.1, so Color.red
            // on a failed input box prints as red.
            if (c is Text t && t.text != "") parts.Add("\"" + t.text + "\"");
            else if (c is InputField f) parts.Add("input \"" + f.text + "\"" + (f.isFocused ? " (focused)" : ""));
            else if (c is Button) parts.Add("button");
            else if (c is Image i && (i.sprite != null || i.fillAmount < 1 || i.color.g < 0.1f))
                parts.Add("image " + (i.sprite != null ? i.sprite.name : "") + (i.fillAmount < 1 ? " fill " + i.fillAmount.ToString("0.00") : "") + (i.color.g < 0.1f ? " red" : ""));
            else if (c is RawImage r) parts.Add("picture " + (r.texture != null ? r.texture.width + "x" + r.texture.height : "none"));
            else if (c is VideoAddons v) parts.Add((v.isSelected ? "selected " : "") + v.displayName);
        }
        return parts.Count == 0 ? null : string.Join(", ", parts);
    }

    /// <summary>The active pages with their texts, fields and images; the camera, masks and song; the GUI labels.</summary>
    public static string Show()
    {
        var s = new StringBuilder();
        // Each direct child of Canvas is a page; Canvas itself is found among active objects only.
        foreach (Transform page in Find("Canvas").transform)
        {
            if (!page.gameObject.activeInHierarchy) continue;
            s.AppendLine("[" + page.name + "]");
            foreach (GameObject g in All(page.gameObject).Where(x => x.activeInHierarchy))
            {
                string d = Describe(g);
                if (d != null) s.AppendLine("  " + g.name + ": " + d);
            }
        }
        Tracker tracker = Tracker.Instance;
        // Nulls are skipped because Scene.Build leaves the mesh mask's slot in masks empty; a mask
        // counts as on the face once it has left DEFAULT_FILTER_LOCATION, where every mask starts.
        var onFace = tracker.masks.Concat(tracker.meshMasks).Where(m => m != null && m.transform.localPosition != FilterEffectsController.DEFAULT_FILTER_LOCATION);
        var camera = (WebCamTexture)typeof(Tracker).GetField("webCam", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracker);
        // The webcam texture comes from a non-public field read by reflection; particles are the
        // descendants whose names start with effect.
        s.AppendLine("camera: " + (tracker.cameraView.activeInHierarchy ? camera.deviceName + " " + tracker.TexWidth + "x" + tracker.TexHeight : "off")
            + ", on the face: " + string.Join(", ", onFace.Select(m => m.name + " (" + m.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("effect")) + " particles)")));
        AudioSource song = MusicManager.Instance.GetComponent<AudioSource>();
        if (song != null && song.clip != null)
            s.AppendLine("song: " + song.clip.name + (song.isPlaying ? " playing " : " stopped ") + song.time.ToString("0.0") + "s, volume " + song.volume.ToString("0.00"));
        if (GUI.lastFrameLabels.Count > 0) s.AppendLine("labels: " + string.Join(" | ", GUI.lastFrameLabels));
        return s.ToString().TrimEnd();
    }

    /// <summary>The public fields of an object's components, as an inspector shows them.</summary>
    static string Inspect(GameObject g)
    {
        var s = new StringBuilder(g.name + (g.activeInHierarchy ? "" : " (inactive)"));
        foreach (Component c in g.GetComponents<Component>())
        {
            s.Append("\n  " + c.GetType().Name + ":");
            // Only public instance fields are listed, not properties; any enumerable but a string
            // is listed in brackets, and a null value prints as nothing after the equals sign.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object v = f.GetValue(c);
                s.Append(" " + f.Name + "=" + (v is IEnumerable e && !(v is string) ? "[" + string.Join(", ", e.Cast<object>()) + "]" : v));
            }
        }
        return s.ToString();
    }
}
