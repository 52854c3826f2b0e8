// The ways in that the jobs share, typed as a person plays: a new player from the first start
// (language, EULA, guest login, server, nickname, avatar, gyro) to the home screen.
using System;
using System.Threading;

public static class Play
{
    static int count;

    public static string UniqueName(string prefix) =>
        (prefix + Environment.ProcessId % 1000 + Interlocked.Increment(ref count)).ToUpperInvariant();

    // A1-A4, A7: first start, guest login, the server list, connected.
    public static GameSession NewGuestConnected()
    {
        GameSession game = new GameSession();
        game.WaitFor("Version 28");
        game.Run("tap UiTitleScreen.SelectLanguage 0", "wait 5.5", "tap UiTitleScreen.Agree");
        game.WaitFor("guestBtn");
        game.Run("click guestBtn");
        game.WaitFor("nameServer \"Local\"");
        game.Run("click buttonConn");
        return game;
    }

    // A8: nickname, avatar and gyro of the tutorial, then its last step to the home screen.
    public static GameSession NewPlayerAtHome(string name)
    {
        GameSession game = NewGuestConnected();
        game.WaitFor("registerBtn");
        game.Run("tap TutorialManager.OnClick41aMakePlayerInfo", "type nickname " + name, "tap UiNickname.ClickRegister");
        game.WaitFor("battleCardName \"" + name + "\"");
        game.Run("tap TutorialManager.OnClick43aConfirmation", "tap avatar2:AvatarListTutorial.SelectAvatar", "wait 1",
            "tap TutorialManager.OnClick47aSelectGyro", "tap gyroGD004:GyroListTutorial.SelectGyro",
            "tap TutorialManager.OnClick48aSelectGyro", "tap TutorialManager.OnClick49aConfirmationGyro", "wait 1",
            "tap TutorialManager.OnClick410aConfirmation", "tap TutorialManager.OnClick410bEnterStageTutorial",
            "tap TutorialManager.OnFinishTutorial");
        return game;
    }
}
