// Stand-in for the platform SDK's PlatformJSON: a small JSON object (string keys) over Newtonsoft's JObject.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class PlatformJSON
{
    readonly JObject obj;

    public PlatformJSON() { obj = new JObject(); }

    public PlatformJSON(string json) { obj = JObject.Parse(json); }

    public object this[string key]
    {
        get
        {
            JToken t = obj[key];
            JValue v = t as JValue;
            return v != null ? v.Value : t;
        }
        set { obj[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value); }
    }

    public string serialized
    {
        get { return obj.ToString(Formatting.None); }
    }

    public string ToString(string key)
    {
        return (string)obj[key];
    }
}
