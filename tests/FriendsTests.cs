/*
 * Tests of friends and the world message board that drive a game client by device: each
 * GameRun.Play call runs one command list (relogin, click, type, wait, show) and returns the
 * host's text output, which the tests search for UI object names and their quoted texts. NewPlayer
 * makes a fresh guest with a unique nickname. Friends chains a request and an acceptance to give
 * two befriended players that other tests start from. InviteLive keeps two LiveHost sessions open
 * together, so one player's invite reaches the other in real time.
 */
using System;
using System.Linq;
using Xunit;

// Friends and the chat socket (FriendsManager, KFSocketIOManager over the game server stand-in), two players on
// one server; the world message board.
public class FriendsTests
{
    /// <summary>
    /// UI paths that end in "/" take a child name appended directly; Invite has no trailing slash,
    /// so it serves alone as the type target and show root, and its children are added with "/".
    /// </summary>
    const string Main = "UI/UIRootFront/MainInterfacePanel/MainInterface/";
    const string Friend = "UI/UIRootFront/FriendPanel/Friend/";
    const string Item = Friend + "FriendsPanel/FriendItem(Clone)/";
    const string Invite = "UI/UIRootFront/FriendInvitePanel/FriendInvite";
    const string Message = "UI/UIRootFront/FreindMessagePanel/FreindMessage/";
    const string Board = "UI/UIRootFront/MessageBoardPanel/MessageBoard/";
    const string Fight = "UI/UIRootFront/FriendsFightInvitePanel/FriendsFightInvite/";

    sealed class Player
    {
        /// <summary>
        /// A new device id per Player means each one logs in as a separate guest.
        /// </summary>
        public string Device = GameRun.NewDevice();
        public string Nick;
    }

    // a new guest who picks a unique nickname and closes the first tutorial dialog: in the lobby
    static Player NewPlayer(string prefix)
    {
        // The "N" format gives 32 hex digits with no hyphens; the first 8 follow the prefix, e.g.
        // "fa" + "3f2a9c01", so nicknames don't collide across runs.
        Player p = new Player { Nick = prefix + Guid.NewGuid().ToString("N").Substring(0, 8) };
        string shown = GameRun.Play(p.Device, GameRun.Cmds(GameRun.ToLobby(p.Nick), "show " + Main + "Button-Friend"));
        Assert.Contains("Button-Friend", shown);
        return p;
    }

    // the last `show` of the object named root in the host's output (its line and the indented lines below it)
    static string Shown(string output, string root)
    {
        // LastIndexOf matches only a line equal to root, an unindented top-level line, so the
        // latest show of that object is the one picked.
        string[] lines = ("\n" + output).Split('\n');
        int start = Array.LastIndexOf(lines, root);
        Assert.True(start >= 0, root + " not shown");
        // The root line is kept, then lines starting with a space; the first unindented line ends
        // the block, e.g. "Friend", "  Text-Name …", "  Button-Info", "Other" keeps the first
        // three.
        return string.Join("\n", lines.Skip(start).TakeWhile((l, i) => i == 0 || l.StartsWith(" ")));
    }


    static readonly string[] OpenFriends = { "click " + Main + "Button-Friend", "wait 2" };

    static string[] AddByNickname(string nick)
    {
        // The closing show puts the invite panel's Text-WrongTips into the output, so each
        // attempt's result can be asserted.
        return new[] { "type " + Invite + " " + nick, "click " + Invite + "/Button-Sure", "wait 2", "show " + Invite };
    }

