// Stand-in for Unity's Material, Shader, GL, Mesh, MeshFilter, Renderer, MeshRenderer, SpriteRenderer and Screen (plain; no GPU).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // Every shader name is found: there are no shader files to miss.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return props.TryGetValue("_MainTex", out object t) ? (Texture)t : null; } set { props["_MainTex"] = value; } }

        // The built-in shaders this project uses all have a colour and a main texture.
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || props.ContainsKey(name); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object c) && c is Color ? (Color)c : Color.white; }
        public void SetTextureOffset(string name, Vector2 value) { props[name + "_ST_Offset"] = value; }
        /// <summary>
        /// Always returns true without setting up anything for drawing, unlike Unity, which
        /// activates that shader pass for the GL calls that follow.
        /// </summary>
        public bool SetPass(int pass) { return true; }
    }

    // Immediate-mode drawing: nothing is drawn.
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];

        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        // Setting the vertices recalculates the bounds, as in Unity.
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value ?? new Vector3[0]; RecalculateBounds(); } }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, whose mesh getter gives the filter its own
        /// copy of the shared mesh on first access, so here changes made through mesh also reach
        /// every other filter holding the same mesh.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        Renderer instancedBy; // a copied renderer (Instantiate) makes its own copies again

        public bool enabled = true;
        public int sortingOrder;

        // The first use gives the renderer its own copies of its materials, as in Unity.
        public Material[] materials
        {
            get
            {
                if (instancedBy != this)
                {
                    mats = Array.ConvertAll(mats, m => m != null ? new Material(m) : null);
                    instancedBy = this;
                }
                return (Material[])mats.Clone();
            }
            set { mats = value ?? new Material[0]; instancedBy = this; }
        }

        public Material material
        {
            get
            {
                if (mats.Length == 0 || mats[0] == null) { mats = new[] { new Material(Shader.Find("Standard")) }; instancedBy = this; }
                return materials[0];
            }
            set { mats = new[] { value }; instancedBy = this; }
        }

        internal virtual Bounds? LocalBounds() { return null; }

        // World-space box around the local bounds.
        public Bounds bounds
        {
            get
            {
                Bounds? lb = LocalBounds();
                if (lb == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 mn = lb.Value.min, mx = lb.Value.max;
                Bounds w = new Bounds(transform.TransformPoint(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    w.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
                return w;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds? LocalBounds()
        {
            MeshFilter f = GetComponent<MeshFilter>();
            return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : (Bounds?)null;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override Bounds? LocalBounds() { return sprite != null ? sprite.bounds : (Bounds?)null; }
    }

    // The device's screen; a test may change its size (default: a phone held landscape).
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 320f;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
