/*
 * Chase action for a pursuer: OnUpdate looks up a target with FindTargerManager.checkLamster,
 * findPath requests a path to the target's current tile, and OnFixedUpdate walks the resulting
 * tile list. The target is rechecked every changeTargetTime seconds in OnUpdate and the path is
 * re-requested every searchPathTime seconds in OnFixedUpdate, while FindPathSycn holds back new
 * requests until the callback runs. The task succeeds when no target is found, when the target has
 * isDownZero, isDie or isGhost set or is a pursuer, when this player's faction is lamster, or
 * after the wait window. OnEnd resets the chase timer on lasterPursuePlayer.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

/// <summary>
/// 鬼抓人
/// </summary>
[TaskName("鬼抓人")]
public class PursuerStroll : BaseAIAction   //抓捕
{


    [HideInInspector]
    public int around;                 //玩家活动范围大小



    private float searchPathTimeTemp ;      //设定路径更新时间
    public float searchPathTime = (0.5f);       //刷新路径
    public float changeTargetTime = (3f);       //换目标的时间间隔
    public float changetargetTimeTemp = 0f;    //换目标的时间间隔

    /// <summary>
    /// Latest checkLamster result; while it is null OnUpdate succeeds, even though targetplayer may
    /// still hold an earlier player.
    /// </summary>
    private object targetObj = null;

    public override void OnStart()
    {
        base.OnStart();

        if (player != null)
        {
            player.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
            player.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";
            around = player.PursuerStrollRound;  //漫游半径
            // Clearing isfindFirst makes the first OnUpdate in which the player is not stunned
            // pick a target and plan.
            isfindFirst = false;
        }
    }

    public override TaskStatus OnUpdate()
    {
        // FindTargerManager.status is static and shared; paths is cleared and isMoveEnd set only
        // when the previous status was not pursuerstroll, so a chase that continues keeps its
        // route.
        if (!isfindFirst)
        {
            if (!player.isStun)
            {
                isfindFirst = true;
                if (FindTargerManager.status != BaseAction.AIStatus.pursuerstroll)   //区别于淘气战斗
                {
                    paths.Clear();
                    isMoveEnd = true;
                }
                FindTargerManager.status = BaseAction.AIStatus.pursuerstroll;
                targetObj = FindTargerManager.checkLamster(player, around);
                if (targetObj != null)
                {
                    targetplayer = (Player)targetObj;
                }
                if (player != null && targetplayer != null)
                {
                    findPath();
                }
            }
        }

        MapUtils.MapPos nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
        int nowFindIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(nowTilePostion));
        if (!MapUtils.MapNodes[nowFindIndex])  //假地形上
        {
            if (moveTolastPos())   //返回上一个真地形点就切角色
                return TaskStatus.Failure; //在假地形上面
        }

        // This counter uses frame time: with changeTargetTime 3 the target is rechecked about
        // every 3 s, and a null result clears targetObj but leaves targetplayer unchanged, so the
        // check below then ends the task.
        changetargetTimeTemp += Time.deltaTime;        //换目标间隔
        if (changetargetTimeTemp >= changeTargetTime)
        {
            changetargetTimeTemp = 0;
            targetObj = FindTargerManager.checkLamster(player, around); //周围有活着的人类开始追堵
            if (targetObj != null)
            {
                targetplayer = (Player)targetObj;
            }
            if (player != null && targetplayer != null)
            {
                findPath();
            }
        }
        if (targetObj == null)  //丢失目标
        {
            return TaskStatus.Success;  //正常结束任务，进入idle
        }
        // Any of these ends the chase with Success; the OR chain also covers targetplayer never
        // having been set.
        if (player.GetFaction() == Faction.lamster || (targetplayer != null && (targetplayer.isDownZero || targetplayer.isDie || targetplayer.isGhost || targetplayer.GetFaction() == Faction.pursuer)) || targetplayer == null)
        {
            isfindFirst = false;    //追到了或目标失效就结束任务
            return TaskStatus.Success;
        }
        // Otherwise the task keeps Running until waitDurationBefore + waitDurationAfter seconds
        // after startTime, e.g. 10 s for 4 + 6.
        if (Time.time < startTime + waitDurationBefore + waitDurationAfter)   //结束任务
        {
            return TaskStatus.Running;
        }
        else
        {
            return TaskStatus.Success;
        }
    }


    public override void findPath()
    {
        // FindPathSycn stays true from the request until the callback runs, so calls in between
        // return without a new request; OnFixedUpdate clears it every searchPathTime to force one.
        if (!FindPathSycn)
        {
            FindPathSycn = true;
            MapUtils.MapPos nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
            int nowIndex = MapUtils.tilePos2Index(nowTilePostion);
            MapUtils.MapPos nowPathPostion = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(nowIndex));  //当前像素网格地图坐标X,Y  直接调用可能是0，0


            if (targetplayer != null)
            {
                MapUtils.MapPos targetTilePostion = MapUtils.calculatePlayerTiledMapPosition(targetplayer);   //目标瓦片地图坐标X,Y
                int targetIndex = MapUtils.tilePos2Index(targetTilePostion);
                MapUtils.MapPos targetPathPostion = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(targetIndex));  //目标像素网格地图坐标X,Y
                player.AISearchPath(MapUtils.currentMapIndexToFindIndex(nowIndex), MapUtils.currentMapIndexToFindIndex(targetIndex), delegate (Pathfinding.Path p)
                {
                    FindPathSycn = false;
                    // When the new path has as many nodes as the stored route and its last node
                    // maps to the same tile as the route's last entry, the callback returns and
                    // the current route, with its progress, is kept.
                    if (p.path.Count == paths.Count && paths.Count > 0)     //路的长度一样且超过0，判定下路上的点是否一样
                    {
                        MapUtils.MapPos IndexTemp =MapUtils.MapIndex2TiledMapPos(MapUtils.findIndexToCurrentMapIndex(p.path[p.path.Count - 1].NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height)));
                        if ((IndexTemp.x == paths[paths.Count - 1].x))
                        {
                            if (IndexTemp.y == paths[paths.Count - 1].y)
                            {
                                return;  //路长度不变且终点未变
                            }
                        }
                    }
                    paths.Clear();
                    foreach (Pathfinding.GraphNode node in p.path)     //路径节点  镜头里目标不可见则算路
                    {
                        // The width*height offset is removed from each graph index before mapping
                        // back to a tile.
                        int temp = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height));
                        MapUtils.MapPos v = MapUtils.MapIndex2TiledMapPos(temp);
                        paths.Add(v);
                    }
                    if (paths.Count > 0)
                    {
                        paths.RemoveAt(0); //删掉起始寻路点
                    }
            }, this);
            }
        }

    }

    public override void OnEnd()
    {
        base.OnEnd();
        player.lasterPursuePlayer.lasterPursuePlayerTime = 0;  //重新刷新追逐角色倒计时
    }

    public override void OnFixedUpdate()    //动作中做更新，寻路
    {
        player.lasterPursuePlayer.lasterPursuePlayerTime += Time.fixedDeltaTime;   //记录追踪玩家的时间
        searchPathTimeTemp += Time.fixedDeltaTime;        //刷新寻路
        if (searchPathTimeTemp >= searchPathTime)
        {
            searchPathTimeTemp = 0;
            FindPathSycn = false;
            findPath();
        }

        if (paths.Count > 0)
        {
            Vector3 position = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
            int findIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            Vector3 dir = (position - player.transform.position).normalized; //方向

            
            if (!player.isStun && player.isCanMove)
            {
                //临近目标时做防抖处理，卡点
                if (Mathf.Abs( Vector2.Distance(player.transform.position, targetplayer.transform.position))<0.89285713f)
                {
                    player.transform.position = Vector3.MoveTowards(player.transform.position, targetplayer.transform.position, AISpeed);
                }
                else
                {
                    float walkSpeed = AISpeed;
                    player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), position, walkSpeed));

                }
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
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "pao";
                if (player.ghostHackGO.activeSelf)      //侵蚀状态播放
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                }
                randomSpeedUp();
            }
            else
            {
                // When stunned or unable to move, isfindFirst is cleared and isMoveEnd set, so the
                // next OnUpdate looks up a target and plans again once the stun ends.
                isfindFirst = false;
                isMoveEnd = true;
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "daiji";
                if (player.ghostHackGO.activeSelf)      //侵蚀状态播放
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                }
            }

            // A tile is popped only when reached within 1/42 of a unit while the target is still
            // beyond 0.89285713 units; the return then skips base.OnFixedUpdate for that tick.
            if (Vector2.Distance(player.getWorldPosition(), position) < (1f / 42f) && (Mathf.Abs(Vector2.Distance(player.transform.position, targetplayer.transform.position)) > 0.89285713f))    //如果和目标的距离大于指定距离
            {
                if (MapUtils.MapNodes[findIndex])
                {
                    player.lastPathTilemapPos = paths[0]; //记录上一个路径点
                }
                paths.RemoveAt(0); //删掉第一个点
                return;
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
            // With no route the player idles and asks for a path; FindPathSycn keeps this from
            // repeating while a request is pending.
            findPath();
        }
        base.OnFixedUpdate();
    }
}
