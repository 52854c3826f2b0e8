// Stand-in game server: shadow battles (b1), fought against the recorded gyro of another player,
// and their leaderboard. Rewards by rank (c101, data/shadowRewards.json), the player's rating and
// place (c102), the top 10 (c103), the current opponent with the rating at stake (c104), a new
// opponent (c105: free refreshes each day, then bits). ENTER (c6) fights the opponent's gyro for 60 s
// (the length the client counts); the rest of the battle is the shared Fight. END adds the rating
// won or lost (Elo) and battle tokens on a win.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Shadow
    {
        public const int StartRating = 500; // the floor of the first tier (DataViewManager.GetRatingPVPTier)
        private const string Token = "IM174";
        private const int FreeRefreshes = 3, RefreshPrice = 100, TokensPerWin = 10, Seconds = 60, K = 30;

        private class Ladder
        {
            public User Opponent;
            public DateTime Day;
            public int Free;
        }

        private static readonly Dictionary<User, Ladder> ladders = new Dictionary<User, Ladder>();

        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            State st = s.State;
            User u = s.User;
            int c = q.GetInt("c");
            Ladder l = Of(u);
            switch (c)
            {
                case 101:
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = st.Data("shadowRewards") }));
                    break;
                case 102:
                    r.PutUtfString("j", State.Json(Info(st, u)));
                    break;
                case 103:
                    r.PutUtfString("j", State.Json(new JObject { ["c"] = new JArray(Ranked(st).Take(10).Select(x => Info(st, x))) }));
                    break;
                case 104:
                case 105:
                    if (c == 105 && l.Free <= 0 && st.Count(u, State.Bit) < RefreshPrice)
                        Server.Fail(r, "Not enough bits");
                    else if (!Pick(st, u, l, c == 105))
                        Server.Fail(r, "No opponent yet");
                    else
                    {
                        if (c == 105 && l.Free > 0) l.Free--;
                        else if (c == 105) st.Take(u, State.Bit, RefreshPrice);
                        r.PutUtfString("j", State.Json(UserData(st, u, l)));
                    }
                    break;
                case 6:
                    if (l.Opponent == null || st.Row("gyroDetails", "id", u.Gyro) == null)
                    {
                        Server.Fail(r, "No opponent yet");
                        break;
                    }
                    User opponent = l.Opponent;
                    Fight f = new Fight(st, u, "b1", "", new[] { opponent.Gyro }, Seconds, 0);
                    f.OnEnd = (win, j, end) => Result(st, u, opponent, win, j, end);
                    u.InShadow = true;
                    break;
                default:
                    Fight.Act(u, "b1", c, q, r);
                    break;
            }
        }

        // END of a shadow battle: the rating at stake, the battle count and tokens; j2 tells the
        // client the player's new rating (N_ShadowBattleInformation), j3 the new stakes.
        private static void Result(State st, User u, User opponent, bool win, JObject j, SFSObject end)
        {
            int[] stake = Stake(u, opponent);
            u.InShadow = false;
            u.Rating = Math.Max(0, u.Rating + (win ? stake[0] : stake[1]));
            u.Battles++;
            Activity.Advance(st, u, Activity.Mission, 9, 1); // PARTICIPATE_SHADOW_BATTLE
            List<KeyValuePair<string, int>> items = new List<KeyValuePair<string, int>>();
            if (win)
            {
                u.Wins++;
                items = State.One(Token, TokensPerWin);
                st.GiveAll(u, items);
                Activity.Advance(st, u, Activity.Mission, 8, 1);      // WIN_SHADOW_BATTLE
                Activity.Advance(st, u, Activity.Achievement, 11, 1); // DEFEAT_ENEMIES_PVP
            }
            j["its"] = State.ItemArray(items);
            end.PutUtfString("j2", State.Json(Info(st, u)));
            end.PutUtfString("j3", State.Json(UserData(st, u, Of(u))));
        }

        private static Ladder Of(User u)
        {
            Ladder l;
            if (!ladders.TryGetValue(u, out l)) ladders[u] = l = new Ladder();
            if (l.Day != DateTime.Today)
            {
                l.Day = DateTime.Today;
                l.Free = FreeRefreshes;
            }
            return l;
        }

        // The player with the closest rating who has a gyro; a refresh takes another one if there is.
        private static bool Pick(State st, User u, Ladder l, bool other)
        {
            if (l.Opponent != null && !other) return true;
            List<User> all = st.Users.Values.Where(x => x != u && x.Nick != "" && st.Row("gyroDetails", "id", x.Gyro) != null).ToList();
            if (other && all.Count > 1) all.Remove(l.Opponent);
            l.Opponent = all.OrderBy(x => Math.Abs(x.Rating - u.Rating)).ThenBy(x => Fight.Dice.Next()).FirstOrDefault() ?? l.Opponent;
            return l.Opponent != null;
        }

        // Elo with K 30: what a win adds and a loss takes (negative).
        private static int[] Stake(User u, User opponent)
        {
            double expected = 1 / (1 + Math.Pow(10, (opponent.Rating - u.Rating) / 400.0));
            return new[] { (int)Math.Round(K * (1 - expected)), -(int)Math.Round(K * expected) };
        }

        private static IEnumerable<User> Ranked(State st)
        {
            return st.Users.Values.Where(x => x.Nick != "").OrderByDescending(x => x.Rating).ThenBy(x => x.Id);
        }

        // N_ShadowBattleInformation: rp is the place on the leaderboard.
        private static JObject Info(State st, User u)
        {
            return new JObject
            {
                ["uid"] = u.Id, ["r"] = u.Rating, ["rp"] = Ranked(st).ToList().IndexOf(u) + 1,
                ["geid"] = u.Gyro, ["n"] = u.Nick, ["ain"] = u.Avatar,
            };
        }

        // N_ShadowBattleUserData.
        private static JObject UserData(State st, User u, Ladder l)
        {
            int[] stake = Stake(u, l.Opponent);
            return new JObject { ["fc"] = l.Free, ["rat"] = stake[0], ["rad"] = stake[1], ["refp"] = RefreshPrice, ["sbi"] = Info(st, l.Opponent) };
        }
    }
}
