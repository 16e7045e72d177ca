using Xunit;

// Matching from the lobby and the start of the match in the Game scene: a new guest's first
// single-mode and hunt matches against the match server stand-in, the room filled up with AI players.
public class MatchTests
{
    static string[] Then(string nick, params string[] more)
    {
        return GameRun.Cmds(GameRun.ToLobby(nick), more);
    }

    [Fact]
    public void SingleModeRandomMatchFillsWithAIAndStartsInTheGameScene()
    {
        string shown = GameRun.Play(GameRun.NewDevice(), Then("matcher",
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 3",
            "show UI",
            "wait 22",
            "show"));
        // the matching window in the Game scene with its four seats (the single podium and ranking have 4 places)
        Assert.Contains("Matching_Ing_Single_New", shown);
        Assert.Contains("WaitingEnemyItemSuccess3", shown);
        // matched, loaded and started: the single-mode HUD with the map's name, self and the three AI players from the server
        Assert.Contains("GameUI(Clone)", shown);
        Assert.Matches("MapName\\s+name \"", shown);
        Assert.Contains("Text-Name \"matcher\"", shown);
        Assert.Contains("Text-Name \"小明\"", shown);
        // Unindented xiaohei(Clone) lines: self and the three AI players make four.
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(shown, "\nxiaohei\\(Clone\\)").Count);
    }

    [Fact]
    public void MatchingTimesOutAfter30Seconds_TipThenBackToTheLobby()
    {
        // Static and shared: finally puts back -1 even when the host fails.
        MatchServer.MatchWaitSeconds = 1000; // the room never fills up
        string shown;
        try
        {
            // "wait 32" outlasts the 30 s matching limit. The hunt started afterwards checks that
            // the abandoned matching left no players behind.
            shown = GameRun.Play(GameRun.NewDevice(), Then("waiter",
                "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single", "wait 3",
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 32", "show UI/UIRootFront",
                "click UI/UIRootFront/TipPanel/Tip/Button-Sure", "wait 5", "show UI/UIRootFront",
                "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival", "wait 3",
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 15", "show GameUIHunt(Clone)/HuntGameModePanel"));
        }
        finally { MatchServer.MatchWaitSeconds = -1; }
        Assert.Contains("Text-Tip \"网络连接失败\"", shown);
        Assert.Matches("UIRootFront\\s+MainInterfacePanel", shown);
        // the left matching's players are cleared: a hunt then loads with all 10 players
        Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(shown, "\n +HuntRankItem\\(Clone\\)").Count);
    }

    [Fact]
    public void MatchServerUnreachable_TipThenBackToTheLobby()
    {
        // Port 0 takes a free port from the OS. Stopping the listener leaves nothing listening
        // there, so the host's connection fails.
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        GameRun.PhotonAddress = "127.0.0.1:" + ((System.Net.IPEndPoint)free.LocalEndpoint).Port; // nothing listens there
        free.Stop();
        string shown;
        // Reset in finally, since PhotonAddress reaches every host started until then.
        try
        {
            shown = GameRun.Play(GameRun.NewDevice(), Then("unreached",
                "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single", "wait 3",
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 5", "show UI/UIRootFront",
                "click UI/UIRootFront/TipPanel/Tip/Button-Sure", "wait 5", "show UI/UIRootFront"));
        }
        finally { GameRun.PhotonAddress = null; }
        Assert.Contains("Text-Tip \"网络连接失败,请检查您的网络重新再试\"", shown);
        Assert.Matches("UIRootFront\\s+MainInterfacePanel", shown);
    }

    [Fact]
    public void HuntModeMatchStartsAtOnceWithItsClock()
    {
        string shown = GameRun.Play(GameRun.NewDevice(), Then("hunter",
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 12",
            "show"));
        Assert.Contains("GameUIHunt(Clone)", shown);
        // a new guest's first hunt is the guide's first: it runs for its Beginning row's 180 s, not the hunt's 300 s
        Assert.Matches("Text_GameTime \"02:", shown);
        Assert.Contains("Text_PlayerInGameLevel \"Lv.1\"", shown);
    }
}
