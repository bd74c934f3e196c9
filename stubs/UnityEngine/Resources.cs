// Stand-in for Unity (UnityEngine): Resources, assets (TextAsset, Sprite, textures, clips as blank placeholders), Application, Debug, Screen, scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml" };

        internal static void Clear() { placeholders.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        /// <summary>
        /// Prefab-type requests for an unregistered path log a warning and return null, where Unity
        /// returns null silently; any other asset type returns a blank placeholder even when
        /// nothing exists at the path, where Unity would return null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == typeof(TextAsset)) return LoadText(path);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var go = UnityHost.Prefab(path);
                if (go != null) return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
                if (type == typeof(Object) && LoadText(path) is TextAsset t) return t;
                Debug.LogWarning("Resources.Load: no prefab registered for '" + path + "'");
                return null;
            }
            // art, sounds and other assets: a blank placeholder named after the path
            var key = type.FullName + ":" + path;
            if (!placeholders.TryGetValue(key, out var o) || !o)
            {
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path.Substring(path.LastIndexOf('/') + 1);
                placeholders[key] = o;
            }
            return o;
        }

        static TextAsset LoadText(string path)
        {
            foreach (var ext in textExtensions)
            {
                var file = Path.Combine(UnityHost.resourcesPath, path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The load runs at once inside this call, unlike Unity, which spreads an asynchronous
            // load over later frames.
            return new ResourceRequest { loaded = Load(path, typeof(T)) };
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; internal set; } = 100;
        public int height { get; internal set; } = 100;
    }

    public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        // a blank image: the PNG signature only (no real pixels in the stand-in)
        public byte[] EncodeToPNG() { return new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture() { width = Screen.width; height = Screen.height; }
    }

    public class Sprite : Object
    {
        Texture2D tex;
        public Texture2D texture { get { return tex ?? (tex = new Texture2D { name = name }); } }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        Texture tex;
        public Texture mainTexture { get { return tex ?? (tex = new Texture2D()); } set { tex = value; } }
    }

    public static class Application
    {
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(UnityHost.dataPath, "cache"); Directory.CreateDirectory(p); return p; }
        }
        /// <summary>
        /// A fixed version string, where Unity reports the one set for the build.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static void OpenURL(string url) { }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        /// <summary>
        /// Plain log messages are discarded, while warnings, errors and exceptions go to standard
        /// error; Unity records every level.
        /// </summary>
        public static void Log(object message) { }
        internal static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        internal static void LogException(Exception e) { Write("Exception: " + e); }
        static void Write(string s) { Console.Error.WriteLine(s); }
    }

    // the stand-in's screen: a phone in portrait, 720 x 1280 pixels
    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { UnityHost.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return UnityHost.LoadSceneAsync(sceneName, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return UnityHost.LoadSceneAsync(sceneName, mode == LoadSceneMode.Additive); }
        public static bool UnloadScene(string sceneName) { return UnityHost.UnloadScene(sceneName); }
    }
}
