// Stand-in for Unity's Instantiate: a deep copy of a GameObject tree with its components' serialized fields,
// references inside the copied tree remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Cloner).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> place)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<object, object> { { original, asset } });
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            if (place != null) { copy.transform.position = place.Item1; copy.transform.rotation = place.Item2; }
            if (copy.activeInHierarchy) copy.ActivateTree();
            return original is Component c ? (Object)map[c] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, EngineHost.makingAsset) { layer = src.layer, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            Transform st = src.transform, dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            RectTransform sr = src.rectTransform, dr = go.rectTransform;
            dr.anchoredPosition = sr.anchoredPosition; dr.sizeDelta = sr.sizeDelta; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax;
            dr.pivot = sr.pivot; dr.offsetMin = sr.offsetMin; dr.offsetMax = sr.offsetMax;
            if (!src.activeSelf) SetSelfInactive(go);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.owner = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                if (child.gameObject.destroyed) continue;
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(dt, false);
            }
            return go;
        }

        static void SetSelfInactive(GameObject go) { go.SetActive(false); }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            bool allFields = from.GetType().Assembly == engine;
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    bool engineType = allFields || t.Assembly == engine;
                    if (f.IsInitOnly && !engineType || f.IsLiteral || f.FieldType.IsSubclassOf(typeof(Delegate))) continue;
                    if (f.GetValue(to) is UnityEventBase own && f.GetValue(from) is UnityEventBase calls)
                    {
                        own.CopyPersistentCalls(calls, o => map.TryGetValue(o, out object m) ? (Object)m : o);
                        continue;
                    }
                    if (f.Name == "awoken" || f.Name == "started") continue;
                    bool serialized = f.IsPublic && f.GetCustomAttribute<NonSerializedAttribute>() == null || f.GetCustomAttribute<SerializeField>() != null;
                    if (!serialized && !engineType || !Copyable(f.FieldType, engineType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, engineType));
                }
        }

        static bool Copyable(Type type, bool anything)
        {
            if (anything) return true;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return Copyable(type.GetElementType(), false);
            if (type.IsGenericType) return type.GetGenericTypeDefinition() == typeof(List<>) && Copyable(type.GetGenericArguments()[0], false);
            return type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null && !typeof(Delegate).IsAssignableFrom(type);
        }

        static object Copy(object value, Dictionary<object, object> map, bool anything)
        {
            // A null field of a plain serializable class stays null in the copy, whereas Unity's
            // serializer fills such a field with a new instance when it copies an object.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is Delegate) return null;
            // Any struct is copied here as one value, so references inside it point at the
            // originals, not the copies; Unity serializes a custom struct only when it is marked
            // Serializable.
            if (value.GetType().IsValueType) return value;
            // In this stub, an object reached twice through fields is copied once and both fields
            // share that copy, so a cycle also ends. Unity's default serializer does not keep
            // shared references for plain classes and gives each field its own copy.
            if (map.TryGetValue(value, out object seen)) return seen;
            if (value is Array arr)
            {
                Array copy = (Array)arr.Clone();
                map[value] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map, anything), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                map[value] = copy;
                foreach (object item in list) if (!(item is Delegate)) copy.Add(Copy(item, map, anything));
                return copy;
            }
            if (value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                map[value] = copy;
                foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map, anything);
                return copy;
            }
            object clone = Activator.CreateInstance(value.GetType(), true);
            map[value] = clone;
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
