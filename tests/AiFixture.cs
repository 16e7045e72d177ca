// Setup of the AI task tests: game data from the PK.db the game server stand-in serves, a map loaded by MapUtils, and
// players built from a "Player/..." prefab (as PhotonNetwork.InstantiateSceneObject does) whose tree is given in code.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using UnityEngine;

public static class Ai
{
    static string data;

    /// <summary>Fresh engine, game data loaded once, `mode`, the map loaded with `boxes` ("xAyAindex" → prop type).</summary>
    public static void Setup(GameMode mode, Dictionary<string, int> boxes = null, Dictionary<string, int> ghosts = null, Dictionary<string, int> angels = null)
    {
        StubEngine.Reset();
        if (data == null)
        {
            data = GameRun.NewDevice();
            Directory.CreateDirectory(Path.Combine(data, "MapDic"));
            foreach (string f in Directory.GetFiles(Path.Combine(GameRun.Root, "data", "maps"), "*.json"))
                File.Copy(f, Path.Combine(data, "MapDic", Path.GetFileName(f)));
            using (HttpClient http = new HttpClient())
                File.WriteAllBytes(Path.Combine(data, "PK.db"), http.GetByteArrayAsync(GameRun.Server + "/api/gameplay/sqlite/download").Result);
        }
        System.Environment.SetEnvironmentVariable("PEEKABOO_DATA", data);
        System.Environment.SetEnvironmentVariable("PEEKABOO_SERVER", GameRun.Server);
        Scenes.Register();
        // the game's start (LoadingGame): LoadingOnce with its GameUtility, PK.db read into GamePlayData, the roles built
        GameObject once = Object.Instantiate(Resources.Load<GameObject>("Common/LoadingOnce"));
        once.name = "LoadingOnce";
        Object.FindObjectOfType<GameUtility>().Init();
        if (GamePlayData.GetInstance().gameData.Count == 0)
        {
            LoadingOnce.instance = once.GetComponent<LoadingOnce>();
            LoadingOnce.instance.ReadDbFromLocalDB();
            GamePlayData.GetInstance().LoadDbData();
        }
        if (RoleManager.GetInstance().isCreateAllRole)
        {
            RoleManager.GetInstance().InstantineAllRoles();
            RoleManager.GetInstance().isCreateAllRole = false;
        }
        GamePlayData.GetInstance().SelectedPlayerID = 1;
        LoadResourceUtils.loadResouce();
        GamePlayData.GetInstance().SetGameMode(mode);
        PlayerManager.getInstance().Clear();
        StubEngine.Prefabs["Player/AiTest"] = typeof(Player);
        MapUtils.loadMapData(new object[0], boxes ?? new Dictionary<string, int>(), new object[0], "Park", new object[0], ghosts, null, angels);
    }

    /// <summary>A player (AI when id ≥ 1000) on tile (x, y) running `root` (null: the tree Player.Awake loaded).</summary>
    public static Player Spawn(int id, Faction faction, int x, int y, Task root = null, Team team = Team.single)
    {
        if (root != null) Resources.Load<ExternalBehavior>(TreePath()).BehaviorSource.RootTask = root;
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Player/AiTest"));
        Player p = go.GetComponent<Player>();
        p.setPlayerAI(new PlayerAI());
        p.setPlayerInfo(new PlayerInfo { id = id, playerName = "p" + id, country = "中国", selectedPlayerID = 1, playerGameRoleSkills = new List<int> { 0, 0, 0 } });
        p.setPhotonPlayerId(id);
        p.setPlayerTeam(team);
        p.setWorldPosition(MapUtils.convertTiledMapPos2WorldPos(new MapUtils.MapPos { x = x, y = y }));
        p.lastPathTilemapPos = MapUtils.calculatePlayerTiledMapPosition(p);
        PlayerManager.getInstance().AddPlayer(p, faction);
        // the side the match start gives (PhotonNetworkManagerPunBehaviour → SetFaction, whose HUD work needs the match UI)
        typeof(Player).GetField("faction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(p, faction);
        p.StrollRound = p.LamsterFleeRound = p.PursuerStrollRound = p.openBoxRound = p.eatFlashRound = p.resurgerRound = 6;
        return p;
    }

    static string TreePath()
    {
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.team: case GameMode.teamFriend: return "AITree/teamAItree";
            case GameMode.hunt: case GameMode.huntFriend: return "AITree/HuntAITree";
            default: return "AITree/NewExternalBehavior";
        }
    }

    /// <summary>A parent task with its children.</summary>
    public static T Node<T>(T parent, params Task[] children) where T : ParentTask
    {
        foreach (Task c in children) parent.AddChild(c, -1);
        return parent;
    }

    public static TaskStatus Status(Player p) { return p.GetComponent<BehaviorTree>().ExecutionStatus; }

    public static MapUtils.MapPos Tile(Player p) { return MapUtils.calculatePlayerTiledMapPosition(p); }
}
