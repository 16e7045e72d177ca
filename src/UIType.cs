/// <summary>
/// 窗口类型，UIResourceDefines.windowPrefabPathDic的键（关联窗口与resource中路径）
/// </summary>
public enum UIType
{
    MainInterface,                // 大厅
    Matching,                     // 选角色
    Login,                        // 登陆
    SignUp,                       // 注册
    LoginAuto,                    // 自动登录界面
    InGameLoading,                // 游戏Goading
    GameUI,                       // 战斗中的界面
    Settlement,                   // 战斗结算UI
    Settlement_Survival,          // 战斗结算UI
    NickName,                     // 修改名字
    Tip,                          // 提示
    ReLoginTip,                   // ReLoginTip
    ModeLockTip,                  // 模式上锁提示
    ShowAdsAgain,                 // 再看一次广告
    EnsureRewardAds,              // 广告奖励二次提示框
    Http,                         // http请求屏蔽UI
    Set,                          // 设置
    RetrievePassword,             // 忘记密码
    Friend,                       // 好友
    FriendInvite,
    Role,                         // 角色
    RoleLevelUp,                  // 角色升级提示界面
    RoleSkillInfoShow,            // 角色技能信息查看界面
    PeekabooPentacleRuleInfo,     // 皮波金角色天赋规则
    PlayerSelfInfo,               // 用户信息界面
    Rank,                         // 排行
    BindingPhone,                 // 绑定手机号
    BindDingAccount,              // 绑定钉钉账号
    FreindMessage,                // 好友信息提示
    FriendDelete,                 // 删除好友
    Shop,                         // 商店
    Announcement,                 // 活动
    InviteInstall,                // 邀请安装公会
    MessageBoard,                 // 留言板
    CustomerService,              // 客服
    Help,                         // 帮助
    GameRuleHelp,                 // 对战规则说明
    BuySuccess,                   // 购买成功透明界面
    ServerClose,                  // 服务器关闭小尽头界面
    VersionLoad,                  // 检查更新界面
    QuitGame,                     // 退出游戏界面
    AccountLocked,                // 账号被锁界面
    FriendsFightInvite,           // 好友对战邀请提示弹窗
    SignIn,                       // 签到界面
    NoRewardPanelTip,             // 没有奖励提示界面
    KickPlayer,                   // 踢人界面
    AddFriend,                    // 添加好友
    Questionnaire,                // 问卷调查

    Matching_InGame,              // 对战房间UI
    UpLevelUnLockRolePanel,       // 解锁角色界面
    SettleResultPanel,            // 结算排名界面

    Guidancedialog1,              // 新手界面1
    Guidancedialog2,              // 新手界面2
    Guidancedialog3,              // 新手界面3
    Guidancedialog4,              // 新手界面4
    Guidancedialog5,              // 新手界面5
    Guidancedialog6,              // 新手界面6
    Guidancedialog7,              // 新手界面7
    GuidanceHelp,                 // 引导文字

    Knapsack,                     // 背包
    RuneAnalyzeAndSynthesis,      // 符文分解和合成界面

    Matching_InGameHunt,          // 对战房间UI

    GuidanceWatchVideo,           // 新手引导中观看广告进度界面

    DialogTips,                   // 提示对话框

    ReConnecgtTips,               // 提示断线重连界面
    RoleSkill,                    // 角色技能
    EquipSkill,                   // 转蛋获取技能界面

    OpenBox,                      // 开箱子界面
    GiftFirst,                    // 新手礼包_首次_界面
    GiftContinue,                 // 新手礼包_连续_界面
    GiftBroBox,                   // 青铜箱界面
    GiftSilBox,                   // 白银箱界面
    GiftGoldBox,                  // 黄金箱界面
    GiftGhostBox,                 // 幽灵箱界面
    GiftRole,                     // 赠送角色界面
    GetRunes,                     // 获取符文界面
    GetNewSkill,                  // 获取角色新技能界面

    DailyTask,                    // DailyTask界面
    LivenessReward,               // 领取活跃度奖励界面

    ShareGradeFirst,              // 第一名分享界面
    ShareMVP,                     // MVP分享界面
    ShareGradeLegend,             // 传奇分享界面
    ShareGradeSecend,             // 大神分享界面
    ShareGradeThird,              // 高手分享界面

    Achievement,                  // 成就界面
    Ladder,                       // 天梯
    LadderIntroduce,              // 天梯介绍
    GradeAward,                   // 领取段位奖励
    GuidanceAward,                // 新手引导界面
    KtPlayReward,                 // 进入KtPlay获取奖励界面
    IOSDownLoadHelp,              // IOS更新版本说明界面
    AndroidDownloadNewVersion,    // Android更新版本
    AndroidDownQuit,              // Android更新版本
    Turnplate,                    // 转盘
    TurnplateRule                 // 转盘规则
}
