using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace GamePlayer
{
    /// <summary>
    /// The start: `dotnet run --project Player [-- seconds]`. Starts the server stand-in (unless GAME_SERVER_URL names one),
    /// opens the logo scene and runs frames until Application.Quit or the given game time, printing the engine's log.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.PositiveInfinity;
            EngineHost.EchoLog = true;
            EngineHost.Reset(null);
            GameServer.Server server = null;
            if (string.IsNullOrEmpty(WebHosts.ServerUrl))
            {
                server = GameServer.Server.Start();
                WebHosts.ServerUrl = server.BaseUrl;
            }
            Debug.Log("Server stand-in at " + WebHosts.ServerUrl + "; data in " + Application.persistentDataPath);
            Scenes.Declare();
            SceneManager.Open(Scenes.Logo);
            while (!Application.hasQuit && Time.unscaledTime < seconds)
            {
                EngineHost.Step(1);
                if (Time.frameCount % 30 == 0) Report();
            }
            Report();
            if (!Application.hasQuit) EngineHost.Quit();
            server?.Dispose();
            return 0;
        }

        /// <summary>What is open: the active scene and the windows under the UI cameras.</summary>
        static string last;
        static void Report()
        {
            string windows = string.Join(", ", new[] { "Camera0", "Camera1" }.Select(GameObject.Find).Where(c => c != null)
                .SelectMany(c => Enumerable.Range(0, c.transform.childCount).Select(i => c.name + "/" + c.transform.GetChild(i).name)));
            string now = "Scene " + SceneManager.GetActiveScene().name + "; windows: " + (windows.Length > 0 ? windows : "none")
                + "; logo " + (LogoFade.instance ? "shown" : "gone");
            if (now != last) Debug.Log(now);
            last = now;
        }
    }
}
