/*
 * Shows the local player's end-of-match achievement banner and, on confirm, hands over to the
 * ladder result window. Init must run before the confirm button is clicked, because OnClickSureBtn
 * reads selfResult to fill that window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 结算成就界面（Achievement/Achievement）：1 超神，2 MVP；确定后显示结算排位赛（天梯）
/// </summary>
public class Achievement : UIBaseWindow
{
    private GameObject godLikeGo;
    private GameObject mvpGo;
    private Text nickNameTxt;
    private GameObject sureBtn;
    private GameResultData selfResult;

    void Awake()
    {
        godLikeGo = GameUtility.FindDeepChild(gameObject, "GodLike").gameObject;
        mvpGo = GameUtility.FindDeepChild(gameObject, "MVP").gameObject;
        nickNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-NickName");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
    }

    /// <summary>
    /// 显示成就
    /// </summary>
    /// <param name="achievementType">1 超神，2 MVP</param>
    /// <param name="self">自己的结算数据</param>
    public void Init(int achievementType, GameResultData self)
    {
        selfResult = self;
        // An achievementType other than 1 or 2 hides both banners, but the name is still shown and
        // the sound still plays.
        godLikeGo.SetActive(achievementType == 1);
        mvpGo.SetActive(achievementType == 2);
        nickNameTxt.text = self.nickName;
        AudioManager.instance.PlayEffect(SoundType.Sound_BestPlayer);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIGameController.GetInstance().Pop();
        //显示结算排位赛
        bool isPromoted = (selfResult.pldid == selfResult.nldid) && (selfResult.pldst == selfResult.nldst);
        // The ladder window is pushed before it is looked up, so Init runs on the window just
        // shown.
        UIGameController.GetInstance().Push(UIType.Ladder);
        UIWindowManager.GetInstance().GetWindow(UIType.Ladder).GetComponent<Ladder>().Init(selfResult.pldid, selfResult.pldst, selfResult.ldast, selfResult.nldid, selfResult.nldst, isPromoted);
    }
}
