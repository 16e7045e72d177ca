// The AI players' Behavior Designer tasks run on players in a loaded map (Park) through the stand-in's tree runner: the
// tree goes in the "AITree/..." asset that Player.Awake loads for the mode, and the engine ticks it.
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit does not run tests of one collection in parallel. These tests share the static engine and
/// Ai's state.
/// </summary>
[Collection("engine")]
public class AiTests
{
    /// <summary>
    /// Spawning with this id gives the local human, who has no tree; AI ids are 1000 and above.
    /// </summary>
    static int Self { get { return PhotonNetwork.player.ID; } }

    static float Dist(Player a, Player b) { return Vector2.Distance(a.getWorldPosition(), b.getWorldPosition()); }

    static bool Started(Task t) { return ((BaseAction)t).startTime > 0; }

    [Fact]
    public void BranchesRunTheChildOfTheirValue()
    {
        Ai.Setup(GameMode.single);
        Ai.Spawn(Self, Faction.lamster, 9, 3);
        // true/false: a ghost runs the left child of "is it a ghost?"
        Player ghost = Ai.Spawn(1000, Faction.pursuer, 2, 7, Ai.Node(new CheckFaction(), Ai.Node(new ExtIfElse(), new AIResume(), new AIResume())));
        // switch: only the stroll weight → 4, in [4, 5) of 0 | 4 | 5 | above
        Player walker = Ai.Spawn(1001, Faction.lamster, 17, 7, Ai.Node(new SelectAction(),
            Ai.Node(new ExtSwitch { rangeNumArr = new[] { 0, 4, 5 }, maxRangeEnable = true }, new AIResume(), new AIResume(), new AIResume())));
        walker.StrollProb = 1;
        // random: the draw in [0, 5) always falls in the second interval of 0 | 0 | 5
        Player dice = Ai.Spawn(1002, Faction.lamster, 2, 12, Ai.Node(new ExtRandomSwitch { rangeNumArr = new[] { 0, 0, 5 } }, new AIResume(), new AIResume()));
        // One tick runs each tree once.
        StubEngine.Tick();
        Assert.Equal(new[] { true, false }, Ai.Tasks<AIResume>(ghost).Select(Started));
        Assert.Equal(new[] { false, true, false }, Ai.Tasks<AIResume>(walker).Select(Started));
        Assert.Equal(new[] { false, true }, Ai.Tasks<AIResume>(dice).Select(Started));
        Assert.Equal(TaskStatus.Failure, Ai.Status(ghost));   // AIResume fails when not dead, and so the branch
    }

    [Fact]
    public void ClassicPerceptionAndChoice()
    {
        Ai.Setup(GameMode.single, new Dictionary<string, int> { { "11A1A31", 6 } });
        Player human = Ai.Spawn(Self, Faction.lamster, 4, 7);
        // the ghost rolls its personality (half stroll, half chase, sight 5), then sees the human 2 tiles away
        Player ghost = Ai.Spawn(1000, Faction.pursuer, 2, 7, Ai.Node(new CreateAICharacter
        {
            StrollWeight = 1, StrollWeightRangeMix = 1, StrollWeightRangeMax = 2, PursureSrollWeight = 1, PursureSrollRangeMix = 1, PursureSrollRangeMax = 2,
            PursuerStrollRoundMin = 5, PursuerStrollRoundMax = 6
        }, Ai.Node(new ExtIfElse(), new AIResume(), Ai.Node(new CheckLamster(), Ai.Node(new ExtIfElse(), new AIResume(), new AIResume())))));
        // a human AI far from the ghost: no ghost near, a box near; wants to open a box but none within 1 tile → stroll (4)
        Player ai = Ai.Spawn(1001, Faction.lamster, 12, 1, Ai.Node(new CheckPursuer(), Ai.Node(new ExtIfElse(), new AIResume(),
            Ai.Node(new CheckPropBox { around = 2 }, Ai.Node(new ExtIfElse(), Ai.Node(new SelectAction(), new AIResume()), new AIResume())))));
        // These override the values Spawn sets, so the box branch is chosen on this first tick.
        ai.openBoxProb = 1;
        ai.openBoxRound = 1;
        StubEngine.Tick();
        Assert.Equal(0.5f, ghost.StrollProb);
        // Spawn sets 6, so a 5 shows that CreateAICharacter rolled it from the range 5 to 6.
        Assert.Equal(5, ghost.PursuerStrollRound);
        Assert.Equal(new[] { false, true, false }, Ai.Tasks<AIResume>(ghost).Select(Started));
        Assert.Same(human, ghost.lasterPursuePlayer);
        Assert.True(Ai.Tasks<CheckPropBox>(ai)[0].value);
        Assert.False(Ai.Tasks<CheckPursuer>(ai)[0].value);
        Assert.Equal(4, Ai.Tasks<SelectAction>(ai)[0].value);
    }

