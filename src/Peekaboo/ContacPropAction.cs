/*
 * Walks an AI player to the nearest prop box within its open-box radius. The task ends when the
 * player arrives, gives up or is threatened. OnStart picks the box. OnUpdate issues one path
 * search, then watches for danger, a timeout or another player opening the box. OnFixedUpdate
 * moves along the shared paths list. On arrival, OnFixedUpdate sets isRunFinish and restarts
 * startTime, and OnUpdate measures its wait from that time before returning Success.
 */
using System;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Peekaboo
{
    [TaskName("开箱子的")]
    public class ContacPropAction : BaseAIAction
    {
        /// <summary>
        /// Tile radius from player.openBoxRound, used both to pick the box and to reject boxes that
        /// are too far away.
        /// </summary>
        public int around;

        private Vector3 playerPos;

        private Vector3 targetPos;

        private Vector3 targetPosPathEnd;

        private object targetObject;

        /// <summary>
        /// Seconds counted by OnUpdate and reset when a search returns a path; past TimeoutNum
        /// (15), the task gives up with Success and clears isRunFirst so a later run searches
        /// again.
        /// </summary>
        private float Timeout = 0;
        private float TimeoutNum = 15;

        private bool noPath = false;

        public override void OnAwake()
        {
            base.OnAwake();
            UnityEngine.Debug.Log("AI EAT FLASH OnAwake");
        }

        public override void OnStart()
        {
            base.OnStart();
            player = this.gameObject.GetComponent<Player>();

            isRunFirst = false;
            isRunFinish = false;
            isMoveEnd = true;
            noPath = false;

            if (player != null)
            {
                this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                this.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";

                around = player.openBoxRound;
                targetObject = FindTargerManager.findNearPropBox(player, around);
            }
        }

        public override TaskStatus OnUpdate()
        {
            if (player != null)
            {
                // Fails at once when a pursuer is within LamsterFleeRound, or when this player is
                // a pursuer and a lamster is within PursuerStrollRound.
                if (FindTargerManager.checkPursuerAround(player, player.LamsterFleeRound))
                {
                    return TaskStatus.Failure;
                }
                else if (player.GetFaction() == Faction.pursuer && FindTargerManager.checkLamster(player, player.PursuerStrollRound) != null)
                {
                    return TaskStatus.Failure;
                }
            }

            MapUtils.MapPos playerCurrntMapPos = MapUtils.calculatePlayerTiledMapPosition(player);
            int playerIndex = MapUtils.currentMapIndexToFindIndex((MapUtils.tilePos2Index(playerCurrntMapPos)));
            // On a tile the map marks as blocked, moveTolastPos takes over, and a true result
            // fails the task.
            if (!MapUtils.MapNodes[playerIndex])
            {
                if (moveTolastPos())
                {
                    return TaskStatus.Failure;
                }
            }

            Timeout += Time.deltaTime;

            // Null when OnStart found no box within the radius.
            if (targetObject == null)
            {
                return TaskStatus.Failure;
            }

            // The search is issued once per run; isRunFirst is cleared again only on finish or
            // timeout.
            if (!isRunFirst)
            {
                isRunFirst = true;

                if (isMoveEnd)
                {
                    MapUtils.MapPos playerCurrntMapPos_2 = MapUtils.calculatePlayerTiledMapPosition(player);
                    int playerCurrntMapIndex = MapUtils.tilePos2Index(playerCurrntMapPos_2);
                    playerCurrntMapPos_2 = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex));

                    playerPos = new Vector3(playerCurrntMapPos_2.x, 0, playerCurrntMapPos_2.y);
                    targetPos = ((GameObject)targetObject).transform.position;
                    targetPosPathEnd = ((GameObject)targetObject).transform.position;

                    // When pathNotSearch is set, the search starts from the last walkable tile
                    // stored in lastPathTilemapPos, falling back to the current tile when that is
                    // still (0, 0).
                    if (pathNotSearch)
                    {
                        pathNotSearch = false;

                        playerCurrntMapPos_2 = player.lastPathTilemapPos;
                        if (player.lastPathTilemapPos.x == 0 && player.lastPathTilemapPos.y == 0)
                        {
                            playerCurrntMapPos_2 = MapUtils.calculatePlayerTiledMapPosition(player);
                        }

                        playerCurrntMapIndex = MapUtils.tilePos2Index(playerCurrntMapPos_2);
                        playerCurrntMapPos_2 = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex));

                        playerPos = new Vector3(playerCurrntMapPos_2.x, 0, playerCurrntMapPos_2.y);
                    }


                    MapUtils.MapPos tergetCurrntMapPos = MapUtils.convertWorldPos2TiledPos(targetPos);

                    // Each axis is checked separately: with around 5, a player at x 10 and a box
                    // at x 17 differ by 7, so the task ends with Success without moving.
                    if (Math.Abs(tergetCurrntMapPos.x - playerCurrntMapPos_2.x) > around || Math.Abs(tergetCurrntMapPos.y - playerCurrntMapPos_2.y) > around)
                    {
                        return TaskStatus.Success;
                    }

                    int targertCurrntMapIndex = MapUtils.tilePos2Index(tergetCurrntMapPos);
                    tergetCurrntMapPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(targertCurrntMapIndex));

                    targetPos = new Vector3(tergetCurrntMapPos.x, 0, tergetCurrntMapPos.y);

                    player.AISearchPath(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex), MapUtils.currentMapIndexToFindIndex(targertCurrntMapIndex), (p) =>
                    {
                        paths.Clear();

                        foreach (var item in p.path)
                        {
                            // The modulo folds node indices into one map layer: with a 10 by 8
                            // map, nodes 15 and 95 both give find index 15.
                            int findIndex = item.NodeIndex % (int)(MapUtils.getMapData().width * MapUtils.getMapData().height);
                            int mapIndex = MapUtils.findIndexToCurrentMapIndex(findIndex);
                            MapUtils.MapPos mp = MapUtils.MapIndex2TiledMapPos(mapIndex);
                            paths.Add(mp);
                        }
                        // A non-empty path starts movement and restarts the timeout; an empty one
                        // counts as already arrived.
                        if (paths.Count > 0)
                        {
                            isMoveEnd = false;
                            Timeout = 0;
                        }
                        else
                        {
                            isRunFinish = true;
                        }
                    }, this);
                }
            }

            if (isRunFinish)
            {
                // After arrival, waits waitDurationBefore plus waitDurationAfter seconds from the
                // arrival time, then clears the flags so a later run searches again.
                if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
                {
                    return TaskStatus.Running;
                }

                isRunFirst = false;
                isRunFinish = false;

                return TaskStatus.Success;
            }

            if (Timeout > TimeoutNum)
            {
                isMoveEnd = true;

                isRunFirst = false;
                Timeout = 0;
                return TaskStatus.Success;
            }

            // A box being opened under another player's Photon id is taken, so the target is
            // dropped and the task fails.
            if (((GameObject)targetObject).GetComponent<Prop>().isOpening && ((GameObject)targetObject).GetComponent<Prop>().photonId != player.GetPhotonPlayerId())
            {
                targetObject = null;
                return TaskStatus.Failure;
            }

            return TaskStatus.Running;
        }

        public override void OnFixedUpdate()
        {
            pathTimeOutTemp += Time.fixedDeltaTime;
            // noPath is raised each time pathTimeOut elapses while the list is empty.
            if (paths.Count == 0 && pathTimeOutTemp > pathTimeOut)
            {
                pathTimeOutTemp = 0;
                noPath = true;
            }

            if (paths.Count > 0)
            {
                int mapIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
                Vector3 vec = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
                var dir = (vec - this.player.transform.position).normalized;

                // A waypoint within 1 unit (comparing x and y only) is consumed before moving. The
                // step below still heads for it, so the player finishes stepping onto that tile.
                if (Vector2.Distance(player.getWorldPosition(), vec) < 1)
                {
                    if (MapUtils.MapNodes[mapIndex])
                    {
                        player.lastPathTilemapPos = paths[0];
                    }

                    paths.RemoveAt(0);
                }

                // Consuming the last waypoint marks arrival and restarts startTime, which
                // OnUpdate's wait measures from.
                if (paths.Count == 0)
                {
                    isMoveEnd = true;
                    isRunFinish = true;
                    startTime = Time.time;
                }

                if (!player.isStun && player.isCanMove)
                {
                    float x = AISpeed;
                    // AISpeed is applied as a distance per fixed step, not scaled by time.
                    player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), vec, x));
                    m_gameObjSkeletonAnimation.loop = true;
                    m_gameObjSkeletonAnimation.AnimationName = "pao";

                    if (player.ghostHackGO.activeSelf)
                    {
                        m_ghostHackGOSkeletonAnimation.loop = true;
                        m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                    }

                    // Positive x picks the LEFT scales and negative x the RIGHT scales; zero keeps
                    // the current facing, and a dead player is never turned to LEFT.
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
                }
                else
                {
                    // When stunned or unable to move, the player stays in place and switches to
                    // "daiji".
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
