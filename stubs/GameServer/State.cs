// Stand-in game server: its in-memory state. The game's DB tables (StreamingAssets/DB/*.json,
// {"c":[...]} with the short field names), game_matrix.json, the server's own data files
// (data/*.json, embedded), the users with their inventories, gyros, equipment, friends, counters,
// and the mails. Item helpers count, grant and take items the way the client books them:
// bits (IM001) and crystals (IM087) live in the user record, energy (IM002) is energy, gyros (GD…)
// are gyros, everything else is inventory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class User
    {
        public int Id;
        public string Uid, Nick = "", LastIp = "";
        public int Bits, Crystals, Energy, Avatar = 1, Tutorial;
        public long EnergyAt;   // epoch seconds the energy was last booked (P_User.lue)
        public long LastLogin;  // epoch ms
        public readonly Dictionary<string, int> Items = new Dictionary<string, int>();
        public readonly List<string> Gyros = new List<string>();
        public string Gyro = "";
        public string[] Potions = { "", "" };
        public string[] Chips = { "0", "0", "-1", "-1", "-1" };
        public readonly Dictionary<int, int> Relations = new Dictionary<int, int>(); // other id → 2 friend, 1 request sent, -2 blacklisted
        public readonly Dictionary<int, int> Counters = new Dictionary<int, int>(); // type*100+kind → count
        public readonly Dictionary<string, long> Claims = new Dictionary<string, long>(); // achievement/mission id → claimed at (ms)
        public int LastCounter;
        public DateTime MissionDay, DailyStart, DailyLast, AdsDay;
        public string DailyHeld; // today's reward, granted when the tutorial is done
        public int AdsCount;
        public bool AdStarted;
        public readonly Dictionary<string, int[]> Stages = new Dictionary<string, int[]>(); // stage id → {wins, losses}
        public bool InBattle, InShadow;
        public int Battles, Wins, Rating;
        public Session Session;
    }

    public class Letter
    {
        public int Id, From, To, Read;
        public string Subject, Body, Attach;
        public long At;
    }

    public class State
    {
        public const string Bit = "IM001", Energy = "IM002", Crystal = "IM087";
        public const int EnergyMax = 100, EnergyRegenSeconds = 180; // GameManager.cs:45, UserDataManager.AddEnergy

        public readonly Dictionary<string, JArray> Db = new Dictionary<string, JArray>();
        public readonly JObject GameMatrix;
        public readonly Dictionary<string, User> Users = new Dictionary<string, User>();
        public readonly List<Letter> Mails = new List<Letter>();
        public int NextUserId = 1, NextMailId = 1;
        public int RequiredVersion = Login.Version;
        public string Status = "";
        private readonly Dictionary<string, JArray> data = new Dictionary<string, JArray>();

        public State(string dbFolder)
        {
            if (Directory.Exists(dbFolder))
                foreach (string f in Directory.GetFiles(dbFolder, "*.json"))
                    Db[Path.GetFileNameWithoutExtension(f)] = (JArray)JObject.Parse(File.ReadAllText(f))["c"];
            string matrix = Path.Combine(dbFolder, "..", "..", "Resources", "raw_data", "game_matrix.json");
            GameMatrix = File.Exists(matrix) ? JObject.Parse(File.ReadAllText(matrix)) : new JObject();
        }

        public static long NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        public JArray Table(string name)
        {
            JArray t;
            return Db.TryGetValue(name, out t) && t != null ? t : new JArray();
        }

        public JObject Row(string table, string key, string value)
        {
            return Table(table).OfType<JObject>().FirstOrDefault(r => (string)r[key] == value);
        }

        public JObject Item(string id) { return Row("items", "id", id); }

        public int TypeOf(string id)
        {
            JObject i = Item(id);
            return i == null ? 0 : (int?)i["t"] ?? 0;
        }

        // The server's own data (data/<name>.json, {"c":[...]}), for what the DB tables do not hold.
        public JArray Data(string name)
        {
            JArray a;
            if (!data.TryGetValue(name, out a))
            {
                using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("data." + name))
                using (StreamReader r = new StreamReader(s))
                    a = (JArray)JObject.Parse(r.ReadToEnd())["c"];
                data[name] = a;
            }
            return a;
        }

        public User ById(int id) { return Users.Values.FirstOrDefault(u => u.Id == id); }

        public User ByNick(string nick)
        {
            return string.IsNullOrEmpty(nick) ? null : Users.Values.FirstOrDefault(u => string.Equals(u.Nick, nick, StringComparison.OrdinalIgnoreCase));
        }

        public User NewUser(string uid)
        {
            User u = new User { Id = NextUserId++, Uid = uid, Energy = EnergyMax, EnergyAt = NowMs / 1000, Rating = Shadow.StartRating };
            u.Bits = (int?)GameMatrix["initial_coin"] ?? 0;
            Users[uid] = u;
            return u;
        }

        // Energy grows by one every EnergyRegenSeconds up to EnergyMax, as the client counts it.
        public void Regen(User u)
        {
            long now = NowMs / 1000;
            if (u.Energy >= EnergyMax)
            {
                u.EnergyAt = now;
                return;
            }
            long n = (now - u.EnergyAt) / EnergyRegenSeconds;
            u.Energy = (int)Math.Min(EnergyMax, u.Energy + n);
            u.EnergyAt = u.Energy >= EnergyMax ? now : u.EnergyAt + n * EnergyRegenSeconds;
        }

        public int Count(User u, string id)
        {
            if (id == Bit) return u.Bits;
            if (id == Crystal) return u.Crystals;
            if (id.StartsWith("GD")) return u.Gyros.Contains(id) ? 1 : 0;
            int q;
            return u.Items.TryGetValue(id, out q) ? q : 0;
        }

        public void Give(User u, string id, int q)
        {
            if (q <= 0) return;
            if (id == Bit)
            {
                u.Bits += q;
                Activity.Advance(this, u, Activity.Mission, 6, q); // COLLECT_BITS
            }
            else if (id == Crystal) u.Crystals += q;
            else if (id == Energy) u.Energy = Math.Min(EnergyMax, u.Energy + q);
            else if (id.StartsWith("GD")) AddGyro(u, id);
            else if (Item(id) != null)
            {
                u.Items[id] = Count(u, id) + q;
                int type = TypeOf(id);
                if (type == 2) Activity.Advance(this, u, Activity.Mission, 7, q);  // COLLECT_PARTS
                if (type == 11) Activity.Advance(this, u, Activity.Mission, 10, q); // COLLECT_BATTLE_TOKEN
            }
        }

        public bool Take(User u, string id, int q)
        {
            if (q < 0 || Count(u, id) < q) return false;
            if (q == 0) return true;
            if (id == Bit) u.Bits -= q;
            else if (id == Crystal) u.Crystals -= q;
            else
            {
                u.Items[id] -= q;
                if (u.Items[id] == 0)
                {
                    u.Items.Remove(id);
                    for (int i = 0; i < u.Potions.Length; i++) if (u.Potions[i] == id) u.Potions[i] = "";
                    for (int i = 0; i < u.Chips.Length; i++) if (u.Chips[i] == id) u.Chips[i] = "0";
                }
            }
            return true;
        }

        public void AddGyro(User u, string id)
        {
            JObject g = Row("gyroDetails", "id", id);
            if (g == null || u.Gyros.Contains(id)) return;
            u.Gyros.Add(id);
            Activity.Advance(this, u, Activity.Achievement, 3 + ((int?)g["rk"] ?? 1), 1); // ACQUIRE_GYRO_KILO/MEGA/GIGA
            Activity.Advance(this, u, Activity.Achievement, 10, 1);                        // ACQUIRE_GYRO
        }

        public void GiveAll(User u, List<KeyValuePair<string, int>> items)
        {
            foreach (KeyValuePair<string, int> kv in items) Give(u, kv.Key, kv.Value);
        }

        // "IM001,100;IM046,5" → pairs (the item-list wire format of the game).
        public static List<KeyValuePair<string, int>> ParseItems(string s)
        {
            List<KeyValuePair<string, int>> l = new List<KeyValuePair<string, int>>();
            foreach (string part in (s ?? "").Split(';'))
            {
                string[] p = part.Split(',');
                int q;
                if (p.Length == 2 && p[0] != "" && int.TryParse(p[1], out q)) l.Add(new KeyValuePair<string, int>(p[0], q));
            }
            return l;
        }

        public static string ItemsString(IEnumerable<KeyValuePair<string, int>> items)
        {
            return string.Join(";", items.Select(kv => kv.Key + "," + kv.Value));
        }

        // N_Items JSON: {"c":[{"id","q"}]}.
        public static string NItems(IEnumerable<KeyValuePair<string, int>> items)
        {
            return Json(new JObject { ["c"] = ItemArray(items) });
        }

        // N_Item[]: [{"id","q"}].
        public static JArray ItemArray(IEnumerable<KeyValuePair<string, int>> items)
        {
            return new JArray(items.Select(kv => new JObject { ["id"] = kv.Key, ["q"] = kv.Value }));
        }

        public static string Json(JObject o) { return o.ToString(Newtonsoft.Json.Formatting.None); }

        public static List<KeyValuePair<string, int>> One(string id, int q)
        {
            return new List<KeyValuePair<string, int>> { new KeyValuePair<string, int>(id, q) };
        }
    }
}
