// Stand-in for the Unity engine's device side: Application (paths, language, Quit), Screen (the console:
// a shown text prints "NAME: text"), Input (touches, keys and acceleration fed by the start), Resources
// (text files under the game's Resources folder, and the prefabs that the start registers) and WWW for
// local files (no network: a remote address answers with an error).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = 18
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>The game's own folder (the engine's Assets): it holds Resources and StreamingAssets.</summary>
        public static string dataPath => sDataPath ?? (sDataPath = FindDataPath());
        static string sDataPath;

        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>Where the save file lives: the folder that GAME_DATA_PATH names, else one under the user's data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The device's language: GAME_LANGUAGE (a SystemLanguage name), else English.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "", true, out SystemLanguage l) ? l : SystemLanguage.English;

        /// <summary>
        /// Always Android, whatever machine the program runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate = 30;
        /// <summary>
        /// Always 1.0; Unity reports the project's version setting.
        /// </summary>
        public static string version => "1.0";

        /// <summary>Set by Quit; the start ends the run after the frame.</summary>
        public static bool QuitRequested;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            QuitRequested = true;
        }

        /// <summary>
        /// Only logs the address; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        static string FindDataPath()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable fields here; Unity's width and height are read-only and follow the
        /// actual display.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;

        // What the player would see: a text shown while its object is active.
        internal static void Show(GameObject owner, string text)
        {
            if (owner != null && owner.activeInHierarchy)
            {
                Debug.Log(owner.name + ": " + text);
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323 }

    public static class Input
    {
        static Touch? sTouch;
        static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
        /// <summary>
        /// Ignored: at most one touch ever exists here, so touchCount is 0 or 1.
        /// </summary>
        public static bool multiTouchEnabled = true;
        public static Vector3 acceleration;

        internal static void Reset()
        {
            sTouch = null;
            sDown.Clear();
            acceleration = Vector3.zero;
        }

        /// <summary>One finger down at a screen point, or moved to it (origin bottom left).</summary>
        public static void PutTouch(Vector2 position)
        {
            if (sTouch == null || sTouch.Value.phase == TouchPhase.Ended)
            {
                sTouch = new Touch { position = position, phase = TouchPhase.Began, tapCount = 1 };
                return;
            }
            Touch t = sTouch.Value;
            t.deltaPosition = position - t.position;
            t.position = position;
            t.phase = t.phase == TouchPhase.Began ? TouchPhase.Began : TouchPhase.Moved;
            sTouch = t;
        }

        /// <summary>Lifts the finger.</summary>
        public static void ReleaseTouch()
        {
            if (sTouch != null)
            {
                Touch t = sTouch.Value;
                t.phase = TouchPhase.Ended;
                t.deltaPosition = Vector2.zero;
                sTouch = t;
            }
        }

        public static void PressKey(KeyCode key) { sDown.Add(key); }

        // After each frame: a touch that began or moved now rests; one that ended is gone; keys are up.
        internal static void EndFrame()
        {
            if (sTouch != null)
            {
                Touch t = sTouch.Value;
                if (t.phase == TouchPhase.Ended)
                {
                    sTouch = null;
                }
                else
                {
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    sTouch = t;
                }
            }
            sDown.Clear();
        }

        public static int touchCount => sTouch == null ? 0 : 1;
        public static Touch[] touches => sTouch == null ? new Touch[0] : new[] { sTouch.Value };
        public static Touch GetTouch(int index)
        {
            if (sTouch == null || index != 0)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return sTouch.Value;
        }

        public static Vector3 mousePosition => sTouch == null ? Vector3.zero : (Vector3)sTouch.Value.position;
        /// <summary>
        /// Only button 0 is ever down here, and only while a touch exists.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && sTouch != null;
        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
    }

    public class TextAsset : Object
    {
        readonly byte[] mBytes;

        public TextAsset(byte[] bytes) { mBytes = bytes; }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }

        public string text => Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF');
        public byte[] bytes => mBytes;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static string Key(string path) => path.Replace('\\', '/').Trim('/');

        /// <summary>Makes an asset loadable under its path (in the engine, an asset under a Resources folder).</summary>
        public static void Register(string path, Object asset) { sRegistered[Key(path)] = asset; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// Files on disk load only as TextAsset. They are matched by their path under Resources,
        /// without the extension and ignoring case. Any other type comes only from Register, else
        /// null, where Unity loads every asset type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (sRegistered.TryGetValue(Key(path), out Object asset) && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            string folder = Path.Combine(Application.dataPath, "Resources");
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories).FirstOrDefault(f =>
                    string.Equals(Key(Path.ChangeExtension(f.Substring(folder.Length), null)), Key(path), StringComparison.OrdinalIgnoreCase))
                : null;
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
    }

    public class WWW : IDisposable
    {
        public readonly string url;
        public readonly string error;
        readonly byte[] mBytes;

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (path.Contains("://"))
            {
                error = "Cannot resolve destination host";
            }
            else if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
            }
            else
            {
                mBytes = File.ReadAllBytes(path);
            }
        }

        /// <summary>
        /// The constructor reads the file at once, so a load is never in progress: isDone is always
        /// true and progress is always 1.
        /// </summary>
        public bool isDone => true;
        public float progress => 1f;
        public byte[] bytes => mBytes ?? new byte[0];
        public string text => mBytes == null ? "" : Encoding.UTF8.GetString(mBytes);
        public void Dispose() { }
    }
}
