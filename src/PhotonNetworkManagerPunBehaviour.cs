/*
 * Receives Photon callbacks and custom room events during matchmaking and a running match, and
 * turns them into game state, map objects and UI. OnEvent is hooked up by Init and routes each
 * event to a private handler after casting its payload; most payloads are a Dictionary<byte,
 * object> whose key 1 holds an object[]. The LoadGameThings_IE coroutine moves loadingStep from 0
 * to 4. It waits for the map (event 101), player (event 10) and AI (event 110) payloads and
 * publishes each step as the player property playerInGameLoadingStep. Photon IDs of 1000 or more
 * are treated as AI players throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ExitGames.Client.Photon;
using BrareRa;
using UnityEngine;
using Object = UnityEngine.Object;

/**
 * Photon 服务器网络回调
 **/
public class PhotonNetworkManagerPunBehaviour : Photon.PunBehaviour
{
    //级别掉线检查，因为在游戏里中的
    public bool receiverStartGame;
    //游戏是否切换到后台
    public bool isBackRun;
    /// <summary>
    /// OnConnectedToPhoton resets this to false on each connection, and OnConnectedToMaster sets it
    /// to true right after its JoinRandomRoom call. A master-server connection therefore joins a
    /// room at most once per Photon connection.
    /// </summary>
    public bool isFirstConnect;

    //游戏数据
    private GameData m_gameData;

    private int newPlayerPhotonId = 0;

    //Key:photonid,分别存储玩家信息在数组 0:国家 1:省市 2:昵称 3:游戏ID 4:默认英雄ID 5:12 6:普系技能 7:猛系技能 8:灵系技能 9:选择的英雄等级 10:段位 11:星 12:龙头 13:眼睛 14:鞋子
    public Dictionary<int, object[]> playerInfo;
    /// <summary>
    /// Seconds counted by checkMasterAIIsActive while this client is master; it goes back to 0 each
    /// time it reaches 10.
    /// </summary>
    float checkMasterAIIsActiveTime = 0; //AI激活检测

    //加载游戏流程存储
    private object[] mapObjs;//存储获取的地图信息
    /// <summary>
    /// Set by event 10. LoadGameThings_IE polls until this is non-null, passes it to loadPlayer,
    /// and sets it back to null when loading finishes, so the next match waits for a fresh payload.
    /// Entry 1 must be the per-player info dictionary keyed by Photon ID.
    /// </summary>
    public object[] playerObjs;//存储玩家信息
    /// <summary>
    /// True once addAI has run as master, or once the AI step was skipped. It is cleared when
    /// loading restarts and by the survival leave event so AI can be spawned again. While the
    /// client is master, CheckIsCanStartGame reads a false value here as a client that took over
    /// mid-load and still has to create AI.
    /// </summary>
    public bool isMasterCreateAI = false;
    /// <summary>
    /// OnFailedToConnectToPhoton sets this so that the OnDisconnectedFromPhoton that follows skips
    /// its quit and main-menu handling. That handler clears it again every time it runs.
    /// </summary>
    bool isOnFailedToConnectToPhoton;
    /// <summary>
    /// Loading progress of this client: 1 after the UI step, 2 after loadGame, 3 after loadPlayer,
    /// 4 after the AI step. Each wait loop in LoadGameThings_IE spins until the handler of the
    /// previous step writes the next value, so setting a step out of order stalls or skips loading.
    /// </summary>
    public int loadingStep = 0;
    /// <summary>
    /// True from the start of LoadGameThings_IE until loading has finished.
    /// </summary>
    public bool isMatchingGame = false;
    /// <summary>
    /// Photon ID of the master as last seen. It is refreshed from PhotonNetwork.masterClient at the
    /// start of loading, in GetPlayerLoadingStep, in CheckIsCanStartGame and in OnMasterChanged. It
    /// is also set directly when this client hands mastership to someone else.
    /// </summary>
    public int roomMasterPhotonId;//当前房间的房主信息

    //需要实时进行调用，是否全部加载完毕
    [HideInInspector]
    public bool isUpdateLoadingStep = false;
    /// <summary>
    /// PlayerManager cached at the start of LoadGameThings_IE.
    /// </summary>
    PlayerManager pm;
    /// <summary>
    /// The step value that counts as fully loaded. CheckIsCanStartGame and
    /// UpdateLoadStepOnLoadingFinish compare against it, and OnPlayerDisConnectPhoton writes it for
    /// players who dropped.
    /// </summary>
    int loadingEndStep = 4; //pun一共有多少步完毕
    [HideInInspector]
    public bool doNoteNeedAI = false;

    /// <summary>
    /// Set when this client has called SetMasterClient for a replacement master during loading, so
    /// CheckIsCanStartGame does not hand mastership over a second time. OnMasterClientSwitched
    /// clears it.
    /// </summary>
    bool isRoomMasterChanged = false;//是否已进行切换房主
    /// <summary>
    /// The master's loading step as shown in the loading UI. In GetPlayerLoadingStep every AI entry
    /// copies this value.
    /// </summary>
    public int masterLoadingStep = 0;//房主的加载步骤
    /// <summary>
    /// How long a non-master client waits before it treats the master as dropped during loading.
    /// LoadGameThings_IE replaces the initial value with a random value from 8 to 13 on each load.
    /// The value is compared against the difference between two server timestamps.
    /// </summary>
    float waitTime = 258f;

    /// <summary>
    /// Server timestamp string taken when loading starts, and again after step 4.
    /// CheckIsCanStartGame parses it with int.Parse, so it must be a decimal integer that fits an
    /// int.
    /// </summary>
    public string nowDateTime = string.Empty;

    void Start()
    {
    }

    /// <summary>
    /// 因为PhotonNetworkManagerPunBehaviour是在NetWork物体上自动进行管理创建，所以Awake并不会执行，需要进行手动赋值
    /// </summary>
    public void Init()
    {
        // Plain assignment, so this replaces any earlier OnEventCall handler rather than adding to
        // it. Until Init has run, no custom event reaches OnEvent.
        PhotonNetwork.OnEventCall = this.OnEvent;
    }

