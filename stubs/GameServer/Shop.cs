// Stand-in game server: the shop list (shp), an exchange (doe: price checked and paid, item
// granted) and in-app purchases (iap: c1 the product list; c2 verify, which never finds a payment).
// The shop list is built from the DB's items table by the rules in data/shop.json: each rule puts
// the items of one item type (or listed ids) on a shop tab st, priced in currency fid at the item's
// worth (its sell price sp, or the bits a pack holds) × mul / div (at least 1); items worth nothing
// are not sold.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Shop
    {
        public static void Refresh(Session s, ISFSObject q, SFSObject r)
        {
            r.PutUtfString("j", new JObject { ["c"] = new JArray(Rows(s.State)) }.ToString(Newtonsoft.Json.Formatting.None));
        }

        public static void Exchange(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            string tx = q.GetUtfString("tx") ?? "";
            int n = q.ContainsKey("q") ? q.GetInt("q") : 0;
            JObject row = Rows(st).FirstOrDefault(x => (string)x["id"] == tx);
            if (row == null || n < 1)
            {
                Server.Fail(r, "This offer is not in the shop");
                return;
            }
            if (!st.Take(u, (string)row["fid"], n * (int)row["fiq"]))
            {
                Server.Fail(r, "You cannot afford this");
                return;
            }
            st.Give(u, (string)row["tid"], n);
            r.PutUtfString("tx", tx);
            r.PutInt("q", n);
        }

        public static void Iap(Session s, ISFSObject q, SFSObject r)
        {
            if (q.GetInt("c") == 1) r.PutUtfString("j", new JObject { ["c"] = s.State.Data("iap") }.ToString(Newtonsoft.Json.Formatting.None));
            else Server.Fail(r, "The purchase was not paid");
        }

        // An item's worth in bits: its sell price, or for a pack without one the bits it holds.
        private static int Value(State st, JObject item)
        {
            int sp = (int?)item["sp"] ?? 0;
            JObject pack = st.Data("packs").OfType<JObject>().FirstOrDefault(p => (string)p["id"] == (string)item["id"]);
            return sp > 0 || pack == null ? sp : State.ParseItems((string)pack["r"]).Where(kv => kv.Key == State.Bit).Sum(kv => kv.Value);
        }

        // P_Shop rows {id, fid, fiq, tid, tiq, t, dop, dc, st}; t 2 = always on sale.
        private static List<JObject> Rows(State st)
        {
            List<JObject> rows = new List<JObject>();
            foreach (JObject rule in st.Data("shop").OfType<JObject>())
            {
                string[] ids = ((string)rule["ids"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (JObject item in st.Table("items").OfType<JObject>())
                {
                    string id = (string)item["id"];
                    if (ids.Length > 0 ? !ids.Contains(id) : (int?)item["t"] != (int?)rule["type"]) continue;
                    int value = Value(st, item);
                    if (value == 0) continue;
                    int price = Math.Max(1, value * ((int?)rule["mul"] ?? 1) / ((int?)rule["div"] ?? 1));
                    rows.Add(new JObject
                    {
                        ["id"] = rule["st"] + "-" + id, ["fid"] = rule["fid"], ["fiq"] = price, ["tid"] = id, ["tiq"] = 1,
                        ["t"] = 2, ["dop"] = 0L, ["dc"] = 0L, ["st"] = rule["st"],
                    });
                }
            }
            return rows;
        }
    }
}
