// Stand-in for the Unity engine's runtime services and components (the engine can't be had here):
// time, logging, application, saved prefs, resources, scenes, cameras, audio, renderers, meshes and
// the screen. Nothing is drawn or heard: components keep the state the game's scripts set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        // Log lines go to the log handlers only; errors are printed too, as a player's log would hold them.
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception)
            {
                Console.Error.WriteLine(type + ": " + text);
            }
            // The stack trace handed to the handlers is always empty in this stub, while Unity
            // passes the call stack with it.
            Application.logMessageReceived?.Invoke(text, "", type);
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        Japanese,
        Korean,
        ChineseSimplified,
        ChineseTraditional,
        Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static LogCallback logMessageReceived;

        // The host sets this folder; the saved prefs and screenshots live there.
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StairRunner");

        // From the machine's culture, as a device reports its language.
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ko":
                        return SystemLanguage.Korean;
                    case "ja":
                        return SystemLanguage.Japanese;
                    case "en":
                        return SystemLanguage.English;
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    // Any other language gives Unknown in this stub, where Unity reports it by its
                    // own value of a much longer enum.
                    default:
                        return SystemLanguage.Unknown;
                }
            }
        }

        public static int loadedLevel => Engine.SceneIndex;

        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(Engine.SceneAt(index));

        // No screen is rendered, so the capture is a blank 1x1 placeholder image.
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
        }
    }

    // Kept in a file under Application.persistentDataPath, so the next start sees them.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(loadedFrom)).RootElement.EnumerateObject())
                        {
                            values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // Every set rewrites the whole file at once, where Unity keeps changes in memory until
            // PlayerPrefs.Save or the app quits.
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // The prefabs the host registered, else a text file under the Resources folder beside the game.
        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, where Unity reports the size of the real screen or
        /// window.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        /// <summary>
        /// Draws nothing here, unlike Unity, which draws the texture into the rect during OnGUI.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Input
    {
        /// <summary>
        /// The pointer is always at zero and no button is ever pressed here, unlike Unity, which
        /// reads the real mouse or touch.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetMouseButtonDown(int button) => false;
    }

    public static class Physics
    {
        // No physics is simulated: nothing is hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        static IEnumerable<Camera> Enabled => Engine.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).Where(c => c != null && c.enabled);

        public static Camera main => Enabled.FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        public static int allCamerasCount => Enabled.Count();

        public static int GetAllCameras(Camera[] cameras)
        {
            Camera[] all = Enabled.Take(cameras.Length).ToArray();
            all.CopyTo(cameras, 0);
            return all.Length;
        }

        /// <summary>
        /// The given screen point is ignored: the ray starts at the camera and runs along its
        /// forward axis, where Unity aims it through that point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * new Vector3(0f, 0f, 1f));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true until Stop, while Unity clears it when a clip that does not loop
        /// has finished.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot) => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool loop = true;
        public bool isPlaying;

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material shared;

        public Material material
        {
            get { return shared ?? (shared = new Material()); }
            set { shared = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Mesh : Object
    {
        Vector3[] points = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set { points = (Vector3[])value.Clone(); }
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Collider : Component
    {
        public Bounds bounds;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
    }

    // No network is reached: the request ends at once with an error, so no picture arrives.
    public class WWW
    {
        public readonly string url;
        public bool isDone = true;
        public string error = "no network";
        public Texture2D texture;

        public WWW(string url)
        {
            this.url = url;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The current scene ends, and the named one is built, at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
