/*
 * Shows the role just obtained and closes on the confirm button. Init(int) takes a role id;
 * Init(Role, string) comes from the role screen, and that panel is told on close so it can restore
 * its role clicks.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获得角色界面（Shop/BuySuccess）：开箱、赠送、购买得到新角色时显示角色头像和名字，确定关闭
/// </summary>
public class BuySuccess : UIBaseWindow
{
    private Image roleImage;
    private Text roleNameTxt;
    private GameObject sureBtn;
    private Role rolePanel;

    void Awake()
    {
        roleImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Role");
        roleNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RoleName");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
    }

    /// <summary>
    /// 得到角色roleId
    /// </summary>
    public void Init(int roleId)
    {
        // Clears any panel left from a previous showing, so closing this one does not call back
        // into it.
        rolePanel = null;
        // Throws if roleId is not in AllRoleInfoDic.
        RoleInfo roleInfo = GamePlayData.GetInstance().AllRoleInfoDic[roleId];
        roleImage.sprite = UIResourceManager.GetInstance().GetRoleSprite(roleInfo.name);
        roleNameTxt.text = roleInfo.human_name;
        AudioManager.instance.PlayEffect(SoundType.Sound_ShopBuySuccess);
    }

    /// <summary>
    /// 角色界面里买到角色：关闭时恢复角色界面人物的点击
    /// </summary>
    public void Init(Role rolePanel, string roleName)
    {
        this.rolePanel = rolePanel;
        roleNameTxt.text = roleName;
        foreach (RoleInfo roleInfo in GamePlayData.GetInstance().AllRoleInfoDic.Values)
        {
            // Matched by display name, and the first match wins. With no match, the sprite from
            // the previous showing stays.
            if (roleInfo.human_name == roleName)
            {
                roleImage.sprite = UIResourceManager.GetInstance().GetRoleSprite(roleInfo.name);
                break;
            }
        }
        AudioManager.instance.PlayEffect(SoundType.Sound_ShopBuySuccess);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
        if (rolePanel != null)
        {
            rolePanel.OnclickBuySuccessBtn();
            // Cleared so the panel is notified only once.
            rolePanel = null;
        }
    }
}
