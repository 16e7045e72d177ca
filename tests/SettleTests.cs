using Xunit;

// The settlement at the end of a single, a hunt and a team match played from the lobby (sped up): the podium,
// the exp summary (and the share of a hunt place), the achievement (when MVP) and the ladder, the final ranking table, a
// friend request from a row, and leaving to the lobby; watching the match once eliminated; the hunt kill feed.
[Collection("MatchServer.GameSpeed")]
public class SettleTests
{
    const string Settle = "UI/UIRootFront/SettlementPanel/Settlement/";
    const string Result = Settle + "SettleResultPanel(Clone)/";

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

    /// <summary>
    /// Leaving from the ranking table, then a dump of the front UI root to show where the player
    /// landed.
    /// </summary>
    static readonly string[] Leave =
    {
        "click " + Result + "QuitGame",
        "wait 8",
        "show UI/UIRootFront",
    };

    /// <summary>
    /// GameSpeed is static and shared, so it is reset in finally even when a run throws. The
    /// collection stops these tests from running in parallel with each other.
    /// </summary>
    static string Play(string device, params string[][] parts)
    {
        MatchServer.GameSpeed = 10f;
        try { return GameRun.Play(device, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p))); }
        finally { MatchServer.GameSpeed = 1f; }
    }

    // a new player's single match from the lobby up to the start (sped up; the caller eliminates the player with MatchServer.Hurt)
    static string[] SingleMatch(string nick)
    {
        return GameRun.Cmds(GameRun.ToLobby(nick), "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single", "wait 1",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 20");
    }

    // a new player's hunt match from the lobby up to the start (the tutorial's rules window on the way)
    static string[] HuntMatch(string nick)
    {
        return GameRun.Cmds(GameRun.ToLobby(nick), "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival", "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 8");
    }

    // eliminated first, the player goes through the exp summary and the ladder to the ranking while the AI play on; at the
    // end of the match the ranking of all 4, a friend request from a row, and back to the lobby
    [Fact]
    public void SingleMatchEndsOnThePodiumThenLadderRanksAndTheLobby()
    {
        string before, shown;
        // Set by hand rather than through Play, because the live host takes several Sends under
        // one speed.
        MatchServer.GameSpeed = 10f;
        try
        {
            using (LiveHost h = GameRun.Start(GameRun.NewDevice()))
            {
                h.Send(SingleMatch("podium"));
                // Damage far above any health eliminates the player at once. A false return means
                // the player was not found.
                Assert.True(MatchServer.Hurt("podium", 1000f));
                before = h.Send(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[] { "wait 15" }, Settlement)));
                shown = h.Send(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(new[]
                {
                    "wait 200",
                    "click " + Result + "SingleRank/PlayerRankInfoItem(Clone)/AddFriend",
                    "show " + Result + "SingleRank",
                }, Leave)));
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
        // the podium, the exp summary, then (after the ladder) the ranking: self 4th, the others not over yet
        Assert.Contains("SingleSettlement", before);
        Assert.Contains("SettlementRole(Clone)", before);
        Assert.Matches("AddExp \"\\+\\d+\"", before);
        Assert.Contains("SingleBg", before);
        // Three NotOver rows are the three others, still playing when the first-eliminated player
        // reaches the table.
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(before, "\n +NotOver\n").Count);
        // the match ended: all 4 ranked
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(shown, "\n +PlayerRankInfoItem\\(Clone\\)\n").Count);
        Assert.DoesNotContain("NotOver", shown);
        Assert.Contains("Name \"podium\"", shown);
        // leaving: the lobby with the account exp the match gave
        Assert.Contains("MainInterfacePanel", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
        // A nonzero numerator out of 100 means the match gave account exp.
        Assert.Matches("Text-LevelExp \"[1-9]\\d*/100\"", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
    }

    // eliminated, the player watches the match (the game view with the quit-watch button) and comes back to the settlement;
    // closing it (its close button), the player plays again: the next match starts
    [Fact]
    public void EliminatedSinglePlayerWatchesReturnsToTheSettlementThenClosesItAndPlaysAgain()
    {
        string watching, back, next;
        MatchServer.GameSpeed = 10f;
        try
        {
            using (LiveHost h = GameRun.Start(GameRun.NewDevice()))
            {
                h.Send(SingleMatch("onlooker"));
                Assert.True(MatchServer.Hurt("onlooker", 1000f));
                watching = h.Send("wait 15", "click " + Settle + "SettleAddExpPanel(Clone)/Confirm", "wait 5",
                    "click UI/UIRootFront/LadderPanel/Ladder/Button_Sure", "wait 3", "click " + Settle + "Button-Watch", "wait 3", "show");
                back = h.Send("click GameUI(Clone)/Button-QuitWatch", "wait 3", "show UI/UIRootFront");
                next = h.Send("click " + Settle + "Button-Close", "wait 8",
                    "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Single", "wait 25", "show");
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
        Assert.Contains("Button-QuitWatch", watching);
        Assert.DoesNotContain("SettlementPanel", watching);
        Assert.Contains("Button-Watch", back);
        Assert.Contains("GameUI(Clone)", next);
        Assert.DoesNotContain("Matching_InGamePanel", next);
    }

    // a returning player starts a single match from the lobby while the announcement still covers it, is eliminated,
    // goes through the settlement and leaves: back in the lobby, not in the login
    [Fact]
    public void EliminatedSinglePlayerLeavesToTheLobbyNotTheLogin()
    {
        string device = GameRun.Seasoned("spectator", 3);
        MatchServer.GameSpeed = 10f;
        try
        {
            using (LiveHost h = GameRun.Start(device))
            {
                h.Send(GameRun.ReloginSingleMatch);
                Assert.True(MatchServer.Hurt("spectator", 1000f));
                string shown = h.Send("wait 15", "click " + Settle + "SettleAddExpPanel(Clone)/Confirm", "wait 5",
                    "click UI/UIRootFront/LadderPanel/Ladder/Button_Sure", "wait 3", "click " + Result + "QuitGame", "wait 8", "show UI");
                Assert.Contains("MainInterfacePanel", shown);
                Assert.DoesNotContain("LoginAutoPanel", shown);
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
    }

    [Fact]
    public void HuntMatchEndsInTheHuntRankingTable()
    {
        // 340 waited seconds at speed 10 cover a whole hunt match.
        string shown = Play(GameRun.NewDevice(), GameRun.ToLobby("settlehunt"), new[]
        {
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
        // the in-match levels: 18 turns of AddExpPerTurn 10 bring the living past level 1's 100 exp
        Assert.Matches("GameLevel \"([2-9]|10)\"", shown);
        // back in the lobby: the tutorial's next step (after the first hunt match) over it
        Assert.Contains("Guidancedialog6Panel", shown.Substring(shown.LastIndexOf("\nUIRootFront\n")));
    }

    // the world places "x y" of the objects at the path (`where`)
    static System.Collections.Generic.List<float[]> Where(LiveHost h, string path)
    {
        // One line per object: an optional name, then x and y. Parsing with the invariant culture
        // reads the '.' decimal point under any locale.
        return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Text.RegularExpressions.Match>(
            System.Text.RegularExpressions.Regex.Matches(h.Send("where " + path), @"^(?:\S+ )?(-?[\d.]+) (-?[\d.]+)$", System.Text.RegularExpressions.RegexOptions.Multiline)),
            m => new[] { float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture) }));
    }

    // walks the self player (the first of the role's roots: a new player's role is the first) to the nearest other object
    // at the path (chosen again each step: the AI players move), then stops; returns what the hunt HUD showed on the way
    static string WalkToNearest(LiveHost h, string path)
    {
        System.Text.StringBuilder seen = new System.Text.StringBuilder();
        const string Feed = "show GameUIHunt(Clone)/HuntGameModePanel/KillPeopleDialoge";
        // 200 steps bound the walk when the target keeps moving away.
        for (int i = 0; i < 200; i++)
        {
            // self first among the players, the others after it
            System.Collections.Generic.List<float[]> players = Where(h, "xiaohei(Clone)");
            // If no player is found, this index throws, ending the test.
            float[] self = players[0];
            // Walking to players skips self. The nearest target is ranked by |dx| + |dy|, while
            // the stop test below uses the straight-line distance.
            float[] target = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OrderBy(path == "xiaohei(Clone)" ? System.Linq.Enumerable.Skip(players, 1) : Where(h, path),
                t => System.Math.Abs(t[0] - self[0]) + System.Math.Abs(t[1] - self[1])));
            // No object at the path, so nothing to walk to.
            if (target == null) break;
            float dx = target[0] - self[0], dy = target[1] - self[1], d = (float)System.Math.Sqrt(dx * dx + dy * dy);
            if (d < 0.3f) break;
            // The direction is a unit vector, and each step lasts d/12 clamped to 0.04-0.3 s. For
            // example, d = 1.2 gives 0.1 s and d = 6 gives 0.3 s. Invariant formatting keeps '.'
            // in the commands, and "stick 0 0" stops the player before the next position read.
            seen.Append(h.Send(System.FormattableString.Invariant($"stick {dx / d:0.###} {dy / d:0.###}"), System.FormattableString.Invariant($"wait {System.Math.Min(0.3f, System.Math.Max(0.04f, d / 12)):0.###}"), "stick 0 0", Feed));
        }
        // The loop can end by break while the stick is still set.
        h.Send("stick 0 0");
        // there: a moment for what the meeting sets off
        for (int i = 0; i < 10; i++) seen.Append(h.Send("wait 0.1", Feed));
        return seen.ToString();
    }

    // a hunt: the player takes a ghost mark and catches a player, which shows in the kill feed; ending among the first
    // three (by kills), the exp summary offers to share the place
    [Fact]
    public void HuntCatchShowsInTheKillFeedAndAPlaceIsShared()
    {
        string feed, shared;
        bool shown;
        MatchServer.GameSpeed = 3f;
        try
        {
            using (LiveHost h = GameRun.Start(GameRun.NewDevice(), true))
            {
                h.Send(HuntMatch("catcher"));
                // to the nearest mark until self is the ghost, then after the nearest player (sprinting), until self has caught one
                feed = "";
                // At most three rounds of becoming the ghost and chasing, ending early once the
                // feed names self as the catcher.
                for (int i = 0; i < 3 && !feed.Contains("MurdererNickName \"catcher\""); i++)
                {
                    // At most six walks to marks per round, stopping once the HUD names self as
                    // the ghost.
                    for (int j = 0; j < 6 && !h.Send("show GameUIHunt(Clone)/HuntGameModePanel").Contains("Text_Ghost \"catcher\""); j++)
                        WalkToNearest(h, "Ghosts/*");
                    // Space is held for the whole chase and released after it.
                    h.Send("key Space down");
                    feed += WalkToNearest(h, "xiaohei(Clone)");
                    h.Send("key Space up");
                }
                // the rest of the match, the feed watched; then the place (self first by kills) shared from the exp summary
                for (int t = 0; t < 300; t++) feed += h.Send("wait 1", "show GameUIHunt(Clone)/HuntGameModePanel/KillPeopleDialoge");
                string end = h.Send("show " + Settle + "SettleAddExpPanel(Clone)");
                // The share button shows only for a top-three place. Without it, place and shared
                // stay empty and Assert.True below fails.
                shown = System.Text.RegularExpressions.Regex.IsMatch(end, "\n +Display\n");
                string place = !shown ? "" : System.Text.RegularExpressions.Regex.Match(h.Send("click " + Settle + "SettleAddExpPanel(Clone)/Display", "wait 1",
                    "show UI/UIRootFront"), "ShareGrade(First|Secend|Third)Panel").Value;
                // The panel's child has the panel name without "Panel", so ShareGradeFirstPanel
                // has ShareGradeFirst, which holds ShareFriend.
                shared = !shown ? "" : h.Send("show UI/UIRootFront/" + place, "click UI/UIRootFront/" + place + "/" + place.Replace("Panel", "") + "/ShareFriend", "wait 1");
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
        Assert.Matches("MurdererNickName \"[^\"]+\"(?:\\n.*){1,3}\\n +DeadNickName \"[^\"]+\"", feed);
        // the share card of the place, and its picture sent to WeChat
        Assert.True(shown);
        // The own name is wrapped in a color tag and followed by the kill count and place.
        Assert.Matches("PlayerName \"<color=#00FF00>catcher</color> 在猎杀模式中击杀\\d+人获得第.名\"", shared);
        Assert.Contains("分享到 WeChat", shared);
    }

    [Fact]
    public void TeamMatchEndsWithBothSidesRanked()
    {
        string device = GameRun.Seasoned("winners", 3);
        string shown = Play(device, GameRun.Relogin, new[]
        {
            "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
            "wait 3",
            "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team",
            "wait 340",
        }, Settlement);
        // the winning side on the podium, the team exp summary, then (after the ladder) the rows of both sides
        Assert.Contains("TeamSettlement", shown);
        Assert.Contains("IntegralText", shown);
        // Six team rows cover both sides.
        Assert.Equal(6, System.Text.RegularExpressions.Regex.Matches(shown, "\n +PlayerRankInfoItemTeam\\(Clone\\)").Count);
        Assert.Contains("Name \"winners\"", shown);
    }
}
