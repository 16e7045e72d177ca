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
    /// <summary>
    /// Filled on the first Setup and kept for the whole test run, so the maps and PK.db are copied
    /// and downloaded once and reused by every later Setup.
    /// </summary>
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
        // Set on every Setup; a VoiceClient reads PEEKABOO_SERVER when it is built, so one made
        // after this talks to GameRun.Server + "/voice".
        System.Environment.SetEnvironmentVariable("PEEKABOO_DATA", data);
        System.Environment.SetEnvironmentVariable("PEEKABOO_SERVER", GameRun.Server);
        Scenes.Register();
        // the game's start (LoadingGame): LoadingOnce with its GameUtility, PK.db read into GamePlayData, the roles built
        GameObject once = Object.Instantiate(Resources.Load<GameObject>("Common/LoadingOnce"));
        once.name = "LoadingOnce";
        Object.FindObjectOfType<GameUtility>().Init();
        // The db is read only while gameData is empty, so a GamePlayData that still holds data is
        // not loaded a second time.
        if (GamePlayData.GetInstance().gameData.Count == 0)
        {
            LoadingOnce.instance = once.GetComponent<LoadingOnce>();
            LoadingOnce.instance.ReadDbFromLocalDB();
            GamePlayData.GetInstance().LoadDbData();
        }
        if (RoleManager.GetInstance().isCreateAllRole)
        {
            RoleManager.GetInstance().InstantineAllRoles();
            // The flag is cleared so that later Setups do not build the roles again.
            RoleManager.GetInstance().isCreateAllRole = false;
        }
        GamePlayData.GetInstance().SelectedPlayerID = 1;
        GamePlayData.GetInstance().PlayerGuideID = 100;   // past the tutorial (in it, AIs leave ghost heads and angels to the player)
        LoadResourceUtils.loadResouce();
        GamePlayData.GetInstance().SetGameMode(mode);
        PlayerManager.getInstance().Clear();
        GameData gd = GamePlayData.GetInstance().gameData[mode];   // the speeds the match start sets
        gd.setNormalSpeed(gd.NormalSpeed);
        gd.setFastSpeed(gd.FastSpeed);
        // Spawn instantiates this prefab, so it must be registered before any Spawn. It is
        // registered after the reset on every Setup.
        StubEngine.Prefabs["Player/AiTest"] = typeof(Player);
        // the match's GameManager (day and night); its HUD part (Start, Update) is not part of these tests
        new GameObject("GameManager").AddComponent<GameManager>().enabled = false;
        // When boxes is null, an empty dictionary is passed; ghosts and angels are passed as
        // given, null included. A key such as "3A2A43" places the entry at tile (3, 2).
        MapUtils.loadMapData(new object[0], boxes ?? new Dictionary<string, int>(), new object[0], "Park", new object[0], ghosts, null, angels);
    }

    /// <summary>A player (AI when id ≥ 1000) on tile (x, y) running `root` (null: no tree).</summary>
    public static Player Spawn(int id, Faction faction, int x, int y, Task root = null, Team team = Team.single)
    {
        // Player.Awake loads this shared asset when the prefab is instantiated, so the root must
        // be set before Instantiate. Each Spawn overwrites it, but players spawned earlier keep
        // their own copy.
        Resources.Load<ExternalBehavior>(TreePath()).BehaviorSource.RootTask = root;
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("Player/AiTest"));
        Player p = go.GetComponent<Player>();
        p.setPlayerAI(new PlayerAI());
        p.setPlayerInfo(new PlayerInfo { id = id, playerName = "p" + id, country = "中国", selectedPlayerID = 1, playerGameRoleSkills = new List<int> { 0, 0, 0 } });
        p.setPhotonPlayerId(id);
        p.setPlayerTeam(team);
        p.setWorldPosition(MapUtils.convertTiledMapPos2WorldPos(new MapUtils.MapPos { x = x, y = y }));
        // Records the spawn tile as the player's last path tile.
        p.lastPathTilemapPos = MapUtils.calculatePlayerTiledMapPosition(p);
        PlayerManager.getInstance().AddPlayer(p, faction);
        // the side the match start gives (PhotonNetworkManagerPunBehaviour → SetFaction, whose HUD work needs the match UI)
        typeof(Player).GetField("faction", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(p, faction);
        // Uses the mode's normal speed as set in Setup, so Setup must have run for the same mode.
        p.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].getNormalSpeed());
        // Every round count starts at 6. Tests that need another value set it after Spawn.
        p.StrollRound = p.LamsterFleeRound = p.PursuerStrollRound = p.openBoxRound = p.eatFlashRound = p.resurgerRound = 6;
        return p;
    }

    /// <summary>
    /// This must name the same asset Player.Awake loads for the mode; otherwise the root set in
    /// Spawn is never run. For hunt under guidance, a guide ID ≤ 6 picks beginhunt1 and anything
    /// else picks beginhunt2, so Setup's 100 gives beginhunt2.
    /// </summary>
    static string TreePath()
    {
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.team: case GameMode.teamFriend: return "AITree/teamAItree";
            case GameMode.huntFriend: return "AITree/HuntAITree";
            case GameMode.hunt:
                if (!GamePlayData.GetInstance().IsNeedGuidanced) return "AITree/HuntAITree";
                return GamePlayData.GetInstance().PlayerGuideID <= 6 ? "AITree/beginhunt1" : "AITree/beginhunt2";
            default: return "AITree/NewExternalBehavior";
        }
    }

    /// <summary>A parent task with its children.</summary>
    public static T Node<T>(T parent, params Task[] children) where T : ParentTask
    {
        // Children keep the order of the arguments, and branch tasks pick a child by that position
        // (ExtIfElse runs the first child on true).
        foreach (Task c in children) parent.AddChild(c, -1);
        return parent;
    }

    /// <summary>The tasks of type T in the player's own copy of its tree, in tree order.</summary>
    public static List<T> Tasks<T>(Player p) where T : Task
    {
        List<T> found = new List<T>();
        // Reads the player's own BehaviorTree, not the shared asset, which a later Spawn replaces.
        Collect(p.GetComponent<BehaviorTree>().GetBehaviorSource().RootTask, found);
        return found;
    }

    static void Collect<T>(Task t, List<T> found) where T : Task
    {
        // Depth-first with the parent before its children, which gives the tree order.
        if (t is T) found.Add((T)t);
        if (t is ParentTask) foreach (Task c in ((ParentTask)t).Children) Collect(c, found);
    }

    public static TaskStatus Status(Player p) { return p.GetComponent<BehaviorTree>().ExecutionStatus; }

    public static MapUtils.MapPos Tile(Player p) { return MapUtils.calculatePlayerTiledMapPosition(p); }
}
