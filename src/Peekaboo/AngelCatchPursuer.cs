/*
 * Steers an AI player toward a nearby pursuer and ends once the target is lost or no longer valid.
 * OnUpdate picks and refreshes the target and decides the task status. findPath requests an
 * asynchronous search that fills the shared paths list of tiles, and OnFixedUpdate walks that list
 * one tile at a time while playing the matching animation. FindPathSycn marks a search in flight.
 * isfindFirst is cleared whenever the player stops or the target is dropped, so the next update
 * picks a target again.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Peekaboo
{
    [TaskName("狩猎模式天使抓鬼")]
    public class AngelCatchPursuer : BaseAIAction
    {
        /// <summary>
        /// Search radius taken from the player's current visibility level in OnStart; it is used
        /// only for the first target pick.
        /// </summary>
        [HideInInspector]
        public int around;

        private List<GameObject> testGos = new List<GameObject>();

        public float searchPathTime = 0.5f;

        /// <summary>
        /// Seconds between target refreshes in OnUpdate; with the default 3 and a frame time of
        /// 0.016 s, a refresh happens about every 188 frames.
        /// </summary>
        public float changeTargetTime = 3f;

        private float searchPathTimeTemp = 0;

        public float changetargetTimeTemp = 0;

        private object targetObj;

        /// <summary>
        /// Per-step move distance, copied from AISpeed once in OnStart, so later changes to AISpeed
        /// do not reach this run.
        /// </summary>
        private float aiSpeed;

        public override void OnStart()
        {
            base.OnStart();
            player = this.GetComponent<Player>();

            if (player != null)
            {
                this.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                this.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "pao";

                isfindFirst = false;

                around = player.getPlayerLevel().getCurrentVisibility();
                aiSpeed = AISpeed;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // The first target pick waits until the player is not stunned.
            if (!isfindFirst && !player.isStun)
            {
                isfindFirst = true;

                targetplayer = FindTargerManager.findNearestPursuer(player, around);

                if (player != null && targetplayer != null)
                {
                    findPath();
                }
            }

            MapUtils.MapPos playerCurrntMapPos = MapUtils.calculatePlayerTiledMapPosition(player);
            int playerIndex = MapUtils.currentMapIndexToFindIndex((MapUtils.tilePos2Index(playerCurrntMapPos)));
            // On a tile the map marks as blocked, moveTolastPos takes over, and the task fails
            // when it reports true.
            if (!MapUtils.MapNodes[playerIndex])
            {
                if (moveTolastPos())
                {
                    return TaskStatus.Failure;
                }
            }

            // Every changeTargetTime seconds of frame time, the target is replaced by
            // getNearPursuerplayer, which is given no radius, and a new search is requested.
            changetargetTimeTemp += Time.deltaTime;
            if (changetargetTimeTemp >= changeTargetTime)
            {
                changetargetTimeTemp = 0;
                targetplayer = player.getPlayerAI().getNearPursuerplayer();

                if (player != null && targetplayer != null)
                {
                    findPath();
                }
            }

            // Ends the chase when the player has itself become a lamster, or the target is
            // missing, down, dead, a ghost or a lamster; it clears isfindFirst for the next run.
            if (player.GetFaction() == Faction.lamster || (targetplayer != null && (targetplayer.isDownZero || targetplayer.isDie || targetplayer.isGhost || targetplayer.GetFaction() == Faction.lamster)) || targetplayer == null)
            {
                isfindFirst = false;
                return TaskStatus.Success;
            }

            if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void findPath()
        {
            // Only one search is issued at a time; the callback clears the flag, and OnFixedUpdate
            // clears it every searchPathTime to force a new search.
            if (!FindPathSycn)
            {
                FindPathSycn = true;

                MapUtils.MapPos playerCurrntMapPos = MapUtils.calculatePlayerTiledMapPosition(player);
                int playerCurrntMapIndex = MapUtils.tilePos2Index(playerCurrntMapPos);
                playerCurrntMapPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex));

                Vector3 playerPos = new Vector3(playerCurrntMapPos.x, 0, playerCurrntMapPos.y);

                if (targetplayer != null)
                {
                    MapUtils.MapPos playercurrentMapPos = MapUtils.calculatePlayerTiledMapPosition(targetplayer);
                    int playercurrentMapIndex = MapUtils.tilePos2Index(playercurrentMapPos);
                    playercurrentMapPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(playercurrentMapIndex));

                    Vector3 pos = new Vector3(playercurrentMapPos.x, 0, playercurrentMapPos.y);

                    //设置路径起始点

                    MapUtils.MapPos cPos = MapUtils.calculatePlayerTiledMapPosition(player);

                    player.AISearchPath(MapUtils.currentMapIndexToFindIndex(playerCurrntMapIndex), MapUtils.currentMapIndexToFindIndex(playercurrentMapIndex), (p) =>
                    {
                        FindPathSycn = false;

                        // When the new result has as many nodes as the current list and ends on
                        // the same tile, the current list is kept, so progress along it is not
                        // lost.
                        if (p.path.Count == paths.Count && paths.Count > 0)
                        {
                            MapUtils.MapPos mp2 = MapUtils.MapIndex2TiledMapPos(MapUtils.findIndexToCurrentMapIndex(p.path[p.path.Count - 1].NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height)));
                            if (mp2.x == paths[paths.Count - 1].x)
                            {
                                if (mp2.y == paths[paths.Count - 1].y)
                                {
                                    return;
                                }
                            }
                        }

                        paths.Clear();
                        foreach (var item in p.path)
                        {
                            // Node indices are offset by one map layer: with a 10 by 8 map, node
                            // 95 minus 80 gives find index 15.
                            int findIndex = item.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height);
                            int mapIndex = MapUtils.findIndexToCurrentMapIndex(findIndex);
                            MapUtils.MapPos mp = MapUtils.MapIndex2TiledMapPos(mapIndex);
                            paths.Add(mp);
                        }
                        if (paths.Count > 0)
                        {
                            // Drops the leading node so the list starts one step ahead.
                            paths.RemoveAt(0);
                        }
                    }, this);
                }
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Resets the pursue timer that OnFixedUpdate accumulates while this task runs.
            player.lasterPursuePlayer.lasterPursuePlayerTime = 0;
        }

        public override void OnFixedUpdate()
        {
            player.lasterPursuePlayer.lasterPursuePlayerTime += Time.fixedDeltaTime;
            searchPathTimeTemp += Time.fixedDeltaTime;
            // Every searchPathTime seconds (25 steps at a 0.02 s fixed step with the default 0.5),
            // the in-flight flag is cleared and a new search is issued, even if the previous one
            // has not answered.
            if (searchPathTimeTemp >= searchPathTime)
            {
                searchPathTimeTemp = 0;
                FindPathSycn = false;
                findPath();
            }

            if (paths.Count > 0)
            {
                Vector3 vec = MapUtils.convertTiledMapPos2WorldPos(paths[0]);

                int mapIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
                var dir = (vec - this.player.transform.position).normalized;

                if (!player.isStun && player.isCanMove)
                {
                    //移动
                    if (Mathf.Abs(Vector2.Distance(player.transform.position, targetplayer.transform.position)) < 5f / 1.4f)
                    {
                        // Within 5/1.4 units (about 3.57) of the target, the player moves straight
                        // at the target's transform instead of following the tiles; aiSpeed is a
                        // distance per fixed step, not scaled by time.
                        player.transform.position = Vector3.MoveTowards(player.transform.position, targetplayer.transform.position, aiSpeed);
                    }
                    else
                    {
                        player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), vec, aiSpeed));
                    }

                    // A positive x direction selects the LEFT scales and a negative one the RIGHT
                    // scales; when dir.x is zero, the facing stays as it was.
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

                    m_gameObjSkeletonAnimation.loop = true;
                    m_gameObjSkeletonAnimation.AnimationName = "pao";

                    if (player.ghostHackGO.activeSelf)
                    {
                        m_ghostHackGOSkeletonAnimation.loop = true;
                        m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
                    }

                    randomSpeedUp();
                }
                else
                {
                    // When stunned or unable to move, clearing isfindFirst makes the next OnUpdate
                    // pick a target again.
                    isfindFirst = false;
                    isMoveEnd = true;

                    m_gameObjSkeletonAnimation.loop = true;
                    m_gameObjSkeletonAnimation.AnimationName = "daiji";

                    if (player.ghostHackGO.activeSelf)
                    {
                        m_ghostHackGOSkeletonAnimation.loop = true;
                        m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
                    }
                }

                // A waypoint is consumed only when the player is within 1 unit of it (x and y
                // only) and still farther than 5/1.4 units from the target, so the list does not
                // advance near the target; returning skips base.OnFixedUpdate.
                if (Vector2.Distance(player.getWorldPosition(), vec) < 1 && Vector2.Distance(player.transform.position, targetplayer.transform.position) > 5f / 1.4f)
                {
                    if (MapUtils.MapNodes[mapIndex])
                    {
                        // Only tiles the map marks walkable are stored in lastPathTilemapPos.
                        player.lastPathTilemapPos = paths[0];
                    }
                    paths.RemoveAt(0);
                    return;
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
                // With an empty list, the player shows "daiji" and a new search is requested; the
                // request does nothing while one is in flight.
                findPath();
            }
            
            base.OnFixedUpdate();
        }
    }
}
