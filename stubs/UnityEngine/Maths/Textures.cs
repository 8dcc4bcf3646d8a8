// Stand-in for Unity's Texture, Texture2D (real pixels, PNG/JPG through StbImageSharp), RenderTexture and Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, PVRTC_RGB4 = 31, PVRTC_RGBA4 = 33 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    // Pixels are kept bottom row first, as in Unity, in 8 bits per channel.
    public class Texture2D : Texture
    {
        int w, h;
        Color32[] data;
        TextureFormat fmt;
        bool readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept, whereas Unity allocates a
        /// mipmap chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            Alloc(width, height, format);
            for (int i = 0; i < data.Length; i++) data[i] = Store(new Color32(205, 205, 205, 205));
        }

        void Alloc(int width, int height, TextureFormat format)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D: width and height must be positive");
            w = width; h = height; fmt = format;
            data = new Color32[w * h];
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }
        public TextureFormat format { get { return fmt; } }

        static Texture2D black;
        public static Texture2D blackTexture
        {
            get
            {
                if (black == null) { black = new Texture2D(4, 4); black.SetPixels(new Color[16]); black.name = "UnityBlack"; }
                return black;
            }
        }

        // What the texture's format can hold: no alpha for RGB formats, alpha only for Alpha8.
        Color32 Store(Color32 c)
        {
            switch (fmt)
            {
                case TextureFormat.RGB24: case TextureFormat.RGB565: case TextureFormat.PVRTC_RGB4: c.a = 255; break;
                case TextureFormat.Alpha8: c.r = c.g = c.b = 255; break;
            }
            return c;
        }

        void CheckReadable()
        {
            if (!readable) throw new InvalidOperationException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
        }

        int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp) return v < 0 ? 0 : v >= size ? size - 1 : v;
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        public Color GetPixel(int x, int y)
        {
            CheckReadable();
            return data[Wrap(y, h) * w + Wrap(x, w)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            data[y * w + x] = Store(color);
        }

        // u, v in 0..1; texel centres at (i + 0.5) / size, filtered with the wrap mode.
        public Color GetPixelBilinear(float u, float v)
        {
            CheckReadable();
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = GetPixel(x0, y0), b = GetPixel(x0 + 1, y0), c = GetPixel(x0, y0 + 1), d = GetPixel(x0 + 1, y0 + 1);
            Color bottom = a + (b - a) * tx, top = c + (d - c) * tx;
            return bottom + (top - bottom) * ty;
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            Color[] r = new Color[data.Length];
            for (int i = 0; i < r.Length; i++) r[i] = data[i];
            return r;
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckReadable();
            if (colors == null) throw new ArgumentNullException("colors");
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture2D.SetPixels: texture rectangle is out of bounds");
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than array size passed in");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    data[(y + j) * w + x + i] = Store(colors[j * blockWidth + i]);
        }

        // Uploading is a renderer's work; making it no longer readable frees the CPU copy, as in Unity.
        public void Apply() { Apply(true, false); }
        /// <summary>
        /// updateMipmaps has no effect because no mip levels are kept, whereas Unity regenerates
        /// the lower mip levels from the base level when it is true.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            CheckReadable();
            if (makeNoLongerReadable) readable = false;
        }

        // There is no rendered frame to read: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { CheckReadable(); }

        // Uncompressed formats are copied as Unity lays them out; PVRTC data is size-checked but not decoded.
        public void LoadRawTextureData(byte[] raw)
        {
            int need;
            switch (fmt)
            {
                case TextureFormat.Alpha8: need = w * h; break;
                case TextureFormat.RGB24: need = w * h * 3; break;
                case TextureFormat.ARGB4444: case TextureFormat.RGB565: need = w * h * 2; break;
                case TextureFormat.PVRTC_RGB4: case TextureFormat.PVRTC_RGBA4: need = Math.Max(w, 8) * Math.Max(h, 8) / 2; break;
                default: need = w * h * 4; break;
            }
            if (raw == null || raw.Length < need) throw new InvalidOperationException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < w * h; i++)
            {
                switch (fmt)
                {
                    case TextureFormat.Alpha8: data[i] = new Color32(255, 255, 255, raw[i]); break;
                    case TextureFormat.RGB24: data[i] = new Color32(raw[i * 3], raw[i * 3 + 1], raw[i * 3 + 2], 255); break;
                    case TextureFormat.RGBA32: data[i] = new Color32(raw[i * 4], raw[i * 4 + 1], raw[i * 4 + 2], raw[i * 4 + 3]); break;
                    case TextureFormat.ARGB32: data[i] = new Color32(raw[i * 4 + 1], raw[i * 4 + 2], raw[i * 4 + 3], raw[i * 4]); break;
                    case TextureFormat.BGRA32: data[i] = new Color32(raw[i * 4 + 2], raw[i * 4 + 1], raw[i * 4], raw[i * 4 + 3]); break;
                    // ARGB4444 and RGB565 also end here, so their data is size-checked but the
                    // pixels are left unchanged, unlike Unity, which loads that data into the
                    // texture.
                    default: return;
                }
            }
        }

        // Decodes PNG or JPG; the texture takes the image's size (RGBA32 for PNG, RGB24 for JPG).
        public bool LoadImage(byte[] bytes) { return LoadImage(bytes, false); }
        public bool LoadImage(byte[] bytes, bool markNonReadable)
        {
            if (bytes == null || bytes.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            bool jpg = bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8;
            Alloc(img.Width, img.Height, jpg ? TextureFormat.RGB24 : TextureFormat.RGBA32);
            readable = true;
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4;
                for (int x = 0; x < w; x++, src += 4)
                    data[y * w + x] = Store(new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]));
            }
            readable = !markNonReadable;
            return true;
        }

        // Top row first, as image files are.
        byte[] TopDown(int channels)
        {
            CheckReadable();
            byte[] b = new byte[w * h * channels];
            int k = 0;
            for (int y = h - 1; y >= 0; y--)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = data[y * w + x];
                    b[k++] = c.r; b[k++] = c.g; b[k++] = c.b;
                    if (channels == 4) b[k++] = c.a;
                }
            return b;
        }

        public byte[] EncodeToPNG()
        {
            byte[] px = TopDown(4);
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(px, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            byte[] px = TopDown(3);
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(px, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, Mathf.Clamp(quality, 1, 100));
                return ms.ToArray();
            }
        }
    }

    // A render target: plain, there is no GPU.
    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        Texture2D tex;
        Rect spriteRect;
        Vector2 pivotPixels;
        float ppu;

        public Texture2D texture { get { return tex; } }
        public Rect rect { get { return spriteRect; } }

        // Local bounds in world units, placed by the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(spriteRect.width / ppu, spriteRect.height / ppu, 0f);
                Vector3 c = new Vector3((spriteRect.width / 2f - pivotPixels.x) / ppu, (spriteRect.height / 2f - pivotPixels.y) / ppu, 0f);
                return new Bounds(c, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        // pivot is given relative to the rect (0..1), kept in pixels as Unity's Sprite.pivot.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            if (rect.xMin < 0 || rect.yMin < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                Debug.LogError("Could not create sprite " + rect + " from a texture with size (" + texture.width + ", " + texture.height + ")");
                return null;
            }
            return new Sprite
            {
                tex = texture, spriteRect = rect, ppu = pixelsPerUnit, name = texture.name,
                pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }
}

namespace UnityEngine.U2D
{
    // Sprite atlases are an editor asset; the namespace is imported by the code but nothing in it is called.
    public class SpriteAtlas : Object { }
}
