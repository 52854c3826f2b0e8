// A9-A19: the header, settings, the account (bind, log out, second login, lost connection, kick,
// forced update) and the home screen's side doors (feedback, energy packs, ads, links, cross-promotion).
using System;
using System.IO;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

/// <summary>
/// Each test drives a GameSession with typed commands such as tap, click, type and wait, then
/// checks the screen text it prints back. Many also read the in-process server's State to check the
/// same change there.
/// </summary>
public class AccountTests
{
    /// <summary>
    /// The State shared by every session on the test server; each read or change of it in these
    /// tests locks it first.
    /// </summary>
    static State Server => GameSession.Server.State;

    // Changes the stand-in server's record of a player, as play the tests skip would have.
    static void OnServer(string name, Action<User> change)
    {
        // The change runs while State is locked. ByNick picks the record by the nickname the test
        // gave the player.
        lock (Server) change(Server.ByNick(name));
    }

    // A returning player at home.
    static GameSession AtHome(string name) => Play.Returning(name);

    /// <summary>
    /// Expects the settings popup to be open already, since both callers tap ShowSettingMenu first.
    /// It waits for the login form's guest button before typing, so the email and password go into
    /// that form.
    /// </summary>
    static void Bind(GameSession game, string email)
    {
        game.Run("tap UiSettingsPopup.BindAccount");
        game.WaitFor("guestBtn");
        game.Run("type email " + email, "type password secret", "tap UiLogin.Login");
    }

    [Fact]
    public void A9_HeaderShowsThePlayerAndEnergyRegenerates()
    {
        string name = Play.UniqueName("h");
        using GameSession game = AtHome(name);
        // A returning player at home shows 1500 bits, no crystals, full energy and the server
        // clock as hh:mm am or pm.
        string screen = game.WaitFor("lblAmountBit \"1500\"");
        Assert.Contains("lblAmountCrystal \"0\"", screen);
        Assert.Contains("lblAmountEnergy \"100/100\"", screen);
        Assert.Matches("labelTimeServer \"\\d\\d:\\d\\d [ap]m\"", screen);
        // The first session ends before the record is edited. A new session from the same prefs
        // folder then logs in as the same player and loads the edited record.
        game.Dispose();

        // 400 s away at 90: two points back (one per 180 s), the next one counting down.
        OnServer(name, u => { u.Energy = 90; u.EnergyAt = State.NowMs / 1000 - 400; });
        using GameSession again = new GameSession(game.Prefs);
        // At one point per 180 s, 400 s gives two points, with 40 s already spent toward a third.
        // So the timer should start near 140 s, which is 02:20, and stay within 02:ss.
        again.WaitFor("lblAmountEnergy \"92/100\"");
        // Both readings have the fixed 02:ss form, so an ordinal comparison orders them by
        // seconds. A smaller value two seconds later shows the countdown running.
        string before = Regex.Match(again.WaitFor("lblTimer \"02:"), "lblTimer \"(02:\\d\\d)\"").Groups[1].Value;
        string after = Regex.Match(again.Run("wait 2", "screen"), "lblTimer \"(02:\\d\\d)\"").Groups[1].Value;
        Assert.True(string.CompareOrdinal(after, before) < 0, before + " then " + after);
    }

