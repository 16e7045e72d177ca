/*
 * Tutorial dialog that closes on a click anywhere on its root object, playing the button sound and
 * popping the top window.
 */
using UnityEngine;

/// <summary>
/// 新手引导对话框（Guidance/Guidancedialog1 ~ 7）：点击对话框关闭，引导步骤由GuidanceManager记录
/// </summary>
public class Guidancedialog : UIBaseWindow
{
    void Awake()
    {
        EventTriggerListener.OnClickAddListener(gameObject, OnClickDialog);
    }

    void OnClickDialog()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIRoot.current.Pop(true);
    }
}
