/*
 * Shows the role level-up result window. Init takes the upgraded RoleItem, shows earlier stars
 * without animation, plays the particle for the new level, then animates the new star and reveals
 * the confirm button once that tween ends. Five stat rows show the current and next values from
 * RoleInfo arrays indexed by level. The confirm button pops this window and, when the upgrade
 * granted skills, pushes GetNewSkill with them. The window enter, enable and exit hooks switch the
 * Spine model between layers 5 and 10.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

//角色升级成功界面
public class RoleLevelUp : UIBaseWindow
{

    SkeletonAnimation player_Self;
    Transform starParent;
    GameObject surebtn;
    SkeletonDataAsset dataAsset;
    Transform levelUpParticle;
    /// <summary>
    /// Particles and stars are collected in child order and indexed by roleLevel - 1, so each list
    /// needs more entries than the highest level shown.
    /// </summary>
    List<GameObject> levelUpParticlelist = new List<GameObject>();
    List<DOTweenAnimation> roleLevelStarList = new List<DOTweenAnimation>();

    List<int> skills;


    GameObject Hp;
    GameObject Energy;
    GameObject Endurance;
    GameObject Box;
    GameObject Face;
    void Awake()
    {

        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self_LevelUp");

        starParent = GameUtility.FindDeepChild(this.gameObject, "RoleLevelStar");
        Hp = GameUtility.FindDeepChild(this.gameObject, "Hp").gameObject;
        Energy = GameUtility.FindDeepChild(this.gameObject, "Energy").gameObject;
        Endurance = GameUtility.FindDeepChild(this.gameObject, "Endurance").gameObject;
        Box = GameUtility.FindDeepChild(this.gameObject, "Box").gameObject;
        Face = GameUtility.FindDeepChild(this.gameObject, "Face").gameObject;

        foreach (Transform star in this.starParent.transform)
        {
            roleLevelStarList.Add(star.GetComponent<DOTweenAnimation>());
            star.gameObject.SetActive(false);
        }


        levelUpParticle = GameUtility.FindDeepChild(this.gameObject, "levelUpParticle");
        foreach (Transform parti in levelUpParticle.transform)
        {
            levelUpParticlelist.Add(parti.gameObject);
            parti.gameObject.SetActive(false);

        }

        surebtn = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;

        EventTriggerListener.OnClickAddListener(surebtn, () =>
        {

            // This window is popped first. GetNewSkill is pushed and initialized only when Init
            // stored a non-empty skill list.
            UIMainController.GetInstance().Pop();

            if (skills != null && skills.Count > 0)
            {
                UIMainController.GetInstance().Push(UIType.GetNewSkill);

                UIWindowManager.GetInstance().GetWindow(UIType.GetNewSkill).GetComponent<GetNewSkill>().Init(skills);
            }

        });
    }


    public void Init(RoleItem roleItem,List<int> skills)
    {
        this.skills = skills;
        surebtn.gameObject.SetActive(false);
        foreach (GameObject parti in levelUpParticlelist)
        {
            parti.gameObject.SetActive(false);

        }

        // indexs is the zero-based slot of the new level, so roleLevel must be at least 1.
        // Example: roleLevel 3 gives indexs 2, so stars 0 and 1 appear at once and star 2 waits
        // for the particle.
        int indexs = (int)roleItem.roleInfo.roleLevel-1;
        for (int i = 0; i < roleLevelStarList.Count; i++)
        {
            if (indexs > i)
            {
                // Tweens stay disabled so the earlier stars appear without replaying their
                // animation.
                roleLevelStarList[i].enabled = false;
                roleLevelStarList[i].gameObject.transform.localScale = Vector3.one;
                roleLevelStarList[i].gameObject.SetActive(true);
            }
            else
            {
                roleLevelStarList[i].enabled = false;
                roleLevelStarList[i].gameObject.SetActive(false);
            }
            roleLevelStarList[i].transform.localScale = Vector3.one;


        }

        dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleItem.roleInfo.name);


        player_Self.skeletonDataAsset = dataAsset;

        // The high sorting order keeps the model over renderers of lower order in its sorting
        // layer.
        player_Self.GetComponent<Renderer>().sortingOrder = 10001;


        string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleItem.roleInfo.name);

        ChangePlayersSkin(skinName);

        levelUpParticlelist[indexs].gameObject.SetActive(true);
        // Waits for the particle system's duration, then starts the new star's tween. After that
        // tween's duration it shows the confirm button, so the button stays hidden for the whole
        // animation.
        GameUtility.GetInstance().DelayTime(levelUpParticlelist[(int)roleItem.roleInfo.roleLevel - 1].GetComponent<ParticleSystem>().duration, () =>
        {

            roleLevelStarList[indexs].enabled = true;
            roleLevelStarList[indexs].gameObject.transform.localScale = Vector3.one;
            roleLevelStarList[indexs].gameObject.SetActive(true);
            roleLevelStarList[indexs].DORestart();

            GameUtility.GetInstance().DelayTime(roleLevelStarList[indexs].duration, () =>
            {
                surebtn.gameObject.SetActive(true);
            });



            // Role.instacne, when present, is told about this item once the new star starts.
            if (Role.instacne != null)
            {
                Role.instacne.ChangePentacleOfRoleItem(roleItem);
            }

        });

        DealRoleInfoShow(roleItem.roleInfo.addInitalEnergyShow, (int)roleItem.roleInfo.roleLevel, Energy);
        DealRoleInfoShow(roleItem.roleInfo.addInitalHpshow, (int)roleItem.roleInfo.roleLevel, Hp);
        DealRoleInfoShow(roleItem.roleInfo.openBoxTimeReductShow, (int)roleItem.roleInfo.roleLevel, Box);
        DealRoleInfoShow(roleItem.roleInfo.faceScoreShow, (int)roleItem.roleInfo.roleLevel, Face);
        DealRoleInfoShow(roleItem.roleInfo.eneyerConsumptiReductShow, (int)roleItem.roleInfo.roleLevel, Endurance);
    }


    /// <summary>
    /// Writes info[level - 1] as the current value and info[level] as the next, so info needs at
    /// least level + 1 entries. The next text and the third child image turn green only when the
    /// value increases. Example: level 2 with {10, 15, 15} shows 15 and 15 in white.
    /// </summary>
    void DealRoleInfoShow(float[] info,int level,GameObject showObj)
    {
        float nowNum = info[level - 1];
        float nextNum = info[level];
        showObj.transform.GetChild(0).GetComponent<Text>().text = "" + nowNum;
        showObj.transform.GetChild(1).GetComponent<Text>().text = "" + nextNum;

        if (nextNum>nowNum)
        {
            showObj.transform.GetChild(1).GetComponent<Text>().color = Color.green;
            showObj.transform.GetChild(2).GetComponent<Image>().color = Color.green;
        }
        else
        {
            showObj.transform.GetChild(1).GetComponent<Text>().color =Color.white;
            showObj.transform.GetChild(2).GetComponent<Image>().color =Color.white;
        }


    }




    //更换角色的外观（暂时只是外观）
    private void ChangePlayersSkin(string skinName)
    {
        // Initialize(true) rebuilds the skeleton so the new asset and skin take effect.
        player_Self.gameObject.GetComponent<SkeletonAnimation>().initialSkinName = skinName;

        player_Self.gameObject.GetComponent<SkeletonAnimation>().Initialize(true);

    }

    //界面退出
    public override void OnWindowExit()
    {
        // Exit moves the model to layer 10, and both enter and enable set it back to 5.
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
