// Stand-in for UnityEngine's Resources, ResourceRequest and TextAsset. Assets come from
// <dataPath>/Resources/<path>.<ext>: a .prefab plain-text file becomes a prefab GameObject (built
// once, kept as an asset that gets no messages until instantiated); .json/.txt/.bytes a TextAsset;
// anything else that is not there a blank asset of the asked type named after the last path segment
// (a GameObject that is not there: null). LoadAsync completes on a later frame.
//
// Prefab file, one directive a line, '#' starts a comment:
//   <Component> [<Component> ...]        the root's components (simple type names)
//   child <path> [<Component> ...]       a child (path with '/', created if missing) with those components
//   length <Component>.<field> <n>       an array/list field gets n placeholder elements
//   inactive <path>                      that child starts inactive
//   set <path> <Component>.<field> <v>   a serialized number, text or flag of that child's component
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        TextAsset() { data = Array.Empty<byte>(); }
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Forget() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            string key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(key, out Object hit) && hit) return hit;
            Object found = Find(path, systemTypeInstance);
            if (found != null) cache[key] = found;
            return found;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { loaded = Load(path, type) };

        static Object Find(string path, Type type)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".prefab") && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                string prefabKey = path + "|prefab";
                if (!cache.TryGetValue(prefabKey, out Object prefab) || !prefab)
                    cache[prefabKey] = prefab = Prefab.Build(file + ".prefab", name);
                return type == typeof(Object) || type == typeof(GameObject) ? prefab : ((GameObject)prefab).GetComponent(type);
            }
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                if (File.Exists(file + ext) && type.IsAssignableFrom(typeof(TextAsset)))
                    return new TextAsset(name, File.ReadAllBytes(file + ext));
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
    }

    // Builds a prefab asset from its plain-text file, then fills its placeholders.
    internal static class Prefab
    {
        internal static GameObject Build(string file, string name)
        {
            GameObject root = new GameObject(name) { inert = true };
            Dictionary<string, int> lengths = new Dictionary<string, int>();
            List<string> inactive = new List<string>();
            List<string[]> sets = new List<string[]>();
            bool first = true;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (first)
                {
                    first = false;
                    AddComponents(root, words, file);
                }
                else if (words[0] == "child" && words.Length > 1)
                    AddComponents(Child(root, words[1]), words.Skip(2), file);
                else if (words[0] == "length" && words.Length == 3 && int.TryParse(words[2], out int n))
                    lengths[words[1]] = n;
                else if (words[0] == "inactive" && words.Length == 2)
                    inactive.Add(words[1]);
                else if (words[0] == "set" && words.Length == 4)
                    sets.Add(words);
                else
                    Debug.LogWarning("Prefab " + file + ": cannot read \"" + line + "\"");
            }
            Placeholders.Fill(root, lengths);
            foreach (string[] set in sets) Set(Child(root, set[1]), set[2], set[3], file);
            foreach (string path in inactive) Child(root, path).SetActive(false);
            return root;
        }

        static void Set(GameObject go, string target, string value, string file)
        {
            int dot = target.LastIndexOf('.');
            Type t = dot > 0 ? FindType(target.Substring(0, dot)) : null;
            Component c = t == null ? null : go.GetComponent(t);
            System.Reflection.FieldInfo f = c == null ? null : Serialization.Fields(t).FirstOrDefault(x => x.Name == target.Substring(dot + 1));
            if (f == null) Debug.LogWarning("Prefab " + file + ": cannot set " + target);
            else f.SetValue(c, Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
        }

        static void AddComponents(GameObject go, IEnumerable<string> names, string file)
        {
            foreach (string n in names)
            {
                Type t = FindType(n);
                if (t == null) Debug.LogWarning("Prefab " + file + ": no component type " + n);
                else if (go.GetComponent(t) == null) go.AddComponent(t);
            }
        }

        internal static GameObject Child(GameObject root, string path)
        {
            Transform t = root.transform;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // A component type by simple or full name, from the loaded assemblies.
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
                if (t != null) break;
            }
            return types[name] = t;
        }
    }
}
