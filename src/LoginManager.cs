/*
 * Handles the account flow against the HTTP server: password login, registration, guest login,
 * binding a guest to a real account, loading the player profile and renaming. Every request goes
 * through HttpHelper.Post, and every reply is passed to the caller's callback whatever its code.
 * Successful logins and registrations share OnLoginSuccess, which stores the session token and
 * calls SaveUser. SaveUser keeps a most-recent-first list of up to five names in ArchiveData
 * slots. The static Fill helpers copy server hashtables into the GamePlayData singleton and are
 * used from elsewhere as well as from LoadPlayerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using UnityEngine;

/// <summary>
/// 登录管理：账号登录、游客登录、保存登录过的账号（自动登录用）、加载玩家数据、修改昵称
/// </summary>
public class LoginManager
{
    /// <summary>
    /// Lazily created by GetInstance; it is not guarded for concurrent first calls.
    /// </summary>
    private static LoginManager instance;

    /// <summary>
    /// 本地最多保存的账号数
    /// </summary>
    private const int MaxSavedUserNum = 5;

    public static LoginManager GetInstance()
    {
        if (instance == null)
        {
            instance = new LoginManager();
        }
        return instance;
    }

    /// <summary>
    /// 本地保存的所有登录过的账号（含游客账号），返回新的列表
    /// </summary>
    public List<string> GetAllUserName()
    {
        List<string> names = new List<string>();
        // Slots are read in order and reading stops at the first empty one, so names after a gap
        // are not returned. With slots "a", "", "c" the result is just ["a"].
        for (int i = 0; i < MaxSavedUserNum; i++)
        {
            string name = ArchiveData.GetInstance().GetPlayerName(i);
            if (string.IsNullOrEmpty(name))
            {
                break;
            }
            names.Add(name);
        }
        return names;
    }

    /// <summary>
    /// 保存登录成功的账号与密码，并设为默认账号（下次启动自动登录）
    /// </summary>
    private void SaveUser(string userName, string password)
    {
        // Moves the name to the front and drops the oldest. With slots [a,b,c,d,e], saving f gives
        // [f,a,b,c,d,e]; the count is 6, so e's stored values are deleted and slots 0-4 are
        // rewritten as [f,a,b,c,d]. Saving c instead gives [c,a,b,d,e] with no eviction. At most
        // one name is ever added, so removing one is enough.
        List<string> names = GetAllUserName();
        names.Remove(userName);
        names.Insert(0, userName);
        if (names.Count > MaxSavedUserNum)
        {
            ArchiveData.GetInstance().DeleteKeysValue(names[names.Count - 1]);
            names.RemoveAt(names.Count - 1);
        }
        for (int i = 0; i < names.Count; i++)
        {
            ArchiveData.GetInstance().SetPlayerName(i, names[i]);
        }
        ArchiveData.GetInstance().SetDefaultPlayerName(userName);
        // The password is stored per name, so later calls for the same name overwrite it.
        ArchiveData.GetInstance().SetPlayerPassword(userName, password);
    }

    /// <summary>
    /// 账号密码登录：201 成功，203 密码错误，204 账号被锁（弹出AccountLocked，不显示错误文字）
    /// </summary>
    public void Login(string userName, string password, Action<ResponseData> callback)
    {
        // Register reuses the same helper with its own route and success code 101.
        PostAccount("/api/account/login", userName, password, 201, callback);
    }

    // 用户名与密码发往服务器（登录、注册）：成功码时同登录成功（保存账号），204 账号被锁
    private void PostAccount(string route, string userName, string password, int successCode, Action<ResponseData> callback)
    {
        Hashtable param = new Hashtable();
        param["name"] = userName;
        param["pwd"] = password;
        HttpHelper.Post(route, param, r_data =>
        {
            // Only the route's own success code counts as success here; 204 is handled for every
            // route. Any other code just reaches the callback.
            if (r_data.code == successCode)
            {
                OnLoginSuccess(r_data, userName, password);
            }
            else if (r_data.code == 204)
            {
                ShowAccountLocked(r_data);
            }
            // The callback runs after the success or lock handling, so the token and saved account
            // are already in place when the caller sees the reply.
            callback(r_data);
        });
    }

    /// <summary>
    /// 游客登录：本地没有游客账号时由服务器新建（101），否则登录保存的游客账号（201）；data["new"] 是否还没起昵称
    /// </summary>
    public void Login_Tourist(Action<ResponseData> callback)
    {
        Hashtable param = new Hashtable();
        // Sends whatever guest name is saved locally.
        param["name"] = ArchiveData.GetInstance().GetTouristPlayerName();
        HttpHelper.Post("/api/account/guest", param, r_data =>
        {
            // Codes 101 (new guest) and 201 (existing guest) are treated alike. The server's
            // returned name replaces the saved guest name before the login is saved.
            if (r_data.code == 201 || r_data.code == 101)
            {
                string touristName = (string)r_data.data["name"];
                ArchiveData.GetInstance().SetTouristPlayer(touristName);
                //游客账号的密码就是账号名
                OnLoginSuccess(r_data, touristName, touristName);
            }
            else if (r_data.code == 204)
            {
                ShowAccountLocked(r_data);
            }
            callback(r_data);
        });
    }

    /// <summary>
    /// 注册新账号：101 成功（同登录成功，保存账号），904 用户名不合法，903 密码不合法，205 用户名已被注册
    /// </summary>
    public void Register(string userName, string password, Action<ResponseData> callback)
    {
        PostAccount("/api/account/register", userName, password, 101, callback);
    }

    /// <summary>
    /// 游客账号绑定用户名与密码：500 成功，本地保存的游客账号换成绑定的账号；904/903 不合法，205 用户名已被注册
    /// </summary>
    public void BindAccount(string userName, string password, ResponseCallback callback)
    {
        Hashtable param = new Hashtable();
        param["name"] = userName;
        param["pwd"] = password;
        HttpHelper.Post("/api/player/account", param, r_data =>
        {
            // 500 is the success code for player routes, as in LoadPlayerData.
            if (r_data.code == 500)
            {
                string touristName = ArchiveData.GetInstance().GetTouristPlayerName();
                // The guest's slot is overwritten in place with the new name, and the guest name's
                // stored values are deleted. SaveUser then moves the new name to the front. If the
                // guest name is not in the list, SaveUser simply adds the new name at the front.
                int index = GetAllUserName().IndexOf(touristName);
                if (index >= 0)
                {
                    ArchiveData.GetInstance().SetPlayerName(index, userName);
                    ArchiveData.GetInstance().DeleteKeysValue(touristName);
                }
                // Clears the saved guest name, so the next guest login sends an empty name.
                ArchiveData.GetInstance().SetTouristPlayer(string.Empty);
                SaveUser(userName, password);
                GamePlayData.GetInstance().SetPlayerBindingAccount(true);
            }
            callback(r_data);
        });
    }

    private void OnLoginSuccess(ResponseData r_data, string userName, string password)
    {
        // The reply data must carry "tk". Later requests presumably read HttpHelper.token, which
        // is set before the account is saved.
        HttpHelper.token = (string)r_data.data["tk"];
        HttpHelper.isLoad = false;
        SaveUser(userName, password);
    }

    private void ShowAccountLocked(ResponseData r_data)
    {
        // Without a main UI controller the lock window is skipped; the caller still gets code 204
        // in the callback.
        if (UIMainController.GetInstance() == null)
        {
            return;
        }
        UIMainController.GetInstance().Push(UIType.AccountLocked);
        // The reply's "time" string is passed to the lock window.
        UIWindowManager.GetInstance().GetWindow(UIType.AccountLocked).GetComponent<AccountLocked>().Init((string)r_data.data["time"]);
    }

    /// <summary>
    /// 加载玩家资料：500 成功，填入GamePlayData
    /// </summary>
    public void LoadPlayerData(Action<ResponseData> callback)
    {
        // The request has no parameters; the server identifies the player by the session set at
        // login.
        HttpHelper.Post("/api/player/data", null, r_data =>
        {
            if (r_data.code == 500)
            {
                FillPlayerInfo(r_data.data);
            }
            callback(r_data);
        });
    }

    /// <summary>
    /// 修改昵称：第一次起名免费，之后消耗一张改名卡；301 成功（knapsack），705 没有改名卡，907 昵称不合法或已被使用
    /// </summary>
    public void ModifyNickName(string nickName, ResponseCallback callback)
    {
        Hashtable param = new Hashtable();
        param["nn"] = nickName;
        HttpHelper.Post("/api/player/nickname", param, r_data =>
        {
            if (r_data.code == 301)
            {
                // The local name is updated from the requested nickname, not from the reply.
                GamePlayData.GetInstance().PlayerName = nickName;
                // A knapsack string in the reply means a rename card was used, so the bag contents
                // are refreshed from it.
                if (r_data.data["knapsack"] != null)
                {
                    GamePlayData.GetInstance().DealKnapsackInfoMessage((string)r_data.data["knapsack"]);
                }
            }
            callback(r_data);
        });
    }

    #region 服务器数据填入GamePlayData
    /// <summary>
    /// 把服务器下发的玩家资料填入GamePlayData（只填返回了的字段）
    /// </summary>
    internal static void FillPlayerInfo(Hashtable d)
    {
        // Only keys present in d overwrite fields; absent keys leave the previous values. Each
        // direct cast unboxes, so a value must be a boxed int, bool or string exactly as cast, or
        // the cast throws. Array fields go through ToIntArray, which converts any numeric element.
        GamePlayData gpd = GamePlayData.GetInstance();
        //服务器时间戳，先设置，签到日期依赖它
        if (d["time"] != null) gpd.TimeStap = d["time"].ToString();

        if (d["id"] != null) gpd.PlayerID = (int)d["id"];
        if (d["nn"] != null) gpd.PlayerName = (string)d["nn"];
        if (d["lv"] != null) gpd.PlayerLevel = (int)d["lv"];
        if (d["exp"] != null) gpd.PlayerExp = (int)d["exp"];
        if (d["coin"] != null) gpd.PlayerCoinNumber = (int)d["coin"];
        if (d["diamond"] != null) gpd.PlayerDiamondNummber = (int)d["diamond"];
        if (d["rid"] != null) gpd.SelectedPlayerID = (int)d["rid"];
        if (d["rlv"] != null) gpd.PlayerSelectedRoleLevel = (int)d["rlv"];
        if (d["sk"] != null) gpd.SelPlayerRoleSkills(ToIntArray(d["sk"]));
        if (d["country"] != null) gpd.PlayerCountry = (string)d["country"];
        if (d["region"] != null) gpd.PlayerRegion = (string)d["region"];
        if (d["inside"] != null) gpd.IsInsideAccount = (int)d["inside"];
        // The value is unboxed as int first, then converted to the enum.
        if (d["ct"] != null) gpd.clientType = (ClientType)(int)d["ct"];
        if (d["guide"] != null) gpd.PlayerGuideID = (int)d["guide"];
        if (d["dc"] != null) gpd.DcGame = (string)d["dc"];
        if (d["fl"] != null) gpd.FriendNumberLimit = (int)d["fl"];
        //单人
        if (d["pg"] != null) gpd.PlayerPlayTimes_Single = (int)d["pg"];
        if (d["pwin"] != null) gpd.PlayerWinNumber_Single = (int)d["pwin"];
        if (d["pw"] != null) gpd.PlayerChapinNumber_Single = (int)d["pw"];
        if (d["ps"] != null) gpd.PlayerIntergral_Single = (int)d["ps"];
        if (d["pr"] != null) gpd.PlayerRankSingle = (int)d["pr"];
        //组队
        if (d["tg"] != null) gpd.PlayerPlayTimes_Team = (int)d["tg"];
        if (d["tw"] != null) gpd.PlayerWinNumber_Team = (int)d["tw"];
        if (d["ts"] != null) gpd.PlayerIntergral_Team = (int)d["ts"];
        if (d["tr"] != null) gpd.playerRankTeam = (int)d["tr"];
        //狩猎
        if (d["hg"] != null) gpd.PlayTimes_Hunt = (int)d["hg"];
        if (d["hw"] != null) gpd.WinNum_Hunt = (int)d["hw"];
        if (d["hk"] != null) gpd.KillNum_Hunt = (int)d["hk"];
        if (d["hr"] != null) gpd.Rank_Hunt = (int)d["hr"];
        //天梯
        if (d["ldid"] != null) gpd.LadderID = (int)d["ldid"];
        if (d["ldst"] != null) gpd.LadderStarNum = (int)d["ldst"];
        if (d["lldid"] != null) gpd.LastLadderID = (int)d["lldid"];
        if (d["lldst"] != null) gpd.LastLadder_StarNum = (int)d["lldst"];
        if (d["ldr"] != null) gpd.Rank_Ladder = (int)d["ldr"];
        //购买
        if (d["pts"] != null) gpd.Pts = (int)d["pts"];
        if (d["fbc"] != null) gpd.IsFirstBuyCoin = (bool)d["fbc"];
        if (d["cbc"] != null) gpd.isContinue = (bool)d["cbc"];
        if (d["f600"] != null) gpd.IsFirst_600 = (bool)d["f600"];
        if (d["f3000"] != null) gpd.IsFirst_3000 = (bool)d["f3000"];
        if (d["f9800"] != null) gpd.IsFirst_9800 = (bool)d["f9800"];
        if (d["f19800"] != null) gpd.IsFirst_19800 = (bool)d["f19800"];
        if (d["f32800"] != null) gpd.IsFirst_32800 = (bool)d["f32800"];
        if (d["f64800"] != null) gpd.IsFirst_64800 = (bool)d["f64800"];
        // The server's ArrayList is stored as is, not copied.
        if (d["gr"] != null) gpd.giftRole = (ArrayList)d["gr"];
        if (d["gp"] != null) gpd.giftProp = (ArrayList)d["gp"];
        //抽奖
        if (d["lts"] != null) gpd.Lotterys = new List<int>(ToIntArray(d["lts"]));
        if (d["nlt"] != null) gpd.Nlt = (int)d["nlt"];
        if (d["slt"] != null) gpd.Slt = (int)d["slt"];
        //邀请、绑定
        if (d["il"] != null) gpd.InviteLin = (string)d["il"];
        if (d["ipn"] != null) gpd.InvitePeopleNumber = (int)d["ipn"];
        if (d["rci"] != null) gpd.RewardCoinByInvited = (int)d["rci"];
        if (d["iiqr"] != null) gpd.IIqr = (string)d["iiqr"];
        if (d["be"] != null) gpd.IsBingDingEmail = (bool)d["be"];
        if (d["bp"] != null) gpd.SetPlayerBindingPhone((bool)d["bp"]);
        if (d["ba"] != null) gpd.SetPlayerBindingAccount((bool)d["ba"]);
        //视频、评论、审核
        if (d["hv"] != null) gpd.HuntVideoUrl = (string)d["hv"];
        if (d["tv"] != null) gpd.TeamVideoUrl = (string)d["tv"];
        if (d["lcv"] != null) gpd.LastCommentVersion = (string)d["lcv"];
        if (d["ios"] != null) gpd.IsIos_Review = (bool)d["ios"];
        //双倍经验卡、活跃度
        if (d["exp2r"] != null) gpd.ExpCardRemainingTimes = (int)d["exp2r"];
        if (d["exp2t"] != null) gpd.ExpCardRemainingTime_Day = (int)d["exp2t"];
        if (d["liv"] != null) gpd.PlayerDailyLiveness = (int)d["liv"];
        //签到日期
        if (d["sd"] != null) gpd.AlreadySignDateSet = ToIntArray(d["sd"]);
        //背包
        if (d["knapsack"] != null) gpd.DealKnapsackInfoMessage((string)d["knapsack"]);
    }

    /// <summary>
    /// 服务器下发的留言板消息加入留言板（已有的不重复加）
    /// </summary>
    internal static void FillBoardMessages(ArrayList messages)
    {
        GamePlayData gpd = GamePlayData.GetInstance();
        // The server list is rebuilt on every call, even when messages is null.
        gpd.boardDataListFromServer.Clear();
        if (messages == null)
        {
            return;
        }
        foreach (object item in messages)
        {
            MessageBoardData mbd = ToBoardMessage(item as Hashtable);
            // Non-hashtable items become null and are skipped. Messages already in the board list
            // are also skipped.
            if (mbd != null && !ContainsBoardMessage(mbd))
            {
                gpd.boardDataListFromServer.Add(mbd);
            }
        }
        // After the list is filled, GamePlayData merges it into the board list.
        gpd.AddServerBoardMessageInBoardDataList();
    }

    internal static MessageBoardData ToBoardMessage(Hashtable d)
    {
        if (d == null)
        {
            return null;
        }
        MessageBoardData mbd = new MessageBoardData();
        // The server time is kept as oldTime, and nowTime is the local time at conversion, both in
        // GameUtility's integer form.
        mbd.oldTime = (int)d["time"];
        mbd.nowTime = GameUtility.ConvertDateTimeInt(DateTime.Now);
        mbd.sendPlayerName = (string)d["nn"];
        mbd.message = (string)d["msg"];
        // Missing country or region becomes an empty string rather than null.
        mbd.country = (string)d["country"] ?? string.Empty;
        mbd.region = (string)d["region"] ?? string.Empty;
        return mbd;
    }

    internal static bool ContainsBoardMessage(MessageBoardData mbd)
    {
        foreach (MessageBoardData item in GamePlayData.GetInstance().GetMessageBoardDataList())
        {
            // Two messages are the same when time, sender and text all match; country and region
            // are ignored.
            if (item.oldTime == mbd.oldTime && item.sendPlayerName == mbd.sendPlayerName && item.message == mbd.message)
            {
                return true;
            }
        }
        return false;
    }

    private static int[] ToIntArray(object value)
    {
        // Anything that is not an ArrayList, including null, gives an empty array.
        ArrayList list = value as ArrayList;
        if (list == null)
        {
            return new int[0];
        }
        int[] result = new int[list.Count];
        for (int i = 0; i < list.Count; i++)
        {
            // Convert.ToInt32 accepts any numeric element type, for example a boxed long or
            // double.
            result[i] = Convert.ToInt32(list[i]);
        }
        return result;
    }
    #endregion
}
