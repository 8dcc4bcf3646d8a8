// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET, or POST of a WWWForm, routed by WebHosts, or a file:// read; runs on the thread pool.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebHosts.Request request = new WebHosts.Request();
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            request.Start(url, null);
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request.Start(url, form == null ? null : form.ToContent());
        }

        public string url { get; private set; }
        public ThreadPriority threadPriority { get; set; }
        public bool isDone { get { return request.done; } }
        public override bool keepWaiting { get { return !request.done; } }
        public float progress { get { return request.done ? 1f : request.length > 0 ? (float)request.received / request.length : 0f; } }
        public int bytesDownloaded { get { return request.received; } }
        public byte[] bytes { get { return request.done ? request.bytes : new byte[0]; } }
        public string error { get { return request.done ? request.error : null; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        // A new texture on each call, as in Unity.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        // Loaded once from the downloaded bytes; null when the download failed.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && request.done && request.error == null)
                {
                    bundle = AssetBundle.LoadFromMemory(request.bytes);
                }
                return bundle;
            }
        }

        public void Dispose()
        {
            request.Abort();
        }
    }
}
