/// <summary>
/// Role.Init(int needShowRoleId = 1, bool isFromMainInterface = false)的调用方式
/// </summary>
public static class ROLE_INIT_TYPE
{
    /// <summary>
    /// 只刷新显示：按默认角色（id 1）重新初始化角色界面
    /// </summary>
    public const int ONLY_SHOW = 1;
}
