// Stand-in for Unity's SceneManager: a scene list the host declares, with a builder for each scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return name != null; } }
        public bool IsValid() { return name != null; }
        public string path { get { return name; } }
    }

    public static class SceneManager
    {
        static readonly List<string> buildScenes = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Every scene load that took effect, in order (what a test reads).</summary>
        public static readonly List<string> Loaded = new List<string>();

        internal static void Reset()
        {
            buildScenes.Clear(); builders.Clear(); Loaded.Clear(); sceneLoaded = null;
            active = new Scene { name = "", buildIndex = -1 };
        }

        /// <summary>The host's build settings: a scene name and what makes its root objects (null: an empty scene).</summary>
        public static void Declare(string name, Action buildRoots = null)
        {
            if (!buildScenes.Contains(name)) buildScenes.Add(name);
            if (buildRoots != null || !builders.ContainsKey(name)) builders[name] = buildRoots;
        }

        /// <summary>What makes the roots of a scene that only an AssetBundle declares: the name joins the list when a bundle names it.</summary>
        public static void DeclareBundled(string name, Action buildRoots) { builders[name] = buildRoots; }

        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name) { int i = buildScenes.IndexOf(name); return i < 0 ? default(Scene) : new Scene { name = name, buildIndex = i }; }

        static string Resolve(string name)
        {
            if (buildScenes.Contains(name)) return name;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return null;
        }
        static string Resolve(int index)
        {
            if (index >= 0 && index < buildScenes.Count) return buildScenes[index];
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex) { string n = Resolve(sceneBuildIndex); if (n != null) EngineHost.endOfFrame += () => Activate(n); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            string n = Resolve(sceneName);
            if (n != null) EngineHost.endOfFrame += () => Activate(n);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { string n = Resolve(sceneBuildIndex); return n == null ? null : Async(n); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { string n = Resolve(sceneName); return n == null ? null : Async(n); }

        static AsyncOperation Async(string name)
        {
            var op = new AsyncOperation();
            Action check = null;
            check = () =>
            {
                if (!op.allowSceneActivation) { op.SetDone(false, 0.9f); EngineHost.endOfFrame += check; return; }
                Activate(name);
                op.SetDone(true, 1f);
            };
            EngineHost.endOfFrame += check;
            return op;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, then makes the scene's roots, wakes them and tells every live behaviour.</summary>
        static void Activate(string name)
        {
            foreach (GameObject root in GameObject.roots.ToArray())
                if (!root.keptOnLoad) EngineHost.DestroyNow(root);
            active = new Scene { name = name, buildIndex = buildScenes.IndexOf(name) };
            Loaded.Add(name);
            Time.LevelLoaded();
            Debug.Log("Scene loaded: " + name);
            var before = new HashSet<GameObject>(GameObject.roots);
            EngineHost.loadingScene = true;
            try { builders[name]?.Invoke(); }
            finally { EngineHost.loadingScene = false; }
            foreach (GameObject root in GameObject.roots.Where(r => !before.Contains(r)).ToArray()) root.WakeTree();
            EngineHost.LevelLoaded(active.buildIndex);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        /// <summary>Makes a scene the active one at once (the host's first scene).</summary>
        public static void Open(string name) { Activate(name); }
    }
}
