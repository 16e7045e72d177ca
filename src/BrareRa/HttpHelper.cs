/*
 * Sends every game-server call through one path. Post may show the HTTP shield, then starts
 * PostCoroutine on a hidden DontDestroyOnLoad runner. The coroutine adds the stored token,
 * AES-encrypts the JSON body, waits for the WWW reply, and turns it into a ResponseData with
 * ParseResponse. Transport failures and unreadable replies become code NETWORK_ERROR, so callbacks
 * always receive a non-null ResponseData. The public wrappers build the parameters for one
 * endpoint each; some also apply a successful reply to GamePlayData, ArchiveData or LoginManager
 * before passing it on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace BrareRa
{
    /// <summary>
    /// 游戏服务器HTTP接口。
    /// 请求：POST 服务器地址+接口路径，内容为AES加密（AesEncryptor）的json参数，带登录令牌tk；
    /// 返回：AES加密的json {"code": 返回码, "data": {...}}。回调在主线程（协程）里执行。
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// 本次登录的玩家游戏数据是否已经加载（LoadGameData）
        /// </summary>
        public static bool isLoad = false;

        /// <summary>
        /// 网络错误（请求没有到达服务器或返回无法解析）时的返回码
        /// </summary>
        public const int NETWORK_ERROR = 0;

        /// <summary>
        /// 登录令牌，登录成功后由服务器下发
        /// </summary>
        internal static string token = string.Empty;

        /// <summary>
        /// Created lazily by Runner. A destroyed runner compares equal to null under Unity's ==
        /// overload, so Runner would then build a new one.
        /// </summary>
        private static HttpHelperRunner runner;

        private static HttpHelperRunner Runner
        {
            get
            {
                if (runner == null)
                {
                    // The runner is marked DontDestroyOnLoad so that coroutines in flight keep
                    // running across scene loads.
                    GameObject go = new GameObject("HttpHelper");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<HttpHelperRunner>();
                }
                return runner;
            }
        }

        /// <summary>
        /// 在常驻物体上启动协程
        /// </summary>
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            // Runs on the shared runner, creating it on first use.
            return Runner.StartCoroutine(routine);
        }

        #region 请求
        /// <summary>
        /// 发送请求。shield为true时请求期间显示HTTP屏蔽界面，返回错误码时由屏蔽界面显示错误信息
        /// </summary>
        internal static void Post(string path, Hashtable param, ResponseCallback callback, bool shield = false)
        {
            // The shield is shown only when a main or game UI controller exists. Otherwise shield
            // is forced to false, so PostCoroutine does not try to end a shield that was never
            // started.
            if (shield && (UIMainController.GetInstance() != null || UIGameController.GetInstance() != null))
            {
                GlobalHttpUIShield.GetInstance().ShieldStart(false);
            }
            else
            {
                shield = false;
            }
            Runner.StartCoroutine(PostCoroutine(path, param, callback, shield));
        }

        private static IEnumerator PostCoroutine(string path, Hashtable param, ResponseCallback callback, bool shield)
        {
            // A null table is replaced so the token can still be added. A table passed in by the
            // caller is modified in place when tk is added.
            if (param == null)
            {
                param = new Hashtable();
            }
            // Every request carries token under the key tk, which overwrites any tk the caller
            // supplied.
            param["tk"] = token;
            string body = AesEncryptor.Encrypt(MiniJSON.jsonEncode(param));
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "text/plain";
            // Passing a body makes WWW send a POST; Utils.GenFullUrl joins the path to the server
            // address.
            WWW www = new WWW(Utils.GenFullUrl(path), Encoding.UTF8.GetBytes(body), headers);
            yield return www;

            ResponseData r_data = ParseResponse(www);
            Debug.Log("HTTP " + path + " -> " + r_data.code);
            // The shield is closed, or shows the error, before the callback runs, whether or not
            // the request succeeded.
            if (shield)
            {
                GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(r_data);
            }
            if (callback != null)
            {
                // Exceptions thrown by callbacks are logged and not rethrown, so they cannot break
                // the coroutine on the shared runner.
                try
                {
                    callback(r_data);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static ResponseData ParseResponse(WWW www)
        {
            ResponseData r_data = null;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    Hashtable response = Normalize(JSON.JsonDecode(AesEncryptor.Decrypt(www.text))) as Hashtable;
                    if (response != null)
                    {
                        r_data = new ResponseData(response);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("HTTP response error: " + e.Message);
                }
            }
            else
            {
                Debug.LogError("HTTP error: " + www.url + " " + www.error);
            }
            // Every failure path ends here with an empty data table and code NETWORK_ERROR, so
            // callers can check code without testing for null.
            if (r_data == null)
            {
                r_data = new ResponseData(new Hashtable());
                r_data.code = NETWORK_ERROR;
            }
            return r_data;
        }

        /// <summary>
        /// json数字转为int（超出范围为long），其他原样
        /// </summary>
        private static object Normalize(object value)
        {
            // JSON numbers arrive as double. Whole values become int when they fit: 42.0 gives 42,
            // 3e9 gives the long 3000000000, and 1.5 stays a double. Tables and lists are copied
            // recursively so that nested values are converted too.
            if (value is double)
            {
                double d = (double)value;
                if (Math.Floor(d) == d)
                {
                    if (d >= int.MinValue && d <= int.MaxValue)
                    {
                        return (int)d;
                    }
                    if (d >= long.MinValue && d <= long.MaxValue)
                    {
                        return (long)d;
                    }
                }
                // Fractional values, and whole values outside the long range, are returned as
                // double.
                return d;
            }
            Hashtable ht = value as Hashtable;
            if (ht != null)
            {
                Hashtable result = new Hashtable();
                foreach (DictionaryEntry item in ht)
                {
                    result[item.Key] = Normalize(item.Value);
                }
                return result;
            }
            ArrayList list = value as ArrayList;
            if (list != null)
            {
                ArrayList result = new ArrayList();
                foreach (object item in list)
                {
                    result.Add(Normalize(item));
                }
                return result;
            }
            return value;
        }
        #endregion

        #region 返回码
        /// <summary>
        /// 界面自己检查出的错误（904用户名、903密码、911手机号不合法）的提示文字
        /// </summary>
        public static string LogError(int code)
        {
            // An empty ResponseData has no server msg, so the text comes from the code table
            // alone.
            ResponseData r_data = new ResponseData(new Hashtable());
            r_data.code = code;
            return LogError(r_data);
        }

        /// <summary>
        /// 返回码对应的提示文字；服务器返回了msg时用服务器的文字
        /// </summary>
        public static string LogError(ResponseData r_data)
        {
            // A non-empty string msg from the server takes priority over the built-in texts; for
            // example, code 202 with msg set shows that msg.
            if (r_data.data != null && r_data.data["msg"] is string && !string.IsNullOrEmpty((string)r_data.data["msg"]))
            {
                return (string)r_data.data["msg"];
            }
            switch (r_data.code)
            {
                case NETWORK_ERROR:
                    return "网络异常，请检查网络后重试";
                case 202:
                    return "该用户不存在";
                case 203:
                    return "密码错误";
                case 204:
                    return "账号已被锁定";
                case 205:
                    return "该用户名已被注册";
                case 302:
                    return "操作失败";
                case 509:
                    return "未查询到该玩家";
                case 701:
                    return "金币不足";
                case 702:
                    return "钻石不足";
                case 705:
                    return "改名卡不足";
                case 903:
                    return "密码为6-16位字母或数字";
                case 904:
                    return "用户名为6-16位字母、数字或下划线";
                case 907:
                    return "昵称为1-12位汉字、字母、数字或下划线";
                case 909:
                    return "登录失效，请重新登录";
                case 910:
                    return "服务器维护中，请稍后再试";
                case 911:
                    return "请输入正确的手机号";
                case 1100:
                    return "领取成功";
                case 1101:
                    return "邀请人不存在";
                case 1102:
                    return "您已经被邀请过了";
            }
            // Codes missing from the table show their number; for example, 999 gives the
            // unknown-error text ending in (999).
            return "未知错误(" + r_data.code + ")";
        }

        /// <summary>
        /// 返回码表示成功时屏蔽界面直接关闭，否则显示错误信息
        /// </summary>
        public static bool CanShieldRemove(StatusCode code)
        {
            // The StatusCode is matched as an int against this fixed list. Every other value,
            // including NETWORK_ERROR, keeps the shield up to show the error.
            switch ((int)code)
            {
                case 101:
                case 200:
                case 201:
                case 301:
                case 500:
                case 502:
                case 503:
                case 506:
                case 507:
                case 508:
                case 700:
                case 1100:
                    return true;
            }
            return false;
        }
        #endregion

        #region 启动加载
        /// <summary>
        /// 获取服务器地址与维护状态：mt 是否维护，mta 维护公告，sa HTTP地址，sb Photon地址
        /// </summary>
        public static void getServerAddress(ResponseCallback callback)
        {
            // Sent without parameters, so the body holds only the token.
            Post("/api/server/address", null, callback);
        }

        /// <summary>
        /// 版本检测：506 强制更新（url），507 通过，910 服务器关闭
        /// </summary>
        public static void VersionCheck(ResponseCallback callback, bool shield)
        {
            Hashtable param = new Hashtable();
            // The platform is sent as the name of the Application.platform value, for example
            // Android.
            param["version"] = GameUtility.GetVersionCode();
            param["platform"] = Application.platform.ToString();
            Post("/api/version/check", param, callback, shield);
        }

        /// <summary>
        /// 本地配置数据库PK.db的MD5检测：502 有效，503 需要下载
        /// </summary>
        public static void Md5Check(ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            // Hashes the local database file with Md5CRC so the server can answer whether it is
            // current.
            param["md5"] = Md5CRC.Md5HashCode(GameDataBase.DBFile());
            Post("/api/gameplay/sqlite/md5", param, callback);
        }

        /// <summary>
        /// 登录后（进入玩法前）的MD5检测，同时检查登录是否失效（909）
        /// </summary>
        public static void Md5CheckAfterLogin(ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["md5"] = Md5CRC.Md5HashCode(GameDataBase.DBFile());
            // The login flag is what separates this call from Md5Check, which uses the same
            // endpoint.
            param["login"] = true;
            Post("/api/gameplay/sqlite/md5", param, callback);
        }

        /// <summary>
        /// 检测与服务器的连接，200 正常
        /// </summary>
        public static void checkNetWork(ResponseCallback callback)
        {
            Post("/api/network/check", null, callback);
        }
        #endregion

        #region 玩家数据
        /// <summary>
        /// 登录后加载玩家的游戏数据（背包、角色技能、签到、任务、留言板），打开好友聊天连接
        /// </summary>
        public static void LoadGameData(Action<bool> isLoaded)
        {
            Post("/api/player/gamedata", null, r_data =>
            {
                // Any code other than 500 clears isLoad and reports false without touching
                // GamePlayData.
                if (r_data.code != 500)
                {
                    isLoad = false;
                    isLoaded(false);
                    return;
                }
                GamePlayData gpd = GamePlayData.GetInstance();
                // These sections are cast to string. A missing or non-string section throws;
                // PostCoroutine logs the exception, and isLoaded is not called.
                gpd.DealKnapsackInfoMessage((string)r_data.data["knapsack"]);
                gpd.DealRoleInfoMessage((string)r_data.data["roles"]);
                gpd.DealMissions((string)r_data.data["missions"], null);
                gpd.DealLivenessDataInfo((string)r_data.data["liveness"]);
                LoginManager.FillBoardMessages(r_data.data["board"] as ArrayList);
                //公告：版本变了要删掉本地的公告图片
                if (r_data.data["announcement"] != null)
                {
                    // anv is read only when announcement is present, and the (int) unbox works
                    // because Normalize turned it into an int. A version that differs from the
                    // saved one sets the update flag and is saved before the text is stored and
                    // parsed.
                    if ((int)r_data.data["anv"] != ArchiveData.GetInstance().GetAnnouncementVersion())
                    {
                        GamePlayData.isAnnouncementUpdate = true;
                        ArchiveData.GetInstance().SetAnnouncementVersion((int)r_data.data["anv"]);
                    }
                    ArchiveData.GetInstance().SetAnnouncement((string)r_data.data["announcement"]);
                    gpd.GetAnnountmentData();
                }
                // isLoad is set before KfSecoketControl and the callback run, so both see the data
                // as loaded.
                isLoad = true;
                gpd.KfSecoketControl();
                isLoaded(true);
            });
        }

        /// <summary>
        /// 刷新玩家的金币、钻石、等级、经验与背包
        /// </summary>
        public static void GetPlayerGameInfo(ResponseCallback callback)
        {
            Post("/api/player/info", null, r_data =>
            {
                // Player info is applied and the knapsack event fired only on 500, but callback
                // receives every result.
                if (r_data.code == 500)
                {
                    LoginManager.FillPlayerInfo(r_data.data);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
                }
                callback(r_data);
            });
        }

        /// <summary>
        /// 保存新手引导步骤
        /// </summary>
        public static void resetStep(int step, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["step"] = step;
            Post("/api/player/guide", param, callback);
        }

        /// <summary>
        /// 更换出战角色
        /// </summary>
        public static void ChangeSelecedRole(int roleId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["role"] = roleId;
            Post("/api/player/role/select", param, r_data =>
            {
                // On 301 the selected role is stored; its level is stored only when rlv is
                // present.
                if (r_data.code == 301)
                {
                    GamePlayData.GetInstance().SelectedPlayerID = roleId;
                    if (r_data.data["rlv"] != null)
                    {
                        GamePlayData.GetInstance().PlayerSelectedRoleLevel = (int)r_data.data["rlv"];
                    }
                }
                callback(r_data);
            }, true);
        }

        /// <summary>
        /// 给角色的技能槽装备技能：301 成功（roles），302 失败
        /// </summary>
        public static void EquipSkill(int roleId, int skillId, int slotIndex, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["role"] = roleId;
            param["skill"] = skillId;
            param["slot"] = slotIndex;
            Post("/api/player/role/skill", param, callback, true);
        }

        /// <summary>
        /// 角色升级（消耗该品质的符文）：301 成功（roles、knapsack、已解锁技能sk），302 失败
        /// </summary>
        public static void RoleLevelUp(int roleId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["role"] = roleId;
            Post("/api/player/role/levelup", param, r_data =>
            {
                if (r_data.code == 301)
                {
                    GamePlayData gpd = GamePlayData.GetInstance();
                    // Role and knapsack data are refreshed from the reply before the unlocked
                    // skill ids are passed to SelPlayerRoleSkills.
                    gpd.DealRoleInfoMessage((string)r_data.data["roles"]);
                    gpd.DealKnapsackInfoMessage((string)r_data.data["knapsack"]);
                    // sk is a list of skill ids; Convert.ToInt32 accepts the int or long entries
                    // that Normalize produces.
                    ArrayList skills = (ArrayList)r_data.data["sk"];
                    int[] got = new int[skills.Count];
                    for (int i = 0; i < got.Length; i++)
                    {
                        got[i] = Convert.ToInt32(skills[i]);
                    }
                    gpd.SelPlayerRoleSkills(got);
                }
                callback(r_data);
            }, true);
        }

        /// <summary>
        /// 好友的战绩
        /// </summary>
        public static void GetFriendMessage(int playerId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["id"] = playerId;
            Post("/api/friend/info", param, callback, true);
        }

        /// <summary>
        /// 排行榜：timeStep秒内已取过则用本地保存的数据
        /// </summary>
        public static void GetRankInfo(int timeStep, Action callback)
        {
            string local = ArchiveData.GetInstance().GetRankInfo();
            // Saved data is reused only when it exists, a fetch has happened in this run
            // (lastRankTime above 0), and fewer than timeStep seconds have passed. With timeStep
            // 60, a second open 20 seconds later reuses it. Because lastRankTime starts at 0, the
            // first open in a run always fetches.
            if (!string.IsNullOrEmpty(local) && lastRankTime > 0 && Time.realtimeSinceStartup - lastRankTime < timeStep)
            {
                GamePlayData.GetInstance().PlayerRankInfoDeal(local, callback, 1);
                return;
            }
            Post("/api/rank", null, r_data =>
            {
                // On failure callback is not called, and the shield shows the error instead.
                if (r_data.code == 500)
                {
                    string rank = (string)r_data.data["rank"];
                    lastRankTime = Time.realtimeSinceStartup;
                    ArchiveData.GetInstance().SetRankInfo(rank);
                    GamePlayData.GetInstance().PlayerRankInfoDeal(rank, callback);
                }
            }, true);
        }

        /// <summary>
        /// Real time since startup of the last successful rank fetch; 0 until the first one.
        /// </summary>
        private static float lastRankTime;
        #endregion

        #region 商店、背包
        /// <summary>
        /// 用金币或钻石购买商店物品：700 成功（knapsack, coin, diamond），701 金币不足，702 钻石不足
        /// </summary>
        public static void BuyPropFromServer(int shopItemId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["id"] = shopItemId;
            Post("/api/store/buy", param, callback, true);
        }

        /// <summary>
        /// 使用双倍经验卡：exp2r 剩余次数，exp2t 到期时间戳
        /// </summary>
        public static void UseDoubleExpCard(int itemId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["item"] = itemId;
            Post("/api/knapsack/expcard", param, callback, true);
        }

        /// <summary>
        /// 使用复活卡：301 成功（knapsack）
        /// </summary>
        public static void UseResurrectionCard(ResponseCallback callback)
        {
            Post("/api/knapsack/resurrection", null, callback);
        }

        /// <summary>
        /// 开宝箱：contents 获得的物品，knapsack 背包
        /// </summary>
        public static void OpenBox(int boxItemId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["item"] = boxItemId;
            Post("/api/knapsack/box", param, callback, true);
        }

        /// <summary>
        /// 符文分解（type 0）与合成（type 1）
        /// </summary>
        public static void AnalyzeAndSynthesisRune(int runeId, int count, int type, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["rune"] = runeId;
            param["num"] = count;
            param["type"] = type;
            Post("/api/rune", param, callback, true);
        }

        /// <summary>
        /// 抽奖：type "normal" 普通，"super" 终极；rewards 抽中的lottery id列表，extra_roles 已拥有角色转成的奖励
        /// </summary>
        public static void Lottery(ResponseCallback callback, string type)
        {
            Hashtable param = new Hashtable();
            param["type"] = type;
            // The lottery passes 500 as its success code, unlike the 700 that BuyRole uses.
            PostSpend("/api/lottery", param, 500, callback);
        }

        /// <summary>
        /// 用金币或钻石购买角色：700 成功（coin, diamond, knapsack），701 金币不足，702 钻石不足
        /// </summary>
        public static void BuyRole(int roleId, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["role"] = roleId;
            PostSpend("/api/player/role/buy", param, 700, callback);
        }

        //花金币钻石的请求：成功（okCode）时花掉的金币钻石、得到的道具更新，大厅的金币钻石和背包跟着刷新
        private static void PostSpend(string path, Hashtable param, int okCode, ResponseCallback callback)
        {
            // Only when the code equals okCode does this apply the returned coin, diamond and
            // knapsack data and raise the coin, diamond and knapsack events. callback receives
            // every result, and the request always shows the shield.
            Post(path, param, r_data =>
            {
                if (r_data.code == okCode)
                {
                    LoginManager.FillPlayerInfo(r_data.data);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventSystemDefine.EventCoinChange, GamePlayData.GetInstance().PlayerCoinNumber);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventSystemDefine.EventDiamondChange, GamePlayData.GetInstance().PlayerDiamondNummber);
                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent(EventSystemDefine.EventUpdateKnapsackInfo);
                }
                callback(r_data);
            }, true);
        }

        /// <summary>
        /// 今天的任务进度、活跃度奖励和活跃度（每日任务界面打开时刷新）
        /// </summary>
        public static void LoadMissions(Action loaded)
        {
            Post("/api/mission", null, r_data =>
            {
                // Failure returns silently without calling loaded; liv below relies on Normalize
                // having made it an int.
                if (r_data.code != 500) return;
                GamePlayData gpd = GamePlayData.GetInstance();
                gpd.DealMissions((string)r_data.data["missions"], null);
                gpd.DealLivenessDataInfo((string)r_data.data["liveness"]);
                gpd.PlayerDailyLiveness = (int)r_data.data["liv"];
                loaded();
            });
        }

        /// <summary>
        /// 测试：直接完成任务
        /// </summary>
        public static void MissionTest(int missionId, int nums)
        {
            Hashtable param = new Hashtable();
            param["id"] = missionId;
            param["num"] = nums;
            // Missions are updated only on 500, and no result is passed back.
            Post("/api/mission/test", param, r_data =>
            {
                if (r_data.code == 500)
                {
                    GamePlayData.GetInstance().DealMissions((string)r_data.data["missions"], null);
                }
            });
        }
        #endregion

        #region 邀请、分享、苹果
        /// <summary>
        /// 通过邀请链接安装后，告诉服务器邀请人
        /// </summary>
        public static void InviteInstall(int inviterUid)
        {
            Hashtable param = new Hashtable();
            param["inviter"] = inviterUid;
            // No callback and no shield, since Post defaults shield to false; Share works the same
            // way.
            Post("/api/invite/install", param, null);
        }

        /// <summary>
        /// 填写邀请人领取奖励：1100 成功（coin, rewards），1101 邀请人不存在，1102 已被邀请过
        /// </summary>
        public static void InviteReplacement(string userName, string phone, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["name"] = userName;
            param["phone"] = phone;
            Post("/api/invite/replacement", param, callback, true);
        }

        /// <summary>
        /// 绑定手机号（短信验证码已通过）：500 成功
        /// </summary>
        public static void BindingPhone(string phone, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["phone"] = phone;
            Post("/api/player/phone", param, callback, true);
        }

        /// <summary>
        /// 忘记密码：给绑定该手机号的账号设新密码（短信验证码已通过）：301 成功（data["name"] 账号名），202 该手机号没有绑定账号
        /// </summary>
        public static void RetrievePassword(string phone, string password, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["phone"] = phone;
            param["pwd"] = password;
            Post("/api/account/password", param, callback, true);
        }

        /// <summary>
        /// 记录一次分享
        /// </summary>
        public static void Share()
        {
            Post("/api/share", null, null);
        }

        /// <summary>
        /// 苹果商店评分奖励
        /// </summary>
        public static void IOS_Rate(ResponseCallback callback)
        {
            Post("/api/ios/rate", null, callback);
        }

        /// <summary>
        /// 苹果支付凭证验证；验证过的凭证从本地保存中删除
        /// </summary>
        public static void iosNativeVerify(string receipt)
        {
            Hashtable param = new Hashtable();
            param["receipt"] = receipt;
            Post("/api/ios/verify", param, r_data =>
            {
                // Codes 500 and 302 both remove the receipt from the saved list; only 500 also
                // applies the returned player info.
                if (r_data.code == 500 || r_data.code == 302)
                {
                    string all = PlayerPrefs.GetString(Utils.OrderReceipt, "null");
                    // Receipts are stored as one PlayerPrefs string joined by a ten-comma
                    // separator, and Remove drops only the first matching entry; verifying A in
                    // "A,,,,,,,,,,B" leaves "B". When nothing is stored, the default "null" is
                    // read, and that or an empty remainder deletes the key.
                    List<string> left = new List<string>(all.Split(new string[] { ",,,,,,,,,," }, StringSplitOptions.RemoveEmptyEntries));
                    left.Remove(receipt);
                    if (left.Count == 0 || all.Equals("null"))
                    {
                        PlayerPrefs.DeleteKey(Utils.OrderReceipt);
                    }
                    else
                    {
                        PlayerPrefs.SetString(Utils.OrderReceipt, string.Join(",,,,,,,,,,", left.ToArray()));
                    }
                }
                if (r_data.code == 500)
                {
                    LoginManager.FillPlayerInfo(r_data.data);
                }
            });
        }

        /// <summary>
        /// 调试：上传所有玩家的位置、朝向、阵营
        /// </summary>
        public static void SendPlayerData(string json, string ids, ResponseCallback callback)
        {
            Hashtable param = new Hashtable();
            param["data"] = json;
            param["ids"] = ids;
            Post("/api/player/position", param, callback);
        }
        #endregion
    }

    /// <summary>
    /// HttpHelper的协程所在的常驻物体
    /// </summary>
    public class HttpHelperRunner : MonoBehaviour
    {
    }
}
