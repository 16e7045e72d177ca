/*
 * Maps each UI window type to the relative location of its prefab and builds the full lookup path
 * on request. The static dictionary holds one "Folder/Name" string per UIType, and GetUIPrefabPath
 * joins the shared root prefix in UIRelativePath with the entry for the requested type. Both
 * members are public static and writable. Any code that replaces the dictionary, edits an entry or
 * changes the prefix therefore alters every later lookup, since nothing is cached between calls.
 */
using System.Collections.Generic;

/// <summary>
/// All members are static, so callers use the class name directly and share one table for the whole
/// process. The table is built with a collection initializer, which calls Add for every pair. A
/// second entry with a UIType key that already appears would throw an ArgumentException while the
/// static fields are initialized. That error surfaces as a TypeInitializationException on first use
/// of the class, so every new window type needs a key not yet in the list. Several types may still
/// share a folder, as the Friend, Role and Gift entries do.
/// </summary>
public class UIResourceDefines
{
    // 关联窗口与resource中路径
    public static Dictionary<UIType, string> windowPrefabPathDic = new Dictionary<UIType, string>(){
        {UIType.MainInterface,"MainInterface/MainInterface"},    // 大厅
        {UIType.Matching,"Matching/Matching_NEW"},              // 选角色
        {UIType.Login,"Login/Login"},                       //登陆
        {UIType.SignUp,"SignUp/SignUp"},                    //注册
        {UIType.LoginAuto,"LoginAuto/LoginAuto"},           //自动登录界面
        {UIType.InGameLoading, "Game/Loading"},             // 游戏Goading
        {UIType.GameUI, "InGameUI/GameUI"},                 // 战斗中的界面
        {UIType.Settlement,"Settlement/Settlement"},            //战斗结算UI
        {UIType.Settlement_Survival,"Settlement/Settlement_Survival"},            //战斗结算UI
        {UIType.NickName,"NickName/NickName"},              //修改名字
        {UIType.Tip,"Tip/Tip"},                             //提示
        {UIType.ReLoginTip,"Tip/ReLoginTip"},               //ReLoginTip
        {UIType.ModeLockTip,"Tip/ModeLockTips"},         //模式上锁提示
        {UIType.ShowAdsAgain,"Ads/WatchVideoAgain"},             //再看一次广告
        {UIType.EnsureRewardAds,"Ads/WatchAdReward"},        //广告奖励二次提示框
        {UIType.Http,"Http/UIHttpShield"},                  //http请求屏蔽UI
        {UIType.Set,"Set/Set"},                             //设置
        {UIType.RetrievePassword,"RetrievePassword/RetrievePassword"},  //忘记密码
        {UIType.Friend,"Friend/Friend" },                   //好友
        {UIType.FriendInvite,"Friend/FriendInvitePanel" },
        {UIType.Role,"Role/Role"},                      //角色     
        {UIType.RoleLevelUp,"Role/RoleLevelUp"},        //角色升级提示界面
        {UIType.RoleSkillInfoShow,"Role/RoleSkillInfoShow"},//角色技能信息查看界面
        {UIType.PeekabooPentacleRuleInfo,"Role/PeekabooPentacleRuleInfo"},//皮波金角色天赋规则
        {UIType.PlayerSelfInfo,"PlayerSelfInfo/PlayerSelfInfo"},    //用户信息界面
        {UIType.Rank,"Rank/Rank"},                          //排行
        {UIType.BindingPhone,"Binding/BindingPhone"},       //绑定手机号   
        {UIType.BindDingAccount,"Binding/BindDingAccount"}, //绑定钉钉账号
        {UIType.FreindMessage,"Friend/FriendMessagePanel"}, //好友信息提示
        {UIType.FriendDelete,"Friend/FriendDelete"}, //删除好友
        {UIType.Shop,"Shop/Shop" },                         //商店
        { UIType.Announcement,"Announcement/Announcement"}, //活动
        { UIType.InviteInstall,"InviteInstall/InviteInstall"}, // 邀请安装公会
        { UIType.MessageBoard,"MessageBoard/MessageBoard"}, // 留言板
        { UIType.CustomerService,"CustomerService/CustomerService"}, // 客服
        { UIType.Help,"Help/Help"}, // 帮助
        { UIType.GameRuleHelp,"Help/GameModeHelp"}, //对战规则说明
        { UIType.BuySuccess,"Shop/BuySuccess" }, // 购买成功透明界面
        { UIType.ServerClose, "ServerClose/ServerClose" }, // 服务器关闭小尽头界面
        { UIType.VersionLoad, "VersionLoad/VersionLoad" }, // 检查更新界面
        { UIType.QuitGame, "QuitGame/QuitGame"}, // 退出游戏界面
        { UIType.AccountLocked, "Login/AccountLocked" },    // 账号被锁界面
        { UIType.FriendsFightInvite, "Friend/FriendsFightInvite" }, //好友对战邀请提示弹窗
        { UIType.SignIn, "SignIn/SignIn"}, // 签到界面
        { UIType.NoRewardPanelTip, "SignIn/NowRewardPanel"}, // 没有奖励提示界面
        { UIType.KickPlayer, "Matching/KickPlayer"}, // 踢人界面
        { UIType.AddFriend, "Matching/AddFriend"}, // 添加好友
        { UIType.Questionnaire, "Questionnaire/Questionnaire"}, // 问卷调查

        { UIType.Matching_InGame, "Matching/Matching_InGame"}, //对战房间UI
        { UIType.UpLevelUnLockRolePanel, "Settlement/UpLevelUnLockRolePanel"}, //解锁角色界面
        { UIType.SettleResultPanel, "Settlement/SettleResultPanel"},   // 结算排名界面

        { UIType.Guidancedialog1, "Guidance/Guidancedialog1"}, // 新手界面1
        { UIType.Guidancedialog2, "Guidance/Guidancedialog2"}, // 新手界面2
        { UIType.Guidancedialog3, "Guidance/Guidancedialog3"}, // 新手界面3
        { UIType.Guidancedialog4, "Guidance/Guidancedialog4"}, // 新手界面4
        { UIType.Guidancedialog5, "Guidance/Guidancedialog5"}, // 新手界面5
        { UIType.Guidancedialog6, "Guidance/Guidancedialog6"}, // 新手界面6
        { UIType.Guidancedialog7, "Guidance/Guidancedialog7"}, // 新手界面7
        { UIType.GuidanceHelp, "Guidance/GuidanceHelp"}, // 引导文字

        { UIType.Knapsack, "Knapsack/Knapsack"}, // 背包
        { UIType.RuneAnalyzeAndSynthesis, "Knapsack/RuneAnalyzeAndSynthesis"}, // 符文分解和合成界面

        { UIType.Matching_InGameHunt, "Matching/Matching_InGameHunt"}, //对战房间UI

        { UIType.GuidanceWatchVideo, "Guidance/GuidanceWatch"}, // 新手引导中观看广告进度界面

        { UIType.DialogTips, "Tip/DialogTips"}, // 提示对话框

        { UIType.ReConnecgtTips, "tip/ReConnecgtTips"}, // 提示断线重连界面
        { UIType.RoleSkill, "RoleSkill/RoleSkill"}, // 角色技能
        { UIType.EquipSkill,"RoleSkill/EquipSkill"}, //转蛋获取技能界面

        { UIType.OpenBox, "Shop/OpenBox"}, // 开箱子界面
        { UIType.GiftFirst, "Gift/GiftFirst"}, // 新手礼包_首次_界面
        { UIType.GiftContinue, "Gift/GiftContinue"}, // 新手礼包_连续_界面
        { UIType.GiftBroBox, "Gift/GiftBroBox"}, // 青铜箱界面
        { UIType.GiftSilBox, "Gift/GiftSilBox"}, // 白银箱界面
        { UIType.GiftGoldBox, "Gift/GiftGoldBox"},  // 黄金箱界面
        { UIType.GiftGhostBox, "Gift/GiftGhostBox"}, // 幽灵箱界面
        { UIType.GiftRole, "Gift/GiftRole"}, // 赠送角色界面
        { UIType.GetRunes, "GetRunes/GetRunes"}, // 获取符文界面    
        { UIType.GetNewSkill, "RoleSkill/GetNewSkill"}, // 获取角色新技能界面

        { UIType.DailyTask, "DailyTask/DailyTask"}, // DailyTask界面
        { UIType.LivenessReward, "DailyTask/LivenessReward"}, // 领取活跃度奖励界面

        { UIType.ShareGradeFirst, "Share/ShareGradeFirst"}, // 第一名分享界面
        { UIType.ShareMVP, "Share/ShareMVP"}, // MVP分享界面
        { UIType.ShareGradeLegend, "Share/ShareGradeLegend"}, // 传奇分享界面
        { UIType.ShareGradeSecend, "Share/ShareGradeSecend"}, // 大神分享界面
        { UIType.ShareGradeThird, "Share/ShareGradeThird"}, // 高手分享界面

        { UIType.Achievement, "Achievement/Achievement" }, // 成就界面
        { UIType.Ladder, "Ladder/Ladder"}, // 天梯
        { UIType.LadderIntroduce, "Ladder/LadderIntroduce"}, // 天梯介绍
        { UIType.GradeAward, "Grade/GradeAward"}, // 领取段位奖励
        { UIType.GuidanceAward, "Shop/GuidanceAward"}, // 新手引导界面
        { UIType.KtPlayReward, "KtPlayReward/KtPlayReward"}, // 进入KtPlay获取奖励界面
        { UIType.IOSDownLoadHelp, "DownloadNewVersion/IOSDownLoadHelp"}, // IOS更新版本说明界面
        { UIType.AndroidDownloadNewVersion, "DownloadNewVersion/AndroidDownloadNewVersion"}, // Android更新版本
        { UIType.AndroidDownQuit, "DownloadNewVersion/AndroidDownQuit"}, // Android更新版本
        { UIType.Turnplate, "Turnplate/Turnplate"}, // 转盘
        { UIType.TurnplateRule, "Turnplate/TurnplateRule"}, // 转盘规则
        
    };

    /// <summary>
    /// The prefix ends with a slash and the entries begin with a folder name and no leading slash,
    /// so plain concatenation yields a single separator between them. The prefix is read on every
    /// call to GetUIPrefabPath rather than baked into the entries. Reassigning it at runtime
    /// therefore redirects every window lookup at once without touching the dictionary.
    /// </summary>
    public static string UIRelativePath = "UIInterface/";       // (目录)登录前后相对位置

    /// <summary>  
    /// 获取UI预设路径  
    /// </summary>  
    /// <param name="uiType">UI窗口类型</param>   
    /// <returns>返回UI预设的相对路径</returns>  
    public static string GetUIPrefabPath(UIType uiType)
    {
        // The dictionary indexer throws KeyNotFoundException when the type has no entry, so a new
        // UIType value must be added to the table before this is called for it. Example:
        // UIType.Login finds "Login/Login" and returns "UIInterface/Login/Login".
        // UIType.InGameLoading yields "UIInterface/Game/Loading", which shows that the folder and
        // name need not match the enum member's name. The result carries no file extension and
        // keeps the exact case written in the table. A new string is built on each call.
        return UIRelativePath + windowPrefabPathDic[uiType];
    }
}
