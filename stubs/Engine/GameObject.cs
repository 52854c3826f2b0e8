// Stand-in for UnityEngine's GameObject: its components, tag, layer, SetActive (OnEnable/OnDisable
// through the subtree), activeSelf/activeInHierarchy, AddComponent and the GetComponent family,
// Find/FindWithTag. Every GameObject carries a RectTransform (a Transform), so UI code finds one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> all = new List<GameObject>();
        static int removed;

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        // An inert root (a prefab asset, or a hierarchy being built) gets no messages and is not found.
        internal bool inert;
        readonly Transform transformValue;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transformValue = new RectTransform();
            Attach(transformValue);
            all.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => transformValue;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, and null becomes "Untagged"; Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => tagValue; set => tagValue = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool CompareTag(string tag) => tagValue == tag;
        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return !destroyed;
            }
        }

        // Active in the running scene: what gets messages and what Find/FindObjectOfType see.
        internal bool Live
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformValue; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue || t.gameObject.inert) return false;
                return true;
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            int n = all.Count;
            for (int i = 0; i < n && i < all.Count; i++)
                if (all[i].Live) yield return all[i];
        }

        internal static void Compact()
        {
            if (removed > 256) { all.RemoveAll(g => g.destroyed); removed = 0; }
        }
        internal static void Forget() => removed++;

        public void SetActive(bool value)
        {
            if (destroyed || value == activeSelfValue) return;
            bool was = Live;
            activeSelfValue = value;
            if (value) { if (!was) Lifecycle.Activate(this); }
            else if (was) Lifecycle.Deactivate(this);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transformValue;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb && Live) Lifecycle.Awaken(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (T c in InChildren<T>(includeInactive)) return c;
            return default;
        }
        public T[] GetComponentsInChildren<T>() => InChildren<T>(false).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren<T>(includeInactive).ToArray();

        internal IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in components.ToList())
                if (!c.destroyed && c is T t) yield return t;
            foreach (Transform child in transformValue.children.ToList())
                foreach (T t in child.gameObject.InChildren<T>(includeInactive)) yield return t;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // A name, or a path "a/b/c" matched against the end of the object's path.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in LiveObjects())
                if (go.transform.PathEndsWith(name)) return go;
            return null;
        }
        /// <summary>
        /// A tag that is not defined just gives null in this stub, unlike Unity, which throws for
        /// an undefined tag. FindGameObjectsWithTag below behaves the same way.
        /// </summary>
        public static GameObject FindWithTag(string tag) => LiveObjects().FirstOrDefault(g => g.tagValue == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => LiveObjects().Where(g => g.tagValue == tag).ToArray();
    }
}
