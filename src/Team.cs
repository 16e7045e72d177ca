/// <summary>
/// 玩家队伍（经Photon以int收发：instantiationData、玩家属性"playerTeam"、结果数据）
/// </summary>
public enum Team
{
    /// <summary>
    /// 非组队模式
    /// </summary>
    single = 0,
    /// <summary>
    /// 左侧队伍（A队）
    /// </summary>
    left = 1,
    /// <summary>
    /// 右侧队伍（B队）
    /// </summary>
    right = 2
}
