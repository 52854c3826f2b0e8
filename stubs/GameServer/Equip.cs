// Stand-in game server: equipment (eqp): sync (c1), equip a gyro (c2), the two potion slots (c3),
// the five augmentation-chip slots (c4: "-1" locked, "0" empty, or a chip id), and opening the next
// chip slot for its price in bits (c5).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Equip
    {
        // Price of the 3rd, 4th and 5th chip slot (UiWorkshopMenu.cs:1233-1252); the first two start open.
        private static readonly int[] SlotPrices = { 0, 0, 4096, 16000, 64000 };

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            switch (q.GetInt("c"))
            {
                case 1:
                    int slot = Array.IndexOf(u.Chips, "-1");
                    r.PutUtfString("j", new JObject
                    {
                        ["IE"] = Login.PotionsString(st, u), ["GE"] = u.Gyro, ["ACE"] = string.Join(";", u.Chips),
                        ["NSP"] = State.Bit + "," + (slot < 0 ? 0 : SlotPrices[slot]),
                    }.ToString(Newtonsoft.Json.Formatting.None));
                    break;
                case 2:
                    string g = q.GetUtfString("g") ?? "";
                    if (!u.Gyros.Contains(g))
                    {
                        Server.Fail(r, "You do not own this gyro");
                        break;
                    }
                    r.PutUtfString("o", u.Gyro);
                    u.Gyro = g;
                    r.PutUtfString("n", g);
                    UserActivity.Step(st, u, 8);
                    break;
                case 3:
                    string[] p = (q.GetUtfString("i") ?? "").Split(';');
                    Array.Resize(ref p, 2);
                    p = p.Select(x => x ?? "").ToArray();
                    if (p.Any(x => x != "" && (st.Count(u, x) < 1 || st.TypeOf(x) != 1)))
                    {
                        Server.Fail(r, "Only owned potions can be equipped");
                        break;
                    }
                    r.PutUtfString("o", string.Join(";", u.Potions));
                    u.Potions = p;
                    r.PutUtfString("n", string.Join(";", p));
                    UserActivity.Step(st, u, 7);
                    break;
                case 4:
                    string[] c = (q.GetUtfString("ac") ?? "").Split(';');
                    bool ok = c.Length == u.Chips.Length;
                    for (int i = 0; ok && i < c.Length; i++)
                    {
                        if (u.Chips[i] == "-1" || c[i] == "-1") ok = u.Chips[i] == c[i];
                        else if (c[i] != "0")
                            ok = st.Count(u, c[i]) >= c.Count(x => x == c[i]) && st.TypeOf(c[i]) == 9;
                    }
                    if (!ok)
                    {
                        Server.Fail(r, "These chips cannot be equipped");
                        break;
                    }
                    u.Chips = c;
                    r.PutUtfString("n", string.Join(";", c));
                    UserActivity.Step(st, u, 6);
                    break;
                case 5:
                    int next = Array.IndexOf(u.Chips, "-1");
                    if (next < 0 || !st.Take(u, State.Bit, SlotPrices[next]))
                    {
                        Server.Fail(r, next < 0 ? "All slots are open" : "Not enough bits");
                        break;
                    }
                    u.Chips[next] = "0";
                    // The client takes its reply code from ns (X_Client.cs:939): this command's own, 5.
                    r.PutInt("ns", 5);
                    break;
                default:
                    Server.Fail(r, "Unknown equipment command");
                    break;
            }
        }
    }
}
