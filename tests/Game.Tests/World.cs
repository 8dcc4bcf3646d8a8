using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using GamePlayer;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A clean engine, its own data folder and server stand-in, and the game's static state as at process start.
    /// </summary>
    public class World : IDisposable
    {
        static readonly Dictionary<FieldInfo, object> initial = Snapshot();
        public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        public GameServer.Server Server { get; private set; }

        public World()
        {
            foreach (var pair in initial) pair.Key.SetValue(null, Fresh(pair.Value));
            EngineHost.Reset(DataPath);
            Server = GameServer.Server.Start();
            WebHosts.ServerUrl = Server.BaseUrl;
            Scenes.Declare();
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }

        /// <summary>Starts the program from its first scene and runs until the main window is open and the logo gone.</summary>
        public void StartGame()
        {
            SceneManager.Open(Scenes.Logo);
            Assert.True(EngineHost.RunUntil(() => Window("UIMainScene") != null && !LogoFade.instance, 600), Log());
        }

        /// <summary>Ends this run as the phone would, then starts an engine on the same data folder.</summary>
        public void Restart()
        {
            EngineHost.Quit();
            foreach (var pair in initial) pair.Key.SetValue(null, Fresh(pair.Value));
            EngineHost.Reset(DataPath);
            Scenes.Declare();
        }

        /// <summary>A signed-in user: an account on the server and its token saved on the phone.</summary>
        protected GameServer.Account SignIn()
        {
            GameServer.Account a = Server.AddAccount("13800000000", "123456");
            PlayerPrefs.SetString("Token", Server.TokenFor(a.Mobile));
            return a;
        }

        /// <summary>Opens a window as the game's own callers do and waits until it stands alone.</summary>
        protected static GameObject Open(string path)
        {
            CSingleton<UIManager>.Instance.OpenWindow(path);
            string name = path.Split('/').Last();
            Assert.True(Until(() => Window(name) != null && Window("UIInterim") == null), Log());
            Step();
            return Window(name);
        }

        /// <summary>Clicks a button and waits until the old window is gone and the next one stands alone.</summary>
        protected static GameObject Go(GameObject window, string button, string next)
        {
            Click(window, button);
            Assert.True(Until(() => window == null && Window(next) != null && Window("UIInterim") == null), next + "\n" + Log());
            Step();
            return Window(next);
        }

        public static void Step(int frames = 1) { EngineHost.Step(frames); }
        public static bool Until(Func<bool> condition, int frames = 600) { return EngineHost.RunUntil(condition, frames); }
        public static string Log() { return string.Join("\n", EngineHost.Log); }

        /// <summary>A key pressed for a frame, then released.</summary>
        public static void Key(KeyCode key)
        {
            Input.Press(key);
            Step();
            Input.Release(key);
            Step();
        }

        /// <summary>A window opened by UIManager: "<name>(Clone)" under Camera0 or Camera1.</summary>
        public static GameObject Window(string name)
        {
            return GameObject.Find("Camera0/" + name + "(Clone)") ?? GameObject.Find("Camera1/" + name + "(Clone)");
        }

        public static void Click(GameObject window, string path)
        {
            Transform t = path.Length == 0 ? window.transform : window.transform.Find(path);
            Assert.True(t != null, "no " + path + " in " + window.name);
            t.GetComponent<Button>().onClick.Invoke();
        }

        static Dictionary<FieldInfo, object> Snapshot()
        {
            var fields = new Dictionary<FieldInfo, object>();
            Type[] all = typeof(GameManager).Assembly.GetTypes();
            var closed = new List<Type>();
            foreach (Type g in all.Where(t => t.IsGenericTypeDefinition && t.GetGenericArguments().Length == 1))
                foreach (Type arg in all.Where(t => t.IsClass && !t.IsGenericTypeDefinition))
                    try { closed.Add(g.MakeGenericType(arg)); } catch (ArgumentException) { }
            foreach (Type t in all.Where(t => !t.IsGenericTypeDefinition).Concat(closed))
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsLiteral && !f.IsInitOnly) fields[f] = f.GetValue(null);
            }
            return fields;
        }

        static object Fresh(object value)
        {
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(item);
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in dict) copy[e.Key] = e.Value;
                return copy;
            }
            return value;
        }
    }
}
