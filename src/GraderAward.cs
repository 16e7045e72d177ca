/*
 * Builds a grade-reward window when it starts. It creates badge prefabs for the player's current
 * and previous ladder from GamePlayData, fills three reward slots from the previous ladder's table
 * entry, and wires the confirm button. Pressing confirm requests fresh player info over HTTP. In
 * the reply callback it broadcasts coin and diamond change events, then replaces this window with
 * the announcement window. All state is read from the GamePlayData singleton, so it must hold
 * LadderID, LastLadderID and both ladderDic entries before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BrareRa;

public class GraderAward : UIBaseWindow {
    Image AwardIcon1;
    Image AwardIcon2;
    Image AwardIcon3;
    Text AwardNum1;
    Text AwardNum2;
    Text AwardNum3;
    GameObject LastLadder;
    GameObject CurrentLadder;
    GameObject Button_Sure;
    

    // Use this for initialization
    void Start () {
        // Award1 to Award3 must each have AwardIcon and AwardNum children, and icons and numbers
        // are paired by that index.
        AwardIcon1 = GameUtility.FindDeepChild(gameObject, "Award1").FindChild("AwardIcon").GetComponent<Image>();
        AwardIcon2 = GameUtility.FindDeepChild(gameObject, "Award2").FindChild("AwardIcon").GetComponent<Image>();
        AwardIcon3 = GameUtility.FindDeepChild(gameObject, "Award3").FindChild("AwardIcon").GetComponent<Image>();
        AwardNum1 = GameUtility.FindDeepChild(gameObject, "Award1").FindChild("AwardNum").GetComponent<Text>();
        AwardNum2 = GameUtility.FindDeepChild(gameObject, "Award2").FindChild("AwardNum").GetComponent<Text>();
        AwardNum3 = GameUtility.FindDeepChild(gameObject, "Award3").FindChild("AwardNum").GetComponent<Text>();
        LastLadder = GameUtility.FindDeepChild(gameObject, "LastLadder").gameObject;
        CurrentLadder = GameUtility.FindDeepChild(gameObject, "CurrentLadder").gameObject;
        Button_Sure = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        Debug.LogError(GamePlayData.GetInstance().LadderID+ "GamePlayData.GetInstance().LadderIDGamePlayData.GetInstance().LadderID");
        //当前段位
        GameObject aa = UIResourceManager.getLadderForGrade(GamePlayData.GetInstance().LadderID);
        GameObject CurrentLadders = GameObject.Instantiate(aa) as GameObject;
        // Passing false keeps the prefab's local layout under the CurrentLadder slot instead of
        // preserving its world position.
        CurrentLadders.transform.SetParent(CurrentLadder.transform, false);
        // Indexing the dictionary throws if LadderID has no entry, so the ID must exist in
        // ladderDic.
        LadderLevel ladder=GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LadderID];

        CurrentLadders.GetComponent<LadderItem>().Init(GamePlayData.GetInstance().LadderStarNum, ladder.rank_name, 1, false, false, null,true);
        //上一个段位
        GameObject ba = UIResourceManager.getLadderForGrade(GamePlayData.GetInstance().LastLadderID);
        GameObject LastLadders = GameObject.Instantiate(ba) as GameObject;
        LastLadders.transform.SetParent(LastLadder.transform, false);
        LadderLevel ladder2 = GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LastLadderID];
        LastLadders.GetComponent<LadderItem>().Init(GamePlayData.GetInstance().LastLadder_StarNum, ladder2.rank_name, 1, false, false, null,true);
        //按钮可以继续用
        EventTriggerListener.Get(Button_Sure).onClick = delegate(GameObject pos, int gameGo) {
            //继续按钮 ，跳出主场景
            HttpHelper.GetPlayerGameInfo(delegate(ResponseData r_data) {
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_Coin_Change", GamePlayData.GetInstance().PlayerCoinNumber);
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_Diamond_Change", GamePlayData.GetInstance().PlayerDiamondNummber);
                UIMainController.GetInstance().Pop();
                UIMainController.GetInstance().Push(UIType.Announcement);
            });
        };
        //图片赋值
        AwardIcon1.sprite = UIResourceManager.getGradeAwardForGrade((int)ladder2.reward_type1).GetComponent<SpriteRenderer>().sprite;
        AwardIcon2.sprite = UIResourceManager.getGradeAwardForGrade((int)ladder2.reward_type2).GetComponent<SpriteRenderer>().sprite;
        AwardIcon3.sprite = UIResourceManager.getGradeAwardForGrade((int)ladder2.reward_type3).GetComponent<SpriteRenderer>().sprite;
        //数量  
        AwardNum1.text = "x"+ladder2.reward_num1;
        AwardNum2.text = "x" + ladder2.reward_num2;
        AwardNum3.text = "x" + ladder2.reward_num3;
    }
	
	// Update is called once per frame
	void Update () {
    }
}
