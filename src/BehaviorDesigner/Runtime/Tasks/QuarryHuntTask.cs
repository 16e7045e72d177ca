/*
 * Behavior-tree actions drive AI players in a chase game: a pursuer that chases a lamster, a
 * pursuer that flees from an angel in hunt mode, a one-shot prop use, and a lamster that flees
 * from pursuers. Each movement task splits its work the same way. OnUpdate chooses the target and
 * the returned status. findPath asks player.AISearchPath for a path, and its callback refills the
 * shared paths list with tile positions. OnFixedUpdate moves the player toward paths[0], drops
 * that waypoint on arrival and sets the facing and the "pao" or "daiji" animation. The flags
 * isfindFirst, ismoveToPlayer, FindPathSycn and pathNotSearch pass state between these steps.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using Peekaboo;
using Spine.Unity;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
	/// <summary>
	///狩猎模式中的鬼抓人，没有目标时返回Success
	/// </summary>
	[TaskName("狩猎模式鬼抓人")]
	public class PursuerCatchLamster : BaseAIAction
	{
		/// <summary>
		/// 可以识别人的范围
		/// </summary>
		[HideInInspector]
		public int around;
		/// <summary>
		/// 搜寻路径计时
		/// </summary>
		float searchPathTimeTemp;
		/// <summary>
		/// 搜寻路径时间
		/// </summary>
		public float searchPathTime = 0.5f;
		/// <summary>
		/// 测试的目标
		/// </summary>
		object targetObj;
		/// <summary>
		/// 改变目标时间
		/// </summary>
		public float changetargetTimeTemp = 0f;
		/// <summary>
		/// 改变目标的时间
		/// </summary>
		public float changeTargetTime = 3f;

		List<GameObject> testGos = new List<GameObject>();

		/// <summary>
		/// Caches the Player and starts the looping "pao" animation. It clears isfindFirst so the
		/// first OnUpdate searches for a target, and sets the detection range from the player's
		/// current level visibility.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			player = gameObject.GetComponent<Player>();
			if (player != null)
			{
				player.GetComponent<SkeletonAnimation>().loop = true;
				player.GetComponent<SkeletonAnimation>().AnimationName = "pao";
				isfindFirst = false;
				around = player.getPlayerLevel().getCurrentVisibility();

			}
		}

		public override TaskStatus OnUpdate()
		{
			// The first target lookup runs once per cycle and waits while the player is stunned.
			// isfindFirst is cleared again whenever this task returns Success, so each new run
			// starts with a fresh search.
			if (!isfindFirst&&!player.isStun)
			{
				isfindFirst = true;
				// A null result leaves targetplayer null, and the status check below then returns
				// Success.
				targetplayer= (Player)FindTargerManager.checkLamster(player, around);
				if (player != null && targetplayer != null)
				{
					findPath();
				}
			}

			// Converts the player's tile to a pathfinding index. If MapNodes marks that tile as
			// not walkable, moveTolastPos is tried, and Failure is returned when it reports true.
			MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition (player);
			int index = MapUtils.currentMapIndexToFindIndex (MapUtils.tilePos2Index (mapPos));

			if (!MapUtils.MapNodes [index]) {
				if (moveTolastPos ())
					return TaskStatus.Failure;
			}

			// Retarget timer. With the default changeTargetTime of 3 and frames of 0.5 s, the
			// sixth update reaches 3.0, resets the timer to 0 and picks the target again.
			changetargetTimeTemp += Time.deltaTime;
			if (changetargetTimeTemp >= changeTargetTime)
			{
				changetargetTimeTemp = 0;
				targetplayer = (Player)FindTargerManager.checkLamster(player, around);
				if (player != null && targetplayer != null)
				{
					findPath();

				}
			}

			// Ends the chase with Success when this AI has become a lamster, when there is no
			// target, or when the target is down, dead, a ghost or an angel. Clearing isfindFirst
			// makes the next run search again.
			if (player.GetFaction() == Faction.lamster||(targetplayer != null&&(targetplayer.isDownZero||targetplayer.isDie||targetplayer.isGhost || targetplayer.GetFaction() == Faction.angel))|| targetplayer ==null)
			{
				isfindFirst = false;
				return TaskStatus.Success;
			}
			else
			{
				// While a valid target remains, the task stays Running until startTime +
				// waitDurationBefore + waitDurationAfter has passed. After that it returns Success
				// even if the target was never caught.
				if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
				{
					return TaskStatus.Running;

				}
				else
				{
					return TaskStatus.Success;
				}
			}

		}
		/// <summary>
		/// 搜索路径
		/// </summary>
		public override void findPath()
		{
			// FindPathSycn allows only one request at a time. The callback clears it, and
			// OnFixedUpdate also clears it every searchPathTime, so a new request can still be
			// sent if a callback has not come back.
			if (!FindPathSycn)
			{
				FindPathSycn = true;
				MapUtils.MapPos pos = MapUtils.calculatePlayerTiledMapPosition(player);
				int startID = MapUtils.tilePos2Index(pos);
				
				MapUtils.MapPos mapPostemp = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(startID));
				Vector3 mapPos = new Vector3(mapPostemp.x, 0, mapPostemp.y);

				// With no target no request is made, and FindPathSycn stays true until
				// OnFixedUpdate's timer clears it.
				if (targetplayer != null)
				{
					MapUtils.MapPos pos1 = MapUtils.calculatePlayerTiledMapPosition(targetplayer);
					int targetPs = MapUtils.tilePos2Index(pos1);
					
					MapUtils.MapPos targetPostemp = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(targetPs));
					Vector3 targetPos = new Vector3(targetPostemp.x, 0, targetPostemp.y);

					MapUtils.MapPos pos2 = MapUtils.calculatePlayerTiledMapPosition(player);



					// Both the start tile and the goal tile pass through
					// currentMapIndexToFindIndex before the search. The callback gets the finished
					// Pathfinding.Path.
					player.AISearchPath(MapUtils.currentMapIndexToFindIndex(startID), MapUtils.currentMapIndexToFindIndex(targetPs),
						(Pathfinding.Path p) =>
						{
							FindPathSycn = false;
							// If the new path has the same node count as the stored list and ends
							// on the same tile as the list's last entry, the callback returns and
							// the current list is left as it is. Movement then carries on without
							// restarting from the first waypoint.
							if (p.path.Count == paths.Count && paths.Count > 0)
							{
								// Each NodeIndex has width*height subtracted before it is
								// converted back to a tile position. For example, on a 40x30 map,
								// NodeIndex 1250 becomes 50.
								MapUtils.MapPos inddd = MapUtils.MapIndex2TiledMapPos(MapUtils.findIndexToCurrentMapIndex(p.path[p.path.Count - 1].NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height)));
								if (inddd.x == paths[paths.Count - 1].x)
								{
									if (inddd.y == paths[paths.Count - 1].y)
									{
										return;
									}
								}

							}
							paths.Clear();
							foreach (GraphNode node in p.path)
							{
								MapUtils.MapPos pos3 = MapUtils.MapIndex2TiledMapPos(MapUtils.findIndexToCurrentMapIndex(node.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height)));
								paths.Add(pos3);
							}
							if (paths.Count > 0)
							{
								// The first node of the path is dropped, so movement heads to the
								// next tile and not to the tile the search started from.
								paths.RemoveAt(0);
							}

						}, this);
				}
			}
		}

		/// <summary>
		/// Resets the pursue timer that OnFixedUpdate adds to while this task runs.
		/// </summary>
		public override void OnEnd()
		{
			base.OnEnd();
			player.lasterPursuePlayer.lasterPursuePlayerTime = 0.0f;
		}

		public override void OnFixedUpdate()
		{
			player.lasterPursuePlayer.lasterPursuePlayerTime += Time.fixedDeltaTime;
			// Every searchPathTime (0.5 s by default), FindPathSycn is cleared and a new path is
			// requested. This keeps the path following a target that is moving.
			searchPathTimeTemp += Time.fixedDeltaTime;
			if (searchPathTimeTemp >= searchPathTime)
			{
				searchPathTimeTemp = 0;
				FindPathSycn = false;
				findPath();
			}
			if (paths.Count > 0)
			{
				
				// paths[0] is always the next waypoint. pathInedx is its pathfinding index, used
				// below to check whether it is walkable.
				Vector3 targetPositionTemp = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
				int pathInedx=MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
				Vector3 targetDir = (targetPositionTemp - player.transform.position).normalized;

				if (!player.isStun && player.isCanMove)
				{
					// Near the target, within 0.89285713 units, the AI stops following waypoints
					// and steps straight at the target's transform.
					if (Mathf.Abs(Vector2.Distance(player.transform.position, targetplayer.transform.position)) < 0.89285713f)
					{
						// MoveTowards moves at most AISpeed per fixed step, so the player stops on
						// the target and never passes it.
						player.transform.position = Vector3.MoveTowards(player.transform.position, targetplayer.transform.position, AISpeed);
						Debug.Log((player.getSpeed() + m_gameData.AISpeedUpNum)/5 + "player.getSpeed () + m_gameData.AISpeedUpNum");
					}
					else {
						float aISpeeds = AISpeed;
						player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), targetPositionTemp, aISpeeds));
					}
					// A positive x direction uses the LEFT scale constants and a negative one uses
					// RIGHT. When x is exactly 0, the current facing is kept. The LEFT branch is
					// skipped for a dead player.
					if (targetDir.x > 0 && !player.isDie)
					{
						player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
						m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
   					}
					else if (targetDir.x < 0)
					{
						player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
						m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;

					}
					m_gameObjSkeletonAnimation.loop = true;
					m_gameObjSkeletonAnimation.AnimationName = "pao";
					// The ghostHackGO overlay repeats the body's animation only while it is
					// active.
					if (player.ghostHackGO.activeSelf)
					{
						m_ghostHackGOSkeletonAnimation.loop = true;
						m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
					}
					randomSpeedUp();
					
				}
				else
				{
					// While stunned or unable to move, the AI plays the "daiji" animation, sets
					// isMoveEnd, and clears isfindFirst so the next OnUpdate looks for a target
					// again.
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
				//当前路径点和目标点的距离足够小就算是到达了目标点，然后删除该路径点
				if (Vector2.Distance(player.getWorldPosition(), targetPositionTemp) < 0.023809524f && Vector2.Distance(player.transform.position, targetplayer.transform.position) > 0.89285713f)
				{
					// A waypoint is dropped once the player is within 0.023809524 units of it, but
					// only while the target is still farther than 0.89285713. Only walkable
					// waypoints are stored in lastPathTilemapPos, which later serves as a fallback
					// start tile.
					if (MapUtils.MapNodes[pathInedx])
					{
						player.lastPathTilemapPos = paths[0];
					}
					
					paths.RemoveAt(0);
					return;

				}


			}
			else
			{
				// With no waypoints the AI plays the "daiji" animation and asks for a path on
				// every fixed step. FindPathSycn limits these calls to one request at a time.
				m_gameObjSkeletonAnimation.loop = true;
				m_gameObjSkeletonAnimation.AnimationName = "daiji";
				if (player.ghostHackGO.activeSelf)
				{
					m_ghostHackGOSkeletonAnimation.loop = true;
					m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
				}
				findPath();
			}

			base.OnFixedUpdate();
		}

	}
	/// <summary>
	///狩猎模式中的鬼逃跑
	/// </summary>
	[TaskName("狩猎模式鬼逃跑")]
	public class PursuerAIFlee : BaseAIAction
	{
		/// <summary>
		/// 可以识别人的范围
		/// </summary>
		[HideInInspector]
		public int around;
		/// <summary>
		/// 追击你的玩家
		/// </summary>
		Player pursurePlayer;

		/// <summary>
		/// Safe points come from the hunt table, keyed by the current map name.
		/// </summary>
		List<MapUtils.MapPos> safePoints;
		/// <summary>
		///搜索路径的时间
		/// </summary>
		float pathTimeOutTemp;
		/// <summary>
		/// 搜索路径的超时时间
		/// </summary>
		float pathTimeOut = 0.15f;

		/// <summary>
		/// paths and ismoveToPlayer are reset before base.OnStart. The loop below has no break, so
		/// pursurePlayer ends up as the last angel found while iterating.
		/// </summary>
		public override void OnStart()
		{
			ismoveToPlayer = false;

			paths.Clear();
			base.OnStart();
			safePoints = GamePlayData.GetInstance().safePointsHunt[MapUtils.currentMapName];
			player = gameObject.GetComponent<Player>();
			foreach (var play in PlayerManager.getInstance().getPlayers())
			{
				if (play.Value.GetFaction() == Faction.angel)
				{
					pursurePlayer = play.Value;
				}

			}

			if (player != null)
			{
				player.GetComponent<SkeletonAnimation>().loop = true;
				player.GetComponent<SkeletonAnimation>().AnimationName = "pao";

				around = player.getPlayerLevel().getCurrentVisibility();

			}
		}

		public override TaskStatus OnUpdate()
		{
			// Success as soon as this AI's faction turns to lamster.
			if (player != null && player.GetFaction() == Faction.lamster)
			{
				return TaskStatus.Success;
			}
			MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition(player);
			int index = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(mapPos));

			if (!MapUtils.MapNodes[index])
			{
				if (moveTolastPos())
					return TaskStatus.Failure;
			}

			// While an angel is within range, the first pass picks the first angel found and rolls
			// 0 to 9, since Random.Range with int arguments excludes 10. In single modes, a roll
			// below moveToPlayerPropb switches the goal to a player, but only if that angel's last
			// pursued player has an id of 1000 or more. For example, moveToPlayerPropb = 3
			// succeeds on rolls 0, 1 and 2.
			if (FindTargerManager.findNearestAngel(player, around) != null)
			{
				if (!isfindFirst)
				{
					isfindFirst = true;
					foreach (var play in PlayerManager.getInstance().getPlayers())
					{
						if (play.Value.GetFaction() == Faction.angel)
						{
							pursurePlayer = play.Value;
							break;
						}
					}

					int temp = UnityEngine.Random.Range(0, 10);
					GameMode mode = GamePlayData.GetInstance().GetGameMode();
					if (mode == GameMode.single || mode == GameMode.singleFriend)
					{

						if (temp < moveToPlayerPropb && pursurePlayer != null && pursurePlayer.lasterPursuePlayer != null
						   && pursurePlayer.lasterPursuePlayer.GetPhotonPlayerId() >= 1000)
						{
							ismoveToPlayer = true;
						}
					}
					findPath();
				}
				return TaskStatus.Running;
			}
			else
			{
				// Once no angel is in range, the task ends with Success unless moveToPlayer is
				// active, in which case it keeps Running.
				if (!ismoveToPlayer)
				{
					isfindFirst = false;
					return TaskStatus.Success;
				}
				else
				{
					return TaskStatus.Running;
				}

			}
		}

		/// <summary>
		/// 搜索路径
		/// </summary>
		public override void findPath()
		{
			MapUtils.MapPos pos = MapUtils.calculatePlayerTiledMapPosition(player);
			if (pos.x == 0 && pos.y == 0)
			{
				Debug.Log("");
			}
			int startID = MapUtils.tilePos2Index(pos);
			
			MapUtils.MapPos mapPostemp = MapUtils.MapIndex2TiledMapPos(MapUtils.currentMapIndexToFindIndex(startID));
			Vector3 mapPos = new Vector3(mapPostemp.x, 0, mapPostemp.y);

			// When pathNotSearch is set, the search starts from lastPathTilemapPos instead of the
			// current tile. A value of (0,0) counts as unset and falls back to the current tile.
			if (pathNotSearch)
			{
				pathNotSearch = false;

				pos = player.lastPathTilemapPos;
				if (player.lastPathTilemapPos.x == 0 && player.lastPathTilemapPos.y == 0)
				{
					pos = MapUtils.calculatePlayerTiledMapPosition(player);
				}

				startID = MapUtils.tilePos2Index(pos);

				mapPostemp = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(startID));
				mapPos = new Vector3(mapPostemp.x, 0, mapPostemp.y);
			}

			// The goal defaults to tile (0,0) when neither a player nor a safe point is found.
			MapUtils.MapPos targetPos = new MapUtils.MapPos();
			targetPos.x = 0;
			targetPos.y = 0;

			// The moveToPlayer goal is findHumanLamster's tile. If no such player exists, the flag
			// is cleared and the search falls through to a safe point.
			if (ismoveToPlayer)
			{
				Player playerPoint = PlayerManager.getInstance().findHumanLamster();
				if (playerPoint != null)
				{
					targetPos = MapUtils.calculatePlayerTiledMapPosition(playerPoint);
				}
				else
				{
					ismoveToPlayer = false;
				}
			}

			if (!ismoveToPlayer)
			{
				// The safe point is chosen relative to the nearest pursuer within
				// LamsterFleeRound.
				Player player1 = FindTargerManager.findNearestPursuer(player, player.LamsterFleeRound);
				object endPos = FindTargerManager.findSafePoint(player1, safePoints, player.LamsterFleeRound);
				if (endPos != null)
				{
					targetPos = (MapUtils.MapPos)endPos;
				}
			}


			int endID =MapUtils.tilePos2Index(targetPos);



			// This override has no in-flight guard, so every call sends a new request. Each
			// callback replaces the whole paths list.
			player.AISearchPath(MapUtils.currentMapIndexToFindIndex(startID), MapUtils.currentMapIndexToFindIndex(endID),
				(Pathfinding.Path p) =>
				{
					paths.Clear();
					foreach (GraphNode node in p.path)
					{
						int index = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex - (int)(MapUtils.getMapData().width * MapUtils.getMapData().height));
						MapUtils.MapPos pos1 = MapUtils.MapIndex2TiledMapPos(index);
						paths.Add(pos1);
					}
					// An empty result clears isfindFirst and ismoveToPlayer. OnUpdate then runs
					// its choice again, and the next search aims for a safe point.
					if (paths.Count == 0)
					{
						isfindFirst = false;
						if (ismoveToPlayer)
						{
							ismoveToPlayer = false;
						}
					}
				}, this);

		}

		public override void OnFixedUpdate()
		{
			// An empty list triggers a retry once more than 0.15 s has built up. With 0.02 s fixed
			// steps, the eighth step reaches 0.16. The timer is reset only when a retry fires.
			pathTimeOutTemp += Time.fixedDeltaTime;
			if (paths.Count == 0 && pathTimeOutTemp > pathTimeOut)
			{
				pathTimeOutTemp = 0;
				findPath();
			}
			if (paths.Count > 0)
			{

				bool move = false;
				int pathIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
				if (move)
				{
					findPath();
				}
				else
				{
					// Waypoints are dropped within 1 unit. This looser radius means the flee route
					// moves on before the player reaches a tile's center.
					Vector3 targetPositionTemp = MapUtils.convertTiledMapPos2WorldPos(paths[0]);
					Vector3 targetDir = (targetPositionTemp - player.transform.position).normalized;
					//当前路径点和目标点的距离足够小就算是到达了目标点，然后删除该路径点
					if (Vector2.Distance(player.getWorldPosition(), targetPositionTemp) < 1f)
					{
						if (MapUtils.MapNodes[pathIndex])
						{
							player.lastPathTilemapPos = paths[0];
						}
						// When the last waypoint is used up, a new path is requested at once, and
						// the early return skips movement for this step.
						paths.RemoveAt(0);
						if (paths.Count == 0)
						{
							findPath();
						}
						return;
					}

					// The step size is AISpeed, and randomSpeedUp is called on every moving step.
					// The facing follows the same LEFT and RIGHT rule as the chase task.
					if (!player.isStun && player.isCanMove)
					{
						float aISpeeds = AISpeed;
						player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), targetPositionTemp, aISpeeds));
						m_gameObjSkeletonAnimation.AnimationName = "pao";
						if (player.ghostHackGO.activeSelf)
						{
							m_ghostHackGOSkeletonAnimation.loop = true;
							m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
						}
						randomSpeedUp();
						if (targetDir.x > 0 && !player.isDie)
						{
							player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
							m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
						}
						else if (targetDir.x < 0)
						{
							player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
							m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;

						}
					}
					else
					{
						m_gameObjSkeletonAnimation.AnimationName = "daiji";
						if (player.ghostHackGO.activeSelf)
						{
							m_ghostHackGOSkeletonAnimation.loop = true;
							m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
						}

					}
				}


			}
			else
			{
				// With no path, the AI plays "daiji", requests a new path and drops the
				// moveToPlayer goal.
				m_gameObjSkeletonAnimation.AnimationName = "daiji";
				findPath();
				ismoveToPlayer = false;
			}
			// loop is set here once for every branch that did not return early.
			m_gameObjSkeletonAnimation.loop = true;
			base.OnFixedUpdate();

		}

		/// <summary>
		/// DoExecute always reports Running.
		/// </summary>
		public override TaskStatus DoExecute()
		{
			return TaskStatus.Running;
		}

	}
	/// <summary>
	///使用道具
	/// </summary>
	[TaskName("使用道具")]
	public class UseProp : BaseAction
	{
		private Player player;

		public override void OnAwake() 

		{

			base.OnAwake();

		}
		public override void OnStart()

		{
			// The prop is used once, when the task starts, with the player's manual prop type and
			// Photon id. Nothing happens if the player holds no manual prop.
			player = gameObject.GetComponent<Player>();
			if (player.getManualProp() != null)
			{
				player.getManualProp().useProp(player.getMaualPropType(), player.GetPhotonPlayerId());
			}

		}
		public override TaskStatus OnUpdate()

		{
			// Always Failure, so the task ends after its first tick, once the prop has been used.
			return TaskStatus.Failure;

		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();

		}
	}

	/// <summary>
	///人型逃跑
	/// </summary>
	[TaskName("人类逃跑")]
	public class LamsterFlee : BaseAIAction
	{
		/// <summary>
		/// 可以识别人的范围
		/// </summary>
		[HideInInspector]
		public int around;
		/// <summary>
		/// 追击你的玩家
		/// </summary>
		Player pursurePlayer;

		List<MapUtils.MapPos> safePoints;
		/// <summary>
		///搜索路径的时间
		/// </summary>
		float pathTimeOutTemp;
		/// <summary>
		/// 搜索路径的超时时间
		/// </summary>
		float pathTimeOut = 0.15f;

		/// <summary>
		/// Picks the safe-point list by game mode. Single and singleFriend share one table, team
		/// and teamFriend share another, and hunt and huntFriend share the hunt table. Any mode not
		/// listed leaves safePoints unchanged.
		/// </summary>
		public override void OnStart()
		{
			ismoveToPlayer = false;
			paths.Clear();
			base.OnStart();
			
			switch (GamePlayData.GetInstance().GetGameMode())
			{
				case GameMode.single:
					safePoints = GamePlayData.GetInstance().safePointsSingle[MapUtils.currentMapName];
					break;
				case GameMode.singleFriend:
					safePoints = GamePlayData.GetInstance().safePointsSingle[MapUtils.currentMapName];
					break;
				case GameMode.team:
					safePoints = GamePlayData.GetInstance().safePointsTeam[MapUtils.currentMapName];
					break;
				case GameMode.teamFriend:
					safePoints = GamePlayData.GetInstance().safePointsTeam[MapUtils.currentMapName];
					break;
				case GameMode.survival:
					safePoints = GamePlayData.GetInstance().safePointsSurvival[MapUtils.currentMapName];
					break;
				case GameMode.guidance:
					safePoints = GamePlayData.GetInstance().safePointsGuidance[MapUtils.currentMapName];
					break;
				case GameMode.hunt:
				case GameMode.huntFriend:
					safePoints = GamePlayData.GetInstance().safePointsHunt[MapUtils.currentMapName];
					break;
			}
			// There is no break here, so pursurePlayer ends up as the last pursuer found.
			foreach (var play in PlayerManager.getInstance().getPlayers())
			{
				if (play.Value.GetFaction() == Faction.pursuer)
				{
					pursurePlayer = play.Value;
				}

			}

			if (player != null)
			{
				player.GetComponent<SkeletonAnimation>().loop = true;
				player.GetComponent<SkeletonAnimation>().AnimationName = "pao";

				// The detection range is two larger than the flee radius. For example, a
				// LamsterFleeRound of 5 gives an around of 7.
				around = player.LamsterFleeRound + 2;
			}
		}

		public override TaskStatus OnUpdate()
		{
			// Success as soon as this AI's faction turns to pursuer.
			if (player != null && player.GetFaction() == Faction.pursuer)
			{
				return TaskStatus.Success;
			}
			MapUtils.MapPos mapPos = MapUtils.calculatePlayerTiledMapPosition(player);
			int index = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(mapPos));

			if (!MapUtils.MapNodes[index])
			{
				if (moveTolastPos())
					return TaskStatus.Failure;
			}

			// While a pursuer is within around, the same first-pass roll as in PursuerAIFlee picks
			// between a player goal and a safe point. Without a nearby pursuer, the task ends
			// unless moveToPlayer is active.
			if (FindTargerManager.checkPursuerAround(player, around))
			{

				if (!isfindFirst)
				{
					isfindFirst = true;
					foreach (var play in PlayerManager.getInstance().getPlayers())
					{
						if (play.Value.GetFaction() == Faction.pursuer)
						{
							pursurePlayer = play.Value;
							break;
						}
					}
					int temp = UnityEngine.Random.Range(0, 10);
					GameMode mode = GamePlayData.GetInstance().GetGameMode();
					if (mode == GameMode.single || mode == GameMode.singleFriend)
					{

						if (temp < moveToPlayerPropb && pursurePlayer != null && pursurePlayer.lasterPursuePlayer != null
						   && pursurePlayer.lasterPursuePlayer.GetPhotonPlayerId() >= 1000)
						{
							ismoveToPlayer = true;
						}
					}
					findPath();
				}
				return TaskStatus.Running;
			}
			else
			{
				if (!ismoveToPlayer)
				{
					isfindFirst = false;
					return TaskStatus.Success;
				}
				else
				{
					return TaskStatus.Running;
				}

			}
		}

		/// <summary>
		/// 搜索路径
		/// </summary>
		public override void findPath()
		{
			MapUtils.MapPos pos = MapUtils.calculatePlayerTiledMapPosition(player);
			if (pos.x == 0 && pos.y == 0)
			{
				Debug.Log("");
			}
			int startID = MapUtils.tilePos2Index(pos);
			
			MapUtils.MapPos mapPostemp = MapUtils.MapIndex2TiledMapPos(MapUtils.currentMapIndexToFindIndex(startID));
			Vector3 mapPos = new Vector3(mapPostemp.x, 0, mapPostemp.y);

			// The start tile and the goal are chosen in the same order as in PursuerAIFlee: the
			// last walkable tile when pathNotSearch is set, then a player, then a safe point.
			if (pathNotSearch)
			{
				pathNotSearch = false;

				pos = player.lastPathTilemapPos;
				if (player.lastPathTilemapPos.x == 0 && player.lastPathTilemapPos.y == 0)
				{
					pos = MapUtils.calculatePlayerTiledMapPosition(player);
				}

				startID = MapUtils.tilePos2Index(pos);

				mapPostemp = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(startID));
				mapPos = new Vector3(mapPostemp.x, 0, mapPostemp.y);
			}

			MapUtils.MapPos targetPos = new MapUtils.MapPos();
			targetPos.x = 0;
			targetPos.y = 0;

			if (ismoveToPlayer)
			{
				Player playerPoint = PlayerManager.getInstance().findHumanLamster();
				if (playerPoint != null)
				{
					targetPos = MapUtils.calculatePlayerTiledMapPosition(playerPoint);
				}
				else
				{
					ismoveToPlayer = false;
				}
			}

			if (!ismoveToPlayer)
			{
				Player player1 = FindTargerManager.findNearestPursuer(player, player.LamsterFleeRound);
				object endPos = FindTargerManager.findSafePoint(player1, safePoints, player.LamsterFleeRound);
				if (endPos != null)
				{
					targetPos = (MapUtils.MapPos)endPos;
				}
			}


			int endID = MapUtils.tilePos2Index(targetPos);
			
			MapUtils.MapPos endtemp = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(endID));
			Vector3 endPos11 = new Vector3(endtemp.x, 0, endtemp.y);



			// Each callback replaces paths with the whole path. An empty result clears isfindFirst
			// and ismoveToPlayer.
			player.AISearchPath(MapUtils.currentMapIndexToFindIndex(startID), MapUtils.currentMapIndexToFindIndex(endID),
				(Pathfinding.Path p) =>
				{
					paths.Clear();
					foreach (GraphNode node in p.path)
					{
						int index = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex);
						MapUtils.MapPos pos1 = MapUtils.MapIndex2TiledMapPos(index);
						paths.Add(pos1);
					}
					if (paths.Count == 0)
					{
						isfindFirst = false;
						if (ismoveToPlayer)
						{
							ismoveToPlayer = false;
						}
					}
				}, this);

		}

		public override void OnFixedUpdate()
		{
			// Retries an empty path once more than 0.15 s has built up, and the timer resets only
			// on a retry.
			pathTimeOutTemp += Time.fixedDeltaTime;
			if (paths.Count == 0 && pathTimeOutTemp > pathTimeOut)
			{
				pathTimeOutTemp = 0;
				findPath();
			}
			if (paths.Count > 0)
			{

				bool move = false;
				int pathIndex = MapUtils.currentMapIndexToFindIndex(MapUtils.tilePos2Index(paths[0]));
				if (move)
				{
					findPath();
				}
				else
				{
					Vector3 targetPositionTemp =MapUtils.convertTiledMapPos2WorldPos(paths[0]);
					Vector3 targetDir = (targetPositionTemp - player.transform.position).normalized;
					//当前路径点和目标点的距离足够小就算是到达了目标点，然后删除该路径点
					if (Vector2.Distance(player.getWorldPosition(), targetPositionTemp) < 0.005952381f)
					{
						// Arrival here needs the player within 0.005952381 units, far tighter than
						// the 1-unit radius of the hunt flee task. Only walkable waypoints are
						// stored as lastPathTilemapPos.
						if (MapUtils.MapNodes[pathIndex])
						{
							player.lastPathTilemapPos = paths[0];
						}
						paths.RemoveAt(0);
						if (paths.Count == 0)
						{
							findPath();
						}
						return;
					}

					// Moves at most AISpeed per step toward the waypoint and faces along x. When
					// stunned or unable to move, the AI plays "daiji".
					if (!player.isStun && player.isCanMove)
					{
						float aISpeeds = AISpeed;
						player.setWorldPosition(Vector3.MoveTowards(player.getWorldPosition(), targetPositionTemp, aISpeeds));
						m_gameObjSkeletonAnimation.AnimationName = "pao";
						if (player.ghostHackGO.activeSelf)
						{
							m_ghostHackGOSkeletonAnimation.loop = true;
							m_ghostHackGOSkeletonAnimation.AnimationName = "pao";
						}
						randomSpeedUp();
						if (targetDir.x > 0 && !player.isDie)
						{
							player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_LEFT;
							m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_LEFT;
						}
						else if (targetDir.x < 0)
						{
							player.transform.localScale = PLAYERTRANSFORMLOCALSCALE_RIGHT;
							m_playerCanvasTranform.localScale = PLAYERCANVASSCALE_RIGHT;

						}
					}
					else
					{
						m_gameObjSkeletonAnimation.AnimationName = "daiji";
						if (player.ghostHackGO.activeSelf)
						{
							m_ghostHackGOSkeletonAnimation.loop = true;
							m_ghostHackGOSkeletonAnimation.AnimationName = "daiji";
						}

					}
				}


			}
			else
			{
				// With no path, the AI plays "daiji", requests a new path and drops the
				// moveToPlayer goal.
				m_gameObjSkeletonAnimation.AnimationName = "daiji";
				findPath();
				ismoveToPlayer = false;
			}
			m_gameObjSkeletonAnimation.loop = true;
			base.OnFixedUpdate();

		}

		/// <summary>
		/// DoExecute always reports Running.
		/// </summary>
		public override TaskStatus DoExecute()
		{
			return TaskStatus.Running;
		}
	}
}
