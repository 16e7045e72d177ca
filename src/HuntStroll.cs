/*
 * Makes an AI player wander between random walkable road tiles until a time window ends, and steps
 * out early when something is worth reacting to. OnStart resets the shared path list and the move
 * flags and sets the wander radius to the map width. Every 0.3 s OnUpdate runs checks that depend
 * on the faction and returns Failure when one of them hits. OnUpdate starts findPath whenever the
 * last walk has ended, and findPath picks a random road tile and asks AISearchPath to fill `paths`
 * through a callback. OnFixedUpdate walks `paths` one tile at a time and raises isMoveEnd when the
 * list empties, so the next OnUpdate searches again.
 */
using UnityEngine;
using Photon;
using Pathfinding;
using Spine.Unity;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
[TaskName("狩猎溜达")]
public class HuntStroll : BaseAIAction
{
    /// <summary>
    /// Adds up Time.deltaTime between scans. OnStart does not reset it, and a scan that returns
    /// early skips the reset, so the next run scans on its first update.
    /// </summary>
    float checkNearTime;
    [HideInInspector]
    public int around;
    /// <summary>
    /// Set when the random search gives up, so that no path request is sent.
    /// </summary>
    bool isNoSearchPath;
    public override void OnStart(){
        base.OnStart();
        // Starting with this set to true makes the first OnUpdate call findPath.
        isMoveEnd = true;
        player = gameObject.GetComponent<Player>();
        paths.Clear();
        startTime = Time.time;
        if (player != null) {
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "pao";
            // Random.Range with int bounds excludes its maximum. With a width of 40, offsets run
            // from -40 to 39 on both axes, so both axes use the map width.
            around = (int)MapUtils.getMapData().width;
        }
    }
    public override TaskStatus OnUpdate(){
        if (player != null) {
            checkNearTime += Time.deltaTime;
            if (checkNearTime >= 0.3f)
            {
                //监察者根据视野范围内寻找逗哼唱的人
                if (player.GetFaction() == Faction.pursuer){
                    // A pursuer stops wandering as soon as checkLamster finds something within its
                    // current visibility.
                    if(FindTargerManager.checkLamster(player,player.getPlayerLevel().getCurrentVisibility())!=null){
                        return TaskStatus.Failure;
                    }
                }else if(player.GetFaction()== Faction.angel){
                    // An angel stops only when a pursuer is within visibility and the angel is not
                    // downed.
                    if (FindTargerManager.checkPursuerAround(player, player.getPlayerLevel().getCurrentVisibility())&& !player.isDownZero){
                        return TaskStatus.Failure;
                    }
                }
                else {
                    // Every other faction uses its manual prop while it is alive and not downed,
                    // and then keeps going to the checks below.
                    if(player.getManualProp()!=null&&!player.isDie&&!player.isDownZero){
                        player.getManualProp().useProp(player.getMaualPropType(),player.GetPhotonPlayerId());
                    }
                }
                // Only factions other than pursuer and angel get here. A ghost, an angel prop or a
                // prop within visibility ends the task, and they are checked in that order, so the
                // first hit returns.
                if (FindTargerManager.findNearGhost(player, player.getPlayerLevel().getCurrentVisibility())!=null
                && player.GetFaction() != Faction.pursuer
                && player.GetFaction() != Faction.angel){
                   return TaskStatus.Failure;
                }
                else if (FindTargerManager.findNearAngelProp(player, player.getPlayerLevel().getCurrentVisibility()) != null
                && player.GetFaction() != Faction.pursuer
                && player.GetFaction() != Faction.angel){
                   return TaskStatus.Failure;
                }
                else if (FindTargerManager.findNearProp(player, player.getPlayerLevel().getCurrentVisibility()) != null
                && player.GetFaction() != Faction.pursuer
                && player.GetFaction() != Faction.angel){
                   return TaskStatus.Failure;
                }
                // Reached only when no check returned, so the next scan is another 0.3 s away.
                checkNearTime = 0;
            }
        }
        //player 转化为地图地块坐标
        MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
        //得到地块坐标对应的索引
        int tileindex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(tilemapPos));
        // If the current tile is not a valid map node, the player is sent back to its last
        // position, and the task fails when moveTolastPos reports that it did so.
        if (!MapUtils.MapNodes[tileindex]){
            if (moveTolastPos()) {
                return TaskStatus.Failure;
            }
        }
        // OnFixedUpdate sets isMoveEnd when the path runs out, and findPath clears it, so each
        // finished walk starts exactly one new search.
        if (isMoveEnd) {
            isMoveEnd = false;
            findPath();
        }
        // Success depends only on time since OnStart, not on reaching the target. For example,
        // with startTime 10, waitDurationBefore 2 and waitDurationAfter 3, the task stays Running
        // until Time.time reaches 15.
        if (Time.time < (startTime + waitDurationBefore + waitDurationAfter))
        {
            return TaskStatus.Running;
        }
        else
        {
            return TaskStatus.Success;
        }
    }
    public override void findPath(){
        isNoSearchPath = false;
        isMoveEnd = false;
        MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
        int tileindex = MapUtils.tilePos2Index(tilemapPos);
        MapUtils.MapPos tilemapvPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileindex));
        Vector3 vpos = new Vector3(tilemapvPos.x, 0, tilemapvPos.y);
        // This one-shot flag swaps the search origin for player.lastPathTilemapPos, the last path
        // tile reached on a valid node. A value of (0,0) is treated as unset, and the current tile
        // is used instead.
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
        Vector3 randomMovePos = Vector3.zero;
        bool isSearch = false;
        int locationIndex = 0;
        // Counts only draws outside the excluded centre. Once it equals int.MaxValue, the loop
        // ends after that iteration with isNoSearchPath set.
        int safeIndex = 0;

        //循环查找有路径的点
        while (!isSearch){
            if (safeIndex == int.MaxValue)
            {
                isSearch = true;
                isNoSearchPath = true;

            }
            int randomX = UnityEngine.Random.Range(-around, around);
            int randomY = UnityEngine.Random.Range(-around, around);
            // Offsets of 2 or less on both axes are thrown away and not counted. For example,
            // (2,-1) is drawn again while (3,0) is tried, so the target is at least 3 tiles away
            // along some axis.
            if (Mathf.Abs(randomX) <= 2 && Mathf.Abs(randomY) <= 2)
            {

            }else {
                //查找范围内的随机点
                MapUtils.MapPos mapPos;
                mapPos.x = tilemapPos.x + randomX;
                mapPos.y = tilemapPos.y + randomY;
                //根据随机点查找随机索引
                if (MapUtils.roads.ContainsKey(mapPos)){
                    locationIndex = MapUtils.tilePos2Index(mapPos);
                    //根据索引查找是否有路径点
                    if (MapUtils.gridGraph.nodes[MapUtils.currentMapIndexToFindIndex(locationIndex)].Walkable){
                        isSearch = true;
                        MapUtils.MapPos finalPathPos = MapUtils.convertPathIndex2PathPos((MapUtils.currentMapIndexToFindIndex(locationIndex)));
                        randomMovePos = new Vector3(finalPathPos.x, 0, finalPathPos.y);
                    }
                }
                safeIndex ++;
            }
        }
        //查找路径
        if (!isNoSearchPath) {
            //计算路径
            player.AISearchPath(MapUtils.currentMapIndexToFindIndex(tileindex), MapUtils.currentMapIndexToFindIndex(locationIndex), delegate (Path p)
            {
                //把路径转化路径上的tiledmap匹配路径点
                paths.Clear();
                foreach (GraphNode point in p.path) {
                    int index;
                    //监察者和天使查找反墙地图的角标需要转化
                    if (player.GetFaction() == Faction.angel || player.GetFaction() == Faction.pursuer){
                        // For angels and pursuers, node indices are shifted by width*height and
                        // the offset is taken off first. For example, with a 40×30 map, node 1250
                        // becomes index 50 before the map index conversion.
                        index = MapUtils.findIndexToCurrentMapIndex(point.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height));
                    }else{
                        index = MapUtils.findIndexToCurrentMapIndex(point.NodeIndex);
                    }
                    //根据地图角标转化为地图坐标
                    MapUtils.MapPos mapPos = MapUtils.MapIndex2TiledMapPos(index);
                    paths.Add(mapPos);
                }
                if (paths.Count > 0){
                    // The first path node is the start tile, so dropping it makes the first step
                    // head toward the next tile.
                    paths.RemoveAt(0);
                }
            }, this);
        }
    }
    public override void OnFixedUpdate(){
        // A downed player with a teammate within 3 returns at once, which also skips
        // base.OnFixedUpdate for that tick.
        if (player.isDownZero) {
            if (FindTargerManager.findNearTeam(player, 3)) {
                return;
            }
        }else{
            randomSpeedUp();
        }
        if (paths.Count > 0){
            int index = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            MapUtils.MapPos tempTarget = paths[0];
            Vector3 worldTarget = MapUtils.convertTiledMapPos2WorldPos(tempTarget);
            MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
            int tileindex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(tilemapPos));
            // A positive x direction selects the LEFT scale constants, and only for a player that
            // is not dead. An x of exactly 0 leaves the facing as it is.
            Vector3 forward = (worldTarget - player.transform.position).normalized;
            if (forward.x > 0 && !player.isDie){
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
            } else if (forward.x < 0){
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
            }
            if (!player.isStun && player.isCanMove){
                float AISpeed = this.AISpeed;
                // MoveTowards moves the player at most AISpeed per fixed step and never past the
                // target tile.
                player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), worldTarget, AISpeed));
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "pao";
                if (player.ghostHackGO.activeSelf){
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                }
            }else{
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "daiji";
                if (player.ghostHackGO.activeSelf){
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                }
            }
            // Passing the Vector3 values to Vector2.Distance drops z, so only x and y count toward
            // the arrival threshold.
            if (Vector2.Distance(player.getWorldPosition(), worldTarget) < 0.011904762f){
                // The resume point is recorded only on valid map nodes, so a later pathNotSearch
                // search starts from a usable tile.
                if (MapUtils.MapNodes[index]){
                    player.lastPathTilemapPos = paths[0];
                }
                paths.RemoveAt(0);
                if (paths.Count == 0){
                    // The walk is over, and the next OnUpdate will pick a new random target.
                    isMoveEnd = true;
                }
            }
        }
        base.OnFixedUpdate();
    }
}