    [Fact]
    public void A10_SettingsAreKeptAndTheLanguageTakesEffectAtTheNextStart()
    {
        using GameSession game = AtHome(Play.UniqueName("s"));
        // Each control is set first, then the popup's handler is tapped after it. These values
        // (BGM 0.3, SFX 0.5, low graphics, vibration off) are the ones checked after the restart.
        game.Run("tap UiHeader.ShowSettingMenu", "wait 0.6",
            "tap bgmSlider:Slider.set_value 0.3", "tap UiSettingsPopup.SetBGMVolume",
            "tap sfxSlider:Slider.set_value 0.5", "tap UiSettingsPopup.SetSFXVolume",
            "click graphicLow", "tap UiSettingsPopup.SetGraphicSettings 0",
            "click vibOff", "tap UiSettingsPopup.SetVibrateSettings 0", "tap UiSettingsPopup.ShowCredit");
        game.WaitFor("creditPopUp/btnCloseCredit");
        // Language 1 differs from the English picked at the title screen, so the restart popup
        // appears.
        game.Run("tap UiSettingsPopup.CloseCredit", "tap UiSettingsPopup.ShowSelectLanguage", "tap UiSettingsPopup.SelectLanguage 1");
        game.WaitFor("restartPopup/btnRestart");
        // RestartGame ends this game, which Exited reports. The next session reuses its prefs
        // folder.
        game.Run("tap UiSettingsPopup.RestartGame");
        Assert.True(game.Exited);

        using GameSession again = new GameSession(game.Prefs);
        again.WaitFor("lblPlayerName");
        string screen = again.Run("tap UiHeader.ShowSettingMenu", "wait 0.6", "screen");
        // Each setting made before the restart comes back from the saved prefs.
        foreach (string kept in new[] { "bgmSlider [0.3]", "sfxSlider [0.5]", "graphicLow [on]", "vibOff [on]" })
            Assert.Contains(kept, screen);
        // Indonesian is the language now: choosing it again changes nothing, English asks for a restart.
        Assert.DoesNotContain("btnRestart", again.Run("tap UiSettingsPopup.ShowSelectLanguage", "tap UiSettingsPopup.SelectLanguage 1", "screen"));
        again.Run("tap UiSettingsPopup.SelectLanguage 0");
        again.WaitFor("restartPopup/btnRestart");
        again.Run("tap UiSettingsPopup.CloseSelectLanguage", "tap UiSettingsPopup.ExitGame");
        // The exit prompt appears in the language picked before the restart, which shows the
        // choice took effect at this start.
        again.WaitFor("Keluar dari game?");
        again.Run("wait 0.6", "tap UiMessagePopup.YesButton");
        Assert.True(again.Exited);
    }

    [Fact]
    public void A11_GuestBindsToAnEmailAccountButNotToAGuest()
    {
        string name = Play.UniqueName("b");
        using GameSession game = AtHome(name);
        game.Run("tap UiHeader.ShowSettingMenu");
        // A guest sees the bind button active in settings.
        game.WaitFor("btnBindAccountOn [button]");
        game.Run("tap UiSettingsPopup.BindAccount");
        game.WaitFor("guestBtn");
        // Choosing guest on the bind form is refused with a message. After confirming it, an email
        // login binds the account instead.
        game.Run("click guestBtn");
        game.WaitFor("That account is a guest account.");
        game.Run("wait 0.6", "tap UiMessagePopup.YesButton", "wait 0.5", "type email " + name + "@example.org", "type password secret", "tap UiLogin.Login");
        string screen = game.WaitFor("Your progress is now saved to your account.");
        Assert.DoesNotContain("guestBtn", screen);
        // On the server, the bound player's Uid now starts with em. A guest that was refused keeps
        // the -GA ending checked below.
        lock (Server) Assert.StartsWith("em", Server.ByNick(name).Uid);

        // Bound: the next login is the email account's; no more binding.
        game.Run("wait 0.6", "tap UiMessagePopup.YesButton", "tap UiSettingsPopup.Hide", "wait 0.5", "tap UiHeader.ShowSettingMenu");
        // Once bound, settings no longer show the bind button. Tapping the bind handler anyway
        // prints no show login line.
        Assert.DoesNotContain("btnBindAccountOn", game.WaitFor("bgmSlider"));
        Assert.DoesNotContain("show login", game.Run("tap UiSettingsPopup.BindAccount"));
    }

