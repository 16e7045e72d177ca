/*
 * Drives the window where the player picks a skill for one slot of a role. UpdateOrInitSkill
 * builds a pool of item views once, one per skill table entry, then on every call splits them into
 * owned and not-owned groups, sorts them and moves them under two grids. It then picks a starting
 * selection and calls DealPosition to size the scroll content. Each EquipSkillItem reports its
 * selection back through the static instance to ChooseEqipSkillItem, which fills the detail panel
 * and decides which button shows. The equip button sends role id, skill id and slot index to the
 * server and closes the window on success.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BrareRa;
using System;

public class EquipSkill : UIBaseWindow {
    /// <summary>
    /// Set in Awake. EquipSkillItem calls back through it whenever an item turns on, so this window
    /// must have woken before any item is selected.
    /// </summary>
    public static EquipSkill instance;

    GameObject closeBtn;

    Dictionary<int, GameSQLData.Skill> allSkills;
    List<GameSQLData.Skill> unLockSkillList = new List<GameSQLData.Skill>();
    List<GameSQLData.Skill> lockSkillList = new List<GameSQLData.Skill>();
    List<int> ownSkillsList = new List<int>();
    /// <summary>
    /// Guards the one-time creation of the item pool in UpdateOrInitSkill.
    /// </summary>
    bool isCreateSkillitems;
    /// <summary>
    /// Pool with one item per skill table entry. Entry i is reused for the i-th skill in the
    /// table's enumeration order on every call.
    /// </summary>
    List<EquipSkillItem> skillItems = new List<EquipSkillItem>();
    List<EquipSkillItem> unLockSkillItems = new List<EquipSkillItem>();
    List<EquipSkillItem> lockSkillItems = new List<EquipSkillItem>();
    GameObject equipSkillItemPrefab;
    GameObject unLockItemParent;
    GameObject lockItemParent;
    GameObject SkillsParent;
    Image skillIcon;
    Text skillDes;
    GameObject equipSKillBtn;
    GameObject checkBtn;
    EquipSkillItem selectedEquipSkillItem;
    Image LockSkillGroupBg, LockSkillBg;
    ToggleGroup toggleGroup;
    RoleItem roleItem;
    /// <summary>
    /// Slot in the role's skill list being edited. It is used to read the slot's current skill and
    /// is sent with the equip request.
    /// </summary>
    int skillIndex;
    /// <summary>
    /// Starting y of the not-owned grid. DealPosition captures it once and subtracts it into that
    /// section's height.
    /// </summary>
    private float lockPositon;
    private float unLockPosition;
    Text Text_SkillName;
        

    void Awake()
    {
        instance = this;
        unLockItemParent = GameUtility.FindDeepChild(gameObject, "UnLockSkillsLayOutGroup").gameObject;
        lockItemParent = GameUtility.FindDeepChild(gameObject, "LockSkillsLayOutGroup").gameObject;
        SkillsParent = GameUtility.FindDeepChild(gameObject, "Skill").gameObject;
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;
        equipSkillItemPrefab = UIResourceManager.GetInstance().GetEquipSkillItem();
        skillIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_SkillIcon");
        skillDes = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillDes");
        equipSKillBtn = GameUtility.FindDeepChild(gameObject, "Button_Equip").gameObject;
        checkBtn = GameUtility.FindDeepChild(gameObject, "Button_Check").gameObject;
        toggleGroup = SkillsParent.GetComponent<ToggleGroup>();
        Text_SkillName = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillName");

        LockSkillGroupBg = GameUtility.FindDeepChild<Image>(gameObject, "LockSkillGroupBg");
        LockSkillBg = GameUtility.FindDeepChild<Image>(gameObject, "LockSkillBg");
        EventTriggerListener.OnClickAddListener(closeBtn, () => {
            OnClickClose();
        });
        EventTriggerListener.OnClickAddListener(equipSKillBtn, () => {
            OnClickEquipSkill();
        });
        EventTriggerListener.OnClickAddListener(checkBtn, () => {
            OnClickCheckSkill();
        });
    }
    /// <summary>
    /// Each flag turns true once its grid's starting y is captured. Later calls then keep the first
    /// value instead of a position moved by an earlier layout.
    /// </summary>
    bool lockindex;
    bool unLockIndex;
    /// <summary>
    /// The role's skillList must have an entry at skillIndex, because it is indexed further down.
    /// </summary>
    public void UpdateOrInitSkill(RoleItem roleItem, int skillIndex)
    {
        List<SkillType> skills = roleItem.roleInfo.skillList;
        ownSkillsList = GamePlayData.GetInstance().GelPlayerRoleSkills();
        this.roleItem = roleItem;
        this.skillIndex = skillIndex;
        if (!isCreateSkillitems)
        {
            allSkills = GamePlayData.GetInstance().SkillDic;
            foreach (KeyValuePair<int, GameSQLData.Skill> skill in allSkills)
            {
                GameObject skillItem = Instantiate(equipSkillItemPrefab);
                skillItem.transform.parent = this.transform;
                skillItem.gameObject.SetActive(false);
                skillItems.Add(skillItem.GetComponent<EquipSkillItem>());
            }
            isCreateSkillitems = true;
        }
        int index = 0;
        unLockSkillItems.Clear();
        lockSkillItems.Clear();
        foreach (KeyValuePair<int, GameSQLData.Skill> skill in allSkills)
        {
            // A skill counts as owned when its id is in the player's owned list. Its isGot flag is
            // written on the shared table entry, which RoleSkill also sorts by.
            if (ownSkillsList.Contains(skill.Key))
            {
                skill.Value.isGot = true;
                unLockSkillList.Add(skill.Value);
                EquipSkillItem item = skillItems[index];
                // Equipped means the role's list holds this id as a SkillType in any slot, not
                // only the slot being edited.
                bool isEquip = skills.Contains((SkillType)skill.Key);
                item.Init(skill.Value, isEquip, toggleGroup, true);
                item.gameObject.SetActive(true);
                unLockSkillItems.Add(item);
            }
            else
            {
                skill.Value.isGot = false;
                lockSkillList.Add(skill.Value);
                EquipSkillItem item = skillItems[index];
                item.Init(skill.Value, false, toggleGroup, false);
                item.gameObject.SetActive(true);
                lockSkillItems.Add(item);
            }
            index++;
        }

        // Every item goes back to the window root first. SetParent places a child last, so the
        // loops below then append items in sorted order, and the grids lay them out by that order.
        foreach (EquipSkillItem item in skillItems)
        {
            item.gameObject.transform.parent = this.transform;
        }

        // Equipped items come first, then ids run high to low. For equipped id 3 as temp1 and
        // unequipped id 5 as temp2: -1*8 + 1 = -7, so id 3 sorts first. The *8 keeps the id term
        // from outweighing the equip term.
        unLockSkillItems.Sort((EquipSkillItem temp1, EquipSkillItem temp2) => {
            return temp2.isEquip.CompareTo(temp1.isEquip) * 8 +temp2.skill.id.CompareTo(temp1.skill.id);
        });
        // The owned section's container is hidden when there is nothing to show.
        if (unLockSkillItems.Count > 0)
        {
            unLockItemParent.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            unLockItemParent.transform.parent.gameObject.SetActive(false);
        }
        if (lockSkillItems.Count > 0)
        {
            lockItemParent.transform.parent.gameObject.SetActive(true);
            LockSkillGroupBg.gameObject.SetActive(true);
            LockSkillBg.gameObject.SetActive(true);
        }
        else
        {
            lockItemParent.transform.parent.gameObject.SetActive(true);
            LockSkillGroupBg.gameObject.SetActive(false);
            LockSkillBg.gameObject.SetActive(false);
        }
        foreach (EquipSkillItem item in unLockSkillItems)
        {
            item.transform.SetParent(unLockItemParent.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localEulerAngles = Vector3.zero;
            // Every item is cleared first, so the code below turns on at most one item, and that
            // also fills the detail panel.
            item.IsOn = false;
        }
        foreach (EquipSkillItem item in lockSkillItems)
        {
            item.transform.SetParent(lockItemParent.transform);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localEulerAngles = Vector3.zero;
            item.IsOn = false;
        }
        {
            // A positive value means the slot already holds a skill, and that item is selected.
            // Otherwise the first owned, unequipped item in sorted order is selected, or failing
            // that the first not-owned item.
            if ((int)skills[skillIndex] > 0 )
            {
                foreach (EquipSkillItem unitem in unLockSkillItems)
                {
                    if (unitem.skill.id == (int)skills[skillIndex])
                    {
                        unitem.IsOn = true;
                        break;
                    }
                }
            }
            else
            {
                bool isset = false; //是否设置选中
                if (unLockSkillItems.Count > 0)
                {
                    foreach (EquipSkillItem unitem in unLockSkillItems)
                    {
                        if (!unitem.isEquip)
                        {
                            unitem.IsOn = true;
                            isset = true;
                            break;
                        }
                    }
                }
                if (lockSkillItems.Count > 0 && !isset)
                {
                    lockSkillItems[0].IsOn = true;
                }
            }
        }
        // Must run after the lists are filled, because the sizes come from their counts.
        DealPosition();
    }
    void DealPosition() {
        RectTransform unLockSkillRectParent = unLockItemParent.transform.parent.GetComponent<RectTransform>();
        RectTransform unLockRect = unLockItemParent.GetComponent<RectTransform>();
        GridLayoutGroup unLockGridLayoutGroup = unLockItemParent.GetComponent<GridLayoutGroup>();
        // Rounds up to whole rows. For 7 items in 4 columns, 7 % 4 is 3, so the result is 7 / 4 +
        // 1 = 2 rows. Zero items give 0 rows.
        int row = unLockSkillItems.Count% unLockGridLayoutGroup.constraintCount==0?unLockSkillItems.Count / unLockGridLayoutGroup.constraintCount: unLockSkillItems.Count / unLockGridLayoutGroup.constraintCount+1;
        if (!unLockIndex) {
            unLockPosition = unLockRect.anchoredPosition.y;
            unLockIndex = true;
        }
        // Section height = padding + rows of cells + gaps between rows. For padding 10 and 10,
        // cell height 100, spacing 20 and 2 rows: 20 + 200 + 20 = 240.
        unLockSkillRectParent.sizeDelta = new Vector2(unLockSkillRectParent.sizeDelta.x,
            unLockGridLayoutGroup.padding.top + unLockGridLayoutGroup.padding.bottom + unLockGridLayoutGroup.cellSize.y * row + unLockGridLayoutGroup.spacing.y*(row>0? row-1:0)
            );
        unLockSkillRectParent.anchoredPosition = new Vector2(unLockSkillRectParent.anchoredPosition.x, 0);

        RectTransform lockSkillRectParent = lockItemParent.transform.parent.GetComponent<RectTransform>();
        RectTransform lockRect = lockItemParent.GetComponent<RectTransform>();
        GridLayoutGroup lockGridLayoutGroup = lockItemParent.GetComponent<GridLayoutGroup>();
        // The not-owned row count also uses the owned grid's column count.
        int rowLock = lockSkillItems.Count % unLockGridLayoutGroup.constraintCount == 0 ? lockSkillItems.Count / unLockGridLayoutGroup.constraintCount : lockSkillItems.Count / unLockGridLayoutGroup.constraintCount + 1;
        if (!lockindex) {
            lockPositon = lockRect.anchoredPosition.y;
            lockindex = true;
        }
        lockSkillRectParent.sizeDelta = new Vector2(lockSkillRectParent.sizeDelta.x,
            -lockPositon + lockGridLayoutGroup.padding.top + lockGridLayoutGroup.padding.bottom + lockGridLayoutGroup.cellSize.y * rowLock + lockGridLayoutGroup.spacing.y * (rowLock > 0 ? rowLock - 1 : 0)
            );
        // Places the not-owned section below the owned one by the owned section's height plus a
        // fixed gap: 47 when there are no owned items, otherwise 77.
        lockSkillRectParent.anchoredPosition = new Vector2(lockSkillRectParent.anchoredPosition.x, -unLockSkillRectParent.sizeDelta.y-(unLockSkillItems.Count == 0?47:77));

        RectTransform skillRect = SkillsParent.GetComponent<RectTransform>();
        // Total scroll content height is both sections plus a fixed 97.
        skillRect.sizeDelta = new Vector2(skillRect.sizeDelta.x,lockSkillRectParent.sizeDelta.y+ unLockSkillRectParent.sizeDelta.y+97);
        LockSkillGroupBg.rectTransform.sizeDelta = new Vector2(LockSkillGroupBg.rectTransform.sizeDelta.x, lockSkillRectParent.sizeDelta.y+20);
    }
    /// <summary>
    /// Called from EquipSkillItem.IsOn. The item stored here is what the equip and check buttons
    /// act on.
    /// </summary>
    public void ChooseEqipSkillItem(EquipSkillItem item)
    {
        skillDes.text = item.skill.description;
        selectedEquipSkillItem = item;
        skillIcon.sprite = UIResourceManager.GetInstance().GetSkillIcon(item.skill.skillIcon);
        Text_SkillName.text = item.skill.name;
        // The equip button shows only for an owned skill not already equipped on this role.
        if (item.skill.isGot && !item.isEquip)
        {
            equipSKillBtn.gameObject.SetActive(true);
            checkBtn.gameObject.SetActive(false);
        }
        else
        {
            equipSKillBtn.gameObject.SetActive(false);
            checkBtn.gameObject.SetActive(true);
        }
        // This line settles the check button: it shows only for skills not owned, whatever the
        // branch above set.
        checkBtn.gameObject.SetActive(!item.skill.isGot);
    }
    /// <summary>
    /// Opens the skill list window, then, after a short delay, asks it to refresh and scroll to the
    /// selected skill.
    /// </summary>
    void OnClickCheckSkill() {
        UIMainController.GetInstance().Push(UIType.RoleSkill);
        GameUtility.GetInstance().DelayTime(0.02f, () =>
        {
            UIWindowManager.GetInstance().GetWindow(UIType.RoleSkill).GetComponent<RoleSkill>().UpdateSkillState(1, selectedEquipSkillItem.skill.id);
        });
    }
    void OnClickClose() {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
    /// <summary>
    /// The request carries the role, the selected skill and the slot index saved by
    /// UpdateOrInitSkill.
    /// </summary>
    void OnClickEquipSkill() {
        AudioManager.instance.PlayEffect(SoundType.Button);
        HttpHelper.EquipSkill(roleItem.roleInfo.id, selectedEquipSkillItem.skill.id, skillIndex, (ResponseData r_data) => 
        {
            // 301 is handled as success: the returned roles string is parsed into player data,
            // open windows are refreshed, and this window closes. 302 only logs, and any other
            // code does nothing.
            if (r_data.code == 301)
            {
                Debug.LogError("技能装备成功\t");
                string roles = (string)r_data.data["roles"];
                GamePlayData.GetInstance().DealRoleInfoMessage(roles);
                // These windows may not be open, so each refresh runs only when its instance
                // exists.
                if(RoleInfoShow.instacne != null)
                RoleInfoShow.instacne.UpdateRuneThings();
                if(MainInterface.instance != null)
                MainInterface.instance.inmainRoleSkillSplot.UpdateSkillSplot();
                UIMainController.GetInstance().Pop();
            }
            else if (r_data.code == 302)
            {
                Debug.LogError("技能装备失败\t");
            }
        });
    }
}
