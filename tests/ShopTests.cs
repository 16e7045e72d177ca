using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

// The lobby's shop, knapsack, boxes, runes, lucky wheel, gifts, sign-in and level-up rewards, through the game's
// windows and the game server stand-in (a new guest has 2000 coins, 100 diamonds, a small horn and a resurrection card).
public class ShopTests
{
    const string Lobby = "UI/UIRootFront/MainInterfacePanel/MainInterface/";
    const string Shop = "UI/UIRootFront/ShopPanel/Shop/";
    const string Bag = "UI/UIRootFront/KnapsackPanel/Knapsack/";
    const string Rune = "UI/UIRootFront/RuneAnalyzeAndSynthesisPanel/RuneAnalyzeAndSynthesis/";
    const string Wheel = "UI/UIRootFront/TurnplatePanel/Turnplate/";

    // a new guest (nicknames are unique on the server) on a new device reaches the lobby, then the commands run
    static string Play(params string[] commands)
    {
        // The nickname is "s" plus 10 hex digits of a new GUID, 11 characters in all, so every run
        // gets its own account. The "wait 1" lets the lobby settle before the test's commands run.
        return GameRun.Play(GameRun.NewDevice(), GameRun.Cmds(GameRun.ToLobby("s" + System.Guid.NewGuid().ToString("N").Substring(0, 10)), "wait 1", commands));
    }

    [Fact]
    public void ShopSellsBoxAndCardThenRefusesWhatThePlayerCannotPay()
    {
        string shown = Play("click " + Lobby + "Button-Shop", "wait 1",
            "toggle " + Shop + "ShopItemTypePanel/Toggle-Box", "wait 1", "click " + Shop + "Button_UseSelectedItem", "wait 0.5", "show UI",
            "click " + Shop + "Button_UseSelectedItem", "wait 0.5", "show UI",
            "toggle " + Shop + "ShopItemTypePanel/Toggle-Prop", "wait 1", "click " + Shop + "Button_UseSelectedItem", "wait 0.5",
            "click " + Shop + "Button_UseSelectedItem", "wait 0.5", "show UI",
            "click " + Shop + "Button_UseSelectedItem", "wait 1", "show UI");
        // The split is on lines that are exactly "UI". steps[0] is the log before the first dump
        // and steps[1] to steps[4] follow the four "show UI" dumps, so there are five pieces;
        // adding or dropping a "show UI" shifts every index below.
        string[] steps = Regex.Split(shown, "(?m)^UI\n");      // what each "show UI" printed (the game's log follows)
        Assert.Equal(5, steps.Length);
        // a bronze box for all 2000 coins: the toast in the lobby, the coin counter follows
        Assert.Contains("Text-Tips \"购买成功\"", steps[1]);
        Assert.Contains("Text_BoxName \"青铜宝箱\"", steps[1]);
        // \s+ spans the line break and indentation between the counter node and its text child:
        // 2000 - 2000 = 0 coins left.
        Assert.Matches("AssetCoin\\s+Text-Number \"0\"", steps[1]);
        // a second one: not enough coins, the shop turns to its coin tab
        Assert.Contains("Text-Tips \"金币不足\"", steps[2]);
        Assert.Contains("Toggle-Coin [on]", steps[2]);
        // a rename card for the 100 diamonds, then a second: not enough diamonds, the diamond tab
        Assert.Contains("Text-Tips \"钻石不足\"", steps[3]);
        Assert.Contains("Toggle-Diamond [on]", steps[3]);
        // 100 - 100 = 0 diamonds left after the rename card.
        Assert.Matches("AssetDiamond\\s+Text-Number \"0\"", steps[3]);
        // diamonds for money go to the pay bridge, which does not pay: no diamonds
        Assert.Contains("BuyFalied", shown);
        Assert.Matches("AssetDiamond\\s+Text-Number \"0\"", steps[4]);
    }

