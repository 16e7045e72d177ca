/// <summary>
/// 结算分享类型
/// </summary>
public enum ShareType
{
    GoldLike,   // 超神
    MVP,
    NO1,        // 第一名
    NO2,        // 第二名
    NO3         // 第三名
}
