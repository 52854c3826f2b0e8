// Stand-in's own framing between the Sfs2X stand-in and stubs/GameServer (no SmartFox equivalent):
// one JSON object per line, {"a": action, "c": command or name, "m": text, "o": typed SFSObject}.
// Actions: client→server login, ext, join, ping; server→client login, login_error, ext, join_error,
// pong, mod (moderator message), lost (the reason the server is about to close the connection).
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace Sfs2X.Core
{
    public class WireMessage
    {
        public string A, C, M;
        public SFSObject O;

        public WireMessage(string a, string c = null, string m = null, SFSObject o = null) { A = a; C = c; M = m; O = o; }

        public string ToLine()
        {
            JObject j = new JObject { ["a"] = A };
            if (C != null) j["c"] = C;
            if (M != null) j["m"] = M;
            if (O != null) j["o"] = O.ToJObject();
            return j.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static WireMessage FromLine(string line)
        {
            JObject j = JObject.Parse(line);
            JObject o = j["o"] as JObject;
            return new WireMessage((string)j["a"], (string)j["c"], (string)j["m"], o == null ? null : SFSObject.FromJObject(o));
        }
    }
}