    [Fact]
    public void A11_BindToAnEmailAlreadyInUseIsRefused()
    {
        // A unique email, so no other player already uses it.
        string email = Play.UniqueName("taken") + "@example.org";
        // This session makes the email an account of its own: title screen, English, the terms, an
        // email login, the Local server, then registerBtn. Leaving the block ends that session.
        using (GameSession owner = new GameSession())
        {
            owner.WaitFor("Version 28");
            owner.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Agree");
            owner.WaitFor("guestBtn");
            owner.Run("type email " + email, "type password secret", "tap UiLogin.Login");
            owner.WaitFor("nameServer \"Local\"");
            owner.Run("click buttonConn");
            owner.WaitFor("registerBtn");
        }
        // A separate guest then tries to bind to the same email.
        string name = Play.UniqueName("r");
        using GameSession game = AtHome(name);
        game.Run("tap UiHeader.ShowSettingMenu");
        Bind(game, email);
        game.WaitFor("This account cannot be bound");
        // The refused guest still has a Uid ending in -GA.
        lock (Server) Assert.EndsWith("-GA", Server.ByNick(name).Uid);
    }

    [Fact]
    public void A12_LogOutThenLogInAgainByEmail()
    {
        string name = Play.UniqueName("o");
        using GameSession game = AtHome(name);
        game.Run("tap UiHeader.ShowSettingMenu");
        Bind(game, name + "@example.org");
        game.WaitFor("Your progress is now saved to your account.");
        // After the bind is confirmed, logging out brings back the login form.
        game.Run("wait 0.6", "tap UiMessagePopup.YesButton", "tap UiSettingsPopup.Logout");
        game.WaitFor("guestBtn");

        game.Run("type email " + name + "@example.org", "type password secret", "tap UiLogin.Login");
        game.WaitFor("nameServer \"Local\"");
        game.Run("click buttonConn");
        // Polls for up to 60 half-second waits, about 30 s, until the title screen is gone from
        // the screen text.
        for (int i = 0; i < 60 && game.Send("screen").Contains("TitleScreen"); i++) game.Send("wait 0.5");
        string screen = game.Send("screen");
        // The email login brings back the bound player's own name at home.
        Assert.Contains("lblPlayerName \"" + name + "\"", screen);
        Assert.DoesNotContain("TitleScreen", screen);
        Assert.DoesNotContain("guestBtn", screen);
    }

    [Fact]
    public void A13_ASecondLoginOfTheAccountEndsTheFirst()
    {
        string name = Play.UniqueName("d");
        using GameSession first = AtHome(name);
        // The second session gets a copy of the first's prefs file in its own temporary folder. It
        // logs in as the same player while the first is still running.
        string copy = Directory.CreateTempSubdirectory("prefs").FullName;
        File.Copy(Path.Combine(first.Prefs, "PlayerPrefs.json"), Path.Combine(copy, "PlayerPrefs.json"));
        using GameSession second = new GameSession(copy);
        second.WaitFor("lblPlayerName \"" + name + "\"");
        // The second login ends the first session with a notice. Confirming the notice quits that
        // game, while the second stays at home.
        first.WaitFor("Your account was logged in on another device.");
        first.Run("wait 0.6", "tap UiMessagePopup.YesButton");
        Assert.True(first.Exited);
        Assert.Contains("lblPlayerName \"" + name + "\"", second.Run("wait 1", "screen"));
    }

    [Fact]
    public void A13_ALostOrIdleConnectionReconnectsAndAKickQuits()
    {
        string name = Play.UniqueName("k");
        using GameSession game = AtHome(name);
        // The server closes the player's current session twice, once with no reason and once with
        // idle. The game has to come back on its own each time.
        foreach (string reason in new[] { null, "idle" })
        {
            Session old = null;
            // The closed session is kept so the loop can tell a new session from it.
            OnServer(name, u => { old = u.Session; old.Close(reason); });
            Session now = null;
            // Waits up to 60 half-second steps, about 30 s, for the server's record to show a
            // session other than the closed one.
            for (int i = 0; i < 60 && (now == null || now == old); i++)
            {
                game.Send("wait 0.5");
                OnServer(name, u => now = u.Session);
            }
            Assert.True(now != null && now != old, "no reconnection after " + (reason ?? "a lost connection"));
        }
        game.WaitFor("lblPlayerName \"" + name + "\"");

        // A kick carries its own message, and the removal notice shows that text. Confirming it
        // quits the game instead of reconnecting.
        GameSession.Server.Kick(name, "Cheating detected");
        Assert.Contains("YOU WERE REMOVED FROM THE SERVER.", game.WaitFor("Cheating detected"));
        game.Run("wait 0.6", "tap UiMessagePopup.YesButton");
        Assert.True(game.Exited);
    }

