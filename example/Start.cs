/*
 * The start: does Unity's part and no more. It sets the save folder, makes the scene object with
 * GameManager (and ScreenShot, the debug component the scene carries), runs frames of 1/30 s and
 * turns commands into a finger on the screen:
 *   wait SECONDS | tap PATH | down PATH [DX DY] | move PATH [DX DY] | up PATH [DX DY]
 *   slide PATH VALUE | tilt X Y | pause | resume | look | quit
 * PATH is the end of an active object's hierarchy path (Window_Start/Root/BtnStart), where
 * Name[i] picks the i-th of active siblings that share a name, or gui:LABEL for an IMGUI button.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Start
{
    public const float FrameTime = 1f / 30;
    readonly TextWriter m_Out;

    public static int Main(string[] args)
    {
        Start start = new Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save"), Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null && start.Execute(line)) { }
        return 0;
    }

    public Start(string saveFolder, TextWriter output)
    {
        m_Out = output;
        Application.persistentDataPath = saveFolder;
        Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Application.logMessageReceived += (message, stack, type) =>
            m_Out.WriteLine((type == LogType.Log ? "log" : type.ToString().ToLower()) + ": " + message + (type == LogType.Exception ? "\n" + stack : ""));
        GameObject scene = new GameObject("GameManager");
        scene.AddComponent<GameManager>();
        scene.AddComponent<ScreenShot>();
        Run(0.5f);
    }

    public void Run(float seconds)
    {
        for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n; i++) Host.Frame(FrameTime);
    }

    /// <summary>Runs one command; false once it was quit.</summary>
    public bool Execute(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        float F(int i) => i < w.Length && float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;
        switch (w[0])
        {
            case "quit": return false;
            case "wait": Run(F(1)); break;
            case "look": m_Out.Write(Look()); break;
            case "pause": Host.SendApplicationPause(true); Run(FrameTime); break;
            case "resume": Host.SendApplicationPause(false); Run(FrameTime); break;
            case "tilt": Host.Tilt(new Vector3(F(1), F(2), 0)); Run(FrameTime); break;
            case "tap" when w.Length > 1 && w[1].StartsWith("gui:"):
                Host.TapGui(line.Substring(line.IndexOf("gui:") + 4).Trim());
                Run(2 * FrameTime);
                break;
            case "tap":
            case "down":
            case "move":
            case "up":
            case "slide":
                GameObject go = w.Length > 1 ? Find(w[1]) : null;
                if (go == null)
                {
                    m_Out.WriteLine("no active object " + (w.Length > 1 ? w[1] : ""));
                    // A finger lifted over something that went away is lifted all the same.
                    if (w[0] == "up")
                    {
                        Host.Pointer(Input.mousePosition, false);
                        Run(FrameTime);
                    }
                    break;
                }
                Vector2 at = (Vector2)go.transform.position + new Vector2(F(2), F(3));
                if (w[0] == "slide")
                {
                    Slider slider = go.GetComponent<Slider>();
                    RectTransform rt = (RectTransform)slider.transform;
                    at.x = rt.position.x - rt.sizeDelta.x / 2 + rt.sizeDelta.x * (F(2) - slider.minValue) / (slider.maxValue - slider.minValue);
                    at.y = rt.position.y;
                }
                Host.Pointer(at, w[0] != "up");
                Run(FrameTime);
                if (w[0] == "tap" || w[0] == "slide")
                {
                    // Released, and a moment to see what the tap did (opening animations take 0.15 s).
                    Host.Pointer(at, false);
                    Run(6 * FrameTime);
                }
                break;
            default: m_Out.WriteLine("unknown command " + w[0]); break;
        }
        return true;
    }

    // A name without its clone suffix, with [i] when active siblings share it.
    static string NameOf(Transform t)
    {
        string name = t.name.Replace("(Clone)", "");
        if (t.parent == null) return name;
        var same = Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild)
            .Where(s => s.gameObject.activeSelf && s.name == t.name).ToList();
        return same.Count > 1 ? name + "[" + same.IndexOf(t) + "]" : name;
    }

    static string PathOf(Transform t) => (t.parent == null ? "" : PathOf(t.parent) + "/") + NameOf(t);

    /// <summary>The active object whose path ends with the given one, the front-most if several.</summary>
    public static GameObject Find(string path) =>
        Host.Walk(true).LastOrDefault(go => { string p = PathOf(go.transform); return p == path || p.EndsWith("/" + path); });

    // The path from the window, pop or level the object belongs to, else from its root.
    static string ShortPath(Transform t)
    {
        string p = NameOf(t);
        for (Transform a = t; a.parent != null; a = a.parent)
        {
            if (a.GetComponent<WindowBase>() != null || a.GetComponent<GameBase>() != null) return p;
            p = NameOf(a.parent) + "/" + p;
        }
        return p;
    }

    // Not shrunk to nothing by the object or a parent.
    static bool Shown(Transform t) => t == null || t.localScale.x != 0 && t.localScale.y != 0 && Shown(t.parent);

    static string Where(Transform t)
    {
        float z = t.eulerAngles.z;
        return string.Format(CultureInfo.InvariantCulture, " at {0:0.#},{1:0.#}", t.position.x, t.position.y)
            + (Math.Abs(z) > 0.05f && Math.Abs(z - 360) > 0.05f ? string.Format(CultureInfo.InvariantCulture, " turned {0:0.#}", z) : "");
    }

    /// <summary>What a player would see: windows, pops, texts, pictures, touch targets, IMGUI, sound (one-shots since the last look).</summary>
    public string Look()
    {
        StringBuilder sb = new StringBuilder();
        var objects = Host.Walk(true).ToList();
        sb.AppendLine("windows: " + string.Join(", ", objects.Where(g => g.GetComponent<WindowBase>() != null).Select(g => ShortPath(g.transform))));
        sb.AppendLine("level: " + string.Join(", ", objects.Where(g => g.GetComponent<LevelBase>() != null).Select(g => ShortPath(g.transform))));
        sb.AppendLine("pops: " + string.Join(", ", objects.Where(g => g.GetComponent<PopBase>() != null).Select(g => ShortPath(g.transform))));
        foreach (GameObject g in objects)
        {
            Graphic graphic = g.GetComponent<Graphic>();
            if (graphic == null || !graphic.enabled || graphic.color.a <= 0 || !Shown(g.transform)) continue;
            if (graphic is Text text && text.text.Length > 0) sb.AppendLine("text " + ShortPath(g.transform) + ": " + text.text.Replace("\n", " ") + Where(g.transform));
            if (graphic is Image image && image.sprite != null)
                sb.AppendLine("image " + ShortPath(g.transform) + ": " + image.sprite.name + Where(g.transform)
                    + (image.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " filled {0:0.##}", image.fillAmount) : ""));
        }
        // What a finger at an object's centre would reach: the object itself, answering a touch.
        foreach (GameObject g in objects)
        {
            Graphic graphic = g.GetComponent<Graphic>();
            if (graphic == null || !graphic.enabled || !graphic.raycastTarget || !Shown(g.transform)) continue;
            var hits = new System.Collections.Generic.List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = g.transform.position }, hits);
            if (hits.Count > 0 && hits[0].gameObject == g && (ExecuteEvents.GetEventHandler<IPointerClickHandler>(g) != null
                || ExecuteEvents.GetEventHandler<IPointerDownHandler>(g) != null || ExecuteEvents.GetEventHandler<IDragHandler>(g) != null
                || ExecuteEvents.GetEventHandler<IPointerEnterHandler>(g) != null))
                sb.AppendLine("touch " + ShortPath(g.transform) + Where(g.transform));
        }
        if (Host.GuiLabels.Count > 0) sb.AppendLine("gui: " + string.Join(" | ", Host.GuiLabels.Select(l => l.Replace("\n", " "))));
        foreach (GameObject g in objects)
            foreach (AudioSource a in g.GetComponents<AudioSource>())
                if (a.clip != null)
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "sound {0}: {1} {2}, volume {3}{4}", g.name, a.clip.name,
                        a.isPlaying ? "playing" : "stopped", a.volume, a.mute ? ", muted" : ""));
        foreach (var (source, clip, volume) in Host.OneShots)
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "sound {0}: {1} once, volume {2}", source.name, clip?.name, volume));
        Host.OneShots.Clear();
        return sb.ToString();
    }
}
