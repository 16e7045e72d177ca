/// <summary>
/// 游戏模式
/// 数值与Map表game_mode列的模式编号一致：1单人，2组队，3生存，5猎杀（GamePlayData.LoadMap）
/// </summary>
public enum GameMode
{
    /// <summary>
    /// 未选择模式（GamePlayData默认值）
    /// </summary>
    unKnown = 0,
    /// <summary>
    /// 单人匹配
    /// </summary>
    single = 1,
    /// <summary>
    /// 组队匹配
    /// </summary>
    team = 2,
    /// <summary>
    /// 生存模式
    /// </summary>
    survival = 3,
    /// <summary>
    /// 新手引导
    /// </summary>
    guidance = 4,
    /// <summary>
    /// 猎杀模式
    /// </summary>
    hunt = 5,
    /// <summary>
    /// 单人好友房间
    /// </summary>
    singleFriend = 6,
    /// <summary>
    /// 组队好友房间
    /// </summary>
    teamFriend = 7,
    /// <summary>
    /// 猎杀好友房间
    /// </summary>
    huntFriend = 8
}
