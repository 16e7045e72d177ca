/*
 * Shows the attribute explanation window and binds its close button, which plays the click sound
 * and pops the top window from the main controller.
 */
using UnityEngine;

/// <summary>
/// 角色五项属性（雷达图）的说明界面（Role/PeekabooPentacleRuleInfo），关闭按钮返回
/// </summary>
public class PeekabooPentacleRuleInfo : UIBaseWindow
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
