// C1-C8: battles typed as a player plays them, against the in-process stand-in server, which owns
// the clock, the HP and the waves and ends each battle.
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

/// <summary>
/// Each test brings a player to a screen through Play and plays by typed commands. It compares the
/// screen with the server's record, read through Server.
/// </summary>
public class BattleTests
{
    // C8: a new player fights the tutorial battle, then follows the tutorial through the workshop
    // (convert, build, chip, potion) to the gyro it built, and home.
    static GameSession ThroughTutorial(string name)
    {
        // Starts a new player inside the tutorial. The tutorial's handlers are then tapped in its
        // order, with waits where a panel opens.
        GameSession game = Play.NewPlayerInTutorial(name);
        game.Run("tap TutorialManager.OnClick52aClickBattle", "tap TutorialManager.OnClick57ClickPVE",
            "tap TutorialManager.OnClick59ClickBattleMode", "wait 1", "tap TutorialManager.OnClick510aSelectStage",
            "tap TutorialManager.OnClick512aClickBattle");
        game.WaitFor("lblEnemyName \"VORTEX\"");
        // Bits are read before the battle, so the 50-bit reward can be checked as a difference.
        int bits = Server(name, u => u.Bits);
        game.Run("wait 1.5", "tap TutorialManager.StartBatlleGameplay");
        FightToEnd(game);
        Assert.Contains("rightDesc \"X50 Bit\"", game.WaitFor("WinLosePopUp"));
        Assert.Equal(bits + 50, Server(name, u => u.Bits));
        // The server moves the tutorial step to 3 after the battle and to 7 after the workshop
        // part.
        Assert.Equal(3, Server(name, u => u.Tutorial));
        game.Run("tap UiWinLosePopUp.ContinueButton", "wait 1", "tap TutorialManager.OnClickContinueWinTutorial",
            "tap TutorialManager.OnClick62GoToWorkshop", "wait 1", "tap TutorialManager.OnClick66OnClickConvert",
            "tap TutorialManager.OnClick611OpenChooseBlueprint", "wait 0.3", "click itemListPrefab(Clone)/button",
            "tap UiWorkshopMenu.SelectRandomBlueprint", "tap UiWorkshopMenu.ClosePopUp", "tap TutorialManager.OnClick6112OpenChooseGyroData",
            "wait 0.3", "click itemListPrefab(Clone)/button", "tap UiWorkshopMenu.SelectGyroData", "tap UiWorkshopMenu.ClosePopUp",
            "tap TutorialManager.OnClick613Convert");
        game.WaitFor("lblItemGetConvert \"NOVA BLUEPRINT\"");
        game.Run("wait 1", "tap UiWorkshopMenu.ClosePopUp", "tap TutorialManager.OnClick616OpenBuild", "tap ItemListWorkshop.ShowDescription",
            "tap UiWorkshopMenu.BuildBlueprint");
        game.WaitFor("lblGetGyro \"You got Nova!\"");
        game.Run("tap UiConvert.BackButton", "tap TutorialManager.OnBuildedGyro", "tap TutorialManager.OnClick621OpenAugmented",
            "tap TutorialManager.OnClick623OpenChooseAugmented", "wait 0.3", "click itemListPrefab(Clone)/button",
            "tap UiWorkshopMenu.SelectAugmentedChip", "tap UiWorkshopMenu.SetAugmented", "tap UiWorkshopMenu.ClosePopUp", "wait 1",
            "tap TutorialManager.OnClick626OpenChoosePotion", "wait 0.3", "click itemListPrefab(Clone)/button",
            "tap UiWorkshopMenu.SelectEquipPotion", "tap UiWorkshopMenu.SetPotion", "tap UiWorkshopMenu.ClosePopUp", "wait 1");
        Assert.Equal(7, Server(name, u => u.Tutorial));
        // Gyropedia, evolving GD034 and equipping it finish the tutorial. Home then shows NOVA,
        // the gyro built above.
        game.Run("tap TutorialManager.OnClick630OnClickBack", "wait 0.5", "tap TutorialManager.OnClick632OpenGyropedia", "wait 0.5",
            "tap TutorialManager.OnClick633a", "tap UiManageGyroList.EvolveOnHome GD034", "wait 0.5",
            "tap TutorialManager.OnClick639EquipGyro", "wait 1", "tap TutorialManager.OnFinishTutorial");
        game.WaitFor("Home(Clone)/lblGyroName \"NOVA\"");
        // The caller owns the returned session and disposes it.
        return game;
    }