    [Fact]
    public void A14_SendFeedback()
    {
        using GameSession game = AtHome(Play.UniqueName("f"));
        // With nothing typed, submitting leaves no popupFeedback on screen. After text is typed,
        // submitting shows popupFeedback as a button and the input is cleared.
        game.Run("click btnGyrobo", "click btnSubmit");
        Assert.DoesNotContain("popupFeedback", game.Send("screen"));
        game.Run("type contentFeedback The arena is great", "click btnSubmit");
        Assert.Contains("contentFeedback [input \"\"]", game.WaitFor("popupFeedback [button]"));
    }

    [Fact]
    public void A15_AServerRequiringANewerClientShowsTheUpdatePopup()
    {
        // A server of its own that requires version 29, so the client shown as Version 28 is
        // turned away after it connects.
        ServerHost host = new ServerHost(Path.Combine(AppContext.BaseDirectory, "Assets", "StreamingAssets", "DB")) { RequiredVersion = 29 };
        host.Start();
        try
        {
            using GameSession game = new GameSession(null, host);
            game.WaitFor("Version 28");
            game.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Agree");
            game.WaitFor("guestBtn");
            game.Run("click guestBtn");
            game.WaitFor("nameServer");
            game.Run("click buttonConn");
            // The update popup shows both versions, and its button opens a store link.
            Assert.Contains("VER 28", game.WaitFor("VER 29"));
            Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", game.Send("click btnUpdate"));
        }
        finally
        {
            host.Stop();
        }
    }

    // A match entered from home and left through pause and quit.
    static void PlayAndQuitAMatch(GameSession game)
    {
        // Enters the first normal stage and waits for the gameplay timer to show a value starting
        // with 5. It then quits through pause; btnMailbox marks the return home.
        game.Run("tap UiHome.ShowBattleMenu", "tap UiSelectMode.ShowSelectPveMode", "tap UiSelectPveMode.ShowPveNormalMode");
        game.WaitFor("TRAINING GROUND");
        game.Run("tap StageList.ShowPopUp", "wait 1", "tap UiPveStageSelection.ToBattle");
        game.WaitFor("lblTimerGameplay \"5");
        game.Run("tap UiGameplay.Pause", "tap UiPause.Quit", "tap UiQuit.Yes");
        game.WaitFor("btnMailbox");
    }

    [Fact]
    public void A15_RateUsAfterTheSecondMatch()
    {
        using GameSession game = AtHome(Play.UniqueName("u"));
        PlayAndQuitAMatch(game);
        // No rating prompt after one match. After the second it shows, and OkayButton opens the
        // store and closes it.
        Assert.DoesNotContain("btnRateNow", game.Run("wait 1", "screen"));
        PlayAndQuitAMatch(game);
        game.WaitFor("btnRateNow");
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=", game.Run("tap UiRateUsPopup.OkayButton"));
        Assert.DoesNotContain("btnRateNow", game.Send("screen"));
    }

