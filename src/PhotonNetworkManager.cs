/*
 * Connects the client to a Photon master server and then reports game actions to the rest of the
 * room as Photon events. Nearly every method fills an object[] payload whose slot order must match
 * the receiving handler, tags it with a byte code cast from GameAction, and raises it reliably
 * with null raise options. A few methods also touch shared local state: connecting resets
 * roomCreateSuccess, and joinRoom stores the local photon ID in PlayerManager, which the speed-up
 * and prop-update events later read back. The failure and account-switch paths tear down match
 * data, sockets and UI before loading another scene.
 */
using ExitGames.Client.Photon;
using LitJson;
using BrareRa;
using Peekaboo;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PhotonNetworkManager
{
    /// <summary>
    /// Cleared to false at the start of every connectMasterServerAdress call; nothing in this class
    /// sets it back to true.
    /// </summary>
    public static bool roomCreateSuccess;
    public static int leftTeamPlayerNumber;//左侧玩家数量
    public static int rightTeamPlayerNumber;//右侧玩家数量
    public static bool FriendsFightInvite = false;
    public static bool masterFriendsFightInvite = false;
    /// <summary>
    /// joinRoom sends this static field in payload slot 9.
    /// </summary>
    public static bool isReConn = false;
    #region 邀请好友
    public static string friendSingleRoomId = string.Empty;
    public static string friendHuntRoomId = string.Empty;
    public static string friendTeamRoomId = string.Empty;
    #endregion
    #region 网络连接
    /// <summary>
    /// Picks the transport from GamePlayData.clientType and connects to the master server with that
    /// protocol's port, the fixed address from Utils, app id "LoadBalancing" and version "1". TCP
    /// uses port 4530. UDP, and any other clientType value, uses UDP on port 5055.
    /// </summary>
    public static void connectMasterServerAdress()
    {
        //当前玩家平台
        PhotonNetwork.AuthValues = new AuthenticationValues(GamePlayData.GetInstance().PlayerID.ToString());
        roomCreateSuccess = false;
        if (GamePlayData.GetInstance().clientType == ClientType.TCP)
        {
            // Both the settings asset and the live connection are switched before ConnectToMaster,
            // so the connect call uses the chosen protocol.
            PhotonNetwork.PhotonServerSettings.Protocol = ConnectionProtocol.Tcp;
            PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Tcp);
            PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 4530, "LoadBalancing", "1");
        }
        else if (GamePlayData.GetInstance().clientType == ClientType.UDP)
        {
            PhotonNetwork.PhotonServerSettings.Protocol = ConnectionProtocol.Udp;
            PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Udp);
            PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 5055, "LoadBalancing", "1");
        }
        else
        {
            // Fallback for any clientType that is neither TCP nor UDP; it behaves exactly like the
            // UDP branch.
            PhotonNetwork.PhotonServerSettings.Protocol = ConnectionProtocol.Udp;
            PhotonNetwork.SwitchToProtocol(ConnectionProtocol.Udp);
            PhotonNetwork.ConnectToMaster(Utils.PHOTON_ADRESS, 5055, "LoadBalancing", "1");
        }
    }

    //退出房间
    public static void leaveRoomToUI()
    {
        // Pushes the Tip window and then fetches it back from the window manager to configure it.
        UIGameController.GetInstance().Push(UIType.Tip);
        Tip tip = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
        // The added Canvas overrides sorting with order 20, so the tip draws above canvases with a
        // lower sorting order.
        tip.gameObject.AddComponent<Canvas>();
        tip.GetComponent<Canvas>().overrideSorting = true;
        tip.GetComponent<Canvas>().sortingOrder = 20;
        // The teardown below runs only when the tip's callback fires; until then the player stays
        // in the room.
        tip.Init("网络连接失败", delegate
        {
            AudioManager.instance.PlayEffect(SoundType.Button);
                //界面加载
                bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");

            // GameManager can be null outside a match. In that case the settlement flag and the
            // in-game data are left alone, but the remaining cleanup still runs.
            if (GameManager.getInstance() != null)
            {
                GameManager.getInstance().isSettment = true;
                GamePlayData.GetInstance().ClearInGameData();
            }
            PhotonNetwork.LeaveRoom();
            LoadingOnce.pnmpbInstance.enabled = false;
            PlayerManager.getInstance().Clear();
            GamePlayData.GetInstance().ClearmatchingPlayersInfo();
        });

    }

    //退出房间
    public static void leaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    //抓取逃跑者
    public static void graspLamster(int lamsterId, int pursuerId)
    {
        // Payload is [lamsterId, pursuerId], read by slot index on the receiving side.
        byte evCode = (byte)GameAction.PursuerCantchLamster;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = lamsterId;
        content[1] = pursuerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //配缘人抓取逃跑者

    public static void angelGraspPursuer(int lamsterId, int pursuerId)
    {
        // Same two-slot layout as graspLamster, with the lamster in slot 0 and the pursuer in slot
        // 1, but under a different event code.
        byte evCode = (byte)GameAction.AngelCatchLamster;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = lamsterId;
        content[1] = pursuerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //触发道具效果
    public static void triggerProp(int propTye, int photonId)
    {
        // Payload is [propTye, photonId].
        byte evCode = (byte)GameAction.TriggerProp;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = propTye;
        content[1] = photonId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //抓死板的追捕者（AI）
    public static void pursuerCatchPursuer(int lamsterId, int pursuerId)
    {
        // Same [lamsterId, pursuerId] layout as graspLamster.
        byte evCode = (byte)GameAction.PursuerCatchPursuer;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = lamsterId;
        content[1] = pursuerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //加入房间
    public static void joinRoom(Team team, bool isGuidanceSingleMode = false, bool isReCoon = false)
    {
        // Sends a 17-slot join payload. Slots 0-5 hold player ID, game mode, country, region, name
        // and selected role. Slot 6 holds the Team value itself, not an int. Slots 7-9 hold the
        // player level, the guidance flag and isReConn. Slots 10-13 hold the selected role's first
        // three skills and its level, and slots 14-16 hold the ladder ID, star count and guide ID.
        byte evCode = (byte)GameAction.JoinRoom;
        bool reliable = true;
        object[] content = new object[17];
        content[0] = GamePlayData.GetInstance().PlayerID;
        content[1] = GamePlayData.GetInstance().GetGameMode();
        content[2] = GamePlayData.GetInstance().PlayerCountry;
        content[3] = GamePlayData.GetInstance().PlayerRegion;
        content[4] = GamePlayData.GetInstance().PlayerName;
        content[5] = GamePlayData.GetInstance().SelectedPlayerID;
        content[6] = team;
        content[7] = GamePlayData.GetInstance().PlayerLevel;
        content[8] = isGuidanceSingleMode;
        content[9] = isReConn;
        // Slots 10-12 index skillList at 0, 1 and 2, so the selected role must be found and must
        // have at least three skills, or this line throws.
        content[10] = GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[0];
        content[11] = GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[1];
        content[12] = GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList[2];
        content[13] = GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.roleLevel;
        content[14] = GamePlayData.GetInstance().LadderID;
        content[15] = GamePlayData.GetInstance().LadderStarNum;
        content[16] = GamePlayData.GetInstance().PlayerGuideID;//玩家引导ID
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
        // The cached ID is stored after the event is raised. PlayerStartSpeedUp, PlayerStopSpeedUp
        // and requestUpdateProp send this cached value, so joinRoom has to run before them.
        PlayerManager.getInstance().GetSelfPhotonID = PhotonNetwork.player.ID;
    }

    //玩家吃到道具或者被投掷出去的道具
    public static void eatPower(int playerId, MapUtils.MapPos powerIndex, int index)
    {
        // Payload is [x, y, index, playerId]: the map cell first and the player last. This is the
        // reverse of the leave events.
        byte evCode = (byte)GameAction.EatPower;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = powerIndex.x;
        content[1] = powerIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家接触到道具
    public static void contactProp(int playerId, MapUtils.MapPos propIndex, int index)
    {
        // Same [x, y, index, playerId] layout as eatPower.
        byte evCode = (byte)GameAction.ContactProp;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = propIndex.x;
        content[1] = propIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家离开道具
    public static void leaveProp(int playerId, MapUtils.MapPos propIndex)
    {
        // Payload is [playerId, x, y]. The player comes first here, unlike the contact events,
        // which put it last.
        byte evCode = (byte)GameAction.LeaveProp;
        bool reliable = true;
        object[] content = new object[3];
        content[0] = playerId;
        content[1] = propIndex.x;
        content[2] = propIndex.y;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家接触到闪电
    public static void contactLightn(int playerId, MapUtils.MapPos propIndex, int index)
    {
        // Same [x, y, index, playerId] layout as the other contact events.
        byte evCode = (byte)GameAction.ContactLightn;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = propIndex.x;
        content[1] = propIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }
    //玩家离开闪电
    public static void leavetLightn(int playerId, MapUtils.MapPos propIndex)
    {
        // Same [playerId, x, y] layout as leaveProp.
        byte evCode = (byte)GameAction.LeaveLightn;
        bool reliable = true;
        object[] content = new object[3];
        content[0] = playerId;
        content[1] = propIndex.x;
        content[2] = propIndex.y;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家接触到幽灵陷阱
    public static void contactGhost(int playerId, MapUtils.MapPos propIndex, int index)
    {
        // Same [x, y, index, playerId] layout as the other contact events.
        byte evCode = (byte)GameAction.ContactGhost;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = propIndex.x;
        content[1] = propIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }



    //玩家接触到配缘陷阱
    public static void contactAngel(int playerId, MapUtils.MapPos propIndex, int index)
    {
        // Same [x, y, index, playerId] layout as the other contact events.
        byte evCode = (byte)GameAction.ContactAngel;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = propIndex.x;
        content[1] = propIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家离开配缘陷阱
    public static void leavetAngel(int playerId, MapUtils.MapPos propIndex)
    {
        // Same [playerId, x, y] layout as leaveProp.
        byte evCode = (byte)GameAction.LeavetAngel;
        bool reliable = true;
        object[] content = new object[3];
        content[0] = playerId;
        content[1] = propIndex.x;
        content[2] = propIndex.y;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家离开幽灵陷阱
    public static void leavetGhost(int playerId, MapUtils.MapPos propIndex)
    {
        // Same [playerId, x, y] layout as leaveProp.
        byte evCode = (byte)GameAction.LeavetGhost;
        bool reliable = true;
        object[] content = new object[3];
        content[0] = playerId;
        content[1] = propIndex.x;
        content[2] = propIndex.y;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家接触到皇帝陷阱
    public static void contactEmpir(int playerId, MapUtils.MapPos propIndex, int index)
    {
        // Same [x, y, index, playerId] layout as the other contact events.
        byte evCode = (byte)GameAction.ContactEmpir;
        bool reliable = true;
        object[] content = new object[4];
        content[0] = propIndex.x;
        content[1] = propIndex.y;
        content[2] = index;
        content[3] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //玩家离开皇帝陷阱
    public static void leavetEmpir(int playerId, MapUtils.MapPos propIndex)
    {
        // Unlike the other leave events, only playerId is sent; the propIndex argument does not go
        // into the payload.
        byte evCode = (byte)GameAction.LeavetEmpir;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }


    //玩家进入隐身状态
    public static void InHide(int playerId)
    {
        // Single-slot payload holding the player ID.
        byte evCode = (byte)GameAction.InHidePlayer;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }


    //玩家离开隐身状态
    public static void OutHide(int playerId)
    {
        // Single-slot payload holding the player ID, mirroring InHide.
        byte evCode = (byte)GameAction.OutHidePlayer;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //扔出道具
    public static void useProp(PropType propType, int playerId)
    {
        // The sound plays locally before the event goes out. The PropType is sent as an int.
        AudioManager.instance.PlayGameSoundAudio(propType, playerId, false);
        byte evCode = (byte)GameAction.UseProp;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = (int)propType;
        content[1] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //激活道具
    public static void TrampleProp(PropType propType, int playerId)
    {
        // Same [(int)propType, playerId] layout as useProp, but without playing a local sound.
        byte evCode = (byte)GameAction.TrampleProp;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = (int)propType;
        content[1] = playerId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }
    //加载完成
    public static void LoadingFinish()
    {
        byte evCode = (byte)GameAction.LoadingFinish;
        bool reliable = true;
        // Carries no payload; the event code alone signals the result.
        PhotonNetwork.RaiseEvent(evCode, null, reliable, null);
    }

    //游戏开始
    public static void OnGame(bool reJoin = false)
    {
        byte evCode = (byte)GameAction.OnGame;
        bool reliable = true;
        object[] content = new object[2];
        // Uses PhotonNetwork.player.ID directly rather than the ID cached by joinRoom. Slot 1
        // marks whether this is a rejoin.
        content[0] = PhotonNetwork.player.ID;
        content[1] = reJoin;
        Debug.LogWarning("OnGameOnGameOnGameOnGameOnGameOnGameOnGameOnGame");
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //单排开始
    public static void startFriengSingleGame(string currentName)
    {
        // Single-slot payload holding currentName.
        byte evCode = (byte)GameAction.FriendsSingleStart;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = currentName;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //组队开始
    public static void startFriendTeamGame(string currentName)
    {
        // Single-slot payload holding currentName.
        byte evCode = (byte)GameAction.FriendsTeamStart;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = currentName;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //狩猎开始
    public static void startFriendHuntGame(string currentName)
    {
        // Single-slot payload holding currentName.
        byte evCode = (byte)GameAction.FriendsHuntStart;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = currentName;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //更换玩家阵营
    public static void changePlayerTeam(int photonId, Team targetTeam)
    {
        byte evCode = (byte)GameAction.ChangePlayerTeam;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = photonId;
        // The team is sent as an int here, while joinRoom sends the Team value itself, so each
        // receiver has to unpack its own form.
        content[1] = (int)targetTeam;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //触发被死亡玩家尸体
    public static void TriggerDeathTombstone(int deathPlayerPhotonId, int livePlayerPhotonId)
    {
        // Payload is [deathPlayerPhotonId, livePlayerPhotonId].
        byte evCode = (byte)GameAction.TriggerDeathTombstone;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = deathPlayerPhotonId;
        content[1] = livePlayerPhotonId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //死亡角色尸体触发
    public static void LeaveDeathTombstone(int deathPlayerPhotonId, int livePlayerPhotonId)
    {
        // Same two-slot layout as TriggerDeathTombstone.
        byte evCode = (byte)GameAction.LeaveDeathTombstone;
        bool reliable = true;
        object[] content = new object[2];
        content[0] = deathPlayerPhotonId;
        content[1] = livePlayerPhotonId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //神器道路血量暂停
    public static void pauseDuctHp()
    {
        byte evCode = (byte)GameAction.PauseArtifact;
        bool reliable = true;
        // No payload.
        PhotonNetwork.RaiseEvent(evCode, null, reliable, null);
    }

    //神器道路血量重置
    public static void resetDuctHp()
    {
        byte evCode = (byte)GameAction.ResetArtifact;
        bool reliable = true;
        // No payload.
        PhotonNetwork.RaiseEvent(evCode, null, reliable, null);
    }

    //狩猎复活
    public static void requstResumeHunt(int deathPlayerPhotonId)
    {
        // Single-slot payload holding the dead player's photon ID.
        byte evCode = (byte)GameAction.HuntResume;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = deathPlayerPhotonId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }


    //逃跑者获得结算权限
    public static void requstSettleHunt(int photonId)
    {
        // Single-slot payload holding the photon ID.
        byte evCode = (byte)GameAction.HuntSettle;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = photonId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //使用角色身上的复活卡复活
    public static void RequstUseResurrectionCard(int deathPlayerPhotondId)
    {
        // Only IDs below 1000 are logged to analytics, while the event is raised for every ID. For
        // example, 5 is logged and sent, but 1001 is only sent.
        if(deathPlayerPhotondId < 1000)
        {
            DataAnalysisHelper.HuntModeData("狩猎模式游戏数据", "无损复活");
        }
        byte evCode = (byte)GameAction.UseResurrectionCard;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = deathPlayerPhotondId;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    //服务器删除掉线AI成功
    public static void removeAISuccess(int photonID)
    {
        // Single-slot payload holding the photon ID.
        byte evCode = (byte)GameAction.RemoveAISuccess;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = photonID;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    /// <summary>
    /// Sends the local player's name, not an ID, as the only slot.
    /// </summary>
    public static void PlayerStartSpeak()
    {
        byte evCode = (byte)GameAction.PlayerStartSpeak;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = GamePlayData.GetInstance().PlayerName;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    /// <summary>
    /// Sends the photon ID cached by joinRoom; before joinRoom runs, it carries whatever value
    /// PlayerManager already held.
    /// </summary>
    public static void PlayerStartSpeedUp()
    {
        byte evCode = (byte)GameAction.SpeedUp;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = PlayerManager.getInstance().GetSelfPhotonID;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    /// <summary>
    /// Sends the same cached ID as PlayerStartSpeedUp, under the stop code.
    /// </summary>
    public static void PlayerStopSpeedUp()
    {
        byte evCode = (byte)GameAction.PlayerStopSpeedUp;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = PlayerManager.getInstance().GetSelfPhotonID;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }

    #endregion
    #region 切换账号
    /// <summary>
    /// Tears down the session in order: sound feedback, music paused, rank timestamp reset to 0,
    /// socket closed, main UI cleared if present, game data cleared and analytics logged out.
    /// Loading the loading scene comes last, so the switch happens after the teardown.
    /// </summary>
    public static void ChangeAccount()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        AudioManager.instance.PauseBackgroundMusic();
        ArchiveData.GetInstance().SetTimeStepForRank(0);
        KFSocketIOManager.getInstance().Close();
        if (UIMainController.GetInstance()!=null) UIMainController.GetInstance().Clear();
        GamePlayData.GetInstance().ClearGameData();
        DataAnalysisHelper.LogOut();
        LoadingScenesManager.GetInstance.LoadLoadingScene();
    }
    #endregion
    #region 更新玩家道具数据
    //开始启动道具
    public static void requestUpdateProp()
    {
        // Sends the cached self photon ID as the only slot.
        byte evCode = (byte)GameAction.UpdateProp;
        bool reliable = true;
        object[] content = new object[1];
        content[0] = PlayerManager.getInstance().GetSelfPhotonID;
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }
    #endregion
    #region 心跳包
    public static void sendHeartbeat()
    {
        // No payload; the event code alone serves as the heartbeat.
        byte evCode = (byte)GameAction.HEARTBEATEVENT;
        bool reliable = true;
        PhotonNetwork.RaiseEvent(evCode, null, reliable, null);
    }
    #endregion
    #region ai 切换主机
    /// <summary>
    /// The payload has exactly one slot per AI ID, in list order. An empty list sends an empty
    /// array, and a null list throws at AIIDS.Count.
    /// </summary>
    public static void masterChangeCheckAI(List<int> AIIDS)
    {
        byte evCode = (byte)GameAction.MasterChangeCheckAI;
        object[] content = new object[AIIDS.Count];
        bool reliable = true;
        for(int i = 0; i < AIIDS.Count; i++)
        {
            content[i] = AIIDS[i];
        }
        PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
    }
    #endregion
    #region 同步玩家数据
    /// <summary>
    /// Builds a JSON object keyed by each live player's id, with position, scale and faction stored
    /// as strings, and posts it over HTTP together with the concatenated ids. It then raises
    /// PlayerDataReceiver, but only when photonID is not the default of -1.
    /// </summary>
    public static void sendPlayerData(int photonID = -1)
    {
        JsonData jd = new JsonData();
        StringBuilder sb = new StringBuilder();
        foreach (var item in PlayerManager.getInstance().getPlayers())
        {
            // Null players, and players without a gameObject, are skipped and appear in neither
            // the JSON nor the id string.
            if (item.Value != null && item.Value.gameObject != null)
            {
                int id = item.Value.getPlayerInfo().id;
                
                // Appending string.Empty turns the int id into the string key the JsonData indexer
                // needs.
                jd[id + string.Empty] = new JsonData();
                // The position is flattened into one string. For example, a player at (1.5, -2)
                // gives "x:1.5y:-2".
                jd[id + string.Empty]["pos"] = "x:" + item.Value.gameObject.transform.position.x + "y:" + item.Value.gameObject.transform.position.y;
                jd[id + string.Empty]["scal"] = "x:" + item.Value.gameObject.transform.localScale.x + "y:" + item.Value.gameObject.transform.localScale.y;
                jd[id + string.Empty]["faction"] = item.Value.GetFaction() + string.Empty;
                // Ids are appended with no separator, so ids 3 and 12 produce "312".
                sb.Append(item.Value.getPlayerInfo().id);
            }
        }
        // The callback ignores the response and only logs the JSON it sent, at error level.
        HttpHelper.SendPlayerData(jd.ToJson(), sb.ToString(), delegate (ResponseData r_data)
        {
            Debug.LogError(jd.ToJson());
        });
        // With the default -1, only the HTTP post happens. Any other value is also sent to the
        // room as the single payload slot.
        if (photonID != -1)
        {
            byte evCode = (byte)GameAction.PlayerDataReceiver;
            object[] content = new object[1];
            bool reliable = true;
            content[0] = photonID;
            PhotonNetwork.RaiseEvent(evCode, content, reliable, null);
        }
    }
    #endregion

}
