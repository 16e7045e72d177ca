/*
 * Singleton bridge between the game and the Android activity. Queries go to the activity through
 * AndroidJavaClass. Native code calls back by sending messages to the GameObject named
 * MessageReceiver, and its handlers pass SMS results on to SMS. The instance getter creates that
 * object on first use and keeps it across scenes, and Awake destroys any second copy so only one
 * receiver answers. Off Android, the permission calls either report yes or do nothing.
 */
using UnityEngine;

/// <summary>
/// 原生平台桥接：调用安卓Activity，接收原生发来的消息（UnitySendMessage到名为"MessageReceiver"的物体）
/// 不在安卓上时没有Activity：不需要申请权限，也没有邀请安装数据
/// </summary>
public class MessageReceiver : MonoBehaviour
{
    private const string ActivityClassName = "com.dallero.game.peekaboo.UnityPlayerActivity";

    private static MessageReceiver _instance;

    /// <summary>
    /// Creates the receiver lazily; the object name must stay MessageReceiver because native
    /// messages are addressed by GameObject name.
    /// </summary>
    public static MessageReceiver instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MessageReceiver");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<MessageReceiver>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A second copy, such as one placed in a scene after the getter already made one, destroys
        // itself so callbacks are not handled twice.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    private static AndroidJavaObject GetActivity()
    {
        // Looks up the activity again on every call; this needs the Java runtime, so it only works
        // on Android.
        return new AndroidJavaClass(ActivityClassName).GetStatic<AndroidJavaObject>("currentActivity");
    }

    /// <summary>
    /// 邀请安装数据"type@pid"（AppInit收到MobLink场景后存在Activity里）
    /// </summary>
    public string GetInviteData()
    {
        string data = GetActivity().Call<string>("GetInviteData");
        // A null from Java becomes an empty string, so callers never receive null.
        return data ?? string.Empty;
    }

    /// <summary>
    /// 复制到剪贴板，成功返回"YES"
    /// </summary>
    public string OnClickCopyThing_IOS(string content)
    {
        GUIUtility.systemCopyBuffer = content;
        // Sets the clipboard through Unity on every platform and returns YES unconditionally.
        return "YES";
    }

    /// <summary>
    /// 申请录音权限
    /// </summary>
    public void OnGetApplicationPermission()
    {
        if (IsAndroid)
        {
            GetActivity().Call("OnGetApplicationPermission");
        }
    }

    /// <summary>
    /// 是否有录音权限："yes"有，"small"安卓版本过低（无需申请），其他为需要申请
    /// </summary>
    public string CheckIsHavePermission()
    {
        // Outside Android there is no runtime permission to request, so it reports yes.
        if (!IsAndroid)
        {
            return "yes";
        }
        return GetActivity().Call<string>("CheckIsHavePermission");
    }

    /// <summary>
    /// 是否连着WiFi：用移动网络时返回"no"
    /// </summary>
    public string CheckIsWifiState()
    {
        // Only a carrier data connection returns no; having no connection at all, or a local-area
        // connection, both return yes.
        return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ? "no" : "yes";
    }

    #region 原生消息
    /// <summary>
    /// 短信验证码获取结果
    /// </summary>
    public void OnSMSCodeGetResponse(string retStr)
    {
        SMS.OnSMSCodeGetResponse(retStr);
    }

    /// <summary>
    /// 短信验证码提交结果
    /// </summary>
    public void OnSMSCodePostResponse(string retStr)
    {
        SMS.OnSMSCodePostResponse(retStr);
    }
    #endregion
}
