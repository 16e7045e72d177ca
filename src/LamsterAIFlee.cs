/*
 * Makes an AI player run from a pursuer toward a safe point picked relative to the nearest
 * pursuer, and keeps the task Running while a pursuer is in sight. OnUpdate requests a path once
 * per sighting, guarded by isfindFirst. In the single game modes it may also set ismoveToPlayer,
 * which keeps the task Running after the pursuer leaves view. findPath fills the shared `paths`
 * list through the AISearchPath callback. OnFixedUpdate walks that list and searches again
 * whenever it is empty or used up. The task succeeds once no pursuer is seen and ismoveToPlayer is
 * clear, and fails when the player had to be sent back by moveTolastPos.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using Peekaboo;
[TaskName("狩猎模式人逃跑")]
public class LamsterAIFlee : BaseAIAction
{
    [HideInInspector]
    public int around;
    //寻找到的追踪者
    Player pursurePlayer;
    /// <summary>
    /// The safe points for the current map, looked up by map name in OnStart and passed to
    /// findSafePoint.
    /// </summary>
    List<MapUtils.MapPos> safePoints;
    float pathTimeOutTemp;
    /// <summary>
    /// How long, in seconds, OnFixedUpdate waits with an empty path before it asks for a new path.
    /// </summary>
    float pathTimeOut = 0.15f;
    public override void OnStart()
    {
        ismoveToPlayer = false;
        paths.Clear();
        base.OnStart();
        safePoints = GamePlayData.GetInstance().safePointsHunt[MapUtils.currentMapName];
        player = this.GetComponent<Player>();
        //遍历当前地图的玩家找到前来追踪的监察者（当然一个地图只有一个监察者）
        foreach (KeyValuePair<int, Player> player in PlayerManager.getInstance().getPlayers())
        {
            if (player.Value.GetFaction() == Faction.pursuer)
            {
                pursurePlayer = player.Value;
            }
        }
        if (player != null)
        {
            this.player.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
            this.player.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";
            // The pursuer sight check in OnUpdate uses this visibility as its radius.
            around = player.getPlayerLevel().getCurrentVisibility();
        }
    }
    public override TaskStatus OnUpdate()
    {
        // A player that is itself a pursuer ends the flee at once.
        if (player != null && player.GetFaction() == Faction.pursuer)
        {
            return TaskStatus.Success;
        }
        //player 转化为地块坐标
        MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
        //得到地块坐标对应的索引
        int tileindex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(tilemapPos));
        if (!MapUtils.MapNodes[tileindex]){
            if (moveTolastPos()){
                return TaskStatus.Failure;
            }
        }
        //找看的到追踪者
        if (FindTargerManager.checkPursuerAround(this.player, around)){
            if (!isfindFirst){
                isfindFirst = true;
                //遍历当前场景人物
                foreach (KeyValuePair<int, Player> player in PlayerManager.getInstance().getPlayers()){
                    //找到追踪者
                    if (player.Value.GetFaction() == Faction.pursuer){
                        pursurePlayer = player.Value;
                        break;
                    }
                }
                //逗住追踪者
                int random = UnityEngine.Random.Range(0, 10);
                GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
                if (gameMode == GameMode.single || gameMode == GameMode.singleFriend)
                {
                    if (random < moveToPlayerPropb
                        && pursurePlayer != null
                        && pursurePlayer.lasterPursuePlayer != null
                        && pursurePlayer.lasterPursuePlayer.GetPhotonPlayerId() >= 1000)
                    {
                        ismoveToPlayer = true;
                    }
                }
                findPath();
            }
            return TaskStatus.Running;
        }else{
            // With ismoveToPlayer set, the task stays Running after sight is lost until the path
            // callback or OnFixedUpdate clears it.
            if (!ismoveToPlayer){
                isfindFirst = false;
                return TaskStatus.Success;
            }else{
                return TaskStatus.Running;
            }
        }
    }
    public override void findPath(){
        MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
        if(tilemapPos.x==0&&tilemapPos.y==0) {
            Debug.Log(string.Empty);
        }
        int tileindex = MapUtils.tilePos2Index(tilemapPos);
        MapUtils.MapPos tilemapvPos = MapUtils.MapIndex2TiledMapPos(MapUtils.currentMapIndexToFindIndex(tileindex));
        Vector3 vpos = new Vector3(tilemapvPos.x, 0, tilemapvPos.y);
        // Same one-shot rule as in the wander task: resume from lastPathTilemapPos, or from the
        // current tile when that value is (0,0).
        if (pathNotSearch) {
            pathNotSearch = false;
            tilemapPos = player.lastPathTilemapPos;
            if (player.lastPathTilemapPos.x == 0 && player.lastPathTilemapPos.y == 0)
            {
                tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);

            }
            tileindex = MapUtils.tilePos2Index(tilemapPos);
            tilemapvPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileindex));
            vpos = new Vector3(tilemapvPos.x, 0, tilemapvPos.y);
        }
        // If findSafePoint returns null, the search target stays at tile (0,0).
        MapUtils.MapPos defaultPursueTargetSafePoint = new MapUtils.MapPos();
        defaultPursueTargetSafePoint.x = 0;
        defaultPursueTargetSafePoint.y = 0;
        //找到一个监察者
        Player nearestPursuer = FindTargerManager.findNearestPursuer(player, player.LamsterFleeRound);
        //根据该监察者找到该监察者身边最近的安全点
        object safep = FindTargerManager.findSafePoint(nearestPursuer, safePoints, player.LamsterFleeRound);
        if (safep != null)
        {
            defaultPursueTargetSafePoint = (MapUtils.MapPos)safep;  
        }
        int tileindexTo = MapUtils.tilePos2Index(defaultPursueTargetSafePoint);
        MapUtils.MapPos mapTarget = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileindexTo));
        Vector3 vpos1 = new Vector3(mapTarget.x, 0, mapTarget.y);
        //设置玩家搜索路径
        player.AISearchPath(MapUtils.currentMapIndexToFindIndex(tileindex), MapUtils.currentMapIndexToFindIndex(tileindexTo), delegate (Path p)
        {
            //清理险路
            paths.Clear();
            //遍历找到的路径 重新添加路径地图坐标
            foreach (GraphNode point in p.path) {
                //得到当前路径的索引
                int index = MapUtils.findIndexToCurrentMapIndex(point.NodeIndex);
                //得到当前索引的在地图中的地图坐标
                MapUtils.MapPos mapPos = MapUtils.MapIndex2TiledMapPos(index);
                //添加到路径队列中
                paths.Add(mapPos);
            }
            // An empty result clears isfindFirst, so the next OnUpdate that still sees a pursuer
            // searches again. It also clears ismoveToPlayer so the task can end.
            if (paths.Count == 0){
                isfindFirst = false;
                //没有搜寻到最佳移动位置
                if (ismoveToPlayer){
                    ismoveToPlayer = false;
                }
            }
        }, this);
    }
    public override void OnFixedUpdate(){
        pathTimeOutTemp += Time.fixedDeltaTime;
        // With 0.02 s fixed steps, the timer passes 0.15 on the 8th empty tick, resets, and
        // triggers another search.
        if (paths.Count == 0 && pathTimeOutTemp > pathTimeOut)
        {
            pathTimeOutTemp = 0;
            findPath();
        }

        if (paths.Count > 0){
            int index = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            MapUtils.MapPos tempTarget = paths[0];
            Vector3 worldTarget = MapUtils.convertTiledMapPos2WorldPos(tempTarget);
            Vector3 forward = (worldTarget - player.transform.position).normalized;
            // This threshold is twice the wander task's 0.011904762. Reaching a tile returns
            // early, which skips moving, the loop flag and base.OnFixedUpdate for that tick.
            if (Vector2.Distance(player.getWorldPosition(), worldTarget) < 0.023809524f)
            {
                if (MapUtils.MapNodes[index])
                {
                    player.lastPathTilemapPos = paths[0];
                }
                paths.RemoveAt(0);
                if (paths.Count == 0)
                {
                    // Reaching the end of the path starts a new search right away, so the player
                    // keeps heading to a fresh safe point.
                    findPath();
                }
                return;
            }
            if (!player.isStun && player.isCanMove)
            {
                float AISpeed = this.AISpeed;
                player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), worldTarget, AISpeed));
                m_gameObjSkeletonAnimation.AnimationName = "pao";
                if (player.ghostHackGO.activeSelf)
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                }
                // Speed boosts are rolled only on ticks when the player actually moves.
                randomSpeedUp();
                if (forward.x > 0 && !player.isDie)
                {
                    player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                    m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
                }
                else if (forward.x < 0)
                {
                    player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                    m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
                }
            }else{
                m_gameObjSkeletonAnimation.AnimationName = "daiji";
                if (player.ghostHackGO.activeSelf)
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                }
            }
        }
        else{
            // With no path, the player idles and searches again. Clearing ismoveToPlayer lets
            // OnUpdate return Success once the pursuer is out of sight.
            m_gameObjSkeletonAnimation.AnimationName = "daiji";
            findPath();
            ismoveToPlayer = false;
        }
        m_gameObjSkeletonAnimation.loop = true;
        base.OnFixedUpdate();
    }
    /// <summary>
    /// Always reports Running.
    /// </summary>
    public override TaskStatus DoExecute(){
        return TaskStatus.Running;
    }

}
