// Stand-in for the engine's (Unity's) services: Time, Input and touches, Screen, Resources (files
// under the build output's Resources/ and the host's prefabs), PlayerPrefs (kept in a file), Debug,
// Application, WWW, RectTransformUtility and scene loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;

namespace UnityEngine
{
    /// <summary>Advanced only by the host's frame steps, never by the wall clock.</summary>
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This follows the host's frame steps here, unlike the engine, where it reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Touches come from the host (SetTouch); there is no mouse.</summary>
    public static class Input
    {
        private static Touch? touch;

        public static int touchCount { get { return touch.HasValue ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (!touch.HasValue || index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return touch.Value;
        }

        /// <summary>
        /// These stay zero and false here even while a touch is set, unlike the engine, which by
        /// default also reports a touch as simulated mouse input.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        /// <summary>The host's call: the touch the next frames see, until ClearTouch.</summary>
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            touch = new Touch { phase = phase, position = position };
        }

        public static void ClearTouch()
        {
            touch = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub gives a fixed size, unlike the engine, which reports the real screen or window
        /// size in pixels.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>Where the files are: Resources/ beside the running program.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        internal static void Clear()
        {
            registered.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        private static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Object asset))
            {
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            if (loaded.TryGetValue((path, type), out asset))
            {
                return asset;
            }
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".png") && (type == typeof(Object) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                byte[] png = File.ReadAllBytes(file + ".png");
                string name = Path.GetFileName(path);
                // The width and height are big-endian in the IHDR chunk, at bytes 16 and 20.
                var texture = new Texture2D { name = name, width = BigEndian(png, 16), height = BigEndian(png, 20) };
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero) : texture;
                asset.name = name;
            }
            else if (File.Exists(file + ".wav") && (type == typeof(Object) || type == typeof(AudioClip)))
            {
                asset = new AudioClip { name = Path.GetFileName(path) };
            }
            if (asset != null)
            {
                loaded[(path, type)] = asset;
            }
            return asset;
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return (bytes[at] << 24) | (bytes[at + 1] << 16) | (bytes[at + 2] << 8) | bytes[at + 3];
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This stub frees nothing and gives an operation that is already done, while the
            // engine unloads unused assets over the following frames.
            return new AsyncOperation { isDone = true };
        }
    }

    /// <summary>Kept in memory; Save writes them to File, and they are read back when the program starts again.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "puzzle-game", "PlayerPrefs.txt");

        /// <summary>The file behind Save; setting it reads what that file holds.</summary>
        public static string File
        {
            get { return file; }
            set
            {
                file = value;
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(file))
                    {
                        foreach (string line in System.IO.File.ReadAllLines(file).Where(l => l.Contains('\t')))
                        {
                            values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            System.IO.File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to print.</summary>
        public static readonly List<string> Lines = new List<string>();

        public static void Log(object message)
        {
            Lines.Add(message == null ? "Null" : message.ToString());
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static void OpenURL(string url)
        {
            // This stub only logs the address, unlike the engine, which opens it in the browser.
            Debug.Log("OpenURL " + url);
        }
    }

    public class WWW
    {
        /// <summary>UTF-8 percent-encoding with '+' for a space.</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is dereferenced here, so null fails, while the engine takes a null camera for an
            // overlay canvas; this stub also always returns true, whereas the engine returns false
            // when the point misses the rectangle's plane.
            Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = rect.InverseTransformPoint(new Vector3(world.x, world.y, rect.position.z));
            return true;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return Engine.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        /// <summary>Once allowSceneActivation is true, the next frame replaces the scene.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.pendingLoad = new AsyncOperation { sceneName = sceneName };
            return Engine.pendingLoad;
        }
    }
}