    [Fact]
    public void KnapsackOpensBoxUsesCardAndHornAndSendsEmptyTabsToTheShop()
    {
        string shown = Play("click " + Lobby + "Button-Shop", "wait 1",
            "toggle " + Shop + "ShopItemTypePanel/Toggle-Prop", "wait 1", "toggle " + Shop + "ShopItemGrid/ShopItem(Clone)#5",
            "click " + Shop + "Button_UseSelectedItem", "wait 1",
            "toggle " + Shop + "ShopItemTypePanel/Toggle-Box", "wait 1", "click " + Shop + "Button_UseSelectedItem", "wait 1",
            "click " + Shop + "Button-Close", "wait 1", "click " + Lobby + "Button-Knapsack", "wait 1",
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Box", "wait 1", "click " + Bag + "Button_UseSelectedItem", "wait 1",
            "show UI/UIRootFront/OpenBoxPanel", "click UI/UIRootFront/OpenBoxPanel/OpenBox/Close", "wait 1", "show " + Bag,
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Prop", "wait 1", "toggle " + Bag + "KnapsackPropItemPanel/knapsackItem(Clone)#3",
            "show " + Bag + "knapsackPropShowPanel", "click " + Bag + "Button_UseSelectedItem", "wait 1", "show UI",
            "toggle " + Bag + "KnapsackPropItemPanel/knapsackItem(Clone)#1", "click " + Bag + "Button_UseSelectedItem", "wait 1",
            "show UI/UIRootFront/MessageBoardPanel", "click UI/UIRootFront/MessageBoardPanel/MessageBoard/Button_Close", "wait 1",
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Box", "wait 1", "click " + Bag + "NoPropTipsPanel/Button_GoBuy", "wait 1",
            "show " + Shop + "ShopItemTypePanel");
        Assert.Matches("RA\\s+num \"x[2-4]\"", shown);                       // the bronze box's A runes
        Assert.Contains("Text_PropName \"双倍经验卡（3天）\"", shown);
        Assert.Contains("Text-Tips \"使用成功\"", shown);
        Assert.Contains("DoubleCardTips1 \"双倍经验(时间)到期:", shown);     // the lobby banner follows the card
        Assert.Contains("MessageBoard", shown.Substring(shown.IndexOf("MessageBoardPanel")));
        Assert.Contains("NoPropTipsPanel", shown);
        // LastIndexOf keeps only the final shop dump, opened by Button_GoBuy from the empty box
        // tab, where the box tab must be on.
        Assert.Contains("Toggle-Box [on]", shown.Substring(shown.LastIndexOf("ShopItemTypePanel")));
    }

    [Fact]
    public void RunesAnalyzeIntoDustAndSynthesisNeedsEnoughDust()
    {
        string shown = Play("click " + Lobby + "Button-Shop", "wait 1",
            "toggle " + Shop + "ShopItemTypePanel/Toggle-Box", "wait 1", "click " + Shop + "Button_UseSelectedItem", "wait 1",
            "click " + Shop + "Button-Close", "wait 1", "click " + Lobby + "Button-Knapsack", "wait 1",
            "click " + Bag + "Button_UseSelectedItem", "wait 1", "click UI/UIRootFront/OpenBoxPanel/OpenBox/Close", "wait 1",
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Rune", "wait 1", "show " + Bag + "knapsackPropShowPanel",
            "click " + Bag + "Button_AnalyzeRune", "wait 1", "click " + Rune + "Button_Max", "show " + Rune + "Text_NeedOrGetRuneDustyNum",
            "click " + Rune + "Button_Analyze", "wait 1", "show UI/UIRootFront/KtPlayRewardPanel",
            "click UI/UIRootFront/KtPlayRewardPanel/KtPlayReward/Close", "wait 1",
            "click " + Bag + "Button_SynthesisRune", "wait 1", "show " + Rune, "click " + Rune + "Button_Synthesis", "wait 0.5", "show UI");
        Assert.Contains("Text_PropName \"符文A\"", shown);
        // Button_Max analyzes every A rune at 1 dust each, so the dust equals the rune count, one
        // digit, e.g. 3 runes give "3".
        string dust = Regex.Match(shown, "Text_NeedOrGetRuneDustyNum \"(\\d)\"").Groups[1].Value;   // all A runes, 1 dust each
        // The reward window must show that same count, e.g. "x3".
        Assert.Matches("KtPlayReward\\(Clone\\)\\s+Icon\\s+num \"x" + dust + "\"", shown);
        Assert.Contains("Text_NeedOrGetRuneDusty \"合成所需：\"", shown);
        // The box gave at most 4 dust (2 to 4 A runes), one short of the 5 needed, so synthesis is
        // refused.
        Assert.Contains("Text-Tips \"印记碎片不足\"", shown);                // 5 dust make an A rune
    }

