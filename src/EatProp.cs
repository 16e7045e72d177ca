/*
 * Drives an AI player along a grid path to a prop box and reports the result to a behavior tree.
 * OnStart resets the run flags, clears the shared paths list and caches the target box and the
 * visibility range. The first OnUpdate requests a path, and its callback fills paths with tile
 * positions. OnFixedUpdate then walks those tiles and removes each one as it is reached; reaching
 * the last one sets isRunFinish and startTime. OnUpdate fails on nearby threats, a blocked tile, a
 * vanished box, a box opened by another player or no path in time, and succeeds after the wait
 * that follows arrival.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

/// <summary>
/// 吃道具狩猎
/// </summary>
[TaskName("吃道具狩猎")]
public class EatProp : BaseAIAction
{
    /// <summary>
    /// Radius passed to checkPursuerAround, taken from the player's current visibility in OnStart.
    /// </summary>
    [HideInInspector]
    private int around;
    private Vector3 playerPos;
    private Vector3 targetPos;
    private Vector3 targetPosPathEnd;
    private bool isMoveToTarget;
    private bool isMoveEnd = true;
    private bool isRunFinish;
    /// <summary>
    /// Ensures the path request is sent at most once per run of the task.
    /// </summary>
    private bool isRunFirst;

    private PropBox targetObject;
    /// <summary>
    /// Seconds OnUpdate waits for the path callback to fill paths before it fails.
    /// </summary>
    private float pathTimeOut = 0.25f;

    private float Timeout;
    private bool noPath;
    private float pathTimeOutTemp;

    public override void OnAwake()
    {
        base.OnAwake();
    }

    public override void OnStart()
    {
        base.OnStart();

        // Reset on every start so that flags left from a previous run cannot skip the path request
        // or jump straight to the finish wait.
        isRunFinish = false;
        isRunFirst = false;
        isMoveEnd = true;
        player = gameObject.GetComponent<Peekaboo.Player>();
        // Drops waypoints left from a previous run, since OnFixedUpdate moves along whatever paths
        // holds.
        paths.Clear();
        if (player != null)
        {
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "pao";

            // If no Player component is found, around and targetObject keep their previous values.
            around = player.getPlayerLevel().getCurrentVisibility();
            targetObject = player.getPlayerAI().getPropBox();
        }
        Debug.Log(targetObject + "-----------------------");

    }

    public override TaskStatus OnUpdate()
    {
        if (player != null)
        {
            //前方有猎人，返回TaskStatus.Failure   
            if (FindTargerManager.checkPursuerAround(player, around))
            {
                // Any pursuer within around, or a nearby ghost or angel that is not opening, ends
                // the task with Failure.
                return TaskStatus.Failure;
            }
            else if (player.getPlayerAI().getNearGhost() != null && (!player.getPlayerAI().getNearGhost().isOpening))
            {
                return TaskStatus.Failure;
            }
            else if (player.getPlayerAI().getNearAngel() != null && (!player.getPlayerAI().getNearAngel().isOpening))
            {
                return TaskStatus.Failure;
            }
        }
        //假如不可前往最近点,终止狩猎
        var tilePos = MapUtils.calculatePlayerTiledMapPosition(player);
        var playerCurrentIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(tilePos));
        // A false entry in MapNodes means the player's current tile is not walkable, and the
        // result of moveTolastPos decides whether to abort.
        if (!MapUtils.MapNodes[playerCurrentIndex])
        {
            if (moveTolastPos())
            { return TaskStatus.Failure; }
        }

        Path path = null;
        Timeout += Time.deltaTime;
        // The box counts as gone once its PropBoxSprite child is inactive.
        if ((targetObject == null) || (!targetObject.transform.FindChild("PropBoxSprite").gameObject.activeSelf))
        {
            return TaskStatus.Failure;
        }
        if (!isRunFirst)
        {
            isRunFirst = true;
            // Both conditions hold right after OnStart, so the request is sent on the first update
            // that gets past the checks above.
            if (isMoveEnd && !isRunFinish)
            {
                MapUtils.MapPos playerTilePos = MapUtils.calculatePlayerTiledMapPosition(player);
                int playerIndex = MapUtils.tilePos2Index(playerTilePos);
                playerTilePos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playerIndex));
                isMoveEnd = false;
                playerPos = new Vector3(playerTilePos.x, 0, playerTilePos.y);
                if (targetObject != null)
                {
                    targetPos = targetObject.transform.position;
                    targetPosPathEnd = targetObject.transform.position;
                    var tilePosition = MapUtils.convertWorldPos2TiledPos(targetPos);
                    var pointIndex = MapUtils.tilePos2Index(tilePosition);
                    tilePosition = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(pointIndex));
                    targetPos = new Vector3(tilePosition.x, 0, tilePosition.y);

                    // Start and goal are converted to path-finding indices. The delegate runs when
                    // the search completes and replaces the contents of paths.
                    player.AISearchPath(MapUtils.currentMapIndexToFindIndex(playerIndex), MapUtils.currentMapIndexToFindIndex(pointIndex), new Peekaboo.Player.SearchPathDeleGate(
                           delegate(Path p)
                           {
                               paths.Clear();
                               foreach (var node in p.path)
                               {
                                   // Node indices are offset by one map area (width * height), so
                                   // subtracting it gives the find index. For example, on a 20x10
                                   // map node 205 becomes find index 5.
                                   var num = node.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height);
                                   var num2 = MapUtils.findIndexToCurrentMapIndex(num);
                                   var tilCC = MapUtils.MapIndex2TiledMapPos(num2);
                                   paths.Add(tilCC);
                               }

                           }), this);
                }

            }
        }


        //判断targetObject 是否正在打开,如果是 不是自己打开,放弃任务
        if (targetObject != null && targetObject.GetComponent<Prop>().isOpening && (targetObject.GetComponent<Prop>().photonId != player.GetPhotonPlayerId()))
        {
            // Reached when the box is being opened and its photonId differs from this player's.
            return TaskStatus.Failure;
        }

        // Adds fixedDeltaTime on each OnUpdate call. At 0.02 per call, the 0.25 limit is passed on
        // the 13th call without a path (0.26). The counter resets whenever paths is not empty.
        pathTimeOutTemp += Time.fixedDeltaTime;
        if ((paths.Count == 0) && (!isRunFinish))
        {
            if (pathTimeOutTemp > pathTimeOut)
            {
                pathTimeOutTemp = 0;
                noPath = true;
                return TaskStatus.Failure;
            }
        }
        else
        {
            pathTimeOutTemp = 0;
        }

        if (isRunFinish)
        {
            // After the last waypoint, the task keeps running until startTime plus both wait
            // durations have passed. It ends early with Success if the box sprite becomes
            // inactive.
            if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
            {
                if ((targetObject == null) || (targetObject == null) || (!targetObject.transform.FindChild("PropBoxSprite").gameObject.activeSelf))
                {
                    return TaskStatus.Success;
                }
                else
                {
                    return TaskStatus.Running;
                }

            }
            else
            {
                return TaskStatus.Success;
            }
        }
        else if (player != null && player.GetFaction() == Faction.pursuer)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Running;
    }

    public override void OnFixedUpdate()
    {
        // Waypoints are used from the front, so paths[0] is always the next tile to reach.
        if (paths.Count > 0)
        {
            var poiintKey = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            Vector3 targetPos = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
            Vector3 toTarget = (targetPos - player.transform.position).normalized;

            // Facing follows the sign of the x direction. A dead player is not turned to the x>0
            // side, and an x of exactly zero keeps the current scale.
            if (toTarget.x > 0 && !player.isDie)
            {
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;

            }
            else if (toTarget.x < 0)
            {
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
            }
            // MoveTowards never overshoots, so the player ends up within this distance of the
            // waypoint and the waypoint is removed.
            if (Vector2.Distance(player.getWorldPosition(), targetPos) < 0.011904762f)
            {
                // Only walkable tiles are recorded as lastPathTilemapPos.
                if (MapUtils.MapNodes[poiintKey])
                {
                    player.lastPathTilemapPos = paths[0];
                }

                paths.RemoveAt(0);
                isMoveToTarget = true;
                if (paths.Count == 0)
                {
                    // startTime marks the arrival, and OnUpdate measures its wait from it.
                    isRunFinish = true;
                    startTime = Time.time;

                }
            }

            if ((!player.isStun) && (player.isCanMove))
            {
                float tempSpeed = AISpeed;
                // AISpeed is the largest distance moved per fixed step. Stunned players and
                // players who cannot move stay in place and show the idle animation instead.
                player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), targetPos, tempSpeed));
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "pao";
                if (player.ghostHackGO.activeSelf)
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                }
            }
            else
            {
                m_gameObjSkeletonAnimation.loop = true;
                m_gameObjSkeletonAnimation.AnimationName = "daiji";
                if (player.ghostHackGO.activeSelf)
                {
                    m_ghostHackGOSkeletonAnimation.loop = true;
                    m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                }
            }
        }
        else
        {
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "daiji";
            if (player.ghostHackGO.activeSelf)
            {
                m_ghostHackGOSkeletonAnimation.loop = true;
                m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
            }
        }
        base.OnFixedUpdate();
    }
}
