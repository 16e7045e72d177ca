/*
 * Shows the ladder explanation window. During Awake it places a badge for the player's current
 * ladder and star count, read from GamePlayData, and wires the close button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class LadderIntroduce : UIBaseWindow
{
    GameObject ladderItemParent;
    GameObject closeBtn;

    private void Awake()
    {
        ladderItemParent = GameUtility.FindDeepChild(gameObject, "ladderItemParent").gameObject;
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;
        initGrade();
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);

    }
    void initGrade()
    {
        GameObject aa = UIResourceManager.getLadderForGrade(GamePlayData.GetInstance().LadderID);
        GameObject newLadder = GameObject.Instantiate(aa) as GameObject;
        newLadder.transform.SetParent(ladderItemParent.transform, false);
        // Throws if LadderID is missing from ladderDic.
        LadderLevel ladder = GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LadderID];
        newLadder.GetComponent<LadderItem>().Init(GamePlayData.GetInstance().LadderStarNum, ladder.rank_name, 1, false, false, null,true);
    }
    void OnClickCloseBtn()
    {
        // The main-scene controller is checked first, so the game controller is popped only when
        // no main controller instance exists.
        if (UIMainController.GetInstance()!=null)
        {
            UIMainController.GetInstance().Pop();
        }
        else if (UIGameController.GetInstance()!=null)
        {
            UIGameController.GetInstance().Pop();
        }
    }
}
