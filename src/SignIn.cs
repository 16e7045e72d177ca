/*
 * Builds the calendar and cumulative reward rows from GamePlayData, and each redraw destroys and
 * recreates every row from hidden templates. Init reads today from the server timestamp, redraws,
 * and posts a sign-in only when the player has not signed today and no request is pending. The
 * reply updates GamePlayData and fires change events whether or not the window is still open. The
 * redraw, the tip and the role window follow only while SignIn is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 签到界面（SignIn/SignIn）：本月的日历（已签到的日期打勾）、累计签到天数、累计签到奖励（Sighin表ShowNum > 0）。
/// 打开时今天还没签到就向服务器签到：更新签到日期、金币钻石背包，发出event_player_is_siged_today，
/// 并弹出签到提示（NoRewardPanelTip，获得的金币和下一个累计奖励）；点累计奖励显示还差几天
/// </summary>
public class SignIn : UIBaseWindow
{
    //今天（服务器时间）
    [HideInInspector]
    public DateTime dtToday;

    private GameObject closeBtn;
    private Text monthTxt;
    private Text signDaysTxt;
    private Transform dayParent;
    private GameObject dayTemplate;
    private Transform rewardParent;
    private GameObject rewardTemplate;

    /// <summary>
    /// These lists keep the rows from the last ShowSignIn so the next redraw can destroy them
    /// before rebuilding.
    /// </summary>
    private List<GameObject> dayItemList = new List<GameObject>();
    private List<GameObject> rewardItemList = new List<GameObject>();
    /// <summary>
    /// This is true while the sign request is pending, so a second Init before the reply sends
    /// nothing. The callback resets it first, on success and on failure.
    /// </summary>
    private bool isSigning;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        monthTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Month");
        signDaysTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-SignDays");
        dayParent = GameUtility.FindDeepChild(gameObject, "Days");
        dayTemplate = GameUtility.FindDeepChild(gameObject, "Day").gameObject;
        rewardParent = GameUtility.FindDeepChild(gameObject, "Rewards");
        rewardTemplate = GameUtility.FindDeepChild(gameObject, "Reward").gameObject;
        // The templates stay hidden so that only the instantiated copies appear; each copy is
        // switched on after Instantiate.
        dayTemplate.SetActive(false);
        rewardTemplate.SetActive(false);
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    public void Init()
    {
        dtToday = GamePlayData.GetInstance().GetTimeByTimeStap(GamePlayData.GetInstance().GetNowTimeStap_Server());
        ShowSignIn();
        if (!GamePlayData.GetInstance().IsSignedToday && !isSigning)
        {
            SignInToday();
        }
    }

    void ShowSignIn()
    {
        // The entries are day numbers matched against 1..dayCount below. The list length is the
        // total shown here and is also compared with each reward's DayNum.
        List<int> signDays = GamePlayData.GetInstance().GetalreadySignInDays();
        monthTxt.text = dtToday.Month + "月";
        signDaysTxt.text = "已签到" + signDays.Count + "天";

        //日历
        foreach (GameObject go in dayItemList)
        {
            Destroy(go);
        }
        dayItemList.Clear();
        // DaysInMonth handles month length and leap years, so a leap-year February gives 29 rows.
        int dayCount = DateTime.DaysInMonth(dtToday.Year, dtToday.Month);
        for (int day = 1; day <= dayCount; day++)
        {
            GameObject dayItem = Instantiate(dayTemplate);
            dayItem.transform.SetParent(dayParent, false);
            dayItem.name = "Day" + day;
            dayItem.SetActive(true);
            GameUtility.FindDeepChild<Text>(dayItem, "Text-Day").text = day.ToString();
            GameUtility.FindDeepChild(dayItem, "Image-Signed").gameObject.SetActive(signDays.Contains(day));
            GameUtility.FindDeepChild(dayItem, "Image-Today").gameObject.SetActive(day == dtToday.Day);
            dayItemList.Add(dayItem);
        }

        //累计签到奖励
        foreach (GameObject go in rewardItemList)
        {
            Destroy(go);
        }
        rewardItemList.Clear();
        foreach (SignInRewardData rewardData in GetRewardList())
        {
            // Each row's click handler captures sird and opens the tip for that row's reward.
            SignInRewardData sird = rewardData;
            GameObject rewardItem = Instantiate(rewardTemplate);
            rewardItem.transform.SetParent(rewardParent, false);
            rewardItem.name = "Reward" + sird.DayNum;
            rewardItem.SetActive(true);
            GameUtility.FindDeepChild<Text>(rewardItem, "Text-Day").text = sird.DayNum + "天";
            GameUtility.FindDeepChild<Text>(rewardItem, "Text-Reward").text = GetRewardName(sird);
            // A reward is marked once the signed count reaches its DayNum: with 7 days signed, the
            // 7-day reward is marked and the 10-day one is not.
            GameUtility.FindDeepChild(rewardItem, "Image-Got").gameObject.SetActive(signDays.Count >= sird.DayNum);
            EventTriggerListener.OnClickAddListener(rewardItem, () =>
            {
                AudioManager.instance.PlayEffect(SoundType.Button);
                UIMainController.GetInstance().Push(UIType.NoRewardPanelTip);
                UIWindowManager.GetInstance().GetWindow(UIType.NoRewardPanelTip).GetComponent<NoRewardPanelTip>().Init(sird, this);
            });
            rewardItemList.Add(rewardItem);
        }
    }

    //累计签到奖励，按天数排序
    List<SignInRewardData> GetRewardList()
    {
        List<SignInRewardData> list = new List<SignInRewardData>(GamePlayData.GetInstance().AllSignInRewardDataList.Values);
        // The tip search below depends on ascending DayNum: the first entry above the signed count
        // is the nearest next reward.
        list.Sort((SignInRewardData a, SignInRewardData b) => { return a.DayNum.CompareTo(b.DayNum); });
        return list;
    }

    string GetRewardName(SignInRewardData sird)
    {
        switch (sird.RewardType)
        {
            case SignInRewardType.Coin:
                return "金币x" + sird.ShowNum;
            case SignInRewardType.Diamond:
                return "钻石x" + sird.ShowNum;
            case SignInRewardType.ResurrectionCards:
                return "无损复活卡x" + sird.ShowNum;
            case SignInRewardType.Role:
                // The role is looked up by dtToday's month, and the text is empty when none is
                // found.
                RoleItem roleItem = GamePlayData.GetInstance().GetNowMonthSignInRole(dtToday.Month);
                return roleItem != null ? roleItem.roleInfo.human_name : string.Empty;
        }
        return string.Empty;
    }

    //今天签到
    void SignInToday()
    {
        isSigning = true;
        //签到接口：301 成功（sd 本月已签到的日期，coin、diamond、knapsack，累计签到得到角色时role）
        HttpHelper.Post("/api/player/sign", null, (ResponseData r_data) =>
        {
            isSigning = false;
            if (r_data.code != 301)
            {
                return;
            }
            GamePlayData gpd = GamePlayData.GetInstance();
            int oldCoin = gpd.PlayerCoinNumber;
            if (r_data.data.Contains("sd"))
            {
                List<int> days = new List<int>();
                // Each element goes through Convert.ToInt32, so any boxed numeric type ends up as
                // an int.
                foreach (object day in (ArrayList)r_data.data["sd"])
                {
                    days.Add(Convert.ToInt32(day));
                }
                gpd.AlreadySignDateSet = days.ToArray();
            }
            if (r_data.data.Contains("coin"))
            {
                gpd.PlayerCoinNumber = (int)r_data.data["coin"];
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventSystemDefine.EventCoinChange, gpd.PlayerCoinNumber);
            }
            if (r_data.data.Contains("diamond"))
            {
                gpd.PlayerDiamondNummber = (int)r_data.data["diamond"];
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventSystemDefine.EventDiamondChange, gpd.PlayerDiamondNummber);
            }
            if (r_data.data.Contains("knapsack"))
            {
                gpd.DealKnapsackInfoMessage((string)r_data.data["knapsack"]);
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent(EventSystemDefine.EventUpdateKnapsackInfo);
            }
            gpd.IsSignedToday = true;
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent(EventSystemDefine.EventPlayerIsSignedToday);

            // Everything above runs even after the window has closed, but the UI work below needs
            // SignIn to still be the current window.
            if (UIMainController.GetInstance() == null || UIMainController.GetInstance().GetCurrentUIType() != UIType.SignIn)
            {
                return;
            }
            ShowSignIn();

            //签到提示：获得的金币、下一个累计奖励
            SignInRewardData nextReward = null;
            foreach (SignInRewardData sird in GetRewardList())
            {
                // With 5 days signed and rewards at 3, 7 and 15, this picks the 7-day reward. Once
                // every DayNum has been reached, nextReward stays null and no tip is pushed.
                if (sird.DayNum > gpd.GetalreadySignInDays().Count)
                {
                    nextReward = sird;
                    break;
                }
            }
            if (nextReward != null)
            {
                UIMainController.GetInstance().Push(UIType.NoRewardPanelTip);
                // The coin gain is measured against the balance read before the update, so it is 0
                // when the reply has no coin field.
                UIWindowManager.GetInstance().GetWindow(UIType.NoRewardPanelTip).GetComponent<NoRewardPanelTip>().Init(this, nextReward, gpd.PlayerCoinNumber - oldCoin);
            }
            //累计签到得到角色
            if (r_data.data.Contains("role") && (int)r_data.data["role"] > 0)
            {
                int roleId = (int)r_data.data["role"];
                gpd.AddNewHaveRole(roleId);
                UIMainController.GetInstance().Push(UIType.BuySuccess);
                UIWindowManager.GetInstance().GetWindow(UIType.BuySuccess).GetComponent<BuySuccess>().Init(roleId);
            }
        }, false);
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}
