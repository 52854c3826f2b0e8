// Stand-in for the scene and prefab data Unity would deserialize into the scripts' fields. When a
// prefab or a scene object is built, every serialized field that is still null gets a blank
// placeholder: a Component field a child object named after the field carrying that component (an
// existing child, else descendant, of that name is reused), a GameObject field such a child, an
// asset field (Sprite, AudioClip, Material...) a blank asset named after the field, a [Serializable] class a new instance,
// a string "", an array or list an empty one unless the prefab gives a length (then that many
// elements, children named <field>_<i>). New children are filled the same way, breadth first, to
// depth 3 and within a budget of objects per build. A reference to a SingletonMonoBehaviour stays null;
// a game script's reference to a script its enclosing objects carry points to that one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class Placeholders
    {
        const int MaxDepth = 3, Budget = 600;

        sealed class Build
        {
            internal Dictionary<string, int> lengths;
            internal int budget = Budget;
            internal readonly Queue<(GameObject go, int depth)> queue = new Queue<(GameObject, int)>();
            internal readonly HashSet<GameObject> seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

            internal void Enqueue(GameObject go, int depth)
            {
                if (seen.Add(go)) queue.Enqueue((go, depth));
            }
        }

        internal static void Fill(GameObject root, Dictionary<string, int> lengths)
        {
            Build b = new Build { lengths = lengths ?? new Dictionary<string, int>() };
            EnqueueTree(b, root);
            while (b.queue.Count > 0)
            {
                (GameObject go, int depth) = b.queue.Dequeue();
                if (depth >= MaxDepth) continue;
                foreach (Component c in go.components.ToArray())
                    if (c.GetType().Assembly != typeof(Object).Assembly) FillObject(b, c, go, depth, 0);
            }
        }

        // The objects the prefab declares each start a new depth count.
        static void EnqueueTree(Build b, GameObject go)
        {
            b.Enqueue(go, 0);
            foreach (Transform child in go.transform.children) EnqueueTree(b, child.gameObject);
        }

        static void FillObject(Build b, object target, GameObject host, int depth, int nesting)
        {
            Type type = target.GetType();
            foreach (FieldInfo f in Serialization.Fields(type))
            {
                object v = f.GetValue(target);
                bool hasLength = b.lengths.TryGetValue(type.Name + "." + f.Name, out int n);
                if (v != null && !(hasLength && v is ICollection col && col.Count == 0))
                {
                    Type vt = v.GetType();
                    if (nesting < MaxDepth && !(v is Object) && !(v is string) && !(v is ICollection) && !vt.IsValueType && vt.IsDefined(typeof(SerializableAttribute), false))
                        FillObject(b, v, host, depth, nesting + 1);
                    continue;
                }
                object made = Make(b, f.FieldType, f.Name, host, depth, hasLength ? n : 0, nesting);
                if (made != null) f.SetValue(target, made);
            }
        }

        static object Make(Build b, Type t, string name, GameObject host, int depth, int count, int nesting)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, count);
                for (int i = 0; i < count; i++) a.SetValue(Make(b, e, name + "_" + i, host, depth, 0, nesting), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < count; i++) list.Add(Make(b, t.GetGenericArguments()[0], name + "_" + i, host, depth, 0, nesting));
                return list;
            }
            if (t == typeof(GameObject)) return Child(b, host, name, depth);
            if (typeof(Component).IsAssignableFrom(t))
            {
                Type ct = Concrete(t);
                if (ct == null || IsSingleton(t)) return null;
                // A game script's reference to the script of an enclosing object (a row to its screen) points there.
                for (Transform up = host.transform.parent; up != null && t.Assembly != typeof(Object).Assembly; up = up.parent)
                    if (up.gameObject.GetComponent(t) is Component owner) return owner;
                GameObject child = Child(b, host, name, depth);
                if (child == null) return null;
                return typeof(Transform).IsAssignableFrom(t) ? child.transform : child.GetComponent(ct) ?? child.AddComponent(ct);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                Object asset = (Object)Activator.CreateInstance(t, true);
                asset.name = name;
                return asset;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return t.IsAbstract ? null : Activator.CreateInstance(t, true);
            if (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && nesting < MaxDepth)
            {
                object o = Serialization.New(t);
                FillObject(b, o, host, depth, nesting + 1);
                return o;
            }
            return null;
        }

        static GameObject Child(Build b, GameObject host, string name, int depth)
        {
            Transform existing = Named(host.transform, name);
            if (existing != null)
            {
                b.Enqueue(existing.gameObject, depth + 1);
                return existing.gameObject;
            }
            if (b.budget <= 0) return null;
            b.budget--;
            GameObject go = new GameObject(name);
            go.transform.SetParent(host.transform, false);
            b.Enqueue(go, depth + 1);
            return go;
        }

        // A child of that name, else the first such descendant (a field's object the prefab file put deeper).
        static Transform Named(Transform t, string name)
        {
            Transform found = t.Find(name);
            for (int i = 0; found == null && i < t.children.Count; i++) found = Named(t.children[i], name);
            return found;
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (t == typeof(Graphic) || t == typeof(MaskableGraphic)) return typeof(Image);
            if (t == typeof(TMP_Text)) return typeof(TextMeshProUGUI);
            if (t == typeof(LayoutGroup) || t == typeof(HorizontalOrVerticalLayoutGroup)) return typeof(VerticalLayoutGroup);
            return null;
        }

        static bool IsSingleton(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "SingletonMonoBehaviour`1") return true;
            return false;
        }
    }
}
