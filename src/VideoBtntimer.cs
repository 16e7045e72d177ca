/*
 * Tracks a per-player allowance of ad-video watches, from 0 to 4, that refills by one for every
 * allAdsBtnTime seconds elapsed since a stored last-watch timestamp. The count and the timestamp
 * are kept in PlayerPrefs under keys built from the player ID. VideoStart and the focus handler
 * add the charges that have regenerated, and AllAdsBtnControl spends one and restarts the clock.
 * Each assignment to watchTimes also tells the main, role and shop panels to refresh their ad
 * buttons, if those panels exist.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoBtnTimer : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the focus handler and AllAdsBtnControl read timing values through it.
    /// </summary>
    public static VideoBtnTimer _instance =null;

    /// <summary>
    /// isCanAdsShow needs at least one charge left, while isCanShowAdsAgain needs at least two.
    /// </summary>
    public bool isCanAdsShow { get { return watchTimes > 0 ? true : false; } }
    public bool isCanShowAdsAgain { get { return watchTimes > 1 ? true : false; } }

    private Text TxtAdsDes;

    public static bool isBeginTimer = false;
    public static bool isGotoBack = false;
    /// <summary>
    /// Seconds needed to regenerate one watch, so 1800 gives one charge per half hour.
    /// </summary>
    public int allAdsBtnTime = 1800;
    private string dateOfExit;

    /// <summary>
    /// Backing field for watchTimes; writing it directly skips the panel refresh done by the
    /// property setter.
    /// </summary>
    private int WatchingTims = 0;

    void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// 开始记录视频次数
    /// </summary>
    public  void VideoStart()
    {
        watchTimes = GetWathchTime();
        if (watchTimes < 4)
        {
            //获取到本地存储的信息  如果本地存储忘了时间 将本地存储的时间增加 up主刷新了时间
            int regenT = GetRealCanWatchTimes();
            // The stored timestamp moves forward by whole intervals only, so a partial interval
            // keeps counting. For example, with last=1000 and now=5000, regenT is 4000/1800=2 and
            // LastTime becomes 4600, leaving 400 seconds toward the next charge.
            int watchT = regenT + watchTimes;
            if (regenT > 0)
            {
                PlayerPrefs.SetInt(GamePlayData.GetInstance().PlayerID + "LastTime", GetLastWatchTimes() + regenT * allAdsBtnTime);
            }
            // Caps the total at 4. This writes the field directly, so the panels only see the
            // value assigned earlier in this method.
            if (watchT > 4)
            {
                SetWatchTimes(4);
                WatchingTims = 4;
            }
            else
            {
                SetWatchTimes(watchT);
                WatchingTims = watchT;
            }
            Debug.LogError("------111\t\t" + watchTimes+"\t\t"+ GetRealCanWatchTimes());
        }
        else if (watchTimes >= 4) { watchTimes = 4; }
    }
    /// <summary>
    /// 改变视频显示按钮的颜色
    /// </summary>
    public void ChangeAdsBtnColor(GameObject selectGo,bool isCanClick)
    {
        if (isCanClick)
        {
            ColorBlock cb = selectGo.GetComponent<Button>().colors;
            cb.normalColor = Color.white;
            cb.highlightedColor = new Color32(245, 245, 245, 255);
            cb.pressedColor = new Color32(200, 200, 200, 255);
            selectGo.GetComponent<Button>().colors = cb;
        }
        else
        {
            ColorBlock cb = selectGo.GetComponent<Button>().colors;
            cb.normalColor = Color.gray;
            cb.highlightedColor = Color.gray;
            cb.pressedColor = Color.gray;
            selectGo.GetComponent<Button>().colors = cb;
        }
    }
    /// <summary>
    /// 统一控制播放视频
    /// </summary>
    public void AllAdsBtnControl()
    {
            // The count is decremented even when it is already zero, but it is saved only if still
            // non-negative. The timestamp is reset to now on every call.
            watchTimes--;
        if (watchTimes >= 0)
        {
            SetWatchTimes(watchTimes);
            Debug.LogError("\t\t" + watchTimes);
        }
        SetLastWatchTimes();
        // With no charges left, this passes the seconds until the next charge: the interval minus
        // the time since the stamp just written, which is about the full 1800.
        if (watchTimes <= 0)
        {
            MainInterface.instance.AdsTimeShowManager(allAdsBtnTime - (_instance.GetNowTime()- _instance.GetLastWatchTimes()));
        }
         
    }
    /// <summary>
    /// 观看视频的次数
    /// </summary>
    public int watchTimes
    {
        get
        {
            return WatchingTims;
        }
        set
        {
                WatchingTims = value;
                if (MainInterface.instance != null)
                {
                    MainInterface.instance.MainPannelAdsBtnEableCtr();
                }
                if (Role.instacne != null)
                {
                    Role.instacne.RolePannelAdsBtnEableCtr();
                }
                if (Shop.instance != null)
                {
                    Shop.instance.ShopPannelAdsBtnEabledCtr();
                }
        }
    }
    /// <summary>
    /// 将观看视频的信息存储到本地
    /// </summary>
    public void SetWatchTimes(int watchingTimes)
    {
        PlayerPrefs.SetInt(GamePlayData.GetInstance().PlayerID+" EableAdsNum", watchingTimes);
    }
    /// <summary>
    /// 从本地获取观看视频的信息
    /// </summary>
    /// <returns></returns>
    public int GetWathchTime()
    {
        // A player with no stored count starts at the full 4.
        return PlayerPrefs.GetInt(GamePlayData.GetInstance().PlayerID + " EableAdsNum", 4);
    }
    /// <summary>
    /// 设置上次观看的信息
    /// </summary>
    private void SetLastWatchTimes()
    {
        // Measures seconds since 1970-01-01 converted to local time. GetNowTime uses the same
        // formula, so differences between the two values stay consistent.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        System.DateTime nowTime = DateTime.Now;
        int watchtime = (int)(nowTime - startTime).TotalSeconds;
        PlayerPrefs.SetInt(GamePlayData.GetInstance().PlayerID +"LastTime", watchtime);
    }
    /// <summary>
    /// 获取上次观看的信息
    /// </summary>
    /// <returns></returns>
    public int GetLastWatchTimes()
    {
        // Returns -1 when no watch has been recorded.
        return PlayerPrefs.GetInt(GamePlayData.GetInstance().PlayerID +"LastTime", -1);
    }
    /// <summary>
    /// 获取现在的和开始时间的差值计时
    /// </summary>
    /// <returns></returns>
    public int GetNowTime()
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        System.DateTime nowTime = DateTime.Now;
        int nowtime = (int)(nowTime - startTime).TotalSeconds;
        return nowtime;
    }
    /// <summary>
    /// 获得真实的可观看次数
    /// </summary>
    /// <returns></returns>
    public int GetRealCanWatchTimes()
    {
        // Integer division counts the whole intervals that have elapsed, capped at 4. For example,
        // 4000 seconds divided by 1800 gives 2.
        if ((GetNowTime() - GetLastWatchTimes()) / allAdsBtnTime > 4)
        {
            return 4;
        }
        else
        {
            return (GetNowTime() - GetLastWatchTimes()) / allAdsBtnTime;
        }
    }
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
            Debug.Log("------返回到游戏 刷新用户数据");
            // Recomputes the count from the stored value plus regenerated charges, capped at 4.
            // Unlike VideoStart, this neither advances the stored timestamp nor saves the count.
            watchTimes = Mathf.Min(4, GetWathchTime() + GetRealCanWatchTimes());
            if (watchTimes < 1)
            {
                if (MainInterface.instance != null)
                {
                    MainInterface.instance.AdsTimeShowManager(_instance.allAdsBtnTime - (_instance.GetNowTime() - _instance.GetLastWatchTimes()));
                    MainInterface.instance.ShowOrNoAnim(false);
                }
            }
            else
            {
                if (MainInterface.instance != null)
                {
                    MainInterface.instance.GetAdsShow();
                    MainInterface.instance.ShowOrNoAnim(true);
                }
            }
        }
        else
        {
            Debug.Log("-------离开游戏 激活推送" + (allAdsBtnTime - (_instance.GetNowTime() - _instance.GetLastWatchTimes())));
            // Sets isGotoBack when the app loses focus while the countdown still has time left.
            // Nothing in this class clears it.
            if (allAdsBtnTime - (_instance.GetNowTime() - _instance.GetLastWatchTimes()) > 0)
            {
                isGotoBack = true;
            }
        }

    }

    /// <summary>
    /// Only logs pause and resume; no state changes.
    /// </summary>
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Debug.Log("--------游戏暂停 一切停止");
        }
        else
        {
            Debug.Log("--------游戏开始  万物生机");
        }
    }
}
