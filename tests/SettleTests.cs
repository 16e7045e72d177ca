using Xunit;

// Issue 14: the settlement at the end of a single, a hunt and a team match played from the lobby (sped up): the podium,
// the exp summary, the achievement (when MVP) and the ladder, the final ranking table, a friend request from a row, and
// leaving to the lobby.
public class SettleTests
{
    const string Settle = "UI/UIRootFront/SettlementPanel/Settlement/";
    const string Result = Settle + "SettleResultPanel(Clone)/";

    static readonly string[] Lobby =
    {
        "wait 12",
        "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist",
        "wait 5",
    };

    // from the exp summary through the achievement (if any) and the ladder to the ranking table, then the friend request
    // from the first row that offers one and back to the lobby
    static readonly string[] Settlement =
    {
        "show " + Settle,
        "click " + Settle + "SettleAddExpPanel(Clone)/Confirm",
        "wait 10",
        "click UI/UIRootFront/AchievementPanel/Achievement/Button-Sure",
        "wait 10",
        "click UI/UIRootFront/LadderPanel/Ladder/Button_Sure",
        "wait 3",
        "show " + Result,
    };

    static readonly string[] Leave =
    {
        "click " + Result + "QuitGame",
        "wait 8",
        "show UI/UIRootFront",
    };

    static string Play(string device, params string[][] parts)
    {
        MatchServer.GameSpeed = 10f;
        try { return GameRun.Play(device, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p))); }
        finally { MatchServer.GameSpeed = 1f; }
    }

    [Fact]
    public void SingleMatchEndsOnThePodiumThenLadderRanksAndTheLobby()
    {
        string shown = Play(GameRun.NewDevice(), Lobby, new[]
        {
            "type UI/UIRootFront/NickNamePanel/NickName/InputField-NickName podium",
            "click UI/UIRootFront/NickNamePanel/NickName/Button-Sure",
            "wait 3",
            "click UI/UIRootFront/Guidancedialog1Panel/Guidancedialog1",
            "wait 1",
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single",
            "wait 1",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 400",
        }, Settlement, new[]
        {
            "click " + Result + "SingleRank/PlayerRankInfoItem(Clone)/AddFriend",
            "show " + Result + "SingleRank",
        }, Leave);
        // the podium of the 4 players, the exp summary, then (after the ladder) the single ranking
        Assert.Contains("SingleSettlement", shown);
        Assert.Contains("SettlementRole(Clone)", shown);
        Assert.Matches("AddExp \"\\+\\d+\"", shown);
        Assert.Contains("Name \"podium\"", shown);
        Assert.Contains("SingleBg", shown);
        // leaving: the lobby with the account exp the match gave
        Assert.Contains("MainInterfacePanel", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
        Assert.Matches("Text-LevelExp \"[1-9]\\d*/100\"", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
    }

    [Fact]
    public void HuntMatchEndsInTheHuntRankingTable()
    {
        string shown = Play(GameRun.NewDevice(), Lobby, new[]
        {
            "type UI/UIRootFront/NickNamePanel/NickName/InputField-NickName settlehunt",
            "click UI/UIRootFront/NickNamePanel/NickName/Button-Sure",
            "wait 3",
            "click UI/UIRootFront/Guidancedialog1Panel/Guidancedialog1",
            "wait 1",
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 340",
        }, Settlement, Leave);
        // the hunt podium (ranks 1-4), kills on the exp summary, the self row and the 10 rows with game level and score
        Assert.Contains("SettlementRoleParent_Hunt", shown);
        Assert.Contains("KillNumDesTxt", shown);
        Assert.Contains("PlayerRankInfoItemHunt_Self", shown);
        Assert.Equal(10, System.Text.RegularExpressions.Regex.Matches(shown, "\n +PlayerRankInfoItemHunt\\(Clone\\)").Count);
        Assert.Contains("MainInterfacePanel", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
    }

    [Fact]
    public void TeamMatchEndsWithBothSidesRanked()
    {
        string device = GameRun.NewDevice();
        GameRun.Play(device, Lobby[0], Lobby[1], Lobby[2],
            "type UI/UIRootFront/NickNamePanel/NickName/InputField-NickName winners",
            "click UI/UIRootFront/NickNamePanel/NickName/Button-Sure",
            "wait 3");
        Assert.True(GameServer.SetLevel("winners", 3, 9));
        string shown = Play(device, new[]
        {
            "wait 20",
            "click UI/UIRootFront/LoginAutoPanel/LoginAuto/Button-Login",
            "wait 5",
            "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
            "wait 3",
            "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
            "wait 340",
        }, Settlement);
        // the winning side on the podium, the team exp summary, then (after the ladder) the rows of both sides
        Assert.Contains("TeamSettlement", shown);
        Assert.Contains("IntegralText", shown);
        Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(shown, "\n +PlayerRankInfoItemTeam\\(Clone\\)").Count);
        Assert.Contains("Name \"winners\"", shown);
    }
}
