/*
 * Runs one match scene. Awake registers the singleton and reads the mode and the selected role's
 * skills. Start builds the game UI for that mode and calls PhotonNetworkManager.OnGame. startGame
 * then fills in the players, music and voice chat and sets gameIsRun. DayAndNightChanged switches
 * fog of war and particles and rolls whether ghost or angel path arrows appear. Update reads those
 * flags every frame and either rebuilds the arrows or clears them. Most UI calls pass through
 * gameUIManager, so they need Start to have run first.
 */
using UnityEngine;
using PathologicalGames;
using Pathfinding;
using System.Collections.Generic;
using Peekaboo;
using System;

public class GameManager : MonoBehaviour {
    private GameUIManager gameUIManager;
    /// <summary>
    /// Set in Awake, so getInstance returns null until a GameManager has woken; a later Awake
    /// replaces it.
    /// </summary>
    private static GameManager instance;
    /// <summary>
    /// Set true by quitGame and reConnGame; showQuitGame stops opening the quit dialog once it is
    /// true.
    /// </summary>
    public bool isSettment;
    /// <summary>
    /// Count toward the mode's TeamLightingNum; addLightn sets a counter back to 0 when it reaches
    /// that value exactly.
    /// </summary>
    public int leftTeamLightnNum;
    public int rightTeamLightnNum;
	public GameObject gameUI;

	private Camera FlashEffectCamera;
	private Camera gameUICamera;
	private bool gameIsRun;
    private List<SkillType> skillList = new List<SkillType>();
    private DayOrNight currentDayNight;
    private GameObject voiceChat;
    private SpawnPool spawnPool;
	private Player selfPlayer;
	/// <summary>
	/// Holds 0 until DealFogOfWar runs, so before that any panel level of 0 or more passes the
	/// full-sight test in ShowFogOfWar.
	/// </summary>
	private int FullSightLevel;
	private GameMode gameMode;
    /// <summary>
    /// True only when the selected role's skill list contains ditu; outside guidance, ghost arrows
    /// need this flag.
    /// </summary>
    private bool isHadShowGhostSkill;
    private bool isHadShowAngelSkill;
    /// <summary>
    /// Rolled again at each dawn by DayAndNightChanged (ghosts) and each dusk (angels); Update
    /// reads both every frame.
    /// </summary>
    public bool showFindGhost;
    public bool showFindAngel;

    /// <summary>
    /// Which path step shows its yellow highlight; it moves on by one for every 0.5 s of deltaTime
    /// summed across createFindPathArrow calls.
    /// </summary>
    private int currentshowYellowArrowIndex;
    private float currentshowYellowArrowTime;
    /// <summary>
    /// Arrow objects from the latest path callback; cleanAllArrow destroys them and empties the
    /// list.
    /// </summary>
    private List<GameObject> findPathLists = new List<GameObject>();

    void Awake() 
	{
		instance = this;
		gameMode = GamePlayData.GetInstance().GetGameMode();
        skillList = GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList;
        isHadShowGhostSkill = skillList.Contains(SkillType.ditu);
        isHadShowAngelSkill = skillList.Contains(SkillType.daohang);
        
    }
    public GameObject getVoiceChar()
    {
        return voiceChat;
    }
    public void setVoicechat(GameObject voiceChat)
    {
        this.voiceChat = voiceChat;
    }
    
    public static GameManager getInstance() 
	{
		return instance;
	}

	public bool CheckGameIsRun()
	{
		return gameIsRun;
	}	

    public SpawnPool getSpawnPool()
    {
        return spawnPool;
    }

