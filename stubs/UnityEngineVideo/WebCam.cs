// Stand-in for Unity's camera device (WebCamTexture, WebCamDevice) and the UnityEngine.Video namespace: a device without a camera unless a test adds one; a playing camera texture shows blank frames.
namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; set; }
        public bool isFrontFacing { get; set; }
    }

    public class WebCamTexture : Texture
    {
        // The device's cameras (none); a test may change the list.
        public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];

        readonly int w, h;

        public string deviceName { get; private set; }
        public bool isPlaying { get; private set; }
        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            w = requestedWidth;
            h = requestedHeight;
        }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.Video
{
    // Placeholder so the namespace exists in C#: src only names it with `using`.
    internal static class NamespacePlaceholder { }
}