    [Fact]
    public void LuckyWheelDrawsNormalAndSuperThenRefusesWithoutDiamonds()
    {
        // the prize window shows roles, then items, one tap each; a new role is shown by BuySuccess, a known one by GetRunes
        const string prize = "click UI/UIRootFront/KtPlayRewardPanel/KtPlayReward/Close";
        // This closing sequence runs after each of the two draws: three prize taps, two BuySuccess
        // confirms, then the GetRunes window.
        string[] close = { prize, "wait 1", prize, "wait 1", prize, "wait 1", "click UI/UIRootFront/BuySuccessPanel/BuySuccess/Button-Sure", "wait 1",
            "click UI/UIRootFront/BuySuccessPanel/BuySuccess/Button-Sure", "wait 1", "click UI/UIRootFront/GetRunesPanel/GetRunes/Close", "wait 1" };
        // Single draw, close, first super draw, close, then the refused super draw, all sent as
        // one command list.
        string shown = Play(new[] { "click " + Lobby + "Button-Reward", "wait 1", "show " + Wheel + "Content/Cell3",
            "click " + Wheel + "SinglelotteryButton", "wait 10", "show UI/UIRootFront/KtPlayRewardPanel" }.Concat(close)
            .Concat(new[] { "click " + Wheel + "ContinuousotteryButton", "wait 10", "show UI/UIRootFront/KtPlayRewardPanel" }).Concat(close)
            .Concat(new[] { "show " + Wheel, "click " + Wheel + "ContinuousotteryButton", "wait 1", "show UI" }).ToArray());
        Assert.Contains("detailsText \"符文AX 5\"", shown);
        // One lottery request per draw that went through; the refused third one is answered 702.
        Assert.Equal(2, Regex.Matches(shown, "HTTP /api/lottery -> 500").Count);
        Assert.Matches("KtPlayRewardContent\\s+KtPlayReward\\(Clone\\)", shown);
        Assert.Contains("次,必送A~C级人物", shown);
        Assert.Contains("CoinText \"1000\"", shown);                           // 1000 coins a normal draw
        // Read from the wheel dump taken before the third super draw.
        Assert.Contains("Cost \"150\"", shown);                                // the second super draw today
        Assert.Contains("HTTP /api/lottery -> 702", shown);
        Assert.Contains("Text-Tip \"钻石不足\"", shown);
        Assert.DoesNotContain("[Exception]", shown);
    }

    [Fact]
    public void SignInGetsTodaysCoinsOnceAndGiftLeadsToTheDiamondShop()
    {
        string shown = Play("click " + Lobby + "Button-SinIn", "wait 2", "show UI",
            "click UI/UIRootFront/NoRewardPanelTipPanel/NoRewardPanelTip/Button_Sure", "wait 1",
            "click UI/UIRootFront/SignInPanel/SignIn/Button-Close", "wait 1", "click " + Lobby + "Button-SinIn", "wait 2",
            "click UI/UIRootFront/SignInPanel/SignIn/Button-Close", "wait 1",
            "click " + Lobby + "Gift", "wait 1", "click UI/UIRootFront/GiftFirstPanel/GiftFirst/Get", "wait 1", "show " + Shop + "ShopItemTypePanel");
        Assert.Contains("Text-SignDays \"已签到1天\"", shown);
        Assert.Contains("Text-Reward \"金币x500\"", shown);
        Match got = Regex.Match(shown, "签到成功，获得<color=#FF0000FF>(\\d+)</color>金币");
        Assert.True(got.Success);
        // The coin counter must equal 2000 plus the amount the sign-in message reports, e.g. 500
        // gives "2500". The add button between the nodes is optional in the match.
        Assert.Matches("AssetCoin\\s+(Button-Add\\s+)?Text-Number \"" + (2000 + int.Parse(got.Groups[1].Value)) + "\"", shown);
        // Reopening the sign-in window after signing must not send a second sign request.
        Assert.Single(Regex.Matches(shown, "HTTP /api/player/sign"));       // signed today: no second request
        Assert.Contains("Toggle-Diamond [on]", shown);
    }
}

