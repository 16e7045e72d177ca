/// <summary>
/// 公告类型（公告json的type）
/// </summary>
public enum AnnouncementType
{
    Roll = 1,                   // 滚动公告
    GameAnnouncement = 2,       // 游戏公告
    ActionAnnouncement = 3      // 活动公告
}
