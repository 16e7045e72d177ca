/*
 * Drives the detail panel for one selected RoleItem. Init must run first because it stores the
 * Role panel that ChangeSelectedRole and the buttons call back into. ChangeSelectedRole swaps the
 * Spine data, material and skin, tints the model, and refreshes the get-way text, stars and rune
 * count, then asks Role to redraw its pentacle. The level-up and buy buttons act on showRoleItem
 * through HTTP requests. On success they update GamePlayData, fire events and push follow-up
 * windows. The attribute button only opens RoleSkillInfoShow.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色界面里正在显示的角色信息（RoleInfoShow）：人物模型（未拥有为黑色）、名字、描述、星级、
/// 升级需要的符文、获得方式（到了解锁等级的金币、钻石角色有购买按钮），五项属性的雷达图（Role.ChangePentacleOfRoleItem）；属性按钮打开角色属性界面
/// </summary>
public class RoleInfoShow : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the newest panel. OnDestroy clears it only while it still refers to that
    /// object, so destroying an older panel leaves a newer panel's reference in place.
    /// </summary>
    public static RoleInfoShow instacne;

    [HideInInspector]
    public SkeletonAnimation player_Self;

    private Role rolePanel;
    private RoleItem showRoleItem;

    private Text roleNameTxt;
    private Text roleDesTxt;
    private Text getWayTxt;
    private Image costTypeImage;
    private Image runeImage;
    private Text runeNumTxt;
    private Transform starParent;
    /// <summary>
    /// Holds one Image per child of RoleLevelStar, in hierarchy order; UpdateRuneThings shows the
    /// first roleLevel of them.
    /// </summary>
    private List<Image> roleLevelStarList = new List<Image>();
    private GameObject attributeBtn;
    private GameObject levelUpBtn;
    private GameObject buyBtn;

    void Awake()
    {
        instacne = this;
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(gameObject, "Player_Self");
        roleNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RoleName");
        roleDesTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RoleDes");
        getWayTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-GetWay");
        costTypeImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-CostType");
        runeImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Rune");
        runeNumTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RuneNum");
        starParent = GameUtility.FindDeepChild(gameObject, "RoleLevelStar");
        foreach (Transform star in starParent)
        {
            roleLevelStarList.Add(star.GetComponent<Image>());
        }
        attributeBtn = GameUtility.FindDeepChild(gameObject, "Button-Attribute").gameObject;
        EventTriggerListener.OnClickAddListener(attributeBtn, OnClickAttributeBtn);
        levelUpBtn = GameUtility.FindDeepChild(gameObject, "Button-LevelUp").gameObject;
        EventTriggerListener.OnClickAddListener(levelUpBtn, OnClickLevelUpBtn);
        buyBtn = GameUtility.FindDeepChild(gameObject, "Button-Buy").gameObject;
        EventTriggerListener.OnClickAddListener(buyBtn, OnClickBuyBtn);
    }

    void OnDestroy()
    {
        if (instacne == this)
        {
            instacne = null;
        }
    }

    public void Init(Role rolePanel, RoleItem roleItem)
    {
        this.rolePanel = rolePanel;
        // The panel is stored first because ChangeSelectedRole ends by calling
        // rolePanel.ChangePentacleOfRoleItem.
        ChangeSelectedRole(roleItem.roleInfo.id, roleItem);
    }

    /// <summary>
    /// 显示角色
    /// </summary>
    public void ChangeSelectedRole(int roleId, RoleItem roleItem)
    {
        // This is stored before the helpers run, since ShowGetWay, UpdateRuneThings and
        // SetMaterialColor all read showRoleItem.
        showRoleItem = roleItem;
        RoleInfo roleInfo = roleItem.roleInfo;

        roleNameTxt.text = roleInfo.human_name;
        roleDesTxt.text = roleInfo.describute;

        //人物模型
        player_Self.skeletonDataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleInfo.name);
        player_Self.gameObject.GetComponent<Renderer>().material = UIResourceManager.GetInstance().GetRoleMaterial(roleInfo.name);
        player_Self.initialSkinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleInfo.name);
        // Initialize(true) rebuilds the skeleton with the new asset and skin, and SetMaterialColor
        // runs after it so the tint reaches the renderer's current materials.
        player_Self.Initialize(true);
        SetMaterialColor();

        ShowGetWay();
        UpdateRuneThings();
        rolePanel.ChangePentacleOfRoleItem(roleItem);
    }

    //获得方式：已拥有；金币、钻石购买（价格、解锁等级）；其它方式
    void ShowGetWay()
    {
        RoleInfo roleInfo = showRoleItem.roleInfo;
        // The cost icon and buy button start hidden so the previous role's state does not carry
        // over; only the coin or diamond branch turns them back on.
        costTypeImage.gameObject.SetActive(false);
        buyBtn.SetActive(false);
        if (showRoleItem.IsBought)
        {
            getWayTxt.text = "已拥有";
            return;
        }
        if (roleInfo.buyRoleCostType == ShopItemType.Coin || roleInfo.buyRoleCostType == ShopItemType.Diamond)
        {
            costTypeImage.gameObject.SetActive(true);
            costTypeImage.sprite = UIResourceManager.GetInstance().GetCurrencyTypeSprite(roleInfo.buyRoleCostType);
            getWayTxt.text = roleInfo.price.ToString();
            // With price 500, unlockLevel 10 and player level 8, the text is "500" followed by
            // "10级解锁" and there is no buy button. At player level 10 the button shows and the text
            // is only the price.
            if (roleInfo.unlockLevel > GamePlayData.GetInstance().PlayerLevel)
            {
                getWayTxt.text += "\n" + roleInfo.unlockLevel + "级解锁";
            }
            buyBtn.SetActive(roleInfo.unlockLevel <= GamePlayData.GetInstance().PlayerLevel);
            return;
        }
        // Roles obtained any other way show only 未拥有, with no price and no button.
        getWayTxt.text = "未拥有";
    }

    /// <summary>
    /// 星级和升级需要的符文（角色升级、得到符文后刷新）
    /// </summary>
    public void UpdateRuneThings()
    {
        if (showRoleItem == null)
        {
            return;
        }
        RoleInfo roleInfo = showRoleItem.roleInfo;
        for (int i = 0; i < roleLevelStarList.Count; i++)
        {
            // Star i shows while i < roleLevel, so level 2 lights stars 0 and 1.
            roleLevelStarList[i].gameObject.SetActive(i < roleInfo.roleLevel);
        }

        runeImage.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("Rune" + roleInfo.roleType);
        int runeNum = RoleManager.GetInstance().GetRuneNumOfRoleType(roleInfo.roleType);
        //已拥有、未满级的角色可以用符文升级
        levelUpBtn.SetActive(showRoleItem.IsBought && roleInfo.roleLevel < 3);
        if (roleInfo.roleLevel >= 3)
        {
            runeNumTxt.text = "已满级";
        }
        else
        {
            // With 4 runes owned, level 1 and runeTwo 10, the text reads "4/10".
            runeNumTxt.text = runeNum + "/" + GetLevelUpNeedRuneNum(roleInfo);
        }
    }

    int GetLevelUpNeedRuneNum(RoleInfo roleInfo)
    {
        switch (roleInfo.roleLevel)
        {
            case 0:
                return roleInfo.runeOne;
            case 1:
                return roleInfo.runeTwo;
            // Level 2 lands here, and so does any level not matched above, since UpdateRuneThings
            // never calls this at level 3 or more.
            default:
                return roleInfo.runeThree;
        }
    }

    /// <summary>
    /// 人物颜色：已拥有为原色，未拥有为黑色
    /// </summary>
    public void SetMaterialColor()
    {
        if (showRoleItem == null)
        {
            return;
        }
        Color color = showRoleItem.IsBought ? Color.white : Color.black;
        // Renderer.materials returns per-renderer material instances, so the tint of white for
        // owned and black for unowned does not spread to other renderers that share the material.
        foreach (Material material in player_Self.gameObject.GetComponent<Renderer>().materials)
        {
            material.SetColor("_Color", color);
        }
    }

    /// <summary>
    /// 用符文升级角色：成功后刷新星级、符文、大厅技能槽，打开升级界面（解锁了新技能时接着显示新技能）
    /// </summary>
    void OnClickLevelUpBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // The clicked item is captured now, so the callback upgrades that role even if another
        // role is selected before the reply arrives.
        RoleItem roleItem = showRoleItem;
        // This copy is taken before the request; after success, newSkills holds the ids in the
        // current list that are missing from this copy, and they are passed to RoleLevelUp.
        List<int> oldSkills = new List<int>(GamePlayData.GetInstance().GelPlayerRoleSkills());
        BrareRa.HttpHelper.RoleLevelUp(roleItem.roleInfo.id, r_data =>
        {
            if (r_data.code != 301)
            {
                GameUtility.GetInstance().CreateDoMoveTips(BrareRa.HttpHelper.LogError(r_data));
                return;
            }
            List<int> newSkills = GamePlayData.GetInstance().GelPlayerRoleSkills().FindAll(id => !oldSkills.Contains(id));
            RoleManager.GetInstance().UpdateRoleItemRune(roleItem, roleItem.roleInfo.roleLevel, roleItem.roleInfo.propSlotNum);
            rolePanel.ChangePentacleOfRoleItem(roleItem);
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>("event_role_level_up", roleItem.roleInfo.id);
            UIMainController.GetInstance().Push(UIType.RoleLevelUp);
            UIWindowManager.GetInstance().GetWindow(UIType.RoleLevelUp).GetComponent<RoleLevelUp>().Init(roleItem, newSkills);
        });
    }

    /// <summary>
    /// 用金币、钻石购买角色：成功后加入已拥有的角色，刷新角色界面，显示获得的角色；金币、钻石不足时同商店购买一样提示并打开商店
    /// </summary>
    void OnClickBuyBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        RoleInfo roleInfo = showRoleItem.roleInfo;
        BrareRa.HttpHelper.BuyRole(roleInfo.id, r_data =>
        {
            // 700 is the buy success code; every other code goes to ShopItem.DealNotEnoughMoney.
            if (r_data.code != 700)
            {
                ShopItem.DealNotEnoughMoney(r_data.code);
                return;
            }
            GamePlayData.GetInstance().AddNewHaveRole(roleInfo.id);
            rolePanel.Init(roleInfo.id);
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>(EventSystemDefine.EventBuyRole, roleInfo.id);
            rolePanel.OnBuySuccess(roleInfo.human_name);
        });
    }

    void OnClickAttributeBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.RoleSkillInfoShow);
        UIWindowManager.GetInstance().GetWindow(UIType.RoleSkillInfoShow).GetComponent<RoleSkillInfoShow>().Init(showRoleItem);
    }
}