    // Lets go of the first skill's joystick each second (a cast whenever the skill is ready)
    // until the battle's result shows.
    static string FightToEnd(GameSession game, int seconds = 90)
    {
        // Each round releases the joystick, waits a second and reads the screen, so about one
        // round runs per second until the time is up. The result screen is returned as soon as it
        // shows; otherwise one last WaitFor is made.
        for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds;)
        {
            string screen = game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen");
            if (screen.Contains("WinLosePopUp")) return screen;
        }
        return game.WaitFor("WinLosePopUp", 1);
    }

    static GameSession ToStages(string name, string mode)
    {
        GameSession game = Play.AtHome(name);
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode." + mode);
        return game;
    }

    /// <summary>
    /// Reads the header's bit count from the current screen. With no lblAmountBit the group is
    /// empty and int.Parse throws.
    /// </summary>
    static int HeaderBits(GameSession game) =>
        int.Parse(Regex.Match(game.Send("screen"), "lblAmountBit \"(\\d+)\"").Groups[1].Value);

    /// <summary>
    /// Reads one value from the first server record with this Nick, under the State lock. First
    /// throws when no record has that nick.
    /// </summary>
    static T Server<T>(string nick, Func<User, T> read)
    {
        State st = GameSession.Server.State;
        lock (st) return read(st.Users.Values.First(u => u.Nick == nick));
    }

    [Fact]
    public void C8_TutorialBattleEndsByServerEndAndFinishesAtHome()
    {
        string name = Play.UniqueName("c8");
        using GameSession game = ThroughTutorial(name);
        // After the tutorial the server holds step 8, GD034 equipped, the tutorial stage SE999
        // cleared and no battle running. It also holds two each of IM047 and IM048, and IM046 in
        // the first potion slot.
        Assert.True(Server(name, u => u.Tutorial == 8 && u.Gyro == "GD034" && u.Stages.ContainsKey("SE999") && !u.InBattle
            && u.Items["IM047"] == 2 && u.Items["IM048"] == 2 && u.Potions[0] == "IM046"));
        // After the news, the first day's reward: the header and the server count it once.
        game.WaitFor("nextButtonOn");
        game.Run("tap UiNewsPopup.Hide", "wait 1");
        game.WaitFor("lblItemName \"BIT\"");
        // Header and server agree on bits after the day's reward, so it was counted once on each
        // side.
        Assert.Equal(Server(name, u => u.Bits), HeaderBits(game));
    }

    [Fact]
    public void C1_BrowseStagesByRankWithEnemySkillsDropsAndLocks()
    {
        using GameSession game = ToStages(Play.UniqueName("c1"), "ShowPveNormalMode");
        // The normal list starts at TRAINING GROUND, and FIRST BATTLE, fought in the tutorial, is
        // not listed.
        string list = game.WaitFor("DUSTY ARENA");
        Assert.Contains("lblStageTop \"TRAINING GROUND\"", list);
        Assert.DoesNotContain("FIRST BATTLE", list);
        // The first stage's popup shows the enemy VORTEX and its skill, an energy cost of 5, and
        // an item with quantity 100 and its description.
        string popup = game.Run("tap StageList.ShowPopUp", "wait 1", "screen");
        Assert.Contains("lblGyroName \"VORTEX\"", popup);
        Assert.Contains("lblSkillName \"VORTEX STRIKE\"", popup);
        Assert.Contains("lblEnergyValue \"5\"", popup);
        Assert.Contains("itemQuantity \"100\"", popup);
        Assert.Contains("lblItemDesc \"Restores health in battle.\"", popup);
        // MEGA rank is locked for this player. KILO rank and the boss list are reachable, and the
        // boss list starts at KILO GAUNTLET.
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
        // Server and header bits before the battle, for the reward checks below.
        int bits = Server(name, u => u.Bits), shown = HeaderBits(game);
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        string start = game.WaitFor("lblTimerGameplay \"5");
        Assert.Contains("enemyStat/lblHP \"900\"", start);
        // The first cast hits for attack x cooldown - armor (100 x 8 - 40); the skill waits for the server's cooldown.
        Assert.Contains("enemyStat/lblHP \"140\"", game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen"));
        Assert.Contains("enemyStat/lblHP \"140\"", game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen"));
        string won = FightToEnd(game);
        Assert.Contains("rightDesc \"X100 Bit\"", won);
        // The damage shown equals the enemy's full 900 HP.
        game.WaitFor("labelDamageOutPut \"900\"");
        // The server records SE001 cleared and 100 more bits. Energy is at 95, which is 100 less
        // the stage's cost of 5 shown in C1.
        Assert.True(Server(name, u => u.Stages.ContainsKey("SE001") && u.Energy == 95 && u.Bits == bits + 100));
        game.Run("tap UiWinLosePopUp.ContinueButton", "wait 1");
        // After Continue the header shows the 100 bits, and the list now holds DUSTY ARENA.
        Assert.Equal(shown + 100, HeaderBits(game));
        Assert.Contains("DUSTY ARENA", game.Send("screen"));
    }

    [Fact]
    public void C2_LossWhenServerClockRunsOutThenRetry()
    {
        string name = Play.UniqueName("c2l");
        using GameSession game = ToStages(name, "ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        // No skill is cast, so the enemy lasts to the end of the 60 s clock. The 70 given to
        // WaitFor leaves room past it.
        game.WaitFor("lblTimerGameplay \"60\"");
        // The server's END (logged as stage_lose) comes a second before the client's own countdown would end it.
        string lost = game.WaitFor("WinLosePopUp", 70);
        Assert.Contains("event stage_lose", game.All.ToString());
        Assert.Contains("labelTimeFinishStage", lost);
        // The loss keeps the 5 energy spent at the start (95) and clears no stage. Retrying spends
        // another 5, down to 90, and starts again at full enemy HP.
        Assert.True(Server(name, u => !u.InBattle && !u.Stages.ContainsKey("SE001") && u.Energy == 95));
        game.Run("tap UiWinLosePopUp.RetryButton");
        Assert.Contains("enemyStat/lblHP \"900\"", game.WaitFor("lblTimerGameplay \"60\""));
        Assert.True(Server(name, u => u.InBattle && u.Energy == 90));
    }

    [Fact]
    public void C5_PauseResumeAndQuitEndsTheBattleOnTheServer()
    {
        string name = Play.UniqueName("c5");
        using GameSession game = ToStages(name, "ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        game.WaitFor("lblTimerGameplay \"5");
        // The pause popup is recognised by its bgmSlider. Hide removes it, and declining Quit
        // returns to it while the server still has the battle running.
        Assert.Contains("PausePopup(Clone)/bgmSlider", game.Run("tap UiGameplay.Pause", "wait 1", "screen"));
        Assert.DoesNotContain("PausePopup", game.Run("tap UiPause.Hide", "wait 1", "screen"));
        Assert.Contains("PausePopup(Clone)/bgmSlider", game.Run("tap UiGameplay.Pause", "tap UiPause.Quit", "tap UiQuit.No", "wait 1", "screen"));
        Assert.True(Server(name, u => u.InBattle));
        // Confirming Quit ends the battle on the server as a loss: stage_lose is logged and SE001
        // is not cleared. The game returns home, showing the TEMPEST gyro.
        string home = game.Run("tap UiPause.Quit", "tap UiQuit.Yes", "wait 2", "screen");
        Assert.Contains("lblGyroName \"TEMPEST\"", home);
        Assert.Contains("event stage_lose", game.All.ToString());
        Assert.True(Server(name, u => !u.InBattle && !u.Stages.ContainsKey("SE001")));
    }

    [Fact]
    public void C6_C4_GauntletServerPushesEachWaveAPotionHealsInTheSecondAndTheLastOneWins()
    {
        string name = Play.UniqueName("c6");
        // A returning player who has equipped a repair kit (B3) since the first start.
        using GameSession game = Play.Returning(name, u => u.Potions[0] = "IM046");
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode.ShowPveBossMode");
        game.WaitFor("KILO GAUNTLET");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        game.WaitFor("lblEnemyName \"VORTEX\"");
        // The first enemy's skill hits; in the second wave the repair kit heals 300.
        game.WaitFor("playerStat/lblHP \"295\"", 20);
        // Casts once a second, for up to 60 rounds, until the second wave's TEMPEST is named.
        for (int i = 0; i < 60 && !game.Run("tap skillJoystick_0:SensitiveJoystick.Release", "wait 1", "screen").Contains("lblEnemyName \"TEMPEST\""); i++) { }
        game.Run("wait 5", "tap UiGameplay.UsePotion 0");
        // 295 + 300 = 595 after the kit, and the kit count drops from 5 to 4.
        Assert.Contains("playerStat/lblHP \"595\"", game.WaitFor("labelpotionValue_0 \"4\""));
        string won = FightToEnd(game);
        string all = game.All.ToString();
        // The full output names the three waves in order: VORTEX, TEMPEST, IRONCLAD.
        Assert.True(all.IndexOf("lblEnemyName \"VORTEX\"") < all.IndexOf("lblEnemyName \"TEMPEST\""));
        Assert.True(all.IndexOf("lblEnemyName \"TEMPEST\"") < all.IndexOf("lblEnemyName \"IRONCLAD\""));
        // Winning the last wave pays 400 bits for 2880 damage in total. The server records SE005
        // cleared at 90 energy.
        Assert.Contains("rightDesc \"X400 Bit\"", won);
        game.WaitFor("labelDamageOutPut \"2880\"");
        Assert.True(Server(name, u => u.Stages.ContainsKey("SE005") && u.Energy == 90));
    }

    [Fact]
    public void C7_ShadowBattleRatingRefreshFightAndTopTen()
    {
        string rival = Play.UniqueName("c7r");
        // A second player is created and left first, for the shadow battle's opponents and
        // leaderboard.
        Play.NewPlayerAtHome(rival).Dispose();
        string name = Play.UniqueName("c7");
        using GameSession game = Play.AtHome(name);
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPvpMode", "wait 1", "tap UiSelectPvpMode.GoToShadowBattleMode");
        string shadow = game.WaitFor("labelRatingGet");
        // A new player's shadow screen shows rating 500, the Bronze tier and a free refresh.
        Assert.Contains("playerRankValue \"500\"", shadow);
        Assert.Contains("playerTierLabel \"Bronze\"", shadow);
        Assert.Contains("refreshPrice \"0\"", shadow);
        // The rewards of each rank.
        game.Run("tap UIShadowBattle.ShowRankSytemPopUp");
        // The rank popup lists rewards from rank 1 down to rank 10.
        Assert.Contains("Rank 1: Crystal x100 Battle Token x50\nRank 2:", game.WaitFor("Rank 10: Crystal x20 Battle Token x10"));
        game.Run("tap UiMessagePopup.YesButton", "wait 0.6");
        // Three free refreshes a day, then each costs bits.
        int bits = Server(name, u => u.Bits), shown = HeaderBits(game);
        // Four refreshes: three are free and only the fourth costs. That is 100 bits, seen on the
        // header and on the server.
        for (int i = 0; i < 4; i++)
        {
            game.Run("tap UIShadowBattle.RefreshOpponent", "wait 0.5");
            game.WaitFor("labelRatingGet");
        }
        Assert.Equal(shown - 100, HeaderBits(game));
        Assert.True(Server(name, u => u.Bits == bits - 100));
        game.Run("tap UIShadowBattle.PlayShadowFight");
        game.WaitFor("GameplayUi");
        string won = FightToEnd(game);
        // A win adds 15 rating, from 500 to 515, and pays 10 Battle Tokens, held on the server as
        // IM174. The server also counts one win in one battle and the shadow battle ended.
        Assert.Contains("labelRatingGet \"+15\"", won);
        Assert.Contains("labelRatingValue \"515\"", game.WaitFor("labelRatingValue \"515\""));
        Assert.Contains("rightDesc \"X10 Battle Token\"", won);
        Assert.True(Server(name, u => u.Rating == 515 && u.Wins == 1 && u.Battles == 1 && u.Items["IM174"] == 10 && !u.InShadow));
        game.Run("tap UiWinLosePopUp.ContinueButton", "wait 1", "tap UIShadowBattle.ShowLeaderboard");
        // The leaderboard lists the player with 515.
        string top = game.WaitFor("labelValueRankPlayer \"515\"");
        Assert.Contains("labelName \"" + name + "\"", top);
    }

    [Fact]
    public void C3_C4_EnemySkillHitsThenAPotionHeals()
    {
        string name = Play.UniqueName("c4");
        // A returning player who has equipped a repair kit (B3) since the first start.
        using GameSession game = Play.Returning(name, u => u.Potions[0] = "IM046");
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode.ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        // The potion slot starts with 5 repair kits.
        Assert.Contains("labelpotionValue_0 \"5\"", game.WaitFor("labelpotionValue_0"));
        // The enemy's own logic casts its skill once it has waited 10 s: 90 x 8 - 55.
        game.WaitFor("playerStat/lblHP \"295\"", 20);
        game.Run("tap UiGameplay.UsePotion 0");
        // A repair kit heals 300 (data/potions.json).
        Assert.Contains("playerStat/lblHP \"595\"", game.WaitFor("labelpotionValue_0 \"4\""));
        // The server's count of IM046 falls from 5 to 4 as well.
        Assert.True(Server(name, u => u.Items["IM046"] == 4));
    }

    [Fact]
    public void C2_AStageNeedsItsEnergy()
    {
        string name = Play.UniqueName("c2e");
        using GameSession game = Play.Returning(name, u =>
        {
            // 3 energy, stamped now so none regenerates, is below the stage's cost of 5.
            u.Energy = 3;
            u.EnergyAt = State.NowMs / 1000;
        });
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode.ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        // ToBattle opens the not-enough-energy popup showing the cost of 5 instead of a battle.
        // The server's energy and battle state stay as they were.
        string refused = game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle", "wait 1", "screen");
        Assert.Contains("NotEnoughtEnergyPopUp(Clone)/lblEnergyValue \"5\"", refused);
        Assert.DoesNotContain("GameplayUi", refused);
        Assert.True(Server(name, u => u.Energy == 3 && !u.InBattle));
    }
}

