/*
 * Shows an account-locked notice. Init puts the given content after an unban-time label in the
 * tips text, and the close button pops this window off the main UI controller.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class AccountLocked : UIBaseWindow
{
  
    GameObject closeBtn;
    Text wrongTips;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        wrongTips = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Tips");
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickClosedBtn);
    }
    public void Init(string content)
    {
        wrongTips.text = "解封时间：" + content;
    }

    void OnClickClosedBtn()
    {
        UIMainController.GetInstance().Pop();
    }

    void Update()
    {
    }
}
