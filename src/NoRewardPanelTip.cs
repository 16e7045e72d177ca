/*
 * Fills a sign-in tip window showing how many days the player has signed in and how many more days
 * the next cumulative reward needs. Both Init overloads store the SignIn and reward entry, clear
 * the normal-reward line and build rich-text strings from the count returned by
 * GetalreadySignInDays. The first overload can also report coins gained today. The second switches
 * to a claimed notice once the count reaches DayNum. Awake must run before Init, because Init
 * writes into the Text fields Awake finds; the confirm button plays a sound and pops the window.
 */
using DG.Tweening;
using BrareRa;
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 无奖励窗口提示
/// 1.每日首次签到提示
/// 2.已经达到领取奖励天数
/// </summary>
public class NoRewardPanelTip : UIBaseWindow
{
    /// <summary>
    /// Kept from Init; its dtToday.Month picks which month's sign-in role is named in the role
    /// message.
    /// </summary>
    private SignIn siCode;
    private SignInRewardData sirdCode;
    private Text Text_AlreadyDateNum;
    //中间提示
    private Text Text_middleTips;
    //普通奖励信息
    private Text normalRewardTxt;
    private GameObject sureBtn;
    private void Awake()
    {
        // Child names must match the prefab; note that Text_middleTips is filled from the object
        // named Text_MiddleReward.
        Text_AlreadyDateNum = GameUtility.FindDeepChild<Text>(gameObject, "Text_AlreadyDateNum");
        Text_middleTips = GameUtility.FindDeepChild<Text>(gameObject, "Text_MiddleReward");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button_Sure").gameObject;
        normalRewardTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_normalRewardTxt");
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
    }
    //每日首次签到提示界面
    public void Init(SignIn si, SignInRewardData sird, int rewardCoin = 0)
    {
        // Remaining days are DayNum minus the signed-in count, recomputed in each branch: DayNum 7
        // with 3 days signed shows 4. A reward type other than the four handled leaves the middle
        // text as it was. rewardCoin defaults to 0, which keeps the normal-reward line empty.
        siCode = si;
        sirdCode = sird;
        normalRewardTxt.text = string.Empty;
        Text_AlreadyDateNum.text = "已签到<color=#FF0000FF>" + GamePlayData.GetInstance().GetalreadySignInDays().Count.ToString() + "</color>天";
        if (sirdCode.RewardType == SignInRewardType.Role)
        {
            // The role named comes from the current month's sign-in role, not from the reward
            // entry itself.
            Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得角色\n<color=#FF0000FF>" + GamePlayData.GetInstance().GetNowMonthSignInRole(siCode.dtToday.Month).roleInfo.human_name + "</color>";
        }
        else if (sirdCode.RewardType == SignInRewardType.Coin)
        {
            Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得随机金币，\n最多可领取<color=#FF0000FF>"+sird.ShowNum+"</color>金币";
        }
        else if (sirdCode.RewardType == SignInRewardType.Diamond)
        {
            Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得随机钻石，\n最多可领取<color=#FF0000FF>" + sird.ShowNum + "</color>钻石";
        }
        else if (sirdCode.RewardType == SignInRewardType.ResurrectionCards)
        {
            Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得无损复活卡，\n可领取<color=#FF0000FF>" + sird.ShowNum + "</color>张无损复活卡";
        }
        if (rewardCoin > 0)
        {
            normalRewardTxt.text = "签到成功，获得<color=#FF0000FF>" + rewardCoin.ToString() + "</color>金币";
        }
        
    }

    //已经到达领取日期界面
    public void Init(SignInRewardData sird, SignIn si)
    {
        // Used when the reward day may already be reached, so the middle text depends on comparing
        // DayNum with the signed-in count.
        sirdCode = sird;
        siCode = si;
        normalRewardTxt.text = string.Empty;
        // A remaining-days message is built only while the count is below DayNum; at or past it,
        // e.g. 7 of 7, the middle text becomes the already-claimed notice.
        if (sirdCode.DayNum > GamePlayData.GetInstance().GetalreadySignInDays().Count)
        {
            if (sirdCode.RewardType == SignInRewardType.Role)
            {
                Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得角色\n<color=#FF0000FF>" + GamePlayData.GetInstance().GetNowMonthSignInRole(siCode.dtToday.Month).roleInfo.human_name + "</color>";
            }
            else if (sirdCode.RewardType == SignInRewardType.Coin)
            {
                Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得随机金币，\n最多可领取<color=#FF0000FF>" + sird.ShowNum + "</color>金币";
            }
            else if (sirdCode.RewardType == SignInRewardType.Diamond)
            {
                Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得随机钻石，\n最多可领取<color=#FF0000FF>" + sird.ShowNum + "</color>钻石";
            }
            else if (sirdCode.RewardType == SignInRewardType.ResurrectionCards)
            {
                Text_middleTips.text = "再签到<color=#FF0000FF>" + (sird.DayNum - GamePlayData.GetInstance().GetalreadySignInDays().Count).ToString() + "</color>天,可获得无损复活卡，\n可领取<color=#FF0000FF>" + sird.ShowNum + "</color>张无损复活卡";
            }
            
        }
        else
        {
            Text_middleTips.text = "奖励已领取";
        }
        Text_AlreadyDateNum.text = "已签到<color=#FF0000FF>" + GamePlayData.GetInstance().GetalreadySignInDays().Count.ToString() + "</color>天";
    }

    private void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Closing this tip relies on popping it off the main UI controller.
        UIMainController.GetInstance().Pop();
    }
}
