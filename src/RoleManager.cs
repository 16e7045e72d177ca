/*
 * Keeps every RoleItem card in one singleton. InstantineAllRoles builds a card per RoleInfo under
 * LoadingOnce/AllRoles and stores it both by id and in an ordered list. The remaining queries
 * filter or sort that list by lock state, purchase, unlock level or cost type, using the same lock
 * rule as RoleItem.State. Rune counts and level groups are looked up from the role type letter.
 * CreateInstance must run before GetInstance returns anything, and InstantineAllRoles must run
 * before any query or RecoveryAllRole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 一些信息在roleItem里面获取
/// 初始化时 内徐赋值的逻辑函数 
/// </summary>
public class RoleManager
{

    /// <summary>
    /// Null until CreateInstance runs. Repeated CreateInstance calls keep the first instance.
    /// </summary>
    static RoleManager instance;

    public static RoleManager GetInstance()
    {
        return instance;
    }
    public static void CreateInstance()
    {
        if (instance != null)
        {
            return;
        }
        instance = new RoleManager();
    }

    //暂时废弃
    public bool isCreateAllRole = true;


    public Dictionary<int, RoleItem> AllRoleItem = new Dictionary<int, RoleItem>();

    List<RoleItem> allRoleItemList = new List<RoleItem>();

    /// <summary>
    /// The prefab is loaded when the singleton is constructed inside CreateInstance.
    /// </summary>
    RoleItem roleItem = Resources.Load<RoleItem>("UIInterface/Role/RoleItem");

    GameObject allRoles;

    //点击所有角色 显示所有角色
    public void InstantineAllRoles()
    {
        allRoles = GameObject.Find("LoadingOnce/AllRoles");
        Debug.Log(allRoles.name);
        foreach (RoleInfo roleInfo in GamePlayData.GetInstance().AllRoleInfoDic.Values)
        {
            // Each card is parented without keeping world position, and its local transform is
            // reset, so it sits at the AllRoles origin.
            RoleItem roleItemTemp = GameObject.Instantiate(roleItem);

            //分清空间
            roleItemTemp.gameObject.transform.SetParent(allRoles.transform, false);
            roleItemTemp.transform.localPosition = Vector3.zero;
            roleItemTemp.transform.localScale = Vector3.one;
            roleItemTemp.transform.localEulerAngles = Vector3.zero;
            roleItemTemp.Init(roleInfo);
            // Dictionary.Add throws on an id already present, so this method can only run once per
            // manager.
            AllRoleItem.Add(roleInfo.id, roleItemTemp);

            allRoleItemList.Add(roleItemTemp);
        }
        // The list starts ordered by RoleInfo.index. SortRoleList or SortRoleItemList reorder it
        // later.
        SortRoleListByIndex();
    }



    //更新角色信息
    public void UpdateRoleInfo()
    {

        foreach (RoleItem roleItem in allRoleItemList)
        {
            // Cards keep their models because Init loads the skeleton only once. A missing id in
            // AllRoleInfoDic throws KeyNotFoundException.
            roleItem.Init(GamePlayData.GetInstance().AllRoleInfoDic[roleItem.roleInfo.id]);

        }
    }

    void SortRoleListByIndex()
    {
        allRoleItemList.Sort(delegate (RoleItem temp1, RoleItem temp2)
        {
            return temp1.roleInfo.index.CompareTo(temp2.roleInfo.index);
        });
    }

    //排序处理
    public void SortRoleList()
    {
        allRoleItemList.Sort(delegate (RoleItem temp1, RoleItem temp2)
        {

            // Weights of 4, 2 and 1 on three comparisons whose signs are -1, 0 or 1 make cost type
            // decide first, then price, then id. Each higher term outweighs the sum of those below
            // it. Example: same cost type, lower price and higher id gives -2 + 1 = -1, so the
            // cheaper role comes first.
            return ((int)temp1.roleInfo.buyRoleCostType).CompareTo((int)temp2.roleInfo.buyRoleCostType) * 4
                + (temp1.roleInfo.price).CompareTo(temp2.roleInfo.price) * 2
                + (temp1.roleInfo.id).CompareTo(temp2.roleInfo.id);
        });

    }

    public List<RoleItem> SortRoleItemList(List<RoleItem> needSortRoleItemList)

    {
        needSortRoleItemList.Sort(delegate (RoleItem x, RoleItem y)

        {
            // The weighted sum is sorted ascending and then reversed, so larger sums come first.
            // Example: two cards differing only in IsBought give the bought one +16, so after
            // Reverse it leads. Because unlockLevel is subtracted, lower unlock levels come
            // earlier after Reverse, and a higher ShowIndex comes before a lower one.
            return (x.IsSelected.CompareTo(y.IsSelected)) * 18
            + (x.IsBought.CompareTo(y.IsBought)) * 16
            - (x.roleInfo.unlockLevel.CompareTo(y.roleInfo.unlockLevel)) * 8
            + (x.ShowIndex.CompareTo(y.ShowIndex));
        });
        needSortRoleItemList.Reverse();

        // The argument list is sorted in place and returned, not copied.
        return needSortRoleItemList;
    }








    //获得角色列表
    public List<RoleItem> GetAllRoleItemList()
    {
        return allRoleItemList;
    }

    //根据等级分类获得该等级的角色列表
    public List<RoleItem> GetRoleItemListByLevelClassification(LevelClassification LvC)
    {
        List<RoleItem> lvRoleList = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {
            if (role.roleInfo.lvC == LvC)
            {
                lvRoleList.Add(role);
            }
        }
        return lvRoleList;
    }

    //富集已购买
    public List<RoleItem> GetRoleItemListByIsHaved()
    {
        List<RoleItem> isHavedRoleList = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {
            if (role.IsBought)
            {
                isHavedRoleList.Add(role);
            }
        }
        return isHavedRoleList;
    }

    //富集解锁
    public List<RoleItem> GetRoleItmeListByUnlock()
    {
        List<RoleItem> isUnlockingRoleList = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {
            // A role counts as unlocked when the player level reaches its unlockLevel, or when it
            // is sold for something other than Coin or Diamond. Bought roles are then appended,
            // skipping any already in the list.
            if (role.roleInfo.unlockLevel <= GamePlayData.GetInstance().PlayerLevel)
            {
                    isUnlockingRoleList.Add(role);
              
            }
            else
            {
                if (role.roleInfo.buyRoleCostType != ShopItemType.Coin &&
                   role.roleInfo.buyRoleCostType != ShopItemType.Diamond)
                {
                    isUnlockingRoleList.Add(role);
                }
            }
        }

        foreach (RoleItem role in allRoleItemList)
        {
            if (role.IsBought == true)
            {
                if (!isUnlockingRoleList.Contains(role))
                {
                    isUnlockingRoleList.Add(role);
                }
            }
        }
        return isUnlockingRoleList;
    }

    //富集现有等级
    public List<RoleItem> GetRoleItemListByNowLevel(int nowLevel)
    {
        List<RoleItem> isLevelingRoleList = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {
            if (role.roleInfo.unlockLevel == nowLevel)
            {
                isLevelingRoleList.Add(role);
            }
        }
        return isLevelingRoleList;
    }

    //富集未解锁
    public List<RoleItem> GetRoleItemListByLock()
    {
        List<RoleItem> isLoccingRoleList = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {
            // Uses the same lock test as RoleItem.State: unlock level above the player level, not
            // bought, and sold for Coin or Diamond.
            if (role.roleInfo.unlockLevel > GamePlayData.GetInstance().PlayerLevel &&
                    role.IsBought == false)
            {
                if (role.roleInfo.buyRoleCostType == ShopItemType.Coin ||
                    role.roleInfo.buyRoleCostType == ShopItemType.Diamond)
                {
                    isLoccingRoleList.Add(role);
                }
            }
        }
        return isLoccingRoleList;
    }

    //根根角色等级富集角色列表
    public List<RoleItem> GetRoleItemListByLevel(List<RoleItem> roleItemList, int level)
    {


        List<RoleItem> roleItemOfLevel = new List<RoleItem>();
        foreach (RoleItem role in roleItemList)
        {
            // Filters the given list rather than the full one, keeping its order.
            if (role.roleInfo.unlockLevel == level)
            {
                roleItemOfLevel.Add(role);
            }

        }
        return roleItemOfLevel;
    }

    public List<RoleItem> GetRoleItemListBySpecial()
    {
        List<RoleItem> roleItemOfSpecial = new List<RoleItem>();
        foreach (RoleItem role in allRoleItemList)
        {

            // Keeps roles whose cost type is neither Coin nor Diamond, the same group
            // GetRoleItmeListByUnlock treats as always unlocked.
            if (role.roleInfo.buyRoleCostType != ShopItemType.Coin &&
                role.roleInfo.buyRoleCostType != ShopItemType.Diamond)
            {
                roleItemOfSpecial.Add(role);
            }
        }

        return roleItemOfSpecial;
    }





    //关卡对应角色等级分类方式 硬性
    public LevelClassification GetRoleLevelClassificationByLevel(int level)
    {
        LevelClassification tempLvC = LevelClassification.NULL;
        // Levels map in bands of six: 1 to 6, 7 to 12, 13 to 18, 19 to 24, then 25 to 230. A level
        // of 0 or below gives Special_NoLevelComelete, and anything above 230 stays NULL. Example:
        // level 14 returns LevelEleven_LevelFifteen.
        if (level >= 1 && level <= 6)
        {
            tempLvC = LevelClassification.LevelOne_LevelFive;
        }
        else if (level >= 7 && level <= 12)
        {
            tempLvC = LevelClassification.LevelSix_LevelTen;
        }
        else if (level >= 13 && level <= 18)
        {
            tempLvC = LevelClassification.LevelEleven_LevelFifteen;
        }
        else if (level >= 19 && level <= 24)
        {
            tempLvC = LevelClassification.LevelSixteen_LevelTwenty;
        }
        else if (level >= 25 && level <= 230)
        {
            tempLvC = LevelClassification.LevelTwenty_One_LevelTwenty_Five;
        }
        else if (level <= 0)
        {
            tempLvC = LevelClassification.Special_NoLevelComelete;
        }

        return tempLvC;
    }

    public int GetRuneNumOfRoleType(string roleType)
    {
        int getRuneNum = 0;
        // Unmatched types, null included, return 0 runes.
        switch (roleType)
        {
            case "A":
                getRuneNum = GamePlayData.GetInstance().Rune_A_Number;
                break;
            case "B":
                getRuneNum = GamePlayData.GetInstance().Rune_B_Number;
                break;
            case "C":
                getRuneNum = GamePlayData.GetInstance().Rune_C_Number;
                break;
            case "D":
                getRuneNum = GamePlayData.GetInstance().Rune_D_Number;
                break;
            case "S":
                getRuneNum = GamePlayData.GetInstance().Rune_S_Number;
                break;
            case "R":
                getRuneNum = GamePlayData.GetInstance().Rune_R_Number;
                break;
        }

        return getRuneNum;
    }

    //设置对应的等级
    public LevelClassification GetLevelClassicLevel(string roleType)
    {
        // Unmatched types keep AllRole.
        LevelClassification tempLvC = LevelClassification.AllRole;
        switch (roleType)
        {
            case "A":
                tempLvC = LevelClassification.LevelOne_LevelFive;
                break;
            case "B":
                tempLvC = LevelClassification.LevelSix_LevelTen;
                break;
            case "C":
                tempLvC = LevelClassification.LevelEleven_LevelFifteen;
                break;
            case "D":
                tempLvC = LevelClassification.LevelSixteen_LevelTwenty;
                break;
            case "S":
                tempLvC = LevelClassification.Special_NoLevelComelete;
                break;
            case "R":
                tempLvC = LevelClassification.LevelTwenty_One_LevelTwenty_Five;
                break;
        }
        return tempLvC;
    }

    //更换某个角色的卡片信息
    public void UpdateRoleItemRune(RoleItem roleItem, int roleLevel, int rolePropSplotNum)
    {
        // Writes straight into the RoleInfo held by the card, then refreshes this card's stars and
        // hint, and any info or main screen instance that exists.
        roleItem.roleInfo.roleLevel = roleLevel;
        roleItem.roleInfo.propSlotNum = rolePropSplotNum;
        roleItem.UpdateRoleStarState();
        if (RoleInfoShow.instacne != null)
        {
            RoleInfoShow.instacne.UpdateRuneThings();
        }
        if (MainInterface.instance != null)
        {
            MainInterface.instance.inmainRoleSkillSplot.UpdateSkillSplot();
        }

    }

    public void RecoveryAllRole()
    {
        // Iterates the dictionary, so every created card is returned to AllRoles and hidden.
        // allRoles is set only by InstantineAllRoles.
        foreach (RoleItem roleitem in AllRoleItem.Values)
        {
            roleitem.gameObject.transform.SetParent(allRoles.transform, false);
            roleitem.gameObject.SetActive(false);
        }
    }
}