    /// <summary>
    /// Dispatches on the event code. In most cases the content is cast to Dictionary&lt;byte,
    /// object&gt; and entry 1 is read as object[]. Codes 111, 124, 126, 136, 37 and 38 read no
    /// payload, and 115 casts but does not read one. A payload in another shape throws
    /// InvalidCastException, and one without key 1 throws KeyNotFoundException. senderid is only
    /// forwarded to the HP, create-power, create-prop and lightning handlers.
    /// </summary>
    private void OnEvent(byte eventcode, object content, int senderid)
    {
        switch (eventcode)
        {
            //加载游戏事件
            case 101:
                // The map payload is only stored here. LoadGameThings_IE polls loadGameObjects and
                // calls loadGame once it is non-null.
                Dictionary<byte, object> data = (Dictionary<byte, object>)content;
                object[] loadGameobjects = (object[])data[(byte)1];
                GamePlayData.GetInstance().loadGameObjects = loadGameobjects;
                Debug.LogError(loadGameobjects + "loadGameObjloadGameObjloadGameObj");
                // In a friend single room, the friend list is built from the matching room. After
                // 0.2 s the loading screen is shown and the game scene is loaded.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
                {
                    GamePlayData.GetInstance().FriendDataList_Single = MatchingSingleRoom.instance.DealMatchingThings();
                    GameUtility.GetInstance().DelayTime(0.2f, delegate
                    {
                        Matching.instance.ShowLoadingScene();
                        LoadingScenesManager.GetInstance.LoadGameScene();
                    });
                }
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
                {
                    // huntFriend is switched to hunt before the gameData lookup below. The lookup
                    // therefore reads the hunt data, and the room-closing check further down also
                    // sees hunt.
                    GamePlayData.GetInstance().SetGameMode(GameMode.hunt);
                    GameUtility.GetInstance().DelayTime(0.2f, delegate
                    {
                        Matching.instance.ShowLoadingScene();
                        LoadingScenesManager.GetInstance.LoadGameScene();
                    });
                }
                // m_gameData is set here and is later read by the stun, speed and energy handlers.
                // Those events must arrive after event 101 of the same match, or they read null or
                // stale data.
                m_gameData = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()];
                m_gameData.setNormalSpeed(m_gameData.NormalSpeed);
                m_gameData.setFastSpeed(m_gameData.FastSpeed);
                // In a guidance session, GuidanceAISpeed adjusts the AI speed on this game data.
                if (GamePlayData.GetInstance().IsNeedGuidanced)
                {
                    GamePlayData.GetInstance().GuidanceAISpeed(m_gameData);
                }
                // In every mode except survival and hunt, the room is closed to new joiners as
                // soon as the map arrives. For hunt, room openness is handled by the player-count
                // checks in OnPhotonPlayerConnected, OnPhotonPlayerDisconnected and startGame.
                if (GamePlayData.GetInstance().GetGameMode() != GameMode.survival && GamePlayData.GetInstance().GetGameMode() != GameMode.hunt && GamePlayData.GetInstance().GetGameMode() != GameMode.huntFriend)
                {
                    PhotonNetwork.room.IsOpen = false;
                }
                Debug.LogError("LoadingGameEvent");
                break;

            //扣血
            case 102:
                // Entry 0 is the player's new HP as a float, and entry 1 the Photon ID of the
                // player whose HP changes.
                Dictionary<byte, object> hpdata = (Dictionary<byte, object>)content;
                object[] enemyPlayerHp = (object[])hpdata[(byte)1];
                receivePlayerDeductHp(enemyPlayerHp, senderid);
                break;

            case 103:
                // Entries 0 and 1 are the bean's tile x and y as ints, and entry 2 the eater's
                // Photon ID.
                Dictionary<byte, object> enatEnergyDdata = (Dictionary<byte, object>)content;
                object[] enatEnergyDataObj = (object[])enatEnergyDdata[(byte)1];
                receiverEatPower(enatEnergyDataObj);
                break;

            case 104:
                // Entry 0 is the box key string, entry 1 the PropType as int, and entry 2 the
                // eater's Photon ID.
                Dictionary<byte, object> propData = (Dictionary<byte, object>)content;
                object[] enatPropObjs = (object[])propData[(byte)1];
                receiverEatProp(enatPropObjs);
                break;

            case 106:
                Dictionary<byte, object> createEnergyData = (Dictionary<byte, object>)content;
                object[] createEnergyDataObjs = (object[])createEnergyData[(byte)1];
                receivercCeatePower(createEnergyDataObjs, senderid);
                break;

            case 107:
                Dictionary<byte, object> createPropData = (Dictionary<byte, object>)content;
                object[] createPropDataObjs = (object[])createPropData[(byte)1];
                receivercCeateProp(createPropDataObjs, senderid);
                break;

            case 105:
                Dictionary<byte, object> eatFlashData = (Dictionary<byte, object>)content;
                object[] eatFlashDataObjs = (object[])eatFlashData[(byte)1];
                receiverCatchLamsterI(eatFlashDataObjs);
                break;

            //加载AI事件
            case 110:
                // The AI payload is stored and the need for AI is flagged. On the master,
                // LoadGameThings_IE waits for this payload before calling addAI.
                Dictionary<byte, object> aiObjects = (Dictionary<byte, object>)content;
                object[] aiobjs = (object[])aiObjects[(byte)1];
                GamePlayData.GetInstance().loadAiGameobjects = aiobjs;
                GamePlayData.GetInstance().SetIsNeedAIObj(true);
                Debug.LogError("LoadingAIEvent");
                break;

            //开始游戏
            case 111:
                // Event 111 starts the match. Setting receiverStartGame afterwards stops
                // OnApplicationPause and OnApplicationFocus from leaving the room when the app
                // goes to the background.
                Debug.Log("startEvemnt");
                startGame();
                receiverStartGame = true;
                break;

            case 112:
                Dictionary<byte, object> usePropData = (Dictionary<byte, object>)content;
                object[] usePropDataObjs = (object[])usePropData[(byte)1];
                receiverUsePropSuccess(usePropDataObjs);
                break;

            case 113:
                Dictionary<byte, object> gameResultData = (Dictionary<byte, object>)content;
                object[] gameResultObjs = (object[])gameResultData[(byte)1];
                receiverGameResult(gameResultObjs);
                break;

            case 114:
                Dictionary<byte, object> allotTeamData = (Dictionary<byte, object>)content;
                object[] allotTeamDataObjs = (object[])allotTeamData[(byte)1];
                receiverAllotTeam(allotTeamDataObjs);
                break;

            case 115:
                // No data is read from event 115. receiverGameOver checks IsEndGame, so a repeated
                // event does nothing.
                Dictionary<byte, object> gameOverData = (Dictionary<byte, object>)content;
                receiverGameOver();
                break;

            case 109:
                Dictionary<byte, object> playerShowData = (Dictionary<byte, object>)content;
                object[] playerShowDataObjs = (object[])playerShowData[(byte)1];
                receiverPlayerShow(playerShowDataObjs);
                break;

            case 108:
                Dictionary<byte, object> playerHideData = (Dictionary<byte, object>)content;
                object[] playerHideDataObjs = (object[])playerHideData[(byte)1];
                receiverPlayerHide(playerHideDataObjs);
                break;

            //加载玩家事件
            case 10:
                // Only playerObjs is stored here; loadPlayer runs later from LoadGameThings_IE.
                // Entry 1 of the payload must be a Dictionary<int, object[]> keyed by Photon ID,
                // or the cast below throws.
                Dictionary<byte, object> loadPlayerData = (Dictionary<byte, object>)content;
                object[] loadPlayerDataObjs = (object[])loadPlayerData[(byte)1];
                playerObjs = loadPlayerDataObjs;
                Dictionary<int, object[]> teamDataList = (Dictionary<int, object[]>)playerObjs[1];

                GamePlayData.GetInstance().allPlayerInfoDict = teamDataList;
                Debug.LogWarning("LoadingPlayerEvent");
                break;

            case 116:
                Dictionary<byte, object> teamDeathData = (Dictionary<byte, object>)content;
                object[] teamDeathPlayerData = (object[])teamDeathData[(byte)1];
                RecieveResumeDeathTeamerSuccess(teamDeathPlayerData);
                break;

            case 117:
                Dictionary<byte, object> lightnData = (Dictionary<byte, object>)content;
                object[] lightnDataObjs = (object[])lightnData[(byte)1];
                receiverEatLightn(lightnDataObjs);
                break;

            case 118:
                Dictionary<byte, object> createLightnData = (Dictionary<byte, object>)content;
                object[] createLightnDataObjs = (object[])createLightnData[(byte)1];
                receivercCeateLightn(createLightnDataObjs, senderid);
                break;

            case 119:
                Dictionary<byte, object> lightncountTimeData = (Dictionary<byte, object>)content;
                object[] lightncountTimeDataObjs = (object[])lightncountTimeData[(byte)1];
                receivercCountTimeLightn(lightncountTimeDataObjs, senderid);
                break;

            case 120:
                Dictionary<byte, object> gameOverResultData = (Dictionary<byte, object>)content;
                object[] gameOverResultDataObjs = (object[])gameOverResultData[(byte)1];
                RecieveTeamGameResultDate(gameOverResultDataObjs);
                break;

            case 121:
                Dictionary<byte, object> pursureCatchPursuerData = (Dictionary<byte, object>)content;
                object[] pursureCatchPursuerDataObjs = (object[])pursureCatchPursuerData[(byte)1];
                RecievePursuerCatchPursuerResult(pursureCatchPursuerDataObjs);
                break;

            case 122:
                Dictionary<byte, object> startFriendGameData = (Dictionary<byte, object>)content;
                object[] startFInitFriendGameDataObj = (object[])startFriendGameData[(byte)1];
                OnMasterClickStartGame(startFInitFriendGameDataObj);
                break;

            case 124:
                // Event 124 has no payload; it tells the team room that a requested team change
                // was refused.
                OnChangeTeamFailed();
                break;

            case 123:
                Dictionary<byte, object> changeTeamData = (Dictionary<byte, object>)content;
                object[] changeTeamDataObj = (object[])changeTeamData[(byte)1];
                TeamChanged(changeTeamDataObj);
                break;

            case 125:
                Debug.LogError("Peekaboo.EventCode.changeTeamMakePhotonIdToRoomIndex");
                Dictionary<byte, object> changeTeam2Data = (Dictionary<byte, object>)content;
                object[] changeTeam2DataObj = (object[])changeTeam2Data[(byte)1];
                TeamPlayerQuitRoom(changeTeam2DataObj);
                break;

            //心跳异常
            case 126:
                // The main UI is reset to the main interface and a tip is shown. The client only
                // disconnects when the tip's callback runs. Before that, the callback pushes
                // auto-login in guidance mode, or returns to the main interface in other modes.
                UIMainController.GetInstance().PopTo(UIType.MainInterface);
                UIMainController.GetInstance().Push(UIType.Tip);
                ((Tip)UIWindowManager.GetInstance().GetWindow(UIType.Tip)).GetComponent<Tip>().Init("网络异常,请您重新再试", delegate ()
                {
                    if (GamePlayData.GetInstance().GetGameMode() == GameMode.guidance)
                    {
                        UIMainController.GetInstance().Push(UIType.LoginAuto);
                    }
                    else
                    {
                        UIMainController.GetInstance().PopTo(UIType.MainInterface);
                    }
                    PhotonNetwork.Disconnect();
                });
                break;

            case 127:
                Dictionary<byte, object> countDayOrNightData = (Dictionary<byte, object>)content;
                object[] countDayOrNightObjs = (object[])countDayOrNightData[(byte)1];
                receiverCountDayOrNight(countDayOrNightObjs);
                break;

            case 128:
                Dictionary<byte, object> purserCatchLamsterStartObj = (Dictionary<byte, object>)content;
                object[] purserCatchLamsterStartObjs = (object[])purserCatchLamsterStartObj[(byte)1];
                OnPurserCatchLamsterStart(purserCatchLamsterStartObjs);
                break;

            case 129:
                Dictionary<byte, object> purserCatchLamsterEndObj = (Dictionary<byte, object>)content;
                object[] purserCatchLamsterEndObjs = (object[])purserCatchLamsterEndObj[(byte)1];
                OnPurserCatchLamsterEnd(purserCatchLamsterEndObjs);
                break;

            case 130:
                Dictionary<byte, object> lamsterDogeObj = (Dictionary<byte, object>)content;
                object[] lamsterDogeObjs = (object[])lamsterDogeObj[(byte)1];
                break;

            case 131:
                Dictionary<byte, object> survivalGameResultData = (Dictionary<byte, object>)content;
                object[] survivalGameResultObjs = (object[])survivalGameResultData[(byte)1];
                RecieveSurvivalRankDate(survivalGameResultObjs);
                break;

            case 132:
                Dictionary<byte, object> survivalKillPeopleEffect = (Dictionary<byte, object>)content;
                object[] survivalKillPeopleEffectObjs = (object[])survivalKillPeopleEffect[(byte)1];
                RecieveSurvivalKillPeopleEffect(survivalKillPeopleEffectObjs);
                break;

            case 133:
                Dictionary<byte, object> survivalIncreResult = (Dictionary<byte, object>)content;
                object[] survivalIncreResultObjs = (object[])survivalIncreResult[(byte)1];
                RecieveSurvivalKAddPlayerEvent(survivalIncreResultObjs);
                break;

            case 134:
                Dictionary<byte, object> survivalLeaveRoom = (Dictionary<byte, object>)content;
                object[] survivalLeaveRoomObj = (object[])survivalLeaveRoom[(byte)1];
                RecieveSurvivalLeavelPlayerEvent(survivalLeaveRoomObj);
                break;

            case 135:
                Dictionary<byte, object> AddMatchingPlayer = (Dictionary<byte, object>)content;
                object[] AddMatchingPlayerObj = (object[])AddMatchingPlayer[(byte)1];
                AddMatchingPlayerMessage(AddMatchingPlayerObj);
                break;

            case 136:
                break;

            case 137:
                // Event 137 sets doNoteNeedAI, which decides whether the master waits for and
                // spawns AI during loading.
                Debug.LogError("LoadingdoNotNeedAIWhileMatchingEvent");
                Dictionary<byte, object> matching_doNoteNeedAIWhileMatching = (Dictionary<byte, object>)content;
                object[] matching_doNoteNeedAIWhileMatching_Objs = (object[])matching_doNoteNeedAIWhileMatching[(byte)1];
                DoNoteNeedAIWhileMatching(matching_doNoteNeedAIWhileMatching_Objs);
                break;

            case 138:
                Dictionary<byte, object> huntModeGameTimeChanged = (Dictionary<byte, object>)content;
                object[] huntModeGameTimeChangedObjs = (object[])huntModeGameTimeChanged[(byte)1];
                receiverHuntTimes(huntModeGameTimeChangedObjs);
                break;

            case 141:
                Dictionary<byte, object> huntModeEatGhostData = (Dictionary<byte, object>)content;
                object[] huntModeeatGhostDataObjs = (object[])huntModeEatGhostData[(byte)1];
                receiverEatGhost(huntModeeatGhostDataObjs);
                break;

            case 142:
                Dictionary<byte, object> huntModeEatEmpirData = (Dictionary<byte, object>)content;
                object[] huntModeeatEmpirDataObjs = (object[])huntModeEatEmpirData[(byte)1];
                receiverEatEmpir(huntModeeatEmpirDataObjs);
                break;

            case 139:
                Dictionary<byte, object> huntModeCreateGhostData = (Dictionary<byte, object>)content;
                object[] huntModeCreateGhostDataObjs = (object[])huntModeCreateGhostData[(byte)1];
                receivercreateGhost(huntModeCreateGhostDataObjs);
                break;

            case 140:
                Dictionary<byte, object> huntModeCreateEmpirData = (Dictionary<byte, object>)content;
                object[] huntModeCreateEmpirDataObjs = (object[])huntModeCreateEmpirData[(byte)1];
                receivercreateEmpir(huntModeCreateEmpirDataObjs);
                break;

            case 150:
                Dictionary<byte, object> huntModeCreateEatAngleData = (Dictionary<byte, object>)content;
                object[] huntModeCreateEatAngleDataObjs = (object[])huntModeCreateEatAngleData[(byte)1];
                receivercreateAngle(huntModeCreateEatAngleDataObjs);
                break;

            case 143:
                Dictionary<byte, object> huntModechangeFactironData = (Dictionary<byte, object>)content;
                object[] huntModeChangeFactironDataObjs = (object[])huntModechangeFactironData[(byte)1];
                receiverChangeFactiron(huntModeChangeFactironDataObjs);
                break;

            case 144:
                Dictionary<byte, object> huntModeLevelData = (Dictionary<byte, object>)content;
                object[] huntModeLevelObjs = (object[])huntModeLevelData[(byte)1];
                OnRecieveHuntLevel(huntModeLevelObjs);
                break;

            case 145:
                Dictionary<byte, object> huntModeKillPeopleData = (Dictionary<byte, object>)content;
                object[] huntModeKillPeopleDataObjs = (object[])huntModeKillPeopleData[(byte)1];
                HuntModeKillPeople(huntModeKillPeopleDataObjs);
                break;

            case 146:
                Dictionary<byte, object> huntModeGameResultDate = (Dictionary<byte, object>)content;
                object[] huntModeGameResultDateObjs = (object[])huntModeGameResultDate[(byte)1];
                RecieveHuntGameResultDate(huntModeGameResultDateObjs);
                break;

            case 147:
                Dictionary<byte, object> huntModeRenegingResultData = (Dictionary<byte, object>)content;
                object[] huntModeRenegingResultDataObjs = (object[])huntModeRenegingResultData[(byte)1];
                HuntModeRenegingResultData(huntModeRenegingResultDataObjs);
                break;

            case 148:
                Dictionary<byte, object> huntModeChangeNewPropData = (Dictionary<byte, object>)content;
                object[] huntModeChangeNewPropDataObjs = (object[])huntModeChangeNewPropData[(byte)1];
                updateHuntProp(huntModeChangeNewPropDataObjs);
                break;

            case 149:
                Dictionary<byte, object> huntModeDayAndNightChangedData = (Dictionary<byte, object>)content;
                object[] huntModeDayAndNightChangedDataObjs = (object[])huntModeDayAndNightChangedData[(byte)1];
                HuntModeDayAndNightChanged(huntModeDayAndNightChangedDataObjs);
                break;

            case 151:
                Dictionary<byte, object> huntModeEatAngelData = (Dictionary<byte, object>)content;
                object[] huntModeeatAngelDataObjs = (object[])huntModeEatAngelData[(byte)1];
                receiverEatAngel(huntModeeatAngelDataObjs);
                break;

            case 153:
                Dictionary<byte, object> Survivalmisslamster = (Dictionary<byte, object>)content;
                object[] Survivalmisslamsterobj = (object[])Survivalmisslamster[(byte)1];
                PursuerMissLamster(Survivalmisslamsterobj);
                break;

            case 154:
                Dictionary<byte, object> triggerPropEvent = (Dictionary<byte, object>)content;
                object[] triggerPropEventobject = (object[])triggerPropEvent[(byte)1];
                triggerPropSuccess(triggerPropEventobject);
                break;

            case 155:
                Dictionary<byte, object> havePlayerSpeakEvent = (Dictionary<byte, object>)content;
                object[] havePlayerSpeakEventObject = (object[])havePlayerSpeakEvent[(byte)1];
                HavePlayerSpeak(havePlayerSpeakEventObject);
                break;

            case 156:
                Dictionary<byte, object> loadPlayerSuccess = (Dictionary<byte, object>)content;
                object[] loadPlayerSuccessObject = (object[])loadPlayerSuccess[(byte)1];
                loadPlayerSuccessEvent(loadPlayerSuccessObject);
                break;

            case 157:
                Dictionary<byte, object> startAddSpeed = (Dictionary<byte, object>)content;
                object[] startAddSpeedObjects = (object[])startAddSpeed[(byte)1];
                PlayerStartSpeedUp(startAddSpeedObjects);
                break;

            case 158:
                Dictionary<byte, object> stopAddSpeed = (Dictionary<byte, object>)content;
                object[] stopAddSpeedObjects = (object[])stopAddSpeed[(byte)1];
                PlayerStopSpeedUp(stopAddSpeedObjects);
                break;

            case 159:
                Dictionary<byte, object> reconnectGOData = (Dictionary<byte, object>)content;
                object[] reconnectGameOverDataObjs = (object[])reconnectGOData[(byte)1];
                reconnectGameOver(reconnectGameOverDataObjs);
                break;

            case 161:
                Dictionary<byte, object> transFormFinishData = (Dictionary<byte, object>)content;
                object[] transFormFinishDataObjs = (object[])transFormFinishData[(byte)1];
                TransformFinishEvent(transFormFinishDataObjs);
                break;

            case 160:
                Dictionary<byte, object> eatPropFail = (Dictionary<byte, object>)content;
                object[] propList = (object[])eatPropFail[(byte)1];
                eatPropFailEvent(propList);
                break;

            case 162:
                Dictionary<byte, object> survivalEat = (Dictionary<byte, object>)content;
                object[] PropData = (object[])survivalEat[(byte)1];
                // The second argument of CanOpenBox and LeaveBox selects the kind of box: 0 prop,
                // 1 lightning, 2 ghost, 3 angel. The event codes do not follow that order: 164 is
                // angel and 165 is ghost, and the same swap holds for 169 and 170.
                CanOpenBox(PropData, 0);
                break;

            case 163:
                Dictionary<byte, object> survivalEatLightData = (Dictionary<byte, object>)content;
                object[] lightData = (object[])survivalEatLightData[(byte)1];
                CanOpenBox(lightData, 1);
                break;

            case 165:
                Dictionary<byte, object> SurvivalCanEatGhostBox = (Dictionary<byte, object>)content;
                object[] GhostData = (object[])SurvivalCanEatGhostBox[(byte)1];
                CanOpenBox(GhostData, 2);
                break;

            case 164:
                Dictionary<byte, object> SurvivalCanEatAngelBox = (Dictionary<byte, object>)content;
                object[] AngelData = (object[])SurvivalCanEatAngelBox[(byte)1];
                CanOpenBox(AngelData, 3);
                break;

            case 167:
                Dictionary<byte, object> eat = (Dictionary<byte, object>)content;
                object[] propLeave = (object[])eat[(byte)1];
                LeaveBox(propLeave, 0);
                break;

            case 168:
                Dictionary<byte, object> el2 = (Dictionary<byte, object>)content;
                object[] lightLeave = (object[])el2[(byte)1];
                LeaveBox(lightLeave, 1);
                break;

            case 170:
                Dictionary<byte, object> el3 = (Dictionary<byte, object>)content;
                object[] GhostLeave = (object[])el3[(byte)1];
                LeaveBox(GhostLeave, 2);
                break;

            case 169:
                Dictionary<byte, object> el4 = (Dictionary<byte, object>)content;
                object[] AngelLeave = (object[])el4[(byte)1];
                LeaveBox(AngelLeave, 3);
                break;

            //对应cpp里面的Photon_Event_autoHost

            //向服务器申请选择房主
            case 37:
                // Event 37 makes this client ask to become master itself.
                PhotonNetwork.SetMasterClient(PhotonNetwork.player);
                break;
            //新玩家加入
            case 38:
                break;
        }
    }


    #region event_解析

    /// <summary>
    /// Entry 0 is a key split on 'A' whose first two parts are the tile x and y. Entry 1 is an int
    /// passed unchanged to the box on that tile. For example, key "12A7A3" with value 5 and index 2
    /// calls CanOpenGhost(5) on the ghost box at (12,7). A tile without a box of that kind is
    /// ignored. A key whose parts are not integers throws FormatException.
    /// </summary>
    private void CanOpenBox(object[] obj, int index)
    {
        string s = (string)obj[0];
        string[] s2 = s.Split('A');

        int a = (int)obj[1];

        MapUtils.MapPos MapPos = new MapUtils.MapPos
        {
            x = Convert.ToInt32(s2[0]),
            y = Convert.ToInt32(s2[1])
        };
        switch (index)
        {
            case 0:
                if (MapUtils.propGoDict.ContainsKey(MapPos))
                {
                    MapUtils.propGoDict[MapPos].GetComponent<Prop>().CanOpenBox(a);
                }
                break;
            case 1:
                Debug.LogError("\tcontain\t" + MapUtils.lightnGoDict.ContainsKey(MapPos));
                if (MapUtils.lightnGoDict.ContainsKey(MapPos))
                {
                    MapUtils.lightnGoDict[MapPos].GetComponent<Lightn>().CanEatLight(a);
                }
                break;
            case 2:
                if (MapUtils.ghostGoDict.ContainsKey(MapPos))
                {
                    MapUtils.ghostGoDict[MapPos].GetComponent<GhostProp>().CanOpenGhost(a);
                }
                break;
            case 3:
                if (MapUtils.angelsGoDict.ContainsKey(MapPos))
                {
                    MapUtils.angelsGoDict[MapPos].GetComponent<AngelProp>().CanOpenAngel(a);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same key parsing and index mapping as CanOpenBox, but calls the box's leave method
    /// with entry 1 instead of its open method.
    /// </summary>
    private void LeaveBox(object[] obj, int index)
    {
        string s = (string)obj[0];
        string[] s2 = s.Split('A');

        int a = (int)obj[1];

        MapUtils.MapPos MapPos = new MapUtils.MapPos
        {
            x = Convert.ToInt32(s2[0]),
            y = Convert.ToInt32(s2[1])
        };
        switch (index)
        {
            case 0:
                if (MapUtils.propGoDict.ContainsKey(MapPos))
                {
                    MapUtils.propGoDict[MapPos].GetComponent<Prop>().levealPropBox(a);
                }
                break;
            case 1:
                Debug.LogError("\tcontain\t" + MapUtils.lightnGoDict.ContainsKey(MapPos));
                if (MapUtils.lightnGoDict.ContainsKey(MapPos))
                {
                    MapUtils.lightnGoDict[MapPos].GetComponent<Lightn>().levealLightnBox(a);
                }
                break;
            case 2:
                if (MapUtils.ghostGoDict.ContainsKey(MapPos))
                {
                    MapUtils.ghostGoDict[MapPos].GetComponent<GhostProp>().levealLightnBox(a);
                }
                break;
            case 3:
                if (MapUtils.angelsGoDict.ContainsKey(MapPos))
                {
                    MapUtils.angelsGoDict[MapPos].GetComponent<AngelProp>().levealLightnBox(a);
                }
                break;
        }
    }

    //玩家开宝箱失败
    private void eatPropFailEvent(object[] obj)
    {
        // Entry 0 is the player's Photon ID. The box that player opened last is hidden again. An
        // unknown player, or a player without a last-opened box, is ignored.
        int a = (int)obj[0];
        Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(a);

        if (pl != null && pl.lastOpenProp != null)
        {
            pl.lastOpenProp.gameObject.GetComponent<PropBox>().HideProp();
        }
    }

    private void TransformFinishEvent(object[] obj)
    {
        // Entry 0 is a Photon ID. If that player exists, its transformation is reset.
        int a = (int)obj[0];
        Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(a);
        if (pl != null)
        {
            pl.resetTransformation();
        }
    }

    private void reconnectGameOver(object[] obj)
    {
        // Clearing DcGame and isReConn stops later connect callbacks from calling ReJoinRoom into
        // the finished match. The player's game info is then fetched again over HTTP; the callback
        // only logs.
        UIGameController.GetInstance().Push(UIType.ReConnecgtTips);
        GamePlayData.GetInstance().DcGame = string.Empty;
        PhotonNetworkManager.isReConn = false;
        ((ReConnectTips)(UIWindowManager.GetInstance().GetWindow(UIType.ReConnecgtTips))).GetComponent<ReConnectTips>().Init("本次对局已结束\r（本次对局奖励正常结算）", true, null, false);
        HttpHelper.GetPlayerGameInfo(delegate (ResponseData data)
        {
            Debug.Log("刷新用户信息");
        });
    }
    private void loadPlayerSuccessEvent(object[] obj)
    {
        // When a player reports that it has loaded, its component and object are turned back on.
        // Unknown IDs are ignored.
        int a = (int)obj[0];
        Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(a);

        if (pl != null)
        {
            pl.enabled = true;
            pl.gameObject.SetActive(true);
        }
    }

    private void triggerPropSuccess(object[] obj)
    {
        // Entry 0 is a PropType value and entry 1 the Photon ID of the player who stepped on it.
        // That player must exist, because it is used without a null check. Prop types other than
        // banana, bomb and cobweb fall through the switch and do nothing.
        int pid = (int)obj[0];//拿到道具Id
        int ppid = (int)obj[1];//踩道具的玩家id 
        Peekaboo.Player targetPlayer = PlayerManager.getInstance().GetPlayerForPhotonId(ppid);
        switch (pid)
        {
            case (int)PropType.banana:
                targetPlayer.isStun= true;
                targetPlayer.showStunEffect(GamePlayData.GetInstance().propData[GamePlayData.GetInstance().GetGameMode()][pid].value2);
                // The trample is reported to the server by the client whose own player stepped on
                // the prop. For an AI (ID 1000 or more), every client that receives the event
                // reports it.
                if (targetPlayer.isSelf || targetPlayer.GetPhotonPlayerId() >= 1000)
                {
                    PhotonNetworkManager.TrampleProp(PropType.banana, targetPlayer.GetPhotonPlayerId());
                }

                targetPlayer.ShowBanansDoscale();
                break;
            case (int)PropType.Bomb:
                if (targetPlayer.isSelf || targetPlayer.GetPhotonPlayerId() >= 1000)
                {
                    PhotonNetworkManager.TrampleProp(PropType.Bomb, targetPlayer.GetPhotonPlayerId());
                }
                targetPlayer.showbombEffect();
                break;
            case (int)PropType.Cobweb:

                // The cobweb stun length comes from value2 of this prop in the current mode's prop
                // data. The two skill checks below can shorten it or cancel it.
                float duration = GamePlayData.GetInstance().propData[GamePlayData.GetInstance().GetGameMode()][pid].value2;
				// A lingmin role skill, or game skill 1 in the player's skill list, scales the
				// duration by (1 - SkillDic[1].value2). For example, 3 s with value2 0.2 becomes
				// 2.4 s.
				if (GamePlayData.GetInstance ().GetRoleItembyId (targetPlayer.getPlayerInfo().selectedPlayerID).roleInfo.skillList.Contains (SkillType.lingmin) || targetPlayer.getPlayerInfo ().playerGameRoleSkills.Contains (1)) {
					duration = duration *(1- GamePlayData.GetInstance ().SkillDic [1].value2);
				}
				if (GamePlayData.GetInstance ().GetRoleItembyId (targetPlayer.getPlayerInfo().selectedPlayerID).roleInfo.skillList.Contains (SkillType.jianren) || targetPlayer.getPlayerInfo ().playerGameRoleSkills.Contains (2)) {
                    // Random.Range(0, 10) returns an integer from 0 to 9, so the miss chance is
                    // value1 * 10 out of 10. With value1 0.3, rolls 0, 1 and 2 miss, a 30% chance.
                    // A miss shows the tip and returns before any stun is applied.
                    var miss = UnityEngine.Random.Range(0, 10);
                    if (miss < GamePlayData.GetInstance ().SkillDic [2].value1 * 10)
                    {
                        targetPlayer.ShowMissTips();
                        return;
                    }
				}
                targetPlayer.showStunEffect(duration);
                targetPlayer.isStun = true;

                targetPlayer.ShowCobwobDoscale();
                break;
        }
    }


    //生存模式，某玩家离开
    private void RecieveSurvivalLeavelPlayerEvent(object[] obj)
    {
        // Clearing isMasterCreateAI lets addAI run again on the master. The isRemove flag leaves
        // loadingStep as it is. addAI skips any AI whose player ID already exists, so only missing
        // AI are created again. On other clients, addAI changes only isUpdateLoadingStep.
        isMasterCreateAI = false;
        addAI(GamePlayData.GetInstance().loadAiGameobjects, true);
    }

    //生存模式，移除AI
    private void RecieveSurvivalKAddPlayerEvent(object[] obj)
    {
        // Entry 0 is an AI's Photon ID. The AI's networked object is destroyed, it is removed from
        // PlayerManager's table, and the server is told the removal worked. The player must exist,
        // because its gameObject is used without a check.
        int photonId = (int)obj[0];
        PhotonNetwork.Destroy(PlayerManager.getInstance().GetPlayerForPhotonId(photonId).gameObject);

        PlayerManager.getInstance().getPlayers().Remove(photonId);

        PhotonNetworkManager.removeAISuccess(photonId);
    }

    //狩猎模式，获取排名信息
    void RecieveSurvivalRankDate(object[] gameResultData)
    {
        // Only hunt and friend hunt modes show this ranking; every other mode returns before
        // parsing.
        var gameMode = GamePlayData.GetInstance().GetGameMode();
        if (gameMode != GameMode.hunt && gameMode != GameMode.huntFriend)
        {
            return;
        }
        object[] data = gameResultData;
        HuntInfo info;
        List<HuntInfo> tempInfoList = new List<HuntInfo>();
        // Each element must be an object[] with at least 14 entries in fixed positions. Each cast
        // unboxes to the exact stored type, so an int sent as a long, for example, throws. The
        // integral arrives as a float and is truncated, so 12.7 becomes 12. The panel is only
        // updated when at least one entry was parsed.
        foreach (object result in gameResultData)
        {
            object[] datas = (object[])result;
            info = new HuntInfo();
            info.rank = (int)datas[0];
            info.nickName = (string)datas[1];
            info.killNum = (int)datas[2];
            info.level = (int)datas[3];
            info.photonId = (int)datas[4];
            info.exp = (int)datas[5];
            info.isDieNow = (bool)datas[6];
            info.killGhostNum = (int)datas[7];
            info.integral = (int)(float)datas[8];
            info.deadTimes = (int)datas[9];
            info.skillList[0] = (SkillType)(int)datas[10];
            info.skillList[1] = (SkillType)(int)datas[11];
            info.skillList[2] = (SkillType)(int)datas[12];
            info.selectedRoleId = (int)datas[13];
            tempInfoList.Add(info);
        }
        if (tempInfoList.Count > 0)
        {
            HuntGameModePanel.instance.SetHuntModeInfoList(tempInfoList);
        }
    }

    private void RecieveSurvivalKillPeopleEffect(object[] content)
    {
        // Entry 0 is the killer's Photon ID and entry 1 whether it was the first kill. Nothing
        // happens if no SurvivalPanel is in the scene.
        int KillPhotonId = (int)content[0];
        bool isFirstBlood = (bool)content[1];

        if (FindObjectOfType<SurvivalPanel>() != null)
        {
            FindObjectOfType<SurvivalPanel>().ShowKillEffect(KillPhotonId, isFirstBlood);
        }
    }

    /// <summary>
    /// Every player with a behaviour tree has it stopped and is set to the looping idle animation.
    /// This happens before the end-of-game and mode checks, so it runs even when the results are
    /// then ignored.
    /// </summary>
    private void RecieveHuntGameResultDate(object[] gameResultData)
    {
        GamePlayData.GetInstance().GameCountNum++;

        foreach (KeyValuePair<int, Peekaboo.Player> player in PlayerManager.getInstance().getPlayers())
        {
            if (player.Value != null && player.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>())
            {
                player.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = false;
                player.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                player.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "daiji";
            }
        }

        // Results are ignored once the match has ended or in single modes. A repeated result event
        // therefore adds no records a second time.
        if (GamePlayData.GetInstance().IsEndGame || GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            return;
        }

        // Each element is one player's record of at least 43 entries. Entries 13 and 14 must be
        // floats, entry 15 a bool, entry 17 an object[], and entries 18 to 20 strings; every other
        // entry read must be a boxed int. Entry 26 is read but not stored.
        foreach (object result in gameResultData)
        {
            object[] datas = (object[])result;
            int playerId = (int)datas[0];
            int cc = (int)datas[1];
            int ac = (int)datas[2];
            int cps = (int)datas[3];
            int aps = (int)datas[4];
            int cts = (int)datas[5];
            int ats = (int)datas[6];
            int propNum = (int)datas[7];
            int powerNum = (int)datas[8];
            int flashNum = (int)datas[9];
            int reliveOtherPlayerNum = (int)datas[10];
            int deadNum = (int)datas[11];
            int rank = (int)datas[12];
            float gameTime = (float)datas[13];
            float endHp = (float)datas[14];
            bool winOrLose = (bool)datas[15];
            int beGhostTimes = (int)datas[16];
            object[] endRank = (object[])datas[17];
            string country = (string)datas[18];
            string region = (string)datas[19];
            string nickName = (string)datas[20];
            int selectedRoleID = (int)datas[21];
            int playerNum = (int)datas[22];
            Team playerTeam = (Team)(int)datas[23];
            int ae = (int)datas[24];
            int cl = (int)datas[25];
            int ghostNum = (int)datas[26];

            int teamPhotonID = (int)datas[27];
            int killNum = (int)datas[28];
            int allHuntKillNum = (int)datas[29];
            int huntGameLevel = (int)datas[30];
            int skill1 = (int)datas[31];
            int skill2 = (int)datas[32];
            int skill3 = (int)datas[33];
            int boxType = (int)datas[34];
            int boxNum = (int)datas[35];
            // The integral arrives as a float and is truncated toward zero here.
            int integral = (int)(float)datas[36];

            int pldid = (int)datas[37];
            int pldst = (int)datas[38];
            int ldast = (int)datas[39];
            int nldid = (int)datas[40];
            int nldst = (int)datas[41];

            int killGhostNum = (int)datas[42];
            GameResultData resultData = new GameResultData();
            resultData.playerId = playerId;
            resultData.cc = cc;
            resultData.ac = ac;
            resultData.cps = cps;
            resultData.aps = aps;
            resultData.cts = cts;
            resultData.ats = ats;
            resultData.propNum = propNum;
            resultData.powerNum = powerNum;
            resultData.flashNum = flashNum;
            resultData.reliveOtherPlayerNum = reliveOtherPlayerNum;
            resultData.deadNum = deadNum;
            resultData.rank = rank;
            resultData.gameTime = gameTime;
            resultData.endHp = endHp;
            resultData.winOrLose = winOrLose;
            resultData.beGhostTimes = beGhostTimes;
            resultData.endRank = endRank;
            resultData.country = country;
            resultData.region = region;
            resultData.nickName = nickName;

            resultData.selectedRoleID = selectedRoleID;
            resultData.playerNum = playerNum;
            resultData.team = playerTeam;
            resultData.ae = ae;
            resultData.killNum = killNum;
            resultData.allHuntKillNum = allHuntKillNum;
            resultData.huntGameLevel = huntGameLevel;
            resultData.cl = cl;
            resultData.teamPhotonID = teamPhotonID;
            resultData.skill1 = (SkillType)skill1;
            resultData.skill2 = (SkillType)skill2;
            resultData.skill3 = (SkillType)skill3;
            resultData.boxType = (KnapsackProp)boxType;
            resultData.boxNum = boxNum;
            resultData.integral = integral;

            resultData.pldid = pldid;
            resultData.pldst = pldst;
            resultData.ldast = ldast;
            resultData.nldid = nldid;
            resultData.nldst = nldst;
            resultData.killGhostNum = killGhostNum;
            GamePlayData.GetInstance().AddResultDataList(resultData);
            // A level-up is only recorded for this client's own record.
            if (playerId == GamePlayData.GetInstance().PlayerID)
            {
                playerUplevel(cl);
            }
        }
        // IsEndGame is set at once so that later result events return early. It is set again
        // inside the delayed settlement push, which opens 0.05 s later.
        GamePlayData.GetInstance().IsEndGame = true;
        GameUtility.GetInstance().DelayTime(0.05f, delegate
        {
            UIGameController.GetInstance().Push(UIType.Settlement);
            ((Settlement)UIWindowManager.GetInstance().GetWindow(UIType.Settlement)).GetComponent<Settlement>().ISEndGame = true;
            GamePlayData.GetInstance().IsEndGame = true;


        });


        // DcGame is cleared so that a later master connection does not try to rejoin the finished
        // room.
        GamePlayData.GetInstance().DcGame = string.Empty;
    }
    //狩猎模式中逃跑的玩家计算数据显示
    private void HuntModeRenegingResultData(object[] content)
    {
        // Handles one record for a player who left a hunt match, passed in content[0]. It counts a
        // game, clears DcGame and, if the hunt panel is active, shows the record there. Unlike the
        // full result handlers, it does not set IsEndGame or add the record to the result list. A
        // HuntGameModePanel must exist in the scene, because its gameObject is read without a null
        // check.
        GamePlayData.GetInstance().GameCountNum++;
        object[] result = (object[])content[0];
        int playerId = (int)result[0];
        int cc = (int)result[1];
        int ac = (int)result[2];
        int cps = (int)result[3];
        int aps = (int)result[4];
        int cts = (int)result[5];
        int ats = (int)result[6];
        int propNum = (int)result[7];
        int powerNum = (int)result[8];
        int flashNum = (int)result[9];
        int reliveOtherPlayerNum = (int)result[10];
        int deadNum = (int)result[11];
        int rank = (int)result[12];
        float gameTime = (float)result[13];
        float endHp = (float)result[14];
        bool winOrLose = (bool)result[15];
        int beGhostTimes = (int)result[16];
        object[] endRank = (object[])result[17];
        string country = (string)result[18];
        string region = (string)result[19];
        string nickName = (string)result[20];
        int selectedRoleID = (int)result[21];
        int playerNum = (int)result[22];
        Team playerTeam = (Team)(int)result[23];
        int ae = (int)result[24];
        int cl = (int)result[25];
        int ghostNum = (int)result[26];
        int teamPhotonID = (int)result[27];
        int killNum = (int)result[28];
        int allHuntKillNum = (int)result[29];
        int huntGameLevel = (int)result[30];

        GamePlayData.GetInstance().DcGame = string.Empty;
        GameResultData resultData = new GameResultData();
        resultData.playerId = playerId;
        resultData.cc = cc;
        resultData.ac = ac;
        resultData.cps = cps;
        resultData.aps = aps;
        resultData.cts = cts;
        resultData.ats = ats;
        resultData.propNum = propNum;
        resultData.powerNum = powerNum;
        resultData.flashNum = flashNum;
        resultData.reliveOtherPlayerNum = reliveOtherPlayerNum;
        resultData.deadNum = deadNum;
        resultData.rank = rank;
        resultData.gameTime = gameTime;
        resultData.endHp = endHp;
        resultData.winOrLose = winOrLose;
        resultData.beGhostTimes = beGhostTimes;
        resultData.endRank = endRank;
        resultData.country = country;
        resultData.region = region;
        resultData.nickName = nickName;
        resultData.selectedRoleID = selectedRoleID;
        resultData.playerNum = playerNum;
        resultData.team = playerTeam;
        resultData.ae = ae;
        resultData.killNum = killNum;
        resultData.allHuntKillNum = allHuntKillNum;
        resultData.huntGameLevel = huntGameLevel;
        resultData.cl = cl;

        // playerUplevel is called here for whichever player the record belongs to, without
        // comparing against this client's player ID.
        playerUplevel(cl);
        if (FindObjectOfType<HuntGameModePanel>().gameObject.activeSelf)
        {
            FindObjectOfType<HuntGameModePanel>().HuntModeRenegingResultData(resultData);
        }
    }
#endregion
    #region 网络回调

    /// <summary>
    /// Unity游戏引擎会在首次进入连接房间服务器时，自动弹出Photon网络检测服务器列表界面
    ///
    /// Photon的服务器连接类型分为:
    /// Name Server Cloud
    /// Master Server Cloud
    /// Game Server Cloud
    /// 它们是一级一级的，Photon的最终节点是Game Server Cloud
    /// </summary>
    public override void OnConnectedToPhoton()
    {
        base.OnConnectedToPhoton();

        // Clearing the flag allows the next OnConnectedToMaster to join a room again.
        isFirstConnect = false;
    }

    /// <summary>
    /// Master是Photon的一个节点，此节点主要用于大厅节点的数据交换分发
    ///
    /// 当连接大厅节点后，我们可以发出加入房间的消息，等待Master的响应
    /// </summary>
    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();

        // When reconnecting, the client rejoins the room whose name OnJoinedRoom saved in DcGame,
        // and returns. Whether ReJoinRoom succeeded is not checked here; failures arrive later
        // through OnPhotonJoinRoomFailed.
        if (PhotonNetworkManager.isReConn)
        {
            PhotonNetworkManager.isReConn = true;
            bool isOn = PhotonNetwork.ReJoinRoom(GamePlayData.GetInstance().DcGame);
            return;
        }
        else
        {
            // Any ordinary master connection clears the flag that OnApplicationPause set after it
            // disconnected.
            isBackRun = false;

        }

        //加入房间
        if (!isFirstConnect)
        {
            // isFirstConnect is set after the call, so only one random join is made per
            // connection.
            JoinRandomRoom(GamePlayData.GetInstance().GetGameMode());
            isFirstConnect = true;
        }
    }

    /// <summary>
    /// 加入随机房间或者创建房间
    /// </summary>
    public void JoinRandomRoom(GameMode gameMode)
    {
        // Guidance sessions always create a new room. Other modes first publish playerId as a
        // player property, then join a random room. The room's custom properties must match
        // GenerateCustomRoomProperties for the mode, and its maximum player count must equal the
        // mode's PlayerNum. If no room matches, OnPhotonRandomJoinFailed creates one.
        if (GamePlayData.GetInstance().IsNeedGuidanced)
        {
            createRoom();
        }
        else
        {
            TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
            ExitGames.Client.Photon.Hashtable expectedProperties = new ExitGames.Client.Photon.Hashtable();
            expectedProperties.Add("playerId", GamePlayData.GetInstance().PlayerID);
            PhotonNetwork.SetPlayerCustomProperties(expectedProperties);

            PhotonNetwork.JoinRandomRoom(GenerateCustomRoomProperties(gameMode), (byte)GamePlayData.GetInstance().gameMatchData[gameMode].PlayerNum);
        }
    }


    /// <summary>
    /// Every mode listed gets mt = 1, kgmode and kRoomId; random joins and the lobby listing set in
    /// createRoom filter on these three keys. single and team use the fixed id "random", so any
    /// room of that mode matches. The other modes use a room id held on PhotonNetworkManager, so
    /// only a room with the same id matches. Any other mode returns null.
    /// </summary>
    public ExitGames.Client.Photon.Hashtable GenerateCustomRoomProperties(GameMode gameMode)
    {

        switch (gameMode)
        {
            //All
            case GameMode.single:
                ExitGames.Client.Photon.Hashtable customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                // single and the friend modes store the current mode from GamePlayData, while
                // team, hunt and huntFriend store a fixed GameMode value.
                customProp.Add("kgmode", GamePlayData.GetInstance().GetGameMode());
                customProp.Add("kRoomId", "random");
                return customProp;
            case GameMode.team:
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GameMode.team);
                customProp.Add("kRoomId", "random");
                return customProp;
            case GameMode.singleFriend:
                Debug.LogError(",PhotonNetworkManager.friendTeamRoomId\t" + PhotonNetworkManager.friendSingleRoomId);
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GamePlayData.GetInstance().GetGameMode());
                customProp.Add("kRoomId", PhotonNetworkManager.friendSingleRoomId);
                return customProp;
            case GameMode.teamFriend:
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GamePlayData.GetInstance().GetGameMode());
                customProp.Add("kRoomId", PhotonNetworkManager.friendTeamRoomId);
                return customProp;
            case GameMode.survival:
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GamePlayData.GetInstance().GetGameMode());
                // Survival and hunt look for the same friend team room id as team friend mode.
                customProp.Add("kRoomId", PhotonNetworkManager.friendTeamRoomId);
                return customProp;

            case GameMode.hunt:
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GameMode.hunt);
                customProp.Add("kRoomId", PhotonNetworkManager.friendTeamRoomId);
                return customProp;
            case GameMode.huntFriend:
                customProp = new ExitGames.Client.Photon.Hashtable();
                customProp.Add("mt", 1);
                customProp.Add("kgmode", GameMode.huntFriend);
                customProp.Add("kRoomId", PhotonNetworkManager.friendHuntRoomId);
                return customProp;
            default:
                return null;
        }
    }

    public override void OnCreatedRoom()
    {
        base.OnCreatedRoom();

        // Guidance and hunt rooms are closed to joiners right after this client creates them.
        if (GamePlayData.GetInstance().IsNeedGuidanced || GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            PhotonNetwork.room.IsOpen = false;
        }
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        // The friend team room id is cleared on every leave. Unless the client is reconnecting,
        // DisconnectAfterLeftRoom then polls every 0.1 s.
        PhotonNetworkManager.friendTeamRoomId = string.Empty;

        if (!PhotonNetworkManager.isReConn)
        {
            InvokeRepeating("DisconnectAfterLeftRoom", 0f, 0.1f);
        }
    }

    /// <summary>
    /// Runs repeatedly until the peer is back in the Connected state, then disconnects and stops
    /// itself. It also stops as soon as a reconnect is flagged, so it never disconnects a rejoin
    /// that is in progress.
    /// </summary>
    void DisconnectAfterLeftRoom()
    {
        Debug.LogError("--- DisconnectAfterLeftRoom");
        if (PhotonNetworkManager.isReConn)
        {
            CancelInvoke("DisconnectAfterLeftRoom");
            return;
        }
        if (PhotonNetwork.networkingPeer.PeerState == PeerStateValue.Connected)
        {
            PhotonNetwork.Disconnect();
            CancelInvoke("DisconnectAfterLeftRoom");
        }
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        base.OnPhotonJoinRoomFailed(codeAndMsg);
        Debug.Log(codeAndMsg[0].GetType() + "codeAndMsgcodeAndMsgcodeAndMsg" + Extensions.ToStringFull(codeAndMsg));
        // The first element is the error code and must be a boxed short, or the cast throws. 32746
        // opens the reconnect tips and lets them connect. 32748 shows the room-closed tip. Any
        // other code shows the matching-failure tip and clears the reconnect state.
        short erCode = (short)codeAndMsg[0];
        switch (erCode)
        {
            case 32746://断线重新连接
                onConnect();
                break;
            case 32748:
                roomIsClose();
                break;
            default:
                reJoinDefault();
                break;
        }
    }

    /// <summary>
    /// Besides showing the tip, this clears isReConn and DcGame so that no further rejoin is
    /// attempted. overrideSorting lets the tip's canvas use its own sorting order.
    /// </summary>
    private void reJoinDefault()
    {
        UIGameController.GetInstance().Push(UIType.ReConnecgtTips);
        ReConnectTips rcTips = ((ReConnectTips)(UIWindowManager.GetInstance().GetWindow(UIType.ReConnecgtTips))).GetComponent<ReConnectTips>();
        rcTips.GetComponent<Canvas>().overrideSorting = true;
        rcTips.Init("异常错误匹配失败", true, null, false);
        PhotonNetworkManager.isReConn = false;
        GamePlayData.GetInstance().DcGame = string.Empty;
    }
    private void roomIsClose()
    {
        UIGameController.GetInstance().Push(UIType.ReConnecgtTips);
        ((ReConnectTips)(UIWindowManager.GetInstance().GetWindow(UIType.ReConnecgtTips))).GetComponent<ReConnectTips>().Init("该局游戏已经结束", true, null, false);
    }

    /// <summary>
    /// Shows the reconnect tips with an empty message and asks that window to start its own
    /// connect.
    /// </summary>
    void onConnect()
    {
        UIGameController.GetInstance().Push(UIType.ReConnecgtTips);
        ReConnectTips rcTips = ((ReConnectTips)(UIWindowManager.GetInstance().GetWindow(UIType.ReConnecgtTips))).GetComponent<ReConnectTips>();
        rcTips.Init(string.Empty, true, null, false);
        rcTips.OnConnect();
    }

    void joinRoomFailed()
    {
        UIGameController.GetInstance().Push(UIType.DialogTips);
        // Confirming the tip disconnects the client and asks PhotonNetworkManager to change
        // account.
        UIWindowManager.GetInstance().GetWindow(UIType.DialogTips).GetComponent<Tip>().Init("此账号正在游戏中，请切换账号后重试", delegate ()
        {
            PhotonNetwork.Disconnect();
            PhotonNetworkManager.ChangeAccount();
        });
    }

    /// <summary>
    /// 加入随机房间失败
    /// </summary>
    /// <param name="codeAndMsg"></param>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // Any random-join failure, including finding no matching room, leads to creating a room.
        base.OnPhotonRandomJoinFailed(codeAndMsg);
        //创建房间，并且随机生成地图
        createRoom();
    }

    /// <summary>
    /// The maximum player count and the custom properties come from the current mode. The three
    /// property names are also exposed to the lobby so random joins can filter on them. Hunt rooms
    /// keep a leaving player's slot for 120000 ms (PlayerTtl) and publish user IDs. A client that
    /// came in through a friend invite creates no room: it is told the room is full and is
    /// disconnected.
    /// </summary>
    private void createRoom()
    {
        string[] roomPropInLobby = { "mt", "kgmode", "kRoomId" };
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = (byte)GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].PlayerNum;
        options.CustomRoomProperties = GenerateCustomRoomProperties(GamePlayData.GetInstance().GetGameMode());
        options.CustomRoomPropertiesForLobby = roomPropInLobby;
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            options.PlayerTtl = 120000;
            options.PublishUserId = true;
        }
        TypedLobby sqlLobby = new TypedLobby("myLobby", LobbyType.SqlLobby);
        if (!PhotonNetworkManager.FriendsFightInvite)
        {
            PhotonNetwork.CreateRoom(null, options, null);
        }
        else
        {
            UIMainController.GetInstance().Push(UIType.Tip);
            ((Tip)UIWindowManager.GetInstance().GetWindow(UIType.Tip)).GetComponent<Tip>().Init("房间已满", delegate ()
            {
                UIMainController.GetInstance().PopTo(UIType.MainInterface);
            });
            PhotonNetwork.Disconnect();
        }
    }

    //添加到匹配界面信息
    void AddMatchingPlayerMessage(object[] objs)
    {
        // objs[1] replaces the public playerInfo field. Each value is an array of strings parsed
        // with Convert.ToInt32, and each key must also be in objs[2] or the team lookup throws
        // KeyNotFoundException. The entries used are 0 country, 1 region, 2 name, 3 id, 4 role, 5
        // Photon ID, 6 level, 7 to 9 skills, and 11 to 12 ladder id and stars.
        Dictionary<int, int> playerFactio = (Dictionary<int, int>)objs[0];
        playerInfo = (Dictionary<int, object[]>)objs[1];
        Dictionary<int, int> playerTeamInfo = (Dictionary<int, int>)objs[2];
        Dictionary<int, object[]> playerInfoTemp = playerInfo;
        if (playerInfoTemp != null)
        {
            foreach (KeyValuePair<int, object[]> data in playerInfoTemp)
            {
                FriendData friendData = new FriendData();
                friendData.country = (string)data.Value[0];
                friendData.region = (string)data.Value[1];
                friendData.name = (string)data.Value[2];
                friendData.id = Convert.ToInt32((string)data.Value[3]);
                friendData.selectedRoleId = Convert.ToInt32((string)data.Value[4]);
                friendData.playerTeam = (Team)playerTeamInfo[data.Key];
                friendData.photonId = Convert.ToInt32((string)data.Value[5]);
                friendData.level = Convert.ToInt32((string)data.Value[6]);
                friendData.skill1 = (SkillType)Convert.ToInt32((string)data.Value[7]);
                friendData.skill2 = (SkillType)Convert.ToInt32((string)data.Value[8]);
                friendData.skill3 = (SkillType)Convert.ToInt32((string)data.Value[9]);
                friendData.ladderID = Convert.ToInt32((string)data.Value[11]);
                friendData.ladderStarNum = Convert.ToInt32((string)data.Value[12]);
                Debug.LogError(friendData.ladderID + "playerInfoTemp.ladderIDplayerInfoTemp.ladderIDplayerInfoTemp.ladderIDplayerInfoTemp.ladderID");
                GamePlayData.GetInstance().AddmatchingPlayersInfo(friendData);
            }
        }
    }

    /// <summary>
    /// 发送房间玩家人数
    /// </summary>
    public override void OnJoinedRoom()
    {
        // The selected role's level is copied first. DcGame is set to the room name, which
        // OnConnectedToMaster later rejoins on reconnect.
        GamePlayData.GetInstance().PlayerSelectedRoleLevel = RoleManager.GetInstance().AllRoleItem[GamePlayData.GetInstance().SelectedPlayerID].roleInfo.roleLevel;
        Debug.LogWarning(PhotonNetwork.room.Name + "PhotonNetwork.room.Name");
        GamePlayData.GetInstance().DcGame = PhotonNetwork.room.Name;
        // Three seconds after joining, a client that is reconnecting tells PhotonNetworkManager
        // that it is back in a game.
        GameUtility.GetInstance().DelayTime(3, delegate
        {
            if (PhotonNetworkManager.isReConn)
            {
                PhotonNetworkManager.OnGame(true);
            }
        });
        Debug.LogError("Friend Invite Team1\t");
        base.OnJoinedRoom();
        //可能存在需要切换房间的操作，
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            // In the three friend modes, PhotonNetworkManager is told that the room is ready.
            PhotonNetworkManager.roomCreateSuccess = true;
        }
        else if (GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            PhotonNetworkManager.roomCreateSuccess = true;
        }
        else if (GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            PhotonNetworkManager.roomCreateSuccess = true;
        }
        //如果加入的是好友房间，那么加入顺序在模式数据传输成功以前
        string nickName = string.Empty;
        bool isReady = false;
        //如果是被邀请加入的话，那么为了在加入房间前服务器知道房间内人数，进行操作
        if (PhotonNetwork.isMasterClient || PhotonNetworkManager.FriendsFightInvite)
        {
            //好友模式准备完毕
            if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
            {
                MatchingSingleRoom.instance.addPlayer = true;
                MatchingSingleRoom.instance.changPlayerIDs.Add(PhotonNetwork.player.ID);
            }
            else if (GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
            {
                Debug.LogError("Friend Invite Team2");
                //如果是团战模式的邀请队伍，那么在刚进入加入后就设置成未准备，对于房主也是准备开始
                // 我邀请人房主
                MatchingTeamRoom.instance.addPlayer = true;
                MatchingTeamRoom.instance.newPlayerPhotonId = PhotonNetwork.player.ID;
                MatchingTeamRoom.instance.changPlayerIDs.Add(PhotonNetwork.player.ID);
                newPlayerPhotonId = PhotonNetwork.player.ID;
            }
            else if (GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
            {
                Debug.LogError("Friend Invite Team2");
                MatchingHuntRoom.instance.addPlayer = true;
                newPlayerPhotonId = PhotonNetwork.player.ID;
                MatchingHuntRoom.instance.changPlayerIDs.Add(PhotonNetwork.player.ID);
            }
            if (PhotonNetwork.isMasterClient)
            {
                isReady = true;
            }
        }
        else
        {
            isReady = false;
        }

        //采用国家加省市的方法进行判断游戏有没有对应的国旗和昵称
        if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(GamePlayData.GetInstance().PlayerCountry))
        {
            nickName = "中国";
        }

        //两种情况，显示在外国的省里面或者显示在外国的国名
        if ("中国".Equals(GamePlayData.GetInstance().PlayerCountry))
        {
            nickName = GamePlayData.GetInstance().PlayerRegion;
        }
        else
        {
            nickName = GamePlayData.GetInstance().PlayerCountry;
        }

        //计算玩家位置并且确定地图编号
        int map = -1;
        int roomTeamIndex = -1;
        long dateTime = 0;
        int playerLevel = 0;

        playerLevel = GamePlayData.GetInstance().PlayerLevel;

        Debug.LogError("   t是否为空" + PhotonNetwork.player.ID);

        Team team = Team.single;

        // Team and team-friend rooms put the new player on the smaller team; every other mode uses
        // Team.single.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.singleFriend:
                team = Team.single;
                //如果是单人好友模式，那么刚进入的时候就要进行判断
                dateTime = long.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server());
                break;

            case GameMode.huntFriend:
                dateTime = long.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server());
                break;

            case GameMode.team:
            case GameMode.teamFriend:
                team = MakeSureEachTeamPlayerNumber();
                break;
            case GameMode.survival:
                break;
        }

        // The server is told about the join, with the reconnect flag, before the player properties
        // below are set.
        PhotonNetworkManager.joinRoom(team, false, PhotonNetworkManager.isReConn);
        RoleInfo roleInfo;
        roleInfo = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(GamePlayData.GetInstance().SelectedPlayerID);
        //设置photon玩家信息
        PhotonPlayer local = PhotonNetwork.player;
        // OnPhotonCustomRoomPropertiesChanged reads these properties back for each room member in
        // a fixed order. playerInGameLoadingStep starts at 0 so the loading checks always find a
        // value.
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        properties.Add("playerid", GamePlayData.GetInstance().PlayerID);
        properties.Add("NickName", GamePlayData.GetInstance().PlayerName);
        properties.Add("selectRoleId", GamePlayData.GetInstance().SelectedPlayerID);
        properties.Add("isready", isReady);
        properties.Add("country", nickName);
        properties.Add("isRoomMaster", PhotonNetwork.isMasterClient);
        properties.Add("photonId", PhotonNetwork.player.ID);
        properties.Add("map", map);
        properties.Add("playerTeam", team);
        properties.Add("playerTeamIndex", roomTeamIndex);
        properties.Add("joinRoomTime", dateTime);
        properties.Add("playerInGameLoadingStep", 0);
        properties.Add("playerLevel", playerLevel);

        // The role info must hold at least three skills, since entries 0 to 2 are read.
        properties.Add("skill1", (int)roleInfo.skillList[0]);
        properties.Add("skill2", (int)roleInfo.skillList[1]);
        properties.Add("skill3", (int)roleInfo.skillList[2]);

        local.SetCustomProperties(properties);
        //Room，进房同时也要发送个人信息
        Room roomChanged = PhotonNetwork.room;
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        roomProperties.Add("playerid", GamePlayData.GetInstance().PlayerID);
        roomChanged.SetCustomProperties(roomProperties);

        //解决Photon上传数据时因加入房间时PhotonPlayer的BUG而引起的数据错乱问题，现用Room的Properties
        Room roomChanged2 = PhotonNetwork.room;
        ExitGames.Client.Photon.Hashtable roomProperties2 = new ExitGames.Client.Photon.Hashtable();
        // The master's Photon ID is also kept as a room property.
        roomProperties2.Add("RoomMasterPhotonID", PhotonNetwork.masterClient.ID);
        roomChanged2.SetCustomProperties(roomProperties2);
    }

    //确认玩家当前是临时房主情况下，确定新加入玩家的队伍
    public Team MakeSureEachTeamPlayerNumber()
    {

        // The counts are reset and rebuilt from every player's playerTeam property, and the new
        // player goes to the smaller side, with ties going left. For example, 2 left and 2 right
        // gives left, and 3 left and 2 right gives right. Players without the property are not
        // counted, and any team value other than left or right is counted on neither side.
        PhotonNetworkManager.leftTeamPlayerNumber = 0;
        PhotonNetworkManager.rightTeamPlayerNumber = 0;

        //确定玩家进入时左右双方的队伍人数
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            object temp;
            if (PhotonNetwork.playerList[i].CustomProperties.TryGetValue("playerTeam", out temp))
            {
                if ((int)temp == (int)Team.left)
                {
                    PhotonNetworkManager.leftTeamPlayerNumber++;
                }
                else if ((int)temp == (int)Team.right)
                {
                    PhotonNetworkManager.rightTeamPlayerNumber++;
                }
            }
            else
            {
            }

        }
        if (PhotonNetworkManager.leftTeamPlayerNumber <= PhotonNetworkManager.rightTeamPlayerNumber)
        {
            return Team.left;
        }
        if (PhotonNetworkManager.leftTeamPlayerNumber > PhotonNetworkManager.rightTeamPlayerNumber)
        {
            return Team.right;
        }
        return Team.left;
    }

    /// <summary>
    /// objs[0] maps Photon ID to room seat, objs[1] says whether the sender is master, and objs[2]
    /// maps Photon ID to team. A sender that is master marks the team room's message as not yet
    /// finished. The mapping is only applied in team friend mode.
    /// </summary>
    public void TeamChanged(object[] objs)
    {
        bool IsMasterClient = false;
        Dictionary<int, int> photonIdToRoomIndex = new Dictionary<int, int>();
        Dictionary<int, int> photonIdToTeam = new Dictionary<int, int>();
        photonIdToRoomIndex = (Dictionary<int, int>)objs[0];
        IsMasterClient = (bool)objs[1];
        photonIdToTeam = (Dictionary<int, int>)objs[2];
        if (IsMasterClient)
        {
            MatchingTeamRoom.instance.IsRoomMessageChangedEnd = false;
        }
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            MatchingTeamRoom.instance.OnGetRoomIndexFromServerSuccess(photonIdToRoomIndex, photonIdToTeam);
        }
    }

    public void OnChangeTeamFailed()
    {
        // A MatchingTeamRoom instance must exist when this event arrives.
        MatchingTeamRoom.instance.OnChangeTeamFailed();
    }
    /// <summary>
    /// Runs only while the main UI controller exists. For every player with a playerid property, it
    /// builds a 15-item list in the order OnJoinedRoom writes them, then passes all lists to the
    /// room screen of the current friend mode. In other modes the lists are built and then dropped.
    /// The master is always shown as ready and as room master, whatever its properties say.
    /// </summary>
    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        //不在主控制器，直接返回
        if (UIMainController.GetInstance() != null)
        {
            ArrayList infolist = new ArrayList();

            foreach (PhotonPlayer pp in PhotonNetwork.playerList)
            {
                Debug.Log(pp.ID + "pp.ID");
                ArrayList individualInfo = new ArrayList();
                object playerid;
                pp.CustomProperties.TryGetValue("playerid", out playerid);
                object NickName;
                pp.CustomProperties.TryGetValue("NickName", out NickName);
                object seletedRoleId;
                pp.CustomProperties.TryGetValue("selectRoleId", out seletedRoleId);
                object isReady;
                pp.CustomProperties.TryGetValue("isready", out isReady);
                object country;
                pp.CustomProperties.TryGetValue("country", out country);
                object isRoomMaster;
                pp.CustomProperties.TryGetValue("isRoomMaster", out isRoomMaster);
                object photonId;
                pp.CustomProperties.TryGetValue("photonId", out photonId);
                object map;
                pp.CustomProperties.TryGetValue("map", out map);
                object playerTeam;
                pp.CustomProperties.TryGetValue("playerTeam", out playerTeam);
                object playerTeamIndex;
                pp.CustomProperties.TryGetValue("playerTeamIndex", out playerTeamIndex);

                object joinRoomTime;
                pp.CustomProperties.TryGetValue("joinRoomTime", out joinRoomTime);

                object temp2;
                pp.CustomProperties.TryGetValue("playerLevel", out temp2);

                object temp;
                pp.CustomProperties.TryGetValue("skill1", out temp);
                object temp3;
                pp.CustomProperties.TryGetValue("skill2", out temp3);
                object temp4;
                pp.CustomProperties.TryGetValue("skill3", out temp4);

                if (pp.isMasterClient)
                {
                    isReady = true;
                    isRoomMaster = true;

                }

                // A player without playerid is skipped. Once playerid exists, every other key must
                // also exist with the expected type, or the unboxing casts throw.
                if (individualInfo != null && playerid != null)
                {
                    individualInfo.Add((int)playerid);
                    individualInfo.Add((string)NickName);
                    Debug.Log((string)NickName + "(string)NickName");
                    individualInfo.Add((int)seletedRoleId);
                    individualInfo.Add((bool)isReady);
                    individualInfo.Add((string)country);
                    individualInfo.Add((bool)isRoomMaster);
                    individualInfo.Add((int)photonId);
                    individualInfo.Add((int)map);
                    individualInfo.Add((Team)(int)playerTeam);
                    individualInfo.Add((int)playerTeamIndex);
                    individualInfo.Add((long)joinRoomTime);
                    individualInfo.Add((int)temp2);
                    individualInfo.Add((int)temp);
                    individualInfo.Add((int)temp3);
                    individualInfo.Add((int)temp4);
                    infolist.Add(individualInfo);
                }
            }

            Object loadingPanel = null;
            Object contentPanel = null;

            switch (GamePlayData.GetInstance().GetGameMode())
            {
                case GameMode.singleFriend:
                    if (FindObjectOfType<MatchingSingleRoom>() != null)
                    {
                        FindObjectOfType<MatchingSingleRoom>().showRoomOtherPlayer(infolist);
                    }
                    break;
                case GameMode.teamFriend:
                    if (FindObjectOfType<MatchingTeamRoom>() != null)
                    {
                        FindObjectOfType<MatchingTeamRoom>().showRoomOtherPlayer(infolist);
                    }
                    break;
                case GameMode.huntFriend:
                    if (FindObjectOfType<MatchingHuntRoom>() != null)
                    {
                        FindObjectOfType<MatchingHuntRoom>().showRoomOtherPlayer(infolist);
                    }
                    break;
            }

            object changed;
            propertiesThatChanged.TryGetValue("random", out changed);
        }
        else
        {
        }

    }

    void Update()
    {
        // Every frame, the master keeps AI behaviour trees running and sends heartbeats.
        checkMasterAIIsActive();
        CheckHeartbeat();
    }

    /// <summary>
    /// AI激活状态检查
    /// </summary>
    void checkMasterAIIsActive()
    {
        // While this client is master and the match is running, every 10 s each player with Photon
        // ID 1000 or more and a disabled behaviour tree has it enabled. Every player in the table
        // must have a BehaviorTree component, because the component is read before the ID check.
        if (PhotonNetwork.isMasterClient && !GamePlayData.GetInstance().IsEndGame)
        {
            checkMasterAIIsActiveTime += Time.deltaTime;
            if (checkMasterAIIsActiveTime >= 10)
            {
                checkMasterAIIsActiveTime = 0;
                if (PlayerManager.getInstance() != null && PlayerManager.getInstance().getPlayers() != null)
                {
                    foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
                    {
                        BehaviorDesigner.Runtime.BehaviorTree tree = pl.Value.gameObject.transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
                        if (pl.Key >= 1000 && !tree.enabled)
                        {
                            tree.enabled = true;
                        }
                    }
                }
            }
        }
    }

    //加载地图模型
    #region 财
    public void loadGame(object[] objs)
    {
        // objs holds, in order: blocks, the energy dictionary, doors, the map prefab name,
        // flashlight, and the ghost, empir and angel dictionaries. On the prefab itself, the first
        // four children, the fifth if present, and the sixth unless it is named BackGround are
        // turned off before it is instantiated, so the copy starts with them hidden.
        object[] blocks = (object[])objs[0];
        Dictionary<string, int> energies = (Dictionary<string, int>)objs[1];
        object[] doors = (object[])objs[2];
        string mapName = (string)objs[3];
        object[] flashlight = (object[])objs[4];
        Dictionary<string, int> ghosts = (Dictionary<string, int>)objs[5];
        Dictionary<string, int> empirs = (Dictionary<string, int>)objs[6];
        Dictionary<string, int> angels = (Dictionary<string, int>)objs[7];
        // The prefab must exist under Tiled2Unity/Prefabs with this name, since a missing asset
        // gives null and the next line throws.
        GameObject mapPrefab = Resources.Load<GameObject>("Tiled2Unity/Prefabs/" + mapName);
        mapPrefab.transform.GetChild(0).gameObject.SetActive(false);
        mapPrefab.transform.GetChild(1).gameObject.SetActive(false);
        mapPrefab.transform.GetChild(1).gameObject.SetActive(false);
        mapPrefab.transform.GetChild(2).gameObject.SetActive(false);
        mapPrefab.transform.GetChild(3).gameObject.SetActive(false);
        if (mapPrefab.transform.childCount >= 5)
        {
            mapPrefab.transform.GetChild(4).gameObject.SetActive(false);
        }

        if (mapPrefab.transform.childCount >= 6 && !(mapPrefab.transform.GetChild(5).name.Equals("BackGround")))
        {
            mapPrefab.transform.GetChild(5).gameObject.SetActive(false);
        }
        UnityEngine.Object.Instantiate(mapPrefab);
        // The clone is found again by its generated name, so the first object with that name in
        // the scene is taken as the map.
        MapUtils.mapGo = GameObject.Find(mapName + "(Clone)");
        Tiled2Unity.TiledMap map = MapUtils.mapGo.GetComponent<Tiled2Unity.TiledMap>();

        MapUtils.loadMapData(blocks, energies, doors, mapName, flashlight, ghosts, empirs, angels);

        // The map is scaled to 1/42 on every axis.
        MapUtils.mapGo.transform.localScale = new UnityEngine.Vector3(1f / 42f, 1f / 42f, 1f / 42f);

        // Every mode listed except hunt closes the room once the map is built; hunt leaves it as
        // it is.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.team:
            case GameMode.singleFriend:
            case GameMode.teamFriend:
                PhotonNetwork.room.IsOpen = false;
                break;
            case GameMode.survival:
                PhotonNetwork.room.IsOpen = false;
                break;
            case GameMode.hunt:
                break;
        }

        // Step 2 releases the next wait in LoadGameThings_IE.
        loadingStep = 2;
        isUpdateLoadingStep = false;
    }

    /// <summary>
    /// Resyncs hunt-mode boxes from a full map snapshot; it does nothing outside the game scene.
    /// Keys use the form "xAyAindex", so "4A9A2" is tile (4,9) with sorting order 2, and a value of
    /// 0 means hidden. Every prop box is hidden first and then shown or created per key. Ghost and
    /// angel boxes keep their objects and only toggle their PropBoxSprite child.
    /// </summary>
    public void updateHuntProp(object[] objs)
    {
        if (UIGameController.GetInstance() == null)
        {
            return;
        }
        object[] blocks = (object[])objs[0];
        Dictionary<string, int> energies = (Dictionary<string, int>)objs[1];
        object[] doors = (object[])objs[2];
        string mapName = (string)objs[3];
        object[] flashlight = (object[])objs[4];
        Dictionary<string, int> ghosts = (Dictionary<string, int>)objs[5];
        Dictionary<string, int> empirs = (Dictionary<string, int>)objs[6];
        Dictionary<string, int> angels = (Dictionary<string, int>)objs[7];
        // The optional entries 8 to 11 carry this client's experience, the experience needed, a
        // death flag and a faction. A true death flag sets the client's own HP to 0. needExpire
        // arrives as a float and is truncated before it is passed on.
        if (objs.Length >= 10)
        {
            int experie = (int)objs[8];
            float needExpire = (float)objs[9];
            bool isDie = (bool)objs[10];
            if (isDie)
            {
                PlayerManager.getInstance().GetSelfPlayer().setHp(0);
            }
            Faction faction = (Faction)(int)objs[11];
            PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().changeExp(experie, (int)needExpire, (int)needExpire, 0);
        }
        foreach (KeyValuePair<MapUtils.MapPos, UnityEngine.GameObject> pGo in MapUtils.propGoDict)
        {
            pGo.Value.SetActive(false);
        }

        // Every child under the props root is also hidden, including boxes that are not in
        // propGoDict.
        for (int i = 0; i < MapUtils.props.transform.childCount; i++)
        {
            MapUtils.props.transform.GetChild(i).gameObject.SetActive(false);
        }

        foreach (KeyValuePair<string, int> empir in energies)
        {
            string pKey = empir.Key;
            string[] pV = pKey.Split('A');
            MapUtils.MapPos pk = new MapUtils.MapPos();
            pk.x = Convert.ToInt32(pV[0]);
            pk.y = Convert.ToInt32(pV[1]);
            int index = Convert.ToInt32(pV[2]);
            bool contain = MapUtils.propGoDict.ContainsKey(pk);
            if (contain)
            {
                GameObject box = MapUtils.propGoDict[pk];
                if (empir.Value == 0)
                {
                    box.SetActive(false);
                }
                else
                {
                    box.SetActive(true);
                }
            }
            else
            {
                // A tile with no box yet gets a new one only when the value is not zero. The value
                // becomes the PropType and the index becomes the sprite's sorting order.
                if (empir.Value != 0)
                {
                    GameObject po = (GameObject)UnityEngine.Object.Instantiate(LoadResourceUtils.propBoxGo, MapUtils.convertTiledMapPos2WorldPos(pk), new UnityEngine.Quaternion());
                    Prop prop = po.AddComponent<Prop>();
                    prop.propType = (PropType)empir.Value;
                    MapUtils.setPropName(prop);
                    prop.index = index;
                    MapUtils.propGoDict.Add(pk, po);
                    po.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = index;
                    po.transform.SetParent(MapUtils.props.transform);
                }
            }
        }

        for (int i = 0; i < MapUtils.ghost.transform.childCount; i++)
        {
            MapUtils.ghost.transform.GetChild(i).FindChild("PropBoxSprite").gameObject.SetActive(false);
        }

        foreach (KeyValuePair<MapUtils.MapPos, GameObject> pGo in MapUtils.ghostGoDict)
        {
            pGo.Value.transform.FindChild("PropBoxSprite").gameObject.SetActive(false);
        }

        foreach (KeyValuePair<string, int> ghost in ghosts)
        {
            string pKey = ghost.Key;
            string[] pV = pKey.Split('A');
            MapUtils.MapPos pk = new MapUtils.MapPos();
            pk.x = Convert.ToInt32(pV[0]);
            pk.y = Convert.ToInt32(pV[1]);
            int index = Convert.ToInt32(pV[2]);
            if (MapUtils.ghostGoDict.ContainsKey(pk))
            {
                GameObject po = MapUtils.ghostGoDict[pk];
                if (ghost.Value == 0)
                {
                    po.transform.FindChild("PropBoxSprite").gameObject.SetActive(false);
                }
                else
                {
                    po.transform.FindChild("PropBoxSprite").gameObject.SetActive(true);
                }
            }
            else
            {

                // New ghost boxes are created in the same way under MapUtils.ghost; SetParent
                // keeps their world position.
                if (ghost.Value != 0)
                {
                    GameObject go = (GameObject)UnityEngine.Object.Instantiate(LoadResourceUtils.GhostGo, MapUtils.convertTiledMapPos2WorldPos(pk), new UnityEngine.Quaternion());
                    GhostProp g = go.AddComponent<GhostProp>();
                    g.index = index;
                    MapUtils.ghostGoDict.Add(pk, go);
                    go.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = index;
                    go.transform.SetParent(MapUtils.ghost.transform);
                }
            }
        }


        for (int i = 0; i < MapUtils.angel.transform.childCount; i++)
        {
            MapUtils.angel.transform.GetChild(i).FindChild("PropBoxSprite").gameObject.SetActive(false);
        }

        foreach (KeyValuePair<MapUtils.MapPos, GameObject> pGo in MapUtils.angelsGoDict)
        {
            pGo.Value.transform.FindChild("PropBoxSprite").gameObject.SetActive(false);
        }


        foreach (KeyValuePair<string, int> angel in angels)
        {
            string pKey = angel.Key;
            string[] pV = pKey.Split('A');
            MapUtils.MapPos pk = new MapUtils.MapPos();
            pk.x = Convert.ToInt32(pV[0]);
            pk.y = Convert.ToInt32(pV[1]);
            int index = Convert.ToInt32(pV[2]);
            if (MapUtils.angelsGoDict.ContainsKey(pk))
            {
                GameObject po = MapUtils.angelsGoDict[pk];
                if (angel.Value == 0)
                {
                    po.transform.FindChild("PropBoxSprite").gameObject.SetActive(false);
                }
                else
                {
                    po.transform.FindChild("PropBoxSprite").gameObject.SetActive(true);
                }
            }
            else
            {
                if (angel.Value != 0)
                {
                    GameObject go = (GameObject)UnityEngine.Object.Instantiate(LoadResourceUtils.angelGo, MapUtils.convertTiledMapPos2WorldPos(pk), new UnityEngine.Quaternion());
                    AngelProp g = go.AddComponent<AngelProp>();
                    g.index = index;
                    MapUtils.angelsGoDict.Add(pk, go);
                    go.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = index;
                    // Angel boxes are parented with worldPositionStays false, so the spawn
                    // position is reused as a position local to MapUtils.angel.
                    go.transform.SetParent(MapUtils.angel.transform, false);
                }
            }
        }
    }

    //加载玩家数据？
    IEnumerator LoadPlayer_IEnumerator(object[] objs)
    {
        // Runs loadPlayer at once and then waits 0.2 s; nothing happens after the wait.
        loadPlayer(objs);
        yield return new WaitForSeconds(0.2f);
    }

    //在这里创建玩家，不创建AI；
    private void loadPlayer(object[] objs)
    {
        // objs[0] maps Photon ID to faction, objs[1] to player info and objs[2] to team; this
        // client's own ID must be in all three. The local playerInfo hides the field of the same
        // name. allPlayerInfoDict is replaced with it.
        Dictionary<int, int> playerFactio = (Dictionary<int, int>)objs[0];
        Dictionary<int, object[]> playerInfo = (Dictionary<int, object[]>)objs[1];
        Dictionary<int, int> playerTeamInfo = (Dictionary<int, int>)objs[2];
        GamePlayData.GetInstance().allPlayerInfoDict = playerInfo;
        //判断玩家开始位置
        MapUtils.MapPos playerSpawn = createPlayerSpawn(playerTeamInfo[PhotonNetwork.player.ID]);
        // Survival and hunt read objs[3] as an int and spawn with a Z offset of ID + 2 per player.
        // On reconnect they skip creating a new networked player but still move to step 3.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.survival || GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {

            Debug.Log("objsobjs" + objs.Length);
            int joinTime = (int)objs[3];
            //便于测试加入的参数信息
            if (!PhotonNetworkManager.isReConn)
            {
                // The spawn point is lowered by 1/0.7 (about 1.43) on Y. Both spawn calls send the
                // same instantiation data in the same order: ID, faction, team, info, three
                // skills, role level, ladder id, ladder stars, country, region, name, player ID
                // and role ID.
                PhotonNetwork.Instantiate("Player/" + GamePlayData.GetInstance().AllRoleInfoDic[GamePlayData.GetInstance().SelectedPlayerID].name,
                        MapUtils.convertTiledMapPos2WorldPos(playerSpawn) - new Vector3(0, 1f / 0.7f, PhotonNetwork.player.ID + 2),
                        new Quaternion(), 0,
                        new object[]{
                        PhotonNetwork.player.ID,
                        playerFactio[PhotonNetwork.player.ID],
                        playerTeamInfo[PhotonNetwork.player.ID],
                        playerInfo[PhotonNetwork.player.ID],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[0],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[1],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[2],
						GamePlayData.GetInstance ().PlayerSelectedRoleLevel,
						GamePlayData.GetInstance().LadderID,
						GamePlayData.GetInstance().LadderStarNum,
						GamePlayData.GetInstance().PlayerCountry,
						GamePlayData.GetInstance().PlayerRegion,
						GamePlayData.GetInstance().PlayerName,
						GamePlayData.GetInstance().PlayerID,
						GamePlayData.GetInstance().SelectedPlayerID

						}
                );

                loadingStep = 3;

            }
            else
            {
                loadingStep = 3;
            }


            if (GamePlayData.GetInstance().allPlayerInfoDict != null)
            {

                Debug.LogWarning("GamePlayData.GetInstance ().allPlayerInfoDictGamePlayData.GetInstance ().allPlayerInfoDict");
                // Each info entry is an array of strings: 0 country, 1 region, 2 name, 3 id, 4
                // role, 5 Photon ID, 6 to 8 skills, 9 role level, 10 to 11 ladder. Every loaded
                // player is checked against every entry, so faction and speed are written once per
                // entry.
                foreach (KeyValuePair<int, object[]> data in GamePlayData.GetInstance().allPlayerInfoDict)
                {
                    PlayerInfo playerInfoTemp = new PlayerInfo();
                    playerInfoTemp.country = (string)data.Value[0];
                    playerInfoTemp.region = (string)data.Value[1];

                    playerInfoTemp.playerName = (string)data.Value[2];
                    playerInfoTemp.id = Convert.ToInt32((string)data.Value[3]);
                    playerInfoTemp.selectedPlayerID = Convert.ToInt32((string)data.Value[4]);
                    playerInfoTemp.playerGameRoleSkills = new List<int>(3);


                    Debug.LogError(data.Value.Length + "asgasgasgasgasg");
                    playerInfoTemp.playerGameRoleSkills.Add(Convert.ToInt32((string)data.Value[6]));
                    playerInfoTemp.playerGameRoleSkills.Add(Convert.ToInt32((string)data.Value[7]));
                    playerInfoTemp.playerGameRoleSkills.Add(Convert.ToInt32((string)data.Value[8]));
                    playerInfoTemp.selectedRoleLevel = Convert.ToInt32((string)data.Value[9]);
                    playerInfoTemp.ladder_ID = Convert.ToInt32((string)data.Value[10]);
                    playerInfoTemp.ladder_starNUm = Convert.ToInt32((string)data.Value[11]);
                    foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
                    {
                        // Info is given to the player whose Photon ID equals entry 5, except the
                        // player whose ID equals objs[3].
                        if (pl.Value.getPhotonPlayerId() != (int)objs[3] && pl.Value.getPhotonPlayerId() == Convert.ToInt32((string)data.Value[5]))
                        {
                            pl.Value.setPlayerInfo(playerInfoTemp);

                        }
                        if (pl.Value != null && playerFactio.ContainsKey(pl.Value.GetPhotonPlayerId()))
                        {
                            pl.Value.SetFaction((Faction)playerFactio[pl.Value.getPhotonPlayerId()], 0, 0);
                        }

                        Debug.LogWarning(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].getNormalSpeed() + "GamePlayData.GetInstance ().gameData [GamePlayData.GetInstance ().GetGameMode ()].getNormalSpeed()");
                        // Both guidance branches set GuidanceAINormalSpeed, so in guidance every
                        // ID of 1000 or more gets that speed; everyone else gets the mode's normal
                        // speed.
                        if (pl.Value.GetPhotonPlayerId() > 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
                        {
                            pl.Value.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
                        }
                        else if (pl.Value.GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
                        {
                            pl.Value.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
                        }
                        else
                        {
                            pl.Value.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].getNormalSpeed());
                        }
                    }


                }
            }
        }
        else
        {

            // Other modes spawn without the Z offset, do not read objs[3], and do not apply info
            // to existing players here.
            Debug.LogError(playerFactio[PhotonNetwork.player.ID] + "playerFactio [PhotonNetwork.player.ID]");
            Debug.LogError(playerTeamInfo[PhotonNetwork.player.ID] + "playerTeamInfo [PhotonNetwork.player.ID]");
            Debug.LogError(playerInfo[PhotonNetwork.player.ID] + "\tplayerInfo [PhotonNetwork.player.ID]");
            PhotonNetwork.Instantiate("Player/" + GamePlayData.GetInstance().AllRoleInfoDic[GamePlayData.GetInstance().SelectedPlayerID].name,
                     MapUtils.convertTiledMapPos2WorldPos(playerSpawn) - new Vector3(0, 1f / 0.7f, 0),
                     new Quaternion(), 0,
                     new object[]{
						PhotonNetwork.player.ID,
						playerFactio[PhotonNetwork.player.ID],
						playerTeamInfo[PhotonNetwork.player.ID],
						playerInfo[PhotonNetwork.player.ID],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[0],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[1],
						(int)GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[2],
						GamePlayData.GetInstance ().PlayerSelectedRoleLevel,
						GamePlayData.GetInstance().LadderID,
						GamePlayData.GetInstance().LadderStarNum,
						GamePlayData.GetInstance().PlayerCountry,
						GamePlayData.GetInstance().PlayerRegion,
						GamePlayData.GetInstance().PlayerName,
						GamePlayData.GetInstance().PlayerID,
						GamePlayData.GetInstance().SelectedPlayerID

					}
                    	);
            loadingStep = 3;
            isUpdateLoadingStep = false;
        }
    }

    void LoadingGame()
    {

    }

    /// <summary>
    /// Picks a random spawn tile by walking a collection until the random position is reached.
    /// Single, friend single, hunt and friend hunt use road tiles. Team, friend team and guidance
    /// use left or right born points according to playerTeam. With three roads, Random.Range(0, 3)
    /// gives 0, 1 or 2, and that tile in enumeration order is used. An empty collection, or a mode
    /// not listed such as survival, leaves the tile at (0,0).
    /// </summary>
    private MapUtils.MapPos createPlayerSpawn(int playerTeam)
    {
        MapUtils.MapPos playerSpawn = new MapUtils.MapPos
        {
            x = 0,
            y = 0
        };
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
                int ran = UnityEngine.Random.Range(0, MapUtils.roads.Count);
                int indexr = 0;
                foreach (KeyValuePair<MapUtils.MapPos, MapUtils.MapPos> pos in MapUtils.roads)
                {
			playerSpawn = pos.Value;
                    if (indexr == ran)
                    {
			return playerSpawn;
                    }
                    indexr++;
                }
                break;
            case GameMode.singleFriend:
		int randomSingle = UnityEngine.Random.Range(0, MapUtils.roads.Count);
                int indexrSingle = 0;
                foreach (KeyValuePair<MapUtils.MapPos, MapUtils.MapPos> pos in MapUtils.roads)
                {
                    playerSpawn = pos.Value;
                    if (indexrSingle== randomSingle)
                    {
                        return playerSpawn;
                    }
                    indexrSingle++;
                }
                break;
            case GameMode.team:
            case GameMode.teamFriend:
            case GameMode.guidance:
                // Any team value other than left uses the right born points.
                if (playerTeam == (int)Team.left)
                {
		int index = UnityEngine.Random.Range(0, MapUtils.leftBorns.Count);
                    int l = 0;
                    foreach (MapUtils.MapPos pos in MapUtils.leftBorns)
                    {
                        playerSpawn = pos;
                        if (l == index)
                        {
			return playerSpawn;
                        }
                        l++;
                    }
                }
                else
                {
                    int ri = UnityEngine.Random.Range(0, MapUtils.rightBorns.Count);
                    int r = 0;
                    foreach (MapUtils.MapPos pos in MapUtils.rightBorns)
                    {
                        playerSpawn = pos;
                        if (r == ri)
                        {
			return playerSpawn;
                        }
                        r++;
                    }
                }
                break;
            case GameMode.hunt:
                int ranHunt = UnityEngine.Random.Range(0, MapUtils.roads.Count);
                int indexHunt = 0;
                foreach (KeyValuePair<MapUtils.MapPos, MapUtils.MapPos> pos in MapUtils.roads)
                {
                    playerSpawn = pos.Value;
                    if (indexHunt == ranHunt)
                    {
			return playerSpawn;
                    }
                    indexHunt++;
                }
                break;
            case GameMode.huntFriend:
		int ranHuntFriend = UnityEngine.Random.Range(0, MapUtils.roads.Count);
                int indexHuntFriend = 0;
                foreach (KeyValuePair<MapUtils.MapPos, MapUtils.MapPos> pos in MapUtils.roads)
                {
                    playerSpawn = pos.Value;
                    if (indexHuntFriend == ranHuntFriend)
                    {
                        return playerSpawn;
                    }
                    indexHuntFriend++;
                }
                break;
        }
        return playerSpawn;
    }

    //房主判断是否需要，进行网络通知，创建AI
    public void addAI(object[] objs, bool isRemove = false)
    {
        // objs holds the AI count, a dictionary from AI Photon ID to faction, and then arrays for
        // name, icon, a third string, player ID, role ID, team, three skill arrays and role info.
        // The dictionary's enumeration order is paired with the arrays through index. Index
        // advances even when an AI is skipped, so the pairing holds.
        Debug.LogError("加载AI\t" + loadingStep);

        // Only the master spawns AI, and only once per load; every other path just marks step 4.
        // With isRemove set, loadingStep is left alone, so spawning again mid-match does not
        // disturb loading.
        if (PhotonNetwork.isMasterClient && !isMasterCreateAI)
        {

            //当前房主角色，并且是临时的。

            //根据房主角色的参数，生成一份角色对象
            int AICount = (int)objs[0];
            Dictionary<int, int> aifaction = (Dictionary<int, int>)objs[1];
            object[] aiNames = (object[])objs[2];
            object[] aiIcons = (object[])objs[3];
            object[] aiGra = (object[])objs[4];
            object[] aiids = (object[])objs[5];
            object[] aiselecteids = (object[])objs[6];
            object[] aiteamInfo = (object[])objs[7];
            object[] aiskill = (object[])objs[8];
            object[] aiskill2 = (object[])objs[9];
            object[] aiskill3 = (object[])objs[10];
            object[] aiRoleInfo = (object[])objs[11];
            int index = 0;

            //向地图生成AI
            foreach (KeyValuePair<int, int> ai in aifaction)
            {
                MapUtils.MapPos playerSpawn = createPlayerSpawn((int)aiteamInfo[index]);
                int selecetedId = (int)aiselecteids[index];
                string name = GamePlayData.GetInstance().AllRoleInfoDic[selecetedId].name;
                // An AI whose player ID is already known to PlayerManager is not spawned again.
                if (PlayerManager.getInstance().GetPlayerByPlayerId((int)aiids[index]) == null)
                {
                    // AI are created as scene objects, so they belong to the room rather than to
                    // this client. aiskill is flattened three per AI: the AI at index 2 reads
                    // entries 6, 7 and 8.
                    PhotonNetwork.InstantiateSceneObject("Player/" + name,
                        MapUtils.convertTiledMapPos2WorldPos(playerSpawn),
                        new Quaternion(), 0,
                        new object[]{
                    ai.Key,
                    ai.Value,
                    (string)aiNames[index],
                    (string)aiIcons[index],
                    (string)aiGra[index],
                    (int)aiids[index],
                    (int)aiselecteids[index],
                    (int)aiteamInfo[index],
                    (int)aiskill[index * 3],
                    (int)aiskill[index * 3 + 1],
                    (int)aiskill[index * 3 + 2],
                    (int)aiskill2[index],
                    (int)aiskill3[index],
                    (int)aiRoleInfo[index]
                    }
                        );
                }
                index++;
            }


            //更改玩家状态
            isMasterCreateAI = true;
            //加载流程：发送创建的AI信息
            if (!isRemove)
                loadingStep = 4;
            isUpdateLoadingStep = false;
        }
        else if (isMasterCreateAI)
        {
            if (!isRemove)
                loadingStep = 4;
            isUpdateLoadingStep = false;
        }
        else
        {
            if (!isRemove)
                loadingStep = 4;
            isUpdateLoadingStep = false;
        }
    }

    /// <summary>
    /// Runs once per match, because the IsEndGame check makes later calls do nothing. It opens the
    /// settlement window, stops every AI behaviour tree, and leaves those players looping the idle
    /// animation.
    /// </summary>
    void receiverGameOver()
    {
        if (!GamePlayData.GetInstance().IsEndGame)
        {
            GamePlayData.GetInstance().IsEndGame = true;
            UIGameController.GetInstance().Push(UIType.Settlement);
            ((Settlement)UIWindowManager.GetInstance().GetWindow(UIType.Settlement)).GetComponent<Settlement>().ISEndGame = true;
            Debug.LogError("GameIsOver");
            foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
            {
                if (pl.Value != null && pl.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>())
                {
                    pl.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = false;
                    pl.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                    pl.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "daiji";
                }
            }
        }
    }

    private void OnMasterClickStartGame(object[] objs)
    {
        // Entry 0 says whether every player is ready; only then does the team room start the
        // match.
        bool AllPlayerIsReady = (bool)objs[0];
        if (AllPlayerIsReady)
        {
            MatchingTeamRoom.instance.OnMatsterStartGame();
        }
    }

    //鬼撞到鬼
    private void RecievePursuerCatchPursuerResult(object[] objs)
    {
        //鬼1的PhotonId
        int id1 = (int)objs[0];
        //鬼2的PhotonId
        int id2 = (int)objs[1];
        // Both IDs must belong to known players. Each player is stunned for GhostDizzyTime from
        // m_gameData, which event 101 must already have set.
        Peekaboo.Player player1 = PlayerManager.getInstance().GetPlayerForPhotonId(id1);
        Peekaboo.Player player2 = PlayerManager.getInstance().GetPlayerForPhotonId(id2);
        player1.isStun = true;
        player1.showStunEffect(m_gameData.GhostDizzyTime);
        player2.isStun = true;
        player2.showStunEffect(m_gameData.GhostDizzyTime);
    }

    //抓住人类；扣除血量
    private void receivePlayerDeductHp(object[] objs, int playerId)
    {     
	// Entry 0 is the new HP as a float and entry 1 the Photon ID; unknown players are ignored. In
	// survival, this client's own lamster shows bleeding effects when HP drops but stays above 0,
	// and any positive HP clears its death flag. A rise shows the gain: going from 40 to 55 shows
	// 15.
	Peekaboo.Player player = PlayerManager.getInstance().GetPlayerForPhotonId((int)objs[1]);
        if (player == null)
            return;

        if (GamePlayData.GetInstance().GetGameMode() == GameMode.survival && player.isSelf && player.GetFaction() == Faction.lamster)
        {
            if ((float)objs[0] > 0 && (float)objs[0] < player.getHp())
            {
                player.ShowBloodingEffect();
                player.ShowTearingEffect();
            }
            if ((float)objs[0] > 0)
            {
                player.isDie = false;
            }
        }
        if ((float)objs[0] > player.getHp())
        {
            
            player.showAddHpHint((float)objs[0] - player.getHp());
        }
        // HP is only written for players still in PlayerManager's table.
        if (PlayerManager.getInstance().getPlayers().ContainsKey((int)objs[1])) {
            player.setHp((float)objs[0]);
        }
    }


    private void receiverPlayerShow(object[] objs)
    {
    }

    private void receiverPlayerHide(object[] objs)
    {
    }


    //吃小光点
    private void receiverEatPower(object[] objs)
    {
        // The eater's energy rises by EnergyRegenerationPerBean, up to a cap of the role's
        // addInitalEnergy at its level plus MaxEnergy. With a cap of 100 + 20 = 120, energy 115
        // and 10 per bean, energy becomes 125 and is clamped to 120. At or above the cap it is
        // left alone. The eater must exist. The bean is removed in every case.
        MapUtils.MapPos MapPos = new MapUtils.MapPos
        {
            x = (int)objs[0],
            y = (int)objs[1]
        };
        int id = (int)objs[2];

        Peekaboo.Player player = PlayerManager.getInstance().GetPlayerForPhotonId(id);
	RoleInfo roleInfo = GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID];

        if (player.getEnergy() < roleInfo.addInitalEnergy[player.getPlayerInfo().selectedRoleLevel] + m_gameData.MaxEnergy)
        {
            player.setEnergy(player.getEnergy() + m_gameData.EnergyRegenerationPerBean);
            if (player.getEnergy() > roleInfo.addInitalEnergy[player.getPlayerInfo().selectedRoleLevel] + m_gameData.MaxEnergy)
            {
                player.setEnergy(m_gameData.MaxEnergy + roleInfo.addInitalEnergy[player.getPlayerInfo().selectedRoleLevel] );
            }
        }

        player.showEatEffect();

        MapUtils.eatPower(MapPos);
    }

    //吃宝箱
    private void receiverEatProp(object[] objs)
    {
        // The first two 'A'-separated parts of the key give the tile. The box is eaten on the map
        // before the player is given its Prop, so propGoDict must still hold that tile afterwards.
        // Props of type 2 are only held. Other types are also used at once by the client that owns
        // the player's view, so only one client triggers the use.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        PropType proptype = (PropType)(int)objs[1];

        int id = (int)objs[2];
        MapUtils.MapPos MapPos;
        MapPos = new MapUtils.MapPos();
        MapPos.x = Convert.ToInt32(pV[0]);
        MapPos.y = Convert.ToInt32(pV[1]);

        MapUtils.eatProp(MapPos);
        AudioManager.instance.PlayGameSoundAudio(proptype, id, true);
        Peekaboo.Player player = PlayerManager.getInstance().GetPlayerForPhotonId(id);
        if (GamePlayData.GetInstance().propData[GamePlayData.GetInstance().GetGameMode()].ContainsKey((int)proptype) && GamePlayData.GetInstance().propData[GamePlayData.GetInstance().GetGameMode()][(int)proptype].type == 2)
        {
            if (player != null && PlayerManager.getInstance().getPlayers().ContainsKey(id))
                player.setProp(MapUtils.propGoDict[MapPos].GetComponent<Prop>());
        }
        else
        {
            if (player != null && PlayerManager.getInstance().getPlayers().ContainsKey(id))
            {
                Prop prop = MapUtils.propGoDict[MapPos].GetComponent<Prop>();
                player.setProp(prop);
                if (player.GetComponent<PhotonView>().photonView.isMine)
                {
                    prop.useProp(proptype, id);
                }
            }
        }


		// A daozei role skill adds SkillDic[8].value2 energy for every box eaten.
		if (player != null && GamePlayData.GetInstance ().GetRoleItembyId (player.getPlayerInfo().selectedPlayerID).roleInfo.skillList.Contains (SkillType.daozei)) {
			player.addEnergy (GamePlayData.GetInstance ().SkillDic [8].value2);
		}
    }

    private void receiverCountDayOrNight(object[] objs)
    {
        // Entry 0 is the remaining time, entry 1 the day or night value, and entries 2 and 3 the
        // day and night counters. The room closes once the remaining time is at or below GameTime
        // - AdditiveTime; with 300 and 60 it closes from 240 down.
        float timeDown = (float)objs[0];
        if (timeDown <= (GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].GameTime - GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].AdditiveTime))
        {
            PhotonNetwork.room.IsOpen = false;
        }
        // The effects run only when the phase changes. Day removes blindness from lamsters,
        // removes tombstones and shows every prop. Night blinds living lamsters, unblinds ghosts
        // and hides props not yet eaten. Each player in the table must be non-null, since
        // tombstones and ghost state are read without a check.
        if ((int)objs[1] != (int)GameManager.getInstance().getCurrentDayNight())
        {
            if ((int)objs[1] == (int)DayOrNight.Day)
            {
                foreach (KeyValuePair<int, Peekaboo.Player> plKV in PlayerManager.getInstance().getPlayers())
                {
                    if (plKV.Value != null && plKV.Value.GetFaction() == Faction.lamster)
                    {
                        plKV.Value.closeBlindPotion();
                    }
                    plKV.Value.DestroyDeathTombStone();
                }

                GameUIManager.instance.SurvivalHideGrayCamera();

                foreach (KeyValuePair<MapUtils.MapPos, GameObject> pGo in MapUtils.propGoDict)
                {
                    pGo.Value.SetActive(true);
                }
            }
            else
            {
                foreach (KeyValuePair<int, Peekaboo.Player> plKV in PlayerManager.getInstance().getPlayers())
                {
                    if (plKV.Value != null && plKV.Value.GetFaction() == Faction.lamster && !plKV.Value.isDie)
                    {
                        plKV.Value.openBlindPotion();
                    }
                    if (plKV.Value.isGhost)
                    {
                        plKV.Value.closeBlindPotion();
                    }
                }
                foreach (KeyValuePair<MapUtils.MapPos, GameObject> pGo in MapUtils.propGoDict)
                {
                    if (pGo.Value.GetComponent<PropBox>().isEat == false)
                    {
                        pGo.Value.SetActive(false);
                    }
                }
            }
        }
        // The phase and the survival panel counters are stored on every event, even when the phase
        // is unchanged.
        GameManager.getInstance().setCurrentDayNight((DayOrNight)(int)objs[1]);
        SurvivalPanel.instance.NeedWaitingTime = (int)timeDown;
        SurvivalPanel.instance.DayTimes = (int)objs[2];
        SurvivalPanel.instance.NightTimes = (int)objs[3];
    }

    private void receiverHuntTimes(object[] objs)
    {
        // Uses the same room-closing threshold as the day and night timer, and passes the
        // remaining time, truncated to int, to the hunt panel.
        float timeDown = (float)objs[0];
        if (timeDown <= (GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].GameTime - GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].AdditiveTime))
        {
            PhotonNetwork.room.IsOpen = false;
        }
        HuntGameModePanel.instance.GameRemainingTime = (int)timeDown;
    }

    //吃掉闪电
    private void receiverEatLightn(object[] objs)
    {
        // The lightning pickup is removed from the map first. The team's count then rises by one,
        // either at once or, for this client's own player, when a flying icon animation finishes.
        // The eater must be a known player.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        int id = (int)objs[1];
        MapUtils.MapPos MapPos;
        MapPos = new MapUtils.MapPos();
        MapUtils.MapPos pk = MapPos;
        pk.x = Convert.ToInt32(pV[0]);
        pk.y = Convert.ToInt32(pV[1]);
        MapPos = pk;
        MapUtils.eatLightn(MapPos);
        Peekaboo.Player player = PlayerManager.getInstance().GetPlayerForPhotonId(id);

        // Pickups by this client's team play the friendly sound; others play the enemy sound.
        if (player.getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_eatFlash);
        }
        else
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_eatFlash_Enemy);
        }

        if (player.isSelf)
        {
            GameObject eatFlash = (GameObject)Instantiate(LoadResourceUtils.eatFlashGO);
            eatFlash.GetComponent<SpriteRenderer>().sortingOrder = 19999;
            // The icon starts at the player's screen position, shifted so the screen centre is the
            // origin and raised by 180 units. It is then parented to the game UI and that value is
            // kept as its local position.
            eatFlash.transform.position = new Vector3(Camera.main.WorldToScreenPoint(player.transform.position).x - Screen.width / 2,
                Camera.main.WorldToScreenPoint(player.transform.position).y - Screen.height / 2 + 180f, 0);
            eatFlash.transform.SetParent(GameManager.getInstance().gameUI.transform, false);
            Vector3 targetPostion = new Vector3(0, 0, 0);
            if (player.getPlayerTeam() == Team.left)
            {
                // The target is the flash slot at the team's current count, which is the next slot
                // to fill. The count only rises when the 0.3 s move ends, so a second pickup
                // before then flies to the same slot.
                targetPostion = GameUIManager.instance.teammateInfoSelf.flashs[GameManager.getInstance().leftTeamLightnNum].transform.position;
            }
            else
            {
                targetPostion = GameUIManager.instance.teammateInfoRival.flashs[GameManager.getInstance().rightTeamLightnNum].transform.position;
            }
            eatFlash.transform.localScale = new Vector3(20f, 20f, 0f);
            eatFlash.layer = 13;//UI层
            Tween tweener = eatFlash.transform.DOMove(targetPostion, 0.3f);
            tweener.OnComplete(() =>
            {
                GameManager.getInstance().addLightn(player.getPlayerTeam(), 1);
                DestroyImmediate(eatFlash);
            });
        }
        else
        {
            GameManager.getInstance().addLightn(player.getPlayerTeam(), 1);
        }
    }

    //吃掉鬼的捕捉区域
    private void receiverEatGhost(object[] objs)
    {
        // Removes the ghost box at the tile and plays the team or enemy sound; the eater must be a
        // known player.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        int id = (int)objs[1];
        MapUtils.MapPos MapPos;
        MapPos = new MapUtils.MapPos();
        MapUtils.MapPos pk = MapPos;
        pk.x = Convert.ToInt32(pV[0]);
        pk.y = Convert.ToInt32(pV[1]);
        MapPos = pk;
        MapUtils.eatGhost(MapPos);
        Peekaboo.Player player = PlayerManager.getInstance().GetPlayerForPhotonId(id);
        if (player.getPlayerTeam() == PlayerManager.getInstance().SetGetSelfTeam)
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_eatFlash);
        }
        else
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_eatFlash_Enemy);
        }
    }

    //吃掉区域天使位置
    private void receiverEatAngel(object[] objs)
    {
        // Only the tile is used: the angel box there is removed from the map.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        int id = (int)objs[1];
        MapUtils.MapPos MapPos;
        MapPos = new MapUtils.MapPos();
        MapUtils.MapPos pk = MapPos;
        pk.x = Convert.ToInt32(pV[0]);
        pk.y = Convert.ToInt32(pV[1]);
        MapPos = pk;

        MapUtils.eatAngel(MapPos);
    }

    //吃掉空气
    private void receiverEatEmpir(object[] objs)
    {
        // Only the tile is used: the empir box there is removed from the map.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');


        int id = (int)objs[1];
        MapUtils.MapPos MapPos;
        MapPos = new MapUtils.MapPos();
        MapUtils.MapPos pk = MapPos;
        pk.x = Convert.ToInt32(pV[0]);
        pk.y = Convert.ToInt32(pV[1]);
        MapPos = pk;


        MapUtils.eatEmpir(MapPos);
    }
    #endregion
    /// <summary>
    /// 连接Photon服务器失败时会调用此方法
    /// </summary>
    /// <param name="cause"></param>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // The flag makes the OnDisconnectedFromPhoton that follows skip its own UI handling.
        isOnFailedToConnectToPhoton = true;
        base.OnFailedToConnectToPhoton(cause);
        // Without a main UI controller the client is in the game scene, so the tip is pushed on
        // the game controller and its canvas gets its own sorting order.
        if (UIMainController.GetInstance() == null)
        {
            UIGameController.GetInstance().Push(UIType.Tip);
            ((Tip)UIWindowManager.GetInstance().GetWindow(UIType.Tip)).GetComponent<Canvas>().overrideSorting = true;
        }
        else
        {
            UIMainController.GetInstance().Push(UIType.Tip);
        }
        ((Tip)UIWindowManager.GetInstance().GetWindow(UIType.Tip)).GetComponent<Tip>().Init("网络连接失败,请检查您的网络重新再试", delegate ()
        {
            // Confirming the tip drops the reconnect state. From the game scene it loads the UI
            // scene; from the main UI it returns to the main interface.
            PhotonNetworkManager.isReConn = false;
            GamePlayData.GetInstance().DcGame = string.Empty;
            if (UIMainController.GetInstance() == null)
            {
                bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
            }
            else
            {
                UIMainController.GetInstance().PopTo(UIType.MainInterface);
            }
        });
        Debug.Log("OnFailedToConnectToPhotonOnFailedToConnectToPhotonOnFailedToConnectToPhoton");
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);
        Debug.LogError("Friend OnPhotonPlayerConnected Team");
        // Only the master, or a client that came in by invite, handles joins. Friend rooms queue
        // the new ID for their room screen.
        if (PhotonNetworkManager.FriendsFightInvite || PhotonNetwork.isMasterClient)
        {
            switch (GamePlayData.GetInstance().GetGameMode())
            {
                case GameMode.singleFriend:
                    MatchingSingleRoom.instance.addPlayer = true;
                    MatchingSingleRoom.instance.changPlayerIDs.Add(newPlayer.ID);
                    break;
                case GameMode.teamFriend:
                    MatchingTeamRoom.instance.addPlayer = true;
                    MatchingTeamRoom.instance.changPlayerIDs.Add(newPlayer.ID);
                    break;
                case GameMode.survival:
                    if (PhotonNetwork.room.PlayerCount >= GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].PlayerNum)
                    {
                    }
                    break;
                //玩家人数足够时候，不允许进房
                case GameMode.hunt:
                    GameMatchData huntData = GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()];
                    
                    // In hunt, the room closes once the number of human players reaches PlayerNum
                    // - MinAINum. With 8 and 3, the fifth player closes it.
                    // OnPhotonPlayerDisconnected reopens it below that count.
                    if (PhotonNetwork.playerList.Length >= huntData.PlayerNum-huntData.MinAINum)
                    {
                        PhotonNetwork.room.IsOpen = false;
                    }
                    break;
                case GameMode.huntFriend:
                    MatchingHuntRoom.instance.addPlayer = true;
                    MatchingHuntRoom.instance.changPlayerIDs.Add(newPlayer.ID);
                    break;
            }
        }
    }

    public override void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
    {

    }

    //生成能量结晶
    private void receivercCeatePower(object[] objs, int playerId)
    {
        // The key "xAyAindex" gives the tile and sort index for the new power bean; for example,
        // "3A5A1" is tile (3,5), index 1.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        MapUtils.MapPos mapPos = new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        };
        int index = Convert.ToInt32(pV[2]);
        MapUtils.CreatePower(mapPos, index);
    }

    //生成宝箱
    private void receivercCeateProp(object[] objs, int playerId)
    {
        // Entry 1 is the PropType as an int, and the third key part is the sort index.
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        int proptype = (int)objs[1];
        int index = Convert.ToInt32(pV[2]);
        MapUtils.CreatePprop(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        }, proptype, index);
    }

    private void receivercreateGhost(object[] objs)
    {
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        // Entry 1 is the ghost level, passed on with the tile and sort index.
        int level = (int)objs[1];
        int index = Convert.ToInt32(pV[2]);
        MapUtils.CreateGhost(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        }, level, index);
    }

    private void receivercreateAngle(object[] objs)
    {

        // Every existing child under MapUtils.angel is hidden before the new angel is created.
        for (int i = 0; i < MapUtils.angel.transform.childCount; i++)
        {
            MapUtils.angel.transform.GetChild(i).gameObject.SetActive(false);
        }


        string pKey = (string)objs[0];
		string[] pV = pKey.Split('A');
        int isFlash = (int)objs[1];
        int index = Convert.ToInt32(pV[2]);
        MapUtils.CreateAngel(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        }, isFlash, index);
    }

    private void receivercreateEmpir(object[] objs)
    {
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        int level = (int)objs[1];
        int index = Convert.ToInt32(pV[2]);
        MapUtils.CreateEmpir(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        }, level, index);
    }

    //检测是否创建闪电
    private void receivercCeateLightn(object[] objs, int playerId)
    {
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');

        // Only the first two key parts are read, as the tile.
        MapUtils.CreateLightn(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        });
    }

    //检测是否创建闪电倒计时
    private void receivercCountTimeLightn(object[] objs, int playerId)
    {
        string pKey = (string)objs[0];
        string[] pV = pKey.Split('A');
        // Entry 1 is the lightning number, passed with the tile to the countdown.
        int lightnindex = (int)objs[1];
        //设置闪电的编号索引为地图位置
        MapUtils.countTimeLightn(new MapUtils.MapPos()
        {
            x = Convert.ToInt32(pV[0]),
            y = Convert.ToInt32(pV[1])
        }, lightnindex);
    }
    //当鬼抓到人的时候调用
    private void receiverCatchLamsterI(object[] objs)
    {


        // Entry 0 is the pursuer and entry 2 the lamster. Both must be known players, and each
        // gets its new faction together with both IDs.
        int purser = (int)objs[0];
        int lamster = (int)objs[2];

        PlayerManager.getInstance().GetPlayerForPhotonId(purser).SetFaction(Faction.pursuer, purser, lamster);
        PlayerManager.getInstance().GetPlayerForPhotonId(lamster).SetFaction(Faction.lamster, purser, lamster);

        if (purser != PhotonNetwork.player.ID && lamster != PhotonNetwork.player.ID)
        {
            Debug.LogError("不是自己的鬼抓住了别人");
        }
    }

    //变身狩猎模式改变事件
    private void receiverChangeFactiron(object[] objs)
    {
        int photonId = (int)objs[0];
        Faction faction = (Faction)(int)objs[1];

        // The faction is only applied if the player is still in the table. The panel is updated
        // for angel and pursuer in either case.
        if (PlayerManager.getInstance().getPlayers().ContainsKey(photonId) && PlayerManager.getInstance().getPlayers()[photonId] != null)
        {
            PlayerManager.getInstance().GetPlayerForPhotonId(photonId).SetFaction(faction, 0, 0);
        }

        if (HuntGameModePanel.instance != null)
        {
            if (faction == Faction.angel)
            {
                HuntGameModePanel.instance.PlayerBeAngel(photonId);
            }
            else if (faction == Faction.pursuer)
            {
                HuntGameModePanel.instance.PlayerBeGhost(photonId);
            }
        }
    }

    //使用道具消息
    private void receiverUsePropSuccess(object[] objs)
    {
        // The user must be a known player; it applies prop pid to the target ID.
        int pid = (int)objs[0];
        int fromPhotonId = (int)objs[1];
        int targetPhotonId = (int)objs[2];
        //绑定了Player属性，查看Player的代码
        PlayerManager.getInstance().GetPlayerForPhotonId(fromPhotonId).useProp(pid, targetPhotonId);
    }

    //游戏结算逻辑
    void receiverGameResult(object[] objs)
    {
        // Handles one player's record per event. The record has at least 37 entries in fixed
        // positions, and entry 23 is not read. Unlike the team and hunt handlers, this one neither
        // checks IsEndGame nor parses a list of records.
        GamePlayData.GetInstance().GameCountNum++;

        int playerId = (int)objs[0];//玩家id
        int cc = (int)objs[1]; //已经被抓住的次数
        int ac = (int)objs[2]; //抓住了几次
        int cps = (int)objs[3];//吃掉道具的次数
        int aps = (int)objs[4];//使用道具的次数
        int cts = (int)objs[5];//吃掉闪电的次数
        int ats = (int)objs[6];//使用闪电的次数
        int propNum = (int)objs[7];//吃道具数量
        int powerNum = (int)objs[8];//吃小光点数量
        int flashNum = (int)objs[9];//吃闪电数量
        int reliveOtherPlayerNum = (int)objs[10];//击杀的数量
        int deadNum = (int)objs[11];//死亡次数
        int rank = (int)objs[12];//排名
        float gameTime = (float)objs[13];//游戏时长
        float endHp = (float)objs[14];//剩下的生命值
        bool winOrLose = (bool)objs[15];//胜负结果
        int beGhostTimes = (int)objs[16];//当鬼的次数

        object[] endRank = (object[])objs[17];//所有玩家的排名情况
        string country = (string)objs[18];//玩家国家
        string region = (string)objs[19];
        string nickName = (string)objs[20];
        int selectedRoleID = (int)objs[21];
        int playerNum = (int)objs[22];
        int ae = (int)objs[24];
        int cl = (int)objs[25];
        int ghostNum = (int)objs[26];

        int pldid = (int)objs[27];
        int pldst = (int)objs[28];
        int ldast = (int)objs[29];
        int nldid = (int)objs[30];
        int nldst = (int)objs[31];
        int skill1 = (int)objs[32];
        int skill2 = (int)objs[33];
        int skill3 = (int)objs[34];
        int boxType = (int)objs[35];
        int boxNum = (int)objs[36];
        Debug.Log("玩家数量是\t\t" + playerNum);
        GameResultData resultData = new GameResultData();
        resultData.playerId = playerId;
        resultData.cc = cc;
        resultData.ac = ac;
        resultData.cps = cps;
        resultData.aps = aps;
        resultData.cts = cts;
        resultData.ats = ats;
        resultData.propNum = propNum;
        resultData.powerNum = powerNum;
        resultData.flashNum = flashNum;
        resultData.reliveOtherPlayerNum = reliveOtherPlayerNum;
        resultData.deadNum = deadNum;
        resultData.rank = rank;
        resultData.gameTime = gameTime;
        resultData.endHp = endHp;
        resultData.winOrLose = winOrLose;
        resultData.beGhostTimes = beGhostTimes;
        resultData.endRank = endRank;
        resultData.country = country;
        resultData.region = region;
        resultData.nickName = nickName;

        resultData.selectedRoleID = selectedRoleID;
        resultData.playerNum = playerNum;
        resultData.ae = ae;
        resultData.cl = cl;

        resultData.ghostNum = ghostNum;
        resultData.pldid = pldid;
        resultData.pldst = pldst;
        resultData.ldast = ldast;
        resultData.nldid = nldid;
        resultData.nldst = nldst;

        resultData.skill1 = (SkillType)skill1;
        resultData.skill2 = (SkillType)skill2;
        resultData.skill3 = (SkillType)skill3;
        resultData.boxType = (KnapsackProp)boxType;
        resultData.boxNum = boxNum;
        // The integral is computed locally as gameTime^1.2 * 2 + 5 * propNum + 2 * powerNum +
        // endHp * 10. For example, 100 s, 3 props, 10 beans and 50 HP give about 502.4 + 15 + 20 +
        // 500 = 1037.4.
        resultData.integral = Mathf.Pow((float)gameTime, 1.2f) * 2 + 5 * propNum + 2 * powerNum + endHp * 10;
        Debug.LogError(("个人MVP计算" + resultData.nickName + ":" + resultData.integral));

        GamePlayData.GetInstance().setGameResult(resultData);
        GamePlayData.GetInstance().AddResultDataList(resultData);

        //属于当前玩家的数据，存储结果，统计次数，关闭摇杆
        if (playerId == GamePlayData.GetInstance().PlayerID)
        {
            // For this client's own record, DcGame is cleared and the static joystick image is
            // hidden.
            GamePlayData.GetInstance().DcGame = string.Empty;
            PlayerManager.getInstance().GetSelfPlayer().joyStick.hiddStaticJoyStickImage = true;
            // The settlement window is pushed here only in single modes, and only when this player
            // is not ranked 1 or 2.
            if (resultData.rank != 1 && resultData.rank != 2)
            {
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
                {
                    UIGameController.GetInstance().Push(UIType.Settlement);
                }
            }
            playerUplevel(cl);
        }
    }

    private void playerUplevel(int cl)
    {
        // cl is the player level after the match. With a current level of 5 and cl 7, the level-up
        // flag is set and LevelUpNum becomes 2; an equal or lower cl changes nothing.
        if (cl > GamePlayData.GetInstance().PlayerLevel)
        {
            GamePlayData.GetInstance().PlayerIsUpLevel = true;
            GamePlayData.GetInstance().LevelUpNum = cl - GamePlayData.GetInstance().PlayerLevel;
            Debug.LogError("GamePlayData.GetInstance ().LevelUpNum\t" + GamePlayData.GetInstance().LevelUpNum);
        }
    }
    void RecieveTeamGameResultDate(object[] gameResultData)
    {
        GamePlayData.GetInstance().GameCountNum++;

        // As in the hunt handler, every AI is stopped and set to idle before the end checks.
        foreach (KeyValuePair<int, Peekaboo.Player> player in PlayerManager.getInstance().getPlayers())
        {
            if (player.Value != null && player.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>())
            {
                player.Value.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = false;
                player.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().loop = true;
                player.Value.gameObject.GetComponent<Spine.Unity.SkeletonAnimation>().AnimationName = "daiji";
            }
        }

        if (GamePlayData.GetInstance().IsEndGame || GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            return;
        }
        // Each element is one player's record of at least 38 entries. Skills and box data sit at
        // 28 to 32 and the ladder data at 33 to 37, which differs from the hunt layout.
        foreach (object result in gameResultData)
        {
            object[] datas = (object[])result;
            int playerId = (int)datas[0];
            int cc = (int)datas[1];
            int ac = (int)datas[2];
            int cps = (int)datas[3];
            int aps = (int)datas[4];
            int cts = (int)datas[5];
            int ats = (int)datas[6];
            int propNum = (int)datas[7];
            int powerNum = (int)datas[8];
            int flashNum = (int)datas[9];
            int reliveOtherPlayerNum = (int)datas[10];
            int deadNum = (int)datas[11];
            int rank = (int)datas[12];
            float gameTime = (float)datas[13];
            float endHp = (float)datas[14];
            bool winOrLose = (bool)datas[15];
            int beGhostTimes = (int)datas[16];
            object[] endRank = (object[])datas[17];
            string country = (string)datas[18];
            string region = (string)datas[19];
            string nickName = (string)datas[20];
            int selectedRoleID = (int)datas[21];
            int playerNum = (int)datas[22];
            Team playerTeam = (Team)(int)datas[23];
            int ae = (int)datas[24];
            int cl = (int)datas[25];
            int ghostNum = (int)datas[26];
            int teamPhotonID = (int)datas[27];
            int skill1 = (int)datas[28];
            int skill2 = (int)datas[29];
            int skill3 = (int)datas[30];
            int boxType = (int)datas[31];
            int boxNum = (int)datas[32];

            int pldid = (int)datas[33];
            int pldst = (int)datas[34];
            int ldast = (int)datas[35];
            int nldid = (int)datas[36];
            int nldst = (int)datas[37];

            GameResultData resultData = new GameResultData();
            resultData.playerId = playerId;
            resultData.cc = cc;
            resultData.ac = ac;
            resultData.cps = cps;
            resultData.aps = aps;
            resultData.cts = cts;
            resultData.ats = ats;
            resultData.propNum = propNum;
            resultData.powerNum = powerNum;
            resultData.flashNum = flashNum;
            resultData.reliveOtherPlayerNum = reliveOtherPlayerNum;
            resultData.deadNum = deadNum;
            resultData.rank = rank;
            resultData.gameTime = gameTime;
            resultData.endHp = endHp;
            resultData.winOrLose = winOrLose;
            resultData.beGhostTimes = beGhostTimes;
            resultData.endRank = endRank;
            resultData.country = country;
            resultData.region = region;
            resultData.nickName = nickName;
            resultData.selectedRoleID = selectedRoleID;
            resultData.playerNum = playerNum;
            resultData.team = playerTeam;
            resultData.ae = ae;
            resultData.cl = cl;
            resultData.ghostNum = ghostNum;
            resultData.teamPhotonID = teamPhotonID;

            resultData.skill1 = (SkillType)skill1;
            resultData.skill2 = (SkillType)skill2;
            resultData.skill3 = (SkillType)skill3;
            resultData.boxType = (KnapsackProp)boxType;
            resultData.boxNum = boxNum;

            resultData.pldid = pldid;
            resultData.pldst = pldst;
            resultData.ldast = ldast;
            resultData.nldid = nldid;
            resultData.nldst = nldst;
            // The integral is (96 per flash + 24 per revive + 12 per prop + 0.12 per remaining
            // HP), times 1.3 for a win or 0.8 for a loss. For example, 2 flashes, 1 revive, 3
            // props and 100 HP give 264, which is 343.2 on a win or 211.2 on a loss.
            float winParam = winOrLose ? 1.3f : 0.8f;
            resultData.integral = (flashNum * 96 + reliveOtherPlayerNum * 24 + propNum * 12 + endHp * 0.12f) * winParam;

            GamePlayData.GetInstance().AddResultDataList(resultData);
            if (playerId == GamePlayData.GetInstance().PlayerID)
            {
                playerUplevel(cl);
                GamePlayData.GetInstance().DcGame = string.Empty;
            }
        }
        // IsEndGame is set at once so that later result events return early; the settlement window
        // opens 0.05 s later.
        GamePlayData.GetInstance().IsEndGame = true;
        GameUtility.GetInstance().DelayTime(0.05f, delegate
        {
            UIGameController.GetInstance().Push(UIType.Settlement);
            ((Settlement)UIWindowManager.GetInstance().GetWindow(UIType.Settlement)).GetComponent<Settlement>().ISEndGame = true;
            GamePlayData.GetInstance().IsEndGame = true;
        });
    }

    //房主分配队伍事件
    private void receiverAllotTeam(object[] objs)
    {
        // Outside guidance, each Photon ID in entry 0 gets its faction, and unknown IDs are
        // skipped. For each pursuer, the hint banner is shown and then changed to that player's
        // info.
        if (GamePlayData.GetInstance().GetGameMode() != GameMode.guidance)
        {

            Dictionary<int, int> temp = (Dictionary<int, int>)objs[0];
            foreach (KeyValuePair<int, int> tt in temp)
            {
                Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(tt.Key);
                if (pl != null)
                {
                    pl.SetFaction((Faction)tt.Value, 0, 0);
                    if (tt.Value == (int)Faction.pursuer)
                    {
                        GameManager.getInstance().showGameHintBanner(pl.getPlayerInfo());
                        GameManager.getInstance().changeGameHintbanner(pl.getPlayerInfo());
                    }
                }
            }
        }
    }

    //房主切换事件
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        bool isMasterClient = false;
        Debug.LogError("IsMasterClientIsMasterClientIsMasterClientIsMasterClient\t" + newMasterClient.ID);
        // AI are only driven by this client if the new master is this client's own player and that
        // player is in the table.
        if (PlayerManager.getInstance().getPlayers() != null && PlayerManager.getInstance().getPlayers().ContainsKey(newMasterClient.ID) && newMasterClient.ID == PlayerManager.getInstance().GetSelfPhotonID)
        {

            isMasterClient = true;
        }

        // Clearing the flag lets CheckIsCanStartGame hand mastership over again if needed. Setting
        // doNoteNeedAI stops the loading coroutine from waiting for an AI payload after the
        // switch.
        isRoomMasterChanged = false;
        OnMasterChanged(newMasterClient.ID);
        doNoteNeedAI = true;
        foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
        {
            //先检测当前游戏类型是否包含AI，如果存在AI角色，那么就检测再上线的第一步是不是房主状态
            if (pl.Key >= 1000)
            {
                // Every AI's behaviour tree is enabled only on the new master and disabled
                // everywhere else, and its speed is reset.
                pl.Value.gameObject.transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = isMasterClient;
                if (pl.Value.GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
                {
                    pl.Value.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
                }
                else
                {
                    pl.Value.setSpeed(GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].getNormalSpeed());
                }
            }
        }
        // Friend room screens are refreshed. In hunt, hidden AI are restored and the server is
        // sent the list of AI IDs.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.singleFriend:
                MatchingSingleRoom.instance.changeRoom();
                break;
            case GameMode.teamFriend:
                MatchingTeamRoom.instance.changeRoom();
                break;
            case GameMode.hunt:
                resetAI();
                onMasterChangeCheckAI();
                break;
        }

        // On every master switch the voice chat object is destroyed and a new one is instantiated.
        GameObject vc = GameManager.getInstance().getVoiceChar();
        if (vc != null)
        {
            DestroyImmediate(vc);
        }
        GameManager.getInstance().setVoicechat((GameObject)Instantiate(LoadResourceUtils.voiceChat));
    }

    private void onMasterChangeCheckAI()
    {
        // Collects every live AI ID (1000 or more) for the server check.
        List<int> aiPhotonIds = new List<int>();
        foreach (KeyValuePair<int, Peekaboo.Player> la in PlayerManager.getInstance().getPlayers())
        {
            if (la.Value != null && la.Value.gameObject != null && la.Key >= 1000)
            {
                aiPhotonIds.Add(la.Key);
            }
        }
        PhotonNetworkManager.masterChangeCheckAI(aiPhotonIds);
    }

    //房主切换重置数据，AI数据复活
    void resetAI()
    {
        // AI that were hidden with a zero X scale are restored to scale 0.5 and moved to a spawn
        // tile chosen with team value 1.
        foreach (KeyValuePair<int, Peekaboo.Player> la in PlayerManager.getInstance().getPlayers())
        {
            if (la.Key >= 1000)
            {
                if (la.Value.transform.localScale.x == 0)
                {
                    la.Value.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                    MapUtils.MapPos playerSpawn = createPlayerSpawn(1);
                    Vector3 spawnPosition = MapUtils.convertTiledMapPos2WorldPos(playerSpawn);
                    la.Value.transform.position = spawnPosition;
                }
            }
        }
    }
    /// <summary>
    /// 开始游戏
    /// </summary>
    void startGame()
    {
        // A hunt match outside guidance opens the room at the start, so players can join
        // mid-match. Other modes except survival close it further down.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt && GamePlayData.GetInstance().IsNeedGuidanced == false)
        {
            PhotonNetwork.room.IsOpen = true;
        }
        // Every player is turned on before the loading overlay is hidden and the UI cleared.
        // Guidance keeps its UI.
        foreach (KeyValuePair<int, Peekaboo.Player> la in PlayerManager.getInstance().getPlayers())
        {
            if (la.Value != null && la.Value.gameObject != null)
            {
                la.Value.enabled = true;
                la.Value.gameObject.SetActive(true);
            }
        }
        GameObject loadStepO = GameObject.Find("LoadingGuidance");
        if (loadStepO != null)
        {
            loadStepO.SetActive(false);
        }
        Debug.LogError("玩家数量\t" + PlayerManager.getInstance().getPlayers().Count);
        if (GamePlayData.GetInstance().GetGameMode() != GameMode.guidance)
        {
            UIGameController.GetInstance().Clear();
        }

        //将当前场景中的玩家数量存储到单局游戏记录中，供结算统计；
        GamePlayData.GetInstance().PlayerNumInGame = PlayerManager.getInstance().getPlayers().Count;

        GamePlayData.GetInstance().SetIsGodLike(false);

        DataAnalysisHelper.UseRoleTimes(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(GamePlayData.GetInstance().SelectedPlayerID).human_name);
        Debug.LogWarning(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(GamePlayData.GetInstance().SelectedPlayerID).human_name);
        if (GamePlayData.GetInstance().isFirstInGame)
        {
            GamePlayData.GetInstance().isFirstInGame = false;
        }
        if (GamePlayData.GetInstance().GetGameMode() != GameMode.survival && GamePlayData.GetInstance().GetGameMode() != GameMode.hunt)
        {
            PhotonNetwork.room.IsOpen = false;
        }
        else
        {
        }
        GameManager.getInstance().startGame();


        //重新记录当年玩家死亡列表
        foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
        {
            if (pl.Value != null && pl.Value.gameObject != null)
            {
                pl.Value.gameObject.SetActive(true);
            }
            // In hunt, this client's own player gets fkEverythingFaction(true).
            if (pl.Value.isSelf && GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
            {
                pl.Value.fkEverythingFaction(true);
            }
        }
        //设置全图能量查看，启动狩猎模式当前能量增长协程
        foreach (KeyValuePair<int, Peekaboo.Player> pl in PlayerManager.getInstance().getPlayers())
        {
            if (pl.Value != null && pl.Value.gameObject != null)
            {
                pl.Value.HuntAddPlayerEnergy_Start();
            }
        }

        // The result list is reset for the new match before IsEndGame is cleared, so result
        // handlers start from an empty list.
        GamePlayData.GetInstance().InitGameResultDataList();

        //这里就是进入游戏了
        GamePlayData.GetInstance().IsEndGame = false;
        GamePlayData.GetInstance().isLoadingScene = false;
        // Stops the loading coroutine if it is still running. Stopping by name works because
        // LoadGameThings started it by name.
        base.StopCoroutine("LoadGameThings_IE");
    }

    /// <summary>
    /// 断开连接服务器
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        // Skips the quit and main-menu handling when the disconnect follows a failed connect. The
        // flag is cleared either way.
        if (!isOnFailedToConnectToPhoton)
        {
            Debug.Log("OnDisconnectedFromPhotonOnDisconnectedFromPhoton");
            base.OnDisconnectedFromPhoton();
            if (GameManager.getInstance() != null)
            {
                GameManager.getInstance().showQuitGame();
            }
            if (UIMainController.GetInstance() != null)
            {
                UIMainController.GetInstance().PopTo(UIType.MainInterface);
            }
        }
        isOnFailedToConnectToPhoton = false;

    }

    /// <summary>
    /// 连接服务器失败
    /// </summary>
    /// <param name="cause"></param>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        Debug.Log("OnConnectionFailOnConnectionFail");
    }

    /// <summary>
    /// 有玩家离开房间
    /// </summary>
    /// <param name="otherPlayer"></param>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)//当有玩家离开时
    {
        Debug.LogError("OnPhotonPlayerDisconnectedOnPhotonPlayerDisconnected\t" + otherPlayer.ID);
        base.OnPhotonPlayerDisconnected(otherPlayer);

        GameMatchData huntData = GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()];

        // In hunt, the room reopens while the match is running once fewer than PlayerNum -
        // MinAINum humans remain. With 8 and 3, four humans reopen it.
        if (PhotonNetwork.playerList.Length < huntData.PlayerNum - huntData.MinAINum && !GamePlayData.GetInstance().IsEndGame && GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            PhotonNetwork.room.IsOpen = true;

        }
        //对局存在时候，退出的玩家计算

        if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            MatchingSingleRoom.instance.removePlayer = true;
            // Friend room screens queue the leaver's ID for removal.
            MatchingSingleRoom.instance.changPlayerIDs.Add(otherPlayer.ID);
        }
        else if (GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            MatchingTeamRoom.instance.removePlayer = true;
            MatchingTeamRoom.instance.changPlayerIDs.Add(otherPlayer.ID);
        }

        object nickName;
        string firstTwoChar = string.Empty;

        otherPlayer.CustomProperties.TryGetValue("NickName", out nickName);
        if (nickName != null)
        {
            firstTwoChar = (string)nickName;
        }
        //删除角色的数据信息
        otherPlayer.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "map", -1 } });

        //添加随机数使人员退出房间界面能进行改变
        Room roomChanged = PhotonNetwork.room;
        ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
        // Writing a new random room value raises OnPhotonCustomRoomPropertiesChanged on every
        // member, which rebuilds the room lists without the leaver.
        roomProperties.Add("random", UnityEngine.Random.Range(0, 99999));
        roomChanged.SetCustomProperties(roomProperties);
        //这里是游戏内的一些与角色没有关系的数据
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            if (FindObjectOfType<MatchingSingleRoom>() != null)
            {
                FindObjectOfType<MatchingSingleRoom>().quitPlayer(firstTwoChar);
            }
        }
        else if (GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            if (FindObjectOfType<MatchingTeamRoom>() != null)
            {
                FindObjectOfType<MatchingTeamRoom>().quitPlayer(firstTwoChar);
            }
        }
        // The leaver is removed from PlayerManager's table last, after the room screens have been
        // updated.
        PlayerManager.getInstance().getPlayers().Remove(otherPlayer.ID);
    }

    private void TeamPlayerQuitRoom(object[] photonId)
    {
        // A MatchingTeamRoom must exist, because its gameObject is read without a null check.
        int photonIdChanged = (int)photonId[0];
        if (FindObjectOfType<MatchingTeamRoom>().gameObject.activeSelf)
        {
            FindObjectOfType<MatchingTeamRoom>().PlayerQuitRoom(photonIdChanged);
        }
    }

    private void RecieveResumeDeathTeamerSuccess(object[] recieveObj)
    {
        // Entry 0 is the revived player, entry 1 a second player, entry 2 the revived player's HP
        // and entry 3 the second player's HP, both floats. An optional fifth entry is read into
        // isRevive, which defaults to true.
        int photonId = (int)recieveObj[0];
        int photonId2 = (int)recieveObj[1];
        float teamCatchAngelTeamRevive = (float)recieveObj[2];
        float anToLam = (float)recieveObj[3];
        bool isRevive = true;
        if (recieveObj.Length >= 5)
        {
            isRevive = (bool)recieveObj[4];
        }
        if (PlayerManager.getInstance().getPlayers().ContainsKey(photonId))
        {
            Peekaboo.Player player = null;
            player = PlayerManager.getInstance().GetPlayerForPhotonId(photonId);
            if (player != null)
            {
                // The revived object is turned on with its mesh renderer and canvas hidden, its HP
                // set, and its death, ghost and downed flags cleared.
                player.gameObject.SetActive(true);
                player.meshRenderer.enabled = false;
                player.canvas.enabled = false;
                player.gameObject.GetComponent<Peekaboo.Player>().setHp(teamCatchAngelTeamRevive);
                player.gameObject.GetComponent<Peekaboo.Player>().isDie = false;
                player.isGhost = false;
                player.isDownZero = false;
                if (photonId == PlayerManager.getInstance().GetSelfPhotonID && GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
                {
                    GameUIManager.instance.ISGhostedWatch = false;
                    HuntGameModePanel.instance.HidePlayerResurrectionPanel(true);
                }
                player.HideDeathTombstone();
                // In hunt the revived player also gets its effect object back and its
                // transformation and colour reset. Speed is GuidanceAINormalSpeed for AI in
                // guidance and the normal speed otherwise.
                if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
                {
                    if (player.GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
                    {
                        player.setSpeed(m_gameData.GuidanceAINormalSpeed);

                    }
                    else
                    {
                        player.setSpeed(m_gameData.getNormalSpeed());
                    }
                    player.PlayerEffectGoCreate.SetActive(true);
                    player.resetTransformation();
                    player.DieForLiveUpdateColor();
                }
                else if (player.GetPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
                {
                    player.setSpeed(m_gameData.GuidanceAINormalSpeed);
                }
                else
                {
                    player.setSpeed(m_gameData.getNormalSpeed());
                }
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>("resume_player_success", photonId);
            }
        }
        // When this client is the one revived, the gray survival camera is hidden.
        if (photonId == PhotonNetwork.player.ID)
        {
            GameUIManager.instance.SurvivalHideGrayCamera();
        }

        // The second player's HP is set last. That player must exist, because its lookup is not
        // checked.
        PlayerManager.getInstance().GetPlayerForPhotonId(photonId2).gameObject.GetComponent<Peekaboo.Player>().setHp(anToLam);
    }

    /// <summary>
    /// 鬼抓到玩家开始
    /// </summary>
    /// <param name="recieveObj"></param>
    private void OnPurserCatchLamsterStart(object[] recieveObj)
    {
        // Entries 0 and 1 are the pursuer and lamster IDs, and entries 2 and 3 their HP as floats.
        // The pursuer is slowed to the survival GhostCatchLowSpeed, and the lamster is sped up to
        // HumanAttackedFastSpeed.
        int purserPhotonId = (int)recieveObj[0];
        int lamsterPhotonId = (int)recieveObj[1];
        float purserHp = (float)recieveObj[2];
        float lamsterHp = (float)recieveObj[3];
        Debug.LogError(string.Format("\t\t鬼抓到玩家开始\t\tpurserPhotonId: {0} lamsterPhotonId: {1} purserHp: {2} lamsterHp: {3} ", purserPhotonId.ToString(), lamsterPhotonId.ToString(), purserHp.ToString(), lamsterHp.ToString()));
        if (PlayerManager.getInstance().getPlayers().ContainsKey(purserPhotonId))
        {
            Peekaboo.Player player = null;
            player = PlayerManager.getInstance().GetPlayerForPhotonId(purserPhotonId);
            if (player != null)
            {
                player.gameObject.GetComponent<Peekaboo.Player>().setSpeed(GamePlayData.GetInstance().gameData[GameMode.survival].GhostCatchLowSpeed);
                player.showReductEffect(2);
            }
        }
        if (PlayerManager.getInstance().getPlayers().ContainsKey(lamsterPhotonId))
        {
            Peekaboo.Player player = null;
            player = PlayerManager.getInstance().GetPlayerForPhotonId(lamsterPhotonId);
            if (player != null)
            {
                player.gameObject.GetComponent<Peekaboo.Player>().setSpeed(GamePlayData.GetInstance().gameData[GameMode.survival].HumanAttackedFastSpeed);
                if (lamsterHp > 0)
                {
                    player.fkEverythingFaction(false);
                }
            }
        }
        // Two timers restore the speeds separately: the pursuer after GhostCatchLowSpeedTime and
        // the lamster after HumanAttackedFastSpeedTime. Event 129 can also end the pursuer's
        // slowdown earlier.
        GameUtility.GetInstance().DelayTime(m_gameData.GhostCatchLowSpeedTime, delegate()
        {
            OnPurserCatchLamsterEnd(recieveObj);
        });
        GameUtility.GetInstance().DelayTime(m_gameData.HumanAttackedFastSpeedTime, delegate ()
        {
            onLamsterEnd(recieveObj);
        });
    }

    /// <summary>
    /// 鬼抓到玩家结束
    /// </summary>
    /// <param name="recieveObj"></param>
    private void OnPurserCatchLamsterEnd(object[] recieveObj)
    {
        int purserPhotonId = (int)recieveObj[0];
        int lamsterPhotonId = (int)recieveObj[1];
        Debug.LogError(string.Format("\t\t鬼抓到玩家结束\t\tpurserPhotonId: {0} lamsterPhotonId: {1}  ", purserPhotonId.ToString(), lamsterPhotonId.ToString()));
        if (PlayerManager.getInstance().getPlayers().ContainsKey(purserPhotonId))
        {
            Peekaboo.Player player = null;
            player = PlayerManager.getInstance().GetPlayerForPhotonId(purserPhotonId);
            if (player != null)
            {
                // The pursuer's speed is GhostNormalSpeed * (1 - 0.01 * SpeedDownPerTenHP) ^ ((HP
                // - InitialHP) / 10). With a normal speed of 5, 2 per ten HP, HP 150 and initial
                // HP 100, this is 5 * 0.98^5, about 4.52. HP below the initial value gives a
                // negative exponent and a higher speed.
                float newPurserSpeed = m_gameData.GhostNormalSpeed * Mathf.Pow(1 - 0.01f * m_gameData.SpeedDownPerTenHP, (player.getHp() - m_gameData.InitialHP) / 10);
                player.gameObject.GetComponent<Peekaboo.Player>().setSpeed(newPurserSpeed);

            }
        }
    }

    /// <summary>
    /// 人类快速跑完成
    /// </summary>
    /// <param name="recieveObj"></param>
    private void onLamsterEnd(object[] recieveObj)
    {
        int purserPhotonId = (int)recieveObj[0];
        int lamsterPhotonId = (int)recieveObj[1];
        if (PlayerManager.getInstance().getPlayers().ContainsKey(lamsterPhotonId))
        {
            Peekaboo.Player player = null;
            player = PlayerManager.getInstance().GetPlayerForPhotonId(lamsterPhotonId);
            if (player != null)
            {
                // The lamster's speed uses the same HP formula, starting from HumanNormalSpeed.
                float newPurserSpeed = m_gameData.HumanNormalSpeed * Mathf.Pow(1 - 0.01f * m_gameData.SpeedDownPerTenHP, (player.getHp() - m_gameData.InitialHP) / 10);
                player.gameObject.GetComponent<Peekaboo.Player>().setSpeed(newPurserSpeed);
            }
        }
    }



    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    #endregion

    #region 加载游戏页面流程
    /// <summary>
    /// 加载游戏物体的时候进行房主是否存在判断，如果国有人重新进入房间重连了，那么就重新获取游戏内匹配房主
    /// </summary>
    public void LoadGameThings()
    {
        Debug.LogError("开始加载游戏资源\t");
        // Started by name so that startGame can stop it by name.
        base.StartCoroutine("LoadGameThings_IE");
    }

    /// <summary>
    /// 从这里开始
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadGameThings_IE()
    {
        // Every flag of the previous load is reset first, and the master is recorded as it was
        // when loading started.
        pm = PlayerManager.getInstance();

        //重新初始化加载步骤
        isUpdateLoadingStep = false;
        isMasterCreateAI = false;

        roomMasterPhotonId = GetRoomMasterPhotonID();
        Debug.LogError("当前房主的photonid\t" + roomMasterPhotonId);
        isMatchingGame = true;
        loadingStep = 0;
        //设置时间戳
        nowDateTime = GamePlayData.GetInstance().GetNowTimeStap_Server();
        // Each load draws a new master-timeout value from 8 to 13.
        waitTime = UnityEngine.Random.Range(8f, 13f);
        yield return new WaitForSeconds(0.25f);
        Debug.LogError("开始\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)) + "\tloadingStep:\t" + loadingStep);

        // A StartGameLoading must be in the scene. The loop below waits until the UI step has set
        // loadingStep to 1.
        FindObjectOfType<StartGameLoading>().LoadUIThing();//判断是不是当前玩家，设置加载步骤
        Debug.LogError("LoadUIThing\tLoadUIThing");
        while (loadingStep != 1)
        {
            yield return 0;
        }
        Debug.LogError("LoadUIThing\tloadingStep\t" + loadingStep);
        // After each step, the finished step is published as playerInGameLoadingStep and the
        // loading UI is refreshed.
        SetPlayerCustomProperties(loadingStep);//设置自身加载情况
        UpdateLoadingStep();//更新加载进度
        Debug.LogError("LoadUIThingloadingStep\tloadingStep\t" + loadingStep);
        yield return new WaitForSeconds(0.35f);
        Debug.LogError("下一步\ttime:\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)) + "\tloadingStep:\t" + loadingStep);

        Debug.LogError("下一步\ttime:\t" + (GamePlayData.GetInstance().loadGameObjects == null) + "\tloadingb:\t" + PhotonNetwork.player.ID);
        //等待收到loadGameEvent
        while (GamePlayData.GetInstance().loadGameObjects == null)
        {
            yield return 0;
        }
        loadGame(GamePlayData.GetInstance().loadGameObjects);
        while (loadingStep != 2)
        {
            yield return 0;
        }
        SetPlayerCustomProperties(loadingStep);
        UpdateLoadingStep();
        Debug.LogError("下一步\ttime:\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)) + "\tloadingStep:\t" + loadingStep);
        Debug.LogError((playerObjs == null) + "\t\t是否为空" + PhotonNetwork.player.ID);
        yield return new WaitForSeconds(0.35f);
        // Waits for event 10; loadPlayer then sets step 3.
        while (playerObjs == null)
        {
            yield return 0;
        }

        //加载角色
        loadPlayer(playerObjs);
        while (loadingStep != 3)
        {
            yield return 0;
        }
        SetPlayerCustomProperties(loadingStep);
        UpdateLoadingStep();
        Debug.LogError("下一步\ttime:\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)) + "\tloadingStep:\t" + loadingStep);
        yield return new WaitForSeconds(0.2f);
                                              //房主等待收到loadingAIEvent
                                              //非房主直接跳过，这里想办法将等待的时间缩短
                                              //最后在游戏开始显示的时候在玩家异常掉线后，重新判断之前的房主是否还存在，如果不存在了，那么就告诉大家，这里创建AI，这需要多余的判断，因为只存在这一步可能出现房主掉线的情况
        while (
            (
                GamePlayData.GetInstance().loadAiGameobjects == null &&
                    (
                    PhotonNetwork.isMasterClient &&
                        (
                        GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend &&
                            !doNoteNeedAI)
                    )
				)
        )
        {
            Debug.LogError("doNoteNeedAIdoNoteNeedAIdoNoteNeedAIdoNoteNeedAI" + doNoteNeedAI + ".." + GamePlayData.GetInstance().loadAiGameobjects);
            yield return 0;
        }
        // Non-masters also call addAI, which only marks step 4 for them.
        if (GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend && !doNoteNeedAI)
        {
            addAI(GamePlayData.GetInstance().loadAiGameobjects);
            Debug.LogError("ADDAI\t" + doNoteNeedAI);
        }
        else
        {
            loadingStep = 4;
            isMasterCreateAI = true;
            Debug.LogError("ADDAI\t" + doNoteNeedAI);
        }


        while (loadingStep != 4)
        {
            yield return 0;
        }
        SetPlayerCustomProperties(loadingStep);
        UpdateLoadingStep();
        Debug.LogError("下一步，验证所有玩家是不是已经加载完毕\ttime:\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)) + "\tloadingStep:\t" + loadingStep);
        // The timestamp is taken again so that the timeouts in CheckIsCanStartGame count from the
        // end of this client's own loading.
        nowDateTime = GamePlayData.GetInstance().GetNowTimeStap_Server();//设置时间戳
													 //循环检测所有玩家是不是已经加载完毕
        while (!CheckIsCanStartGame())
        {
            yield return 0;
        }

        // Every player that reported step 4 is shown as finished, and loading is declared done
        // half a second later.
        UpdateLoadStepOnLoadingFinish();
        yield return new WaitForSeconds(0.5f);//半秒钟以后调用
        PhotonNetworkManager.LoadingFinish();
        playerObjs = null;
        isMatchingGame = false;
        Debug.LogError("wan cheng jia zai");
    }

    //更新playerCustomProperty里面的加载情况
    public void UpdateLoadStepOnLoadingFinish()
    {
        // Only players whose step is already at least loadingEndStep are included, each shown as
        // exactly loadingEndStep.
        Dictionary<int, int> dic = new Dictionary<int, int>();
        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (GetLoadingStepByPhotonPlayer(pp) < loadingEndStep)
            {
                continue;
            }
            dic.Add(pp.ID, loadingEndStep);
        }
        //因为涉及到通信，所以存储到UpdateLoadStep
        UpdateLoadingStep(dic);
    }

    /// <summary>
    /// AI report this client's own step. A human without the property counts as step 4, so missing
    /// data never blocks finishing.
    /// </summary>
    int GetLoadingStepByPhotonPlayer(PhotonPlayer pp)
    {
        if (pp.ID >= 1000)
        {
            return loadingStep;
        }
        object loadingStepByPhotonPlayer = null;
        pp.CustomProperties.TryGetValue("playerInGameLoadingStep", out loadingStepByPhotonPlayer);
        if (loadingStepByPhotonPlayer == null)
        {
            loadingStepByPhotonPlayer = 4;
        }
        return (int)loadingStepByPhotonPlayer;
    }

    //设置自己加载情况
    private void SetPlayerCustomProperties(int step)
    {
        Debug.LogError("SetSelfSetPlayerCustomProperties\t" + step);
        PhotonPlayer local = PhotonNetwork.player;
        local.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "playerInGameLoadingStep", step } }); ;
    }

    /// <summary>
    /// Hunt modes pass this client's own step to the hunt loading screen. Other modes pass a
    /// per-player step map, rebuilt from properties unless loadFinish is given. The master also
    /// copies its own step into masterLoadingStep.
    /// </summary>
    private void UpdateLoadingStep(Dictionary<int, int> loadFinish = null)
    {
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            Matching_InGameHunt.instance.UpdateLoadingStep(loadingStep);
        }
        else
        {
            if (PhotonNetwork.isMasterClient)
            {
                masterLoadingStep = loadingStep;
            }
            switch (GamePlayData.GetInstance().GetGameMode())
            {
                case GameMode.single:
                case GameMode.singleFriend:
                    if (loadFinish == null)
                        Matching_InGame.instance.UpdateGameLoadingStep(GetPlayerLoadingStep());
                    else
                    {
                        Matching_InGame.instance.UpdateGameLoadingStep(loadFinish);
                    }
                    break;
                case GameMode.team:
                case GameMode.teamFriend:
                    if (loadFinish == null)
                        Matching_InGame.instance.UpdateGameLoadingStep(GetPlayerLoadingStep());
                    else
                    {
                        Matching_InGame.instance.UpdateGameLoadingStep(loadFinish);
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Chooses the lowest human Photon ID other than the recorded master and asks Photon to make it
    /// master. With IDs 1, 2 and 3 and master 1, the candidates are [2, 3] and 2 is chosen. Nothing
    /// happens when there is no candidate or no non-master client in the room.
    /// </summary>
    public void SetRoomMasterAndRemoveOldMaster()
    {
        if (!PhotonNetwork.isNonMasterClientInRoom)
        {
            Debug.LogError("Have Master");
        }
        List<int> sortList = new List<int>();
        int newMaster = 0;

        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (pp.ID < 1000 && pp.ID != roomMasterPhotonId)
            {
                sortList.Add(pp.ID);
            }
        }
        sortList.Sort(delegate (int step1, int step2)
        {
            return step1.CompareTo(step2);
        });
        if (sortList.Count > 0)
        {
            newMaster = sortList[0];
        }
        Debug.LogError("设置新的房主\t" + PhotonNetwork.isNonMasterClientInRoom + "\tnewRoomMasterId\t" + newMaster);
        if (PhotonNetwork.isNonMasterClientInRoom && newMaster != 0)
        {
            foreach (PhotonPlayer pp in PhotonNetwork.playerList)
            {
                if (newMaster == pp.ID)
                {
                    Debug.LogError("设置新的房主\t" + pp.ID);
                    isRoomMasterChanged = true;
                    PhotonNetwork.SetMasterClient(pp);
                    roomMasterPhotonId = pp.ID;
                }
            }
        }
    }

    public int GetRoomMasterPhotonID()
    {
        int roomMasterPhotonId = PhotonNetwork.masterClient.ID;
        return roomMasterPhotonId;
    }

    /// <summary>
    /// Builds a map from Photon ID to loading step. AI entries copy the current master's step, or 0
    /// if the master has none. Every human must already carry playerInGameLoadingStep, which
    /// OnJoinedRoom sets to 0, because a missing value cannot be cast to int.
    /// </summary>
    public Dictionary<int, int> GetPlayerLoadingStep()
    {
        Debug.Log("GetPlayerLoadingStepGetPlayerLoadingStepGetPlayerLoadingStepGetPlatep\t");
        int index = -1;
        roomMasterPhotonId = GetRoomMasterPhotonID();
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (roomMasterPhotonId == PhotonNetwork.playerList[i].ID)
            {
                index = i;
            }
        }
        Dictionary<int, int> dic = new Dictionary<int, int>();
        object masterObject = null;
        if (index >= 0 && index < PhotonNetwork.playerList.Length)
        {
            //涉及到房主越界空指针错误
            PhotonNetwork.playerList[index].CustomProperties.TryGetValue("playerInGameLoadingStep", out masterObject);
        }
        int temp = 0;
        if (masterObject != null)
        {
            temp = (int)masterObject;
        }
        masterLoadingStep = temp;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].ID >= 1000)
            {
                //如果玩家是AI，那么按照房主的情况进行加载判断
                dic.Add(PhotonNetwork.playerList[i].ID, masterLoadingStep);
            }
            else
            {
                object t = null;
                PhotonNetwork.playerList[i].CustomProperties.TryGetValue("playerInGameLoadingStep", out t);
                int t2 = (int)t;
                dic.Add(PhotonNetwork.playerList[i].ID, t2);
            }
        }
        return dic;
    }

    /// <summary>
    /// When this client becomes master, its own step becomes the master step shown for AI.
    /// </summary>
    private void OnMasterChanged(int id)
    {
        roomMasterPhotonId = id;
        if (id == PhotonNetwork.player.ID)
        {
            masterLoadingStep = loadingStep;
            Debug.LogError("被选为房主\tmasterLoadingStep\t" + masterLoadingStep);
        }
    }
    /******获取游戏中加载的最后一个步骤的数值*******/
    private bool CheckIsCanStartGame()
    {
        // The UI is refreshed first. Hunt matches start without waiting for anyone.
        UpdateLoadingStep();
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            return true;
        }
        //如果房主因为异常问题离开房间则重新设置房主
        if (roomMasterPhotonId != GetRoomMasterPhotonID())
        {
            roomMasterPhotonId = GetRoomMasterPhotonID();
        }
        // A non-master that has waited longer than waitTime since the last timestamp, and has not
        // handed over mastership yet, resets the timestamp and picks a new master.
        if (roomMasterPhotonId != PhotonNetwork.player.ID && int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime) > waitTime && !isRoomMasterChanged)
        {
            Debug.LogError("主机掉线\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime)));
            nowDateTime = GamePlayData.GetInstance().GetNowTimeStap_Server();
            SetRoomMasterAndRemoveOldMaster();
        }
        // A client that became master before creating AI steps back one step, spawns AI through
        // addAI (which sets step 4 again), republishes its step, and marks the old master as
        // finished so it does not block the start.
        if (PhotonNetwork.isMasterClient && !isMasterCreateAI)
        {
            loadingStep -= 1;
            PhotonPlayer local = PhotonNetwork.player;
            local.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "playerInGameLoadingStep", loadingStep } }); ;
            Debug.LogError("变成了主机去创建AI\tAI：\t" + GamePlayData.GetInstance().loadAiGameobjects.Length);
            addAI(GamePlayData.GetInstance().loadAiGameobjects);

            SetPlayerCustomProperties(loadingStep);

            //清空原房主的状态
            OnPlayerDisConnectPhoton(roomMasterPhotonId);
            object t = null;
            PhotonNetwork.player.CustomProperties.TryGetValue("playerInGameLoadingStep", out t);
            int step = (int)t;
            Debug.LogError("变为新的房主，创建AI结束\t" + "当前步骤\t" + step);
        }
        //如果已经加载时间超过十秒则直接开始游戏
        if (roomMasterPhotonId == PhotonNetwork.player.ID && int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(nowDateTime) > 10)
        {
            return true;
        }
        // Otherwise the match may start only when every human reports at least loadingEndStep.
        // Every human must carry the property, or the cast throws.
        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (pp.ID < 1000)
            {
                int step = 0;
                object t = null;
                pp.CustomProperties.TryGetValue("playerInGameLoadingStep", out t);
                step = (int)t;
                Debug.LogError("所有玩家信息加载是否完成\t" + (step >= loadingEndStep) + "\t是不是房主\t" + PhotonNetwork.isMasterClient + "\t没有房主在游戏里面\t" + PhotonNetwork.isNonMasterClientInRoom + "\t房间的玩家数量\t" + PhotonNetwork.countOfPlayersOnMaster + "\t玩家的实际长度\t" + PhotonNetwork.playerList.Length);
                if (step < loadingEndStep)
                {//4
                    return false;
                }
            }
        }
        return true;
    }
    /***************处理玩家掉线*************************/
    /// <summary>
    /// 处理玩家掉线
    /// </summary>
    /// <param name="playerPhotonIds"></param>
    public void OnPlayerDisConnectPhoton(object[] playerPhotonIds)
    {
        // Marks the given player as fully loaded, so the start check no longer waits for a player
        // who has dropped.
        int photonId = (int)playerPhotonIds[0];
        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (pp.ID == photonId)
            {
                PhotonPlayer local = pp;
                local.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "playerInGameLoadingStep", loadingEndStep } });
            }
        }
    }

    /// <summary>
    ///  处理玩家掉线
    /// </summary>
    /// <param name="playerPhotonIds"></param>
    public void OnPlayerDisConnectPhoton(int playerPhotonIds)
    {
        int photonId = playerPhotonIds;
        foreach (PhotonPlayer pp in PhotonNetwork.playerList)
        {
            if (pp.ID == photonId)
            {
                PhotonPlayer local = pp;
                local.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "playerInGameLoadingStep", loadingEndStep } });
            }
        }
    }
    #endregion

    /// <summary>
    /// Entries are experience, experience needed, Photon ID, last level and whether the kill came
    /// from an AI. The hunt panel is only updated for this client's own player, but the level
    /// change is applied to any player, who must exist.
    /// </summary>
    private void OnRecieveHuntLevel(object[] content)
    {
        int exp = (int)content[0];
        int needExp = (int)content[1];
        int photonId = (int)content[2];
        int lastLevel = (int)content[3];
        bool isFromAIKill = (bool)content[4];
        if (photonId == PlayerManager.getInstance().GetSelfPhotonID && HuntGameModePanel.instance != null)
        {
            HuntGameModePanel.instance.PlayerGameLevel(exp, needExp, !isFromAIKill);
        }
        PlayerManager.getInstance().GetPlayerForPhotonId(photonId).getPlayerLevel().changeExp(exp, needExp, lastLevel, photonId);
    }
    /// <summary>
    /// In hunt, the content holds killer and victim IDs, names and roles, the kill count and a
    /// first-blood flag. An optional ninth entry gives the killer's faction and defaults to
    /// pursuer. Sounds depend on whether this client was the victim and whether an angel made the
    /// kill.
    /// </summary>
    private void HuntModeKillPeople(object[] content)
    {
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            HuntKillDialogeData huntkill = new HuntKillDialogeData();

            huntkill.leftPlayerId = (int)content[0];
            huntkill.leftNickName = (string)content[1];
            huntkill.leftPlayerSelectedRoleID = (int)content[2];

            huntkill.killNum = (int)content[3];
            huntkill.rightPlayerId = (int)content[4];
            huntkill.rightPlayerNickName = (string)content[5];
            huntkill.rightPlayerSelectedRoleId = (int)content[6];
            huntkill.isFirstBlood = (bool)content[7];
            if (content.Length > 8)
            {
                huntkill.killerFaction = (Faction)(int)content[8];
            }
            else
            {
                huntkill.killerFaction = Faction.pursuer;
            }

            if (huntkill.rightPlayerId == PhotonNetwork.player.ID && huntkill.killerFaction != Faction.angel)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_Catch_Me);
                AudioManager.instance.PlayEffect(SoundType.Sound_BeGhost2);
            }
            if (huntkill.rightPlayerId != PhotonNetwork.player.ID && huntkill.killerFaction != Faction.angel)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_Catch_Other);
                AudioManager.instance.PlayEffect(SoundType.Sound_BeGhost3);
            }
            if (huntkill.killerFaction == Faction.angel)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_angel_attack);
            }

            HuntGameModePanel.instance.AddKillDialogeData(huntkill);
        }
    }

    //doNoteNeedAI=true；可能一个流程需要执行添加AI，可能不需要增加AI
    private void DoNoteNeedAIWhileMatching(object[] content)
    {
        // Whatever the server sends replaces doNoteNeedAI, including setting it back to false.
        bool doNoteNeedAIInGame = (bool)content[0];
        Debug.LogError("DoNoteNeedAIWhileMatching\t" + doNoteNeedAIInGame);
        doNoteNeedAI = doNoteNeedAIInGame;
    }

    /// <summary>
    /// Only hunt mode applies the day or night change, and only when a GameManager exists.
    /// </summary>
    private void HuntModeDayAndNightChanged(object[] content)
    {
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {

            int timer = (int)content[0];
            bool isDay = (bool)content[1];
            if (GameManager.getInstance() != null)
            {
                GameManager.getInstance().DayAndNightChanged(isDay, timer);
            }
        }
    }

    /// <summary>
    /// In hunt, the lamster is shown the miss tip if it is still in the table.
    /// </summary>
    private void PursuerMissLamster(object[] content)
    {
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            int purserPhotonId = (int)content[0];
            int lamsterPhoonId = (int)content[1];
            if (PlayerManager.getInstance().getPlayers().ContainsKey(lamsterPhoonId) && PlayerManager.getInstance().getPlayers()[lamsterPhoonId] != null)
            {
                PlayerManager.getInstance().GetPlayerForPhotonId(lamsterPhoonId).getPlayerLevel().ShowMissTips();
            }
        }
    }

    /// <summary>
    /// In the listed modes, each new speaker restarts the 5-second countdown in DealPlayerOffLine,
    /// so the volume is only restored 5 s after the last speaker event.
    /// </summary>
    private void HavePlayerSpeak(object[] content)
    {
        GameMode gm = GamePlayData.GetInstance().GetGameMode();
        if (gm == GameMode.hunt || gm == GameMode.team || gm == GameMode.teamFriend || gm == GameMode.single || gm == GameMode.singleFriend)
        {
            string loudSpeaker = (string)content[0];
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>("event_speaker_start_speak", loudSpeaker);
            StopCoroutine("DealPlayerOffLine");
            StartCoroutine("DealPlayerOffLine");
        }
    }

    /// <summary>
    /// Waits five one-second steps, then restores the audio volume.
    /// </summary>
    private IEnumerator DealPlayerOffLine()
    {
        int secondsNum = 5;
        while (secondsNum > 0)
        {
            yield return new WaitForSeconds(1);
            secondsNum--;
        }
        AudioManager.instance.ResumeVolume();
    }

    //玩家开始加速
    private void PlayerStartSpeedUp(object[] content)
    {
        // The speed-up sprites are shown only for other players, never this client's own player,
        // and only if the player is known.
        int photonId = (int)content[0];
        if (photonId != PlayerManager.getInstance().GetSelfPhotonID && PlayerManager.getInstance().getPlayers() != null && PlayerManager.getInstance().getPlayers().ContainsKey(photonId))
        {
            Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(photonId);
            pl.ShowSpeedUpSprites();
        }
    }

    //玩家停止加速
    private void PlayerStopSpeedUp(object[] content)
    {
        int photonId = (int)content[0];
        if (photonId != PlayerManager.getInstance().GetSelfPhotonID && PlayerManager.getInstance().getPlayers() != null && PlayerManager.getInstance().getPlayers().ContainsKey(photonId))
        {
            Peekaboo.Player pl = PlayerManager.getInstance().GetPlayerForPhotonId(photonId);
            pl.HideSpeedUpSprites();
        }
    }


    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <returns>The time stap.</returns>
    private long getTimeStap()
    {
        //开始时间为1970-1-1 0：0：0
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Returns whole seconds since the epoch, with the epoch taken as local time;
        // OnApplicationBackOrOut compares two of these values.
        System.DateTime nowTime = DateTime.Now;
        long ret = (long)(nowTime - startTime).TotalSeconds;
        return ret;
    }


    /// <summary>
    /// 当游戏暂停的时候断开服务器处理
    /// </summary>
    /// <param name="isPause">If set to <c>true</c> is pause.</param>
    void OnApplicationPause(bool isPause)
    {
        // On pause before a match has started, outside the friend modes and outside the game
        // scene, the client leaves the room and disconnects. isBackRun records that so
        // OnConnectedToMaster can clear it on the next connect.
        if (isPause)
        {
            Debug.Log("游戏暂停");
            if (!receiverStartGame && GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend && GamePlayData.GetInstance().GetGameMode() != GameMode.teamFriend && UIGameController.GetInstance() == null && GamePlayData.GetInstance().GetGameMode() != GameMode.huntFriend)
            {

                PhotonNetwork.LeaveRoom();
                PhotonNetwork.Disconnect();
                isBackRun = true;
            }
        }
        else
        {
        }
    }

    void CheckHeartbeat()
    {
        // Only the master sends heartbeats, about once per second of frame time.
        if (PhotonNetwork.isMasterClient)
        {
            HeartbeatTime += Time.deltaTime;//一秒钟执行一次
            if (HeartbeatTime >= 1f)
            {
                HeartbeatTime = 0;
                PhotonNetworkManager.sendHeartbeat();//客户端
            }
        }
    }

    float HeartbeatTime = 0;

    /// <summary>
    /// Losing focus saves the current time. Regaining focus reads the saved time and clears it. If
    /// more than 600 seconds have passed, the re-login tip is shown on whichever UI controller
    /// exists. A saved value that does not parse shows nothing.
    /// </summary>
    void OnApplicationBackOrOut(bool isFocus)
    {
        if (!isFocus)
        {
            //切换得到时间戳
            long time = getTimeStap();
            ArchiveData.GetInstance().SetRunInBackGroundTime(time.ToString());
        }
        else
        {
            //切换获取时间戳
            long time = getTimeStap();
            //去得到切换应用之前获取的时间戳
            string oldTime = ArchiveData.GetInstance().GetRunInBackGroundTime();
            ArchiveData.GetInstance().SetRunInBackGroundTime(string.Empty);
            bool isNumber = false;
            long oldNumberTime = 0;
            isNumber = Int64.TryParse(oldTime, out oldNumberTime);
            if (isNumber && (time - oldNumberTime) > 600)
            {
                //切换到后台10分钟后回来，弹出重新登录窗口
                if (UIMainController.GetInstance() != null)
                {
                    UIMainController.GetInstance().Push(UIType.ReLoginTip);
                }
                else if (UIGameController.GetInstance() != null)
                {
                    UIGameController.GetInstance().Push(UIType.ReLoginTip);
                }
            }
        }
    }

    /// <summary>
    /// Returning to the app before a match has started has two effects. On the main matching screen
    /// of a non-friend mode, that screen is closed. During in-game matching or loading, the client
    /// leaves the room, disconnects and reloads the UI scene.
    /// </summary>
    void OnApplicationFocus(bool isFocus)
    {
        OnApplicationBackOrOut(isFocus);
        //切换到后台判断
        if (isFocus && !receiverStartGame)
        {
            Debug.Log("游戏开始 ");
            if (UIMainController.GetInstance() != null)//主控制器不为空，也就直表示在主页面
            {
                if (UIMainController.GetInstance().GetCurrentUIType() == UIType.Matching && GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend && GamePlayData.GetInstance().GetGameMode() != GameMode.teamFriend && GamePlayData.GetInstance().GetGameMode() != GameMode.huntFriend)//切换到启动界面直接离开房间退出
                {
                    UIMainController.GetInstance().Pop();
                }
            }
            if (UIGameController.GetInstance() != null)//去了游戏页面
            {
                if (UIGameController.GetInstance().GetCurrentUIType() == UIType.Matching_InGame || UIGameController.GetInstance().GetCurrentUIType() == UIType.InGameLoading)
                {//切入游戏内的回调函数
                    PhotonNetwork.LeaveRoom();
                    PhotonNetwork.Disconnect();
                    receiverStartGame = false;
                    bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
                }
            }
        }
        //玩家切换到后台以后，发送快速断开房间，退出房间，玩家再次进入游戏以后进行判断
        if (UIGameController.GetInstance() != null && GamePlayData.GetInstance().IsEndGame)
        {
            GamePlayData.GetInstance().isFromBackApplication = true;
            Dictionary<int, GameResultData> resultDataList = GamePlayData.GetInstance().GetResultDataList();
            GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
            if (resultDataList.Count == 0)
            {
                Debug.LogError("结算数据围攻");
            }
            GameObject EndRankPanel = ((Settlement)UIWindowManager.GetInstance().GetWindow(UIType.Settlement)).GetComponent<Settlement>().EndRankPanel;
            if (EndRankPanel != null)
            {
                bool isShow = EndRankPanel.gameObject.activeSelf;
                if (resultDataList.Count > 0)
                {
                    switch (gameMode)
                    {
                        case GameMode.single:
                        case GameMode.singleFriend:
                            EndRankPanel.GetComponent<SettleResultPanel>().initSingleRank(resultDataList);
                            break;
                        case GameMode.team:
                        case GameMode.teamFriend:
                            EndRankPanel.GetComponent<SettleResultPanel>().initTeamRank(resultDataList);
                            break;
                        case GameMode.hunt:
                            EndRankPanel.GetComponent<SettleResultPanel>().InitHuntRank(resultDataList);
                            break;

                    }
                }
                EndRankPanel.gameObject.SetActive(isShow);
            }
            GameObject addExpPanel = ((Settlement)UIWindowManager.GetInstance().GetWindow(UIType.Settlement)).GetComponent<Settlement>().addExpPanel;

            if (addExpPanel != null && resultDataList.Count > 0)
            {
                GameResultData result = resultDataList[GamePlayData.GetInstance().PlayerID];
                addExpPanel.GetComponent<SettleAddExpPanel>().addExp(result.ae, resultDataList);
            }
        }

        //游戏暂停和开始的判断
        PhotonNetworkManager.requestUpdateProp();


    }
}