    [Fact]
    public void A16_AnEnergyPackFromTheHeaderRaisesEnergy()
    {
        string name = Play.UniqueName("e");
        using GameSession game = AtHome(name);
        // With no pack yet, the header's energy popup says so. The session then ends so the server
        // record can be changed.
        game.Run("tap UiHeader.ShowChooseEnergy");
        game.WaitFor("You have no energy pack.");
        game.Dispose();

        // Energy is set to 50 and stamped now, so no regeneration moves it before the check. Two
        // IM131 packs are given.
        OnServer(name, u => { u.Energy = 50; u.EnergyAt = State.NowMs / 1000; Server.Give(u, "IM131", 2); });
        using GameSession again = new GameSession(game.Prefs);
        again.WaitFor("lblAmountEnergy \"50/100\"");
        again.Run("tap UiHeader.ShowChooseEnergy");
        again.WaitFor("energyPrefab(Clone)/amountLbl \"2\"");
        again.Run("click energyPrefab(Clone)/button", "tap UiHeader.UnpackEnergy");
        // Unpacking one pack fills 10 energy, from 50 to 60. The pack count drops from 2 to 1 on
        // screen and on the server.
        Assert.Contains("labelEnergyFilled \"10\"", again.WaitFor("lblAmountEnergy \"60/100\""));
        again.Run("tap UiHeader.ClosePopUpGotEnergyPopUp", "tap UiHeader.ShowChooseEnergy");
        again.WaitFor("energyPrefab(Clone)/amountLbl \"1\"");
        lock (Server) Assert.Equal(1, Server.Count(Server.ByNick(name), "IM131"));
    }

    [Fact]
    public void A17_RewardedAdsGrantTheOfferedRewardsUpToTheDailyLimit()
    {
        using GameSession game = AtHome(Play.UniqueName("v"));
        // The first offer is bits: x300 takes the header from 1500 to 1800.
        game.WaitFor("rewardItemName \"Get Bit\"");
        Assert.Contains("[Ads] rewarded shown", game.Run("tap UiHome.WatchAds"));
        Assert.Contains("lblValue \"x300\"", game.WaitFor("lblAmountBit \"1800\""));
        // The day's other four (data/ads.json), then the offer is gone.
        foreach (string reward in new[] { "x5", "x1", "x600", "x10" })
        {
            // Each reward popup is closed, and the reward box waited for, before the next ad is
            // watched.
            game.Run("wait 0.6", "tap UiRewardPopup.Hide");
            game.WaitFor("rewardBox [button]");
            game.Run("tap UiHome.WatchAds");
            game.WaitFor("lblValue \"" + reward + "\"");
        }
        // After five ads the box is gone. The totals add up as 1500 + 300 + 600 = 2400 bits and 5
        // + 10 = 15 crystals; the x1 reward goes to neither count.
        string screen = game.Run("wait 0.6", "tap UiRewardPopup.Hide", "wait 2", "screen");
        Assert.DoesNotContain("rewardBox", screen);
        Assert.Contains("lblAmountBit \"2400\"", screen);
        Assert.Contains("lblAmountCrystal \"15\"", screen);
    }

    [Fact]
    public void A18_A19_ContactFacebookAchievementsAndCrossPromotion()
    {
        using GameSession game = AtHome(Play.UniqueName("c"));
        // These three only print what they would open, and the output is checked for each.
        string output = game.Run("tap UiHome.ClickContactUs", "tap UiHome.ClickFacebookPage", "tap UiHome.ShowGoogleAchievement");
        Assert.Contains("[OpenURL] mailto:", output);
        Assert.Contains("[OpenURL] https://www.facebook.com/", output);
        Assert.Contains("[PlatformScript] open achievements", output);

        // The list comes from the server for this platform, without this game itself.
        game.Run("tap CPMenu.OpenMenu");
        // The list shows two other games; the download button of the one tapped opens the store
        // page for its package.
        string screen = game.WaitFor("appTitle \"Street Racer\"");
        Assert.Contains("appTitle \"Block Puzzle\"", screen);
        Assert.DoesNotContain("Top Battles", screen);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.puzzle",
            game.Run("tap prefabPortrait(Clone):AppObject.ClickDownload"));
    }
}
