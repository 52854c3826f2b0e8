// Stand-in for the Unity player's main loop and input system (the host API used by Player and the
// tests): Configure, RedirectHost, CreateSceneObject (a scene object with its placeholders), Frame
// (one frame in Unity's order), RunFor (frames in real time), QuitRequested, and Execute, the typed
// input: `tap [<object>:]<Component>.<Method> [args]`, `click <object>`, `type <object> <text>`, `screen`
// (an object name may end in #<n>: the n-th active object of that name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly object printLock = new object();
        static StringBuilder capture;
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static bool focused;

        public static bool QuitRequested { get; internal set; }

        public static void Configure(string dataPath, string persistentDataPath)
        {
            Application.Configure(dataPath, persistentDataPath);
            PlayerPrefs.Reload();
            Resources.Forget();
        }

        public static void RedirectHost(string host, string baseUrl)
        {
            lock (WWW.redirects) WWW.redirects[host] = baseUrl;
        }

        // Builds a scene object as the scene file would: components, placeholders, the host's own
        // settings (configure), then activation (Awake/OnEnable; Start on the next frame).
        public static GameObject CreateSceneObject(string name, bool active, Action<GameObject> configure, params Type[] components)
        {
            GameObject go = new GameObject(name) { inert = true };
            foreach (Type t in components) go.AddComponent(t);
            Placeholders.Fill(go, null);
            configure?.Invoke(go);
            go.activeSelfValue = active;
            go.inert = false;
            Lifecycle.Activate(go);
            return go;
        }

        internal static void Print(string line)
        {
            lock (printLock)
            {
                Console.WriteLine(line);
                capture?.AppendLine(line);
            }
        }

        // Runs an action on the main thread on a later frame.
        internal static void Later(Action action)
        {
            lock (later) later.Add((Time.frameCount, action));
        }

        public static void Frame()
        {
            Time.Advance();
            Lifecycle.RunStarts();
            if (!focused)
            {
                focused = true;
                // Focus arrives once, as true, and never goes false here; Unity also sends false
                // when the player window loses focus.
                Lifecycle.Broadcast(m => m.OnApplicationFocus, true);
            }
            for (int steps = 0; Time.fixedTime + Time.fixedDeltaTime <= Time.GameTime; steps++)
            {
                // After ten fixed steps in one frame the rest of the lag is dropped: fixedTime
                // jumps to the game time with no more FixedUpdate calls; Unity bounds the catch-up
                // by Time.maximumDeltaTime, not by a count of steps.
                if (steps == 10) { Time.fixedTime = Time.GameTime; break; }
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                Lifecycle.Broadcast(m => m.FixedUpdate);
                Coroutine.Resume(Coroutine.Wait.Fixed);
                Time.inFixed = false;
            }
            Lifecycle.Broadcast(m => m.Update);
            Coroutine.Resume(Coroutine.Wait.Frame);
            RunLater();
            Lifecycle.RunInvokes();
            Lifecycle.Broadcast(m => m.LateUpdate);
            // With no rendering here, the end of the frame comes right after LateUpdate; Unity
            // resumes these routines after the frame has rendered.
            Coroutine.Resume(Coroutine.Wait.EndOfFrame);
            Lifecycle.RunDestroyQueue();
            Coroutine.Compact();
            Lifecycle.Compact();
        }

        static void RunLater()
        {
            List<Action> due;
            lock (later)
            {
                due = later.Where(l => l.frame < Time.frameCount).Select(l => l.action).ToList();
                later.RemoveAll(l => l.frame < Time.frameCount);
            }
            foreach (Action a in due)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Frames in real time at Application.targetFrameRate (60 if unset) until the time is up or
        // the game quits.
        public static void RunFor(float seconds)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!QuitRequested && sw.Elapsed.TotalSeconds < seconds)
            {
                double start = sw.Elapsed.TotalSeconds;
                Frame();
                // An unset target (0 or below) paces at 60 frames a second here; Unity runs it at
                // the platform's default rate. With a target of 30 a slot is 1/30 ≈ 0.033 s, so a
                // Frame that took 0.010 s is followed by about 0.023 s of sleep, cut short so the
                // loop stops at seconds.
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                double wait = Math.Min(start + frame, seconds) - sw.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        // ---- typed input ----
        public static string Execute(string line)
        {
            StringBuilder sb = new StringBuilder();
            lock (printLock) capture = sb;
            try
            {
                // Input reaches a frame after the Start of what the last frames made, as in Unity.
                Lifecycle.RunStarts();
                List<string> words = Split(line ?? "");
                string rest = string.Join(" ", words.Skip(1));
                switch (words.FirstOrDefault())
                {
                    case null: break;
                    case "tap" when words.Count > 1: Tap(words[1], words.Skip(2).ToList()); break;
                    case "click" when words.Count > 1: Click(rest); break;
                    case "type" when words.Count > 1: TypeText(words[1], string.Join(" ", words.Skip(2))); break;
                    case "screen": ShowScreen(); break;
                    default: Print("! unknown command: " + line); break;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                lock (printLock) capture = null;
            }
            return sb.ToString();
        }

        static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder w = null;
            bool quoted = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; w = w ?? new StringBuilder(); }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    if (w != null) words.Add(w.ToString());
                    w = null;
                }
                else (w = w ?? new StringBuilder()).Append(c);
            }
            if (w != null) words.Add(w.ToString());
            return words;
        }

        // Active objects, depth first from the roots in creation order.
        static IEnumerable<GameObject> Hierarchy()
        {
            foreach (GameObject root in GameObject.LiveObjects().Where(g => g.transform.parent == null).ToList())
                foreach (GameObject go in Subtree(root)) yield return go;
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            if (!go.Live) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        static bool Named(GameObject go, string name) => go.name == name || go.transform.PathEndsWith(name);

        // The active object of that name that fits, or with a name ending in #<n> the n-th such, in
        // the order `screen` prints them (list rows are clones of one name).
        static GameObject Find(string name, Func<GameObject, bool> fits)
        {
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int n) && n > 0) name = name.Substring(0, hash);
            else n = 1;
            return Hierarchy().Where(g => Named(g, name) && fits(g)).Skip(n - 1).FirstOrDefault();
        }

        static bool IsType(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        static void Tap(string target, List<string> args)
        {
            string objectName = null;
            int colon = target.LastIndexOf(':');
            if (colon >= 0) { objectName = target.Substring(0, colon); target = target.Substring(colon + 1); }
            int dot = target.LastIndexOf('.');
            if (dot <= 0) { Print("! expected <Component>.<Method>: " + target); return; }
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            Func<Component, bool> fits = c => !c.destroyed && IsType(c.GetType(), typeName);
            Component comp = (objectName == null ? Hierarchy() : new[] { Find(objectName, g => g.components.Any(fits)) }.Where(g => g != null))
                .SelectMany(g => g.components).FirstOrDefault(fits);
            if (comp == null) { Print("! no active " + typeName + (objectName == null ? "" : " on " + objectName)); return; }
            MethodInfo[] candidates = comp.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName).ToArray();
            if (candidates.Length == 0) { Print("! " + typeName + " has no public method " + methodName); return; }
            // Overloads by argument count (optional parameters take their defaults), then by argument types.
            IEnumerable<MethodInfo> fitting = candidates.Where(m => m.GetParameters().Length == args.Count).Concat(candidates.Where(m =>
                m.GetParameters().Length > args.Count && m.GetParameters().Count(p => !p.IsOptional) <= args.Count));
            MethodInfo method = null;
            object[] values = null;
            string problem = "! " + typeName + "." + methodName + " takes no " + args.Count + " argument(s)";
            foreach (MethodInfo m in fitting)
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] vs = new object[ps.Length];
                int bad = -1;
                for (int i = 0; i < ps.Length && bad < 0; i++)
                {
                    if (i >= args.Count) vs[i] = ps[i].DefaultValue;
                    else if (!Convert(args[i], ps[i].ParameterType, out vs[i])) bad = i;
                }
                if (bad < 0) { method = m; values = vs; break; }
                if (method == null) problem = "! cannot read \"" + args[bad] + "\" as " + ps[bad].ParameterType.Name + " for " + ps[bad].Name;
            }
            if (method == null) { Print(problem); return; }
            object result;
            try { result = method.Invoke(comp, BindingFlags.DoNotWrapExceptions, null, values, null); }
            catch (Exception e) { Debug.LogException(e); return; }
            if (result is IEnumerator routine && comp is MonoBehaviour mb) mb.StartCoroutine(routine);
            else if (method.ReturnType != typeof(void)) Print("= " + result);
        }

        static bool Convert(string s, Type t, out object value)
        {
            value = null;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t == typeof(string)) { value = s; return true; }
            if (t.IsEnum)
            {
                if (Enum.TryParse(t, s, true, out object e)) { value = e; return true; }
                return false;
            }
            if (t == typeof(bool) && bool.TryParse(s, out bool b)) { value = b; return true; }
            if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) { value = i; return true; }
            if (t == typeof(long) && long.TryParse(s, NumberStyles.Integer, inv, out long l)) { value = l; return true; }
            if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) { value = f; return true; }
            if (t == typeof(double) && double.TryParse(s, NumberStyles.Float, inv, out double d)) { value = d; return true; }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = Find(s, g => t == typeof(GameObject) || g.GetComponent(t) != null);
                value = go == null ? null : t == typeof(GameObject) ? (object)go : go.GetComponent(t);
                return go != null;
            }
            return false;
        }

        static void Click(string name)
        {
            GameObject go = Find(name, g => g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null);
            if (go == null) { Print("! no active button or toggle " + name); return; }
            Selectable s = go.GetComponent<Button>() ?? (Selectable)go.GetComponent<Toggle>();
            // Only interactable is checked; the Button or Toggle component may itself be disabled,
            // which in Unity stops the click.
            if (!s.interactable) { Print("! " + name + " is not interactable"); return; }
            if (s is Button button) button.onClick.Invoke();
            else ((Toggle)s).isOn = !((Toggle)s).isOn;
        }

        static void TypeText(string name, string text)
        {
            // Neither interactable nor an enabled field is required here, and onEndEdit fires at
            // once; in Unity a non-interactable field takes no typing, and onEndEdit fires when
            // editing ends.
            GameObject go = Find(name, g => g.GetComponent<InputField>() != null || g.GetComponent<TMP_InputField>() != null);
            if (go == null) { Print("! no active input field " + name); return; }
            InputField field = go.GetComponent<InputField>();
            if (field != null)
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
                return;
            }
            TMP_InputField tmp = go.GetComponent<TMP_InputField>();
            tmp.text = text;
            tmp.onEndEdit.Invoke(tmp.text);
        }

        // One line per active object that shows something: its path, text, toggle/slider state, button.
        static void ShowScreen()
        {
            foreach (GameObject go in Hierarchy())
            {
                List<string> parts = new List<string>();
                foreach (Component c in go.components)
                {
                    if (c.destroyed || (c is Behaviour b && !b.enabled)) continue;
                    switch (c)
                    {
                        case Text t when t.text.Length > 0: parts.Add("\"" + t.text + "\""); break;
                        case TMP_Text t when t.text.Length > 0: parts.Add("\"" + t.text + "\""); break;
                        case InputField f: parts.Add("[input \"" + f.text + "\"]"); break;
                        case TMP_InputField f: parts.Add("[input \"" + f.text + "\"]"); break;
                        case Toggle t: parts.Add(t.isOn ? "[on]" : "[off]"); break;
                        case Slider s: parts.Add("[" + s.value.ToString(CultureInfo.InvariantCulture) + "]"); break;
                        case Button _: parts.Add("[button]"); break;
                    }
                }
                if (parts.Count > 0) Print(go.transform.Path + " " + string.Join(" ", parts));
            }
        }
    }
}
