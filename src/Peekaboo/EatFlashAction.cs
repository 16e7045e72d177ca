/*
 * Walks an AI player to a lightning pickup and ends when the pickup is reached, lost or taken, or
 * when danger is near. OnStart keeps the previous target while its "LightnSprite" child is still
 * active, otherwise asks for a new one, and stores it in player.AItargrtLightn. OnUpdate issues
 * one path search and decides the task status each frame, while OnFixedUpdate walks the shared
 * paths list and marks arrival. When the task fails because of danger or a missing or hidden
 * target, it clears isSelfAITarget on the stored Lightn.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using LitJson;

namespace Peekaboo
{
    [TaskName("吃闪电")]
    public class EatFlashAction : BaseAIAction
    {
        [HideInInspector]
        private int around;

        private Vector3 playerPos;

        private Vector3 targetPos;

        private Vector3 targetPosPathEnd;

        private bool isMoveToTarget;

        /// <summary>
        /// isRunFinish, isRunFirst, pathTimeOutTemp, isMoveEnd and pathTimeOut are declared in this
        /// class, so its methods use these rather than any inherited members of the same names.
        /// </summary>
        private bool isRunFinish;

        private bool isRunFirst;

        /// <summary>
        /// Not cleared in OnStart, so a target from an earlier run is reused while its sprite is
        /// still active.
        /// </summary>
        private object targetObject;

        private float Timeout = 0;

        private bool noPath = false;

        private float pathTimeOutTemp = 0;

        private bool isMoveEnd = true;

        private float pathTimeOut = 0.25f;

        public override void OnAwake()
        {
            base.OnAwake();
        }

        public override void OnStart()
        {
            base.OnStart();

            isRunFinish = false;
            isRunFirst = false;
            isMoveEnd = true;

            player = this.gameObject.GetComponent<Player>();
            paths.Clear();

            if (player != null)
            {
                this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";

                around = player.eatFlashRound;
                // A new target is looked up when none is stored, its "LightnSprite" child is
                // inactive, or targetObject is null.
                if (player.AItargrtLightn == null || !player.AItargrtLightn.transform.FindChild("LightnSprite").gameObject.activeSelf || targetObject == null)
                {
                    targetObject = FindTargerManager.findFlashTaret(player);
                    if(targetObject != null)
                    {
                        player.AItargrtLightn = ((GameObject)targetObject).GetComponent<Lightn>();
                    }
                }
            }

            if(targetObject != null)
            {
                player.AItargrtLightn = ((GameObject)targetObject).GetComponent<Lightn>();
            }

            UnityEngine.Debug.Log(targetObject + "-----------------------");

            UnityEngine.Debug.Log("AI EAT FLASH START");
        }

        public override TaskStatus OnUpdate()
        {
            if (player != null)
            {
                // Fails when a pursuer is within LamsterFleeRound, or when this player is a
                // pursuer and a lamster is within PursuerStrollRound; it clears isSelfAITarget on
                // the stored Lightn first.
                if (FindTargerManager.checkPursuerAround(player, player.LamsterFleeRound))
                {
                    if (player.AItargrtLightn != null)
                    {
                        player.AItargrtLightn.isSelfAITarget = false;
                    }
                    return TaskStatus.Failure;
                }
                else if (player.GetFaction() == Faction.pursuer && FindTargerManager.checkLamster(player, player.PursuerStrollRound) != null)
                {
                    if (player.AItargrtLightn != null)
                    {
                        player.AItargrtLightn.isSelfAITarget = false;
                    }

                    return TaskStatus.Failure;
                }
            }
            
            MapUtils.MapPos playerCurrntMapPos = MapUtils.calculatePlayerTiledMapPosition(player);
            int playerIndex = MapUtils.currentMapIndexToFindIndex((MapUtils.tilePos2Index(playerCurrntMapPos)));
            // On a blocked tile, moveTolastPos takes over, and a true result fails the task.
            if (!MapUtils.MapNodes[playerIndex])
            {
                if (moveTolastPos())
                {
                    return TaskStatus.Failure;
                }
            }

            Timeout += Time.deltaTime;

            // A missing target or a hidden "LightnSprite" child means the pickup is gone.
            if (targetObject == null 
                || player.AItargrtLightn == null 
                || !player.AItargrtLightn.transform.FindChild("LightnSprite").gameObject.activeSelf)
            {
                if (player.AItargrtLightn != null)
                {
                    player.AItargrtLightn.isSelfAITarget = false;
                }
                return TaskStatus.Failure;
            }

            if (!isRunFirst)
            {
                isRunFirst = true;

                // The search runs once per run, and only while the player is not moving and has
                // not yet arrived; isMoveEnd is cleared before the asynchronous result comes back.
                if (isMoveEnd && !isRunFinish)
                {
                    MapUtils.MapPos playerCurrntMapPos_2 = MapUtils.calculatePlayerTiledMapPosition(player);
                    int playerCurrntMapIndex = MapUtils.tilePos2Index(playerCurrntMapPos_2);
                    playerCurrntMapPos_2 = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex));

                    isMoveEnd = false;

                    playerPos = new Vector3(playerCurrntMapPos_2.x, 0, playerCurrntMapPos_2.y);
                    if (player.AItargrtLightn != null)
                    {
                        targetPos = player.AItargrtLightn.transform.position;
                        targetPosPathEnd = player.AItargrtLightn.transform.position;
                        // The pickup's world position is turned into a tile and then into the path
                        // grid's position before searching.
                        MapUtils.MapPos starTilemap = MapUtils.convertWorldPos2TiledPos(targetPos);
                        int tileStarIndex = MapUtils.tilePos2Index(starTilemap);
                        starTilemap = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(tileStarIndex));
                        targetPos = new Vector3(starTilemap.x, 0, starTilemap.y);

                        player.AISearchPath(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex), MapUtils.currentMapIndexToFindIndex(tileStarIndex), (p) =>
                        {
                            paths.Clear();

                            foreach (var item in p.path)
                            {
                                // Modulo by width times height folds node indices into one layer:
                                // with a 10 by 8 map, node 95 gives find index 15.
                                int findIndex = item.NodeIndex % (int)(MapUtils.getMapData().width * MapUtils.getMapData().height);
                                int mapIndex = MapUtils.findIndexToCurrentMapIndex(findIndex);
                                MapUtils.MapPos mp = MapUtils.MapIndex2TiledMapPos(mapIndex);
                                paths.Add(mp);
                            }
                        }, this);
                    }
                    
                }
            }

            // A pickup being opened under another player's Photon id is taken; the stored
            // reference is dropped and the task fails.
            if (player.AItargrtLightn != null && player.AItargrtLightn.isOpening && player.AItargrtLightn.photonId != player.GetPhotonPlayerId())
            {
                player.AItargrtLightn = null;
                return TaskStatus.Failure;
            }

            // The no-path timer advances by the fixed step on each update: at 0.02 s per step, the
            // thirteenth update without a path reaches 0.26, past the 0.25 limit, and fails the
            // task.
            pathTimeOutTemp += Time.fixedDeltaTime;
            if (paths.Count == 0 && !isRunFinish)
            {
                if(pathTimeOutTemp > pathTimeOut)
                {
                    pathTimeOutTemp = 0;
                    noPath = true;
                    return TaskStatus.Failure;
                }
            }
            else
            {
                // Any update with waypoints, or after arrival, restarts the no-path timer.
                pathTimeOutTemp = 0;
            }

            if (isRunFinish)
            {
                // After arrival, waits waitDurationBefore plus waitDurationAfter seconds from the
                // arrival time, ending early with Success once the pickup disappears.
                if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
                {
                    if (targetObject == null
                        || player.AItargrtLightn == null 
                        || !player.AItargrtLightn.transform.FindChild("LightnSprite").gameObject.activeSelf)
                    {
                        return TaskStatus.Success;
                    }

                    return TaskStatus.Running;
                }

                return TaskStatus.Success;
            }

            // A pursuer that gets this far ends with Success on that update instead of waiting to
            // arrive; other factions keep running.
            if (player != null && player.GetFaction() == Faction.pursuer)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Running;
        }

        public override void OnFixedUpdate()
        {
            Debug.Log(paths.Count + "PursuerStrollPursuerStrollPursuerStrollPursuerStrollPursuerStroll");
            if (paths.Count > 0)
            {
                int mapIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
                Vector3 vec = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
                var dir = (vec - this.player.transform.position).normalized;
                // Facing is set before the waypoint check: positive x picks the LEFT scales,
                // negative x the RIGHT scales, and zero keeps the current facing.
                if (dir.x > 0 && !player.isDie)
                {
                    this.player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
                    m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
                }
                else if (dir.x < 0)
                {
                    this.player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
                    m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;
                }
                // A waypoint within 1 unit (comparing x and y only) is consumed; taking the last
                // one marks arrival and restarts startTime for OnUpdate's wait.
                if (Vector2.Distance((Vector2)this.player.getWorldPosition(), (Vector2)vec) < 1)
                {
                    // Only tiles the map marks walkable are stored in lastPathTilemapPos.
                    if (MapUtils.MapNodes[mapIndex])
                    {
                        player.lastPathTilemapPos = paths[0];
                    }
                    paths.RemoveAt(0);

                    isMoveToTarget = true;
                    if (paths.Count == 0)
                    {
                        isRunFinish = true;
                        startTime = Time.time;
                    }
                }
                if (!player.isStun && player.isCanMove)
                {
                    float x = AISpeed;
                    // The step still heads for the waypoint just consumed, so the player finishes
                    // moving onto it; AISpeed is a distance per fixed step.
                    player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), vec, x));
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
                    // When stunned or unable to move, the player stays put and plays "daiji".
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
}
