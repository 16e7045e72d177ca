/// <summary>
/// 玩家性别
/// </summary>
public enum Gender
{
    UNKNOW = 0,
    /// <summary>
    /// 男
    /// </summary>
    MALE = 1,
    /// <summary>
    /// 女
    /// </summary>
    FEMALE =2
}
