/*
 * Daily task window that reloads its content each time it is shown. OnEnable asks the server for
 * today's missions and liveness tiers, and the loader calls UpdateDailyTaskPanel back, which
 * rebuilds both rows of UI from GamePlayData. Old rows are destroyed and the tracking lists
 * cleared before new ones are made, so repeated openings do not stack items. The refresh also sets
 * the lobby red-dot flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 每日任务界面（DailyTask/DailyTask）：今天的任务（GamePlayData.dailyTaskInfoList，DailyTask/DailyTaskItem）显示进度、奖励、活跃度和状态，
/// 上方是今天的活跃度和各档活跃度奖励（DailyTask/DailyTaskLivenessRewardItem，已领取的打勾）
/// </summary>
public class DailyTask : UIBaseWindow
{
    private GameObject closeBtn;
    private Transform taskItemParent;
    private Transform livenessRewardParent;
    private Text livenessTxt;
    private Slider livenessSlider;

    /// <summary>
    /// Rows created by the last refresh, kept so the next refresh can destroy them.
    /// </summary>
    private List<GameObject> taskItemList = new List<GameObject>();
    private List<GameObject> livenessRewardItemList = new List<GameObject>();

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        taskItemParent = GameUtility.FindDeepChild(gameObject, "DailyTaskItems");
        livenessRewardParent = GameUtility.FindDeepChild(gameObject, "LivenessRewardItems");
        livenessTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Liveness");
        livenessSlider = GameUtility.FindDeepChild<Slider>(gameObject, "Slider-Liveness");
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    //打开时从服务器取今天的任务和活跃度
    void OnEnable()
    {
        BrareRa.HttpHelper.LoadMissions(UpdateDailyTaskPanel);
    }

    /// <summary>
    /// 刷新任务和活跃度
    /// </summary>
    public void UpdateDailyTaskPanel()
    {
        GamePlayData gpd = GamePlayData.GetInstance();

        // Destroy takes effect at the end of the frame, but the list is cleared at once so only
        // the new rows are tracked.
        foreach (GameObject go in taskItemList)
        {
            Destroy(go);
        }
        taskItemList.Clear();
        // Becomes true only if some task is complete but unclaimed. It is written to the red-dot
        // flag after the loop, so an empty task list clears the flag.
        bool hasRewardToGet = false;
        GameObject taskItemPrefab = UIResourceManager.GetInstance().GetDailyTaskItem();
        foreach (DailyTaskInfo info in gpd.dailyTaskInfoList)
        {
            GameObject item = Instantiate(taskItemPrefab);
            item.transform.SetParent(taskItemParent, false);
            item.name = "DailyTaskItem" + info.id;
            GameUtility.FindDeepChild<Text>(item, "Text-Title").text = info.taskTitle;
            GameUtility.FindDeepChild<Text>(item, "Text-Des").text = info.taskDes;
            GameUtility.FindDeepChild<Text>(item, "Text-Reward").text = "x" + info.taskRewardNum;
            GameUtility.FindDeepChild<Text>(item, "Text-Liveness").text = "活跃度+" + info.rewardLiveness;
            Text progressTxt = GameUtility.FindDeepChild<Text>(item, "Text-Progress");
            // Claimed is checked before completed, so a finished task whose reward was taken shows
            // as claimed and does not raise the red dot.
            if (info.isGotDailyTaskReward)
            {
                progressTxt.text = "已领取";
            }
            else if (info.isCompleteDailyTask)
            {
                progressTxt.text = "已完成";
                hasRewardToGet = true;
            }
            else
            {
                progressTxt.text = info.nowProgress + "/" + info.targetNum;
            }
            taskItemList.Add(item);
        }
        //大厅任务按钮上的红点
        gpd.taskCompleted = hasRewardToGet;

        //活跃度
        int maxActivity = 0;
        // The bar's full length is the highest tier threshold, whatever order the tiers come in.
        foreach (DailyLivenessInfo info in gpd.dailyLivenessList)
        {
            maxActivity = Mathf.Max(maxActivity, info.activity);
        }
        livenessTxt.text = gpd.PlayerDailyLiveness.ToString();
        // Example: liveness 45 with a top tier of 100 gives 0.45, and liveness 130 clamps to 1.
        // With no tiers the maximum stays 0 and the bar is set to 0 instead of dividing by zero.
        livenessSlider.value = maxActivity > 0 ? Mathf.Clamp01((float)gpd.PlayerDailyLiveness / maxActivity) : 0;

        foreach (GameObject go in livenessRewardItemList)
        {
            Destroy(go);
        }
        livenessRewardItemList.Clear();
        GameObject livenessRewardPrefab = UIResourceManager.GetInstance().GetDailyTaskLivenessRewardItem();
        foreach (DailyLivenessInfo info in gpd.dailyLivenessList)
        {
            GameObject item = Instantiate(livenessRewardPrefab);
            item.transform.SetParent(livenessRewardParent, false);
            item.name = "LivenessRewardItem" + info.id;
            GameUtility.FindDeepChild<Text>(item, "Text-Activity").text = info.activity.ToString();
            GameUtility.FindDeepChild<Image>(item, "Image-Icon").sprite = UIResourceManager.GetInstance().GetLiveness(info.iconString);
            // The check mark shows exactly when the tier's isGot flag is set.
            GameUtility.FindDeepChild(item, "Image-Got").gameObject.SetActive(info.isGot);
            livenessRewardItemList.Add(item);
        }
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}
