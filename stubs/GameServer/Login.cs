// Stand-in game server: login (LoginRequest), the post-login data and nickname registration (r),
// and the end of a session. A known uid gets its user back, a new uid a new user; a second login
// of the same uid kicks the first session.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Login
    {
        public const int Version = 28; // X_Client.VERSION: the default oldest version let in (State.RequiredVersion)

        // A new user's kit, as the tutorial implies: it converts a gyro data with the random
        // blueprint IM003 into the blueprint IM015 it then builds (UiWorkshopMenu.cs:3046), and
        // equips potion IM046 (the tutorial shows IM003 as 1 and IM046 as 5, DataViewManager.cs:150-165)
        // and an augmentation chip (the first of item type 9). The tutorial's stage SE999 drops the
        // same kit, as the client takes its win's rewards for the whole inventory (UiWinLosePopUp.cs:198-210).
        private const string StartItems = "IM003,1;IM061,1;IM046,5";
        private const string RenameTool = "IM175"; // UiWorkshopMenu.UseToolsItem

        public static void Handle(Session s, string uid, ISFSObject p)
        {
            State st = s.State;
            JObject login = Parse(p != null ? p.GetUtfString("j") : null);
            if (string.IsNullOrEmpty(uid) || login == null)
            {
                s.Send(new WireMessage("login_error", null, "Malformed login request"));
                return;
            }
            if (p.ContainsKey("v") && p.GetInt("v") < st.RequiredVersion)
            {
                s.Send(new WireMessage("login_error", null, "UPDATE_CLIENT|" + st.RequiredVersion));
                return;
            }
            if (s.User != null)
            {
                s.Send(new WireMessage("login_error", null, "Already logged in"));
                return;
            }
            User u;
            if (!st.Users.TryGetValue(uid, out u)) u = NewUser(st, uid);
            if (u.Session != null)
            {
                Session old = u.Session;
                old.User = null;
                old.Kick("dual_login");
            }
            u.Session = s;
            s.User = u;
            u.LastIp = s.Ip;
            u.LastLogin = State.NowMs;
            st.Regen(u);
            SFSObject data = new SFSObject();
            data.PutUtfString("j", PUser(u));
            data.PutInt("nc", 1); // every login is a new connection: the client asks for the post-login data
            s.Send(new WireMessage("login", u.Uid, u.Id.ToString(), data));
            Social.Presence(st, u, true);
        }

        public static void Disconnected(Session s)
        {
            User u = s.User;
            s.User = null;
            if (u == null || u.Session != s) return;
            u.Session = null;
            u.AdStarted = false;
            Social.Presence(s.State, u, false);
        }

        // r {pl:0} after login, or r {n, pl:1} to register the nickname (a registered player renames
        // with a rename tool, which the rename uses up; the nickname set comes back in msg): the user's
        // items, gyros and equipment, plus the daily-login reward (j1) the first time each day after the
        // tutorial (the tutorial asks for it with su c7).
        public static void PostLogin(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            if (q.ContainsKey("pl") && q.GetInt("pl") == 1)
            {
                string n = (q.GetUtfString("n") ?? "").Trim();
                if (n.Length < 4)
                {
                    Server.Fail(r, "A nickname needs at least 4 characters");
                    return;
                }
                if (st.ByNick(n) != null)
                {
                    Server.Fail(r, "That nickname is already taken");
                    return;
                }
                if (u.Nick != "" && !st.Take(u, RenameTool, 1))
                {
                    Server.Fail(r, "You need a rename tool");
                    return;
                }
                u.Nick = n;
                r.PutUtfString("msg", n);
            }
            List<KeyValuePair<string, int>> items = State.One(State.Bit, u.Bits);
            items.AddRange(State.One(State.Crystal, u.Crystals));
            items.AddRange(u.Items);
            JObject post = new JObject
            {
                ["Items"] = State.ItemsString(items),
                ["ItemsE"] = PotionsString(st, u),
                ["Gyros"] = string.Join(";", u.Gyros),
                ["GyrosE"] = u.Gyro,
                ["AugChipsE"] = string.Join(";", u.Chips),
            };
            r.PutUtfString("j", post.ToString(Newtonsoft.Json.Formatting.None));
            int day = 0;
            string reward = u.Tutorial < 8 ? null : Daily.Grant(st, u, out day);
            if (reward != null)
                r.PutUtfString("j1", new JObject { ["c"] = new JArray(day), ["r"] = reward }.ToString(Newtonsoft.Json.Formatting.None));
        }

        // P_User JSON.
        public static string PUser(User u)
        {
            return new JObject
            {
                ["id"] = u.Id, ["uid"] = u.Uid, ["n"] = u.Nick, ["b"] = u.Bits, ["lip"] = u.LastIp, ["pa"] = 0,
                ["e"] = u.Energy, ["lue"] = u.EnergyAt, ["ain"] = u.Avatar, ["ts"] = u.Tutorial, ["c"] = u.Crystals, ["nc"] = 1,
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        // Both potion slots as "id,q;id,q" (an empty slot is ",0").
        public static string PotionsString(State st, User u)
        {
            return string.Join(";", u.Potions.Select(p => p + "," + (p == "" ? 0 : st.Count(u, p))));
        }

        public static JObject Parse(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? null : JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }

        private static User NewUser(State st, string uid)
        {
            User u = st.NewUser(uid);
            foreach (KeyValuePair<string, int> kv in State.ParseItems(StartItems)) st.Give(u, kv.Key, kv.Value);
            JObject chip = st.Table("items").OfType<JObject>().FirstOrDefault(i => (int?)i["t"] == 9);
            if (chip != null) st.Give(u, (string)chip["id"], 1);
            return u;
        }
    }
}
