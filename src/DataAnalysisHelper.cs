/// <summary>
/// 数据统计（DataEye）：每个统计点把事件名和数据交给统计SDK（Analytics.Log）
/// </summary>
public static class DataAnalysisHelper
{
    /// <summary>
    /// Counts calls to Track during this process. It is never reset and is read through
    /// GetISGETDATAEYE.
    /// </summary>
    private static int eventCount;

    /// <summary>
    /// Every public method funnels here, passing its own method name as the event name and its
    /// arguments, in order, as the event values.
    /// </summary>
    private static void Track(string evt, params object[] values)
    {
        // The count is raised before the SDK call, so it counts events handed over rather than
        // events the SDK accepted.
        eventCount++;
        Analytics.Log(evt, values);
    }

    /// <summary>
    /// 已交给统计SDK的事件数
    /// </summary>
    public static int GetISGETDATAEYE()
    {
        return eventCount;
    }

    #region 启动、账号
    public static void GameStart()
    {
        Track("GameStart");
    }

    public static void LogOut()
    {
        // Reads the player ID from GamePlayData when called, so the logged ID belongs to whichever
        // account is loaded at that moment.
        Track("LogOut", GamePlayData.GetInstance().PlayerID);
    }

    public static void setLevel()
    {
        // Sends the level held in GamePlayData at call time, so it must be called after the level
        // field is updated to log the new level.
        Track("setLevel", GamePlayData.GetInstance().PlayerLevel);
    }
    #endregion

    #region 新手引导
    public static void GuidanceBegin(int step)
    {
        Track("GuidanceBegin", step);
    }

    public static void guidanceSuccess(int step)
    {
        Track("guidanceSuccess", step);
    }

    public static void guidanceFail(int step)
    {
        Track("guidanceFail", step);
    }
    #endregion

    #region 点击
    public static void ClickTimeInMainUI(string label)
    {
        Track("ClickTimeInMainUI", label);
    }

    public static void ClickTimeInGame(GameMode gameMode)
    {
        // The mode is sent as the enum member's name rather than its number.
        Track("ClickTimeInGame", gameMode.ToString());
    }

    public static void ClickGameModeStart(string mode)
    {
        Track("ClickGameModeStart", mode);
    }

    public static void ClickStartGame()
    {
        Track("ClickStartGame");
    }

    public static void ClickCostMoney(string label)
    {
        Track("ClickCostMoney", label);
    }

    public static void RealCostMoney(string label)
    {
        Track("RealCostMoney", label);
    }

    public static void SkillRoleClick(string roleName)
    {
        Track("SkillRoleClick", roleName);
    }

    public static void InviteInstall(string label)
    {
        Track("InviteInstall", label);
    }

    public static void WeiChatShare(string label)
    {
        Track("WeiChatShare", label);
    }
    #endregion

    #region 对局
    public static void GameResult(string mode, string result)
    {
        // Mode and result are sent as two separate values, in that order.
        Track("GameResult", mode, result);
    }

    public static void HuntModeData(string category, string action)
    {
        Track("HuntModeData", category, action);
    }

    public static void UseRoleTimes(string roleName)
    {
        Track("UseRoleTimes", roleName);
    }
    #endregion

    #region 商店、背包
    public static void ShopBuyItem(string item, bool success)
    {
        // The success flag is sent as a boolean value, so a purchase logged with false is recorded
        // as failed.
        Track("ShopBuyItem", item, success);
    }

    public static void ShopCostRMB(string itemId, int amount, string channel)
    {
        Track("ShopCostRMB", itemId, amount, channel);
    }

    public static void ShopPropsStatistics(DataEyePropInfo info)
    {
        // Flattens the record into five values: ID, item type, quantity, currency amount and
        // currency type. A null record throws before Track runs, so nothing is counted.
        Track("ShopPropsStatistics", info.ID, info.itemType, info.buyNum, info.vituralCurrency, info.currencyType);
    }

    public static void RuneNotEnough(string action, string item)
    {
        Track("RuneNotEnough", action, item);
    }

    public static void GetBox(string source)
    {
        Track("GetBox", source);
    }

    public static void OpenBox()
    {
        Track("OpenBox");
    }

    public static void OpenBoxGetRole(string roleName)
    {
        Track("OpenBoxGetRole", roleName);
    }

    public static void UseDoubleExpCard(string itemName)
    {
        Track("UseDoubleExpCard", itemName);
    }
    #endregion

    #region 虚拟货币
    /// <summary>
    /// 获得虚拟货币：原因，货币，数量，余额
    /// </summary>
    public static void VirtualCurrencyStatistics_get(string reason, string currency, int amount, int balance)
    {
        Track("VirtualCurrencyStatistics_get", reason, currency, amount, balance);
    }

    /// <summary>
    /// 消耗虚拟货币：原因，货币，数量，余额
    /// </summary>
    public static void VirtualCurrencyStatistics_lost(string reason, string currency, int amount, int balance)
    {
        // Mirrors the gain event under a separate event name, so gains and losses can be told
        // apart by name alone.
        Track("VirtualCurrencyStatistics_lost", reason, currency, amount, balance);
    }
    #endregion
}
