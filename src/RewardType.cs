/// <summary>
/// 奖励类型，数值为奖励物品id，取自Mission、Liveness、Ladder表的reward_type列
/// （段位奖励图标见UIResourceManager.gradeAwardGODic：1、3、121-124）
/// </summary>
public enum RewardType
{
}
