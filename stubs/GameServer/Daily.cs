// Stand-in game server: daily logins and news. The daily-login calendar (dai c1) is a cycle of the
// days in data/daily.json starting on the user's first login of the cycle; each day's reward is
// granted on the first post-login of that day (the j1 of r) or by su c7 in the tutorial. News (nws)
// is data/news.json without deleted (idd) or expired (ed, epoch ms) entries.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Daily
    {
        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            if (q.GetInt("c") != 1)
            {
                Server.Fail(r, "Unknown daily command");
                return;
            }
            State st = s.State;
            JArray days = st.Data("daily");
            DateTime start = Start(s.User, days.Count);
            JArray list = new JArray();
            for (int i = 0; i < days.Count; i++)
                list.Add(new JObject { ["id"] = i + 1, ["d"] = start.AddDays(i).ToString("yyyy-MM-dd"), ["r"] = days[i]["r"] });
            r.PutUtfString("j", new JObject { ["c"] = list }.ToString(Newtonsoft.Json.Formatting.None));
        }

        public static void News(Session s, ISFSObject q, SFSObject r)
        {
            long now = State.NowMs;
            JArray news = new JArray(s.State.Data("news").OfType<JObject>()
                .Where(n => !((bool?)n["idd"] ?? false) && (string.IsNullOrEmpty((string)n["ed"]) || long.Parse((string)n["ed"]) > now)));
            r.PutUtfString("j", new JObject { ["c"] = news }.ToString(Newtonsoft.Json.Formatting.None));
        }

        // Grants today's reward if not granted yet: returns it with its day number, or null. The
        // client adds the tutorial's reward (su c7) only when the tutorial is done, after the syncs of
        // the tutorial's battle, so the server holds it back till then (UserActivity.Step).
        public static string Grant(State st, User u, out int day)
        {
            day = 0;
            if (u.DailyLast == DateTime.Today) return null;
            JArray days = st.Data("daily");
            day = (DateTime.Today - Start(u, days.Count)).Days + 1;
            u.DailyLast = DateTime.Today;
            string reward = (string)days[day - 1]["r"];
            if (u.Tutorial < 8) u.DailyHeld = reward;
            else st.GiveAll(u, State.ParseItems(reward));
            Activity.Advance(st, u, Activity.Achievement, 1, 1); // DAILY_LOGIN
            return reward;
        }

        // Today's reward, granted now if it was not yet.
        public static string Today(State st, User u)
        {
            int day;
            Grant(st, u, out day);
            JArray days = st.Data("daily");
            return (string)days[(DateTime.Today - Start(u, days.Count)).Days]["r"];
        }

        // The first day of the user's current cycle; a new cycle starts once the last one has passed.
        private static DateTime Start(User u, int length)
        {
            DateTime today = DateTime.Today;
            if (u.DailyStart > today || (today - u.DailyStart).Days >= length) u.DailyStart = today;
            return u.DailyStart;
        }
    }
}
