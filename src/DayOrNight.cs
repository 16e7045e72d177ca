/// <summary>
/// 白天黑夜（生存模式事件127以int下发）
/// </summary>
public enum DayOrNight
{
    UnKnown = 0,
    Day = 1,    // 白天
    Night = 2   // 黑夜
}
