// Stand-in for SmartFox 2X's Sfs2X.Entities.Data (ISFSObject, SFSObject, SFSDataWrapper, SFSDataType):
// a typed key/value bag. ToJson writes each value with its type ({"k":{"t":"INT","v":5}}), so a
// long stays a long and a bool a bool when it crosses the wire (see WireMessage).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Sfs2X.Entities.Data
{
    /// <summary>
    /// Five types only; SmartFox's SFSDataType also has null, byte, short, float, double, text,
    /// class and array types.
    /// </summary>
    public enum SFSDataType { BOOL, INT, LONG, UTF_STRING, SFS_OBJECT }

    public class SFSDataWrapper
    {
        public SFSDataWrapper(SFSDataType type, object data) { Type = type; Data = data; }
        public SFSDataType Type { get; private set; }
        public object Data { get; private set; }
    }

    /// <summary>
    /// Read side only; SmartFox's ISFSObject also declares the Put methods, GetSFSObject and the
    /// array getters.
    /// </summary>
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        bool GetBool(string key);
        int GetInt(string key);
        long GetLong(string key);
        string GetUtfString(string key);
        string ToJson();
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();

        public void Put(string key, SFSDataWrapper val) { data[key] = val; }
        public void PutInt(string key, int val) { Put(key, new SFSDataWrapper(SFSDataType.INT, val)); }
        public void PutLong(string key, long val) { Put(key, new SFSDataWrapper(SFSDataType.LONG, val)); }
        public void PutBool(string key, bool val) { Put(key, new SFSDataWrapper(SFSDataType.BOOL, val)); }
        public void PutUtfString(string key, string val) { Put(key, new SFSDataWrapper(SFSDataType.UTF_STRING, val)); }

        public bool ContainsKey(string key) { return data.ContainsKey(key); }
        // Like the real client, a missing key throws for value types and gives null for strings.
        public bool GetBool(string key) { return Convert.ToBoolean(data[key].Data); }
        public int GetInt(string key) { return Convert.ToInt32(data[key].Data); }
        public long GetLong(string key) { return Convert.ToInt64(data[key].Data); }
        public string GetUtfString(string key)
        {
            SFSDataWrapper w;
            return data.TryGetValue(key, out w) && w.Data != null ? w.Data.ToString() : null;
        }

        public string ToJson() { return ToJObject().ToString(Newtonsoft.Json.Formatting.None); }

        internal JObject ToJObject()
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, SFSDataWrapper> kv in data)
            {
                object v = kv.Value.Data;
                JToken t = v is SFSObject ? ((SFSObject)v).ToJObject() : (v == null ? JValue.CreateNull() : JToken.FromObject(v));
                o[kv.Key] = new JObject { ["t"] = kv.Value.Type.ToString(), ["v"] = t };
            }
            return o;
        }

        internal static SFSObject FromJObject(JObject o)
        {
            SFSObject s = new SFSObject();
            foreach (KeyValuePair<string, JToken> kv in o)
            {
                SFSDataType type = (SFSDataType)Enum.Parse(typeof(SFSDataType), (string)kv.Value["t"]);
                JToken v = kv.Value["v"];
                object val;
                switch (type)
                {
                    case SFSDataType.BOOL: val = (bool)v; break;
                    case SFSDataType.INT: val = (int)v; break;
                    case SFSDataType.LONG: val = (long)v; break;
                    case SFSDataType.SFS_OBJECT: val = FromJObject((JObject)v); break;
                    default: val = (string)v; break;
                }
                s.Put(kv.Key, new SFSDataWrapper(type, val));
            }
            return s;
        }
    }
}
