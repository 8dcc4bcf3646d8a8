// Stand-in for Unity's GameObject: hierarchy activation, components, Find, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keptOnLoad;
        bool selfActive = true;
        public readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components) : this(name, EngineHost.makingAsset, components) { }
        internal GameObject(string name, bool asset, params Type[] types)
        {
            this.name = name;
            isAsset = asset;
            // Every object here gets a RectTransform as its transform. Unity gives a plain
            // Transform unless the object is a UI object.
            rectTransform = new RectTransform();
            rectTransform.owner = this;
            components.Add(rectTransform);
            if (!asset) roots.Add(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool CompareTag(string t) { return tag == t; }
        /// <summary>
        /// scene always returns the active scene here. Unity returns the scene the object belongs
        /// to, which may be another loaded scene or the DontDestroyOnLoad scene.
        /// </summary>
        public Scene scene { get { return SceneManager.GetActiveScene(); } }

        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && !destroyed && selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            var before = new List<GameObject>();
            Collect(this, before);
            var was = before.Select(g => g.activeInHierarchy).ToList();
            selfActive = value;
            for (int i = 0; i < before.Count; i++)
            {
                bool now = before[i].activeInHierarchy;
                if (now && !was[i]) before[i].Activate();
                else if (!now && was[i]) before[i].Deactivate();
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform c in go.transform.children.ToArray()) Collect(c.gameObject, into);
        }

        internal void Activate()
        {
            if (EngineHost.loadingScene) return;
            foreach (Component c in components.ToArray())
                if (c is Behaviour b && !c.destroyed && activeInHierarchy) EngineHost.Wake(b);
        }

        internal void Deactivate()
        {
            EngineHost.StopCoroutinesOf(this);
            foreach (Component c in components.ToArray())
                if (c is Behaviour b && b.enabled && b.awoken) EngineHost.Call(b, "OnDisable");
        }

        internal void ActivateTree()
        {
            var all = new List<GameObject>();
            Collect(this, all);
            foreach (GameObject g in all) if (g.activeInHierarchy) g.Activate();
        }

        // After a scene's roots are all made: wakes what is active and not yet awake, as a scene load does.
        internal void WakeTree()
        {
            var all = new List<GameObject>();
            Collect(this, all);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is Behaviour b && !b.awoken && !c.destroyed && g.activeInHierarchy) EngineHost.Wake(b);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy && !EngineHost.loadingScene) EngineHost.Wake(b);
            return c;
        }

        static bool Matches(Component c, Type t) { return !c.destroyed && t.IsInstanceOfType(c); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => Matches(c, type)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)); }
        public T[] GetComponents<T>() { return components.Where(c => Matches(c, typeof(T))).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => Matches(c, type)).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        // The object itself is searched whether active or not, as in Unity.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var all = new List<GameObject>();
            Collect(this, all);
            return all.Where(g => g == this || includeInactive || g.activeInHierarchy || g.isAsset)
                      .SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }
        /// <summary>
        /// Ancestors are searched whether active or not. Unity's parameterless
        /// GetComponentsInParent leaves out components on inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke(c, m, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            var all = new List<GameObject>();
            Collect(this, all);
            foreach (GameObject g in all)
                if (g.activeInHierarchy) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Every live scene object, roots in order, each tree depth first.</summary>
        internal static List<GameObject> AllInScene()
        {
            var all = new List<GameObject>();
            foreach (GameObject r in roots.ToArray()) if (!r.destroyed) Collect(r, all);
            return all;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject r in roots.ToArray())
                {
                    if (r.destroyed || !r.activeInHierarchy) continue;
                    if (r.name == parts[0])
                    {
                        Transform t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                if (rooted) return null;
                foreach (GameObject g in AllInScene())
                {
                    if (g.name != parts[0] || !g.activeInHierarchy) continue;
                    Transform t = g.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return AllInScene().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return AllInScene().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>
        /// CreatePrimitive only makes an empty object named after the type. Unity also adds a mesh
        /// filter, a renderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