// Items no purchase gives: the test process hands them out through the game server stand-in between two host runs.
public class ShopGiftTests
{
    const string Bag = "UI/UIRootFront/KnapsackPanel/Knapsack/";

    // a new guest with the nickname reaches the lobby; then the server change; then the player returns to the lobby
    static string Return(string nick, System.Action change, params string[] commands)
    {
        // Both runs use the same device, so the second run logs back in as the same guest. The
        // change falls between the runs, so the second login reads the changed account.
        string device = GameRun.NewDevice();
        GameRun.Play(device, GameRun.Guest(nick));
        change();
        return GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, commands));
    }

    [Fact]
    public void RaffleTicketOpensTheLuckyWheelAndPaysOneDraw()
    {
        const string wheel = "UI/UIRootFront/TurnplatePanel/Turnplate/";
        string shown = Return("h8ticket", () => Assert.True(GameServer.Give("h8ticket", 131, 1)),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Knapsack", "wait 1",
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Prop", "wait 1", "toggle " + Bag + "KnapsackPropItemPanel/knapsackItem(Clone)#3",
            "show " + Bag + "knapsackPropShowPanel", "click " + Bag + "Button_UseSelectedItem", "wait 1", "show " + wheel + "SinglelotteryButton",
            "click " + wheel + "SinglelotteryButton", "wait 10", "show UI/UIRootFront/KtPlayRewardPanel");
        Assert.Contains("Text_PropName \"普通抽奖券\"", shown);
        Assert.Contains("Cost \"X 1\"", shown);                            // the ticket pays, not the 1000 coins
        Assert.Contains("HTTP /api/lottery -> 500", shown);
        Assert.Matches("KtPlayRewardContent\\s+KtPlayReward\\(Clone\\)", shown);
        Assert.DoesNotContain("[Exception]", shown);
    }

    [Fact]
    public void GhostBoxGivesANewRoleThenTheSameRoleAsRunes()
    {
        // seeded draws: the first ghost box holds 大熊 (not owned yet), the second holds it again
        string shown = Return("h8boxrole", () => { Assert.True(GameServer.Give("h8boxrole", 124, 2)); GameServer.Seed(49); },
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Knapsack", "wait 1",
            "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Box", "wait 1", "click " + Bag + "Button_UseSelectedItem", "wait 3",
            "click UI/UIRootFront/OpenBoxPanel/OpenBox/Close", "wait 1", "show UI/UIRootFront/BuySuccessPanel",
            "click UI/UIRootFront/BuySuccessPanel/BuySuccess/Button-Sure", "wait 1",
            "click " + Bag + "Button_UseSelectedItem", "wait 3", "click UI/UIRootFront/OpenBoxPanel/OpenBox/Close", "wait 1",
            "show UI/UIRootFront/GetRunesPanel");
        Assert.Contains("Text-RoleName \"大熊\"", shown);
        Assert.Matches("GetRunes\\s+(\\S+\\s+)*Text_Num \"x\\d+\"", shown);
        Assert.DoesNotContain("[Exception]", shown);
    }

    [Fact]
    public void FirstTopUpGiftsShowOneAfterAnother()
    {
        // the pay stand-ins never pay: the server records the top-up (the Role table's first top-up role 皇帝, two boxes);
        // the lobby hands the gifts out when it is back on top (here: after the shop is closed)
        const string gift = "UI/UIRootFront/GiftRolePanel/GiftRole/";
        string shown = Return("h8gift", () => Assert.True(GameServer.TopUp("h8gift", 10, 121, 122)),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Shop", "wait 1", "click UI/UIRootFront/ShopPanel/Shop/Button-Close", "wait 1",
            "show " + gift, "click " + gift + "Button-BuySccess", "wait 1", "show " + gift, "click " + gift + "Button-BuySccess", "wait 1",
            "show " + gift, "click " + gift + "Button-BuySccess", "wait 1", "show UI/UIRootFront",
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Knapsack", "wait 1", "toggle " + Bag + "KnapsackPropTypePanel/Toggle-Box", "wait 1", "show " + Bag + "KnapsackPropItemPanel");
        // The lookahead keeps each dump's first line in its piece. steps[1] to steps[3] are the
        // three GiftRole dumps and steps[4] is the UIRootFront dump.
        string[] steps = Regex.Split(shown, "(?m)^(?=GiftRole\n|UIRootFront\n)");
        Assert.Contains("Text-SuccessRoleName \"皇帝\"", steps[1]);
        Assert.Contains("Text-SuccessRoleName \"青铜宝箱\"", steps[2]);
        Assert.Contains("Text-SuccessRoleName \"白银宝箱\"", steps[3]);
        Assert.DoesNotContain("GiftRolePanel", steps[4]);
        Assert.Contains("Text \"续充\"", steps[4]);                         // the banner now offers the repeat top-up
        // the two gift boxes once each in the knapsack, as the server holds them
        Assert.Equal(2, Regex.Matches(steps[4].Substring(steps[4].IndexOf("KnapsackPropItemPanel")), "Text_PropNum \"1\"").Count);
    }
}

