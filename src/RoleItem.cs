/*
 * Drives one role card in the role selection list. Awake caches child widgets by name, and Init
 * binds a RoleInfo and loads its Spine model. Assigning State picks the head frame, lock icon,
 * animation and tint from the bought flag, the special flag and the player level. Clicks go to the
 * owning ChooseRole, which must first be set through ChooserRoleS. UpdateRoleStarState shows the
 * level stars and the upgrade hint from rune counts held in GamePlayData, and runs again on every
 * enable. SetGuidanceRoleOut lifts the card with its own Canvas, and selecting the card removes
 * that Canvas again.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



//角色的选中展示界面
public class RoleItem : MonoBehaviour
{
    //private state
    private GameObject roleBtn;
    private Image headSprite;
    private Image selectedSprite;
    private Image headFrame;
    public RoleInfo roleInfo;
    private ChooseRole chooseRole;


    //总状态
    public bool isSelected;
    public bool isBought;
    public RoleState state = RoleState.UnSelected;
    private RoleState oldRoleState = RoleState.UnSelected;

    private Text roleNameTxt;

    private Image lightingImage;
    private Image getStyleImage;
    private Image lockImage;
    /// <summary>
    /// Click gate. It is false until State is first assigned, so clicks before then are ignored.
    /// OnClickRoleBtn clears it for 0.2 seconds after each accepted click.
    /// </summary>
    private bool outTime;
    GameObject GuidanceRole;




    SkeletonAnimation player_Self;
    Transform starParent;
    SkeletonDataAsset dataAsset;
    /// <summary>
    /// Holds one SpriteRenderer per child of RoleLevelStar, in hierarchy order. UpdateRoleStarState
    /// turns on the first roleLevel of them.
    /// </summary>
    List<SpriteRenderer> roleLevelStarList = new List<SpriteRenderer>();


    //解锁指引
    GameObject canUpRoleGrade;
    public bool IsBought
    {
        get
        {
            return isBought;
        }

        set
        {
            isBought = value;
        }
    }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }

        set
        {
            isSelected = value;
        }
    }


    /// <summary>
    /// Owner that receives clicks. OnClickRoleBtn dereferences it, so it must be assigned before
    /// the card can be clicked.
    /// </summary>
    public ChooseRole ChooserRoleS
    {
        get
        {
            return chooseRole;
        }

        set
        {
            chooseRole = value;
        }
    }

    void Awake()
    {
        // Children are looked up by name, so renaming one of them in the prefab breaks this
        // method.
        roleBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Role").gameObject;
        headSprite = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-HeadSprite");
        selectedSprite = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-SelectedSprite");
        headFrame = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-HeadFrame");
        roleNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Role");
        lightingImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Lighting");
        getStyleImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-GetStyle");
        GuidanceRole = GameUtility.FindDeepChild(this.gameObject, "GuidanceRole").gameObject;
        // Guidance stays hidden until SetGuidanceRoleOut is called.
        GuidanceRole.gameObject.SetActive(false);

        //锁表示
        lockImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Lock");

        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self");
        EventTriggerListener.OnClickAddListener(roleBtn, OnClickRoleBtn);
        getStyleImage.gameObject.SetActive(false);
        lockImage.gameObject.SetActive(false);
        canUpRoleGrade = GameUtility.FindDeepChild(this.gameObject, "CanUpRoleGrade").gameObject;
        starParent = GameUtility.FindDeepChild(this.gameObject, "RoleLevelStar");
        // Stars start hidden. UpdateRoleStarState enables them and HideRoleStarState hides them
        // again.
        foreach (Transform star in this.starParent.transform)
        {
            roleLevelStarList.Add(star.GetComponent<SpriteRenderer>());
            star.gameObject.SetActive(false);
        }
        roleName3DText = GameUtility.FindDeepChild<TextMesh>(this.gameObject, "RoleNameText");
        // Sorting order 6 draws the 3D name text above renderers of lower order in its sorting
        // layer.
        roleName3DText.gameObject.GetComponent<MeshRenderer>().sortingOrder = 6;
    }

    TextMesh roleName3DText;
    bool isSpecialRole;
    public bool IsSpecialRole
    {
        get
        {
            return isSpecialRole;
        }

        set
        {
            isSpecialRole = value;
        }
    }

    /// <summary>
    /// Copied from RoleInfo.index in Init. RoleManager.SortRoleItemList uses it as its
    /// lowest-weight sort key.
    /// </summary>
    int showIndex;
    public int ShowIndex
    {
        get
        {
            return showIndex;
        }

        set
        {
            showIndex = value;
        }
    }

    public RoleState State
    {
        get
        {
            return state;
        }
        set
        {
            //默认是解锁的
            lockImage.gameObject.SetActive(false);

            //未购买判断

            if (IsBought == false && roleInfo.unlockLevel > GamePlayData.GetInstance().PlayerLevel)
            {
                // The lock icon shows only when all three hold: the role is not bought,
                // unlockLevel is above PlayerLevel, and the cost type is Coin or Diamond. Roles
                // sold for anything else never show it. This matches the test in
                // RoleManager.GetRoleItemListByLock.
                if (roleInfo.buyRoleCostType == ShopItemType.Coin ||
                    roleInfo.buyRoleCostType == ShopItemType.Diamond)
                {
                    lockImage.gameObject.SetActive(true);
                }
            }

            // Any State assignment re-opens the click gate that OnClickRoleBtn checks.
            outTime = true;
            state = value;

            if (state == RoleState.Selected)
            {
                // Selecting the card while guidance is showing undoes SetGuidanceRoleOut: the
                // Canvas and GraphicRaycaster it added are destroyed and the guidance object is
                // hidden.
                if (GuidanceRole.gameObject.activeSelf)
                {
                    Destroy(this.gameObject.GetComponent<Canvas>());

                    Destroy(this.gameObject.GetComponent<GraphicRaycaster>());

                    GuidanceRole.gameObject.SetActive(false);



                }
                lightingImage.gameObject.SetActive(true);
                // Special roles use frame 4 when selected, 3 when bought and 5 when not bought,
                // and never show the lighting image. Other roles use frame 1 when selected, 0 when
                // bought, 2 when level-locked and 0 when unbought but unlocked.
                if (roleInfo.isSpecialRole)
                {
                    headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(4);
                    lightingImage.gameObject.SetActive(false);
                }
                else
                {
                    headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(1);
                }
                ChangeHeadSprite();
                // Selected cards play the daiji animation, while the unselected branch clears
                // AnimationName.
                player_Self.GetComponent<SkeletonAnimation>().AnimationName = "daiji";
            }
            else if (state == RoleState.UnSelected)
            {
                lightingImage.gameObject.SetActive(true);
                player_Self.GetComponent<SkeletonAnimation>().AnimationName = string.Empty;
                if (IsBought)
                {
                    if (roleInfo.isSpecialRole)
                    {
                        headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(3);
                        lightingImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(0);
                    }
                }
                else
                {
                    if (roleInfo.isSpecialRole)
                    {
                        headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(5);
                        lightingImage.gameObject.SetActive(false);
                    }
                    else if (roleInfo.unlockLevel > GamePlayData.GetInstance().PlayerLevel)
                    {
                        // This branch is reached only by unbought, non-special roles whose unlock
                        // level is still above the player level.
                        headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(2);
                    }
                    else
                    {
                        headFrame.sprite = UIResourceManager.GetInstance().GetRoleFrameSprite(0);
                    }
                }

                ChangeHeadSprite();
            }
            oldRoleState = state;
        }

    }

    //初始化
    public void Init(RoleInfo ri)
    {
        // Text, index and head sprite are rebound on every call. The skeleton asset loads only on
        // the first call, because dataAsset stays set afterwards, so RoleManager.UpdateRoleInfo
        // refreshes the card without reloading the model.
        roleInfo = ri;
        headSprite.sprite = UIResourceManager.GetInstance().GetRoleSprite(roleInfo.name);//更换角色的头像

        roleNameTxt.text = roleInfo.human_name;
        roleName3DText.text = roleInfo.human_name;

        IsSpecialRole = ri.isSpecialRole;
        ShowIndex = ri.index;

        getStyleImage.gameObject.SetActive(false);//左上获取棱镜
        if (dataAsset == null)
        {
            dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleInfo.name);
            // ChangeRoleModel activates the card, which runs OnEnable, and hides it again 0.1
            // seconds later.
            ChangeRoleModel(dataAsset);
        }
    }

    //设置指引是否出现
    public void SetGuidanceRoleOut()
    {
        GuidanceRole.gameObject.SetActive(true);
        // The added Canvas with overrideSorting draws the card at sorting order 11, apart from its
        // parent canvas. The GraphicRaycaster lets that Canvas still receive clicks. The Selected
        // branch of State removes both.
        this.gameObject.AddComponent<Canvas>();

        this.gameObject.GetComponent<Canvas>().overrideSorting = true;
        this.gameObject.GetComponent<Canvas>().sortingOrder = 11;
        this.gameObject.AddComponent<GraphicRaycaster>();
    }

    //显示已经免费获得该英雄
    public void ShowGetStyleImage(string showGetStyleTag)
    {
        getStyleImage.gameObject.SetActive(true);
        getStyleImage.sprite = UIResourceManager.GetInstance().GetGetStyleSprite(showGetStyleTag);
    }

    //隐藏已经免费获得
    public void HideGetStyleImage()
    {
        getStyleImage.gameObject.SetActive(false);
    }

    //是否选中
    public void SetSelectedState(bool state)
    {
        selectedSprite.gameObject.SetActive(state);
    }


    //改变人物列表上的角色模型
    public void ChangeHeadSprite()
    {
        // The model tint is applied 0.1 seconds later through GameUtility.DelayTime, after the
        // head material below is already set. The head turns grayscale for unbought roles.
        GameUtility.GetInstance().DelayTime(0.1f, () => {
            SetMaterialColor();



        });
        if (IsBought)
        {
            headSprite.material = null;
        }
        else
        {
            headSprite.material = UIResourceManager.GrayscaleMaterial;
        }
    }


    void OnClickRoleBtn()
    {
        // Accepted clicks close the gate for 0.2 seconds, so rapid taps reach
        // ChooseRole.OnChangeRole only once.
        if (outTime == true)
        {
            outTime = false;

            GameUtility.GetInstance().DelayTime(0.2f, () => {

                outTime = true;
            });

            AudioManager.instance.PlayEffect(SoundType.Button);


            ChooserRoleS.OnChangeRole(roleInfo.id, this);

        }
    }

    //更新角色星级状态
    public void UpdateRoleStarState()
    {
        // OnEnable can run before Init, while roleInfo is still null.
        if (roleInfo == null)
        {
            return;
        }

        // This loop only switches stars on, for indices below roleLevel and capped by the star
        // count. Stars above the level stay as they were until HideRoleStarState runs. Example:
        // roleLevel 2 with three stars turns on stars 0 and 1.
        for (int i = 0; i < roleInfo.roleLevel; i++)
        {
            if (i < roleLevelStarList.Count)
            {
                roleLevelStarList[i].gameObject.SetActive(true);
            }
        }

        int needRemainRuneNum = RoleManager.GetInstance().GetRuneNumOfRoleType(roleInfo.roleType);

        int levelUpNeedRuneNum = GetLevelUpNeedRuneNum();
        // The hint appears only when the role is bought, is below level 3, and has enough runes of
        // its type for the next level. Example: roleLevel 1, runeTwo 10 and 12 runes shows the
        // hint, while 9 runes hides it and pauses its tween.
        if (roleInfo.roleLevel < 3 && needRemainRuneNum >= levelUpNeedRuneNum && IsBought)
        {
            canUpRoleGrade.gameObject.SetActive(true);
            canUpRoleGrade.GetComponent<DOTweenAnimation>().DORestart();
        }
        else
        {
            canUpRoleGrade.gameObject.SetActive(false);
            canUpRoleGrade.GetComponent<DOTweenAnimation>().DOPause();
        }


    }

    public void HideRoleStarState()
    {

        //默认隐藏
        foreach (SpriteRenderer sr in roleLevelStarList)
        {
            sr.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the rune cost of the next level: runeOne at level 0, runeTwo at level 1 and
    /// runeThree at level 2. Any other level gives 0.
    /// </summary>
    int GetLevelUpNeedRuneNum()
    {
        int NeedRuneNum = 0;
        if (roleInfo.roleLevel == 0)
        {
            NeedRuneNum = roleInfo.runeOne;
        }

        if (roleInfo.roleLevel == 1)
        {
            NeedRuneNum = roleInfo.runeTwo;
        }
        if (roleInfo.roleLevel == 2)
        {
            NeedRuneNum = roleInfo.runeThree;
        }
        return NeedRuneNum;
    }

    void OnDisable()
    {
        // The hint tween is paused while the card is disabled. OnEnable restarts it through
        // UpdateRoleStarState if the upgrade is still affordable.
        canUpRoleGrade.GetComponent<DOTweenAnimation>().DOPause();
    }
    void OnEnable()
    {

        UpdateRoleStarState();
    }


    //更换角色模型
    public void ChangeRoleModel(SkeletonDataAsset dataAssetw)
    {
        dataAsset = dataAssetw;
        // Activation also runs OnEnable, and the delayed call at the end of this method hides the
        // card again after 0.1 seconds.
        this.gameObject.SetActive(true);



        player_Self.skeletonDataAsset = dataAsset;



        // roleInfo must already be set, because the skin name is looked up by role name.
        string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleInfo.name);


        player_Self.GetComponent<SkeletonAnimation>().initialSkinName = skinName;
        player_Self.GetComponent<SkeletonAnimation>().AnimationName = string.Empty;
     

        // Initialize(true) rebuilds the skeleton with the new asset and skin, and the materials
        // are tinted right after.
        player_Self.Initialize(true);
        SetMaterialColor();

        GameUtility.GetInstance().DelayTime(0.1f, () => {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Sets _Color on every material of the model's renderer: white for bought roles and black for
    /// all others.
    /// </summary>
    public void SetMaterialColor()
    {
        if (IsBought)
        {

            foreach (Material material in player_Self.gameObject.GetComponent<Renderer>().materials)
            {

                material.SetColor("_Color", Color.white);

            }
        }
        else
        {

            foreach (Material material in player_Self.gameObject.GetComponent<Renderer>().materials)
            {
                material.SetColor("_Color", Color.black);
            }

        }
    }
}
