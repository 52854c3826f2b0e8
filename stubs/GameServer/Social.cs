// Stand-in game server: friends (ss). Sync the own relations (c1), send a friend request (c2, pushed
// to the other as c2), accept (c3) or reject (c4) one, search players by nickname (c5), blacklist
// (c6, answered with all relations as c1), the incoming requests (c7), get (c8), remove (c9) and
// inspect a player (c12). Friends are pushed c10/c11 when a user comes online or goes offline.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Social
    {
        private const int Pending = 1, Friend = 2, Blacklist = -2; // Enums.SOCIAL_STATUS
        private const int SearchLimit = 20;

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            int c = q.GetInt("c");
            User t = q.ContainsKey("tid") ? st.ById(q.GetInt("tid")) : st.ByNick(q.GetUtfString("tn"));
            switch (c)
            {
                case 1:
                    r.PutUtfString("j", Relations(st, u));
                    return;
                case 5:
                    string text = (q.GetUtfString("tn") ?? "").ToLowerInvariant();
                    IEnumerable<User> found = st.Users.Values.Where(x => x != u && x.Nick != "" && text != "" && x.Nick.ToLowerInvariant().Contains(text));
                    r.PutUtfString("j", List(found.Take(SearchLimit).Select(x => Entry(x, Of(u, x)))));
                    return;
                case 7:
                    r.PutUtfString("j", List(st.Users.Values.Where(x => Of(x, u) == Pending && Of(u, x) != Blacklist).Select(x => Entry(x, Pending))));
                    return;
            }
            if (t == null || (t == u && c != 8 && c != 12)) // own profile may be inspected (UiHeader.ShowPlayerInfo)
            {
                Server.Fail(r, "Player not found");
                return;
            }
            bool ok = true;
            switch (c)
            {
                case 2:
                    ok = Of(u, t) == 0 && Of(t, u) == 0;
                    if (!ok) break;
                    u.Relations[t.Id] = Pending;
                    r.PutInt("id", t.Id); // no nickname: the client takes an ADD with one as a request to it
                    Push(t, 2, u);
                    break;
                case 3:
                    ok = Of(t, u) == Pending;
                    if (ok) u.Relations[t.Id] = t.Relations[u.Id] = Friend;
                    break;
                case 4:
                    ok = Of(t, u) == Pending && t.Relations.Remove(u.Id);
                    break;
                case 6:
                    u.Relations[t.Id] = Blacklist;
                    if (Of(t, u) != Blacklist) t.Relations.Remove(u.Id);
                    r.PutUtfString("j", Relations(st, u));
                    break;
                case 8:
                    break;
                case 9:
                    ok = Of(u, t) != 0;
                    if (ok && u.Relations[t.Id] == Friend) t.Relations.Remove(u.Id);
                    u.Relations.Remove(t.Id);
                    break;
                case 12:
                    r.PutUtfString("j", Inspect(st, t));
                    break;
                default:
                    Server.Fail(r, "Unknown social command");
                    return;
            }
            if (!ok) Server.Fail(r, "Not possible with this player");
        }

        // Tells the user's online friends that the user came online (c10) or went offline (c11).
        public static void Presence(State st, User u, bool online)
        {
            foreach (KeyValuePair<int, int> kv in u.Relations)
            {
                User f = st.ById(kv.Key);
                if (kv.Value == Friend && Of(f, u) == Friend) Push(f, online ? 10 : 11, u);
            }
        }

        private static void Push(User to, int c, User about)
        {
            if (to.Session == null) return;
            SFSObject o = new SFSObject();
            o.PutInt("c", c);
            o.PutInt("s", 1);
            o.PutInt("id", about.Id);
            o.PutUtfString("nn", about.Nick);
            to.Session.Push("ss", o);
        }

        // What a thinks of b: 2 friend, 1 request sent, -2 blacklisted, 0 nothing.
        private static int Of(User a, User b)
        {
            int v;
            return a != null && b != null && a.Relations.TryGetValue(b.Id, out v) ? v : 0;
        }

        // N_Social {nn, id, st, io, ain (string), lla}.
        private static JObject Entry(User x, int status)
        {
            return new JObject
            {
                ["nn"] = x.Nick, ["id"] = x.Id, ["st"] = status, ["io"] = x.Session != null ? 1 : 0,
                ["ain"] = x.Avatar.ToString(), ["lla"] = x.LastLogin,
            };
        }

        private static string Relations(State st, User u)
        {
            return List(u.Relations.Select(kv => Entry(st.ById(kv.Key), kv.Value)));
        }

        private static string List(IEnumerable<JObject> entries)
        {
            return new JObject { ["c"] = new JArray(entries) }.ToString(Newtonsoft.Json.Formatting.None);
        }

        // N_UserInspect {id, nn, ain, g, ac, tb, w, wr (per mille), r (rank by rating), rt}.
        private static string Inspect(State st, User t)
        {
            return new JObject
            {
                ["id"] = t.Id, ["nn"] = t.Nick, ["ain"] = t.Avatar, ["g"] = t.Gyro, ["ac"] = string.Join(";", t.Chips),
                ["tb"] = t.Battles, ["w"] = t.Wins, ["wr"] = t.Battles == 0 ? 0 : t.Wins * 1000 / t.Battles,
                ["r"] = 1 + st.Users.Values.Count(x => x.Rating > t.Rating), ["rt"] = t.Rating,
            }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
