// Stand-in game server: activities (act). Rewarded ads (c1 offer, c2 start, c3 end with the reward
// granted; data/ads.json is the day's sequence of rewards), achievements and daily missions with
// their counters (c4 list, c5 latest counter, c7 counters, c8/c9 claim, c10 claims, c11 missions;
// data/achievements.json, data/missions.json), stage records (c12), "in battle?" (c13), binding a
// guest account to a platform account (c442), the install-source flag (c443) and feedback (c911).
// Counters advance on the actions they count (Advance); the client is pushed act c5 with the new
// value and act c6 when an achievement or mission becomes complete. A counter's id is type*100+kind;
// an achievement's id is its counter's id, by which the client finds it to unlock (GameManager.cs:1768).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Activity
    {
        public const int Achievement = 1, Mission = 2; // N_Counter.ct

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            int c = q.GetInt("c");
            string id = q.GetUtfString("id") ?? "";
            switch (c)
            {
                case 1:
                case 2:
                case 3:
                    Ads(st, u, c, r);
                    break;
                case 4:
                    s.AchievementsLoaded = true;
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = st.Data("achievements") }));
                    break;
                case 5:
                    r.PutUtfString("j", State.Json(Counter(st, u, u.LastCounter == 0 ? Keys(st).FirstOrDefault() : u.LastCounter)));
                    break;
                case 7:
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = new JArray(Keys(st).Select(k => Counter(st, u, k))) }));
                    break;
                case 8:
                case 9:
                    Claim(st, u, c == 8 ? Achievement : Mission, id, r);
                    break;
                case 10:
                    Reset(st, u);
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = new JArray(u.Claims.Select(kv => new JObject { ["id"] = kv.Key, ["ca"] = kv.Value })) }));
                    break;
                case 11:
                    JArray missions = new JArray(st.Data("missions").OfType<JObject>().Select(m => new JObject(m) { ["d"] = DateTime.Today.ToString("yyyy-MM-dd") }));
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = missions }));
                    break;
                case 12:
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = new JArray(u.Stages.Select(kv => new JObject { ["sid"] = kv.Key, ["w"] = kv.Value[0], ["l"] = kv.Value[1] })) }));
                    break;
                case 13:
                    r.PutBool("bs", u.InBattle);
                    r.PutBool("bsf", u.InShadow);
                    break;
                case 442:
                    Bind(st, u, Login.Parse(q.GetUtfString("j")), r);
                    break;
                case 443:
                    // Interstitial ads are for guests: a user signed in with a platform account counts as from the store.
                    r.PutBool("ig", !u.Uid.EndsWith("-GA"));
                    break;
                case 911:
                    string f = q.GetUtfString("f") ?? "";
                    if (f == "") Server.Fail(r, "Empty feedback");
                    else Console.WriteLine("[GameServer] feedback from " + u.Nick + " (" + u.Id + "): " + f);
                    break;
                default:
                    Server.Fail(r, "Unknown activity");
                    break;
            }
        }

        // Adds to the user's counter of one kind of achievement (type 1) or mission (type 2).
        public static void Advance(State st, User u, int type, int kind, int add)
        {
            Reset(st, u);
            int key = type * 100 + kind, old;
            u.Counters.TryGetValue(key, out old);
            u.Counters[key] = old + add;
            u.LastCounter = key;
            Session s = u.Session;
            if (s == null || !s.AchievementsLoaded || !Keys(st).Contains(key)) return;
            s.Push("act", Reply(5, Counter(st, u, key)));
            if (Goals(st, type).Any(g => Kind(g, type) == kind && old < (int)g["q"] && old + add >= (int)g["q"] && !u.Claims.ContainsKey((string)g["id"])))
                s.Push("act", Reply(6, Counter(st, u, key)));
        }

        private static void Ads(State st, User u, int c, SFSObject r)
        {
            if (u.AdsDay != DateTime.Today)
            {
                u.AdsDay = DateTime.Today;
                u.AdsCount = 0;
            }
            JArray ads = st.Data("ads");
            if (u.AdsCount >= ads.Count || (c == 3 && !u.AdStarted))
            {
                Server.Fail(r, c == 3 ? "No video was started" : "No more videos today");
                return;
            }
            JObject offer = new JObject { ["c"] = u.AdsCount, ["iid"] = ads[u.AdsCount]["iid"], ["q"] = ads[u.AdsCount]["q"] };
            u.AdStarted = c == 2;
            if (c == 3)
            {
                st.Give(u, (string)offer["iid"], (int)offer["q"]);
                offer["c"] = ++u.AdsCount;
            }
            if (c != 2) r.PutUtfString("j", State.Json(offer));
        }

        private static void Claim(State st, User u, int type, string id, SFSObject r)
        {
            Reset(st, u);
            JObject g = Goals(st, type).FirstOrDefault(x => (string)x["id"] == id);
            int count;
            u.Counters.TryGetValue(g == null ? 0 : type * 100 + Kind(g, type), out count);
            if (g == null || u.Claims.ContainsKey(id) || count < (int)g["q"])
            {
                Server.Fail(r, "This reward cannot be claimed");
                return;
            }
            u.Claims[id] = State.NowMs;
            List<KeyValuePair<string, int>> items = State.ParseItems((string)g[type == Achievement ? "r" : "sr"]);
            st.GiveAll(u, items);
            r.PutUtfString("j", State.NItems(items));
        }

        // A guest account (uid ending "-GA") moves to the platform account of the N_Login sent.
        private static void Bind(State st, User u, JObject login, SFSObject r)
        {
            string uid = login == null ? "" : (string)login["u"] ?? "";
            if (!u.Uid.EndsWith("-GA") || uid == "" || uid.EndsWith("-GA") || st.Users.ContainsKey(uid))
            {
                Server.Fail(r, "This account cannot be bound");
                return;
            }
            st.Users.Remove(u.Uid);
            u.Uid = uid;
            st.Users[uid] = u;
            r.PutUtfString("j", State.Json(login));
        }

        // Missions count per day: a new day clears their counters and claims.
        private static void Reset(State st, User u)
        {
            if (u.MissionDay == DateTime.Today) return;
            u.MissionDay = DateTime.Today;
            foreach (int k in u.Counters.Keys.Where(k => k / 100 == Mission).ToList()) u.Counters.Remove(k);
            foreach (JObject m in Goals(st, Mission)) u.Claims.Remove((string)m["id"]);
        }

        private static IEnumerable<JObject> Goals(State st, int type)
        {
            return st.Data(type == Achievement ? "achievements" : "missions").OfType<JObject>();
        }

        private static int Kind(JObject goal, int type) { return (int)goal[type == Achievement ? "tid" : "t"]; }

        // The counter keys the goals use (type*100 + kind), so the client gets every counter it shows.
        private static IEnumerable<int> Keys(State st)
        {
            return Goals(st, Achievement).Select(g => Achievement * 100 + Kind(g, Achievement))
                .Concat(Goals(st, Mission).Select(g => Mission * 100 + Kind(g, Mission))).Distinct();
        }

        private static JObject Counter(State st, User u, int key)
        {
            int c;
            u.Counters.TryGetValue(key, out c);
            return new JObject { ["id"] = key, ["t"] = key % 100, ["c"] = c, ["ct"] = key / 100 };
        }

        private static SFSObject Reply(int c, JObject counter)
        {
            SFSObject o = new SFSObject();
            o.PutInt("c", c);
            o.PutInt("s", 1);
            o.PutUtfString("j", State.Json(counter));
            return o;
        }
    }
}
