using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The AI players in a match from the lobby: their trees come from the tree data (data/aitrees) and run on
// the match's master client, so the AIs walk about.
public class AiHostTests
{
    [Fact]
    public void SingleMatchAIsMoveWithoutTaskErrors()
    {
        string shown = GameRun.Play(GameRun.NewDevice(), GameRun.Cmds(GameRun.ToLobby("aiwalker"),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 25",
            "where xiaohei(Clone)",
            "wait 5",
            "where xiaohei(Clone)"));
        // self and the three AIs, where they stand before and after (`where` prints "x y" lines): someone has moved
        MatchCollection at = Regex.Matches(shown, "^-?[\\d.]+ -?[\\d.]+$", RegexOptions.Multiline);
        // 8 lines are expected: four players times two `where` calls. Any other output line of the
        // form "x y" would change the count.
        Assert.Equal(8, at.Count);
        // Player i in the first print is compared with line i + 4, so both prints must list the
        // players in the same order.
        Assert.Contains(Enumerable.Range(0, 4), i => at[i].Value != at[i + 4].Value);
        // no task threw (every task runs from the tree runner)
        Assert.DoesNotContain("BehaviorManager", shown);
    }
}
