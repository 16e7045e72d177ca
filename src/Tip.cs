/*
 * Shows a message with a confirm button and an optional cancel button, as a window on the UIRoot
 * stack. Init stores the confirm callback and whether confirming also pops the window. InitNoSure
 * hides both buttons, so only other code can remove that tip. On confirm, the callback is taken
 * and cleared, the window is popped if there is no callback or closeOnSure is set, and only then
 * does the callback run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示窗口（Tip/Tip、Tip/DialogTips）：提示文字和确定按钮。
/// 有确定回调时由回调负责关闭（出栈、换场景）；没有回调时点确定关闭自己。
/// </summary>
public class Tip : UIBaseWindow
{
    private Text tipText;
    private GameObject sureBtn;
    private GameObject cancelBtn;
    private Action sureCallBack;
    /// <summary>
    /// When true, confirming pops the tip even though a callback is present.
    /// </summary>
    private bool closeOnSure;

    void Awake()
    {
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        cancelBtn = GameUtility.FindDeepChild(gameObject, "Button-Cancel").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
        EventTriggerListener.OnClickAddListener(cancelBtn, OnClickCancelBtn);
    }

    /// <summary>
    /// 提示文字和确定回调
    /// </summary>
    public void Init(string content, Action onSure)
    {
        // This short overload never shows cancel, and it leaves closing to the callback.
        Init(content, false, onSure, false);
    }

    /// <summary>
    /// 提示文字和确定回调
    /// </summary>
    /// <param name="content">提示文字</param>
    /// <param name="showCancel">是否显示取消按钮（只关闭提示）</param>
    /// <param name="onSure">确定回调</param>
    /// <param name="closeOnSure">有确定回调时也在确定时关闭自己</param>
    public void Init(string content, bool showCancel, Action onSure, bool closeOnSure)
    {
        tipText.text = content;
        sureCallBack = onSure;
        this.closeOnSure = closeOnSure;
        sureBtn.SetActive(true);
        cancelBtn.SetActive(showCancel);
    }

    /// <summary>
    /// 只有提示文字，没有按钮（不能关闭）
    /// </summary>
    public void InitNoSure(string content)
    {
        tipText.text = content;
        sureCallBack = null;
        sureBtn.SetActive(false);
        cancelBtn.SetActive(false);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // The field is cleared before popping and invoking. A second click, or a callback that
        // calls Init again with a new callback, therefore never reruns the old one.
        Action callBack = sureCallBack;
        sureCallBack = null;
        if (callBack == null || closeOnSure)
        {
            // Popping comes before the callback, so a callback that pushes or replaces windows
            // works on a stack that no longer holds this tip.
            UIRoot.current.Pop(true);
        }
        if (callBack != null)
        {
            callBack();
        }
    }

    void OnClickCancelBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Cancel drops the callback without running it.
        sureCallBack = null;
        UIRoot.current.Pop(true);
    }
}
