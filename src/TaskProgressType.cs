/// <summary>
/// 每日任务进度和活跃度奖励的状态值（服务器下发）
/// </summary>
public enum TaskProgressType
{
    RewardStates = -1,  // 任务进度：奖励已领取
    IsComplete = 1      // 活跃度奖励：已领取
}
