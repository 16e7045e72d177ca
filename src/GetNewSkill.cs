/*
 * Shows newly gained skills one at a time. Init shows the first id in the list, each press of the
 * confirm button shows the next one, and the press after the last one closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GetNewSkill : UIBaseWindow
{
    Dictionary<int, GameSQLData.Skill> skillList;
    int skillShowIndex;
    GameObject sureBtn;
    List<int> skills;

    Image skillIcon;
    Text skillName;

    
    // Use this for initialization
    void Awake()
    {
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-BuySccess").gameObject;
        skillIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_RewardCoin");
        skillName = GameUtility.FindDeepChild<Text>(gameObject, "Text-SuccessRoleName");
        EventTriggerListener.OnClickAddListener(sureBtn, () =>
        {
            // skillShowIndex always points at the next id to show. Once it reaches the count, the
            // press pops the window.
            if (skillShowIndex < skills.Count)
            {
                Skill(skillList[skills[skillShowIndex]]);
                skillShowIndex++;
            }
            else
            {
                UIMainController.GetInstance().Pop();
            }
        });
    }
    /// <summary>
    /// The list must hold at least one id, and every id must be a key in the skill table, because
    /// the first one is looked up at once.
    /// </summary>
    public void Init(List<int> skillLists)
    {
        skills = skillLists;
        skillShowIndex = 0;
        skillList =GamePlayData.GetInstance().SkillDic;
        Skill(skillList[skills[skillShowIndex]]);
        skillShowIndex++;
    }
    void Skill(GameSQLData.Skill skill)
    {
        skillIcon.sprite = UIResourceManager.GetInstance().GetSkillIcon(skill.skillIcon);
        skillName.text = skill.name;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
