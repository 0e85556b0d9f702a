// Stand-in for UnityEngine's runtime services and built-in components that the scripts call:
// Time, Application, Screen, Cursor, Input, Debug, Resources, the asset types, Camera, Canvas,
// Animator, ParticleSystem, AudioSource, Renderer/SpriteRenderer, Collider2D, Gizmos, Touch.
// There is no renderer, audio device or physics here: components keep the values set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        /// <summary>
        /// Each frame advances these by the fixed EngineLoop.FrameTime, scaled by timeScale for
        /// deltaTime, time and timeSinceLevelLoad, so realtimeSinceStartup counts game frames
        /// rather than wall-clock time as in Unity.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; private set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Advance()
        {
            unscaledDeltaTime = EngineLoop.FrameTime;
            deltaTime = EngineLoop.FrameTime * scale;
            realtimeSinceStartup += unscaledDeltaTime;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void LevelLoaded() => timeSinceLevelLoad = 0f;

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = timeSinceLevelLoad = 0f;
        }
    }

    public static class Application
    {
        /// <summary>The environment variable that points the save folder elsewhere.</summary>
        public const string PersistentDataPathVariable = "PERSISTENT_DATA_PATH";

        public static bool isPlaying => true;
        /// <summary>
        /// Always true here, whereas Unity reports whether the window has focus.
        /// </summary>
        public static bool isFocused => true;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Assembly-CSharp");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>There is no browser here: the address is logged.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>Sends OnApplicationQuit to every script and ends the host's frame loop.</summary>
        public static void Quit()
        {
            if (EngineLoop.quitRequested) return;
            EngineLoop.quitRequested = true;
            EngineLoop.SendToAll("OnApplicationQuit");
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() => width + " x " + height;
    }

    /// <summary>A 1280x720 window.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution => new Resolution { width = width, height = height };

        /// <summary>
        /// A fixed list of three sizes, whereas Unity lists the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static Texture2D texture;

        /// <summary>
        /// Only the texture is kept; the hotspot and cursor mode are ignored, and nothing is drawn.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Cursor.texture = texture;
    }

    public enum KeyCode { None, Return, Space, G, H }

    /// <summary>The console's keyboard: Return is pressed once for each line typed. The pointer is where the host points (EngineLoop.PointAt).</summary>
    public static class Input
    {
        public static Vector3 mousePosition => EngineLoop.pointer;

        public static bool GetKeyDown(KeyCode key) => key == KeyCode.Return && EngineLoop.returnPressedThisFrame;

        /// <summary>
        /// Always false: no mouse button is ever released here, unlike Unity, which reports the
        /// real button.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => false;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false, whereas Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Loads from the Resources folder beside the build output: text files as TextAsset, PNG files
    /// as Sprite, and ".prefab" files (JSON, see PrefabLoader) as GameObject. A missing asset is null.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out Object cached) && cached != null) return cached;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            string[] candidates = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == file || Path.GetFileName(f) == file).ToArray();
            // Only GameObject, Sprite, Texture2D and TextAsset are loaded; any other type, such as
            // AudioClip, gives null, where Unity would load it.
            Object asset = null;
            if (type == typeof(GameObject))
            {
                string prefab = candidates.FirstOrDefault(f => f.EndsWith(".prefab"));
                if (prefab != null) asset = PrefabLoader.Load(prefab);
            }
            else if (type == typeof(Sprite) || type == typeof(Texture2D))
            {
                string png = candidates.FirstOrDefault(f => f.EndsWith(".png"));
                if (png != null)
                {
                    (int w, int h) = PngSize(png);
                    asset = type == typeof(Sprite) ? new Sprite(w, h) : (Object)new Texture2D(w, h);
                }
            }
            else if (type == typeof(TextAsset))
            {
                string text = candidates.FirstOrDefault(f => !f.EndsWith(".png") && !f.EndsWith(".prefab"));
                if (text != null) asset = new TextAsset(File.ReadAllText(text));
            }
            if (asset != null)
            {
                asset.name = file;
                loaded[(path, type)] = asset;
            }
            return asset;
        }

        private static (int, int) PngSize(string file)
        {
            byte[] header = new byte[24];
            using (FileStream s = File.OpenRead(file)) s.ReadExactly(header, 0, 24);
            int Read(int at) => (header[at] << 24) | (header[at + 1] << 16) | (header[at + 2] << 8) | header[at + 3];
            return (Read(16), Read(20));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; }
        public int height { get; }
    }

    /// <summary>A blank sprite of a given size in pixels.</summary>
    public class Sprite : Object
    {
        public Sprite(int width, int height) { rect = new Rect(0, 0, width, height); }
        public Rect rect { get; }
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string property, float value) => floats[property] = value;
    }

    /// <summary>An orthographic camera over a Screen.width x Screen.height view.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; }

        /// <summary>The first active, enabled camera.</summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        private float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) * UnitsPerPixel + c.x, (p.y - Screen.height / 2f) * UnitsPerPixel + c.y, p.z + c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
    }

    public class Canvas : Behaviour { }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }

    public class Collider2D : Behaviour { }

    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 velocity { get; set; }
        }

        public float emissionRate { get; set; }

        /// <summary>How many particles have been emitted by Emit.</summary>
        internal int emitted;

        /// <summary>
        /// Only counts particles: the emit parameters are ignored and no particle exists or moves.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) => emitted += count;
    }

    /// <summary>
    /// Plays a clip; there is no sound device. Clips are blank (no length): one that does not loop
    /// has played by the next frame, a looping one plays until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private bool paused;
        private int playFrame;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing && !paused && clip != null && (loop || playFrame == EngineLoop.frameCount);

        public void Play() { playing = true; paused = false; playFrame = EngineLoop.frameCount; }
        public void Pause() => paused = true;
        public void UnPause() => paused = false;
        public void Stop() { playing = false; paused = false; }
    }

    public class Renderer : Component
    {
        private Material shared;
        private Material instance;

        /// <summary>As in Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            // The copy keeps only the name, not the floats set on the shared material, whereas
            // Unity copies all of its properties.
            get => instance ??= shared == null ? null : new Material { name = shared.name };
            set => instance = value;
        }

        public Material sharedMaterial
        {
            get => instance ?? shared;
            set { shared = value; instance = null; }
        }

        public int sortingOrder { get; set; }
        /// <summary>
        /// Here visible means active in the hierarchy, whereas Unity asks whether any camera sees
        /// the renderer.
        /// </summary>
        public bool isVisible => gameObject.activeInHierarchy;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Editor-only drawing; nothing is shown here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class AsyncOperation
    {
        internal readonly string sceneName;
        private bool allowActivation = true;

        internal AsyncOperation(string sceneName) { this.sceneName = sceneName; }

        /// <summary>While false, the load holds at 0.9 without switching scenes.</summary>
        public bool allowSceneActivation
        {
            get => allowActivation;
            set => allowActivation = value;
        }

        public float progress { get; internal set; }
        internal bool isDone { get; set; }
    }
}