    [Fact]
    public void ClassicActionsMoveThePlayers()
    {
        Ai.Setup(GameMode.single, new Dictionary<string, int> { { "3A2A43", 6 } });
        Player human = Ai.Spawn(Self, Faction.lamster, 14, 7);
        Player ghost = Ai.Spawn(1000, Faction.pursuer, 10, 7, new PursuerStroll());
        // This treeless ghost next to the fleer at (16, 11) gives LamsterFlee something to run
        // from.
        Ai.Spawn(1004, Faction.pursuer, 17, 11);
        Player fleer = Ai.Spawn(1001, Faction.lamster, 16, 11, new LamsterFlee());
        Player stroller = Ai.Spawn(1002, Faction.lamster, 17, 2, new LamsterStroll());
        Player user = Ai.Spawn(1003, Faction.lamster, 3, 2, new UseProp());
        user.setProp(MapUtils.propGoDict[new MapUtils.MapPos { x = 3, y = 2 }].GetComponent<Prop>());
        // Overrides Spawn's 6 for this test only.
        ghost.PursuerStrollRound = 4;
        stroller.LamsterFleeRound = 2;
        Vector3 fleeFrom = fleer.getWorldPosition(), strollFrom = stroller.getWorldPosition();
        float gap = Dist(ghost, human);
        List<string> log = new List<string>();
        // The handler is added before the run so that the UseProp log line is caught.
        Application.logMessageReceived += (m, s, t) => log.Add(m);
        StubEngine.RunFor(2f);
        Assert.True(Dist(ghost, human) < gap - 0.5f);                                          // chases
        Assert.True(Vector2.Distance(fleer.getWorldPosition(), fleeFrom) > 0.5f);              // runs off
        Assert.True(Vector2.Distance(stroller.getWorldPosition(), strollFrom) > 0.5f);         // wanders
        Assert.Contains(log, m => m.Contains("RaiseEvent"));                                  // the item's UseProp event is sent
        StubEngine.RunFor(2f);
        Assert.Equal(TaskStatus.Success, Ai.Status(stroller));                                 // after its time
    }

    [Fact]
    public void HuntPerception()
    {
        // "6A7A146" puts a ghost head at tile (6, 7), next to the human AI at (7, 7).
        Ai.Setup(GameMode.hunt, null, new Dictionary<string, int> { { "6A7A146", 1 } });
        Ai.Spawn(Self, Faction.lamster, 9, 7);
        // what am I (0 human, 1 ghost, 2 angel, 3 dead) → for a human: a ghost head near? for a ghost: a human near?
        System.Func<Task> tree = () => Ai.Node(new HuntCheckFaction(), Ai.Node(new ExtSwitch { rangeNumArr = new[] { 0, 1, 2, 3, 4 } },
            Ai.Node(new HuntCheckNearGhostProp(), new AIResume()), Ai.Node(new HuntCheckNearLamster(), new AIResume()), new AIResume(), new AIResume()));
        Player human = Ai.Spawn(1000, Faction.lamster, 7, 7, tree());
        Player ghost = Ai.Spawn(1001, Faction.pursuer, 12, 7, tree());
        StubEngine.Tick();
        Assert.Equal(0, Ai.Tasks<HuntCheckFaction>(human)[0].value);
        Assert.True(Ai.Tasks<HuntCheckNearGhostProp>(human)[0].value);
        Assert.Equal(1, Ai.Tasks<HuntCheckFaction>(ghost)[0].value);
        Assert.True(Ai.Tasks<HuntCheckNearLamster>(ghost)[0].value);
        // The human takes the ghost-head branch, so its HuntCheckNearLamster never reports true.
        Assert.Empty(Ai.Tasks<HuntCheckNearLamster>(human).Where(t => t.value));
    }

    [Fact]
    public void HuntActionsMoveThePlayers()
    {
        Ai.Setup(GameMode.hunt, null, new Dictionary<string, int> { { "2A1A22", 1 } });
        Player human = Ai.Spawn(Self, Faction.lamster, 14, 7);
        Player ghost = Ai.Spawn(1000, Faction.pursuer, 10, 7, new PursuerCatchLamster());
        Player eater = Ai.Spawn(1001, Faction.lamster, 2, 4, Ai.Node(new HuntCheckFaction(), new EatGhost()));
        Player stroller = Ai.Spawn(1002, Faction.lamster, 2, 12, new HuntStroll());
        // This treeless ghost next to the fleer at (16, 11) gives LamsterAIFlee something to run
        // from.
        Ai.Spawn(1003, Faction.pursuer, 17, 12);
        Player fleer = Ai.Spawn(1004, Faction.lamster, 16, 11, new LamsterAIFlee());
        Vector3 strollFrom = stroller.getWorldPosition(), fleeFrom = fleer.getWorldPosition();
        Vector3 head = MapUtils.ghostGoDict[new MapUtils.MapPos { x = 2, y = 1 }].transform.position;
        float gap = Dist(ghost, human), toHead = Vector2.Distance(eater.getWorldPosition(), head);
        StubEngine.RunFor(2f);
        Assert.True(Dist(ghost, human) < gap - 0.5f);                                            // chases
        Assert.True(Vector2.Distance(eater.getWorldPosition(), head) < toHead - 0.5f);          // goes to the ghost head
        Assert.True(Vector2.Distance(stroller.getWorldPosition(), strollFrom) > 0.5f);          // wanders
        Assert.True(Vector2.Distance(fleer.getWorldPosition(), fleeFrom) > 0.5f);               // runs off
    }

    [Fact]
    public void TeamAiGoesToADownedTeammate()
    {
        Ai.Setup(GameMode.team);
        // The local human is on the other team; the helper and the downed player share Team.left.
        Ai.Spawn(Self, Faction.lamster, 2, 12, null, Team.right);
        Player downed = Ai.Spawn(1001, Faction.lamster, 14, 7, null, Team.left);
        downed.isDownZero = true;
        Player helper = Ai.Spawn(1000, Faction.lamster, 10, 7, new ResurgenceAction(), Team.left);
        float gap = Dist(helper, downed);
        StubEngine.RunFor(2f);
        Assert.True(Dist(helper, downed) < gap - 0.5f);
    }
}
