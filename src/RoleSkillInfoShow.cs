/*
 * Shows a detail panel for one role: Init lights one star per role level, swaps the Spine skeleton
 * and skin to the role's, tints it by whether the role is bought, and writes the role's per-level
 * stat values into five labels. Awake must run first, since Init uses the star list and child
 * references that Awake collects. The skeleton's layer changes with the window's enter, enable and
 * exit callbacks. The two buttons either pop this window or push a rules window on the UI stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;

public class RoleSkillInfoShow : UIBaseWindow
{
    private SkeletonAnimation player_Self;
    private GameObject surebtn;
    SkeletonDataAsset dataAsset;
    private GameObject Hp;
    private GameObject Energy;
    private GameObject Endurance;
    private GameObject Box;
    private GameObject Face;
    private Transform starParent;
    private GameObject Button_SkillInfo;
    /// <summary>
    /// Filled once in Awake from the direct children of RoleLevelStar, in hierarchy order; Init
    /// indexes it by star position.
    /// </summary>
    private List<Image> roleLevelStarList = new List<Image>();
    void Awake()
    {
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(gameObject, "Player_Self_LevelUp");
        Hp = GameUtility.FindDeepChild(gameObject, "Hp").gameObject;
        Energy = GameUtility.FindDeepChild(gameObject, "Energy").gameObject;
        Endurance = GameUtility.FindDeepChild(gameObject, "Endurance").gameObject;
        Box = GameUtility.FindDeepChild(gameObject, "Box").gameObject;
        Face = GameUtility.FindDeepChild(gameObject, "Face").gameObject;
        surebtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        Button_SkillInfo = GameUtility.FindDeepChild(gameObject, "Button_SkillInfo").gameObject;
        starParent = GameUtility.FindDeepChild(gameObject, "RoleLevelStar");
        // Every star starts hidden, so nothing shows until Init sets the count for a role.
        foreach (var item in starParent.transform)
        {
            roleLevelStarList.Add(((Transform)item).GetComponent<Image>());
            ((Transform)item).gameObject.SetActive(false);
        }

        EventTriggerListener.OnClickAddListener(surebtn, () =>
        {
            UIMainController.GetInstance().Pop();
        });
        EventTriggerListener.OnClickAddListener(Button_SkillInfo, () =>
        {
            UIMainController.GetInstance().Push(UIType.PeekabooPentacleRuleInfo);
        });
     
    }

    public void Init(RoleItem roleItem)
    {
        int level = roleItem.roleInfo.roleLevel ;
        // Star i is shown only when level > i. Level 3 with five stars shows stars 0 to 2; a level
        // of zero or less shows none, and a level above the star count shows all.
        for (int i = 0; i < roleLevelStarList.Count; i++)
        {
            if (level > i)
            {
                roleLevelStarList[i].enabled = true;
                roleLevelStarList[i].gameObject.SetActive(true);
            }
            else
            {
                roleLevelStarList[i].enabled = false;
                roleLevelStarList[i].gameObject.SetActive(false);
            }
            
        }
        dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleItem.roleInfo.name);
        player_Self.skeletonDataAsset = dataAsset;
        player_Self.GetComponent<Renderer>().sortingOrder = 10001;
        string skin = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleItem.roleInfo.name);
        // The asset has to be assigned before ChangePlayersSkin, because that call reinitializes
        // the skeleton from whatever asset is set.
        ChangePlayersSkin(skin, roleItem);

        DealRoleInfoShow(roleItem.roleInfo.addInitalEnergyShow,roleItem.roleInfo.roleLevel,Energy);
        DealRoleInfoShow(roleItem.roleInfo.addInitalHpshow, roleItem.roleInfo.roleLevel, Hp);
        DealRoleInfoShow(roleItem.roleInfo.openBoxTimeReductShow, roleItem.roleInfo.roleLevel, Box);
        DealRoleInfoShow(roleItem.roleInfo.faceScoreShow, roleItem.roleInfo.roleLevel, Face);
        DealRoleInfoShow(roleItem.roleInfo.eneyerConsumptiReductShow, roleItem.roleInfo.roleLevel, Endurance);
    }

    /// <summary>
    /// Uses level directly as an array index, so each info array needs more than level entries;
    /// level 2 writes info[2] into the Text on showObj's first child.
    /// </summary>
    void DealRoleInfoShow(float[] info ,int level, GameObject showObj)
    {
        float a = info[level];
        showObj.transform.GetChild(0).GetComponent<Text>().text = string.Empty + a;
    }


    void ChangePlayersSkin(string skinName , RoleItem roleitem)
    {
        this.player_Self.gameObject.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
        this.player_Self.gameObject.GetComponent<SkeletonAnimation>().Initialize(true);
        SetMaterialColor(roleitem);
    }

    public void SetMaterialColor(RoleItem roleItem)
    {
        // Scale drops to zero at once and goes back to 60 only inside the callback 0.1 seconds
        // later, together with the tint, so the role is not visible untinted. Bought roles get a
        // white _Color on every material and others get black.
        player_Self.transform.localScale = Vector3.zero;
        GameUtility.GetInstance().DelayTime(0.1f, () => {
            player_Self.transform.localScale = Vector3.one * 60;
            if (roleItem.IsBought)
            {
                foreach (Material mat in player_Self.gameObject.GetComponent<Renderer>().materials)
                {
                    mat.SetColor("_Color", Color.white);
                }
            }
            else
            {
                foreach (Material mat in player_Self.gameObject.GetComponent<Renderer>().materials)
                {
                    mat.SetColor("_Color", Color.black);
                }
            }
        });        
    }

    public override void OnWindowExit()
    {
        // Exit puts the skeleton on layer 10; enter and enable both put it back on layer 5.
        player_Self.gameObject.layer = 10;
    }

    public override void OnWindowEnter()
    {
        player_Self.gameObject.layer = 5;
    }

    public override void OnWindowEnable()
    {
        player_Self.gameObject.layer = 5;
    }
}