    public void quitGame() 
	{	
		// Marks the match as settled before the shared data is cleared, so a quit dialog can no
		// longer open.
		getInstance().isSettment = true;
        GamePlayData.GetInstance().ClearInGameData();
        PhotonNetwork.LeaveRoom();        
        LoadingOnce.pnmpbInstance.enabled = false;
        PlayerManager.getInstance().Clear();
        GamePlayData.GetInstance().ClearmatchingPlayersInfo();
        PhotonNetworkManager.isReConn = false;
        // The quit callback is optional and runs only when one has been registered.
        if (NotifyManaget.getInstance().getQuitGameAction() != null)
        {
            NotifyManaget.getInstance().getQuitGameAction()();
        }
    }
    public void reConnGame() 
	{	
		getInstance().isSettment = true;
        GamePlayData.GetInstance().ClearInGameData();
        LoadingOnce.pnmpbInstance.enabled = false;
        PlayerManager.getInstance().Clear();
        GamePlayData.GetInstance().ClearmatchingPlayersInfo();
        PhotonNetworkManager.isReConn = true;
        UIGameController.GetInstance().Push(UIType.Matching);
        // The mode is forced to hunt before Matching.Init gets the hunt match data, so the
        // reconnect always queues for hunt.
        GamePlayData.GetInstance().SetGameMode(GameMode.hunt);
        UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().Init(GamePlayData.GetInstance().gameMatchData[GameMode.hunt], GameMode.hunt);
    }    

    void Start ()
	{
		FlashEffectCamera = GameObject.Find("FlashEffectCamera").GetComponent<Camera>();
		gameUICamera = GameObject.Find ("UICamera_UI").GetComponent<Camera> ();
        
        spawnPool = GameObject.Find("SpwanPool").GetComponent<SpawnPool>();
        GameObject gameUIPrefab = null;
        // gameUIManager is assigned only in these branches; each finds the instance by the name
        // Instantiate gives a clone. The calls below need one branch to have matched.
        if (gameMode == GameMode.single || gameMode == GameMode.singleFriend || gameMode == GameMode.guidance) {
			gameUIPrefab =  Resources.Load<GameObject>("Game/GameUI");
			gameUI = Instantiate (gameUIPrefab);
			gameUIManager = GameObject.Find("GameUI(Clone)").GetComponent<GameUIManager>();
			gameUI.GetComponent<Canvas> ().worldCamera = FlashEffectCamera;
		} else if (gameMode == GameMode.team || gameMode == GameMode.teamFriend) {
			gameUIPrefab =  Resources.Load<GameObject>("Game/GameUITeam");
			gameUI = Instantiate (gameUIPrefab);
			gameUIManager = GameObject.Find("GameUITeam(Clone)").GetComponent<GameUIManager>();
			gameUIManager.GetComponent<Canvas> ().worldCamera = FlashEffectCamera;
			gameUI.GetComponent<Canvas> ().worldCamera = FlashEffectCamera;
		} else if (gameMode == GameMode.hunt) {
            gameUIPrefab = Resources.Load<GameObject>("Game/GameUIHunt");
            gameUI = Instantiate(gameUIPrefab);
            gameUIManager = GameObject.Find("GameUIHunt(Clone)").GetComponent<GameUIManager>();
			gameUI.GetComponent<Canvas> ().worldCamera = FlashEffectCamera;
        } else if (gameMode == GameMode.huntFriend) {
            gameUIPrefab = Resources.Load<GameObject>("Game/GameUIHunt");
            gameUI = Instantiate(gameUIPrefab);
            gameUIManager = GameObject.Find("GameUIHunt(Clone)").GetComponent<GameUIManager>();
			gameUI.GetComponent<Canvas> ().worldCamera = FlashEffectCamera;
        }
        // 消除首场景中灰色浮层
        gameUIManager.SurvivalHideGrayCamera();
        
		// Passes the reconnect flag on, so OnGame can tell a rejoin from a fresh start.
		if (PhotonNetworkManager.isReConn)
		{
			PhotonNetworkManager.OnGame(true);
		}else{
			PhotonNetworkManager.OnGame (false);
		}
        // A lower depth makes this camera render before cameras with higher depth.
        gameUICamera.depth = -1;
    }
    
    void Update ()
    {
        // With guidance on, the skill flags are ignored and only the rolled flags count. Ghost
        // arrows are tried first; the angel branch clears only when ghosts are off, so ghost
        // arrows survive a frame where angel arrows are not shown.
        if (GamePlayData.GetInstance().IsNeedGuidanced)
        {
            if (showFindGhost)
            {
                showArrowFindGhost();            
            }
            else
            {
                cleanAllArrow();
            }
            
            // Pursuers never get angel arrows, even when showFindAngel is set.
            if (showFindAngel && PlayerManager.getInstance().GetSelfPlayer().GetFaction() != Faction.pursuer)
            {
                showArrowFindAngel();                
            }
            else if (!showFindGhost)
            {
                cleanAllArrow();
            }
        }
        else
        {
            // Outside guidance, the role must also own the matching skill before the rolled flag
            // can show arrows.
            if (isHadShowGhostSkill && showFindGhost)
            {
                showArrowFindGhost();            
            }
            else
            {
                cleanAllArrow();
            }
            
            if (isHadShowAngelSkill && showFindAngel && PlayerManager.getInstance().GetSelfPlayer().GetFaction() != Faction.pursuer)
            {
                showArrowFindAngel();                
            }
            else if (!(isHadShowGhostSkill && showFindGhost))
            {
                cleanAllArrow();
            }
        }
    }

