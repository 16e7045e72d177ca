/// <summary>
/// 签到奖励类型（Sighin表reward_type）
/// </summary>
public enum SignInRewardType
{
    Coin = 1,               // 随机金币
    Diamond = 2,            // 随机钻石
    ResurrectionCards = 3,  // 无损复活卡
    Role = 4                // 当月角色
}
