using System.Linq;
using Xunit;

// The tutorial: a new player's first login shows guide dialog 1 and highlights the hunt button, whose rules
// start the first guided hunt; back in the lobby dialog 6 follows, the second guided hunt ends with dialog 7 and the
// guide at its last step (sped up). Each guided hunt runs for its Beginning row's time.
[Collection("MatchServer.GameSpeed")]
public class TutorialTests
{
    const string Front = "UI/UIRootFront/";
    const string Settle = Front + "SettlementPanel/Settlement/";

    // a guided hunt on time (180 s, then 240 s) to the settlement, then back to the lobby
    static string HuntToLobby(LiveHost h, params string[] start)
    {
        h.Send(start);
        // the hunt's time from its start (the matching and loading before it take a while)
        for (int i = 0; i < 20 && !h.Send(i == 0 ? "wait 180" : "wait 5", "show " + Settle).Contains("SettleAddExpPanel(Clone)"); i++) { }
        h.Send("click " + Settle + "SettleAddExpPanel(Clone)/Confirm", "wait 10",
            "click " + Front + "AchievementPanel/Achievement/Button-Sure", "wait 10",   // self the match's best (if so)
            "click " + Front + "LadderPanel/Ladder/Button_Sure", "wait 3");
        // the host idles in real time until the game has left the match server, as a device does behind the lobby's
        // loading screen (a sped-up wait would load the lobby first)
        if (!h.Send("click " + Settle + "SettleResultPanel(Clone)/QuitGame").Contains("OnDisconnectedFromPhoton"))
            h.WaitFor("OnDisconnectedFromPhoton", 10);
        string shown = "";
        // Up to 10 polls of 3 s each for the lobby to load.
        for (int i = 0; i < 10 && !shown.Contains("MainInterfacePanel"); i++) shown = h.Send("wait 3", "show " + Front);
        return shown;
    }

    [Fact]
    public void TutorialRunsFromTheFirstLoginThroughTwoGuidedHuntsToItsLastDialog()
    {
        MatchServer.GameSpeed = 10f;
        try
        {
            using (LiveHost h = GameRun.Start(GameRun.NewDevice(), true))
            {
                string shown = h.Send("wait 12", "click " + Front + "LoginPanel/Login/Button-LoginTourist", "wait 5",
                    "type " + Front + "NickNamePanel/NickName/InputField-NickName tutee",
                    "click " + Front + "NickNamePanel/NickName/Button-Sure", "wait 5", "show " + Front);
                Assert.Contains("Guidancedialog1Panel", shown);
                shown = h.Send("click " + Front + "Guidancedialog1Panel/Guidancedialog1", "wait 1", "show " + Front);
                Assert.Matches("Button-Survival\\n +GuidanceHunt", shown);

                shown = HuntToLobby(h, "click " + Front + "MainInterfacePanel/MainInterface/Button-Survival", "wait 2",
                    "click " + Front + "GameRuleHelpPanel/GameRuleHelp/Button-StartGame");
                Assert.Contains("Guidancedialog6Panel", shown);

                // the rules were seen: the hunt button starts the second guided hunt straight away
                shown = HuntToLobby(h, "click " + Front + "Guidancedialog6Panel/Guidancedialog6", "wait 1",
                    "click " + Front + "MainInterfacePanel/MainInterface/Button-Survival");
                Assert.Contains("Guidancedialog7Panel", shown);
                Assert.DoesNotContain("GuidanceHunt", shown);
                Assert.Contains("[Analytics] GuidanceBegin 9", h.Output);
                // self's result rows: the Beginning rows' 180 s and 240 s, not the hunt's GameTime (300 s)
                Assert.Equal(new[] { "18", "24" }, System.Text.RegularExpressions.Regex.Matches(h.Output, "ickName:\ttutee\t[\\s\\S]*?gameTime:\t(\\d\\d)\\d\\.").Select(m => m.Groups[1].Value));
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
    }
}
