// Stand-in for Unity's 3D and 2D physics queries: colliders, ray casts, hits (no simulation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Vector2 textureCoord;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!Cast(ray, maxDistance, out hitInfo)) return false;
            hitInfo.collider = this;
            return true;
        }

        internal virtual bool Cast(Ray ray, float maxDistance, out RaycastHit hit) { hit = new RaycastHit(); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // Slab test in the box's local space; a ray that starts inside does not hit, as in PhysX.
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            float len = Math.Min(maxDistance, 1e7f);
            Vector3 a = transform.InverseTransformPoint(ray.origin), b = transform.InverseTransformPoint(ray.GetPoint(len)), d = b - a;
            Vector3 mn = center - size * 0.5f, mx = center + size * 0.5f;
            float t0 = 0f, t1 = 1f;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (a[i] < mn[i] || a[i] > mx[i]) return false; continue; }
                float ta = (mn[i] - a[i]) / d[i], tb = (mx[i] - a[i]) / d[i];
                if (ta > tb) { float t = ta; ta = tb; tb = t; }
                if (ta > t0) { t0 = ta; axis = i; }
                if (tb < t1) t1 = tb;
                if (t0 > t1) return false;
            }
            if (axis < 0) return false;
            hit.distance = t0 * len;
            hit.point = ray.GetPoint(hit.distance);
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        // Front faces only (Unity's default); textureCoord from the triangle's UVs.
        internal override bool Cast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.vertices;
            Vector2[] uv = sharedMesh.uv;
            int[] tri = sharedMesh.triangles;
            Vector3[] w = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) w[i] = transform.TransformPoint(v[i]);
            bool found = false;
            float best = maxDistance;
            for (int k = 0; k + 2 < tri.Length; k += 3)
            {
                Vector3 p0 = w[tri[k]], e1 = w[tri[k + 1]] - p0, e2 = w[tri[k + 2]] - p0;
                if (Vector3.Dot(ray.direction, Vector3.Cross(e1, e2)) >= 0f) continue;
                Vector3 pv = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, pv);
                if (Math.Abs(det) < 1e-12f) continue;
                Vector3 tv = ray.origin - p0;
                float bu = Vector3.Dot(tv, pv) / det;
                if (bu < 0f || bu > 1f) continue;
                Vector3 qv = Vector3.Cross(tv, e1);
                float bv = Vector3.Dot(ray.direction, qv) / det;
                if (bv < 0f || bu + bv > 1f) continue;
                float t = Vector3.Dot(e2, qv) / det;
                if (t < 0f || t > best) continue;
                found = true;
                best = t;
                hit.distance = t;
                hit.point = ray.GetPoint(t);
                if (uv.Length == v.Length)
                    hit.textureCoord = uv[tri[k]] * (1f - bu - bv) + uv[tri[k + 1]] * bu + uv[tri[k + 2]] * bv;
            }
            return found;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Moves the transform at once here, while Unity applies the move in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Enabled colliders of active objects whose layer is in the mask, nearest first.
        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return Cast(ray, maxDistance, DefaultRaycastLayers).ToArray(); }
    }

    public struct RaycastHit2D
    {
        public float distance;
        public Collider2D collider;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        // Hit by the segment from origin to origin + dir * length: t is the fraction where it enters
        // (0 when the segment starts inside).
        internal virtual bool Cast(Vector2 origin, Vector2 dir, float length, out float t) { t = 0f; return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // Added at run time on an object with a sprite, the box fits the sprite, as in Unity.
        void Awake()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (size == Vector2.one && offset == Vector2.zero && sr != null && sr.sprite != null)
            {
                Bounds b = sr.sprite.bounds;
                size = b.size;
                offset = b.center;
            }
        }

        internal override bool Cast(Vector2 origin, Vector2 dir, float length, out float t)
        {
            t = 0f;
            Vector3 a3 = transform.InverseTransformPoint(origin), b3 = transform.InverseTransformPoint(origin + dir * length);
            Vector2 a = a3, d = (Vector2)b3 - a;
            Vector2 mn = offset - size * 0.5f, mx = offset + size * 0.5f;
            float t0 = 0f, t1 = 1f;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f) { if (a[i] < mn[i] || a[i] > mx[i]) return false; continue; }
                float ta = (mn[i] - a[i]) / d[i], tb = (mx[i] - a[i]) / d[i];
                if (ta > tb) { float s = ta; ta = tb; tb = s; }
                t0 = Math.Max(t0, ta);
                t1 = Math.Min(t1, tb);
                if (t0 > t1) return false;
            }
            t = t0;
            return true;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override bool Cast(Vector2 origin, Vector2 dir, float length, out float t)
        {
            t = 0f;
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            Vector2 c = transform.TransformPoint(offset), m = origin - c, d = dir * length;
            float cc = Vector2.Dot(m, m) - r * r;
            if (cc <= 0f) return true;
            float aa = Vector2.Dot(d, d), bb = Vector2.Dot(m, d);
            if (aa < 1e-12f || bb > 0f) return false;
            float disc = bb * bb - aa * cc;
            if (disc < 0f) return false;
            t = (-bb - (float)Math.Sqrt(disc)) / aa;
            return t <= 1f;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Enabled colliders of active objects, nearest first; ties go to the lowest z.
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            float len = Math.Min(distance, 1e7f);
            var hits = new List<KeyValuePair<float, RaycastHit2D>>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.Cast(origin, dir, len, out float t)) continue;
                var h = new RaycastHit2D { collider = c, distance = t * len };
                hits.Add(new KeyValuePair<float, RaycastHit2D>(c.transform.position.z, h));
            }
            return hits.OrderBy(p => p.Value.distance).ThenBy(p => p.Key).Select(p => p.Value).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D[] hits = Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            RaycastHit2D[] hits = Cast(start, end - start, (end - start).magnitude, DefaultRaycastLayers);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }
    }
}
