/// <summary>
/// 好友在线状态，名字用于拼图片名（Friend/Bg + state，Friend/Invite + state）
/// </summary>
public enum FriendState
{
    Offline = 0,    // 离线
    Online = 1,     // 在线
    Ingame = 2      // 游戏中
}
