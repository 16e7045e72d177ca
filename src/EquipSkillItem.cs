/*
 * One selectable skill tile in the equip window. Init fills it from a skill and joins it to the
 * window's toggle group. IsOn keeps the toggle, the highlight image and the window's detail panel
 * in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipSkillItem : MonoBehaviour
{
    public bool isEquip;
    private bool ison;
    public GameSQLData.Skill skill;
    private Image equipImage;
    private Image beChoose;
    private Image skillIcon;
    private Toggle skillToggle;
    private Image skillFrame;


    /// <summary>
    /// Setting this to true, either from code or from a toggle click through the Awake listener,
    /// calls EquipSkill.instance.ChooseEqipSkillItem. That instance must exist first.
    /// </summary>
    public bool IsOn
    {
        get { return ison; }
        set
        {
            ison = value;
            skillToggle.isOn = ison;
            if (ison)
            {
                beChoose.enabled= true;
                EquipSkill.instance.ChooseEqipSkillItem(this);
            }
            else
            {
                beChoose.enabled = false;
            }
        }
    }
    void Awake()
    {
        equipImage = GameUtility.FindDeepChild<Image>(gameObject, "Image_IsEquip");
        beChoose = GameUtility.FindDeepChild<Image>(gameObject, "Image_IsSelected");
        skillIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_Skill");
        skillToggle = gameObject.GetComponent<Toggle>();
        skillFrame = gameObject.GetComponent<Image>();
        skillToggle.onValueChanged.AddListener(delegate (bool isSelected)
        {
            IsOn = isSelected;
        });
    }

    /// <summary>
    /// The fourth argument picks the frame: true gives frame 1, which EquipSkill passes for owned
    /// skills, and false gives frame 2. The equip mark follows isEquip.
    /// </summary>
    public void Init(GameSQLData.Skill skill,bool isEquip,ToggleGroup group,bool isLock= true)
    {
       
        this.skill = skill;
        this.isEquip = isEquip;
        skillToggle.group = group;
        skillIcon.sprite = UIResourceManager.GetInstance().GetSkillIcon(skill.skillIcon);
        if (isEquip)
        {
            equipImage.enabled = true;
        }
        else
        {
            equipImage.enabled = false;
        }
        if (isLock)
        {
            skillFrame.sprite = UIResourceManager.GetInstance().GetSkillFrame(1);
        }
        else
        {
            skillFrame.sprite = UIResourceManager.GetInstance().GetSkillFrame(2);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