    private void showArrowFindGhost()
    {
        bool isHadGhost = false;
        // A target counts when its object and its first child are both active. Each one starts its
        // own path request, and because every callback clears before it draws, only the last
        // callback to finish stays on screen.
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> entry in MapUtils.ghostGoDict)
        {
            if (entry.Value.activeSelf && entry.Value.transform.GetChild(0).gameObject.activeSelf)
            {
                isHadGhost = true;
                createFindPathArrow(entry.Value.transform.position);
            }
        }
        // With no visible target, existing arrows are removed at once rather than left pointing at
        // a vanished one.
        if (!isHadGhost)
        {
            cleanAllArrow();
        }
    }

    private void showArrowFindAngel()
    {
        bool isHadAngel = false;
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> entry in MapUtils.angelsGoDict)
        {
            if (entry.Value.activeSelf && entry.Value.transform.GetChild(0).gameObject.activeSelf)
            {
                isHadAngel = true;
                createFindPathArrow(entry.Value.transform.position);
            }
        }
        if (!isHadAngel)
        {
            cleanAllArrow();
        }
    }

    /// <summary>
    /// Example with TeamLightingNum 5: left at 4, adding 1 gives 5, so addFlash(left, 5) runs, then
    /// clearFlash, and the counter returns to 0. Adding 2 from 4 gives 6, which matches neither
    /// test, so nothing is shown and the counter is not reset.
    /// </summary>
    public void addLightn(Team team,int lightnNum)
    {
        if (team == Team.left)
        {
            leftTeamLightnNum += lightnNum;
            if (leftTeamLightnNum <= GamePlayData.GetInstance().gameData[gameMode].TeamLightingNum)
            {
                GameUIManager.instance.addFlash(team, leftTeamLightnNum);
            }
            if (leftTeamLightnNum == GamePlayData.GetInstance().gameData[gameMode].TeamLightingNum)
            {                
                GameUIManager.instance.clearFlash(team);
                leftTeamLightnNum = 0;
            }
        }
        else {
            rightTeamLightnNum += lightnNum;
            if (rightTeamLightnNum <= GamePlayData.GetInstance().gameData[gameMode].TeamLightingNum)
            {
                GameUIManager.instance.addFlash(team, rightTeamLightnNum);
            }
            if (rightTeamLightnNum == GamePlayData.GetInstance().gameData[gameMode].TeamLightingNum)
            {
                GameUIManager.instance.clearFlash(team);
                rightTeamLightnNum = 0;
            }
        }
    }

    public void startGame()
    {
        GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
        // Players are passed to the UI before gameUIManager.startGame, and the map name is set
        // after it.
        gameUIManager.playerAllotCountTimeAnim();
        initPlayerInfo(PlayerManager.getInstance().getPlayers());
        gameUIManager.startGame();
        gameUIManager.setMapName(MapUtils.currentMapName);
        Map map = GamePlayData.GetInstance().GetMap(MapUtils.currentMapName);
        AudioManager.instance.SetMusicAndSoundVolume();
        // Music follows the current map's type; GetMusicType falls back to the desert track.
        AudioManager.instance.PlayBackGroundMusic(GetMusicType(map), true);

        Debug.LogError("startGame");
        // Must run before any day/night change, because ShowFogOfWar and HideFogOfWar use
        // selfPlayer and FullSightLevel.
        DealFogOfWar();
		// Set after the setup steps above, so CheckGameIsRun reports false while startGame is
		// still running.
		gameIsRun = true;  
        if (NotifyManaget.getInstance().getStartGameAction() != null)
        {
            NotifyManaget.getInstance().getStartGameAction()();
        }
        // Stored in voiceChat, so getVoiceChar returns this instance from now on.
        voiceChat = GameObject.Instantiate(LoadResourceUtils.voiceChat) as GameObject;
        VoiceChatControl.instance.InitSpeakEvents();
        PlayerManager.getInstance().GetSelfPlayer().SetSelfPlayer();        
    }

    void DealFogOfWar()
    {
		// 初始化夜晚处理
        selfPlayer = PlayerManager.getInstance().GetSelfPlayer();
        // Read from the hunt entry whatever the current mode is.
        FullSightLevel = GamePlayData.GetInstance().gameData[GameMode.hunt].FullSightLevel;
    }

    public void DayAndNightChanged(bool isDay, int photonid)
    {
        if (isDay)
        {
            currentDayNight = DayOrNight.Day;
            HideFogOfWar();
            MapUtils.HideAngelProp();
            if (HuntGameModePanel.instance != null)
            {
                HuntGameModePanel.instance.isDayComing = true;
                HuntGameModePanel.instance.DayComing();
            }
			// The full-sight overlay is made fully transparent for daytime.
			gameUIManager.fullSightImage.color = new Color(1, 1, 1, 0);
            // Random.Range with ints excludes the upper bound, so the roll is 0 to 9. With value1
            // 0.3 the threshold is 3, so rolls 0, 1 and 2 set the flag: a 30% chance. A value1 of
            // 1 or more always sets it.
            int randomNum = UnityEngine.Random.Range(0, 10);
			if (!GamePlayData.GetInstance().IsNeedGuidanced)
            {
                // Skill entry 10 sets the ghost-arrow chance outside guidance; guidance uses
                // ShowGhostRandomNum instead.
                if (randomNum < GamePlayData.GetInstance().SkillDic[10].value1*10)
                {
                    showFindGhost = true;
                }
                else
                {
                    showFindGhost = false;
                }
            }
            else
            {
                if (randomNum < GamePlayData.GetInstance().ShowGhostRandomNum* 10)
                {
                    showFindGhost = true;
                }
                else
                {
                    showFindGhost = false;
                }
            }
        }
        else
        {
            currentDayNight = DayOrNight.Night;
            MapUtils.ShowAngelProp();
            if (HuntGameModePanel.instance != null)
            {
                HuntGameModePanel.instance.isDayComing = false;
                HuntGameModePanel.instance.NightComing();
            }
            // ShowFogOfWar reads HuntGameModePanel.instance without the null check used just
            // above, so at night it needs that panel to exist.
            ShowFogOfWar(photonid);
            
            int randomNum = UnityEngine.Random.Range(0, 10);
            if (!GamePlayData.GetInstance().IsNeedGuidanced)
            {
                // Skill entry 9 sets the angel-arrow chance; the threshold works as in the daytime
                // example.
                if (randomNum < GamePlayData.GetInstance().SkillDic[9].value1 * 10)
                {
                    showFindAngel = true;
                }
                else
                {
                    showFindAngel = false;
                }
            }
            else
            {
                if (randomNum < GamePlayData.GetInstance().ShowAngelRandom * 10)
                {
                    showFindAngel = true;
                }
                else
                {
                    showFindAngel = false;
                }
            }
        }
    }

    public void cleanAllArrow()
    {        
        // DestroyImmediate removes the arrows within this frame, before a path callback adds new
        // ones.
        for (int i = findPathLists.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(findPathLists[i]);
        }
        findPathLists.Clear();
    }

    public void createFindPathArrow(Vector3 targetPos)
    {        
        Player selfPlayer = PlayerManager.getInstance().GetSelfPlayer();
        // Both ends are turned from tiled-map indices into pathfinding grid coordinates, with the
        // grid y placed on the world z axis.
        MapUtils.MapPos selfTiledMapPos = MapUtils.calculatePlayerTiledMapPosition(selfPlayer);
        int selfDijIndex = MapUtils.tilePos2Index(selfTiledMapPos);
        MapUtils.MapPos selfFindPathPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(selfDijIndex));
        Vector3 selfTarget = new Vector3(selfFindPathPos.x, 0, selfFindPathPos.y);

        MapUtils.MapPos ghostDijMapPos = MapUtils.convertWorldPos2TiledPos(targetPos);
        int ghostDijIndex = MapUtils.tilePos2Index(ghostDijMapPos);
        MapUtils.MapPos ghostFindPathPos = MapUtils.convertPathIndex2PathPos(MapUtils.currentMapIndexToFindIndex(ghostDijIndex));
        Vector3 ghostTarget = new Vector3(ghostFindPathPos.x, 0, ghostFindPathPos.y);

        // This runs once per target each frame, so with two visible targets at 60 fps the timer
        // gains 2/60 s per frame and the index moves about every 0.25 s.
        currentshowYellowArrowTime += Time.deltaTime;
        if (currentshowYellowArrowTime >= 0.5f)
        {
            currentshowYellowArrowTime = 0f;
            currentshowYellowArrowIndex++;
        }
        // StartPath is asynchronous; the callback runs later and reads currentshowYellowArrowIndex
        // as it is at that time.
        selfPlayer.seeker.StartPath(selfTarget, ghostTarget, new OnPathDelegate((Path p) => {
            if (p.path.Count > 0)
            {
                // Wraps the highlight index back to 0 once it passes the path length.
                if (currentshowYellowArrowIndex >= p.path.Count)
                {
                    currentshowYellowArrowIndex = 0;
                }
                // i counts nodes from the start. The first node is the player's own tile and gets
                // no arrow, so arrows use i from 2 to Count. On a 5-node path the index cycles 0
                // to 4, so the yellow mark shows on nodes 1 to 3 only, never on the last node.
                int i = 0;
                int findPathIndex = MapUtils.findIndexToCurrentMapIndex(p.path[0].NodeIndex);
                MapUtils.MapPos previousMapPos = MapUtils.MapIndex2TiledMapPos(findPathIndex);
                cleanAllArrow();
                foreach (GraphNode node in p.path)
                {
                    if (i == 0) {
                        i++;
                        continue;
                    }
                    i++;
                    int index = MapUtils.findIndexToCurrentMapIndex(node.NodeIndex);
                    MapUtils.MapPos mapPos = MapUtils.MapIndex2TiledMapPos(index);
                    // The angle comes from the step's direction between neighbouring tiles, one
                    // case for each of the 8 directions. A step that stays on the same tile keeps
                    // angle 0.
                    Quaternion rotation = Quaternion.Euler(0, 0, 0);
                    if (mapPos.x > previousMapPos.x && mapPos.y == previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, 0);                        
                    }
                    else if (mapPos.x == previousMapPos.x && mapPos.y > previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, -110);                        
                    }
                    else if (mapPos.x > previousMapPos.x && mapPos.y > previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, -60);                        
                    }
                    else if (mapPos.x < previousMapPos.x && mapPos.y < previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, 125);                        
                    }
                    else if (mapPos.x < previousMapPos.x && mapPos.y == previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, 180);                        
                    }
                    else if (mapPos.x == previousMapPos.x && mapPos.y < previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, 70);                        
                    }
                    else if (mapPos.x > previousMapPos.x && mapPos.y < previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, 35);                        
                    }
                    else if (mapPos.x < previousMapPos.x && mapPos.y > previousMapPos.y)
                    {                        
                        rotation = Quaternion.Euler(0, 0, -145);                        
                    }

                    // Each red arrow sits at its tile's world position; its Yellow child stays
                    // visible only on the highlighted step.
                    GameObject findPathObj = (GameObject)GameObject.Instantiate(LoadResourceUtils.GuidanceFindPathArrowRed, MapUtils.convertTiledMapPos2WorldPos(mapPos), rotation);
                    GameObject yellowImage = findPathObj.transform.FindChild("Yellow").gameObject;
                    if (i != currentshowYellowArrowIndex)
                    {
                        yellowImage.SetActive(false);
                    }
                    
                    previousMapPos = mapPos;
                    findPathLists.Add(findPathObj);
                }                
            }
        }));
    }	

    void ShowFogOfWar(int photonid)
    {
		// Once the hunt panel level reaches FullSightLevel, the overlay becomes fully opaque and
		// the player's fog image is hidden instead of shown.
		if (HuntGameModePanel.instance.nowLevel >= FullSightLevel)
		{			
			gameUIManager.fullSightImage.color = new Color(1, 1, 1, 1);
			if (selfPlayer != null)
			{
				selfPlayer.HideFogOfWar_Image();
			}
		}
		else
		{
			gameUIManager.fullSightImage.color = new Color(1, 1, 1, 0);
			if (selfPlayer != null)
			{
				selfPlayer.ShowFogOfWar_Image();
			}
		}
        // The night particle plays for everyone except the local player whose id triggered
        // nightfall.
        if (photonid != PhotonNetwork.player.ID)
        {
            InstantiateDayAndNightParticle(LoadResourceUtils.nightComing);            
        }
        // The turn-into-ghost effect plays only when the triggering player is known and still has
        // a live game object.
        if (PlayerManager.getInstance().getPlayers().ContainsKey(photonid) && PlayerManager.getInstance().getPlayers()[photonid] != null && PlayerManager.getInstance().getPlayers()[photonid].gameObject != null)
        {
            PlayerManager.getInstance().getPlayers()[photonid].CreateGameParticle(LoadResourceUtils.TurnIntoGhost, false, null);
        }
    }

    void HideFogOfWar()
    {
		InstantiateDayAndNightParticle(LoadResourceUtils.dayComging);
		if (selfPlayer != null)
		{
			selfPlayer.HideFogOfWar_Image();
		}		
    }
    void InstantiateDayAndNightParticle(GameObject particles)
    {
        // The particle comes from the pool and is parented under the game UI with its local
        // transform reset. It goes back to the pool after its first child's particle system
        // duration.
        Transform particle = getSpawnPool().Spawn(particles);
        particle.parent = gameUIManager.transform;
        particle.transform.localScale = Vector3.one;
        particle.transform.localEulerAngles = Vector3.zero;
        particle.transform.localPosition = Vector3.zero;
        GameUtility.GetInstance().DelayTime(particle.transform.GetChild(0).GetComponent<ParticleSystem>().duration, delegate () {
            getSpawnPool().Despawn(particle);
        });
    }


    private MusicType GetMusicType(Map map)
    {
        // A missing map falls back to the desert track, the same as an unknown map_type.
        if (map == null)
        {
            return MusicType.Gaming_Desert;
        }
        switch (map.map_type)
        {
            case "grass":
            case "ice":
                return MusicType.Gaming_ParkAndIceGround;
            case "tomb":
                return MusicType.Gaming_Tomb;               
            default:
                return MusicType.Gaming_Desert;
        }

    }

    public void initPlayerInfo(Dictionary<int,Player> players)
    {
        gameUIManager.initPlayerInfo(players);
    }

    public void showGameHintBanner(PlayerInfo playerinfo)
    {
        gameUIManager.showGameHintBanner(playerinfo);
    }

    public void changeGameHintbanner(PlayerInfo playerinfo)
    {
		// The banner changes only while the local player is alive.
		if (PlayerManager.getInstance ().GetSelfPlayer ().isDie == false) 
		{
            gameUIManager.changeGameHintbanner (playerinfo);
		}
    }

    public void showPropIcon(string propName)
    {        
        gameUIManager.showPropIcon(propName);
    }
    public void addPlayerInfo(Player player)
    {
        gameUIManager.addPlayerInfo(player);
    }
    public void showBlood(bool show)
    {
        gameUIManager.showBlood(show);
    }

    public void showQuitGame()
    {
        // Once isSettment is set, the quit dialog no longer opens.
        if (!isSettment)
        {
            gameUIManager.showQuirGame();
        }
    }
    public void changeShot(Player player,float effectTime)
    {
        // The angel effect is shown now and hidden by a delayed callback after effectTime; the UI
        // shot change uses the same duration.
        player.getPlayerLevel().showAngelEffect();
        GameUtility.GetInstance().DelayTime(effectTime, delegate() {
            player.getPlayerLevel().hideAngelEffect();
        });
        gameUIManager.changeShot(effectTime);
    }
    /// <summary>
    /// Only records the state; unlike DayAndNightChanged it changes no fog, particles or arrow
    /// flags.
    /// </summary>
    public void setCurrentDayNight(DayOrNight dayOrNight)
    {
        currentDayNight = dayOrNight;
    }
    public DayOrNight getCurrentDayNight()
    {
        return currentDayNight;
    }
}
