// Stand-in for Unity's prefab deserializer: builds a prefab asset from plain JSON (format in shared/DESIGN.md) and
// sets component fields by reflection before any Awake, as Unity's deserializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class PrefabLoader
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Builds the prefab as an asset: not in any scene, no lifecycle until it is instantiated.</summary>
        public static GameObject Load(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var binds = new List<Action>();
                bool was = EngineHost.makingAsset;
                EngineHost.makingAsset = true;
                try
                {
                    GameObject root = Build(doc.RootElement, null, null, binds);
                    foreach (Action bind in binds) bind();
                    return root;
                }
                finally { EngineHost.makingAsset = was; }
            }
        }

        /// <summary>Sets an object's fields from a JSON object (settings assets, clips).</summary>
        public static void Populate(object target, string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) SetMember(target, p.Name, p.Value, null);
        }

        static GameObject Build(JsonElement e, GameObject parent, GameObject root, List<Action> binds)
        {
            var go = new GameObject(Str(e, "name") ?? "GameObject", true);
            root = root ?? go;
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), null);
            if (e.TryGetProperty("scale", out JsonElement scale)) go.transform.localScale = (Vector3)Convert(scale, typeof(Vector3), null);
            if (e.TryGetProperty("size", out JsonElement size)) go.rectTransform.sizeDelta = (Vector2)Convert(size, typeof(Vector2), null);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type t = FindType(c.GetProperty("type").GetString());
                    Component comp = t == typeof(RectTransform) || t == typeof(Transform) ? go.transform : go.AddComponent(t);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabled = en.GetBoolean();
                    foreach (JsonProperty p in c.EnumerateObject())
                    {
                        if (p.Name == "type" || p.Name == "enabled") continue;
                        if (p.Name == "clips") { AddClips(comp, p.Value); continue; }
                        IEnumerable<JsonProperty> members = p.Name == "fields" ? p.Value.EnumerateObject() : new[] { p };
                        foreach (JsonProperty f in members)
                        {
                            JsonElement value = f.Value.Clone();
                            string key = f.Name;
                            binds.Add(() => SetMember(comp, key, value, root));
                        }
                    }
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) Build(c, go, root, binds);
            if (e.TryGetProperty("active", out JsonElement active) && !active.GetBoolean()) go.SetActive(false);
            return go;
        }

        static void AddClips(Component comp, JsonElement clips)
        {
            foreach (JsonProperty p in clips.EnumerateObject())
            {
                if (comp is Animator animator) { animator.clips[p.Name] = p.Value.GetSingle(); continue; }
                var anim = (Animation)comp;
                anim.AddClip(new AnimationClip { name = p.Name, length = p.Value.GetSingle() }, p.Name);
            }
        }

        static string Str(JsonElement e, string key) { return e.TryGetProperty(key, out JsonElement v) ? v.GetString() : null; }

        public static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out Type t)) return t;
                t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                    ?? AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes).FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
                if (t == null) throw new ArgumentException("Prefab names an unknown component type: " + name);
                return types[name] = t;
            }
        }
        static IEnumerable<Type> SafeTypes(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } }

        static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) { AddCalls((UnityEventBase)f.GetValue(target), value, root); return; }
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, Fields | BindingFlags.DeclaredOnly);
                if (p != null)
                {
                    if (typeof(UnityEventBase).IsAssignableFrom(p.PropertyType)) { AddCalls((UnityEventBase)p.GetValue(target), value, root); return; }
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            throw new ArgumentException("Prefab sets an unknown member " + target.GetType().Name + "." + name);
        }

        static void AddCalls(UnityEventBase ev, JsonElement calls, GameObject root)
        {
            foreach (JsonElement call in calls.EnumerateArray())
            {
                GameObject go = Resolve(root, Str(call, "target") ?? "");
                string typeName = Str(call, "type");
                Object target = typeName == null || typeName == "GameObject" ? (Object)go : go.GetComponent(FindType(typeName));
                object arg = call.TryGetProperty("arg", out JsonElement a) ? Plain(a) : null;
                ev.AddPersistentListener(target, Str(call, "method"), arg);
            }
        }

        static object Plain(JsonElement a)
        {
            switch (a.ValueKind)
            {
                case JsonValueKind.String: return a.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return a.TryGetInt32(out int i) ? (object)i : a.GetSingle();
                default: return null;
            }
        }

        static GameObject Resolve(GameObject root, string path)
        {
            if (path.Length == 0) return root;
            Transform t = root.transform.Find(path);
            if (t == null) throw new ArgumentException("Prefab " + root.name + " has no object at path " + path);
            return t.gameObject;
        }

        internal static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) { float[] f = Floats(v); return new Vector2(f[0], f[1]); }
            if (type == typeof(Vector3)) { float[] f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (type == typeof(Color)) { float[] f = Floats(v); return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
            if (type == typeof(Rect)) { float[] f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                var items = v.EnumerateArray().Select(x => Convert(x, et, root)).ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // A serialized dictionary (FullInspector's): a JSON object, keys as names or numbers.
                Type[] kv = type.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(type);
                foreach (JsonProperty p in v.EnumerateObject())
                    dict[kv[0].IsEnum ? Enum.Parse(kv[0], p.Name) : System.Convert.ChangeType(p.Name, kv[0], CultureInfo.InvariantCulture)] = Convert(p.Value, kv[1], root);
                return dict;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = v.GetString();
                if (path.StartsWith("res:")) return Resources.Load(path.Substring(4), type);
                if (type == typeof(GameObject)) return Resolve(root, path);
                if (typeof(Component).IsAssignableFrom(type)) return Resolve(root, path).GetComponent(type);
                return Resources.Load(path, type);
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in v.EnumerateObject()) SetMember(obj, p.Name, p.Value, root);
            return obj;
        }

        static float[] Floats(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.Array) return v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
            return new[] { "x", "y", "z", "w" }.Select(k => v.TryGetProperty(k, out JsonElement c) ? c.GetSingle() : 0f).ToArray();
        }
    }
}