// The parts with no way to them from a new account: rewards after a level gained in a match; the rename-card gift.
[Collection("engine")]
public class ShopRewardTests
{
    static GameObject Window(UIType type)
    {
        GameObject w = Object.Instantiate(Resources.Load<GameObject>(UIResourceDefines.GetUIPrefabPath(type)));
        // One tick lets the window's start-up code fill its texts before they are read.
        StubEngine.Tick();
        return w;
    }

    static string Text(GameObject w, string name) { return GameUtility.FindDeepChild<UnityEngine.UI.Text>(w, name).text; }

    [Fact]
    public void LevelUpPanelShowsEachLevelsRewardsThenTheRolesUnlocked()
    {
        Ai.Setup(GameMode.single);
        GamePlayData.GetInstance().PlayerLevel = 3;
        GamePlayData.GetInstance().LevelUpNum = 2;
        GameObject w = Window(UIType.UpLevelUnLockRolePanel);
        // 3 levels with 2 gained: the window starts at the first level gained, 3 - 2 + 1 = 2.
        Assert.Equal("2", Text(w, "LevelNum"));
        Assert.Equal("金币x250", Text(w, "CoinNum"));
        GameObject next = GameUtility.FindDeepChild(w, "Close").gameObject;
        // Three taps move the window on to the next level's rewards.
        for (int i = 0; i < 3; i++) StubInput.Click(next);
        Assert.Equal("3", Text(w, "LevelNum"));
        Assert.Equal("金币x300", Text(w, "CoinNum"));
        // The unlocked roles are shown only after the last level's rewards.
        Assert.False(GameUtility.FindDeepChild(w, "UnLockRole").gameObject.activeSelf);
        for (int i = 0; i < 3; i++) StubInput.Click(next);
        Assert.True(GameUtility.FindDeepChild(w, "UnLockRole").gameObject.activeSelf);
        Assert.Equal("大熊", w.transform.Find("UnLockRole/UnLockRole1/NameBG/Name").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PurchaseGiftShowsTheBoxOrTheRenameCardItGives()
    {
        Ai.Setup(GameMode.single);
        GameObject w = Window(UIType.GiftRole);
        Gift gift = w.GetComponent<Gift>();
        gift.initRole(() => { }, 121);
        Assert.Equal("青铜宝箱", Text(w, "Text-SuccessRoleName"));
        gift.initRole(() => { }, 101);
        Assert.Equal("改名卡", Text(w, "Text-SuccessRoleName"));
    }
}

// A level gained in a match: the match server passes the exp to the account, the result carries the new level, and the
// lobby shows the level's rewards; the match and a box opened move today's tasks.
[Collection("MatchServer.GameSpeed")]
public class ShopLevelUpTests
{
    [Fact]
    public void LevelGainedInAMatchShowsItsRewardsInTheLobby()
    {
        const string settle = "UI/UIRootFront/SettlementPanel/Settlement/";
        // Level 1 with 95 exp, so level 2 starts at 100.
        string device = GameRun.Seasoned("h8lvup", 1, 95);      // 5 exp short of level 2
        Assert.True(GameServer.Give("h8lvup", 121, 1));
        // GameSpeed is shared by every test in this collection, so the finally block always puts
        // it back to 1.
        MatchServer.GameSpeed = 10f;
        try
        {
            using (LiveHost h = GameRun.Start(device))
            {
                h.Send(GameRun.ReloginSingleMatch);
                // 1000 damage knocks self out, which ends the single match.
                Assert.True(MatchServer.Hurt("h8lvup", 1000f));
                string shown = h.Send("wait 15", "click " + settle + "SettleAddExpPanel(Clone)/Confirm", "wait 5",
                    "click UI/UIRootFront/LadderPanel/Ladder/Button_Sure", "wait 3", "click " + settle + "Button-Watch", "wait 3",
                    "click GameUI(Clone)/Button-QuitWatch", "wait 2", "click " + settle + "SettleResultPanel(Clone)/QuitGame", "wait 8", "show UI");
                // the lobby at level 2 with level 1's reward (250 coins) added, the level-up window showing it
                Assert.Contains("Text_Level \"2\"", shown);
                // 5 exp past level 2's start; the match brought at least the missing 5.
                Assert.Contains("Text-LevelExp \"5/250\"", shown);
                // 2000 + 250 = 2250 coins.
                Assert.Matches("AssetCoin\\s+Button-Add\\s+Text-Number \"2250\"", shown);
                Assert.Matches("UpLevelUnLockRolePanel\\s+UpLevelTips\\s+Close\\s+LevelNum \"2\"\\s+CoinNum \"金币x250\"", shown);
                // a bronze box opened, then the daily tasks: a match played (1 of 3), the box, liveness 2 x 20
                const string bag = "UI/UIRootFront/KnapsackPanel/Knapsack/";
                // After the match the lobby sits under UIRootBack, not UIRootFront.
                shown = h.Send("click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Knapsack", "wait 1", "toggle " + bag + "KnapsackPropTypePanel/Toggle-Box",
                    "wait 1", "click " + bag + "Button_UseSelectedItem", "wait 1", "click UI/UIRootFront/OpenBoxPanel/OpenBox/Close", "wait 1",
                    "click " + bag + "Button_Close", "wait 1", "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Task", "wait 1", "show UI/UIRootFront/DailyTaskPanel");
                Assert.Matches("DailyTaskItem1\\s+(\\S+ \"[^\"]*\"\\s+){4}Text-Progress \"已完成\"", shown);
                Assert.Matches("DailyTaskItem2\\s+(\\S+ \"[^\"]*\"\\s+){4}Text-Progress \"1/3\"", shown);
                Assert.Matches("DailyTaskItem6\\s+(\\S+ \"[^\"]*\"\\s+){4}Text-Progress \"已完成\"", shown);
                // Two finished tasks at 20 liveness each: 2 x 20 = 40.
                Assert.Contains("Text-Liveness \"40\"", shown);
                // no AI player is taken off the map as the room is left (the Photon messages arrive in the Update phase)
                Assert.DoesNotContain("IndexOutOfRangeException", h.Output);
            }
        }
        finally { MatchServer.GameSpeed = 1f; }
    }
}
