using Xunit;

// Match play in team mode (issue 12), for a player past level 3: the team match from the lobby runs its clock (sped up)
// and ends on time in the settlement.
[Collection("MatchServer.GameSpeed")]
public class TeamPlayTests
{
    [Fact]
    public void TeamMatchEndsOnTimeInTheSettlement()
    {
        string device = GameRun.NewDevice();
        GameRun.Play(device,
            "wait 12",
            "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist",
            "wait 5",
            "type UI/UIRootFront/NickNamePanel/NickName/InputField-NickName teamster",
            "click UI/UIRootFront/NickNamePanel/NickName/Button-Sure",
            "wait 3");
        Assert.True(GameServer.SetLevel("teamster", 3, 9));
        MatchServer.GameSpeed = 10f;
        string shown;
        try
        {
            shown = GameRun.Play(device,
                "wait 20",
                "click UI/UIRootFront/LoginAutoPanel/LoginAuto/Button-Login",
                "wait 5",
                "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
                "wait 3",
                // the first time shows the team rules; the second click matches
                "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
                "wait 30",
                "show",
                "wait 300",
                "show");
        }
        finally { MatchServer.GameSpeed = 1f; }
        // the team HUD with self among its teammates, then on time (300 s) the team settlement
        Assert.Contains("GameUITeam(Clone)", shown);
        Assert.Contains("Text-Name \"teamster\"", shown);
        Assert.Contains("TeamSettlement", shown);
    }
}
