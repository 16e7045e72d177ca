/// <summary>
/// 语音频道，VoiceChatControl按数值依次切换
/// </summary>
public enum SpeakTarget
{
    Team = 0,   // 队伍
    All = 1,    // 全服
    NoBody = 2  // 关闭
}
