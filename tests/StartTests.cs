/*
 * Runs the game on a new device and checks that the splash shows, the sqlite md5 request answers
 * 503, and the login window appears.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashThenLoadingThenLoginWindow()
    {
        // The first "show" captures the splash; fifteen seconds later the second "show" reaches
        // the login window.
        string shown = GameRun.Play(GameRun.NewDevice(), "show", "wait 15", "show UI");
        Assert.Contains("SplashScreen", shown);
        Assert.Contains("HTTP /api/gameplay/sqlite/md5 -> 503", shown);
        Assert.Contains("InputField-UserName", shown);
    }
}
