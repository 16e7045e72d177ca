/// <summary>
/// 玩家信息界面的分页
/// </summary>
public enum PlayerSelfInfoType
{
    SelfInfo = 0,   // 个人信息
    Grade = 1       // 段位
}
