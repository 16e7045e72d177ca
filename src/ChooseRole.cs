/*
 * Fills the role screen's scroll list with role cards from RoleManager. Cards are chosen by level
 * category, by state under all roles, or by single level, optionally narrowed to owned roles.
 * Every view change goes through ShowRoleItems, which returns all cards to RoleManager, then
 * filters, sorts and reparents the chosen ones. It also remembers the unfiltered list so the
 * owned-only toggle can refilter it. Clicking a card highlights it and, when owned, makes it the
 * deployed role in GamePlayData and swaps the hall model. The Role panel is told of every click.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色界面的角色列表（滚动区域ChooseScrollRect/ViewPoint/ChooseRolePanel）：
/// 按等级分类、"所有角色"下的筛选状态、具体等级、只看已拥有显示角色卡片（RoleManager里的RoleItem）；
/// 点击卡片显示该角色，已拥有的角色同时选为出战角色（关闭角色界面时保存到服务器）
/// </summary>
public class ChooseRole : MonoBehaviour
{
    private Role rolePanel;
    private Transform chooseRolePanel;

    //当前等级分类、"所有角色"的筛选状态
    private LevelClassification nowLvC = LevelClassification.NULL;
    private WhileAllchooseState nowChooseState = WhileAllchooseState.All;
    //当前分类下的角色
    private List<RoleItem> nowRoleItemList = new List<RoleItem>();
    //只显示已拥有的角色
    private bool isOnlyOwnRole;
    //正在显示的角色
    private RoleItem showRoleItem;

    void Awake()
    {
        chooseRolePanel = GameUtility.FindDeepChild(gameObject, "ChooseRolePanel");
    }

    /// <summary>
    /// 初始化角色卡片的拥有、出战状态
    /// </summary>
    public void Init(Role rolePanel, List<int> ownRoleIdList, List<RoleItem> allRoleItemList, int needShowRoleId, LevelClassification lvc)
    {
        this.rolePanel = rolePanel;
        int selectedId = GamePlayData.GetInstance().SelectedPlayerID;
        // Resets each card's owned and deployed flags from the given ids, and clears every
        // highlight before any card is shown.
        foreach (RoleItem item in allRoleItemList)
        {
            item.ChooserRoleS = this;
            item.IsBought = ownRoleIdList.Contains(item.roleInfo.id);
            item.IsSelected = item.roleInfo.id == selectedId;
            item.SetSelectedState(false);
        }
        // Throws if needShowRoleId has no card. This card gets the highlight once the list is
        // shown.
        showRoleItem = RoleManager.GetInstance().AllRoleItem[needShowRoleId];
        // Taken from the toggle's current state, so the first ShowRoleItems filters consistently
        // with it.
        isOnlyOwnRole = rolePanel.ownRoleToggle.isOn;
        rolePanel.RoleScrollRectInit();
        if (lvc != LevelClassification.NULL)
        {
            InitEachLevelClassification(lvc);
        }
        else
        {
            //再次打开角色界面：分类toggle没有变化时不会回调，按上次的分类重新放入卡片
            ShowRoleItems(nowRoleItemList);
        }
    }

    /// <summary>
    /// 按等级分类显示（所有角色、特殊角色、等级段）
    /// </summary>
    public void InitEachLevelClassification(LevelClassification lvc)
    {
        nowLvC = lvc;
        switch (lvc)
        {
            // NULL returns before the level toggles are rebuilt.
            case LevelClassification.NULL:
                return;
            case LevelClassification.AllRole:
                ShowRoleItems(GetRoleItemListByChooseState(nowChooseState));
                break;
            case LevelClassification.Special_NoLevelComelete:
                ShowRoleItems(RoleManager.GetInstance().GetRoleItemListBySpecial());
                break;
            default:
                ShowRoleItems(RoleManager.GetInstance().GetRoleItemListByLevelClassification(lvc));
                break;
        }
        //所有角色：筛选状态toggle；等级段："全部"和各个等级toggle
        rolePanel.ToInstantinateLevelToggle(lvc);
    }

    /// <summary>
    /// "所有角色"下按状态显示：全部、已拥有、已解锁、未解锁
    /// </summary>
    public void InitWhileAllchooseState(WhileAllchooseState state)
    {
        nowChooseState = state;
        ShowRoleItems(GetRoleItemListByChooseState(state));
    }

    /// <summary>
    /// 显示等级段里某一等级解锁的角色
    /// </summary>
    public void InitEachLevel(LevelClassification lvc, int level)
    {
        List<RoleItem> lvcRoleItemList = RoleManager.GetInstance().GetRoleItemListByLevelClassification(lvc);
        ShowRoleItems(RoleManager.GetInstance().GetRoleItemListByLevel(lvcRoleItemList, level));
    }

    /// <summary>
    /// 只看已拥有的角色
    /// </summary>
    public void OnOwnRoleToggleValueChanged(bool isOn)
    {
        isOnlyOwnRole = isOn;
        ShowRoleItems(nowRoleItemList);
    }

    /// <summary>
    /// 点击角色卡片：显示该角色，已拥有的选为出战角色
    /// </summary>
    public void OnChangeRole(int roleId, RoleItem roleItem)
    {
        if (showRoleItem != null)
        {
            showRoleItem.SetSelectedState(false);
        }
        showRoleItem = roleItem;
        roleItem.SetSelectedState(true);

        // Unowned cards are only shown. Clicking the role already deployed changes nothing but the
        // highlight.
        if (roleItem.IsBought && roleId != GamePlayData.GetInstance().SelectedPlayerID)
        {
            SelectRole(roleItem);
        }
        rolePanel.ChangeSelectedRole(roleId, roleItem);
    }

    //选为出战角色，大厅里的人物模型随之更换
    void SelectRole(RoleItem roleItem)
    {
        RoleItem oldItem;
        // TryGetValue skips the clearing when the previously deployed id has no card.
        if (RoleManager.GetInstance().AllRoleItem.TryGetValue(GamePlayData.GetInstance().SelectedPlayerID, out oldItem))
        {
            oldItem.IsSelected = false;
            oldItem.State = RoleState.UnSelected;
        }
        GamePlayData.GetInstance().SelectedPlayerID = roleItem.roleInfo.id;
        roleItem.IsSelected = true;
        roleItem.State = RoleState.Selected;

        // The hall model is swapped only when the main interface exists; the id change is kept
        // either way.
        if (MainInterface.instance != null)
        {
            string roleName = roleItem.roleInfo.name;
            MainInterface.instance.ChangeRoleModel(UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleName),
                UIResourceManager.GetInstance().GetRoleMaterial(roleName), UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleName));
        }
    }

    List<RoleItem> GetRoleItemListByChooseState(WhileAllchooseState state)
    {
        switch (state)
        {
            case WhileAllchooseState.Owned:
                return RoleManager.GetInstance().GetRoleItemListByIsHaved();
            case WhileAllchooseState.Unlock:
                return RoleManager.GetInstance().GetRoleItmeListByUnlock();
            case WhileAllchooseState.Lock:
                return RoleManager.GetInstance().GetRoleItemListByLock();
            default:
                // All roles are wrapped in a new list, so the stored nowRoleItemList is separate
                // from RoleManager's list.
                return new List<RoleItem>(RoleManager.GetInstance().GetAllRoleItemList());
        }
    }

    //把角色卡片放到列表里（其余的收回RoleManager）
    void ShowRoleItems(List<RoleItem> roleItemList)
    {
        // Stores the unfiltered list so the owned-only toggle and a reopened screen can rebuild
        // from it.
        nowRoleItemList = roleItemList;
        RoleManager.GetInstance().RecoveryAllRole();

        List<RoleItem> showList = new List<RoleItem>();
        foreach (RoleItem item in roleItemList)
        {
            // Example: with owned-only on and 10 cards of which 3 are bought, only those 3 are
            // placed back under the panel.
            if (!isOnlyOwnRole || item.IsBought)
            {
                showList.Add(item);
            }
        }
        RoleManager.GetInstance().SortRoleItemList(showList);

        foreach (RoleItem item in showList)
        {
            item.transform.SetParent(chooseRolePanel, false);
            // Moving each card to the end reproduces the sorted order in the layout.
            item.transform.SetAsLastSibling();
            item.gameObject.SetActive(true);
            item.State = item.IsSelected ? RoleState.Selected : RoleState.UnSelected;
            // Only showRoleItem is highlighted, while State mirrors the deployed flag.
            item.SetSelectedState(item == showRoleItem);
        }
    }
}
