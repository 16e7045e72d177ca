// Stand-in for ShareSDK's cn.sharesdk.unity3d.PlatformType (SDK not available): the share targets the game names.
namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22,
        WeChatMoments = 23,
    }
}
