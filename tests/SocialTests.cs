// D1-D15: friends, chat and mail, played from the start by two or three players at once.
using System;
using System.Linq;
using System.Threading.Tasks;
using GameServer;
using Xunit;

public class SocialTests
{
    // New players past the tutorial, on the home screen, made side by side.
    static GameSession[] AtHome(params string[] names) =>
        names.Select(name => Task.Run(() => Play.AtHome(name))).ToArray().Select(t => t.Result).ToArray();

    // A returning player who has earned these items (e.g. crystals from rewards) since the first start.
    static GameSession Returning(string name, string items) =>
        Play.Returning(name, u => GameSession.Server.State.GiveAll(u, State.ParseItems(items)));

    static bool Pending(State st, string to)
    {
        lock (st) return st.Users.Values.Any(x => x.Relations.TryGetValue(st.ByNick(to).Id, out int v) && v == 1);
    }

    // Opens the social menu on its friend list.
    static string Social(GameSession game) => game.Run("tap UiHome.ShowSocialMenu", "wait 1", "screen");

    static string Row(string text) => "listSocialPrefab(Clone)/" + text;

    // b finds a in the search tab and asks to be friends; a accepts in the application tab. Both stay in the menu.
    static void Befriend(GameSession a, string aName, GameSession b)
    {
        Social(b);
        b.Run("click searchBtnTab", "type inputFieldComponent " + aName, "click searchBtn");
        b.WaitFor(Row("lblPlayerName \"" + aName + "\""));
        b.Run("click addFriendBtn");
        // The request is on the server and its notice has reached a (a repeated one shows no new notice).
        State st = GameSession.Server.State;
        for (int i = 0; i < 60 && !Pending(st, aName); i++) a.Run("wait 0.5");
        a.Run("wait 0.5");
        Social(a);
        a.Run("click applicationBtnTab");
        a.WaitFor(Row("lblPlayerName"));
        a.Run("click acceptFriendBtn");
        a.WaitFor("You are now friends with");
        a.WaitFor(Row("lastLoginLbl \"Online\""));
    }

    [Fact]
    public void D3_D2_D4_D1_SearchRequestAcceptAndBothFriendLists()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb"), c = Play.UniqueName("sc");
        GameSession[] games = AtHome(a, b, c);
        using GameSession ga = games[0], gb = games[1], gc = games[2];

        Social(gb);
        // Fewer than 4 characters: the code's notice, no search.
        Assert.Contains("labelContain4Char \"Enter at least 4 characters.\"", gb.Run("click searchBtnTab", "type inputFieldComponent " + a.Substring(0, 3), "click searchBtn", "screen"));
        gb.Run("type inputFieldComponent NOBODY" + a, "click searchBtn");
        gb.WaitFor("notFoundLabel \"No player named NOBODY" + a + ".\"");
        gb.Run("type inputFieldComponent " + a, "click searchBtn");
        gb.WaitFor(Row("lblPlayerName \"" + a + "\""));
        gb.Run("click addFriendBtn");
        ga.WaitFor("New friend request from " + b + ".");
        gb.WaitFor("Friend request sent to " + a);
        Social(gc);
        gc.Run("click searchBtnTab", "type inputFieldComponent " + a, "click searchBtn");
        gc.WaitFor(Row("lblPlayerName \"" + a + "\""));
        gc.Run("click addFriendBtn");
        ga.WaitFor("New friend request from " + c + ".");

        // Of the two requests a accepts b's: the friend list shows b alone.
        Social(ga);
        ga.Run("click applicationBtnTab");
        string requests = ga.WaitFor(Row("lblPlayerName \"" + c + "\""));
        int row = requests.Split('\n').Where(l => l.Contains(Row("lblPlayerName"))).ToList().FindIndex(l => l.Contains(b)) + 1;
        string s = ga.Run("click acceptFriendBtn#" + row, "wait 1", "screen");
        Assert.Contains("You are now friends with " + b + ".", s);
        Assert.Contains(Row("lblPlayerName \"" + b + "\""), s);
        Assert.Contains(Row("lastLoginLbl \"Online\""), s);
        Assert.DoesNotContain(Row("lblPlayerName \"" + c + "\""), s);
        Assert.DoesNotContain("You have no friends yet.", s);

