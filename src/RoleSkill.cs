/*
 * Lists every skill in the skill table as a card, with owned skills first. The cards are created
 * once on the first OnWindowEnable. Each refresh then marks owned skills on the shared table
 * entries, sorts a fresh list and gives the i-th skill to the i-th card. UpdateSkillState can also
 * scroll to one skill; EquipSkill uses that after pushing this window. A role level-up event,
 * heard only while the window is enabled, runs the same refresh without scrolling.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class RoleSkill : UIBaseWindow, EventListener
{
    GameObject closeBtn;
    GridLayoutGroup skillPanel;
    GameObject roleSkillPrefab;
    bool isCreateSkillItem;
    Dictionary<int, GameSQLData.Skill> skillDic = new Dictionary<int, GameSQLData.Skill>();
    List<GameSQLData.Skill> skillList = new List<GameSQLData.Skill>();
    /// <summary>
    /// Cards in creation order. Each refresh indexes the sorted list by card position, so the table
    /// must have at least as many entries as there are cards.
    /// </summary>
    public List<RoleSkillItem> skillItemList = new List<RoleSkillItem>();

    void Awake()
    {
        skillPanel = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "SkillPanel");
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;
        roleSkillPrefab = UIResourceManager.GetInstance().GetSkillItem();
        EventTriggerListener.OnClickAddListener(closeBtn, () =>
        {
            AudioManager.instance.PlayEffect(SoundType.Button);
            UIMainController.GetInstance().Pop();
        });
    }
    void Init()
    {
        skillDic = GamePlayData.GetInstance().SkillDic;
        skillList = new List<GameSQLData.Skill>(skillDic.Values);
        foreach (GameSQLData.Skill item in skillList)
        {
            GameObject skill = Instantiate(roleSkillPrefab.gameObject, Vector3.zero, Quaternion.identity, skillPanel.transform) as GameObject;
            skill.transform.localScale = Vector3.one;
            skill.transform.localEulerAngles = Vector3.zero;
            skill.transform.localPosition = Vector3.zero;
            skillItemList.Add(skill.GetComponent<RoleSkillItem>());
        }
        isCreateSkillItem = true;
        UpdateSkillState(1);
    }
    /// <summary>
    /// showId of -1 means no scrolling.
    /// </summary>
    public void UpdateSkillState(int roleid = 1, int showId = -1)
    {
        float positionY2 = 0;
        // Only sets isGot to true. Nothing here marks a skill false.
        foreach (int gotSkillId in GamePlayData.GetInstance().GelPlayerRoleSkills())
        {
            skillDic[gotSkillId].isGot = true;
        }
        //技能排序：已经解锁在前  
        skillList = new List<GameSQLData.Skill>(skillDic.Values);
        // Owned skills come first, then ids run low to high. For owned id 5 as temp1 and unowned
        // id 2 as temp2: 1 - 1*2 = -1, so id 5 sorts first.
        skillList.Sort((GameSQLData.Skill temp1, GameSQLData.Skill temp2) => {
            return temp1.id.CompareTo(temp2.id) - temp1.isGot.CompareTo(temp2.isGot) * 2;
        });
        for (int i = 0; i < skillItemList.Count; i++)
        {
            skillItemList[i].Init(skillList[i], skillList[i].isGot);
            if (showId == skillList[i].id)
            {
                positionY2 = skillItemList[i].GetComponent<RectTransform>().anchoredPosition.y;
            }
        }

        // The panel stays put if the id isn't found or if the found card sits at y 0.
        if (showId != -1 && positionY2 != 0)
        {
            // Scrolls so the card's depth, less 75, is the panel offset. A card at y -400 sets the
            // panel y to 325.
            skillPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(9, Mathf.Abs(positionY2) - 75);
        }
    }
    void UpdateSkills(int roleId)
    {
        foreach (int gotSkillId in GamePlayData.GetInstance().GelPlayerRoleSkills())
        {
            skillDic[gotSkillId].isGot = true;
        }
        //技能排序：已经解锁在前
        skillList = new List<GameSQLData.Skill>(skillDic.Values);
        skillList.Sort((GameSQLData.Skill temp1, GameSQLData.Skill temp2) => {
            return temp1.id.CompareTo(temp2.id) - temp1.isGot.CompareTo(temp2.isGot) * 2;
        });
        for (int i = 0; i < skillItemList.Count; i++)
        {
            skillItemList[i].Init(skillList[i], skillList[i].isGot);
        }
    }

    public override void OnWindowEnable()
    {
        if (!isCreateSkillItem)
        {
            Init();
        }
        UpdateSkills(0);
    }
    void OnEnable()
    {
        RegisterEvent();
    }
    void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_role_level_up", UpdateSkills);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_role_level_up", UpdateSkills);
    }
}
