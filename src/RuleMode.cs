/// <summary>
/// 对战规则说明界面显示的模式
/// </summary>
public enum RuleMode
{
    SINGLE = 0,
    TEAM = 1,
    HUNT = 2
}
