using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Match play in team mode, for a player past level 3: the team match from the lobby runs its clock (sped up)
// and ends on time in the settlement; a knocked-down teammate is revived by standing on its tombstone.
[Collection("MatchServer.GameSpeed")]
public class TeamPlayTests
{
    [Fact]
    public void TeamMatchEndsOnTimeInTheSettlement()
    {
        string device = GameRun.Seasoned("teamster", 3);
        MatchServer.GameSpeed = 10f;
        string shown;
        try
        {
            shown = GameRun.Play(device,
                GameRun.Cmds(GameRun.Relogin,
                "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
                "wait 3",
                // the rules' teaching video loads from the server
                "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-Video", "wait 3", "show UI/UIRootFront/GameRuleHelpPanel",
                // the first time shows the team rules; the second click matches
                "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
                "wait 30",
                "show",
                "wait 300",
                "show"));
        }
        finally { MatchServer.GameSpeed = 1f; }
        Assert.Contains("Image_WebBG", shown);
        Assert.DoesNotContain("加载错误", shown);
        // the team HUD with self among its teammates, then on time (300 s) the team settlement
        Assert.Contains("GameUITeam(Clone)", shown);
        Assert.Contains("Text-Name \"teamster\"", shown);
        Assert.Contains("TeamSettlement", shown);
        Assert.DoesNotContain("Exception", shown);
    }

    [Fact]
    public void KnockedDownTeammateIsRevivedAtItsTombstone()
    {
        string device = GameRun.Seasoned("reviver", 3);
        using (LiveHost h = GameRun.Start(device, true))
        {
            h.Send(GameRun.ReloginTeamMatch);
            // the nearest teammate (the names of self's team card) goes down to 0 hp and lies as a tombstone
            string shown = h.Send("show", "where xiaohei(Clone)");
            // The players' names in dump order, the same order "where" prints positions in, so
            // names[i] pairs with places[i].
            var names = Regex.Matches(shown, "\nxiaohei\\(Clone\\)\n(?:  .*\n)*?    Text-Name \"(.*?)\"").Select(m => m.Groups[1].Value).ToList();
            // Only self's team card, from TeammateInfoSelf up to TeammateInfoRival, so only
            // teammates are matched.
            string card = shown.Substring(shown.IndexOf("TeammateInfoSelf"), shown.IndexOf("TeammateInfoRival") - shown.IndexOf("TeammateInfoSelf"));
            var places = Places(shown);
            int self = names.IndexOf("reviver");
            Func<int, float> distance = i => (float)Math.Sqrt(Math.Pow(places[i][0] - places[self][0], 2) + Math.Pow(places[i][1] - places[self][1], 2));
            // The teammate nearest to self; self is left out because its distance is 0.
            int mate = Enumerable.Range(0, names.Count).Where(i => i != self && card.Contains("Text-Name \"" + names[i] + "\"")).OrderBy(distance).First();
            Assert.True(MatchServer.Hurt(names[mate], 1000f));
            shown = h.Send("wait 1", "show", "where xiaohei(Clone)");
            Assert.Contains("DeadWaitForResume(Clone)", shown);
            // The tombstone lies at the teammate's position after it went down.
            float[] stone = Places(shown)[mate];
            // self walks onto it until its revive bar shows and stays there for the revive time (3 s): the teammate is back
            // with 50 hp, self pays 20
            for (int i = 0; i < 150 && !Regex.IsMatch(shown, "DeadWaitForResume\\(Clone\\)\\n +Stone\\n +Canvas"); i++)
            {
                // d is the distance to the tombstone; dx / d and dy / d form a unit stick
                // direction.
                float dx = stone[0] - places[self][0], dy = stone[1] - places[self][1], d = (float)Math.Sqrt(dx * dx + dy * dy);
                // Invariant formatting writes a decimal point. Within 1.5 units the steps shorten
                // to 0.1 s so self stops on the stone.
                shown = h.Send(FormattableString.Invariant($"stick {dx / d:0.###} {dy / d:0.###}"), d > 1.5f ? "wait 0.3" : "wait 0.1", "stick 0 0", "show", "where xiaohei(Clone)");
                places = Places(shown);
            }
            shown = h.Send("wait 4", "show");
            Assert.DoesNotContain("DeadWaitForResume(Clone)", shown);
            Assert.Matches("team[AB]HPText \"76 %\"", shown);
            Assert.DoesNotContain("OnTriggerExit2D", h.Output);
        }
    }

    // the players' positions "x y" as where prints them (in the order show lists the players)
    static System.Collections.Generic.List<float[]> Places(string shown)
    {
        // Multiline anchors match only lines made of two numbers, the lines "where" prints.
        return Regex.Matches(shown, "^(-?[\\d.]+) (-?[\\d.]+)$", RegexOptions.Multiline)
            .Select(m => new[] { float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) }).ToList();
    }
}
