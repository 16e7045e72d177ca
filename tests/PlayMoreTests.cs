using Xunit;

// Match play: dying in hunt and the revive choice (a lossless revive with a card, buying a card with
// diamonds, back to the lobby), and team mode's tombstone.
[Collection("MatchServer.GameSpeed")]
public class PlayMoreTests
{
    const string Panel = "GameUIHunt(Clone)/HuntGameModePanel/PlayerResurrectionPanel";

    [Fact]
    public void HuntDeathRevivesWithACardOrABoughtOneOrQuitsToTheLobby()
    {
        using (LiveHost h = GameRun.Start(GameRun.NewDevice(), true))
        {
            h.Send(GameRun.Cmds(GameRun.ToLobby("deadeye"),
                "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival",
                "wait 3",
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
                "wait 12"));
            // dead: the revive choice with the new player's one card; the lossless revive uses it
            Assert.True(MatchServer.Hurt("deadeye", 1000f));
            string shown = h.Send("wait 2", "show " + Panel);
            Assert.Contains("Text_ResurrectionCardNum \"1\"", shown);
            Assert.Contains("击杀", shown);
            shown = h.Send("click " + Panel + "/Button_NoDestructiveResurrection", "wait 3", "show " + Panel);
            // A revive closes the panel.
            Assert.Contains("is not active", shown);
            // no card left: buy one for 20 diamonds (700), which revives
            Assert.True(MatchServer.Hurt("deadeye", 1000f));
            shown = h.Send("wait 2", "click " + Panel + "/Button_NoDestructiveResurrection", "wait 1", "show " + Panel);
            Assert.Contains("Text_ResurrectionCardNum \"0\"", shown);
            Assert.Contains("是否花费20钻石购买无损复活卡片", shown);
            shown = h.Send("click " + Panel + "/SureBuyRessurrectionCardBtn", "wait 3", "show " + Panel);
            Assert.Contains("钻石购买1复活卡, 钻石, 20, 80", shown);
            Assert.Contains("is not active", shown);
            // back to the lobby from the revive choice
            Assert.True(MatchServer.Hurt("deadeye", 1000f));
            shown = h.Send("wait 2", "click " + Panel + "/Button_ReturnMainPanel", "wait 1",
                "click " + Panel + "/ReturnMainInterfacePanel/Button_SureReturn", "wait 8", "show UI");
            Assert.Contains("MainInterface", shown);
        }
    }

    [Fact]
    public void TeamPlayerKnockedDownLeavesATombstone()
    {
        string device = GameRun.Seasoned("downer", 3);
        using (LiveHost h = GameRun.Start(device, true))
        {
            h.Send(GameRun.ReloginTeamMatch);
            // down to 0 hp: the own team's bar loses a third (3 players), self lies as a tombstone for the teammates
            Assert.True(MatchServer.Hurt("downer", 1000f));
            string shown = h.Send("wait 3", "show");
            // With three players, one down takes its team's bar from 100 to 66 %, while the other
            // team's stays full.
            Assert.Matches("team[AB]HPText \"66 %\"", shown);
            Assert.Matches("team[AB]HPText \"100%\"", shown);
            Assert.Contains("DeadWaitForResume(Clone)", shown);
        }
    }
}
