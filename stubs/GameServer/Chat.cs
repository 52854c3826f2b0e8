// Stand-in game server: chat (ch). c0 public to every other online player, c1 private to the one
// named in rid, c2 broadcast to all (it uses up one broadcast item). The sender's reply carries the
// message as the server stamped it (sender nickname, avatar, time); players who blacklisted the
// sender do not receive it.
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Chat
    {
        private const string BroadcastItem = "IM176"; // UiWorkshopMenu.UseToolsItem

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            int c = q.GetInt("c");
            JObject sent = Login.Parse(q.GetUtfString("j"));
            string text = sent == null ? "" : (string)sent["m"] ?? "";
            User to = c == 1 ? st.ByNick(sent == null ? null : (string)sent["rid"]) : null;
            string error = text == "" ? "Empty message"
                : c < 0 || c > 2 ? "Unknown chat command"
                : c == 1 && (to == null || to.Session == null || Blocks(to, u)) ? "This player cannot receive messages now"
                : c == 2 && !st.Take(u, BroadcastItem, 1) ? "You need a broadcast item"
                : null;
            if (error != null)
            {
                Server.Fail(r, error);
                return;
            }
            string chat = new JObject
            {
                ["sid"] = u.Nick, ["rid"] = to == null ? "" : to.Nick, ["m"] = text, ["ts"] = State.NowMs, ["ain"] = u.Avatar.ToString(),
            }.ToString(Newtonsoft.Json.Formatting.None);
            SFSObject o = new SFSObject();
            o.PutInt("c", c);
            o.PutInt("s", 1);
            o.PutUtfString("j", chat);
            if (to != null) to.Session.Push("ch", o);
            else foreach (Session x in s.Server.Online) if (x != s && !Blocks(x.User, u)) x.Push("ch", o);
            r.PutUtfString("j", chat);
        }

        private static bool Blocks(User a, User b)
        {
            int v;
            return a.Relations.TryGetValue(b.Id, out v) && v == -2;
        }
    }
}
