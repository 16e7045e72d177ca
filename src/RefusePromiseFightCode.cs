/// <summary>
/// 拒绝好友对战邀请的原因（随拒绝事件发给服务器）
/// </summary>
public enum RefusePromiseFightCode
{
    INTIATIVEREFUSE = 1     // 被邀请者主动拒绝
}
