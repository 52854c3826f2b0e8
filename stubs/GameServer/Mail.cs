// Stand-in game server: mail between users (ml). c1 the inbox, c2 send (to a nickname, with up to
// the attachments N_Items; attachments cost crystals and leave the sender's inventory; the
// recipient is pushed c6), c3 read, c4 claim the attachments, c5 delete. c3–c5 name the mail by
// its id in "f" and are answered with that id in "m".
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Mail
    {
        private const int AttachmentCost = 150; // crystals, UiMailbox.SetAttachment

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            int c = q.GetInt("c");
            if (c == 1)
            {
                JArray list = new JArray(st.Mails.Where(m => m.To == u.Id).Select(m => new JObject
                {
                    ["id"] = m.Id, ["f"] = st.ById(m.From).Nick, ["t"] = u.Nick, ["su"] = m.Subject, ["bo"] = m.Body,
                    ["at"] = m.Attach, ["ca"] = m.At, ["r"] = m.Read,
                }));
                r.PutUtfString("j", new JObject { ["c"] = list }.ToString(Newtonsoft.Json.Formatting.None));
                return;
            }
            if (c == 2)
            {
                Send(st, u, q, r);
                return;
            }
            int id;
            Letter mail = int.TryParse(q.GetUtfString("f"), out id) ? st.Mails.FirstOrDefault(m => m.Id == id && m.To == u.Id) : null;
            if (mail == null || c < 3 || c > 5 || (c == 4 && (mail.Attach == "null" || mail.Read == 2)))
            {
                Server.Fail(r, "This mail cannot be used");
                return;
            }
            if (c == 3 && mail.Read == 0) mail.Read = 1;
            if (c == 4)
            {
                st.GiveAll(u, Items(mail.Attach));
                mail.Read = 2;
            }
            if (c == 5) st.Mails.Remove(mail);
            r.PutUtfString("m", id.ToString());
        }

        private static void Send(State st, User u, ISFSObject q, SFSObject r)
        {
            User to = st.ByNick(q.GetUtfString("t"));
            List<KeyValuePair<string, int>> items = Items(q.GetUtfString("j"));
            int v;
            string error = to == null || to == u ? "Player not found"
                : to.Relations.TryGetValue(u.Id, out v) && v == -2 ? "This player does not accept your mail"
                : string.IsNullOrEmpty(q.GetUtfString("su")) ? "A mail needs a subject"
                : items.Any(i => i.Value < 1 || i.Key == State.Crystal || st.Count(u, i.Key) < items.Where(x => x.Key == i.Key).Sum(x => x.Value)) ? "You do not have these items"
                : items.Count > 0 && u.Crystals < AttachmentCost ? "Not enough crystals"
                : null;
            if (error != null)
            {
                Server.Fail(r, error);
                return;
            }
            foreach (KeyValuePair<string, int> i in items) st.Take(u, i.Key, i.Value);
            if (items.Count > 0) st.Take(u, State.Crystal, AttachmentCost);
            st.Mails.Add(new Letter
            {
                Id = st.NextMailId++, From = u.Id, To = to.Id, Subject = q.GetUtfString("su"), Body = q.GetUtfString("bo") ?? "",
                Attach = items.Count > 0 ? State.NItems(items) : "null", At = State.NowMs,
            });
            if (to.Session != null)
            {
                SFSObject o = new SFSObject();
                o.PutInt("c", 6);
                o.PutInt("s", 1);
                o.PutUtfString("f", u.Nick);
                to.Session.Push("ml", o);
            }
        }

        // N_Items JSON (or "null") → pairs.
        private static List<KeyValuePair<string, int>> Items(string json)
        {
            JObject o = Login.Parse(json == "null" ? null : json);
            JArray c = o == null ? null : o["c"] as JArray;
            return c == null ? new List<KeyValuePair<string, int>>()
                : c.OfType<JObject>().Select(i => new KeyValuePair<string, int>((string)i["id"] ?? "", (int?)i["q"] ?? 0)).ToList();
        }
    }
}
