/*
 * Revive action: OnStart fetches a target once with FindTargerManager.findResurgenceTarger,
 * OnUpdate plans a route to it when it lies within around tiles on both axes, and OnFixedUpdate
 * walks the route, popping tiles within one unit. isRunFirst limits planning to once per cycle,
 * and isRunFinish closes a cycle when the route is empty or done. The task succeeds when there is
 * no target, when it is out of range, when a cycle closes after the wait window, or once Timeout
 * passes 15 s; it fails only from the off-terrain check and otherwise stays Running.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;




/// <summary>
/// 复活队友
/// </summary>
[TaskName("复活队友")]
public class ResurgenceAction : BaseAIAction     //复活
{
    [HideInInspector]
    public int around;                 //玩家活动范围大小

    /// <summary>
    /// These fields hide the BaseAIAction members of the same names that LamsterStroll uses
    /// unqualified (player, paths, isMoveEnd), so this class works on its own copies.
    /// </summary>
    private Player player;
    private Vector3 playerPos;
    private Vector3 targetPos;
    private Vector3 targetPosPathEnd;
    private List<MapUtils.MapPos> paths = new List<MapUtils.MapPos>();
    private object targetObject;
    private bool isMoveEnd = true;
    private bool isRunFinish;
    private bool isRunFirst;
    private float Timeout;
    private bool isMoveToTarget;

    public override void OnStart()  //瞬时状态 无返回
    {
        base.OnStart();

        startTime = Time.time;
        player = gameObject.GetComponent<Player>();
        if (player != null)
        {
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
            gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";
            around = player.resurgerRound;
            // The target is chosen once per run; a null result makes every OnUpdate succeed at
            // once.
            targetObject = FindTargerManager.findResurgenceTarger(player);
        }

    }

    public override TaskStatus OnUpdate()
    {
        Timeout = Timeout + Time.deltaTime;
        if (targetObject == null)
        {
            return TaskStatus.Success;
        }

        if (!isRunFirst)
        {
            isRunFirst = true;

            // paths is cleared only when the static FindTargerManager.status was something other
            // than Resurgence.
            if (FindTargerManager.status != BaseAction.AIStatus.Resurgence)
            {
                paths.Clear();
                isMoveEnd = true;
            }
            FindTargerManager.status = BaseAction.AIStatus.Resurgence;

            MapUtils.MapPos nowTilePostion = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
            int nowFindIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(nowTilePostion));
            if (!MapUtils.MapNodes[nowFindIndex])  //假地形上
            {
                if (moveTolastPos())   //返回上一个真地形点就切角色
                    return TaskStatus.Failure; //在假地形上面
            }



            // isMoveEnd stays true until a callback returns a non-empty path, so planning repeats
            // in every cycle until then.
            if (isMoveEnd)
            {
                MapUtils.MapPos nowpos = MapUtils.calculatePlayerTiledMapPosition(player);   //当前瓦片地图坐标X,Y
                int nowIndex = MapUtils.tilePos2Index(nowpos);

                nowpos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(nowIndex));  //当前像素网格地图坐标X,Y
                playerPos = new Vector3(nowpos.x, 0, nowpos.y);
                MapUtils.MapPos targetTilePostion = MapUtils.calculatePlayerTiledMapPosition((Player)targetObject);    //获得目标瓦片地图坐标X,Y
                targetPos = new Vector3(targetTilePostion.x, targetTilePostion.y, 0);   //目标在瓦片地图的坐标X ,y(负的)
                targetPosPathEnd = new Vector3(targetPos.x, targetPos.y, targetPos.z);
                MapUtils.MapPos targetFindPos = targetTilePostion;   //目标位置
                // Range is checked per axis in tiles: with around 5, a target 6 tiles away on x is
                // out of range even if y matches, and the task succeeds without requesting a path.
                if (System.Math.Abs(targetFindPos.x - nowTilePostion.x) > around || System.Math.Abs(targetFindPos.y - nowTilePostion.y) > around)
                {
                    return TaskStatus.Success;  //范围内无目标
                }


                int targetIndex = MapUtils.tilePos2Index(targetFindPos);
                targetFindPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(targetIndex));  //目标像素网格地图坐标X,Y
                targetPos = new Vector3(targetFindPos.x, 0, targetFindPos.y);
                // If the callback has not run when this returns, paths is still empty, so the
                // check below closes the cycle at once and the next OnUpdate requests again.
                player.AISearchPath(MapUtils.currentMapIndexToFindIndex(nowIndex), MapUtils.currentMapIndexToFindIndex(targetIndex), delegate (Pathfinding.Path p)
                {
                    paths.Clear();
                    if (p.path.Count > 0)
                    {
                        isMoveEnd = false;
                    }
                    else
                    {
                        // An empty path resets the cycle flags so planning is retried.
                        isRunFirst = false;         //无路径停止任务，重新搜新路径
                        isRunFinish = false;
                        isMoveEnd = true;
                    }
                    foreach (Pathfinding.GraphNode node in p.path)     //路径节点  镜头里不可见则算路
                    {
                        int temp = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex);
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

        // An empty route, whether not yet filled or fully walked, ends the current cycle.
        if (paths.Count == 0)
        {
            isRunFinish = true;
        }

        if (isRunFinish)
        {
            isRunFinish = false;
            isRunFirst = false;  //任务执行结束，关闭路径流程
            // With waitDurationBefore 1 and waitDurationAfter 2, a closed cycle returns Running
            // for the first 3 s after startTime and Success afterwards.
            if (Time.time < startTime + waitDurationBefore + waitDurationAfter)   //结束任务
            {
                return TaskStatus.Running;
            }
            else
            {
                return TaskStatus.Success;
            }
        }

        // Timeout is reset only here, not in OnStart, so it keeps counting across cycles and runs
        // and can trigger soon after a new start if it was near 15 s.
        if (Timeout > 15f)
        {
            isMoveEnd = true;
            isRunFinish = true; //重刷时间倒计时
            isRunFirst = false;
            Timeout = 0;
            return TaskStatus.Success;  //15s未完成则切任务
        }
        return TaskStatus.Running;
    }

    public override void OnFixedUpdate()
    {
        Debug.Log("PursuerStrollPursuerStrollPursuerStrollPursuerStrollPursuerStroll");


        if (paths.Count > 0)
        {
            int findIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            Vector3 position = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
            Vector3 dir = (position - player.transform.position).normalized;   //方向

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
            // A tile counts as reached within 1 unit, and the pop happens before the move, so this
            // tick still steps toward the position read from the removed tile.
            if ((Vector2.Distance(player.getWorldPosition(), position) < 1))
            {
                if (MapUtils.MapNodes[findIndex])
                {
                    player.lastPathTilemapPos = paths[0]; //记录上一个路径点
                }
                paths.RemoveAt(0); //删掉第一个点
                isMoveToTarget = true;  //已抵达过路径点
                if (paths.Count == 0)
                {
                    // Reaching the end sets isRunFinish, which the next OnUpdate uses to close the
                    // cycle.
                    isRunFinish = true;         //路径到达终点     
                }
            }
            if (!player.isStun && player.isCanMove)
            {
                float walkSpeed = AISpeed;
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
        }
        else
        {
            // With no route only the idle animation plays; planning is left to OnUpdate.
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "daiji";
            if (player.ghostHackGO.activeSelf)      //侵蚀状态播放
            {
                m_ghostHackGOSkeletonAnimation.loop = true;
                m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
            }
        }
        base.OnFixedUpdate();
    }


}
