// Stand-in for the AVPro Video plug-in (RenderHeads.Media.AVProVideo): a video "plays" on a clock of game time for its length (read from the MP4 header, else 10 s); nothing is decoded or drawn.
using System.IO;
using UnityEngine;

namespace RenderHeads.Media
{
    // Placeholder so the namespace exists in C#: src only names it with `using`.
    internal static class NamespacePlaceholder { }
}

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        void Play();
        void Pause();
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder }

        public bool m_AutoStart = true;
        public string m_VideoPath;

        bool open, playing;
        float timeMs, durationMs;

        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoPath = path;
            if (string.IsNullOrEmpty(path)) return false;
            // An absolute path stays as it is under Path.Combine.
            string full = location == FileLocation.RelativeToStreamingAssetsFolder ? Path.Combine(Application.streamingAssetsPath, path) : path;
            if (!File.Exists(full)) return false;
            open = true;
            durationMs = Mp4DurationMs(File.ReadAllBytes(full)) ?? 10000f;
            playing = autoPlay;
            return true;
        }

        public void CloseVideo()
        {
            open = playing = false;
            timeMs = durationMs = 0f;
        }

        public void Play() { if (open) playing = true; }
        public void Pause() { playing = false; }
        public float GetCurrentTimeMs() { return timeMs; }
        public float GetDurationMs() { return durationMs; }

        void Update()
        {
            if (!playing) return;
            timeMs += Time.deltaTime * 1000f;
            if (timeMs < durationMs) return;
            timeMs = durationMs;
            playing = false;
        }

        // The movie header box ("mvhd") holds the time scale and the duration.
        static float? Mp4DurationMs(byte[] b)
        {
            for (int i = 4; i + 32 < b.Length; i++)
            {
                if (b[i] != 'm' || b[i + 1] != 'v' || b[i + 2] != 'h' || b[i + 3] != 'd') continue;
                bool v1 = b[i + 4] == 1;
                int p = i + 8 + (v1 ? 16 : 8);
                if (p + (v1 ? 12 : 8) > b.Length) return null;
                ulong scale = Be(b, p, 4), duration = Be(b, p + 4, v1 ? 8 : 4);
                return scale == 0 ? (float?)null : (float)(duration * 1000.0 / scale);
            }
            return null;
        }

        static ulong Be(byte[] b, int p, int n)
        {
            ulong v = 0;
            for (int k = 0; k < n; k++) v = (v << 8) | b[p + k];
            return v;
        }
    }

    // Shows the player's frames in a UI graphic; here only the link is kept.
    public class DisplayUGUI : UnityEngine.UI.MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;
    }
}
