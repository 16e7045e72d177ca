/*
 * Displays the selected role's skill slots, one per child of this object, and handles clicks on
 * them. Awake collects the children in hierarchy order, so child n pairs with entry n of the
 * role's skill list. UpdateSkillSplot turns Lock entries within the role's level into None, then
 * UpdateSkillSplotState sets each slot's visibility and sprites. A click opens either the role
 * window, by way of a locked-slot tip, or the skill-equip window for that slot.
 */
using System.Collections.Generic;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

public class InMainRoleSkillSplot : MonoBehaviour
{
    private Transform RoleSkillSplot;

    private List<GameObject> roleSkillList = new List<GameObject>();

    void Awake()
    {
        RoleSkillSplot = transform;
        int i = 0;
        foreach (Transform item in RoleSkillSplot.transform)
        {
            roleSkillList.Add(item.gameObject);
            EventTriggerListener.Get(item.gameObject).onClick = OnClickSkillSplotBtn;
            i++;
        }
    }
    /// <summary>
    /// 点击加载界面，添加对应的按键监听函数（槽技能），该槽位没开启的话打开等级界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="index"></param>

    void OnClickSkillSplotBtn(GameObject go, int index)
    {
        RoleItem itemPlayerID = RoleManager.GetInstance().AllRoleItem[GamePlayData.GetInstance().SelectedPlayerID];
        // A slot whose first child is active is treated as locked; UpdateSkillSplotState hides
        // that child on every slot it shows.
        if (go.transform.GetChild(0).gameObject.activeSelf)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
			UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().RoleSkillInit("<size=45>该技能槽未解锁\n请升级该角色</size>",
                 ()=>{
                UIMainController.GetInstance().Push(UIType.Role);
                UIWindowManager.GetInstance().GetWindow(UIType.Role).GetComponent<Role>().Init(GamePlayData.GetInstance().SelectedPlayerID,true);
            });
        }
        else
        {
            UIMainController.GetInstance().Push(UIType.EquipSkill);
            UIWindowManager.GetInstance().GetWindow(UIType.EquipSkill).GetComponent<EquipSkill>().UpdateOrInitSkill(itemPlayerID, index);
        }
    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    public void UpdateSkillSplot()
    {

        RoleItem itemPlayerID = RoleManager.GetInstance().AllRoleItem[GamePlayData.GetInstance().SelectedPlayerID];
        // Unlocks as many leading slots as the role's level: roleLevel 2 turns [Lock, Lock, Lock]
        // into [None, None, Lock]. The Count check keeps a level above the list length from
        // indexing past its end.
        for (int i = 0; i < itemPlayerID.roleInfo.roleLevel; i++)
        {
            if (i < itemPlayerID.roleInfo.skillList.Count && itemPlayerID.roleInfo.skillList[i] == SkillType.Lock)
            {
                itemPlayerID.roleInfo.skillList[i] = SkillType.None;
            }
        }
        // Reads skillList[i] for every slot, so the list needs at least as many entries as there
        // are child slots.
        for (int i = 0; i < roleSkillList.Count; i++)
        {
            UpdateSkillSplotState(itemPlayerID.roleInfo.skillList[i], roleSkillList[i]);
        }
    }
    /// <summary>
    /// 判断技能种类，显示不同槽位的切换状态
    /// </summary>
    /// <param name="skillType"></param>
    /// <param name="skillSplot"></param>
    void UpdateSkillSplotState(SkillType skillType, GameObject skillSplot)
    {
        if (skillType == SkillType.Lock)
        {
            skillSplot.gameObject.SetActive(false);
        }
        else if (skillType == SkillType.None)
        {
            skillSplot.gameObject.SetActive(true);
            skillSplot.transform.GetChild(0).gameObject.SetActive(false);
            skillSplot.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            skillSplot.gameObject.SetActive(true);
            skillSplot.transform.GetChild(0).gameObject.SetActive(false);
            skillSplot.transform.GetChild(1).gameObject.SetActive(true);
            // The icon is looked up by the skill type's enum name and the frame by 1; the None
            // branch leaves the frame sprite as it was.
            skillSplot.transform.GetChild(1).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillIcon((skillType).ToString());
            skillSplot.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillFrame(1);
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
