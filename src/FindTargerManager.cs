/*
 * Static target-finding and distance queries for AI-controlled players, built on the player table
 * from PlayerManager and the object dictionaries and pathfinding graph held by MapUtils. Most
 * lookups turn positions into tile coordinates and compare them with MapPos.Distance against a
 * radius in tiles; the prop, ghost and angel-prop lookups measure world distance against a radius
 * scaled by tile width instead. Some lookups also write shared state: the chase lookups move the
 * lasterPursuePlayer link on Player, and the street-light lookup marks a Lightn as claimed.
 * findNearObj runs five of the lookups with one radius and stores their results on the player's
 * PlayerAI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peekaboo;
using Pathfinding;

public class FindTargerManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so getInstance returns null until the component has awoken; every other member
    /// is static and does not read it.
    /// </summary>
    static FindTargerManager instance;

    public static BaseAction.AIStatus status;

    // Use this for initialization
    void Start()
    {
    }

    void Awake()
    {
        instance = this;

    }

    //获取实例的方法
    public static FindTargerManager getInstance()
    {
        return instance;
    }
    /// <summary>
    /// 计算两个玩家间的路径距离
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int countPlayerDistance(Player source, Player target)
    {
        int distance = 0;
        // Both ends are reduced to tile coordinates before pathfinding, so the result counts path
        // nodes between tiles rather than world units.
        MapUtils.MapPos s = MapUtils.convertWorldPos2TiledPos(source.transform.position);
        MapUtils.MapPos e = MapUtils.convertWorldPos2TiledPos(target.transform.position);
        if (source.seeker != null)
        {
            // The tile x and y are passed as world x and z with height 0, so the seeker searches
            // between those grid points.
            Path path = source.seeker.StartPath(new Vector3(s.x, 0, s.y), new Vector3(e.x, 0, e.y)
            , (p) =>
            {
                // The completion callback is the only place distance is set; if the seeker is null
                // or no callback runs, the method returns 0.
                distance = p.path.Count;
            }
            );
            // Blocks until the path is computed so the callback has run and distance is filled in
            // before the return below reads it.
            AstarPath.WaitForPath(path);
        }
        return distance;
    }
    /// <summary>
    /// 计算两个玩家间的直线距离
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int countPlayerDistanceV3ctor(Player source, Player target)
    {
        // Casting to Vector2 drops z, and the int cast truncates, so a straight-line gap of 3.7
        // units returns 3.
        return (int)Mathf.Abs(Vector2.Distance((Vector2)source.transform.position, (Vector2)target.transform.position));
    }
    /// <summary>
    /// 计算两者之间的路径距离
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static int countDistance( Vector3 source,  Vector3 target)
    {
        int distance = 0;
        MapUtils.MapPos s = MapUtils.convertWorldPos2TiledPos(source);
        MapUtils.MapPos e = MapUtils.convertWorldPos2TiledPos(target);
        // Same as countPlayerDistance but uses the shared MapUtils seeker, so it works for any two
        // positions and not only for players with their own seeker.
        if (MapUtils.seeker != null)
        {
            Path p = MapUtils.seeker.StartPath(new Vector3(s.x, 0, s.y), new Vector3(e.x, 0, e.y));
            AstarPath.WaitForPath(p);
            // Read directly after the blocking wait rather than in a callback; the count is the
            // number of nodes on the returned path.
            distance = p.path.Count;
        }
        return distance;
    }
    /// <summary>
    /// 计算玩家与追捕者的距离
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static float countPlayerpursuerDistanceV3ctor(Player source, Player target)
    {
        // A weighted score, not a pure distance: the world gap times 10 plus the square of the
        // target's lasterPursuePlayerTime. For a gap of 2 and a time of 3 the score is 20 + 9 =
        // 29.
        float distance = Mathf.Abs(Vector3.Distance(source.transform.position, target.transform.position)) * 10 + (Mathf.Pow(target.lasterPursuePlayerTime, 2));
        if (target.GetPhotonPlayerId() < 1000)
        {
            // Targets whose Photon id is below 1000 get their score scaled by 0.9, so the 29 from
            // the example becomes 26.1.
            distance *= 0.9f;
        }
        return distance;
    }

    /// <summary>
    /// 玩家周围是否有追捕者
    /// </summary>
    /// <param name="player"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public static bool checkPursuerAround(Player player, int radius)
    {
        // The player's tile is computed once and reused for every comparison in the loop.
        MapUtils.MapPos playesrPos = MapUtils.calculatePlayerTiledMapPosition(player);

        foreach (var player2 in PlayerManager.getInstance().getPlayers())
        {
            if (player2.Value != null && player2.Value.GetFaction() == Faction.pursuer)
            {//仅追捕者可认为是威胁

                
                //如果是团队游戏，则同队玩家间不受威胁.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
                {
                    // In team modes a pursuer counts only if it is on another team; a pursuer on
                    // the player's own team never makes this return true.
                    if (player != null && player.getPlayerTeam() != player2.Value.getPlayerTeam())
                    {//非同队的，需要判断其距离
                        MapUtils.MapPos pursuerPos = MapUtils.calculatePlayerTiledMapPosition(player2.Value);
                          
                        if (MapUtils.MapPos.Distance(ref playesrPos, ref pursuerPos) <= radius)
                        {
                            return true;
                        }
                    }
                }
                else
                {//如果不是自己，则需要判断其距离
                    // Outside team modes every pursuer except the player itself counts, and the
                    // match uses Photon ids rather than object references.
                    if (player.GetPhotonPlayerId() != player2.Value.getPhotonPlayerId())
                    {
                        MapUtils.MapPos pursuerPos = MapUtils.calculatePlayerTiledMapPosition(player2.Value);
                        if (MapUtils.MapPos.Distance(ref playesrPos, ref pursuerPos) <= radius)
                        {
                            // Returns on the first pursuer within the radius, so the result says
                            // nothing about which pursuer is nearest.
                            return true;                     
                        }
                    }
                }
            }


        }
        return false;
    }

    /// <summary>
    /// 查找附近最近的猎物
    /// </summary>
    /// <param name="player"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static System.Object checkLamster(Player player, int around)
    {
        MapUtils.MapPos playesrPos = MapUtils.calculatePlayerTiledMapPosition(player);
        Player targetPlayer = null;
        // Seeded with int.MaxValue so the first candidate within range always replaces it.
        float distance = int.MaxValue;

        foreach (var player2 in PlayerManager.getInstance().getPlayers())
        {
            // Prey must be neither pursuer nor angel, and must not be dead, a ghost or have
            // isDownZero set.
            if (player2.Value != null && player2.Value.GetFaction() != Faction.pursuer && player2.Value.GetFaction() != Faction.angel && 
                !player2.Value.isDie && !player2.Value.isGhost && !player2.Value.isDownZero)
            {//仅非追捕者和非天使者可视为猎物
                //如果是团队游戏，则同队玩家间不可互相识别为猎物.
                if ((GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend) &&
                    player2.Value.getPlayerTeam() == player.getPlayerTeam())
                {
                    continue;
                }
                //判断与目标之间的距离
                MapUtils.MapPos hunterPos = MapUtils.calculatePlayerTiledMapPosition(player2.Value);

                float dis = MapUtils.MapPos.Distance(ref playesrPos, ref hunterPos);
                // The strict less-than keeps the earlier candidate on a tie, so among equally
                // close prey the first in dictionary order wins.
                if (dis <= around && dis < distance)
                {
                    distance = dis;
                    targetPlayer = player2.Value;
                }
            }
        }
        if (targetPlayer != null)
        {
            // Before switching the chase link, the previous target's lasterPursuePlayerTime goes
            // back to 0; when the new target is the same player, its time is reset too.
            if (player.lasterPursuePlayer != null)
            {
                player.lasterPursuePlayer.lasterPursuePlayerTime = 0;
            }
            player.lasterPursuePlayer = targetPlayer;
        }
        // Returns the Player boxed as object, or null when no prey lies within the radius.
        return targetPlayer;
    }
    
    /// <summary>
    /// 附近3*3格范围内查找有没开过的道具箱
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public static System.Object findPropBox(Player player,int around)
    {
        MapUtils.MapPos playerPos = MapUtils.calculatePlayerTiledMapPosition(player);
        
        // Scans a square of (2 * around + 1) squared tiles, so around = 1 covers the 3 by 3 block
        // and around = 2 covers 25 tiles.
        for (int i = -around; i <= around; i++)
        {
            for (int j = -around; j <= around; j++)
            {
                MapUtils.MapPos findPos = new MapUtils.MapPos() { x = playerPos.x + i, y = playerPos.y + j };

                if (MapUtils.propGoDict.ContainsKey(findPos))
                {
                    GameObject go = MapUtils.propGoDict[findPos];
                    // Returns the first usable box in scan order, lowest x offset first and then
                    // lowest y, not the closest one.
                    if (go.gameObject.activeSelf && !go.GetComponent<Prop>().isOpening)
                    {
                        return go;
                    }
                }

            }
        }
        return null;
    }
    /// <summary>
    /// 在指定范围内查找最近的道具箱
    /// </summary>
    /// <param name="player"></param>
    /// <param name="around">格子数</param>
    /// <returns></returns>
    public static System.Object findNearPropBox(Player player,int around)
    {
       MapUtils.MapPos playerPos = MapUtils.calculatePlayerTiledMapPosition(player);
        GameObject targetProp = null;
        float minDis = int.MaxValue;
        foreach (KeyValuePair<MapUtils.MapPos,GameObject> prop in MapUtils.propGoDict)
        {
            // Candidates are ranked by world distance in the x-y plane, while the range test below
            // uses tile offsets.
            float dis = Mathf.Abs(Vector2.Distance((Vector2)player.transform.position, (Vector2)prop.Value.transform.position));

            if (dis < minDis)
            {
                MapUtils.MapPos posp = MapUtils.convertWorldPos2TiledPos(prop.Value.transform.position);
                // The tile offsets must be strictly below around, so around = 3 admits offsets
                // from -2 to 2. The test runs only for props closer than the best so far, and the
                // object's active flag is not checked.
                if (Mathf.Abs(posp.x - playerPos.x) < around && Mathf.Abs(posp.y - playerPos.y) < around && !prop.Value.GetComponent<Prop>().isOpening)
                {
                    minDis = dis;
                    targetProp = prop.Value;
                }
            }
        }
        return targetProp;
    }
    
    /// <summary>
    /// 查找该玩家所属的队伍是否有倒计时为0的玩家
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public static System.Object findResurgenceTarger(Player player)
    {
        MapUtils.MapPos playerPos = MapUtils.calculatePlayerTiledMapPosition(player);
        Player targetPlayer = null;
        float minDis = int.MaxValue;
        foreach (var player2 in PlayerManager.getInstance().getPlayers())
        {
            // The second condition compares the given player with the local player, so when called
            // for the local player no one matches and the method returns null.
            if ((player.getPlayerTeam() == player2.Value.getPlayerTeam()) && (player.GetPhotonPlayerId() != PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId()) && player2.Value.isDownZero)
            {
                MapUtils.MapPos posp = MapUtils.calculatePlayerTiledMapPosition(player2.Value);
                float dis = MapUtils.MapPos.Distance(ref playerPos, ref posp);

                // Picks the closest downed teammate by tile distance; ties keep the first one
                // found.
                if (dis < minDis)
                {
                    targetPlayer = player2.Value;
                    minDis = dis;
                }
            }
        }
        return targetPlayer;
    }
    
    /// <summary>
    /// 检查附近是否有队友
    /// </summary>
    /// <param name="AIPlayer"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static bool findNearTeam(Player AIPlayer, int around)
    {
        MapUtils.MapPos AIPos = MapUtils.calculatePlayerTiledMapPosition(AIPlayer);
        foreach (var player in PlayerManager.getInstance().getPlayers())
        {
            if (player.Value != null && AIPlayer.getPlayerTeam() == player.Value.getPlayerTeam())
            {//计算的是同队友的， 仅需要区分出来，不需要计算最短的路径
                MapUtils.MapPos target = MapUtils.calculatePlayerTiledMapPosition(player.Value);
                // Outside team and teamFriend modes this check never passes, so the method always
                // returns false there.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
                {//本规则只针对团队游戏
                    if (MapUtils.MapPos.Distance(ref AIPos, ref target) <= around)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 查找安全的点
    /// </summary>
    /// <param name="pursuerPlayer"></param>
    /// <param name="safePoints"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static System.Object findSafePoint(Player pursuerPlayer, List<MapUtils.MapPos> safePoints, int around)
    {
        if (safePoints.Count > 0)
        {
            // Random.Range with integer bounds excludes the upper bound, so the index runs from 0
            // to Count - 1.
            return safePoints[UnityEngine.Random.Range(0, safePoints.Count)];
        }
        // An empty list gives null; otherwise the chosen MapPos is returned boxed.
        return null;
    }

    /// <summary>
    /// 寻找最近的路灯
    /// </summary>
    /// <param name="AIPlayer"></param>
    /// <returns></returns>
    public static System.Object findFlashTaret(Player AIPlayer)
    {
        MapUtils.MapPos source = MapUtils.MapPos.zero;
        bool flags = false;
        Vector3 tempVector3 = new Vector3(0, 0, 0);
        int count = 0;
        foreach (var item in MapUtils.lightnGoDict)
        {
            // Lights already claimed by an AI on the local player's team are skipped, so those AIs
            // spread out over different lights.
            if (!item.Value.GetComponent<Lightn>().isSelfAITarget)
            {
                if (item.Value.transform.FindChild("LightnSprite").gameObject.activeSelf && !item.Value.GetComponent<Lightn>().isOpening)
                {
                    // The first qualifying light seeds the comparison, so tempVector3 never stays
                    // at the origin once a candidate exists.
                    if (count == 0)
                    {
                        tempVector3 = item.Value.transform.position;
                        source = item.Key;
                        flags = true;
                    }
                    count++;
                    // The greater-or-equal test means ties go to the light seen later in the
                    // dictionary; the first light compares with itself and is simply kept.
                    if (Vector3.Distance(AIPlayer.transform.position, tempVector3) >= Vector3.Distance(AIPlayer.transform.position, item.Value.transform.position))
                    {
                        tempVector3 = item.Value.transform.position;
                        source = item.Key;
                        flags = true;
                    }

                }
            }
        }
        if (flags)
        {
            // Only AIs on the local player's team claim the chosen light; AIs on other teams read
            // the same lights without marking them.
            if (AIPlayer.getPlayerTeam() == PlayerManager.getInstance().GetSelfPlayer().getPlayerTeam())
            {
                MapUtils.lightnGoDict[source].GetComponent<Lightn>().isSelfAITarget = true;
            }
            // Returns the light's GameObject, looked up again through the key saved during the
            // scan.
            return MapUtils.lightnGoDict[source];
        }
        return null;
    }
    /// <summary>
    /// 寻找最近的追捕者
    /// </summary>
    /// <param name="AIPlayer"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static Player findNearestPursuer(Player AIPlayer, int around)
    {
        MapUtils.MapPos AIPos = MapUtils.calculatePlayerTiledMapPosition(AIPlayer);
        Dictionary<int, Player> mapType = PlayerManager.getInstance().getPlayers();
        Player targetPursuer = null;
        float miniDis = int.MaxValue;
        foreach (var player in mapType)
        {
            if (player.Value != null && player.Value.GetFaction() == Faction.pursuer && !player.Value.isDie)
            {//非死亡状态的追捕者才可能是攻击目标

                MapUtils.MapPos targetMap = MapUtils.calculatePlayerTiledMapPosition(player.Value);
                float dis = MapUtils.MapPos.Distance(ref AIPos, ref targetMap);
                // In team modes only pursuers on other teams can be chosen; in other modes any
                // living pursuer within the radius can.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
                {//团队游戏，敌对方为非同队的， 如果有的话直接锁定
                    if (AIPlayer.getPlayerTeam() != player.Value.getPlayerTeam() && dis <= around && dis < miniDis)
                    {
                        miniDis = dis;
                        targetPursuer = player.Value;
                    }
                }
                //非团队模式，所有追捕者都可能是攻击目标
                else if (dis <= around && dis < miniDis)
                {
                    miniDis = dis;
                    targetPursuer = player.Value;
                }
            }
        }
        if (targetPursuer != null)
        {
            // Moves the lasterPursuePlayer link in the same way as checkLamster: the old target's
            // timer is reset to 0 before the new pursuer is stored.
            if (AIPlayer.lasterPursuePlayer != null)
            {
                AIPlayer.lasterPursuePlayer.lasterPursuePlayerTime = 0;
            }
            AIPlayer.lasterPursuePlayer = targetPursuer;
        }
        return targetPursuer;
    }


    /// <summary>
    /// 查找最近的天使者
    /// </summary>
    /// <param name="AIPlayer"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static Player findNearestAngel(Player AIPlayer, int around)
    {
        MapUtils.MapPos AIPos = MapUtils.calculatePlayerTiledMapPosition(AIPlayer);
        Dictionary<int, Player> mapType = PlayerManager.getInstance().getPlayers();
        Player targetPursuer = null;
        float miniDis = int.MaxValue;
        foreach (var player in mapType)
        {
            // Unlike findNearestPursuer there is no team filter, and the lasterPursuePlayer link
            // is left unchanged.
            if (player.Value != null && player.Value.GetFaction() == Faction.angel && !player.Value.isDie)
            {//非死亡状态的天使者才可能是攻击目标

                MapUtils.MapPos targetMap = MapUtils.calculatePlayerTiledMapPosition(player.Value);
                float dis = MapUtils.MapPos.Distance(ref AIPos, ref targetMap);
                
                if (dis <= around && dis < miniDis)
                {
                    miniDis = dis;
                    targetPursuer = player.Value;
                }
            }
        }
        return targetPursuer;
    }
    /// <summary>
    /// 获取地图上电源
    /// </summary>
    /// <param name="player"></param>
    /// <returns>返回电源位置</returns>
    public static System.Object findpower(Player player, int around)
    {//找to的周围八格
        MapUtils.MapPos playerPos = MapUtils.calculatePlayerTiledMapPosition(player);
        // Scans the same square of tiles as findPropBox and returns the first match in scan order.
        for (int i = -around; i <= around; i++)
        {
            for (int j = -around; j <= around; j++)
            {
                MapUtils.MapPos trunMapPos = new MapUtils.MapPos() { x = playerPos.x + i, y = playerPos.y + j };
                // Converts the tile to a map index; currentMapIndexToFindIndex then maps that
                // index into the grid graph's node array for the walkability test.
                int walk = MapUtils.tilePos2Index(trunMapPos);
                if (MapUtils.powerGoDict.ContainsKey(trunMapPos) && MapUtils.powerGoDict[trunMapPos].activeSelf && MapUtils.gridGraph.nodes[MapUtils.currentMapIndexToFindIndex(walk)].Walkable)
                {
                    // Returns the power object's world position as a boxed Vector3 rather than the
                    // GameObject.
                    return MapUtils.powerGoDict[trunMapPos].transform.position;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 查找最近的ghost
    /// </summary>
    /// <param name="player"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static GhostProp findNearGhost(Player player, int around)
    {
        // When GuidanceManager reports no more chances, the search is skipped and null is
        // returned.
        if (GuidanceManager.CannotFindGhost())
        {//机会没了
            return null;
        }
        //单元格尺寸
        float itemSize = (MapUtils.getMapData().tilewidth / 42.0f);
        //圈定的范围
        float findRange = itemSize * around;

        GhostProp targetProp = null;
        float minDis = int.MaxValue;
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> prop in MapUtils.ghostGoDict)
        { /*查找出最近的ghost*/
            float dis = Mathf.Abs(Vector3.Distance(player.transform.position, prop.Value.transform.position));

            // A ghost qualifies only if it is active, not opening and its PropBoxSprite child is
            // visible, so hidden ghosts are never chosen.
            if (dis < minDis && dis <= findRange && prop.Value.gameObject.activeSelf && !prop.Value.GetComponent<GhostProp>().isOpening && prop.Value.transform.FindChild("PropBoxSprite").gameObject.activeSelf)
            {//活跃的而且是可以看到的才能算，作为目标优先.

                    minDis = dis;
                    targetProp = prop.Value.GetComponent<GhostProp>();
            }
        }
        return targetProp;

    }

    /// <summary>
    /// 查找最近的天使道具
    /// </summary>
    /// <param name="player"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static AngelProp findNearAngelProp(Player player, int around)
    {
        if (GuidanceManager.CannotFindAngel())
        {//机会没了
            return null;
        }
        //单元格尺寸
        float itemSize = (MapUtils.getMapData().tilewidth / 42.0f);
        //圈定的范围
        float findRange = itemSize * around;

        AngelProp targetProp = null;
        float minDis = int.MaxValue;
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> prop in MapUtils.angelsGoDict)
        { /*查找出最近的天使道具*/
            // Distance is full 3D world distance, compared against the range computed above.
            float dis = Mathf.Abs(Vector3.Distance(player.transform.position, prop.Value.transform.position));

            // Unlike the ghost and prop searches, this one does not check an isOpening flag.
            if (dis < minDis && dis <= findRange && prop.Value.activeSelf && prop.Value.transform.FindChild("PropBoxSprite").gameObject.activeSelf)
            {
                //活跃的而且是可以看到的才能算，作为目标优先.

                minDis = dis;
                targetProp = prop.Value.GetComponent<AngelProp>();
            }
        }
        return targetProp;

    }
    /// <summary>
    /// 查找最近的宝箱
    /// </summary>
    /// <param name="player"></param>
    /// <param name="around"></param>
    /// <returns></returns>
    public static PropBox findNearProp(Player player, int around)
    {
        //单元格尺寸
        float itemSize = (MapUtils.getMapData().tilewidth / 42.0f);
        //圈定的范围
        float findRange = itemSize * around;

        PropBox targetProp = null;
        float minDis = int.MaxValue;
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> prop in MapUtils.propGoDict)
        { /*查找出最近的propbox*/
            float dis = Mathf.Abs(Vector3.Distance(player.transform.position, prop.Value.transform.position));

            // Reads isOpening from the Prop component but returns the PropBox component of the
            // same object.
            if (dis < minDis && dis <= findRange && prop.Value.activeSelf && !prop.Value.GetComponent<Prop>().isOpening && prop.Value.transform.FindChild("PropBoxSprite").gameObject.activeSelf)
            {//活跃的而且是可以看到的才能算，作为目标优先.

                    minDis = dis;
                    targetProp = prop.Value.GetComponent<PropBox>();
            }
        }
        return targetProp;

    }

    /// <summary>
    /// Recomputes all five nearby targets with the same radius and stores them on the player's
    /// PlayerAI. The pursuer lookup runs first and can also move the player's lasterPursuePlayer
    /// link.
    /// </summary>
    public static void findNearObj(Player player, int around)
    {
        PlayerAI AIPlayer = player.getPlayerAI();
        AIPlayer.setNearPursuerPlayer(findNearestPursuer(player, around));
        AIPlayer.setNearAngelPlayer(findNearestAngel(player, around));
        AIPlayer.setNearAngel(findNearAngelProp(player, around));
        AIPlayer.setNearGhost(findNearGhost(player, around));
        AIPlayer.setNearProp(findNearProp(player, around));
    }
}
