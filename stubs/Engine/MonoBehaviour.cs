// Stand-in for UnityEngine's MonoBehaviour and the engine's message dispatch: Awake/OnEnable when the
// object becomes active, Start before the first Update, Update/FixedUpdate/LateUpdate each frame,
// OnDisable/OnDestroy, found by reflection (private ones too, cached per type). An exception in a
// message is logged and ends only that call. Also Invoke/InvokeRepeating by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Begin(this, routine);
        // By name: the method (private too) is found by reflection; only such coroutines stop by name.
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A name with no such method makes this throw a NullReferenceException here, while
            // Unity logs an error that the coroutine couldn't be started.
            return Coroutine.Begin(this, (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => c.owner == this && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c == routine);
        public void StopCoroutine(string methodName) => Coroutine.Stop(c => c.owner == this && c.name == methodName);
        public void StopAllCoroutines() => Coroutine.Stop(c => c.owner == this);

        public void Invoke(string methodName, float time) => Lifecycle.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Lifecycle.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Lifecycle.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Lifecycle.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Lifecycle.invokes.Any(i => i.target == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    internal static class Lifecycle
    {
        internal sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy,
                OnApplicationFocus, OnApplicationPause, OnApplicationQuit;
        }

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due, rate;
        }

        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();

        internal static Messages For(Type type)
        {
            if (messages.TryGetValue(type, out Messages m)) return m;
            m = new Messages();
            foreach (FieldInfo f in typeof(Messages).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                bool withBool = f.Name == "OnApplicationFocus" || f.Name == "OnApplicationPause";
                f.SetValue(m, FindMethod(type, f.Name, withBool ? new[] { typeof(bool) } : Type.EmptyTypes));
            }
            return messages[type] = m;
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (mi != null) return mi;
            }
            return null;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // The object became active in the scene (or the component was added to an active one).
        internal static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                pendingStart.Add(mb);
                Call(mb, For(mb.GetType()).Awake);
                if (mb.destroyed || !mb.owner.Live) return;
            }
            if (mb.enabledValue) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enabledState) return;
            if (!mb.awoken) { Awaken(mb); return; }
            mb.enabledState = true;
            Call(mb, For(mb.GetType()).OnEnable);
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enabledState) return;
            mb.enabledState = false;
            Call(mb, For(mb.GetType()).OnDisable);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.Live) return;
            foreach (Component c in go.components.ToList())
            {
                if (!go.Live) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Awaken(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.Live) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float due) => destroyQueue.Add((obj, due));

        internal static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.due <= Time.time).ToList();
            destroyQueue.RemoveAll(d => d.due <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.Live) Deactivate(go);
                DestroyTree(go);
                go.transform.Detach();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.owner?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            GameObject.Forget();
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
                if (mb.awoken) Call(mb, For(mb.GetType()).OnDestroy);
            }
            c.destroyed = true;
        }

        // ---- per-frame messages ----
        internal static void RunStarts()
        {
            List<MonoBehaviour> list = pendingStart;
            pendingStart = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed) continue;
                if (!mb.enabledState) { pendingStart.Add(mb); continue; }
                mb.started = true;
                Call(mb, For(mb.GetType()).Start);
            }
        }

        internal static void Broadcast(Func<Messages, MethodInfo> pick, params object[] args)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started || !mb.enabledState || mb.destroyed) continue;
                MethodInfo m = pick(For(mb.GetType()));
                if (m != null) Call(mb, m, args);
            }
        }

        internal static void Compact()
        {
            behaviours.RemoveAll(b => b.destroyed);
            GameObject.Compact();
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.time + time, rate = rate });

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToList())
            {
                if (e.due > Time.time || !invokes.Contains(e)) continue;
                if (e.target.destroyed) { invokes.Remove(e); continue; }
                if (e.rate >= 0) e.due += Math.Max(e.rate, 0.001f);
                else invokes.Remove(e);
                MethodInfo m = FindMethod(e.target.GetType(), e.method, Type.EmptyTypes);
                if (m == null) Debug.LogWarning("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                else Call(e.target, m);
            }
        }
    }
}
