/*
 * Wander action for an AI player: findPath picks a random walkable road tile at least three tiles
 * off on some axis and requests a path, the callback stores the route as tile positions in paths,
 * and OnFixedUpdate walks it. OnUpdate returns Failure when a pursuer gets a checkLamster hit
 * within PursuerStrollRound, when a non-pursuer with isDownZero clear has a pursuer within
 * LamsterFleeRound, or when moveTolastPos returns true on a tile MapNodes marks false. Reaching
 * the last tile sets isMoveEnd, so the next OnUpdate plans again; the task succeeds once the wait
 * window since startTime passes.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

/// <summary>
/// 溜达
/// </summary>
[TaskName("溜达")]
public class LamsterStroll :BaseAIAction
{
    [HideInInspector]
    public int around;                 //玩家活动范围大小

    private bool isNoSearchPath;        //是否未搜索到路径

    /// <summary>
    /// Setting isMoveEnd and clearing paths makes the first OnUpdate of each run plan a fresh
    /// route; startTime opens the wait window that OnUpdate checks.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        isMoveEnd = true;   //每次重写都重置为开始移动，防止动作内容被重置
        paths.Clear();      //路径不为空，任务怎么切换的
        startTime = Time.time;
        if (player != null)
        {
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";
            around = player.StrollRound;  //漫游半径
        }
    }

    public override TaskStatus OnUpdate()  //瞬时状态 返回成功还是失败
    {
        if (player != null)
        {
            // Failure is the only way this check leaves the task; a non-pursuer with isDownZero
            // set keeps wandering even with a pursuer close.
            if (player.GetFaction() == Faction.pursuer)    //鬼找附近有没有人，有切狩猎
            {
                if (FindTargerManager.checkLamster(player, player.PursuerStrollRound) != null)
                {
                    return TaskStatus.Failure; //发现人
                }
            }
            else     //人找附近有没有鬼，有切逃亡
            {
                if (FindTargerManager.checkPursuerAround(player, player.LamsterFleeRound) && !player.isDownZero)   //鬼在一定距离内
                {
                    return TaskStatus.Failure; //发现鬼
                }
            }
        }
        MapUtils.MapPos nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
        int nowFindIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(nowTilePostion));
        // MapNodes is indexed by path-graph index; on a false tile the inherited moveTolastPos is
        // called on every update, and the task fails only on the update where it returns true.
        if (!MapUtils.MapNodes[nowFindIndex])  //假地形上
        {
            if (moveTolastPos())   //返回上一个真地形点就切角色
                return TaskStatus.Failure; //在假地形上面
        }
        if (isMoveEnd)
        {
            isMoveEnd = false;
            findPath();
        }
        // The window can end mid-route: with waitDurationBefore 2 and waitDurationAfter 3 the task
        // succeeds 5 seconds after OnStart, wherever the player is.
        if (Time.time < startTime + waitDurationBefore + waitDurationAfter)   //结束任务
        {
            return TaskStatus.Running;

        }
        else 
        {
            return TaskStatus.Success;
        }
    }
    /// <summary>
    /// paths changes only when the AISearchPath callback runs, not when findPath returns.
    /// </summary>
    public override void findPath()
    {
        // With around 2 or less every offset falls in the rejected 5x5 square, and rejected draws
        // skip count++, so isFind starts true and no search runs. Random.Range excludes its
        // maximum: around 3 gives offsets -3 to 2, accepted only when one of them is -3.
        isNoSearchPath = around <= 2;   //范围不足3格时没有可选目标
        isMoveEnd = false;
        MapUtils.MapPos nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
        int nowIndex = MapUtils.tilePos2Index(nowTilePostion);
        int nowFindIndex = MapUtils.currentMapIndexToFindIndex(nowIndex);
        MapUtils.MapPos nowPathPostion = MapUtils.convertPathIndex2PathPos(nowFindIndex);  //当前像素网格地图坐标X,Y
        Vector3 nowPosition = new Vector3(nowPathPostion.x, 0, nowPathPostion.y);
        // When pathNotSearch is set the route starts from player.lastPathTilemapPos, the last true
        // tile reached in OnFixedUpdate, or from the current tile if that position is still (0,
        // 0).
        if (pathNotSearch)      //长时间寻路时才用
        {
            pathNotSearch = false;
            nowTilePostion = player.lastPathTilemapPos;  //获得上一个路径 瓦片地图坐标X,Y
            if (player.lastPathTilemapPos.x == 0 && player.lastPathTilemapPos.y == 0)  //当长时间未搜索到路径时，最后一个搜索的路径点为空
            {
                nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);
            }
            nowIndex = MapUtils.tilePos2Index(nowTilePostion);
            nowFindIndex = MapUtils.currentMapIndexToFindIndex(nowIndex);
            nowPathPostion = MapUtils.convertPathIndex2PathPos(nowFindIndex);  //当前像素网格地图坐标X,Y
            nowPosition = new Vector3(nowPathPostion.x, 0, nowPathPostion.y);
      }

        Vector3 targetPosition = Vector3.zero;
        bool isFind = isNoSearchPath;
        int targetIndex = 0;
        int count = 0;
        MapUtils.MapPos targetFindPos; //目标位置

        while(!isFind)
        {
            if(count== int.MaxValue)
            {
                isFind = true;
                isNoSearchPath = true;
            }
            int tempAround_x = Random.Range(-around, around);
            int tempAround_y = Random.Range(-around, around);
            if (Mathf.Abs(tempAround_x) <= 2 && Mathf.Abs(tempAround_y) <= 2)
            {
                continue;    //小于3格的目标不选取
            }
                
            targetFindPos = new MapUtils.MapPos();
            targetFindPos.x = nowTilePostion.x + tempAround_x;
            targetFindPos.y = nowTilePostion.y + tempAround_y;      //目标位置
            if (MapUtils.roads.ContainsKey(targetFindPos))
            {
                targetIndex = MapUtils.tilePos2Index(targetFindPos);
                if (MapUtils.gridGraph.nodes[MapUtils.currentMapIndexToFindIndex(targetIndex)].Walkable)
                {
                    isFind = true;
                    MapUtils.MapPos pathPostion = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(targetIndex));  //当前像素网格地图坐标X,Y
                    targetPosition = new Vector3(pathPostion.x, 0, pathPostion.y);
                }
            }
            count++;
        }
        if (!isNoSearchPath)
        {
            player.AISearchPath(MapUtils.currentMapIndexToFindIndex(nowIndex), MapUtils.currentMapIndexToFindIndex(targetIndex), delegate (Pathfinding.Path p)
            {
                paths.Clear();
                foreach (Pathfinding.GraphNode node in p.path)     //路径节点  随机换第三人称镜头里可以见到的节点算路
                {
                    // Graph node indices are offset by width*height, which is subtracted before
                    // conversion; on a 40x30 map, node 1250 becomes find index 50.
                    int temp = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex- (int)(MapUtils.getMapData().width * MapUtils.getMapData().height));
                    MapUtils.MapPos v = MapUtils.MapIndex2TiledMapPos(temp);
                    paths.Add(v);
                }
                if (paths.Count > 0)
                {
                    // The first node is the starting tile, so removing it leaves paths[0] as the
                    // next tile to walk to.
                    paths.RemoveAt(0); //删掉起始寻路点
                }
            }, this);
        }
    }

    /// <summary>
    /// When isDownZero is set and findNearTeam finds a teammate within 3, the tick returns before
    /// moving and before base.OnFixedUpdate; randomSpeedUp runs only when isDownZero is clear.
    /// </summary>
    public override void OnFixedUpdate()  
    {
        if (player.isDownZero)
        {
            if (FindTargerManager.findNearTeam(player, 3))
            {
                return;  //找到了队友
            }
        }
        else
        {
            randomSpeedUp();
        }
        
       if (paths.Count > 0)
        {
            //寻路路径跟随
            int findIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            MapUtils.MapPos nowPosition = MapUtils.calculatePlayerTiledMapPosition(player);
            Vector3 position = MapUtils.convertTiledMapPos2WorldPos(paths[0]);  //转化为网格坐标  更精准
            
            Vector3 dir = (position - player.transform.position).normalized;   //方向
            // A positive x direction applies the LEFT scales to body and canvas and a negative one
            // the RIGHT scales; zero leaves both unchanged, and a player with isDie set never gets
            // the LEFT scales here.
            if (dir.x > 0 && !player.isDie)
            {
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
            }
            else if (dir.x < 0)
            {
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
            }
            if (!player.isStun && player.isCanMove)
            {
                float walkSpeed = AISpeed;
                    // AISpeed is the MoveTowards step, so it is a distance per fixed tick.
                    player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), position, walkSpeed));
                
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "pao";
                if (player.ghostHackGO.activeSelf)      //侵蚀状态播放
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                }


            }
            else
            {
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "daiji";
                if (player.ghostHackGO.activeSelf)      //侵蚀状态播放
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                }
            }
            // A tile counts as reached within 1/42 of a unit; true tiles are kept in
            // lastPathTilemapPos for the pathNotSearch case in findPath.
            if (Vector2.Distance(player.getWorldPosition(), position) < (1f / 42f))
            {
                if (MapUtils.MapNodes[findIndex])  //真地形上
                {
                    player.lastPathTilemapPos = paths[0];   //回溯点
                }
                paths.RemoveAt(0); //删掉第一个点
                if (paths.Count == 0)
                {
                    isMoveEnd = true;   //到达目标点
                }
            }
        }
        base.OnFixedUpdate();
    }
}
