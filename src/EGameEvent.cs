/// <summary>
/// 游戏内事件名（用ToString()作为EventManager的事件键）
/// </summary>
public enum EGameEvent
{
    event_player_is_died    // 玩家死亡，同EventSystemDefine.EventPlayerIsDied_hunt
}
