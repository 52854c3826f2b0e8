// Stand-in game server: shadow (PvP) battles and the leaderboard (b1). Battles are not done yet:
// every other request is refused (s 0) so that nothing waits for an answer.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Shadow
    {
        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            int c = q.GetInt("c");
            if (c == 102 || c == 103) Ranking(s, c, r);
            else Server.Fail(r, "Shadow battles are not available yet");
        }

        // The leaderboard: c103 the ten best registered players by rating, c102 the player's own entry,
        // as N_ShadowBattleInformation(s) {uid, r rating, rp place, geid, n, ain}.
        public static void Ranking(Session s, int c, SFSObject r)
        {
            List<User> ranked = s.State.Users.Values.Where(u => u.Nick != "").OrderByDescending(u => u.Rating).ThenBy(u => u.Id).ToList();
            System.Func<User, JObject> entry = u => new JObject
            {
                ["uid"] = u.Id, ["r"] = u.Rating, ["rp"] = ranked.IndexOf(u) + 1, ["geid"] = u.Gyro, ["n"] = u.Nick, ["ain"] = u.Avatar,
            };
            JObject j = c == 103 ? new JObject { ["c"] = new JArray(ranked.Take(10).Select(entry)) } : entry(s.User);
            r.PutUtfString("j", j.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
