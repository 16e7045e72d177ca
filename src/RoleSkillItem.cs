/*
 * Fills one card in the skill list with the skill's name, description, icon and its three unlock
 * roles. Owned cards show the got frame and icon background with their child overlays off, plus
 * the unlocked text. Other cards show the overlays and a progress text built from the three unlock
 * roles' levels. While enabled, the card also listens for role level-ups and redraws its state
 * from the player's owned list, using the skill stored by Init.
 */
using UnityEngine;
using UnityEngine.UI;


public class RoleSkillItem : MonoBehaviour
{
    Image skillIcon;
    Text skillDes;
    Text skillState;

    RoleSkillUnlockRole role1;
    RoleSkillUnlockRole role2;
    RoleSkillUnlockRole role3;

    bool isGotThisSkill;
    /// <summary>
    /// Set by Init and read by OnRoleLevelUp, so Init must run before a level-up event reaches this
    /// card.
    /// </summary>
    public GameSQLData.Skill skillcode;

    Image Image_Frame_Get;
    Image Image_SkillIconBg;
    Text Text_SkillName;
    Text Text_SkillStateUnlock;
    Text unlockSlider;
    
    void Awake()
    {
        skillIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_SkillIcon");
        skillDes = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillDes");
        skillState = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillState");

        Text_SkillName = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillName");
        Image_Frame_Get = GameUtility.FindDeepChild<Image>(gameObject, "Image_Frame_Get");
        Text_SkillStateUnlock = GameUtility.FindDeepChild<Text>(gameObject, "Text_SkillStateUnlock");
        Image_SkillIconBg = GameUtility.FindDeepChild<Image>(gameObject, "Image_SkillIconBg");

        role1 = GameUtility.FindDeepChild<RoleSkillUnlockRole>(gameObject, "Image_UnLockRole1");
        role2 = GameUtility.FindDeepChild<RoleSkillUnlockRole>(gameObject, "Image_UnLockRole2");
        role3 = GameUtility.FindDeepChild<RoleSkillUnlockRole>(gameObject, "Image_UnLockRole3");
        unlockSlider= GameUtility.FindDeepChild<Text>(gameObject, "Text_Slider");
    }
    /// <summary>
    /// isGotSkill decides the look. RoleSkill passes the skill's isGot flag.
    /// </summary>
    public void Init(GameSQLData.Skill skill, bool isGotSkill)
    {
        skillcode = skill;
        isGotThisSkill = isGotSkill;
        Text_SkillName.text = skill.name;
        if (isGotThisSkill)
        {
            Image_Frame_Get.enabled = true;
            // Child 0 of each image serves as the not-owned overlay, so it is switched opposite to
            // its parent.
            Image_Frame_Get.transform.GetChild(0).GetComponent<Image>().enabled = false;
            Image_SkillIconBg.enabled = true;
            Image_SkillIconBg.transform.GetChild(0).GetComponent<Image>().enabled = false;
            Text_SkillStateUnlock.gameObject.SetActive(true);
            unlockSlider.gameObject.SetActive(false);
        }
        else {
            Image_Frame_Get.enabled = false;
            Image_Frame_Get.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Image_SkillIconBg.enabled = false;
            Image_SkillIconBg.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Text_SkillStateUnlock.gameObject.SetActive(false);
            unlockSlider.gameObject.SetActive(true);
            // Each unlock role id must be a key in RoleManager's role table. The text is the sum
            // of the three levels over 9, so levels 2, 1 and 3 show 6/9.
            int levelAll = RoleManager.GetInstance().AllRoleItem[skill.unlock_role1].roleInfo.roleLevel +
                RoleManager.GetInstance().AllRoleItem[skill.unlock_role2].roleInfo.roleLevel +
                RoleManager.GetInstance().AllRoleItem[skill.unlock_role3].roleInfo.roleLevel;
            unlockSlider.text = levelAll + "/" +9;

        }
        skillDes.text = skill.description;
        skillIcon.sprite = UIResourceManager.GetInstance().GetSkillIcon(skill.skillIcon);
        // The unlock roles are filled for owned and not-owned cards alike.
        role1.Init(skill.unlock_role1);
        role2.Init(skill.unlock_role2);
        role3.Init(skill.unlock_role3);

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
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<int>("event_role_level_up", OnRoleLevelUp);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<int>("event_role_level_up", OnRoleLevelUp);
    }
    void OnRoleLevelUp(int roleID)
    {
        // This can only promote a card to owned. A card already owned stays owned even if the id
        // is absent from the list.
        if (GamePlayData.GetInstance().GelPlayerRoleSkills().Contains(skillcode.id))
        {
            isGotThisSkill = true;
            // Only this handler writes the state text. Init leaves it as it was.
            skillState.text = "已获得";
        }
        if (isGotThisSkill)
        {
            Image_Frame_Get.enabled = true;
            Image_Frame_Get.transform.GetChild(0).GetComponent<Image>().enabled = false;
            Image_SkillIconBg.enabled = true;
            Image_SkillIconBg.transform.GetChild(0).GetComponent<Image>().enabled = false;
            Text_SkillStateUnlock.gameObject.SetActive(true);
            unlockSlider.gameObject.SetActive(false);
        }
        else
        {
            Image_Frame_Get.enabled = false;
            Image_Frame_Get.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Image_SkillIconBg.enabled = false;
            Image_SkillIconBg.transform.GetChild(0).GetComponent<Image>().enabled = true;
            Text_SkillStateUnlock.gameObject.SetActive(false);
            unlockSlider.gameObject.SetActive(true);
            // Same progress text as in Init, recomputed because a role's level may have just
            // changed.
            int levelAll = RoleManager.GetInstance().AllRoleItem[skillcode.unlock_role1].roleInfo.roleLevel +
                RoleManager.GetInstance().AllRoleItem[skillcode.unlock_role2].roleInfo.roleLevel +
                RoleManager.GetInstance().AllRoleItem[skillcode.unlock_role3].roleInfo.roleLevel;
            unlockSlider.text = levelAll + "/" + 9;

        }
    }
}
