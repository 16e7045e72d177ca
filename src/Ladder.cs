/*
 * Animates a settlement result on a ladder badge. Awake caches the buttons and the shared ladder
 * table, and a caller must then invoke Init with the before and after ladder and star counts. Init
 * shows the star delta text and draws the old badge. It then takes one of three paths: show the
 * confirm button at once, animate stars on the same ladder after a delay, or shrink the old badge
 * and grow the new one before animating its stars. Badge items are prefabs chosen by ladder ID,
 * and when both ladders share an icon one item serves as both. The confirm button stays hidden
 * until the last animation calls ShowSureBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using Object = UnityEngine.Object;

public class Ladder : UIBaseWindow {
    
    GameObject sureBtn;//确定按钮
    GameObject ladderIntroduce;//段位说明按钮
    int beforeLadder;//之前的段位
    int beforeStarNum;//之前的星级数量
    int addOrReduceStarNum;//增加或者减少的星级数
    int nowLadder;//现在的段位
    int nowStarNum;//现在的星级数量
    string beforeLadderIcon;//之前的段位Icon
    string nowLadderIcon;//现在的段位Icon
    Text AddOrReduceStar;
    private Dictionary<int, LadderLevel> ladderDic = new Dictionary<int, LadderLevel>();
    LadderItem beforeLadderItem;
    LadderItem nowLadderItem;
    
    /// <summary>
    /// Delay in seconds after Init before any star or badge animation starts.
    /// </summary>
    public float needWaitingTime = 1f;//需要等待的时间
    public float itemStarDuration = 0.2f;
    Text Text_AchievementTitle;

    private void Awake()
    {
        AddOrReduceStar = GameUtility.FindDeepChild<Text>(gameObject, "Text_AchievementTitle (1)");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button_Sure").gameObject;
        ladderIntroduce = GameUtility.FindDeepChild(gameObject, "Button_Introduce").gameObject;
        ladderDic = GamePlayData.GetInstance().ladderDic;
        // Stays hidden until ShowSureBtn runs, either at the end of the animation chain or at once
        // for an unchanged result.
        sureBtn.gameObject.SetActive(false);
        Text_AchievementTitle = GameUtility.FindDeepChild<Text>(gameObject, "Text_AchievementTitle");
        EventTriggerListener.OnClickAddListener(sureBtn, () =>
        {
            // Closes this window first, then lets Settlement, if an instance exists, continue with
            // the game result.
            UIGameController.GetInstance().Pop();
            if (Settlement.instance!=null)
            {
                Settlement.instance.DealGameRealResult();
            }
        });
        EventTriggerListener.OnClickAddListener(ladderIntroduce,()=> {
            UIGameController.GetInstance().Push(UIType.LadderIntroduce);
        });
    }
    public void Init(int beforeLadder, int beforeStarNum, int addOrReduceStarNum, int nowLadder, int nowStarNum,bool isNoChange)
    {
        this.beforeLadder = beforeLadder;
        this.beforeStarNum = beforeStarNum;
        this.addOrReduceStarNum = addOrReduceStarNum;
        this.nowLadder = nowLadder;
        this.nowStarNum = nowStarNum;
        Debug.LogError(beforeLadder + "beforeLadderbeforeLadderbeforeLadderbeforeLadderbeforeLadder");
        // Icons must be read before InitLadderItem, which compares them to decide whether one item
        // can serve both ladders.
        beforeLadderIcon = ladderDic[beforeLadder].icon;
        nowLadderIcon = ladderDic[nowLadder].icon;

        InitLadderItem();
        // Text defaults to +1 and is overwritten for a loss (-1) or zero change (+0), so any
        // positive delta still shows +1.
        AddOrReduceStar.text = "+1";

        if (addOrReduceStarNum<0)
        {
            Text_AchievementTitle.text = "很遗憾!";
            AddOrReduceStar.text = "-1";
        }
        else if (addOrReduceStarNum==0)
        {
            Text_AchievementTitle.text = "继续加油!";
            AddOrReduceStar.text = "+0";
        }
        beforeLadderItem.Init(beforeStarNum, ladderDic[beforeLadder].rank_name, ladderDic[beforeLadder].star_num, false, true,null,false);

        // With no change, the static before badge stays and only the button appears.
        if (isNoChange)
        {
            ShowSureBtn();
            return;
        }
        if (beforeLadder == nowLadder)
        {
            DealLadderChange();
        }
        else
        {
            GameUtility.GetInstance().DelayTime(needWaitingTime, () =>
            {
                beforeLadderItem.transform.localScale = Vector3.one;
                Tweener duration = beforeLadderItem.transform.DOScale(Vector3.zero, 0.5f);
                duration.SetEase(Ease.Linear);
                duration.Play();
                duration.OnComplete(() =>
                {
                    // On a gain the new badge first shows one star short of the target, and on a
                    // loss one extra, so the final Init can animate the last step. For example, a
                    // promotion landing on 1 star starts at 0.
                    int endNum = nowStarNum;
                    if (addOrReduceStarNum > 0)
                    {
                        endNum--;
                    }
                    else
                    {
                        endNum++;
                    }
                    // When the icons match, beforeLadderItem and nowLadderItem are the same
                    // object, so this hide-then-show leaves it visible.
                    beforeLadderItem.gameObject.SetActive(false);
                    nowLadderItem.gameObject.SetActive(true);
                    nowLadderItem.Init(endNum, ladderDic[nowLadder].rank_name, ladderDic[nowLadder].star_num, false, true,null,false);
                    nowLadderItem.transform.localScale = Vector3.zero;
                    Tweener duration2 = nowLadderItem.transform.DOScale(Vector3.one, 0.5f);
                    duration2.SetEase(Ease.Linear);
                    duration2.Play();
                    duration2.OnComplete(() =>
                    {
                        if (nowLadderIcon == beforeLadderIcon)
                        {
                            beforeLadderItem.Init(nowStarNum, ladderDic[nowLadder].rank_name, ladderDic[nowLadder].star_num, addOrReduceStarNum > 0, false, ShowSureBtn,false);
                        }
                        else if (nowLadderIcon != beforeLadderIcon)
                        {
                            beforeLadderItem.gameObject.SetActive(false);
                            nowLadderItem.gameObject.SetActive(true);
                            nowLadderItem.Init(nowStarNum, ladderDic[nowLadder].rank_name, ladderDic[nowLadder].star_num, addOrReduceStarNum > 0, false, ShowSureBtn,false);
                        }
                    });
                });
            });
        }

    }
    /// <summary>
    /// Same-ladder path: after the delay, it re-inits the visible item with the final star count
    /// and ShowSureBtn as the completion callback. The bool argument is true only for a gain.
    /// </summary>
    void DealLadderChange()
    {
        GameUtility.GetInstance().DelayTime(needWaitingTime, () =>
        {
            if (nowLadderIcon == beforeLadderIcon)
            {
                beforeLadderItem.Init(nowStarNum, ladderDic[nowLadder].rank_name, ladderDic[nowLadder].star_num, addOrReduceStarNum > 0, false, ShowSureBtn,false);
            }
            else if (nowLadderIcon != beforeLadderIcon)
            {
                beforeLadderItem.gameObject.SetActive(false);
                nowLadderItem.gameObject.SetActive(true);
                nowLadderItem.Init(nowStarNum, ladderDic[nowLadder].rank_name, ladderDic[nowLadder].star_num, addOrReduceStarNum > 0, false, ShowSureBtn,false);
            }
        });
    }
    void ShowSureBtn()
    {
        sureBtn.gameObject.SetActive(true);
    }

    void InitLadderItem()
    {
        beforeLadderItem = InstantiateLadderItem(beforeLadder);
        // Equal icons mean one prefab instance is shared; otherwise the second item is created
        // hidden until the swap animation.
        nowLadderItem = nowLadderIcon == beforeLadderIcon ? beforeLadderItem : InstantiateLadderItem(nowLadder);
        if (nowLadderIcon != beforeLadderIcon)
        {
            nowLadderItem.gameObject.SetActive(false);
        }
    }
    LadderItem InstantiateLadderItem(int ladderId)
    {
        // Assigning parent keeps world transforms, so local scale, position and rotation are reset
        // afterwards to place the item at the window's origin.
        GameObject item = Object.Instantiate(UIResourceManager.getLadderForGrade(ladderId)) as GameObject;
        item.transform.parent = transform;
        item.gameObject.transform.localScale = Vector2.one;
        item.gameObject.transform.localPosition = Vector2.zero;
        item.gameObject.transform.localEulerAngles = Vector2.zero;
        return item.GetComponent<LadderItem>();
    }
    // Update is called once per frame
    void Update()
    {
    }
}
