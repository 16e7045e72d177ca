/// <summary>
/// "所有角色"分类下的筛选状态（Role中第i个toggle为(WhileAllchooseState)(i + 11)）
/// </summary>
public enum WhileAllchooseState
{
    UnKnown = 0,
    All = 11,       // 全部
    Owned = 12,     // 已拥有
    Unlock = 13,    // 已解锁
    Lock = 14       // 未解锁
}
