/*
 * Shows one role as a clickable card with icon, name and star rating, and greys the card out when
 * the player does not own the role. Awake caches the child images and hides every star, Init fills
 * the card for a role id, and a click opens the Role window for that role. While the object is
 * enabled, it listens for role level-up and role purchase events and redraws the stars or the grey
 * state when they arrive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//解锁技能界面用的角色展示物体
public class RoleSkillUnlockRole : MonoBehaviour, EventListener
{
    private Image Image_Icon;                                   //头像
    private GameObject roleBtn;                                 //角色的按钮
    private Transform starParent;                               //星星父物体
    private List<Image> starList = new List<Image>();          //星星们
    private RoleItem roleitem;                                  //角色数据
    private Text roleName;                                      //角色名字
    private int roelId;                                         //角色的ID
    private Image Image_IconBg;                                 //角色的图片背景；

    private void Awake()
    {
        Image_Icon = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Icon");
        roleBtn = this.gameObject;
        Image_IconBg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_IconBg");

        starParent = GameUtility.FindDeepChild(this.gameObject, "StarParent");
        roleName = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Rolename");

        // Stars start hidden. Init and OnRoleLevelUp turn on the first roleLevel of them.
        foreach (Transform child in starParent.transform)
        {
            starList.Add(child.GetComponent<Image>());
            child.GetComponent<Image>().enabled = false;
        }
        EventTriggerListener.OnClickAddListener(roleBtn, OnclickRole);

    }

    /// <summary>
    /// All stars are reset first, so a card reused for a lower-level role shows no leftover stars.
    /// An unknown id leaves icon, name and roleitem as they were, but the grey state is still set
    /// from ownership.
    /// </summary>
    public void Init(int roleID)                                                 //初始化
    {
        foreach (Image childImg in starList)
        {
            childImg.enabled = false;
        }
        roelId = roleID;
        if (RoleManager.GetInstance().AllRoleItem.ContainsKey(roleID))              //如果Key  值有对应的角色ID值 
        {
            roleitem = RoleManager.GetInstance().AllRoleItem[roleID];
            Image_Icon.sprite = UIResourceManager.GetInstance().GetRoleSprite(roleitem.roleInfo.name);
            roleName.text = roleitem.roleInfo.human_name;
            // Example: roleLevel 3 enables starList entries 0 to 2. StarParent needs at least
            // roleLevel children, or the index throws.
            for (int i = 0; i < roleitem.roleInfo.roleLevel; i++)               //星级
            {
                starList[i].enabled = true;
            }
        }
        if (GamePlayData.GetInstance().GetOwnRoleList().Contains(roelId))
        {
            Image_Icon.material = null;
            Image_IconBg.material = null;
        }
        else                                                                        //否则用灰材质
        {
            Image_Icon.material = UIResourceManager.GrayscaleMaterial;
            Image_IconBg.material = UIResourceManager.GrayscaleMaterial;
        }

    }
    /// <summary>
    /// Handler for event_buy_role. The bought role's id counts as owned without consulting the
    /// own-role list, so the card brightens as soon as its own purchase is announced. Any other id
    /// only re-checks ownership.
    /// </summary>
    private void DealRoleSprite(int roleID)
    {
        if (roleID == roelId || GamePlayData.GetInstance().GetOwnRoleList().Contains(roelId))
        {
            Image_Icon.material = null;
            Image_IconBg.material = null;
        }
        else                                                                        //否则用灰材质
        {
            Image_Icon.material = UIResourceManager.GrayscaleMaterial;
            Image_IconBg.material = UIResourceManager.GrayscaleMaterial;
        }
    }

    private void OnclickRole()                                                   //点击角色
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Does nothing for a card whose id had no role data, since roleitem then stays null.
        if (roleitem != null)
        {
            RoleManager.GetInstance().RecoveryAllRole();
            UIMainController.GetInstance().Push(global::UIType.Role);
            UIWindowManager.GetInstance().GetWindow(global::UIType.Role).GetComponent<Role>().Init(roleitem.roleInfo.id, false);
            if (roleitem != null)
            {
                DataAnalysisHelper.SkillRoleClick(roleitem.roleInfo.human_name);
            }

        }
    }
    #region 事件注册
    /// <summary>
    /// Listeners exist only while the card is enabled, so hidden cards do not react to level-up or
    /// purchase events. OnDisable removes the same pair.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_role_level_up", OnRoleLevelUp);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_buy_role", DealRoleSprite);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_role_level_up", OnRoleLevelUp);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_buy_role", DealRoleSprite);
    }
    #endregion

    /// <summary>
    /// 角色升级
    /// </summary>
    private void OnRoleLevelUp(int roleID)
    {
        foreach (Image childImg in starList)
        {
            childImg.enabled = false;
        }
        if (roleitem == null)
        {
            return;
        }
        for (int i = 0; i < roleitem.roleInfo.roleLevel; i++)               //星级
        {
            starList[i].enabled = true;
        }
    }
}
