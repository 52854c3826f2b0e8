// The ways in that the jobs share, typed as a person plays: a new player from the first start
// (language, EULA, guest login, server, nickname, avatar, gyro) to the home screen.
using System;
using System.Threading;
using GameServer;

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

    // A8: nickname, avatar and gyro of the tutorial, up to its stage.
    public static GameSession NewPlayerInTutorial(string name)
    {
        GameSession game = NewGuestConnected();
        game.WaitFor("registerBtn");
        game.Run("tap TutorialManager.OnClick41aMakePlayerInfo", "type nickname " + name, "tap UiNickname.ClickRegister");
        game.WaitFor("battleCardName \"" + name + "\"");
        game.Run("tap TutorialManager.OnClick43aConfirmation", "tap avatar2:AvatarListTutorial.SelectAvatar", "wait 1",
            "tap TutorialManager.OnClick47aSelectGyro", "tap gyroGD004:GyroListTutorial.SelectGyro",
            "tap TutorialManager.OnClick48aSelectGyro", "tap TutorialManager.OnClick49aConfirmationGyro", "wait 1",
            "tap TutorialManager.OnClick410aConfirmation", "tap TutorialManager.OnClick410bEnterStageTutorial");
        return game;
    }

    // ...then the tutorial's last step to the home screen.
    public static GameSession NewPlayerAtHome(string name)
    {
        GameSession game = NewPlayerInTutorial(name);
        game.Run("tap TutorialManager.OnFinishTutorial");
        // The server counts the tutorial as done (with the daily reward it held), as the skipped steps would.
        State st = GameSession.Server.State;
        lock (st) UserActivity.Step(st, st.ByNick(name), 8);
        return game;
    }

    // From home: buys a tool in the shop's item tab (its buy button there) and opens it in the workshop's tools.
    public static void BuyToolAndOpenIt(GameSession game, string tool, string button)
    {
        game.Run("tap UiHome.ShowShopMenu", "wait 1", "tap UiShopMenu.ShowPotionShop");
        game.WaitFor("lblItemName \"" + tool + "\"");
        game.Run("click " + button);
        game.WaitFor("popUpItemName \"" + tool + "\"");
        game.Run("tap UiShopMenu.BuyItem");
        game.WaitFor("labelItemName \"" + tool + "\"");
        game.Run("tap UiShopMenu.ClosePurchasedPopUp", "tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowWorkshopMenu", "wait 1",
            "tap UiWorkshopMenu.OpenInventoryTools", "wait 1", "tap ItemListWorkshop.ShowDescription");
        game.WaitFor("itemName \"" + tool + "\"");
    }

    // How many of an item the stand-in server holds for the player.
    public static int Count(string name, string item)
    {
        State st = GameSession.Server.State;
        lock (st) return st.Count(st.ByNick(name), item);
    }

    // A new player past the tutorial, on the home screen (the header's gyro list and its back button lead there).
    public static GameSession AtHome(string name)
    {
        GameSession game = NewPlayerAtHome(name);
        game.WaitFor("lblPlayerName \"" + name + "\"");
        game.Run("tap UiHeader.GoToGyroList", "wait 0.5", "tap UiHeader.ClickBackButton");
        game.WaitFor("Home(Clone)/lblGyroName");
        return game;
    }

    // A player who has since changed (a change the server records), starting the game again on the
    // home screen.
    public static GameSession Returning(string name, Action<User> change = null)
    {
        GameSession first = NewPlayerAtHome(name);
        first.WaitFor("lblPlayerName \"" + name + "\"");
        first.Dispose();
        State st = GameSession.Server.State;
        lock (st)
        {
            change?.Invoke(st.ByNick(name));
        }
        GameSession game = new GameSession(first.Prefs);
        game.WaitFor("Home(Clone)/lblGyroName");
        return game;
    }
}
