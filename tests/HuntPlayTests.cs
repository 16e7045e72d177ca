using Xunit;

// Match play in hunt mode: the match clock runs (sped up), the living earn exp each turn (level and exp on
// the HUD), and the match ends on time (a new guest's: the guide's first hunt, 180 s) and goes to the settlement.
[Collection("MatchServer.GameSpeed")]
public class HuntPlayTests
{
    [Fact]
    public void HuntMatchEarnsExpAndEndsOnTimeInTheSettlement()
    {
        // GameSpeed is static and shared, so tests that change it sit in one collection and never
        // run together; finally puts it back to 1.
        MatchServer.GameSpeed = 10f;
        string shown;
        try
        {
            // The waits before the HUD show add up to 60, and to 320 in all before the last show.
            shown = GameRun.Play(GameRun.NewDevice(),
                GameRun.Cmds(GameRun.ToLobby("nightowl"),
                "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival",
                "wait 3",
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
                "wait 6",
                "stick 1 0",
                "wait 2",
                "stick 0 0",
                "wait 52",
                "show GameUIHunt(Clone)",
                "wait 260",
                "show"));
        }
        finally { MatchServer.GameSpeed = 1f; }
        // a minute in: turns of AddExpPerTurn 10 toward the 100 of level 1
        Assert.Matches("Text_GameTime \"0[12]:\\d\\d\"", shown);
        // Exp above zero out of level 1's 100.
        Assert.Matches("Text_PlayerInGameLevel_Slider \"[1-9]\\d*/100\"", shown);
        // on time (180 s): the hunt settlement
        Assert.Contains("SettlementRoleParent_Hunt", shown);
    }
}
