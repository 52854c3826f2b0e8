// Stand-in game server: server time (st) and user activity (su): sync with energy regeneration
// (c1), choose the starting gyro (c2), avatar (c3), tutorial step (c4), use an item (c5: open a pack,
// convert gyro data, build a blueprint, evolve with parts), sell an item (c6), today's daily reward (c7).
// The tutorial step the client never reports is advanced from the steps' own requests.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class UserActivity
    {
        private const string RandomBlueprint = "IM003", BlueprintPiece = "IM049";
        private const int PiecesPerBlueprint = 25;  // UiWorkshopMenu.cs:1514
        private const int GyroDataOffset = 46;      // gyro data id = blueprint id + 46 (DataManager.cs:73-91)
        private static readonly int[] EvolveParts = { 125, 200 }; // Kilo→Mega, Mega→Giga (UiManageGyroInfo.cs:69-70)

        public static void Time(Session s, ISFSObject q, SFSObject r)
        {
            r.PutLong("t", State.NowMs);
        }

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            switch (q.GetInt("c"))
            {
                case 1:
                    st.Regen(u);
                    r.PutUtfString("j", Login.PUser(u));
                    break;
                case 2:
                    ChooseGyro(st, u, q.ContainsKey("cg") ? q.GetInt("cg") : 0, r);
                    break;
                case 3:
                    if (!q.ContainsKey("ca") || q.GetInt("ca") < 1)
                    {
                        Server.Fail(r, "Unknown avatar");
                        break;
                    }
                    u.Avatar = q.GetInt("ca");
                    Step(st, u, 1);
                    break;
                case 4:
                    if (q.ContainsKey("ts")) Step(st, u, q.GetInt("ts"));
                    r.PutUtfString("j", Login.PUser(u));
                    break;
                case 5:
                    Use(st, u, q.GetUtfString("ii") ?? "", r);
                    break;
                case 6:
                    Sell(st, u, q.GetUtfString("ii") ?? "", q.ContainsKey("q") ? q.GetInt("q") : 0, r);
                    break;
                case 7:
                    r.PutUtfString("j", Daily.Today(st, u));
                    break;
                default:
                    Server.Fail(r, "Unknown user activity");
                    break;
            }
        }

        // Tutorial steps: 1 avatar, 2 gyro, 3 first battle won, 4 convert, 5 build, 6 chips, 7 potions, 8 done.
        // The daily reward held back during the tutorial is granted when it is done.
        public static void Step(State st, User u, int step)
        {
            if (u.Tutorial >= 8) return;
            u.Tutorial = Math.Max(u.Tutorial, Math.Min(step, 8));
            if (u.Tutorial < 8 || u.DailyHeld == null) return;
            st.GiveAll(u, State.ParseItems(u.DailyHeld));
            u.DailyHeld = null;
        }

        // The tutorial's pick (GyroListTutorial.intGyro) is the number of a Kilo gyro: 4 → GD004.
        private static void ChooseGyro(State st, User u, int number, SFSObject r)
        {
            string id = "GD" + number.ToString("D3");
            JObject g = st.Row("gyroDetails", "id", id);
            if (g == null || (int?)g["rk"] != 1 || (u.Gyros.Count > 0 && !(u.Gyros.Count == 1 && u.Gyros[0] == id)))
            {
                Server.Fail(r, "This gyro cannot be chosen");
                return;
            }
            st.AddGyro(u, id);
            u.Gyro = id;
            Step(st, u, 2);
            r.PutUtfString("m", id);
        }

        private static void Use(State st, User u, string id, SFSObject r)
        {
            JObject item = st.Item(id);
            if (item == null || st.Count(u, id) < 1)
            {
                Server.Fail(r, "You do not have this item");
                return;
            }
            List<KeyValuePair<string, int>> got = null;
            JObject pack = st.Data("packs").OfType<JObject>().FirstOrDefault(p => (string)p["id"] == id);
            int type = st.TypeOf(id);
            if (pack != null)
            {
                got = State.ParseItems((string)pack["r"]);
                st.Take(u, id, 1);
                st.GiveAll(u, got);
            }
            else if (id == BlueprintPiece || type == 8) got = Convert(st, u, id);
            else if (type == 6) got = Build(st, u, id);
            else if (type == 2) got = Evolve(st, u, id);
            if (got == null)
            {
                Server.Fail(r, "This item cannot be used now");
                return;
            }
            r.PutUtfString("j", State.NItems(got));
        }

        // Gyro data + the random blueprint → the gyro's blueprint; 25 pieces → a random blueprint.
        private static List<KeyValuePair<string, int>> Convert(State st, User u, string id)
        {
            if (id == BlueprintPiece)
            {
                if (!st.Take(u, id, PiecesPerBlueprint)) return null;
                st.Give(u, RandomBlueprint, 1);
                return State.One(RandomBlueprint, 1);
            }
            string blueprint = Offset(id, -GyroDataOffset);
            if (blueprint == null || st.Item(blueprint) == null || st.Count(u, RandomBlueprint) < 1) return null;
            st.Take(u, id, 1);
            st.Take(u, RandomBlueprint, 1);
            st.Give(u, blueprint, 1);
            Step(st, u, 4);
            return State.One(blueprint, 1);
        }

        // A blueprint builds its gyro's Kilo form; if that gyro is owned already it gives the gyro data instead.
        private static List<KeyValuePair<string, int>> Build(State st, User u, string id)
        {
            JObject header = st.Row("gyroHeaders", "b", id);
            if (header == null) return null;
            string h = (string)header["id"];
            JObject evo = st.Row("gyroEvos", "gh", h);
            JObject kilo = evo != null ? st.Row("gyroDetails", "id", (string)evo["kid"])
                : st.Table("gyroDetails").OfType<JObject>().FirstOrDefault(g => (string)g["h"] == h && (int?)g["rk"] == 1);
            if (kilo == null) return null;
            string gyro = (string)kilo["id"];
            string result = gyro;
            if (u.Gyros.Contains(gyro))
            {
                result = Offset(id, GyroDataOffset);
                if (result == null || st.Item(result) == null) return null;
            }
            st.Take(u, id, 1);
            st.Give(u, result, 1);
            Step(st, u, 5);
            return State.One(result, 1);
        }

        // Parts evolve an owned gyro one rank up (gyroEvos: kp/mp/gp are the parts, kid/mid/gid the gyros).
        private static List<KeyValuePair<string, int>> Evolve(State st, User u, string part)
        {
            foreach (JObject e in st.Table("gyroEvos").OfType<JObject>())
            {
                string from = null, to = null;
                int need = 0;
                if ((string)e["mp"] == part) { from = (string)e["kid"]; to = (string)e["mid"]; need = EvolveParts[0]; }
                else if ((string)e["gp"] == part) { from = (string)e["mid"]; to = (string)e["gid"]; need = EvolveParts[1]; }
                if (from == null || !u.Gyros.Contains(from) || u.Gyros.Contains(to) || st.Row("gyroDetails", "id", to) == null
                    || !st.Take(u, part, need)) continue;
                st.AddGyro(u, to);
                return State.One(to, 1);
            }
            return null;
        }

        // Sells q of an item for its sell price sp each; the reply carries the new bit total (GameManager.cs:2025).
        private static void Sell(State st, User u, string id, int q, SFSObject r)
        {
            JObject item = st.Item(id);
            if (item == null || q < 1 || id == State.Bit || id == State.Crystal || !st.Take(u, id, q))
            {
                Server.Fail(r, "You cannot sell this");
                return;
            }
            st.Give(u, State.Bit, ((int?)item["sp"] ?? 0) * q);
            r.PutUtfString("j", State.NItems(State.One(State.Bit, u.Bits)));
        }

        // "IM061" with offset -46 → "IM015".
        private static string Offset(string id, int offset)
        {
            int n;
            if (id.Length < 3 || !int.TryParse(id.Substring(2), out n) || n + offset < 1) return null;
            return id.Substring(0, 2) + (n + offset).ToString("D3");
        }
    }
}
