// Stand-in for Unity's Resources, ScriptableObject, TextAsset and AssetBundle: assets are plain files in
// the Resources folder next to the binaries (prefabs as <path>.prefab.json, see PrefabLoader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Call(so, "Awake");
            EngineHost.Call(so, "OnEnable");
            return so;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        /// <summary>The Resources folder: GAME_RESOURCES, else Resources next to the binaries.</summary>
        public static string Root { get; set; } = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] order = { ".prefab.json", ".asset.json", ".anim.json", ".png", ".jpg", ".wav", ".txt", ".json", ".bytes", ".csv", ".xml" };

        internal static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            string file = order.Select(ext => Path.Combine(Root, path + ext)).FirstOrDefault(File.Exists);
            if (file == null) return null;
            Object asset = LoadFile(file, type);
            if (asset != null) { asset.name = Path.GetFileName(path); cache[key] = asset; }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) { Object one = Load(path, type); return one == null ? new Object[0] : new[] { one }; }
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetFileName(f)).Select(f => order.FirstOrDefault(f.EndsWith) is string ext ? f.Substring(0, f.Length - ext.Length) : null)
                .Where(n => n != null).Distinct().Select(n => Load(path.TrimEnd('/') + "/" + n, type)).Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded synchronously here and the request is already done when
            // returned, unlike Unity, which loads in the background and completes on a later
            // frame.
            var r = new ResourceRequest { asset = Load(path, type) };
            r.SetDone(true, 1);
            return r;
        }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already done, whereas Unity
        /// unloads unreferenced assets and completes the operation later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.SetDone(true, 1); return op; }
        /// <summary>
        /// This body is empty, so the asset stays loaded and cached, whereas Unity frees the
        /// asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileName(file);
            if (name.EndsWith(".prefab.json"))
                return type.IsAssignableFrom(typeof(GameObject)) ? PrefabLoader.Load(File.ReadAllText(file))
                     : typeof(Component).IsAssignableFrom(type) ? PrefabLoader.Load(File.ReadAllText(file)).GetComponent(type) : null;
            if (name.EndsWith(".asset.json"))
            {
                if (!typeof(ScriptableObject).IsAssignableFrom(type)) return null;
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                PrefabLoader.Populate(so, File.ReadAllText(file));
                EngineHost.Call(so, "Awake");
                EngineHost.Call(so, "OnEnable");
                return so;
            }
            if (name.EndsWith(".anim.json"))
            {
                if (!type.IsAssignableFrom(typeof(AnimationClip))) return null;
                var clip = new AnimationClip();
                PrefabLoader.Populate(clip, File.ReadAllText(file));
                return clip;
            }
            byte[] bytes = File.ReadAllBytes(file);
            if (name.EndsWith(".png") || name.EndsWith(".jpg"))
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return type.IsAssignableFrom(typeof(Texture2D)) ? tex : null;
            }
            if (name.EndsWith(".wav")) return type.IsAssignableFrom(typeof(AudioClip)) ? AudioClip.FromWav(name, bytes) : null;
            return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes) : null;
        }
    }

    /// <summary>
    /// Plain: a stand-in bundle is text, the line "UnityFS" then a line "scene <name>" for each scene it holds; opening
    /// it adds those scenes to the scene list. Anything else is refused (null), as Unity refuses a file that is not a bundle.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        string[] scenes = new string[0];
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return Open(File.ReadAllBytes(path), path);
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return Open(binary ?? new byte[0], "Memory"); }

        static AssetBundle Open(byte[] bytes, string name)
        {
            string[] lines = Encoding.UTF8.GetString(bytes).Replace("\r", "").Split('\n');
            if (lines[0] != "UnityFS") { Debug.LogError("Unable to read header from archive file: " + name); return null; }
            string[] scenes = lines.Where(l => l.StartsWith("scene ")).Select(l => l.Substring(6)).ToArray();
            foreach (string scene in scenes) SceneManager.Declare(scene);
            return new AssetBundle { name = Path.GetFileName(name), scenes = scenes };
        }
        /// <summary>
        /// The bundle is opened synchronously and the request is done at once, unlike Unity, which
        /// opens it in the background.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; r.SetDone(true, 1); return r; }
        public string[] GetAllScenePaths() { return scenes; }
        public bool isStreamedSceneAssetBundle { get { return scenes.Length > 0; } }
        /// <summary>
        /// Each LoadAsset overload here gives null for any name, whereas Unity returns the named
        /// asset when the bundle holds it.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object { return null; }
        public Object LoadAsset(string name) { return null; }
        /// <summary>
        /// This always gives an empty array, whereas Unity returns every asset the bundle holds.
        /// </summary>
        public Object[] LoadAllAssets() { return new Object[0]; }
        public Object LoadAsset(string name, Type type) { return null; }
        /// <summary>
        /// This body is empty, so nothing is released and the argument is ignored, whereas Unity
        /// frees the bundle's data and, if the argument is true, the objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
}
