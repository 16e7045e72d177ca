/*
 * Lock tip window used in two ways. The Single, Team and Friend entry points write a level-unlock
 * message and hide the go button. RoleSkillInit shows the caller's text with a go button bound to
 * a callback. The confirm button pops the window and drops the callback, while the go button pops
 * first and then runs the callback it saved.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 模式上锁提示（Tip/ModeLockTips）：个人、团队、好友模式到多少级解锁；角色技能槽未解锁时去角色界面
/// </summary>
public class ModeLockTip : UIBaseWindow
{
    private Text tipText;
    private GameObject sureBtn;
    private GameObject goBtn;
    private Action goCallBack;

    void Awake()
    {
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        goBtn = GameUtility.FindDeepChild(gameObject, "Button-Go").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
        EventTriggerListener.OnClickAddListener(goBtn, OnClickGoBtn);
    }

    public void SingleTips()
    {
        ShowLevelTips("个人模式", GamePlayData.GetInstance().singleUnLockLevel);
    }

    public void TeamTips()
    {
        ShowLevelTips("团队模式", GamePlayData.GetInstance().teamUnLockLevel);
    }

    public void FriendTips()
    {
        ShowLevelTips("好友模式", GamePlayData.GetInstance().frienUnLockLevel);
    }

    /// <summary>
    /// 技能槽未解锁：提示文字，前往按钮的回调
    /// </summary>
    public void RoleSkillInit(string content, Action onGo)
    {
        tipText.text = content;
        goCallBack = onGo;
        goBtn.SetActive(true);
    }

    void ShowLevelTips(string modeName, int unLockLevel)
    {
        // For example, unlock level 10 at player level 6 shows the mode name, a red 10, and the
        // current level on a second line.
        tipText.text = modeName + "将在<color=#FF0000FF>" + unLockLevel + "</color>级解锁\n当前等级：" + GamePlayData.GetInstance().PlayerLevel;
        // Clearing the callback stops a role-skill action from an earlier showing from running
        // here.
        goCallBack = null;
        goBtn.SetActive(false);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        goCallBack = null;
        UIRoot.current.Pop(true);
    }

    void OnClickGoBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Copied and cleared before popping so the callback runs only once, and a callback that
        // shows this tip again can set a new one without it being wiped.
        Action callBack = goCallBack;
        goCallBack = null;
        UIRoot.current.Pop(true);
        if (callBack != null)
        {
            callBack();
        }
    }
}
