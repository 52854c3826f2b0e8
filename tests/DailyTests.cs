// E1-E8: daily rewards, missions, achievements, news, leaderboard and rename, played through Player.
using System;
using System.Linq;
using GameServer;
using Xunit;

public class DailyTests
{
    /// <summary>
    /// The one server state that every test shares; each read or change of it in these tests holds
    /// its lock.
    /// </summary>
    static State State => GameSession.Server.State;

    // The next start of a player made by Play.NewPlayerAtHome. That way in ends the tutorial early (its
    // battle and workshop steps are other areas'), so the server books the tutorial as done, as those
    // steps would; `change` alters the player's record (a day passed, a rating...) before the start.
    static GameSession Again(GameSession first, string name, Action<User> change = null)
    {
        // Waiting for the player's name on the home screen makes sure the first start reached home
        // before it is quit.
        first.WaitFor("lblPlayerName \"" + name + "\"");
        // Dispose quits Player (or kills it after ten seconds), so the record is changed only once
        // the first process is gone.
        first.Dispose();
        lock (State)
        {
            User u = State.ByNick(name);
            // 8 is the same step that Play.NewPlayerAtHome passes to UserActivity.Step.
            u.Tutorial = 8;
            // `change` runs inside the lock, so it may alter any field of the record.
            change?.Invoke(u);
        }
        // The same prefs folder brings Player back as the same player instead of a new guest.
        return new GameSession(first.Prefs);
    }

    // A returning player at home, the news popup closed.
    static GameSession AtHome(string name, Action<User> change = null) => Home(Again(Play.NewPlayerAtHome(name), name, change));

    /// <summary>
    /// Closes the news popup once its next button is on, then waits for the mailbox button, which
    /// shows that the home screen can be used.
    /// </summary>
    static GameSession Home(GameSession game)
    {
        game.WaitFor("nextButtonOn");
        game.Run("tap UiNewsPopup.Hide", "wait 1");
        game.WaitFor("btnMailbox");
        return game;
    }

    /// <summary>
    /// Setting both dates to yesterday makes the next start a new day within a cycle that is still
    /// running, so E1 expects the day-2 reward.
    /// </summary>
    static void Yesterday(User u)
    {
        u.DailyLast = u.DailyStart = DateTime.Today.AddDays(-1);
    }

    /// <summary>
    /// The day-1 reward is 500 bits, and the balance becomes 1500, so the player held 1000 bits
    /// before the reward.
    /// </summary>
    [Fact]
    public void E1_DailyRewardShownAfterTheNewsAndAddedOncePerDay()
    {
        string name = Play.UniqueName("e1");
        GameSession first = Play.NewPlayerAtHome(name);
        first.WaitFor("nextButtonOn");
        first.Run("tap UiNewsPopup.Hide", "wait 1");
        string screen = first.WaitFor("lblItemName \"BIT\"");
        Assert.Contains("lblValue \"x500\"", screen);
        first.WaitFor("lblAmountBit \"1500\"");

        // The next day's start: the post-login reply's j1 carries day 2.
        using GameSession next = Again(first, name, Yesterday);
        next.WaitFor("nextButtonOn");
        next.Run("tap UiNewsPopup.Hide", "wait 1");
        Assert.Contains("lblValue \"x2\"", next.WaitFor("lblItemName \"REPAIR KIT\""));
        // The server count goes from 5 to 7 with the reward of 2.
        Assert.Equal(7, Play.Count(name, "IM046"));

        // Another start the same day brings nothing more.
        next.Dispose();
        using GameSession same = new GameSession(next.Prefs);
        same.WaitFor("nextButtonOn");
        same.Run("tap UiNewsPopup.Hide", "wait 1");
        // The unchanged count of 7 shows that the server added nothing; the missing popup alone
        // would only show what the screen did.
        Assert.DoesNotContain("RewardPopUp", same.WaitFor("btnMailbox"));
        Assert.Equal(7, Play.Count(name, "IM046"));
    }

