// D1-D15: friends, chat and mail, played from the start by two or three players at once.
using System;
using System.Linq;
using System.Threading.Tasks;
using GameServer;
using Xunit;

public class SocialTests
{
    // New players past the tutorial, on the home screen, made side by side.
    static GameSession[] AtHome(params string[] names)
    {
        return names.Select(name => Task.Run(() =>
        {
            GameSession game = Play.NewPlayerAtHome(name);
            game.WaitFor("lblPlayerName \"" + name + "\"");
            // The header's gyro icon opens the gyro list; its back button leads home.
            game.Run("tap UiHeader.GoToGyroList", "wait 0.5", "tap UiHeader.ClickBackButton");
            game.WaitFor("Home(Clone)/lblGyroName");
            return game;
        })).ToArray().Select(t => t.Result).ToArray();
    }

    // Opens the social menu on its friend list.
    static string Social(GameSession game) => game.Run("tap UiHome.ShowSocialMenu", "wait 1", "screen");

    static string Row(string text) => "listSocialPrefab(Clone)/" + text;

    // b finds a in the search tab and asks to be friends; a accepts in the application tab. Both stay in the menu.
    static void Befriend(GameSession a, string aName, GameSession b)
    {
        Social(b);
        b.Run("type inputFieldComponent " + aName, "click searchBtn");
        b.WaitFor(Row("lblPlayerName \"" + aName + "\""));
        b.Run("click " + Row("addFriendBtn"));
        Social(a);
        a.Run("click applicationBtnTab");
        a.WaitFor(Row("lblPlayerName"));
        a.Run("click " + Row("acceptFriendBtn"));
        a.WaitFor("You are now friends with");
    }

    [Fact]
    public void D3_D2_D4_D1_SearchRequestAcceptAndBothFriendLists()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0], gb = games[1];

        Social(gb);
        // Fewer than 4 characters: the code's notice, no search.
        Assert.Contains("labelContain4Char \"Enter at least 4 characters.\"", gb.Run("type inputFieldComponent " + a.Substring(0, 3), "click searchBtn", "screen"));
        gb.Run("type inputFieldComponent " + a, "click searchBtn");
        gb.WaitFor(Row("lblPlayerName \"" + a + "\""));
        gb.Run("click " + Row("addFriendBtn"));
        ga.WaitFor("New friend request from " + b + ".");

        Social(ga);
        ga.Run("click applicationBtnTab");
        ga.WaitFor(Row("lblPlayerName \"" + b + "\""));
        string s = ga.Run("click " + Row("acceptFriendBtn"), "wait 1", "screen");
        Assert.Contains("You are now friends with " + b + ".", s);
        Assert.Contains(Row("lblPlayerName \"" + b + "\""), s);
        Assert.Contains(Row("lastLoginLbl \"Online\""), s);

        // The other side sees the new friend the next time it opens its list.
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        Assert.Contains(Row("lblPlayerName \"" + a + "\""), Social(gb));
    }
}
