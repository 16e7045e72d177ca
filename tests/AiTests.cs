// The AI players' Behavior Designer tasks (src/*Check*, *Stroll, *Flee, ...) run on players in a loaded map through
// the stand-in's tree runner, the way Player.Awake loads a tree and the master client enables it.
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("engine")]
public class AiTests
{
    readonly ITestOutputHelper output;
    public AiTests(ITestOutputHelper o) { output = o; }

    [Fact]
    public void Probe()
    {
        Ai.Setup(GameMode.single);
        Player human = Ai.Spawn(PhotonNetwork.player.ID, Faction.lamster, 9, 4);
        Player ai = Ai.Spawn(1000, Faction.lamster, 2, 2, new LamsterStroll());
        var start = Ai.Tile(ai);
        StubEngine.RunFor(2f);
        output.WriteLine(start.x + "," + start.y + " -> " + Ai.Tile(ai).x + "," + Ai.Tile(ai).y + " " + Ai.Status(ai));
        var t = (LamsterStroll)ai.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().GetBehaviorSource().RootTask;
        output.WriteLine("paths " + t.paths.Count + " sycn " + t.FindPathSycn + " around " + t.around + " moveEnd " + t.isMoveEnd + " speed " + t.AISpeed + " stun " + ai.isStun + " canmove " + ai.isCanMove + " node " + MapUtils.MapNodes[MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(Ai.Tile(ai)))]);
        Pathfinding.Path got = null;
        int a = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(new MapUtils.MapPos{x=2,y=2}));
        int b = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(new MapUtils.MapPos{x=9,y=4}));
        output.WriteLine("seeker same " + (ai.seeker == ai.GetComponent<Pathfinding.Seeker>()) + " null " + (ai.seeker == null) + " active " + (AstarPath.active != null));
        var q = typeof(AstarPath).GetField("queue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null) as System.Collections.IList;
        var pth = ai.seeker.StartPath(Vector3.zero, Vector3.one, pp => got = pp, 2);
        output.WriteLine("queue " + q.Count);
        StubEngine.Tick();
        output.WriteLine("queue " + q.Count + " computed " + pth.error + pth.errorLog);
        ai.AISearchPath(a, b, pp => got = pp, t);
        StubEngine.Tick(); StubEngine.Tick();
        output.WriteLine("got " + (got == null ? "null" : got.error + " " + got.errorLog + " " + got.path.Count) + " w " + MapUtils.getMapData().width + " h " + MapUtils.getMapData().height + " mapnodes " + MapUtils.MapNodes.Length + " a " + a + " b " + b + " seeker " + (ai.GetComponent<Pathfinding.Seeker>() != null));
        foreach (var e in StubEngine.Exceptions) output.WriteLine(e.ToString());
    }
}