    static string Request(Player from, Player to)
    {
        // Callers here discard the returned output; only the request reaching the server matters.
        return GameRun.Play(from.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "click " + Friend + "Button-AddFriend", "wait 1", AddByNickname(to.Nick)));
    }

    static Player[] Friends()
    {
        Player a = NewPlayer("fa"), b = NewPlayer("fb");
        Request(a, b);
        // Button-Add on the first FriendItem accepts a's request, which works because b has no
        // other pending request.
        GameRun.Play(b.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "click " + Item + "Button-Add", "wait 2"));
        return new[] { a, b };
    }

    [Fact]
    public void FriendListShowsFriendsAndLimit_AddingAFriendAgainIsRefused()
    {
        Player[] p = Friends();
        string shown = GameRun.Play(p[0].Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "show " + Friend, "click " + Friend + "Button-AddFriend", "wait 1",
            AddByNickname(p[1].Nick)));
        Assert.Contains("Text-Name \"" + p[1].Nick + "\"", shown);
        Assert.Contains("Button-Info", shown);
        Assert.Contains("Text-Board \"好友上限：30\"", shown);
        // Counts take the form "(n/m)" (see "(0/0)" below), so "/1)" shows one friend.
        Assert.Contains("/1)\"", shown);
        Assert.Contains("Text-WrongTips \"该玩家已在您的好友列表\"", shown);
    }

    [Fact]
    public void SendFriendRequestByNickname_OwnNameAndUnknownGetTheirTips()
    {
        Player a = NewPlayer("ra"), b = NewPlayer("rb");
        string shown = GameRun.Play(a.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "show " + Friend, "click " + Friend + "Button-AddFriend", "wait 1",
            AddByNickname(a.Nick), AddByNickname("nobody" + Guid.NewGuid().ToString("N").Substring(0, 6)), AddByNickname(b.Nick)));
        // The empty list and its count are shown before any attempt, since a has no friends yet.
        Assert.Contains("Text-Number \"(0/0)\"", shown);
        Assert.Contains("Text-NoFriend", shown);
        Assert.Contains("Text-WrongTips \"不能添加自己为好友\"", shown);
        Assert.Contains("Text-WrongTips \"未查询到该玩家\"", shown);
        Assert.Contains("Text-WrongTips \"好友请求发送成功\"", shown);
        Assert.Contains("AddSuccess", shown);

        shown = GameRun.Play(b.Device, GameRun.Cmds(GameRun.Relogin, "show " + Main + "Text-FriendInvite", OpenFriends, "show " + Friend));
        // b's lobby badge counts the one pending request.
        Assert.Contains("Text-FriendInvite \"1\"", shown);
        Assert.Contains("Text-Name \"" + a.Nick + "\"", shown);
        Assert.Contains("Button-Refuse", shown);
    }

    [Fact]
    public void AcceptOneRequestAndRefuseAnother()
    {
        Player a = NewPlayer("aa"), b = NewPlayer("ab"), c = NewPlayer("ac");
        Request(b, a);
        Request(c, a);
        // requests are listed first, by player id: b's, then c's; once b is a friend, c's request comes first
        string shown = GameRun.Play(a.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "click " + Item + "Button-Add", "wait 2",
            "click " + Item + "Button-Refuse", "wait 2", "show " + Friend));
        // Earlier shows in the same output could still hold c's request, so only the last show of
        // Friend is checked.
        shown = Shown(shown, "Friend");
        Assert.Contains("Text-Name \"" + b.Nick + "\"", shown);
        Assert.DoesNotContain(c.Nick, shown);
        Assert.DoesNotContain("Button-Refuse", shown);
        // Accepting makes the friendship visible from b's side too.
        Assert.Contains("Text-Name \"" + a.Nick + "\"", GameRun.Play(b.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "show " + Friend)));
        // The refused request leaves c without a as a friend.
        Assert.DoesNotContain(a.Nick, GameRun.Play(c.Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "show " + Friend)));
    }

    [Fact]
    public void ViewAFriendsStatistics()
    {
        Player[] p = Friends();
        // Button-Info on the only item opens that friend's message panel with their statistics.
        string shown = GameRun.Play(p[0].Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "click " + Item + "Button-Info", "wait 2", "show " + Message));
        Assert.Contains("Text-NickName \"" + p[1].Nick + "\"", shown);
        Assert.Contains("Text-FightTimesSingle", shown);
        Assert.Contains("Text-RankHunt", shown);
    }

    [Fact]
    public void DeleteAFriend()
    {
        Player[] p = Friends();
        // The button named Button-ChangeName opens the delete confirmation; Button-Yes confirms
        // it.
        string shown = GameRun.Play(p[0].Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "click " + Item + "Button-Info", "wait 2",
            "click " + Message + "Button-ChangeName", "wait 1", "show UI/UIRootFront/FriendDeletePanel",
            "click UI/UIRootFront/FriendDeletePanel/FriendDelete/Button-Yes", "wait 2", "show " + Friend));
        Assert.Contains("是否确认删除好友", shown);
        Assert.Contains("Text-Number \"(0/0)\"", shown);
        Assert.Contains("Text-NoFriend", shown);
        // Deletion removes the entry on the other player's list too.
        Assert.DoesNotContain(p[0].Nick, GameRun.Play(p[1].Device, GameRun.Cmds(GameRun.Relogin, OpenFriends, "show " + Friend)));
    }

    // both players online at once, seasoned enough for the friend mode; the first opens a friend room and invites the second
    static void InviteLive(Action<LiveHost, LiveHost> answer)
    {
        Player[] p = Friends();
        // The test fails at once if the server cannot set either player.
        foreach (Player x in p) Assert.True(GameServer.SetLevel(x.Nick, 5, 9));
        // Both hosts stay alive until answer returns or throws, and using disposes each one.
        using (LiveHost a = GameRun.Start(p[0].Device))
        using (LiveHost b = GameRun.Start(p[1].Device))
        {
            // Both log in before a acts, so b is online when the invite is sent.
            a.Send(GameRun.Relogin);
            b.Send(GameRun.Relogin);
            // past the tutorial the lobby is the bottom window
            string shown = a.Send("click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Custom", "wait 2", "click UI/UIRootFront/MatchingPanel/Matching/customSingleRoom", "wait 3",
                "click UI/UIRootFront/MatchingPanel/Matching/Matching_IngNewRoom/Button_InviteFriend", "wait 2", "show " + Friend,
                "click " + Item + "Button-Invite", "wait 1", "show");
            Assert.Contains("Button-Invite", shown);
            Assert.Contains("Text-Tips \"您邀请了" + p[1].Nick + "\"", shown);
            // The invite dialog on b's side carries the inviter's nickname in its title.
            shown = b.Send("wait 3", "show UI/UIRootFront");
            Assert.Contains("Text_Title \"" + p[0].Nick + "\"", shown);
            // answer runs inside the using blocks, so both sessions are still open for it.
            answer(a, b);
        }
    }

    [Fact]
    public void InviteAnOnlineFriendToAFriendRoom_TheFriendAgrees()
    {
        InviteLive((a, b) =>
        {
            // Agreeing puts b in the room view.
            Assert.Contains("Matching_IngNewRoom", b.Send("click " + Fight + "Button_Agree", "wait 4", "show UI/UIRootFront"));
            // the inviter's socket gets the answer (its 1.5 s tip "接受了您的邀请" comes and goes in real time)
            Assert.True(a.WaitFor("socket event promise_fight_agree"));
        });
    }

    [Fact]
    public void InvitationRefused_TheInviterIsTold()
    {
        InviteLive((a, b) =>
        {
            string shown = b.Send("click " + Fight + "Button_Refuse", "wait 1", "show UI");
            // Refusing closes b's invite dialog and leaves b on the main interface.
            Assert.DoesNotContain("FriendsFightInvite", shown);
            Assert.Contains("MainInterface", shown);
            Assert.True(a.WaitFor("socket event promise_fight_refuse"));
        });
    }

    [Fact]
    public void PostOnTheWorldMessageBoard_OthersSeeIt()
    {
        Player a = NewPlayer("ma"), b = NewPlayer("mb");
        // A random suffix keeps messages from earlier runs from matching.
        string text = "hello" + Guid.NewGuid().ToString("N").Substring(0, 6);
        string shown = GameRun.Play(a.Device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-BoardMessage", "wait 2",
            "type " + Board + "InputField_SendMessage " + text, "click " + Board + "Button_Send", "wait 2", "show " + Board));
        Assert.Contains("Text_message \"" + text + "\"", shown);
        Assert.Contains("Text_name \"" + a.Nick + "\"", shown);
        // A message just posted shows a relative time rather than a clock time.
        Assert.Contains("Text_Time \"刚刚\"", shown);
        shown = GameRun.Play(b.Device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-BoardMessage", "wait 2", "show " + Board));
        // b sees the message on a fresh login, so the board is shared between players.
        Assert.Contains("Text_message \"" + text + "\"", shown);
    }

    // a full board (41) that gets two newer messages in one poll, the board closed, keeps both and drops the oldest
    [Fact]
    public void AFullBoardKeepsTheNewestMessages()
    {
        Player a = NewPlayer("bf");
        // The amount given equals the 42 posts sent below, 40 old and 2 new.
        Assert.True(GameServer.Give(a.Nick, 102, 42));
        string tag = Guid.NewGuid().ToString("N").Substring(0, 6), shown;
        using (LiveHost h = GameRun.Start(a.Device))
        {
            h.Send(GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-BoardMessage", "wait 2",
                Enumerable.Range(1, 40).SelectMany(i => new[] { "type " + Board + "InputField_SendMessage " + tag + "old" + i, "click " + Board + "Button_Send" }).ToArray(), "wait 2"));
            System.Threading.Thread.Sleep(1500); // the server's clock (seconds) moves on
            // The two new posts go out and the board is closed in the same batch, so they reach
            // the client while it is closed.
            h.Send("type " + Board + "InputField_SendMessage " + tag + "new1", "click " + Board + "Button_Send",
                "type " + Board + "InputField_SendMessage " + tag + "new2", "click " + Board + "Button_Send", "click " + Board + "Button_Close");
            // A real-time pause lets the poll that carries both new messages run.
            System.Threading.Thread.Sleep(3000);
            shown = h.Send("click " + Main + "Button-BoardMessage", "wait 1", "show " + Board);
        }
        // Both new messages survive, so the board drops old ones rather than the newest.
        Assert.Contains("Text_message \"" + tag + "new1\"", shown);
        Assert.Contains("Text_message \"" + tag + "new2\"", shown);
    }

    [Fact]
    public void BoardPostNeedsTextAndASmallHorn()
    {
        Player a = NewPlayer("hn");
        // a new player has one small horn
        string shown = GameRun.Play(a.Device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-BoardMessage", "wait 2",
            "click " + Board + "Button_Send", "wait 0.5", "show",
            "type " + Board + "InputField_SendMessage first", "click " + Board + "Button_Send", "wait 2",
            "type " + Board + "InputField_SendMessage second", "click " + Board + "Button_Send", "wait 0.5", "show"));
        // Sending with an empty input gives this tip and posts nothing.
        Assert.Contains("Text-Tips \"发送内容不能为空\"", shown);
        // The first post uses the only horn, so the second is refused with this tip.
        Assert.Contains("Text-Tips \"小喇叭不足\"", shown);
        Assert.DoesNotContain("Text_message \"second\"", shown);
    }
}
