/*
 * Stand-in for Unity's assets and the engine parts around them. An asset bundle is a folder:
 * LoadAsset reads name.json as a TextAsset, name.png as a Sprite sized from the PNG header,
 * name.wav as an AudioClip and name.prefab as a GameObject template (see Prefab.cs); a missing
 * asset gives null. AudioSource keeps its state without playing sound and notes its one-shots in
 * Host.OneShots, Camera maps screen to world one to one, and ScreenCapture writes a blank PNG.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();
        readonly Dictionary<(string, Type), Object> m_Assets = new Dictionary<(string, Type), Object>();
        string m_Folder;

        /// <summary>Loads the bundle folder on the next frame.</summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            Host.Later(() =>
            {
                if (Directory.Exists(path))
                {
                    AssetBundle bundle = new AssetBundle { m_Folder = path, name = Path.GetFileName(path) };
                    s_Loaded[bundle.name] = bundle;
                    request.assetBundle = bundle;
                }
                else Debug.LogError("Unable to open archive file: " + path);
                request.isDone = true;
            });
            return request;
        }

        internal static AssetBundle Get(string name) => s_Loaded.TryGetValue(name, out AssetBundle b) ? b : null;

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            if (m_Assets.TryGetValue((name, type), out Object found)) return found;
            string file = Path.Combine(m_Folder, name);
            Object asset = null;
            if (type == typeof(GameObject) && File.Exists(file + ".prefab")) asset = Prefab.Load(file + ".prefab");
            else if (type == typeof(TextAsset) && File.Exists(file + ".json")) asset = new TextAsset(File.ReadAllText(file + ".json"));
            else if (type == typeof(Sprite) && File.Exists(file + ".png")) asset = Sprite.FromPng(File.ReadAllBytes(file + ".png"));
            else if (type == typeof(AudioClip) && File.Exists(file + ".wav")) asset = AudioClip.FromWav(File.ReadAllBytes(file + ".wav"));
            if (asset != null) asset.name = name;
            return m_Assets[(name, type)] = asset;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public sealed class Sprite : Object
    {
        public Rect textureRect { get; private set; }
        public Rect rect => textureRect;

        internal static Sprite FromPng(byte[] png)
        {
            int Read(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            return new Sprite { textureRect = new Rect(0, 0, Read(16), Read(20)) };
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            return new AudioClip { length = byteRate > 0 ? (wav.Length - 44) / (float)byteRate : 0 };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float v) ? v : 0;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        float m_StartedAt = -1;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// Pitch is ignored, so a clip at pitch 2 still counts as playing for its full length; in
        /// Unity that clip would end in half the time.
        /// </summary>
        public bool isPlaying => m_StartedAt >= 0 && clip != null
            && (loop || Time.realtimeSinceStartup - m_StartedAt < clip.length);
        public void Play() => m_StartedAt = Time.realtimeSinceStartup;
        public void Stop() => m_StartedAt = -1;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Host.OneShots.Add((this, clip, volume * volumeScale));
    }

    public sealed class Camera : Behaviour
    {
        static Camera s_Main;
        /// <summary>
        /// This stub makes a camera on first use; Unity's Camera.main gives null when no enabled
        /// camera is tagged MainCamera.
        /// </summary>
        public static Camera main => s_Main ?? (s_Main = new GameObject("Main Camera", false).Attach(new Camera()));
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera and the rectangle's rotation and scale are ignored, and the result is always
        /// true; Unity projects the point through the camera onto the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 transparent PNG.
        static readonly byte[] s_Blank = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), s_Blank);
    }
}
