// Stand-in for UnityEngine's JsonUtility, with Unity's rules handed to Newtonsoft.Json: public and
// [SerializeField] fields only (no properties), in declaration order; enums as ints; nested classes,
// arrays and List<T>; a missing key keeps the constructed value (parameterless constructor, else an
// uninitialized object); unknown keys ignored; FromJson of null or "" and of an array type give null;
// ToJson writes null strings as "", null [Serializable] classes with their defaults and skips object,
// interface and UnityEngine.Object fields.
// Plain (non-[Serializable]) nested classes are serialized too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                foreach (FieldInfo f in Serialization.Fields(objectType))
                {
                    Type t = f.FieldType;
                    if (t == typeof(object) || t.IsInterface || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                        || typeof(IDictionary).IsAssignableFrom(t) || t.IsPointer) continue;
                    list.RemoveAll(m => m.Name == f.Name);
                    list.Add(f);
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                Type t = p.PropertyType;
                if (t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || Serializable(t))
                    p.ValueProvider = new EmptyValue(p.ValueProvider, t);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract)
                {
                    c.OverrideCreator = null;
                    c.DefaultCreator = () => Serialization.New(objectType);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }

        // A class marked [Serializable] (itself or a base class).
        static bool Serializable(Type t)
        {
            for (; t != null && t.IsClass && !t.IsAbstract; t = t.BaseType)
                if (t.IsSerializable && t != typeof(object)) return true;
            return false;
        }

        // Unity writes a null string as "", a null array or list as [] and a null [Serializable]
        // class as that class with its default values.
        sealed class EmptyValue : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public EmptyValue(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public object GetValue(object target) => inner.GetValue(target)
                ?? (type == typeof(string) ? "" : type.IsArray ? Array.CreateInstance(type.GetElementType(), 0)
                    : Serializable(type) ? Serialization.New(type) : Activator.CreateInstance(type));
            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }

        static readonly JsonSerializerSettings settings = Settings(), writeSettings = Settings();

        static JsonSerializerSettings Settings() => new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            // ToJson is also used for logging: a member that cannot be written is left out.
            writeSettings.Error = (sender, e) => e.ErrorContext.Handled = true;
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, writeSettings);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json) || type.IsArray || typeof(IList).IsAssignableFrom(type)) return null;
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
