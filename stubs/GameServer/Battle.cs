// Stand-in game server: PvE battles (bs) and the fight both kinds of battle share (Fight).
// The server owns the battle: its clock, each gyro's HP (from the DB's gyroDetails) and the waves.
// ENTER (c6) spends the stage's energy and sends the enemies; BEGIN (c1) starts the clock; a cast
// (c5) is answered with what each of the skill's details does (damage, armor, invincibility) and
// the cooldown (c10) is pushed when it runs out; a potion (c11) and the HP stat (c13) read and
// change the player's HP. When an enemy falls the next wave is pushed (c9) after the stage's wave
// delay; the last one falling, the player's HP running out, the clock running out or the player
// quitting (c2) ends the battle with END (c2): a win adds the stage's drops, records the stage
// (which unlocks the next) and advances the counters.
// The engine simulates no physics, so collisions (c7, c8) never come: damage comes from skills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Battle
    {
        public const string TutorialStage = "SE999"; // TutorialManager.OnClick512aClickBattle: no timer there
        private const string TutorialKit = "IM047,2;IM048,2"; // what the tutorial's win adds besides the drops (GameManager.SetDefaultItem)
        private const int SecondsPerWave = 60;         // the battle length the client gives a shadow battle (GameManager.ProcessShadowFight)

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            int c = q.GetInt("c");
            if (c == 6)
                Enter(s.State, s.User, q.GetUtfString("sid") ?? "", r);
            else
                Fight.Act(s.User, "bs", c, q, r);
        }

        private static void Enter(State st, User u, string sid, SFSObject r)
        {
            JObject stage = st.Row("stages", "id", sid);
            string need = stage == null ? "" : ((string)stage["u"] ?? "-1").Split(';')[0];
            int rank = stage == null ? 0 : (int)stage["rk"], cost = stage == null ? 0 : (int)stage["ct"];
            st.Regen(u);
            if (stage == null || st.Row("gyroDetails", "id", u.Gyro) == null)
                Server.Fail(r, "This stage cannot be played");
            else if (need != "-1" && !u.Stages.ContainsKey(need))
                Server.Fail(r, "This stage is locked");
            else if (rank > 1 && !u.Gyros.Any(g => (int?)st.Row("gyroDetails", "id", g)?["rk"] == rank))
                Server.Fail(r, "You need a gyro of this rank");
            else if (u.Energy < cost)
                Server.Fail(r, "Not enough energy");
            if (r.GetInt("s") == 0) return;

            u.Energy -= cost;
            if (cost > 0) Activity.Advance(st, u, Activity.Mission, 2, cost); // SPEND_ENERGY
            string[] enemies = ((string)stage["eids"]).Split(';');
            int seconds = sid == TutorialStage ? 0 : SecondsPerWave * enemies.Length;
            Fight f = new Fight(st, u, "bs", sid, enemies, seconds, (int?)stage["de"] ?? 0);
            f.OnEnd = (win, j, end) => Result(st, u, stage, f, win, j);
            u.InBattle = true;

            r.PutInt("d", seconds);
            r.PutUtfString("sid", sid);
            r.PutUtfString("re", State.ItemsString(Drops(st, sid).Select(d => new KeyValuePair<string, int>((string)d["iid"], (int)d["q"]))));
            r.PutUtfString("en", string.Join(";", enemies));
            // Every wave's enemy at its plain stats (N_StatMultiplier: v 1 of IND).
            JArray m = new JArray(enemies.Select((g, i) => new JObject { ["i"] = i, ["gid"] = g, ["nsm"] = new JObject { ["v"] = 1.0, ["s"] = 19 } }));
            r.PutUtfString("psm", new JObject { ["c"] = m }.ToString(Newtonsoft.Json.Formatting.None));
        }

        // END of a PvE battle: a win rolls and adds the stage's drops and records the stage.
        private static void Result(State st, User u, JObject stage, Fight f, bool win, JObject j)
        {
            string sid = (string)stage["id"];
            u.InBattle = false;
            List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();
            int[] record;
            if (win)
            {
                items = Roll(st, sid);
                st.GiveAll(u, items);
                if (!u.Stages.TryGetValue(sid, out record))
                {
                    u.Stages[sid] = record = new int[2];
                    if (sid == TutorialStage) st.GiveAll(u, State.ParseItems(TutorialKit));
                }
                record[0]++;
                bool boss = (int)stage["t"] == 2;
                Activity.Advance(st, u, Activity.Achievement, boss ? 2 : 3, 1); // CLEAR_BOSS_STAGE / CLEAR_NORMAL_STAGE
                Activity.Advance(st, u, Activity.Mission, boss ? 5 : 3, 1);     // CLEAR_BOSS_MODE / CLEAR_NORMAL_MODE
                if (sid == TutorialStage) UserActivity.Step(st, u, 3);
            }
            else if (u.Stages.TryGetValue(sid, out record)) record[1]++;
            int defeated = win ? f.Enemies.Length : f.Wave;
            if (defeated > 0) Activity.Advance(st, u, Activity.Achievement, 12, defeated); // DEFEAT_ENEMIES_PVE
            j["its"] = State.ItemArray(items);
        }

        private static IEnumerable<JObject> Drops(State st, string sid)
        {
            JObject header = st.Row("stageDropHeaders", "sid", sid);
            return header == null ? Enumerable.Empty<JObject>()
                : st.Table("stageDropDetails").OfType<JObject>().Where(d => (int)d["hid"] == (int)header["id"]);
        }

        // Each drop comes with its chance r (percent); then at least min and at most max drops,
        // the likeliest first.
        private static List<KeyValuePair<string, int>> Roll(State st, string sid)
        {
            JObject header = st.Row("stageDropHeaders", "sid", sid);
            List<JObject> all = Drops(st, sid).OrderByDescending(d => (int)d["r"]).ToList();
            List<JObject> got = all.Where(d => Fight.Dice.Next(100) < (int)d["r"]).ToList();
            int min = header == null ? 0 : (int)header["min"], max = header == null ? 0 : (int)header["max"];
            foreach (JObject d in all.Except(got).ToList())
                if (got.Count < min) got.Add(d);
            return got.Take(max).Select(d => new KeyValuePair<string, int>((string)d["iid"], (int)d["q"])).ToList();
        }
    }

    // One gyro in a fight, with its stats from gyroDetails.
    public class Fighter
    {
        public readonly string[] Skills;
        public readonly int MaxHp;
        public int Hp, Told, Atk, Armor; // Told: the HP the client shows, as the server's answers moved it
        public DateTime InvincibleUntil;
        public readonly Dictionary<string, DateTime> ReadyAt = new Dictionary<string, DateTime>();

        public Fighter(JObject g)
        {
            Skills = ((string)g["s"] ?? "").Split(',');
            Hp = Told = MaxHp = (int)g["hp"];
            Atk = (int)g["atk"];
            Armor = (int)g["amr"];
        }
    }

    // A running battle of one user against the waves of enemies: its clock, HP and results.
    // Index -1 is the player, k+1 the enemy of wave k (as the client numbers them).
    public class Fight
    {
        public const int Player = -1;
        private const float WaveIntermission = 4.5f; // the client's 0.5 s wave change and 4 s start sign, with its clock stopped
        public static readonly Random Dice = new Random();
        private static readonly Dictionary<User, Fight> fights = new Dictionary<User, Fight>();

        private readonly State St;
        private readonly User U;
        private readonly string Cmd, StageId;
        public readonly string[] Enemies;
        private readonly Dictionary<int, Fighter> Side = new Dictionary<int, Fighter>();
        public Action<bool, JObject, SFSObject> OnEnd; // adds its results to END (N_BattleResult j, and the END message)
        public int Wave;
        private readonly int seconds, waveDelay;
        private bool begun, over, falling;
        private DateTime start, deadline;
        private int dealt, taken;
        private readonly List<Timer> timers = new List<Timer>();

        public Fight(State st, User u, string cmd, string stageId, string[] enemies, int seconds, int waveDelay)
        {
            St = st;
            U = u;
            Cmd = cmd;
            StageId = stageId;
            Enemies = enemies;
            this.seconds = seconds;
            this.waveDelay = waveDelay;
            Side[Player] = new Fighter(st.Row("gyroDetails", "id", u.Gyro));
            Side[1] = new Fighter(st.Row("gyroDetails", "id", enemies[0]));
            Fight old;
            if (fights.TryGetValue(u, out old)) old.Stop();
            fights[u] = this;
        }

        // The requests of a running battle, the same for bs and b1.
        public static void Act(User u, string cmd, int c, ISFSObject q, SFSObject r)
        {
            Fight f;
            if (!fights.TryGetValue(u, out f) || f.Cmd != cmd)
            {
                Server.Fail(r, "You are not in a battle");
                return;
            }
            int i = q.ContainsKey("i") ? q.GetInt("i") : 0;
            switch (c)
            {
                case 1:
                    f.Begin(r);
                    break;
                case 2:
                    f.End(false, r); // the player quits
                    break;
                case 5:
                    f.Cast(i, q.GetUtfString("skid") ?? "", r);
                    break;
                case 11:
                    f.UseItem(q.GetUtfString("ii") ?? "", r);
                    break;
                case 13:
                    f.GetStat(i, q.ContainsKey("st") ? q.GetInt("st") : 0, r);
                    break;
                default:
                    Server.Fail(r, "Unknown battle command");
                    break;
            }
        }

        private Fighter Enemy { get { return Side[Wave + 1]; } }

        private void Begin(SFSObject r)
        {
            if (begun)
            {
                Server.Fail(r, "The battle has begun");
                return;
            }
            begun = true;
            start = DateTime.UtcNow;
            // END comes a second before the client's own countdown would end it.
            deadline = start.AddSeconds(seconds - 1);
            if (seconds > 0) Clock();
            if (Cmd == "bs") r.PutUtfString("sid", StageId);
        }

        private void Clock()
        {
            Later((deadline - DateTime.UtcNow).TotalSeconds, () =>
            {
                if (DateTime.UtcNow < deadline) Clock();
                else End(false, null);
            });
        }

        private void Cast(int actor, string skid, SFSObject r)
        {
            Fighter a;
            JObject header = St.Row("skillHeaders", "id", skid);
            DateTime now = DateTime.UtcNow, ready;
            if (!begun || over || (actor != Player && actor != Wave + 1) || !Side.TryGetValue(actor, out a) || a.Hp <= 0 || header == null || !a.Skills.Contains(skid))
            {
                Server.Fail(r, "This skill cannot be cast now");
                return;
            }
            if (a.ReadyAt.TryGetValue(skid, out ready) && ready > now)
            {
                Server.Fail(r, "This skill is cooling down");
                return;
            }
            int cd = (int)header["cd"];
            a.ReadyAt[skid] = now.AddSeconds(cd);
            int other = actor == Player ? Wave + 1 : Player;
            JArray stats = new JArray(), effects = new JArray();
            foreach (JObject d in St.Table("skillDetails").OfType<JObject>().Where(d => (string)d["h"] == skid))
            {
                int target = (int)d["ta"] == 1 ? actor : other; // targets: 1 self, 2 enemy
                Fighter t = Side[target];
                string sdi = (string)d["id"];
                switch ((int)d["e"]) // skillEffects: 1 buff, 2 damage, 3 invincible
                {
                    case 1:
                        // Raises the target's armor by its own armor for half the cooldown.
                        int bonus = t.Armor;
                        t.Armor += bonus;
                        Later(cd / 2f, () => t.Armor -= bonus);
                        stats.Add(Stat(7, bonus, cd / 2f, sdi, target)); // ARMOR
                        break;
                    case 2:
                        // A hit of the actor's attack for each second of the skill's cooldown, less the target's armor.
                        int damage = t.InvincibleUntil > now ? 0 : Math.Min(t.Hp, Math.Max(1, a.Atk * cd - t.Armor));
                        t.Hp -= damage;
                        t.Told -= damage;
                        if (target == Player) taken += damage;
                        else dealt += damage;
                        stats.Add(Stat(16, damage, 0, sdi, target)); // DAMAGE
                        break;
                    case 3:
                        t.InvincibleUntil = now.AddSeconds(cd / 2f);
                        effects.Add(Stat(3, 0, cd / 2f, sdi, target)); // INVINCIBLE
                        break;
                }
            }
            r.PutUtfString("j", new JObject { ["code"] = 0, ["msg"] = "", ["stats"] = stats, ["effects"] = effects }.ToString(Newtonsoft.Json.Formatting.None));
            if (actor == Player)
                Later(cd, () =>
                {
                    SFSObject ready = Reply(10);
                    ready.PutUtfString("skid", skid);
                    Push(ready);
                });
            Fell();
        }

        // After a hit: the player falling loses; an enemy falling brings the next wave after the
        // stage's wave delay, or wins after the last one.
        private void Fell()
        {
            if (Side[Player].Hp <= 0) Later(0, () => End(false, null));
            else if (Enemy.Hp <= 0 && !falling)
            {
                falling = true;
                if (Wave + 1 >= Enemies.Length) Later(0, () => End(true, null));
                else Later(waveDelay, () =>
                {
                    Wave++;
                    Side[Wave + 1] = new Fighter(St.Row("gyroDetails", "id", Enemies[Wave]));
                    falling = false;
                    deadline = deadline.AddSeconds(WaveIntermission);
                    SFSObject next = Reply(9);
                    next.PutInt("i", Wave);
                    Push(next);
                });
            }
        }

        // A potion the player has equipped: data/potions.json gives its stat and value.
        private void UseItem(string id, SFSObject r)
        {
            JObject potion = St.Data("potions").OfType<JObject>().FirstOrDefault(p => (string)p["id"] == id);
            Fighter p = Side[Player];
            if (!begun || over || potion == null || !U.Potions.Contains(id) || !St.Take(U, id, 1))
            {
                Server.Fail(r, "This item cannot be used now");
                return;
            }
            int stat = (int)potion["st"], v = (int)potion["v"];
            if (stat == 5)
            {
                v = Math.Min(v, p.MaxHp - p.Hp); // HP: heals up to the gyro's full HP
                p.Hp += v;
                p.Told += v;
            }
            else if (stat == 1) p.Atk += v;
            else if (stat == 7) p.Armor += v;
            r.PutInt("st", stat);
            r.PutInt("v", v);
            r.PutUtfString("ii", id);
        }

        // The HP stat (5) of a gyro of the battle: the HP it gained that the client has not been told
        // of (the client adds the answer after a potion and for a heal over time, GameManager's N_Stat branch).
        private void GetStat(int index, int stat, SFSObject r)
        {
            Fighter g;
            if (stat != 5 || !Side.TryGetValue(index, out g))
            {
                Server.Fail(r, "Unknown stat");
                return;
            }
            r.PutInt("st", stat);
            r.PutInt("v", g.Hp - g.Told);
            r.PutInt("i", index);
            g.Told = g.Hp;
        }

        // END, pushed (r null) or as the reply to the player's quit.
        private void End(bool win, SFSObject r)
        {
            if (over) return;
            Stop();
            int bt = begun ? (int)(DateTime.UtcNow - start).TotalSeconds : 0;
            JObject j = new JObject { ["sid"] = StageId, ["r"] = win ? 1 : 0, ["bt"] = bt };
            SFSObject end = r ?? Reply(2);
            OnEnd(win, j, end);
            end.PutUtfString("j", j.ToString(Newtonsoft.Json.Formatting.None));
            end.PutUtfString("j1", new JObject { ["bt"] = bt, ["dd"] = dealt, ["dt"] = taken, ["hl"] = Side[Player].Hp }.ToString(Newtonsoft.Json.Formatting.None));
            if (r == null) Push(end);
        }

        private void Stop()
        {
            over = true;
            foreach (Timer t in timers) t.Dispose();
            timers.Clear();
            fights.Remove(U);
        }

        private static JObject Stat(int s, int v, float d, string sdi, int it)
        {
            return new JObject { ["v"] = v, ["s"] = s, ["d"] = d, ["sdi"] = sdi, ["it"] = it };
        }

        private SFSObject Reply(int c)
        {
            SFSObject o = new SFSObject();
            o.PutInt("c", c);
            o.PutInt("s", 1);
            return o;
        }

        private void Push(SFSObject o)
        {
            if (U.Session != null) U.Session.Push(Cmd, o);
        }

        // Runs an action of this battle later on the server's clock, while the battle goes on.
        private void Later(double seconds, Action action)
        {
            Timer t = null;
            t = new Timer(_ =>
            {
                lock (St)
                {
                    if (over || !timers.Remove(t)) return;
                    t.Dispose();
                    action();
                }
            });
            timers.Add(t);
            t.Change(TimeSpan.FromSeconds(Math.Max(0, seconds)), Timeout.InfiniteTimeSpan);
        }
    }
}
