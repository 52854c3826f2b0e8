// C1-C8: battles typed as a player plays them, against the in-process stand-in server, which owns
// the clock, the HP and the waves and ends each battle.
using System;
using System.Diagnostics;
using System.Linq;
using GameServer;
using Xunit;

public class BattleTests
{
    // C8's way: a new player fights the tutorial battle, then finishes the tutorial at home.
    static GameSession AfterTutorialBattle(string name)
    {
        GameSession game = Play.NewGuestConnected();
        game.WaitFor("registerBtn");
        game.Run("tap TutorialManager.OnClick41aMakePlayerInfo", "type nickname " + name, "tap UiNickname.ClickRegister");
        game.WaitFor("battleCardName \"" + name + "\"");
        game.Run("tap TutorialManager.OnClick43aConfirmation", "tap avatar2:AvatarListTutorial.SelectAvatar", "wait 1",
            "tap TutorialManager.OnClick47aSelectGyro", "tap gyroGD004:GyroListTutorial.SelectGyro",
            "tap TutorialManager.OnClick48aSelectGyro", "tap TutorialManager.OnClick49aConfirmationGyro", "wait 1",
            "tap TutorialManager.OnClick410aConfirmation", "tap TutorialManager.OnClick410bEnterStageTutorial",
            "tap TutorialManager.OnClick52aClickBattle", "tap TutorialManager.OnClick57ClickPVE",
            "tap TutorialManager.OnClick59ClickBattleMode", "wait 1", "tap TutorialManager.OnClick510aSelectStage",
            "tap TutorialManager.OnClick512aClickBattle");
        game.WaitFor("lblEnemyName \"VORTEX\"");
        game.Run("wait 1.5", "tap TutorialManager.StartBatlleGameplay");
        FightToEnd(game);
        Assert.Contains("rightDesc \"X50 Bit\"", game.WaitFor("WinLosePopUp"));
        game.Run("tap UiWinLosePopUp.ContinueButton", "wait 1", "tap TutorialManager.OnClickContinueWinTutorial",
            "tap TutorialManager.OnClick632OpenGyropedia", "wait 1", "tap TutorialManager.OnFinishTutorial");
        game.WaitFor("lblGyroName \"TEMPEST\"");
        return game;
    }

    // Lets go of the first skill's joystick each second (a cast whenever the skill is ready)
    // until the battle's result shows.
    static string FightToEnd(GameSession game, int seconds = 90)
    {
        for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds;)
        {
            string screen = game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen");
            if (screen.Contains("WinLosePopUp")) return screen;
        }
        return game.WaitFor("WinLosePopUp", 1);
    }

    static GameSession ToStages(string name, string mode)
    {
        GameSession game = AfterTutorialBattle(name);
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode." + mode);
        return game;
    }

    static T Server<T>(string nick, Func<User, T> read)
    {
        State st = GameSession.Server.State;
        lock (st) return read(st.Users.Values.First(u => u.Nick == nick));
    }

    [Fact]
    public void C8_TutorialBattleEndsByServerEndAndFinishesAtHome()
    {
        string name = Play.UniqueName("c8");
        using GameSession game = AfterTutorialBattle(name);
        Assert.Contains("lblAmountBit \"1550\"", game.Send("screen"));
        Assert.True(Server(name, u => u.Tutorial >= 3 && u.Stages.ContainsKey("SE999") && !u.InBattle));
    }

    [Fact]
    public void C1_BrowseStagesByRankWithEnemySkillsDropsAndLocks()
    {
        using GameSession game = ToStages(Play.UniqueName("c1"), "ShowPveNormalMode");
        string list = game.WaitFor("DUSTY ARENA");
        Assert.Contains("lblStageTop \"TRAINING GROUND\"", list);
        Assert.DoesNotContain("FIRST BATTLE", list);
        string popup = game.Run("tap StageList.ShowPopUp", "wait 1", "screen");
        Assert.Contains("lblGyroName \"VORTEX\"", popup);
        Assert.Contains("lblSkillName \"VORTEX STRIKE\"", popup);
        Assert.Contains("lblEnergyValue \"5\"", popup);
        Assert.Contains("itemQuantity \"100\"", popup);
        Assert.Contains("lblItemDesc \"Restores health in battle.\"", popup);
        Assert.Contains("lockText \"Own a MEGA gyro", game.Run("tap UiPveStageSelection.CloseBattlePopUp",
            "tap UiPveStageSelection.SelectMegaRank", "wait 1", "screen"));
        Assert.Contains("lblStageTop \"KILO GAUNTLET\"", game.Run("tap UiPveStageSelection.SelectKiloRank", "tap UiPveStageSelection.BackToPveMode",
            "tap UiSelectPveMode.ShowPveBossMode", "wait 1", "screen"));
    }

    [Fact]
    public void C2_C3_WinStageBySkillsOnServerClockThenRewardsAndUnlock()
    {
        string name = Play.UniqueName("c2");
        using GameSession game = ToStages(name, "ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        string start = game.WaitFor("lblTimerGameplay \"5");
        Assert.Contains("enemyStat/lblHP \"900\"", start);
        // The first cast hits for attack x cooldown - armor (100 x 8 - 40); the skill waits for the server's cooldown.
        Assert.Contains("enemyStat/lblHP \"140\"", game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen"));
        Assert.Contains("enemyStat/lblHP \"140\"", game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen"));
        string won = FightToEnd(game);
        Assert.Contains("rightDesc \"X100 Bit\"", won);
        Assert.Contains("labelDamageOutPut \"900\"", won);
        Assert.True(Server(name, u => u.Stages.ContainsKey("SE001") && u.Energy == 95 && u.Bits == 1650));
        Assert.Contains("lblAmountBit \"1650\"", game.Run("tap UiWinLosePopUp.ContinueButton", "wait 1", "screen"));
        Assert.Contains("DUSTY ARENA", game.Send("screen"));
    }
}
