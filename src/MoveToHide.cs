/*
 * Walks an AI player to the Hide that getNearHide returns, and succeeds after a wait once it gets
 * there. The first OnUpdate of a run sends a single path request to the hide's tile, and the
 * AISearchPath callback fills the shared `paths` list. Every 0.3 s OnUpdate checks for threats and
 * returns Failure when it finds a pursuer, a ghost or angel that is not opening, or a prop. It
 * also fails if no path nodes show up within the timeout. OnFixedUpdate walks `paths`, and after
 * the last node it sets isRunFinish and restarts startTime. From then on OnUpdate returns Running
 * until the wait durations have passed, then Success.
 */
using UnityEngine;
using Photon;
using Spine.Unity;
using Pathfinding;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
[TaskName("移动到隐藏无")]
public class MoveToHide : BaseAIAction
{
    /// <summary>
    /// Adds up Time.deltaTime between threat scans and is reset only when a scan finds nothing.
    /// </summary>
    float checkNearTime;
    [HideInInspector]
    int around;
    private Vector3 playerPos;
    private Vector3 targetPos;
    private Vector3 targetPosPathEnd;
    bool isMoveToTarget=false;
    /// <summary>
    /// Set by OnFixedUpdate when the last path node is reached, which puts OnUpdate into its wait
    /// phase.
    /// </summary>
    private bool isRunFinish = false;
    /// <summary>
    /// Makes sure the path request is sent only on the first OnUpdate after OnStart.
    /// </summary>
    bool isRunFirst=false;
    private Hide  targetObject;
    private float Timeout = 0;
    bool noPath;
    float pathTimeOutTemp;
    bool isMoveEnd = true;
    /// <summary>
    /// The number of seconds OnUpdate waits for path nodes before it returns Failure.
    /// </summary>
    float pathTimeOut = 0.25f;
    public override void OnAwake(){
        base.OnAwake();
    }
    public override void OnStart(){
        base.OnStart();
        isRunFinish = false;
        isRunFirst = false;
        isMoveEnd = true;
        player = this.gameObject.GetComponent<Player>();
        paths.Clear();
        if (player != null) {
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "pao";
            around = player.getPlayerLevel().getCurrentVisibility();
            // If this is null, no path is requested, `paths` stays empty, and OnUpdate fails once
            // the timeout runs out.
            targetObject = player.getPlayerAI().getNearHide();
        }
        Debug.Log(targetObject+"-----------------------");
    }
    public override TaskStatus OnUpdate(){
        if (player != null) {
            checkNearTime += Time.deltaTime;
            if (checkNearTime>=0.3f) {
                // The checks run in order (pursuer, then ghost, angel, prop), and the first match
                // returns Failure.
                if (FindTargerManager.checkPursuerAround(player, around)) {
                    return TaskStatus.Failure;
                } else if (player.getPlayerAI().getNearGhost() != null && !player.getPlayerAI().getNearGhost().isOpening) {
                    return TaskStatus.Failure;
                }
                else if (player.getPlayerAI().getNearAngel() != null && !player.getPlayerAI().getNearAngel().isOpening)
                {
                    return TaskStatus.Failure;
                }
                else if (FindTargerManager.findNearProp(player, around) != null){
                    return TaskStatus.Failure;
                }
                checkNearTime = 0;
            }
        }
        //player 转化为地图地块坐标
        MapUtils.MapPos tilemapPos = MapUtils.calculatePlayerTiledMapPosition(player);
        //得到地块坐标对应的索引
        int tileindex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(tilemapPos));
        // If the current tile is not a valid map node, the player is sent back to its last
        // position, and the task fails when that happens.
        if (!MapUtils.MapNodes[tileindex]) {
            if (moveTolastPos()) {
                return TaskStatus.Failure;
            }
        }
        Path p = null;
        Timeout += Time.deltaTime;
        if (!isRunFirst) {
            isRunFirst = true;
            if (isMoveEnd && !isRunFinish) {
                MapUtils.MapPos tilemapPos0 = MapUtils.calculatePlayerTiledMapPosition(player);
                int tileindex0 = MapUtils.tilePos2Index(tilemapPos0);
                tilemapPos0 = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileindex0));
                isMoveEnd = false;
                playerPos = new Vector3(tilemapPos0.x, 0, tilemapPos0.y);
                if (targetObject != null)
                {
                    targetPos = targetObject.transform.position;
                    targetPosPathEnd = targetObject.transform.position;
                    // The hide's world position is turned into a tile and then into the index of a
                    // path graph node, which becomes the search target.
                    MapUtils.MapPos tilemapPosTarget = MapUtils.convertWorldPos2TiledPos(targetPos);
                    int tileindexTarget = MapUtils.tilePos2Index(tilemapPosTarget);
                    tilemapPosTarget = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileindexTarget));
                    targetPos = new Vector3(tilemapPosTarget.x, 0, tilemapPosTarget.y);
                    //设置玩家AI的寻路
                    player.AISearchPath(MapUtils.currentMapIndexToFindIndex(tileindex0), MapUtils.currentMapIndexToFindIndex(tileindexTarget), delegate (Path p1)
                    {
                        paths.Clear();
                        foreach (GraphNode point in p1.path)
                        {
                            int index = MapUtils.findIndexToCurrentMapIndex(point.NodeIndex);
                            MapUtils.MapPos mapPosNode = MapUtils.MapIndex2TiledMapPos(index);
                            paths.Add(mapPosNode);
                        }
                    }, this);
                }
            }
        }

        // Adds fixedDeltaTime on every OnUpdate that has no path. With a 0.02 step, the 13th such
        // update goes past 0.25 and returns Failure.
        pathTimeOutTemp += Time.fixedDeltaTime;
        if (paths.Count == 0 && !isRunFinish){
            if (pathTimeOutTemp > pathTimeOut)
            {
                pathTimeOutTemp = 0;
                noPath = true;
                return TaskStatus.Failure;
            }
        }else{
            pathTimeOutTemp = 0;
        }
        // startTime is reset when the player arrives, so the wait counts from arrival, not from
        // OnStart.
        if (isRunFinish){
            if (Time.time < (startTime + waitDurationBefore + waitDurationAfter)){
                return TaskStatus.Running;
            }else{
                return TaskStatus.Success;
            }
        }else{
            // While it is still walking, a pursuer player ends the task with Success, and any
            // other player keeps it Running.
            if (player != null && player.GetFaction() == Faction.pursuer)
            {
                return TaskStatus.Success;
            }
            else
            {
                return TaskStatus.Running;
            }
        }
    }
    public override void OnFixedUpdate(){
        if (paths.Count > 0){
            int index = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
            MapUtils.MapPos tempTarget = paths[0];
            Vector3 worldTarget = MapUtils.convertTiledMapPos2WorldPos(tempTarget);
            Vector3 forward = (worldTarget - player.transform.position).normalized;
            if (forward.x > 0 && !player.isDie){
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
            }else if (forward.x < 0){
                player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
            }
            // A tile counts as reached within 1 world unit. worldTarget was computed before the
            // removal, so this tick still moves toward the tile just removed.
            if (Vector2.Distance(player.getWorldPosition(), worldTarget) < 1f)
            {
                if (MapUtils.MapNodes[index])
                {
                    player.lastPathTilemapPos = paths[0];
                }
                paths.RemoveAt(0);
                isMoveToTarget = true;
                if (paths.Count == 0)
                {
                    // This was the last node, so the wait phase in OnUpdate begins, timed from
                    // now.
                    isRunFinish = true;
                    startTime = Time.time;
                }
            }

            if (!player.isStun && player.isCanMove){
                float AISpeed = this.AISpeed;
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
        }else{
            m_gameObjSkeletonAnimation.loop = true;
            m_gameObjSkeletonAnimation.AnimationName = "daiji";
            if (player.ghostHackGO.activeSelf){
                m_ghostHackGOSkeletonAnimation.loop = true;
                m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
            }
        } 
        base.OnFixedUpdate();
    }
}
