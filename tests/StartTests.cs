// A1-A8: from the program's start to the home screen, as a new and as a returning player.
using Xunit;

/// <summary>
/// Drives the game through GameSession commands from first launch to the home screen, checking the
/// screen text that WaitFor, Run and Send return. Where a test launches again on an earlier
/// session's Prefs, it disposes the earlier session first, so saved settings and login carry over
/// to the new launch. Player names come from Play.UniqueName, since A8 shows that a nickname
/// already taken is refused.
/// </summary>
public class StartTests
{
    [Fact]
    public void A1_A2_StartChooseLanguageLoadsDatabaseAndBuildsScreens()
    {
        using GameSession game = new GameSession();
        Assert.Contains("versionLabel \"Version 28\"", game.WaitFor("Version 28"));
        game.Run("tap UiTitleScreen.SelectLanguage 0");
        // The database's labels and the config fetch reach the title screen.
        Assert.Contains("lbl_garsavo_all_rights_reserved \"All rights reserved.\"", game.WaitFor("Connecting to server..."));
        game.Dispose();
        using GameSession again = new GameSession(game.Prefs);
        // The second launch runs on the first launch's saved Prefs, and these commands never
        // choose a language, only tap the EULA button. None of their output may contain "! ".
        Assert.DoesNotContain("! ", again.Run("wait 3", "tap UiTitleScreen.EnableButtonEeula"));
        again.WaitFor("Connecting to server...");
        // All holds everything the second session printed, so this checks the whole run, not only
        // the last command.
        Assert.DoesNotContain("NullReferenceException", again.All.ToString());
    }

    [Fact]
    public void A3_DeclineEulaQuitsAndAgreeShowsLogin()
    {
        using GameSession decline = new GameSession();
        decline.WaitFor("Version 28");
        // In both sessions the 5.5-second wait sits between choosing the language and tapping a
        // EULA button. Exited shows that declining ended the program.
        decline.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Disagree");
        Assert.True(decline.Exited);

        using GameSession agree = new GameSession();
        agree.WaitFor("Version 28");
        agree.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Agree");
        agree.WaitFor("guestBtn [button]");
    }

    [Fact]
    public void A4_A7_GuestLoginStatusCheckServerListThenConnectToTutorial()
    {
        using GameSession game = Play.NewGuestConnected();
        Assert.Contains("registerBtn", game.WaitFor("registerBtn"));
    }

    [Fact]
    public void A5_EmailLoginAndForgottenPassword()
    {
        using GameSession game = new GameSession();
        game.WaitFor("Version 28");
        game.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Agree");
        game.WaitFor("guestBtn");
        // A malformed email with any password is refused with the wrong-credentials message, which
        // Send("screen") reads back.
        game.Run("type email not-an-address", "type password secret", "tap UiLogin.Login");
        Assert.Contains("Wrong email or password", game.Send("screen"));
        Assert.Contains("forget password", game.Run("type email mail@example.org", "tap UiLogin.ForgetPassword"));
        game.Run("tap UiLogin.Login");
        game.WaitFor("nameServer \"Local\"");
    }

    [Fact]
    public void A8_A6_NewPlayerRegistersThenLogsInAgainFromSavedCredentials()
    {
        string name = Play.UniqueName("a");
        using GameSession first = Play.NewPlayerAtHome(name);
        first.WaitFor("lblPlayerName \"" + name + "\"");
        first.Dispose();

        using GameSession taken = Play.NewGuestConnected();
        taken.WaitFor("registerBtn");
        // A second guest asks for the first player's nickname and gets nameUsed instead of an
        // account.
        taken.Run("tap TutorialManager.OnClick41aMakePlayerInfo", "type nickname " + name, "tap UiNickname.ClickRegister");
        taken.WaitFor("nameUsed");

        using GameSession again = new GameSession(first.Prefs);
        again.WaitFor("lblPlayerName \"" + name + "\"");
        // Launched on the first player's Prefs, the game reaches the home screen without showing
        // the guest login.
        Assert.DoesNotContain("guestBtn", again.Send("screen"));
    }
}