    [Fact]
    public void E2_E5_CalendarShowsTheCycleAndADaysReward_EventsTabShowsOnlyItsPanel()
    {
        string name = Play.UniqueName("e2");
        using GameSession game = AtHome(name);
        // The daily menu opens on its missions tab, which is why lblMissionName is waited for
        // first.
        game.Run("tap UiHome.ShowDailyMenu");
        game.WaitFor("lblMissionName");
        game.Run("tap UiDailyMenu.ShowTabDailyReward");
        // The calendar tab is recognised by its count of 7, and the missions list must be gone
        // from the screen.
        string screen = game.WaitFor("count \"7\"");
        Assert.DoesNotContain("lblMissionName", screen);
        // Tapping a day shows that day's reward: 500 bits, the same as the day-1 reward in E1.
        game.Run("tap DailyRewardsList.OnClick");
        Assert.Contains("lblValue \"x500\"", game.WaitFor("lblItemName \"BIT\""));

        game.Run("tap UiRewardPopup.Hide", "tap UiDailyMenu.ShowTabDailyEvent");
        // Send is used instead of WaitFor because these checks are for absence, and WaitFor can
        // only fail when text never appears.
        screen = game.Send("screen");
        Assert.DoesNotContain("count \"", screen);
        Assert.DoesNotContain("lblMissionName", screen);
        game.Run("tap UiDailyMenu.ShowTabDailyMission");
        game.WaitFor("lblMissionName");
    }

    [Fact]
    public void E3_E4_AchievementClaimFinishesTheBitsMissionWhichIsClaimedToo()
    {
        string name = Play.UniqueName("e3");
        GameSession first = Play.NewPlayerAtHome(name);
        // Choosing the tutorial's Kilo gyro completes "First spin": the server's act 6 push unlocks it.
        first.WaitFor("lblPlayerName");
        // All holds every line that Player has printed so far, including its platform log lines.
        Assert.Contains("[PlatformScript] unlock achievement first_spin", first.All.ToString());
        using GameSession game = Home(Again(first, name));

        game.Run("tap UiHome.ShowAchievment");
        string screen = game.WaitFor("lblAchievementName \"FIRST SPIN\"");
        // Owned 1/1 in green marks the goal as reached, and Day 1/3 in red marks one that is not;
        // the single claim button means only the first row can be claimed.
        Assert.Contains("lblAchievementCounter \"Owned: <color=#00ff0f>1</color>/<color=#00ff0f>1</color>\"", screen);
        Assert.Contains("lblAchievementCounter \"Day: <color=#ff0000>1</color>/<color=#fefefe>3</color>\"", screen);
        Assert.Single(screen.Split('\n'), l => l.Contains("claimButton [button]"));
        game.Run("tap AchievementList.ClaimAchievement");
        Assert.Contains("lblValue \"x500\"", game.WaitFor("lblItemName \"BIT\""));
        // 2000 = 1500 after the day-1 reward + 500 from the achievement.
        game.WaitFor("lblAmountBit \"2000\"");
        // The 500 bits finish "Collect 1000 bits": the server pushes the counter and the notice.
        game.WaitFor("Mission complete");

        game.Run("tap UiAchievement.CloseRewardPopUp", "tap UiAchievement.BackToHome", "tap UiHome.ShowDailyMenu");
        screen = game.WaitFor("lblMissionName \"COLLECT 1000 BITS\"");
        Assert.Contains("lblMissionCounter \"Collect: <color=#00ff0f>1000</color>/<color=#00ff0f>1000</color>\"", screen);
        game.Run("tap MissionList.ClaimMission");
        Assert.Contains("lblValue \"x1\"", game.WaitFor("lblItemName \"ENERGY PACK S\""));
        // The server count shows that the mission's reward reached the inventory and not only the
        // popup.
        Assert.Equal(1, Play.Count(name, "IM131"));
    }

    [Fact]
    public void E3_E4_ClaimsOfUnfinishedOrClaimedGoalsAreRefused()
    {
        string name = Play.UniqueName("cl");
        using GameSession game = AtHome(name);
        game.Run("tap UiHome.ShowAchievment");
        game.WaitFor("lblAchievementName \"FIRST SPIN\"");
        game.Run("tap AchievementList.ClaimAchievement");
        game.WaitFor("lblAmountBit \"2000\"");
        // The claimed row moves last; the first row is now "Regular", 1 of 3 days.
        game.Run("tap UiAchievement.CloseRewardPopUp", "wait 1", "tap AchievementList.ClaimAchievement", "wait 1");
        // The bits stay at 2000 and the other item stays at 0, so the refused claim added nothing.
        Assert.Equal(2000, Play.Count(name, "IM001"));
        Assert.Equal(0, Play.Count(name, "IM087"));
        lock (State)
        {
            User u = State.ByNick(name);
            // Only one claim key is recorded, so the refused claim left no entry.
            Assert.Equal(new[] { "104" }, u.Claims.Keys.ToArray());
        }
    }

