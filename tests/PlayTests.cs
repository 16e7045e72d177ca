using Xunit;

// Match play in a single-mode random match from the lobby: the joystick moves the self player (its arrow shows
// while held) and the sprint key drains the energy bar.
public class PlayTests
{
    [Fact]
    public void JoystickMovesAndSprintDrainsEnergy()
    {
        // The 22 s wait lets the match start before the joystick is used.
        string shown = GameRun.Play(GameRun.NewDevice(),
            GameRun.Cmds(GameRun.ToLobby("runner"),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 22",
            "stick 1 0",
            "key Space down",
            "wait 3",
            "show GameUI(Clone)/JoyStick",
            "key Space up",
            "stick 0 0",
            "wait 0.5",
            "show GameUI(Clone)/SpeedUpBtn",
            "show GameUI(Clone)/JoyStick"));
        // held: the arrow shows; let go: it hides
        Assert.Matches("JoyStick\\n  Arrow\\n", shown);
        // The second JoyStick dump, taken after release, has no Arrow child.
        Assert.Matches("JoyStick\\n(?!  Arrow)", shown);
        // 3 s of sprint: the energy bar (MaxEnergy 100, EnergyConsumptionPerSec 10) is down to about 0.7
        Assert.Matches("SpeedUpFillMount \\[fill 0\\.[67]\\d*\\]", shown);
    }
}
