/// <summary>
/// 玩家阵营（由服务器以int分配，0 = 尚未分配阵营）
/// </summary>
public enum Faction
{
    /// <summary>
    /// 朝圣者（躲藏的人）
    /// </summary>
    lamster = 1,
    /// <summary>
    /// 迷失者（鬼，追捕者）
    /// </summary>
    pursuer = 2,
    /// <summary>
    /// 寻父者（天使）
    /// </summary>
    angel = 3
}
