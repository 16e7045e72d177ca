/*
 * Plays room scenarios with two clients at once through LiveHost, whose Send runs commands and
 * returns the dump. Seasoned creates a guest, raises it to level 5 on the server and reads its
 * player id from the client output. Befriend links two such players with one request and one
 * acceptance. FriendRoom starts both clients, has the first open a custom room and invite the
 * second, then hands both hosts to the test body. Friendship must exist before the invite, and
 * Agree waits for the invitation event before clicking. Other tests use one host to leave rooms,
 * have MatchServer drop the connection, or end a client mid-match.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Friend rooms (single, team, hunt) with two players, leaving a room, the server dropping the connection, and
// rejoining a hunt match after the game was restarted.
public class RoomsTests
{
    const string Main = "UI/UIRootFront/MainInterfacePanel/MainInterface/";
    const string Matching = "UI/UIRootFront/MatchingPanel/Matching/";
    const string Room = Matching + "Matching_IngNewRoom/";
    const string Friend = "UI/UIRootFront/FriendPanel/Friend/";
    /// <summary>
    /// Every session here starts with the relogin and then closes the announcement panel that
    /// follows it, before any lobby button is pressed.
    /// </summary>
    static readonly string[] Relogin = GameRun.Cmds(GameRun.Relogin, "click UI/UIRootFront/AnnouncementPanel/Announcement/Button-Close", "wait 1");

    // a guest past the tutorial at level 5 (friend rooms unlock there); returns the device, the nickname and the player id
    static Tuple<string, string, int> Seasoned(string prefix)
    {
        // A prefix plus eight GUID hex characters keeps tests and reruns from sharing accounts.
        string device = GameRun.NewDevice(), nick = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        string shown = GameRun.Play(device, GameRun.Guest(nick));
        // The level is raised only after GameRun.Guest has created the account; each later session
        // starts with a relogin, which loads it.
        Assert.True(GameServer.SetLevel(nick, 5, 9));
        // The id is the number after 'THIS  OPEN' (two spaces) in the guest session's output; if
        // that text is missing, int.Parse of the empty group throws and the test fails during
        // setup.
        return Tuple.Create(device, nick, int.Parse(Regex.Match(shown, "THIS  OPEN +(\\d+)").Groups[1].Value));
    }

    // a asks b to be friends, b agrees
    static void Befriend(Tuple<string, string, int> a, Tuple<string, string, int> b)
    {
        GameRun.Play(a.Item1, Relogin.Concat(new[] { "click " + Main + "Button-Friend", "wait 2", "click " + Friend + "Button-AddFriend", "wait 1",
            "type UI/UIRootFront/FriendInvitePanel/FriendInvite " + b.Item2, "click UI/UIRootFront/FriendInvitePanel/FriendInvite/Button-Sure", "wait 2" }).ToArray());
        // The path gives FriendItem no clone index, so b acts on the first friend item shown.
        GameRun.Play(b.Item1, Relogin.Concat(new[] { "click " + Main + "Button-Friend", "wait 2", "click " + Friend + "FriendsPanel/FriendItem(Clone)/Button-Add", "wait 2" }).ToArray());
    }

    // two friends past level 5, each in a host: a opens the custom room (customSingleRoom, customTeamRoom, customHuntRoom) whose
    // panel is at path and invites b, who agrees; then play goes on with both hosts and the two nicknames
    static void FriendRoom(string room, string path, Action<LiveHost, LiveHost, string, string> play)
    {
        // Both players are created and befriended in one-shot sessions before the live hosts
        // start, so the room flow begins with the friendship in place.
        var a = Seasoned("fa");
        var b = Seasoned("fb");
        Befriend(a, b);
        // The nested using blocks dispose both hosts when play returns or an assertion throws.
        using (LiveHost ha = GameRun.Start(a.Item1))
        using (LiveHost hb = GameRun.Start(b.Item1))
        {
            ha.Send(Relogin);
            hb.Send(Relogin);
            // a opens the room named by the room argument, then sends the Invite steps for the
            // given panel path, joined by Cmds into the same command list.
            ha.Send(GameRun.Cmds("click " + Main + "Button-Custom", "wait 2", "click " + Matching + room, "wait 3", Invite(path)));
            // Agree runs on b's host only after a's commands were sent, because the event it waits
            // for follows the invite click.
            Agree(hb);
            play(ha, hb, a.Item2, b.Item2);
        }
    }

    static string[] Invite(string path)
    {
        // Opens the friend list from the room panel and invites the first friend listed, then
        // closes the list.
        return new[] { "click " + path + "Button_InviteFriend", "wait 2", "click " + Friend + "FriendsPanel/FriendItem(Clone)/Button-Invite", "wait 1",
            "click " + Friend + "Button-Close", "wait 1" };
    }

    static void Agree(LiveHost hb)
    {
        // A false result from WaitFor means b never saw the invitation event; the assertion stops
        // the test before clicking a button that would not be there.
        Assert.True(hb.WaitFor("socket event promise_fight"));
        hb.Send("wait 2", "click UI/UIRootFront/FriendsFightInvitePanel/FriendsFightInvite/Button_Agree", "wait 4");
    }

    [Fact]
    public void FriendSingleRoom_InvitedFriendJoins_MapChatReadyAndStart()
    {
        FriendRoom("customSingleRoom", Room, (ha, hb, a, b) =>
        {
            string shown = hb.Send("show " + Room + "RoomItemParents");
            Assert.Contains("Text_NickName \"" + a + "\"", shown);
            Assert.Contains("Text_NickName \"" + b + "\"", shown);
            Assert.DoesNotContain("Button_AddFriend", shown);                  // the two are friends already
            // the host picks the third map (冰原), the friend chats and gets ready
            ha.Send("wait 1", "click " + Room + "MapParent/CurrentMapItem/BG", "wait 1", "click " + Room + "Content/MapItem(Clone)#3", "wait 1");
            shown = hb.Send("type " + Room + "Chat/ChatInput/ChatInfo hello", "click " + Room + "Chat/ChatInput/SendBtn", "wait 2",
                "click " + Room + "Button_Prepare", "wait 2", "show " + Room + "MapParent");
            Assert.Contains("MapName \"冰原\"", shown);
            shown = ha.Send("wait 2", "show " + Room);
            Assert.Contains("ChatText \"hello\"", shown);
            Assert.Contains(b + "加入了房间", shown);
            // The lazy (\s+\S+)*? lets any nodes sit between b's name and the ready image, as long
            // as both follow RoomItem1.
            Assert.Matches("RoomItem1\\s+Content\\s+Text_NickName \"" + b + "\"(\\s+\\S+)*?\\s+Image_PrePared", shown);
            // Fifteen seconds are allowed for the match to load; the full dump must hold the
            // IceGround clone for the map picked above.
            shown = ha.Send("click " + Room + "Button_StartGame", "wait 15", "show");
            Assert.Contains("IceGround(Clone)", shown);
            Assert.Contains("Text-Name \"" + b + "\"", shown);
            Assert.Contains("IceGround(Clone)", hb.Send("wait 1", "show"));
            // the friend speaks: the host lists the speaker (no hunt panel in a single match)
            hb.Send("click GameUI(Clone)/VoiceChatControl/Button_StartSpeak", "wait 1");
            shown = ha.Send("wait 1", "show GameUI(Clone)/VoiceChatControl/ListSpeakerMessage", "wait 6");
            Assert.Contains("VoiceChatTipsItem", shown);
            // Checks ha.Output rather than a single reply, so a null reference at any point in the
            // host's session fails the test.
            Assert.DoesNotContain("NullReferenceException", ha.Output);
        });
    }

    [Fact]
    public void FriendTeamRoom_InvitedFriendJoinsTheOtherTeam_ReadyAndStart()
    {
        const string TeamRoom = Matching + "Matching_Team/Matching_IngNewRoomTeam/";
        FriendRoom("customTeamRoom", TeamRoom, (ha, hb, a, b) =>
        {
            // b gets ready before the host dumps the room, so the right-hand row must already
            // carry the ready image.
            hb.Send("click " + TeamRoom + "Button_Prepare", "wait 2");
            // the host's room: itself on the left, the friend on the right, ready
            string shown = ha.Send("wait 2", "show " + TeamRoom);
            // RoomItem0 appears on both sides: the host is the first row on the left and the
            // friend the first row on the right.
            Assert.Matches("RoomItemParentsLeft\\s+RoomItem0\\s+Content\\s+Text_NickName \"" + a + "\"", shown);
            Assert.Matches("RoomItemParentsRight\\s+RoomItem0\\s+Content\\s+Text_NickName \"" + b + "\"(\\s+\\S+)*?\\s+Image_PrePared", shown);
            shown = ha.Send("click " + TeamRoom + "Button_StartGame", "wait 20", "show");
            Assert.Contains("GameUITeam(Clone)", shown);
            Assert.Contains("Text-Name \"" + b + "\"", shown);
            Assert.Contains("Text-Name \"" + a + "\"", hb.Send("wait 1", "show GameUITeam(Clone)"));
        });
    }

    [Fact]
    public void FriendHuntRoom_AFriendWhoLeftIsInvitedBack_TheMatchStartsForBoth()
    {
        const string HuntRoom = Matching + "Matching_IngHuntRoom/";
        FriendRoom("customHuntRoom", HuntRoom, (ha, hb, a, b) =>
        {
            // b leaves and confirms; the host then runs the same Invite steps and b the same
            // Agree, so a second invitation event must reach b.
            hb.Send("click " + HuntRoom + "Button_QuitRoom", "wait 1", "click " + Matching + "Button_AgreeQuitRoom", "wait 3");
            ha.Send(GameRun.Cmds("wait 1", Invite(HuntRoom)));
            Agree(hb);
            hb.Send("click " + HuntRoom + "Button_Prepare", "wait 2");
            string shown = ha.Send("wait 1", "click " + HuntRoom + "Button_StartGame", "wait 15", "show");
            Assert.Contains("Text-Name \"" + b + "\"", shown);
            Assert.Contains("Text-Name \"" + a + "\"", hb.Send("wait 1", "show"));
            Assert.DoesNotContain("NullReferenceException", ha.Output);
        });
    }

    [Fact]
    public void TeamAndHuntRoomsOpenForTheHost_StartAloneIsRefused_LeavingReturnsToTheLobby()
    {
        var a = Seasoned("rt");
        // Alone, the host opens a team room and dumps it, leaves back to the lobby, then opens a
        // hunt room and presses start as the only player.
        string shown = GameRun.Play(a.Item1, Relogin.Concat(new[] {
            "click " + Main + "Button-Custom", "wait 2", "click " + Matching + "customTeamRoom", "wait 3", "show " + Matching + "Matching_Team",
            "click " + Matching + "Matching_Team/Matching_IngNewRoomTeam/Button_QuitRoom", "wait 1", "click " + Matching + "Button_AgreeQuitRoom", "wait 2", "show UI",
            "click " + Main + "Button-Custom", "wait 2", "click " + Matching + "customHuntRoom", "wait 3",
            "click " + Matching + "Matching_IngHuntRoom/Button_StartGame", "wait 1", "show " + Matching + "Matching_IngHuntRoom" }).ToArray());
        Assert.Contains("RoomItemParentsRight", shown);
        Assert.Contains("Text_NickName \"" + a.Item2 + "\"", shown);
        Assert.Contains("--- DisconnectAfterLeftRoom", shown);
        Assert.Matches("UIRootFront\\s+MainInterfacePanel", shown);
        Assert.Contains("StartGameHint \"当前玩家不足两人\"", shown);
        // No Hunt clone may appear anywhere in the output, so the refused start must not load a
        // hunt match.
        Assert.DoesNotContain("Hunt(Clone)", shown);
    }

    [Fact]
    public void ServerDropsTheConnectionInAMatch_QuitTipThenBackToTheLobby()
    {
        var a = Seasoned("rd");
        using (LiveHost h = GameRun.Start(a.Item1))
        {
            h.Send(Relogin);
            // The single match is entered through the rules panel with a 25-second wait, and the
            // game UI is asserted before the connection is dropped.
            Assert.Contains("GameUI(Clone)", h.Send("click " + Main + "Button-Single", "wait 3", "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 25", "show"));
            // MatchServer.Drop takes the player id that Seasoned read from the output, as a
            // string.
            MatchServer.Drop(a.Item3.ToString());
            // After the drop the quit panel must appear; clicking it leads back to the lobby,
            // dumped under UI.
            string shown = h.Send("wait 2", "show GameUI(Clone)/QuitGamePanel", "click GameUI(Clone)/QuitGamePanel/QuitGame", "wait 5", "show UI");
            Assert.Contains("QuitGameTip", shown);
            Assert.Contains("MainInterface", shown);
        }
    }

    [Fact]
    public void RestartDuringAHuntMatch_ReconnectTipRejoinsTheMatch()
    {
        var a = Seasoned("rr");
        using (LiveHost h = GameRun.Start(a.Item1))
        {
            h.Send(Relogin);
            // Disposing the host at the end of this block ends the client mid-match, before the
            // next Play starts a new client on the same device.
            Assert.Contains("GameUIHunt(Clone)", h.Send("click " + Main + "Button-Survival", "wait 3", "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 12", "show"));
        }
        // The new session logs in on the same device, must show the reconnect tip, and after
        // confirming it dumps the hunt UI twelve seconds later.
        string shown = GameRun.Play(a.Item1, Relogin.Concat(new[] { "show UI/UIRootFront",
            "click UI/UIRootFront/ReConnecgtTipsPanel/ReConnecgtTips/Button-Sure", "wait 12", "show GameUIHunt(Clone)" }).ToArray());
        Assert.Contains("Text-Tip \"您有一局未结束的游戏，是否重新连接？\"", shown);
        // The remaining time must begin with 03 or 04 minutes, which bounds how much of the match
        // went by between the restart and the rejoin.
        Assert.Matches("Text_GameTime \"0[34]:", shown);
        Assert.DoesNotContain("at PlayerPhotonViewObserver.OnPhotonInstantiate", shown); // the replayed players come before the map
    }
}
