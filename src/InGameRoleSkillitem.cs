/*
 * Shows one skill slot for the role the local player has selected, with a press-and-hold
 * description. Awake finds the icon, lock and description widgets, fills them from the skill at
 * this slot's index in the selected role's skill list, and hooks pointer down and up. Pressing
 * opens the description only when no other description is open, the local player is alive and the
 * slot has a skill. Releasing, or the player-died event, closes it and clears the shared
 * GameUIManager flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameRoleSkillitem : MonoBehaviour
{
    Image skillIcon;
    Image skillIconDes;
    Image skillLock;
    Text skillName;
    Text skillDes;
    GameObject skiiIntroduce;

    bool isHadSkill = false;
    /// <summary>
    /// Set in the Inspector; Awake reads the skill list at this index, so it must be valid for
    /// every role that can be selected.
    /// </summary>
    public int index;

    void Awake()
    {
        skillIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_RoleSkillIcon");
        skiiIntroduce = GameUtility.FindDeepChild(gameObject, "SkillDes").gameObject;
        skillIconDes = GameUtility.FindDeepChild<Image>(skiiIntroduce, "Image_RoleSkillIcon");
        skillName = GameUtility.FindDeepChild<Text>(skiiIntroduce, "Text_SkillName");
        skillDes = GameUtility.FindDeepChild<Text>(skiiIntroduce, "Text_SkillDes");
        skillLock = GameUtility.FindDeepChild<Image>(gameObject, "Image_Lock");

        setSkillDes(RoleManager.GetInstance().AllRoleItem[GamePlayData.GetInstance().SelectedPlayerID].roleInfo.skillList[index]);
        //索引对应相应的技能

        EventTriggerListener.Get(gameObject).onPointDown = OnPointDown;
        EventTriggerListener.Get(gameObject).onUp = this.OnPointUp;
    }

    void setSkillDes(SkillType skill)
    {

        // Positive skill values show the icon, name and description from SkillDic; zero hides both
        // icon and lock, leaving an empty slot; negative values hide the icon but show the lock.
        if (skill > 0)//有技能
        {
            isHadSkill = true;//第一技能在attack里面

            Sprite a = UIResourceManager.GetInstance().GetSkillIcon(skill.ToString());
            skillIcon.sprite = a;
            skillIconDes.sprite = a;
            skillLock.gameObject.SetActive(false);
            skillName.text = GamePlayData.GetInstance().SkillDic[(int)skill].name;
            skillDes.text = GamePlayData.GetInstance().SkillDic[(int)skill].description;
        }
        else
        {
            skillIcon.gameObject.SetActive(false);
            if (skill==0)
            {
                skillLock.gameObject.SetActive(false);//透明方块
            }

            else
            {
                skillLock.gameObject.SetActive(true);
            }

            isHadSkill = false;

        }
    }

    void OnPointDown(GameObject go, int pos)
    {
        // The shared IsShowSkillDes flag lets only one slot open its description at a time.
        if(!GameUIManager.instance.IsShowSkillDes&&!PlayerManager.getInstance().GetSelfPlayer().isDie &&isHadSkill)
        {
            GameUIManager.instance.IsShowSkillDes = true;
            skiiIntroduce.gameObject.SetActive(true);
        }
    }

    void OnPointUp(GameObject go, int pos)
    {
        skiiIntroduce.gameObject.SetActive(false);
        GameUIManager.instance.IsShowSkillDes = false;
    }

    /// <summary>
    /// Listening only while enabled means a disabled slot does not react to the death event.
    /// </summary>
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
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_player_is_died", PlayerDie);

      
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_player_is_died", PlayerDie);
    }

    void PlayerDie()
    {

        GameUIManager.instance.IsShowSkillDes = false;
        skiiIntroduce.gameObject.SetActive(false);
    }
}
