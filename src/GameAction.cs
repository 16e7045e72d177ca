/// <summary>
/// 客户端发给房间服务器的事件码（PhotonNetworkManager中PhotonNetwork.RaiseEvent((byte)GameAction.X, object[] ...)）
/// 服务器的回应用另外的事件码（10、37、38、101-170，见PhotonNetworkManagerPunBehaviour.OnEvent），
/// 所以这里从60开始，按PhotonNetworkManager中的顺序编号，不与回应码重叠
/// </summary>
public enum GameAction : byte
{
    PursuerCantchLamster = 60,      // 迷失者抓到朝圣者 [lamster, pursuer]
    AngelCatchLamster = 61,         // 天使抓到迷失者 [lamster, pursuer]
    TriggerProp = 62,               // 触发陷阱道具 [propType, photonId]
    PursuerCatchPursuer = 63,       // 迷失者碰到迷失者 [id1, id2]
    JoinRoom = 64,                  // 进入房间，17项玩家信息
    EatPower = 65,                  // 吃能量豆 [x, y, index, player]
    ContactProp = 66,               // 碰到宝箱 [x, y, index, player]
    LeaveProp = 67,                 // 离开宝箱 [player, x, y]
    ContactLightn = 68,             // 碰到闪电 [x, y, index, player]
    LeaveLightn = 69,               // 离开闪电 [player, x, y]
    ContactGhost = 70,              // 碰到鬼头 [x, y, index, player]
    ContactAngel = 71,              // 碰到天使头 [x, y, index, player]
    LeavetAngel = 72,               // 离开天使头 [player, x, y]
    LeavetGhost = 73,               // 离开鬼头 [player, x, y]
    ContactEmpir = 74,              // 碰到Empir宝箱 [x, y, index, player]
    LeavetEmpir = 75,               // 离开Empir宝箱 [player]
    InHidePlayer = 76,              // 进入隐藏物 [player]
    OutHidePlayer = 77,             // 离开隐藏物 [player]
    UseProp = 78,                   // 使用道具 [propType, player]
    TrampleProp = 79,               // 踩到陷阱 [propType, player]
    LoadingFinish = 80,             // 加载完成
    OnGame = 81,                    // 进入游戏 [photonId, reJoin]
    FriendsSingleStart = 82,        // 单人好友房开始 [mapName]
    FriendsTeamStart = 83,          // 组队好友房开始 [mapName]
    FriendsHuntStart = 84,          // 猎杀好友房开始 [mapName]
    ChangePlayerTeam = 85,          // 换队 [photonId, team]
    TriggerDeathTombstone = 86,     // 碰到墓碑 [dead, live]
    LeaveDeathTombstone = 87,       // 离开墓碑 [dead, live]
    PauseArtifact = 88,             // 神器道路血量暂停
    ResetArtifact = 89,             // 神器道路血量重置
    HuntResume = 90,                // 猎杀模式复活 [dead]
    HuntSettle = 91,                // 猎杀模式结算 [photonId]
    UseResurrectionCard = 92,       // 使用无损复活卡 [dead]
    RemoveAISuccess = 93,           // 移除AI成功 [photonId]
    PlayerStartSpeak = 94,          // 开始讲话 [name]
    SpeedUp = 95,                   // 开始加速 [photonId]
    PlayerStopSpeedUp = 96,         // 停止加速 [photonId]
    UpdateProp = 97,                // 请求刷新地图道具 [self]
    HEARTBEATEVENT = 98,            // 心跳
    MasterChangeCheckAI = 99,       // 房主切换后检查AI
    PlayerDataReceiver = 100        // 发送玩家数据 [photonId]
}