        // The other side sees the new friend the next time it opens its list.
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        Assert.Contains(Row("lblPlayerName \"" + a + "\""), Social(gb));

        // A friend who removes you is gone from your list the next time you open it.
        gb.Run("click removeFriendBtn", "tap UiSocialMenu.RemoveFriend");
        gb.WaitFor("was removed");
        ga.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        s = Social(ga);
        Assert.Contains("You have no friends yet.", s);
        Assert.DoesNotContain(Row("lblPlayerName \"" + b + "\""), s);

        // A request sent from the search tab while c's request waits: the search tab does not turn into c's request.
        ga.Run("click applicationBtnTab");
        ga.WaitFor(Row("lblPlayerName \"" + c + "\""));
        ga.Run("click searchBtnTab", "type inputFieldComponent " + b, "click searchBtn");
        ga.WaitFor(Row("lblPlayerName \"" + b + "\""));
        ga.Run("click addFriendBtn");
        Assert.DoesNotContain(Row("lblPlayerName \"" + c + "\""), ga.WaitFor("Friend request sent to " + b));
    }

    [Fact]
    public void D5_RemoveAFriendThenBlacklistThePlayer()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0], gb = games[1];
        Befriend(gb, b, ga);

        gb.Run("click removeFriendBtn", "tap UiSocialMenu.RemoveFriend");
        Assert.Contains(a + " was removed from your friends.", gb.WaitFor("was removed"));
        Assert.DoesNotContain(Row("lblPlayerName"), gb.Run("tap UiSocialMenu.ClosePopUp", "wait 0.5", "screen"));

        gb.Run("click searchBtnTab", "type inputFieldComponent " + a, "click searchBtn");
        gb.WaitFor(Row("lblPlayerName \"" + a + "\""));
        gb.Run("click blackListBtn", "tap UiSocialMenu.BlackListPlayer");
        gb.WaitFor("You have no friends yet.");
        Assert.Contains(Row("lblPlayerName \"" + a + "\""), gb.Run("tap UiSocialMenu.ShowBlackList", "wait 0.5", "screen"));

        // The blacklisted player's public chat no longer reaches the one who blacklisted them.
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowChatPopUp");
        ga.Run("tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowChatPopUp", "type inputMessage can you hear me", "tap UiSocialChatPopUp.SendChat");
        ga.WaitFor("msgSelfLabel \"can you hear me\"");
        Assert.DoesNotContain("can you hear me", gb.Run("wait 1", "screen"));
    }

    [Fact]
    public void D6_AFriendGoingOfflineAndComingBack()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0];
        Befriend(ga, a, games[1]);

        games[1].Dispose();
        ga.WaitFor(Row("lastLoginLbl \"is offline\""));
        using GameSession back = new GameSession(games[1].Prefs);
        ga.WaitFor(Row("lastLoginLbl \"is online\""));
    }

    [Fact]
    public void D7_D10_InspectFromTheFriendListTheChatAndTheHeaderAndMessageFromAProfile()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0], gb = games[1];
        Befriend(ga, a, gb);

        ga.Run("click playerInfoBtn");
        Assert.Contains("PlayerInfo(Clone)/lblGyroName \"TEMPEST\"", ga.WaitFor("PlayerInfo(Clone)/lblPlayerName \"" + b + "\""));
        // D10 from a profile: its message button opens the private chat with that friend.
        ga.Run("wait 0.5", "tap UiPlayerInfo.SendMessage");
        ga.WaitFor("lblReceiver \"" + b + "\"");
        ga.Run("tap UiSocialChatPopUp.Hide", "wait 0.5", "tap UiHeader.ShowPlayerInfo");
        ga.WaitFor("PlayerInfo(Clone)/lblPlayerName \"" + a + "\"");

        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowChatPopUp", "type inputMessage look at me", "tap UiSocialChatPopUp.SendChat");
        ga.Run("wait 0.5", "tap UiPlayerInfo.Hide", "wait 0.5", "tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowChatPopUp");
        ga.WaitFor("msgOtherLabel \"look at me\"");
        ga.Run("click otherBtn");
        ga.WaitFor("PlayerInfo(Clone)/lblPlayerName \"" + b + "\"");

        // From the leaderboard: its first row's player.
        ga.Run("wait 0.5", "tap UiPlayerInfo.Hide", "wait 0.5", "tap UiSocialChatPopUp.Hide", "tap UiHome.ShowLeaderBoard");
        string top = ga.WaitFor("listLeaderboardPrefab(Clone)/labelName").Split('\n').First(l => l.Contains("listLeaderboardPrefab(Clone)/labelName"));
        ga.Run("tap ListLeaderboard.ClickPlayerInfo");
        ga.WaitFor("PlayerInfo(Clone)/lblPlayerName " + top.Substring(top.IndexOf('"')));
    }

    [Fact]
    public void D9_D10_PublicChatReachesEveryoneAPrivateOneOnlyTheFriend()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb"), c = Play.UniqueName("sc");
        GameSession[] games = AtHome(a, b, c);
        using GameSession ga = games[0], gb = games[1], gc = games[2];
        Befriend(ga, a, gb);

        // Private, from the friend list's chat button: only the friend gets it, with the message notice.
        ga.Run("click chatBtn");
        ga.WaitFor("lblReceiver \"" + b + "\"");
        ga.Run("type inputMessage just for you", "tap UiSocialChatPopUp.SendChat");
        ga.WaitFor("containerPrivate/itemListChatPrefab(Clone)/selfContainer/msgSelfLabel \"just for you\"");
        gb.WaitFor("You got a message!");
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5", "tap UiHome.ShowChatPopUp", "tap UiSocialChatPopUp.ShowPrivateTab");
        gb.WaitFor("listContainer/prefab(Clone)/playerName \"" + a + "\"");
        gb.Run("click listContainer/prefab(Clone)/button");
        gb.WaitFor("containerPrivate/itemListChatPrefab(Clone)/otherContainer/msgOtherLabel \"just for you\"");

        // Public: everyone online gets it.
        gc.Run("tap UiHome.ShowChatPopUp");
        ga.Run("tap UiSocialChatPopUp.ShowPublicTab", "type inputMessage hello everyone", "tap UiSocialChatPopUp.SendChat");
        gb.Run("tap UiSocialChatPopUp.ShowPublicTab");
        gb.WaitFor("containerPublic/itemListChatPrefab(Clone)/otherContainer/msgOtherLabel \"hello everyone\"");
        string s = gc.WaitFor("containerPublic/itemListChatPrefab(Clone)/otherContainer/msgOtherLabel \"hello everyone\"");
        Assert.Contains("containerPublic/itemListChatPrefab(Clone)/otherContainer/nameOtherLabel \"" + a + "\"", s);
        Assert.DoesNotContain("You got a message!", s);
    }

    [Fact]
    public async Task D15_D12_D13_D14_SendMailWithAndWithoutAttachmentsReadClaimAndDelete()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        Task<GameSession> sender = Task.Run(() => Returning(a, "IM087,300"));
        using GameSession gb = AtHome(b)[0], ga = await sender;
        Befriend(ga, a, gb);
        ga.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        string[] compose = { "click btnMailbox", "wait 1", "click tabCompose", "click btnRecipient", "wait 1", "click isrPrefab(Clone)/imgRecipient" };

        // D15 with two of the first inventory item attached: 150 crystals, the items leave.
        ga.Run(compose);
        ga.Run("type ifSubject Gift", "click btnAttach1", "wait 0.5", "click attachParent/isaPrefab(Clone)", "click btnMax", "click btnAttachQ");
        Assert.Contains("crystalCost \"150\"", ga.Run("click btnSend", "screen"));
        ga.Run("click btnSendConfirm");
        Assert.Contains("Mail sent.", ga.WaitFor("lblAmountCrystal \"150\""));
        // D15 without attachments, right after: none carried over, nothing spent.
        ga.Run(compose);
        ga.Run("type ifSubject Plain", "type ifContent Just words", "click btnSend", "click btnSendConfirm", "wait 1");
        Assert.Contains("lblAmountCrystal \"150\"", ga.Run("click btnMailbox", "wait 1", "click tabCompose", "click btnAttach1", "wait 0.5", "screen"));
        Assert.Contains("isaPrefab(Clone)/txtItemQuantity \"3\"", ga.Run("screen"));

        // D12: the newest mail first; opening it shows its text and marks it read (ml 3).
        gb.WaitFor("You got mail!");
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5", "click btnMailbox");
        gb.WaitFor("Total Mail(s): 2/60");
        string mail = gb.Run("click inboxParent/inboxItemPrefab(Clone)", "wait 0.5", "screen");
        Assert.Contains("contentText \"Just words\"", mail);
        Assert.DoesNotContain("inboxAttachmentPrefab(Clone)", mail);
        State st = GameSession.Server.State;
        lock (st) Assert.Equal(new[] { 0, 1 }, st.Mails.Where(m => m.To == st.ByNick(b).Id).Select(m => m.Read));
        // D14 without attachments: deleted at once.
        gb.Run("tap UiMailbox.DeleteMail");
        gb.WaitFor("Total Mail(s): 1/60");

        mail = gb.Run("click inboxParent/inboxItemPrefab(Clone)", "wait 0.5", "screen");
        Assert.Contains("menuInbox/subjectText \"Gift\"", mail);
        Assert.Contains("inboxAttachmentPrefab(Clone)/itemNameText \"Repair Kit x2\"", mail);
        // D14: a mail that still holds attachments asks first.
        Assert.Contains("This mail still has an attachment. Delete it?", gb.Run("tap UiMailbox.DeleteMail", "wait 0.5", "screen"));
        gb.Run("click buttonYes");
        // D13: the claim shows what arrived and puts it in the inventory.
        gb.Run("click btnClaim");
        Assert.Contains("claimedAttachmentPrefab(Clone)/lblItemValue \"2X\"", gb.WaitFor("claimedAttachmentPrefab(Clone)/lblItemName \"REPAIR KIT\""));
        gb.Run("tap UiMailbox.DeleteMail");
        gb.WaitFor("Total Mail(s): 0/60");
        gb.Run("click tabCompose", "click btnAttach1", "wait 0.5");
        Assert.Contains("isaPrefab(Clone)/txtItemQuantity \"7\"", gb.Run("screen"));

        // D14 on the last page: deleting its only mail shows the page before, whole.
        lock (st)
            for (int i = 1; i <= 5; i++)
                st.Mails.Add(new Letter { Id = st.NextMailId++, From = st.ByNick(a).Id, To = st.ByNick(b).Id, Subject = "M" + i, Body = "", Attach = "null", Read = 1, At = State.NowMs });
        gb.Run("click tabInbox");
        gb.WaitFor("Total Mail(s): 5/60");
        gb.Run("click btnNextPage", "click inboxParent/inboxItemPrefab(Clone)", "wait 0.5", "tap UiMailbox.DeleteMail");
        mail = gb.WaitFor("Total Mail(s): 4/60");
        Assert.Contains("totalPageText \"1 of 1\"", mail);
        Assert.Equal(4, mail.Split("inboxItemPrefab(Clone)/subjectText").Length - 1);
    }

    [Fact]
    public void D4_D15_D5_RejectedRequestMailWithoutCrystalsAndBlacklistedRecipient()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0], gb = games[1];

        // A rejected request leaves no relation: the application list empties, and the other may ask again.
        Social(gb);
        gb.Run("click searchBtnTab", "type inputFieldComponent " + a, "click searchBtn");
        gb.WaitFor(Row("lblPlayerName"));
        gb.Run("click addFriendBtn");
        ga.WaitFor("New friend request from " + b + ".");
        Social(ga);
        ga.Run("click applicationBtnTab");
        ga.WaitFor(Row("lblPlayerName \"" + b + "\""));
        ga.Run("click rejectFriendBtn");
        Assert.Contains("No friend requests.", ga.WaitFor("You rejected " + b + "."));
        ga.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        Befriend(ga, a, gb);

        // Attachments cost 150 crystals: without them the server refuses and nothing leaves.
        ga.Run("tap UiHeader.ClickBackButton", "wait 0.5", "click btnMailbox", "wait 1", "click tabCompose", "click btnRecipient", "wait 1",
            "click isrPrefab(Clone)/imgRecipient", "type ifSubject Gift", "click btnAttach1", "wait 0.5", "click attachParent/isaPrefab(Clone)",
            "click btnAttachQ", "click btnSend", "click btnSendConfirm");
        Assert.Contains("lblAmountCrystal \"0\"", ga.WaitFor("MessagePopUp(Clone)/lblMessage \"Not enough crystals\""));
        ga.Run("click buttonYes", "tap UiMailbox.ClickClose", "wait 0.5", "click btnMailbox", "wait 1", "click tabCompose", "click btnAttach1", "wait 0.5");
        Assert.Contains("isaPrefab(Clone)/txtItemQuantity \"5\"", ga.Run("screen"));

        // Once blacklisted, the player is no recipient any more.
        gb.Run("tap UiHeader.ClickBackButton", "wait 0.5");
        Assert.Contains(Row("lblPlayerName \"" + a + "\""), Social(gb));
        gb.Run("click blackListBtn", "tap UiSocialMenu.BlackListPlayer");
        gb.WaitFor("You have no friends yet.");
        ga.Run("tap UiMailbox.ClickClose", "wait 0.5", "click btnMailbox", "wait 1", "click tabCompose", "click btnRecipient", "wait 1");
        Assert.DoesNotContain("recipientParent/isrPrefab(Clone)", ga.Run("screen"));
    }

    [Fact]
    public void D8_ChangeTheAvatarFromOnesOwnProfile()
    {
        string a = Play.UniqueName("sa");
        using GameSession ga = AtHome(a)[0];
        ga.Run("tap UiHeader.ShowPlayerInfo");
        ga.WaitFor("PlayerInfo(Clone)/lblPlayerName \"" + a + "\"");
        ga.Run("wait 0.5", "tap UiPlayerInfo.OpenChooseAvatar", "wait 0.5", "tap avatar3:AvatarList.ChooseAvatar", "wait 1");
        // su 3 stores it on the server; the profile opened again reports the new avatar.
        State st = GameSession.Server.State;
        lock (st) Assert.Equal(3, st.ByNick(a).Avatar);
        ga.Run("tap UiPlayerInfo.Hide", "wait 0.5", "tap UiHeader.ShowPlayerInfo", "wait 1");
        Assert.Contains("\"nickname\":\"" + a + "\",\"avatar_icon\":3", ga.All.ToString());
    }

    [Fact]
    public void D11_BuyTheBroadcastToolAndBroadcastToEveryone()
    {
        string a = Play.UniqueName("sa"), b = Play.UniqueName("sb");
        GameSession[] games = AtHome(a, b);
        using GameSession ga = games[0], gb = games[1];

        // The tool is sold in the shop's item tab for bits (the second row, after the rename tool).
        Play.BuyToolAndOpenIt(ga, "BROADCAST TOOL", "shopVerticalPrefab(Clone)/button#2");

        // Used from the workshop's tools: the broadcast pop-up; every player sees the banner.
        ga.Run("tap UiWorkshopMenu.UseToolsItem", "type inputField Hello everyone", "tap UiPublicBroadcast.SendBroadcast");
        Assert.Contains("Broadcast(Clone)/lblSender \"" + a + "\"", gb.WaitFor("Broadcast(Clone)/lblMessage \"Hello everyone\""));
        ga.WaitFor("Broadcast(Clone)/lblMessage \"Hello everyone\"");
        Assert.Equal(0, Play.Count(a, "IM176"));
    }
}
