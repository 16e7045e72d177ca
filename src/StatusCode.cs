/// <summary>
/// 游戏服务器返回码（ResponseData.code）
/// 9xx中903、904、907、911为客户端输入检查失败时自行设置的码
/// </summary>
public enum StatusCode
{
    REGISTER_SUCCESS = 101,             // 注册成功（游客首次登录）
    NETWORK_OK = 200,                   // 网络连接正常
    LOGIN_SUCCESS = 201,                // 登录成功
    PASSWORD_ERROR = 203,               // 密码错误
    ACCOUNT_LOCKED = 204,               // 账号被锁（不显示错误文字）
    OPERATION_SUCCESS = 301,            // 操作成功（装备技能、改名、符文分解合成、复活卡）
    OPERATION_FAILED = 302,             // 操作失败
    LOAD_DATA_SUCCESS = 500,            // 获取数据成功
    MD5_VALID = 502,                    // 数据库MD5有效，无需更新
    MD5_UPDATE = 503,                   // 数据库需要更新
    VERSION_FORCE_UPDATE = 506,         // 强制更新版本
    VERSION_OK = 507,                   // 版本检测通过
    FRIEND_FOUND = 508,                 // 查到该玩家，好友请求已发送
    FRIEND_NOT_FOUND = 509,             // 未查询到该玩家
    BUY_SUCCESS = 700,                  // 购买成功
    COIN_NOT_ENOUGH = 701,              // 金币不足
    DIAMOND_NOT_ENOUGH = 702,           // 钻石不足
    CHANGE_NAME_CARD_NOT_ENOUGH = 705,  // 改名卡不足
    PASSWORD_INVALID = 903,             // 密码格式错误
    USERNAME_INVALID = 904,             // 用户名格式错误
    NICKNAME_INVALID = 907,             // 昵称格式错误
    LOGIN_INVALID = 909,                // 登录失效
    SERVER_CLOSED = 910,                // 服务器关闭
    PHONE_INVALID = 911,                // 手机号格式错误
    INVITE_REWARD_SUCCESS = 1100,       // 邀请安装的发起人成功领取奖励
    INVITER_NOT_EXIST = 1101,           // 邀请安装的发起人不存在
    ALREADY_INVITED = 1102              // 玩家已经被邀请过
}
