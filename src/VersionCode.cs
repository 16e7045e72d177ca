using UnityEngine;

/// <summary>
/// 版本配置（Resources/Config/VersionCode，GameUtility.Init加载）
/// </summary>
public class VersionCode : ScriptableObject
{
    /// <summary>
    /// 是否输出日志
    /// </summary>
    public bool openDebug = true;
    /// <summary>
    /// 本地版本：不向服务器获取地址，使用localHttpAdress；不走安卓渠道号
    /// </summary>
    public bool localVersionEnable = true;
    /// <summary>
    /// 本地服务器地址，取设置PEEKABOO_SERVER
    /// </summary>
    public string localHttpAdress = System.Environment.GetEnvironmentVariable("PEEKABOO_SERVER");
    public int GameId;
    /// <summary>
    /// 版本号
    /// </summary>
    public string versionCode = "1.0.0";
}
