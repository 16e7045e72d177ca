using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Match play in hunt matches from the lobby: the self player walks with the joystick (`where` tells where
// things are) to prop boxes and gets their props, each with its effect (held ones used with the prop button); takes a
// ghost mark (night and its fog of war), an exp potion and then an angel; the map edge stops it.
[Collection("MatchServer.GameSpeed")]
public class PropTests
{
    const string Hud = "GameUIHunt(Clone)";

    // what each prop shows once got: a hint over a head, a trap on the map, or, held, what the prop button does
    static readonly Dictionary<string, string> Effects = new Dictionary<string, string>
    {
        { "SpeedUp", "Text-HintHub \"速度增加\"" }, { "LifeforcePotion", "Text-HintHub \"生命增加\"" },
        { "EnergyPotion", "Text-HintHub \"能量增加\"" }, { "PoisonPotion", "Text-HintHub \"生命下降\"" },
        { "BlindPotion", "Text-HintHub \"视野诅咒\"" }, { "SlowPotion", "Text-HintHub \"速度下降\"" },
        { "ReversalPotion", "Text-HintHub \"方向诅咒\"" }, { "banana", "\nbanana(Clone)" }, { "Bomb", "\nBomb(Clone)" },
        { "Cobweb", "\nCobweb(Clone)" }, { "Polymorph", "ChangeBodyImage" }, { "InvisblePotion", "" }, { "OracleElixir", "" }
    };

    static readonly string[] Held = { "Polymorph", "InvisblePotion", "OracleElixir" };

    static LiveHost StartHunt(string nick)
    {
        LiveHost h = GameRun.Start(GameRun.NewDevice(), true);
        h.Send(GameRun.Cmds(GameRun.ToLobby(nick),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival",
            "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame",
            "wait 8"));
        return h;
    }

    // the self player: its root's name and its place among the roots of that name (every role shares one)
    static KeyValuePair<string, int> Self(LiveHost h, string nick)
    {
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (string root in Regex.Split(h.Send("show"), "\n(?=\\S)"))
        {
            string name = root.Split('\n')[0].Trim();
            int n;
            seen.TryGetValue(name, out n);
            if (root.Contains("\n    Text-Name \"" + nick + "\"")) return new KeyValuePair<string, int>(name, n);
            seen[name] = n + 1;
        }
        throw new InvalidOperationException("no self player");
    }

    static List<Tuple<string, float, float>> Where(LiveHost h, string path)
    {
        return Regex.Matches(h.Send("where " + path), @"^(?:(\S+) )?(-?[\d.]+) (-?[\d.]+)$", RegexOptions.Multiline)
            .Select(m => Tuple.Create(m.Groups[1].Value, F(m.Groups[2].Value), F(m.Groups[3].Value))).ToList();
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static Tuple<string, float, float> At(LiveHost h, KeyValuePair<string, int> me) { return Where(h, me.Key)[me.Value]; }

    // walks to the nearest of the items (other than self, or one reached already: a box that another player was opening when
    // self came is not opened again by standing on it) with the joystick; returns it (null: none there). free: none that another
    // player stands at or beside (a still AI player there opens the box, or treads on the trap it gives)
    static Tuple<string, float, float> WalkToNearest(LiveHost h, KeyValuePair<string, int> me, string items, bool free = false)
    {
        List<Tuple<string, float, float>> players = Where(h, me.Key);
        Tuple<string, float, float> self = players[me.Value];
        Tuple<string, float, float> target = Where(h, items).Where(t => Math.Abs(t.Item2 - self.Item2) + Math.Abs(t.Item3 - self.Item3) > 0.75f
            && (!free || players.All(p => p == self || Math.Abs(t.Item2 - p.Item2) + Math.Abs(t.Item3 - p.Item3) > 2.5f))).OrderBy(t => Math.Abs(t.Item2 - self.Item2) + Math.Abs(t.Item3 - self.Item3)).FirstOrDefault();
        if (target == null) return null;   // none there now
        for (int i = 0; i < 400; i++)
        {
            self = At(h, me);
            float dx = target.Item2 - self.Item2, dy = target.Item3 - self.Item3, d = (float)Math.Sqrt(dx * dx + dy * dy);
            if (d < 0.5f) break;
            h.Send(FormattableString.Invariant($"stick {dx / d:0.###} {dy / d:0.###}"), FormattableString.Invariant($"wait {Math.Min(0.3f, Math.Max(0.04f, d / 12)):0.###}"));
        }
        h.Send("stick 0 0");
        return target;
    }

    [Fact]
    public void PropBoxesGivePropsWhoseEffectsShow()
    {
        using (LiveHost h = StartHunt("propper"))
        {
            KeyValuePair<string, int> me = Self(h, "propper");
            // the two nearest boxes one after the other (their props are the boxes' random content)
            for (int i = 0; i < 2; i++)
            {
                Tuple<string, float, float> box = WalkToNearest(h, me, "Props/*", true);
                // the bar (OpenBoxTime 2 s), then the box goes and its prop shows its effect
                for (int t = 0; t < 16 && Where(h, "Props/*").Any(b => b.Equals(box)); t++) h.Send("wait 0.25");
                string shown = h.Send("wait 0.2", "show");
                // a prop used at once: its effect comes with the match server's answer, in real time
                for (int t = 0; t < 10 && !Held.Contains(box.Item1) && !shown.Contains(Effects[box.Item1]); t++)
                {
                    System.Threading.Thread.Sleep(200);
                    shown = h.Send("wait 0.05", "show");
                }
                // a held prop (assist type): the prop button uses it (not while self is a ghost, from a mark on the way: again
                // until the ghost time ends)
                for (int t = 0; Held.Contains(box.Item1) && (t == 0 || t < 40 && !shown.Contains(Effects[box.Item1])); t++)
                {
                    h.Send("click " + Hud + "/CurrentProp");
                    System.Threading.Thread.Sleep(500);   // the match server's answer (the prop used) comes in real time
                    shown = h.Send("wait 0.5", "show");
                }
                Assert.Contains(Effects[box.Item1], shown);
            }
            Assert.DoesNotContain("[Exception]", h.Output);
        }
    }

    [Fact]
    public void HuntGhostMarkWithNightFogExpPotionThenAngel()
    {
        MatchServer.GameSpeed = 1.5f;   // the server runs in real time: self's ghost time (BasicGhostTime) outlasts the chase on a busy machine
        try
        {
            using (LiveHost h = StartHunt("trapper"))
            {
                KeyValuePair<string, int> me = Self(h, "trapper");
                // no fog by day (a player born on a ghost mark may have brought the night already)
                string start = h.Send("show");
                Assert.Equal(start.Contains("Image_Night"), start.Contains("FogOfWar_Image"));
                // a ghost mark: self becomes the ghost, night falls with the fog of war round the self player
                string shown = "";
                for (int i = 0; i < 6 && !shown.Contains("Text_Ghost \"trapper\""); i++)   // a player born on a mark may have taken it
                {
                    if (WalkToNearest(h, me, "Ghosts/*") == null) System.Threading.Thread.Sleep(3000);   // all taken: they come back
                    shown = h.Send("wait 3", "show");
                }
                Assert.Contains("Text_PlayerIdentifyTips \"你变成恶魔了,快去抓人!\"", shown);
                Assert.Contains("Text_Ghost \"trapper\"", shown);
                Assert.Contains("Image_Night", shown);
                Assert.Contains("FogOfWar_Image", shown);
                // the ghost catches the nearest player (chased while it runs), who stays a ghost: the night goes on after self's ghost time
                for (int i = 0; i < 8 && !shown.Contains("恶魔出现了"); i++)
                {
                    WalkToNearest(h, me, me.Key);
                    shown = h.Send("wait 0.5", "show " + Hud);
                }
                // an exp potion (ghosts take them too): taken after GetExpPotionTime, its sprite goes
                string empirs = "";
                for (int i = 0; i < 3 && !Regex.IsMatch(empirs, "  Empir\\(Clone\\)\\n(?!    PropBoxSprite)"); i++)
                {
                    WalkToNearest(h, me, "Empirs/*");
                    System.Threading.Thread.Sleep(1500);   // the server's GetExpPotionTime runs in real time
                    empirs = h.Send("wait 3", "show Empirs");
                }
                Assert.Matches("  Empir\\(Clone\\)\\n(?!    PropBoxSprite)", empirs);
                // the nearest map edge (the bound ring of the 20x14 maps, 2 units a tile) stops the ghost: its map tile stays
                // inside the pathfinding grid
                Tuple<string, float, float> p = At(h, me);
                float[] edge = { -3.21f - p.Item3, p.Item3 + 26.21f, p.Item2 - 2.5f, 37.5f - p.Item2 };
                int e = Array.IndexOf(edge, edge.Min());
                // (on until it stands: a bump with another ghost stuns it a while)
                for (Tuple<string, float, float> last = null; last == null || Math.Abs(p.Item2 - last.Item2) + Math.Abs(p.Item3 - last.Item3) > 0.01f; p = At(h, me))
                {
                    last = p;
                    h.Send(new[] { "stick 0 1", "stick 0 -1", "stick -1 0", "stick 1 0" }[e], FormattableString.Invariant($"wait {edge[e] / 0.7f + 1:0.#}"));
                }
                h.Send("stick 0 0");
                Assert.InRange(new[] { p.Item3, -p.Item3, -p.Item2, p.Item2 }[e], new[] { -3.3f, 26.1f, -2.6f, 37.4f }[e], new[] { -3.1f, 26.3f, -2.4f, 37.6f }[e]);
                // human again after BasicGhostTime: the angel shows at night (the caught player's); taking it makes self the angel (tries again when
                // another player took it first)
                for (int tries = 0; tries < 4 && !shown.Contains("你变成天使了"); tries++)
                {
                    for (int t = 0; t < 60 && Where(h, "Angels/*").Count == 0; t++) { h.Send("wait 1"); System.Threading.Thread.Sleep(200); }   // the server's timers run in real time
                    if (Where(h, "Angels/*").Count > 0) WalkToNearest(h, me, "Angels/*");
                    shown = h.Send("wait 3", "show " + Hud);
                }
                // the angel's taker is announced on the HUD by name (self, unless an AI beat self to it each time); a self caught by
                // a ghost meanwhile is a ghost for good and sees no angel
                Assert.Matches("Text_Angle \"(?!暂未出现)[^\"]+\"|Text_PlayerIdentifyTips \"你变成恶魔了", shown);
                Assert.DoesNotContain("[Exception]", h.Output);
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
    }
}