    [Fact]
    public void E1_E3_ANewDayAfterTheLastDayStartsTheCycleAgainAndClearsTheMissions()
    {
        string name = Play.UniqueName("cy");
        using GameSession game = Again(Play.NewPlayerAtHome(name), name, u =>
        {
            // A start seven days back with the last reward yesterday means the cycle is finished,
            // so the test expects the day-1 reward of 500 bits again.
            u.DailyStart = DateTime.Today.AddDays(-7);
            // The mission day, counter and claim are set to look finished and claimed yesterday;
            // after the new day, the bits mission must show 500/1000 (only the fresh day-1 bits)
            // and no claim button.
            u.DailyLast = u.MissionDay = DateTime.Today.AddDays(-1);
            u.Counters[206] = 1000;
            u.Claims["MS04"] = 1;
        });
        game.WaitFor("nextButtonOn");
        game.Run("tap UiNewsPopup.Hide", "wait 1");
        Assert.Contains("lblValue \"x500\"", game.WaitFor("lblItemName \"BIT\""));
        game.Run("tap UiRewardPopup.Hide", "tap UiHome.ShowDailyMenu");
        string screen = game.WaitFor("lblMissionName \"COLLECT 1000 BITS\"");
        Assert.Contains("lblMissionCounter \"Collect: <color=#ff0000>500</color>/<color=#fefefe>1000</color>\"", screen);
        Assert.DoesNotContain("claimButton [button]", screen);
    }

    [Fact]
    public void E6_NewsPopupAfterLoginAndTheNewsTab()
    {
        string name = Play.UniqueName("e6");
        using GameSession game = Again(Play.NewPlayerAtHome(name), name);
        game.WaitFor("nextButtonOn");
        // Run returns everything printed, so the WebView log line caused by Next can be found in
        // its output.
        Assert.Contains("[WebView] load https://platform.example/news/2.html", game.Run("wait 1", "tap UiNewsPopup.Next", "wait 1"));
        game.Run("tap UiNewsPopup.Hide", "wait 1");

        game.Run("tap UiHome.ShowDailyMenu", "tap UiDailyMenu.ShowTabNews");
        // The news tab lists both items; waiting for one title and checking the other covers the
        // whole list.
        string screen = game.WaitFor("title \"Shadow battles;Climb the leaderboard\"");
        Assert.Contains("title \"Welcome;The arena is open\"", screen);
        Assert.Contains("date \"12:00 am , 1 jan 2024\"", screen);
        // OpenNews acts on the first row, which loads the first news page.
        Assert.Contains("[WebView] load https://platform.example/news/1.html", game.Run("tap NewsList.OpenNews", "wait 1"));
    }

    [Fact]
    public void E7_LeaderboardTopTenByRatingWithOwnRank()
    {
        string name = Play.UniqueName("e7");
        using GameSession game = AtHome(name, u => u.Rating = 99999);
        game.Run("tap UiHome.ShowLeaderBoard");
        string screen = game.WaitFor("labelName \"" + name + "\"");
        // The top list's rank labels: between 1 and 10 of them, the first being rank 1.
        string[] rows = screen.Split('\n').Where(l => l.Contains("listLeaderboardPrefab(Clone)/labelNumberCount")).ToArray();
        Assert.InRange(rows.Length, 1, 10);
        Assert.Contains("labelNumberCount \"1\"", rows[0]);
        Assert.Contains("labelRating \"99999\"", screen);
        // The player's own rank panel shows the same rating.
        game.WaitFor("labelValueRankPlayer \"99999\"");
    }

    [Fact]
    public void E8_RenameWithTheRenameTool()
    {
        string name = Play.UniqueName("e8"), taken = Play.UniqueName("tk"), renamed = Play.UniqueName("nn");
        // This user exists only on the server and never logs in; its nickname is there to make the
        // first rename fail.
        lock (State) State.NewUser(taken).Nick = taken;
        using GameSession game = AtHome(name);
        // The tool is sold in the shop's item tab for bits, beside the broadcast tool.
        Play.BuyToolAndOpenIt(game, "RENAME TOOL", "shopVerticalPrefab(Clone)/button");
        game.Run("tap UiWorkshopMenu.UseToolsItem");
        game.WaitFor("nameInputField");

        game.Run("type nameInputField " + taken, "tap UIRenamePopup.SubmitName");
        game.WaitFor("That nickname is already taken");
        game.Run("tap UiMessagePopup.YesButton", "type nameInputField " + renamed, "tap UIRenamePopup.SubmitName");
        game.WaitFor("lblPlayerName \"" + renamed + "\"");
        // Counting under the new name proves that the server's record was renamed and that the
        // tool is gone.
        Assert.Equal(0, Play.Count(renamed, "IM175"));
        // The tool is used up.
        game.Run("type nameInputField " + renamed + "X", "tap UIRenamePopup.SubmitName");
        game.WaitFor("You need a rename tool");

        game.Dispose();
        using GameSession again = new GameSession(game.Prefs);
        again.WaitFor("lblPlayerName \"" + renamed + "\"");
    }
}
