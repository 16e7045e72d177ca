/*
 * Support window that only wires its close button: a click plays the button sound and pops this
 * window off the main UI stack.
 */
using UnityEngine;

/// <summary>
/// 客服界面（CustomerService/CustomerService，设置界面打开），关闭按钮返回
/// </summary>
public class CustomerService : UIBaseWindow
{
    private GameObject closeBtn;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        EventTriggerListener.OnClickAddListener(closeBtn, () =>
        {
            AudioManager.instance.PlayEffect(SoundType.Button);
            UIMainController.GetInstance().Pop();
        });
    }
}
