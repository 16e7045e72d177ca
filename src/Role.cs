/*
 * Drives the role-selection window: Awake resolves every child widget by name, Init loads the
 * player's profile and role lists into ChooseRole and RoleInfoShow, and the level-classification
 * toggles then pick which role range is listed. Picking a classification rebuilds a row of
 * generated sub-toggles under one of two parents, tracked through nowLvC so a repeat pick does
 * nothing. Closing compares the selected role with the one recorded in Init and only contacts the
 * server when they differ. Global events keep the nickname, head sprite and the 3D camera depth in
 * sync while the window is enabled.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using DG.Tweening;
using BrareRa;
using Spine.Unity;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Role : UIBaseWindow
{
    /// <summary>
    /// Static handle set in Awake; OnRoleChangeParent reads its transform, so the most recently
    /// awakened window wins.
    /// </summary>
    public static Role instacne;

    [HideInInspector]
    public ChooseRole chooseRole;
    public RoleInfoShow roleInfoShow;
    
    GameObject closeBtn;
    GameObject adsToCoinsBtn;

    PlayerInUI playerInUI;
    int oldSelectedRoleId;
    Text nicknameTxt;
    Image headSpriteImg;

    Image buySuccessImg;
    GameObject buySuccessBtn;
    Text successRoleNameTxt;
    
    SkeletonAnimation player_Self;
    Scrollbar scrollbar_ChooseRole;
    ScrollRect ChooseScrollRect;
    Image goUpImage;
    Image goDownImage;
	
    /// <summary>
    /// Filled in Awake from the children of LevelClassificationToggleParents in hierarchy order;
    /// GetLevelClassifiactionToggles and GetIndexOfLevelForLevelClassification both depend on that
    /// order.
    /// </summary>
    List<RoleToggle> allRoleToggleLevelClassification = new List<RoleToggle>();
	
	/// <summary>
	/// Scratch fields written by InstantiateLevelToggle to hold the prefab and parent chosen for
	/// the current classification.
	/// </summary>
	GameObject gos;
	Transform parent;
    /// <summary>
    /// Last classification built by ToInstantinateLevelToggle; asking for the same value again
    /// returns early without rebuilding.
    /// </summary>
    public LevelClassification nowLvC;

    /// <summary>
    /// Kept between calls: CheckWhicrRoleShowGetStyle only overwrites it when a reminder or crown
    /// role exists, otherwise the earlier ID is highlighted again.
    /// </summary>
    public int showGetStyleImageRoleID;

    public int showgetStyleImageIndex;

    Transform LevelClassificationToggleParents;
    Transform LevelToggleParents;
    Transform LevelToggleParents_AllRole;

    RoleToggle roleTogglePrefab;
    RoleToggle roleTogglePrefab_AllRole;

    TFTRadarChart tftRadarChart;
    TFTRadarChart Role_RadarChart_nextLevel;


    GameObject Image_GuideRoleBG;

    bool IsGuideRole;

    public Camera Role3DCamera;

    PlayerInfo selfPlayerInfo;

    public Toggle ownRoleToggle;

    public bool isGuideRole
    {
        get { return IsGuideRole; }
        // Entering guide mode waits 0.2 seconds before locking the scroll rect and snapping the
        // role panel back to its origin, so the lock lands after the list has been laid out;
        // leaving guide mode re-enables scrolling at once.
        set
        {
            IsGuideRole = value;

            if (IsGuideRole)
            {
                GameUtility.GetInstance().DelayTime(0.2f,()=>
                {
                    ChooseScrollRect.enabled = false;
                    ChooseScrollRect.transform.FindChild("ViewPoint/ChooseRolePanel").GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                });

                
                Image_GuideRoleBG.gameObject.SetActive(true);
                MainInterface.instance.HideRoleBtnGuide();

            }
            else
            {
                ChooseScrollRect.enabled = true;
                Image_GuideRoleBG.gameObject.SetActive(false);
            }
        }
    }
    void Awake()
    {

        instacne = this;
        // GameObject.Find searches the whole scene, so a camera object named exactly Role3DCamera
        // must exist when this window wakes up.
        Role3DCamera = GameObject.Find("Role3DCamera").GetComponent<Camera>();

        chooseRole = GameUtility.FindDeepChild<ChooseRole>(gameObject, "ChooseRole");
        ChooseScrollRect = GameUtility.FindDeepChild<ScrollRect>(chooseRole.gameObject, "ChooseScrollRect");
        roleInfoShow = GameUtility.FindDeepChild<RoleInfoShow>(gameObject, "RoleInfoShow");

        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        adsToCoinsBtn = GameUtility.FindDeepChild(gameObject, "Btn_AdsToCoins").gameObject;

        nicknameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-NickName");
        headSpriteImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Head");

        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(gameObject, "Player_Self");
        playerInUI = player_Self.gameObject.GetComponent<PlayerInUI>();

//        竖直方向的滑动条
        scrollbar_ChooseRole = GameUtility.FindDeepChild<Scrollbar>(gameObject, "Scrollbar-Role");
        goUpImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-GoUP");
        goDownImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-GoDown");

        roleTogglePrefab = GameUtility.FindDeepChild<RoleToggle>(gameObject,"RoleTogglePrefab");
		roleTogglePrefab_AllRole = GameUtility.FindDeepChild<RoleToggle>(gameObject,"RoleTogglePrefab_AllRole");

        LevelClassificationToggleParents = GameUtility.FindDeepChild(gameObject,"LevelClassificationToggleParents");
        LevelToggleParents = GameUtility.FindDeepChild(gameObject, "LevelToggleParents");
	    LevelToggleParents_AllRole = GameUtility.FindDeepChild(gameObject, "LevelToggleParents_AllRole");
	    
	    Image_GuideRoleBG = GameUtility.FindDeepChild(gameObject, "Image_GuideRoleBG").gameObject;
        
        tftRadarChart = GameUtility.FindDeepChild(gameObject, "Role_RadarChart").GetComponent<TFTRadarChart>();
        Role_RadarChart_nextLevel = GameUtility.FindDeepChild(gameObject, "Role_RadarChart_nextLevel").GetComponent<TFTRadarChart>();



        // Each child is expected to carry a RoleToggle; a child without one adds a null entry that
        // later loops would dereference.
        foreach (Transform tf in LevelClassificationToggleParents)
        {
            allRoleToggleLevelClassification.Add(tf.gameObject.GetComponent<RoleToggle>());
        }

        // Both scroll hint arrows start hidden and are only shown by OnScrollbarValueChanged.
        goUpImage.gameObject.SetActive(false);
        goDownImage.gameObject.SetActive(false);

        EventTriggerListener.OnClickAddListener(closeBtn, OnclickCloseBtn);

        scrollbar_ChooseRole.gameObject.SetActive(true);

        Image_GuideRoleBG.gameObject.SetActive(false);
            
        ownRoleToggle = GameUtility.FindDeepChild<Toggle>(gameObject, "Toggle_OwnRole");
        ownRoleToggle.onValueChanged.AddListener(OnOwnRoleToggleValueChanged);
    }


    // Use this for initialization
    void Start()
    {
        
    }

    void OnOwnRoleToggleValueChanged(bool isOn)
    {
        chooseRole.OnOwnRoleToggleValueChanged(isOn);
    }
    public void RolePannelAdsBtnEableCtr()
    {
    }

    /// <summary>
    /// 设置role列表筛选条件toggle的监听
    /// </summary>
    private void GetLevelClassifiactionToggles()
    {
        int roleToggleIndex = 0;

        foreach (RoleToggle roleToggle in allRoleToggleLevelClassification)
        {
            roleToggle.roleScript = this;
            roleToggle.IsLevelClassificationg = true;
            switch (roleToggleIndex)
            {
                case 0:
                    roleToggle.selfLvC = LevelClassification.AllRole;
                    break;

                case 1:
                    roleToggle.selfLvC = LevelClassification.LevelOne_LevelFive;
                    break;

                case 2:
                    roleToggle.selfLvC = LevelClassification.LevelSix_LevelTen;
                    break;
                case 3:
                    roleToggle.selfLvC = LevelClassification.LevelEleven_LevelFifteen;
                    break;
                case 4:
                    roleToggle.selfLvC = LevelClassification.LevelSixteen_LevelTwenty;
                    break;
                case 5:
                    roleToggle.selfLvC = LevelClassification.Special_NoLevelComelete;
                    break;
				case 6:
					roleToggle.selfLvC = LevelClassification.LevelTwenty_One_LevelTwenty_Five;
					break;
            }

            roleToggleIndex++;
        }
    }

    /// <summary>
    /// Expects needShowRoleId to be a key of RoleManager's AllRoleItem; the lookups below have no
    /// fallback for an unknown ID.
    /// </summary>
    public void Init(int needShowRoleId = 1,bool isFromMainInterface = false)
    {

        selfPlayerInfo = GamePlayData.GetInstance().getPlayerInfo();
        // Resets every role before the lists are built so that nothing left over from the previous
        // visit is displayed.
        RoleManager.GetInstance().RecoveryAllRole();
        playerInUI.isInRolePanel = true;

        nicknameTxt.text = selfPlayerInfo.playerName;
        headSpriteImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(selfPlayerInfo.selectedPlayerID);

        List<int> ownRoleItemList = GamePlayData.GetInstance().GetOwnRoleList();
        List<RoleItem> allRoleItemList = RoleManager.GetInstance().GetAllRoleItemList();
        // Snapshot compared in OnclickCloseBtn to decide whether the new selection has to be sent
        // to the server.
        oldSelectedRoleId = selfPlayerInfo.selectedPlayerID;

        // Must run before the lookups below, which read selfLvC from these toggles.
        GetLevelClassifiactionToggles();

        chooseRole.Init(this, ownRoleItemList, allRoleItemList, needShowRoleId, LevelClassification.NULL);

        roleInfoShow.Init(this, RoleManager.GetInstance().AllRoleItem[needShowRoleId]);

        int needShowRoleIdLevel = RoleManager.GetInstance().AllRoleItem[needShowRoleId].roleInfo.unlockLevel;

        // Example: a role that unlocks at level 9, opened from anywhere but the main interface,
        // gives index 2, the LevelSix_LevelTen toggle.
        int thisLvC = GetIndexOfLevelForLevelClassification(isFromMainInterface, needShowRoleIdLevel);

        // Setting isOn to true raises no onValueChanged event when the toggle is already on, so
        // this branch loads the chosen classification directly for that case.
        if (allRoleToggleLevelClassification[thisLvC].roleToggle.isOn)
        {
            if (allRoleToggleLevelClassification[thisLvC].selfLvC == LevelClassification.AllRole)
            {
                ToInstantinateLevelToggle(LevelClassification.AllRole);
            }
            else
            {
                chooseRole.InitEachLevelClassification(allRoleToggleLevelClassification[thisLvC].selfLvC);
            }
        }

        allRoleToggleLevelClassification[thisLvC].roleToggle.isOn = true;
    }


    /// <summary>
    /// Maps a level to an index in allRoleToggleLevelClassification. When opened from the main
    /// interface the player's own level replaces the role's unlock level. Bands of six: 1 to 6
    /// gives 1, 7 to 12 gives 2, 13 to 18 gives 3, 19 to 24 gives 4, and 25 or more gives 6. Level
    /// 0 gives 5 and a negative level keeps 0, the AllRole toggle.
    /// </summary>
    private int GetIndexOfLevelForLevelClassification(bool isFromMaininterface, int level)
    {

        int thisLvC = 0;
        level = isFromMaininterface ? selfPlayerInfo.level : level;

        if (level >= 1 && level <= 6)
        {
            thisLvC = 1;
        }
        else if (level >= 7 && level <= 12)
        {
            thisLvC = 2;
        }
        else if (level >= 13 && level <= 18)
        {
            thisLvC = 3;
        }
        else if (level >= 19 && level <= 24)
        {
            thisLvC = 4;
        }
        else if (level >= 25 && level <= 30)
        {
            thisLvC = 6;
        }
        else if (level > 30)
        {
            thisLvC = 6;
        }
        else if (level == 0)
        {
            thisLvC = 5;
        }

        return thisLvC;
    }
    
    public void RoleScrollRectInit()
    {

        ChooseScrollRect.verticalScrollbar = scrollbar_ChooseRole;
        scrollbar_ChooseRole.gameObject.SetActive(true);
    }

    public void ChangeSelectedRole(int id, RoleItem roleItem)
    {
        roleInfoShow.ChangeSelectedRole(id, roleItem);
        PlayerInUI.instance.index = 1;
        
    }

    public void OnBuySuccess(string roleName)
    {

        roleInfoShow.player_Self.GetComponent<BoxCollider>().enabled = false;

        UIMainController.GetInstance().Push(UIType.BuySuccess);
        UIWindowManager.GetInstance().GetWindow(UIType.BuySuccess).GetComponent<BuySuccess>().Init(this,roleName);
    }

    public void OnclickBuySuccessBtn()
    {
        roleInfoShow.player_Self.GetComponent<BoxCollider>().enabled = true;
    }
    //关闭修改界面，共用关闭按钮，设置内容局部刷新机制
    void OnclickCloseBtn()
    {

        GameUtility.GetInstance().DelayTime(0.001f,()=>
        {
            AudioManager.instance.PlayEffect(SoundType.Button);

            ChooseScrollRect.verticalScrollbar = null;


            player_Self.gameObject.SetActive(false);

            Debug.Log("ChangeHeadSprite__" + oldSelectedRoleId + "        " + selfPlayerInfo.selectedPlayerID);
            // Only a changed selection is sent; in that case the window is popped inside the
            // response callback, so it stays open until the server answers, and the head-sprite
            // event tells other listeners to refresh.
            if (oldSelectedRoleId != selfPlayerInfo.selectedPlayerID)
            {
                HttpHelper.ChangeSelecedRole(selfPlayerInfo.selectedPlayerID, (ResponseData r_data) =>
                {
                    RoleManager.GetInstance().RecoveryAllRole();
                    UIMainController.GetInstance().Pop();

                    EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_HeadSprite_Change");

                });
            }
            else
            {
                RoleManager.GetInstance().RecoveryAllRole();
                UIMainController.GetInstance().Pop();

            }

        });
        
    }

    void OnClickAdsToCoinsBtn()
    {
    }

    /// <summary>
    /// A pending RemindRoleId takes priority; otherwise a random crown role is picked, Random.Range
    /// with integers excluding its upper bound, so with 3 crown roles the index is 0, 1 or 2. All
    /// get-style images are hidden before one is shown, leaving at most one visible.
    /// </summary>
    private void CheckWhicrRoleShowGetStyle()
    {
        Debug.LogError(GamePlayData.GetInstance().RemindRoleId+"\t\t"+ GamePlayData.GetInstance().GetCrownRoleList.Count);
        if (GamePlayData.GetInstance().RemindRoleId <= 0)
        {
            if (GamePlayData.GetInstance().GetCrownRoleList.Count > 0)
            {
                showGetStyleImageRoleID = GamePlayData.GetInstance().GetCrownRoleList[Random.Range(0, GamePlayData.GetInstance().GetCrownRoleList.Count)].id;
            }
        }
        
        else
        {
            showGetStyleImageRoleID = GamePlayData.GetInstance().RemindRoleId;
        }
        
        if (showGetStyleImageRoleID > 0)
        {
            var roleList = RoleManager.GetInstance().GetAllRoleItemList();

            foreach (var rIt in roleList)
            {
                rIt.HideGetStyleImage();
            }

            RoleItem roleItem = GamePlayData.GetInstance().GetRoleItembyId(showGetStyleImageRoleID);


            roleItem.ShowGetStyleImage(roleItem.roleInfo.tag);
        }

        // Consumed after each check, so a reminder is highlighted on one enable or enter only.
        GamePlayData.GetInstance().RemindRoleId = -1;
    }

    /// <summary>
    /// Starts at 1, gives 2 for SignGet and 3 for FriendInvite; a crown tag forces 3 whatever the
    /// cost type, so a crown role bought with SignGet still returns 3.
    /// </summary>
    private int GetStyleImageIndex(RoleInfo roleInfo)
    {
        var index = 1;


        if (roleInfo.buyRoleCostType == ShopItemType.SignGet)
        {
            index = 2;
        }
        else if (roleInfo.buyRoleCostType == ShopItemType.TeamFightNumber || roleInfo.buyRoleCostType == ShopItemType.SingleFightNumber)
        {
            index = 1;
        }
        else if (roleInfo.buyRoleCostType == ShopItemType.FriendInvite)
        {
            index = 3;
        }

        if (roleInfo.tag == "crown")
        {
            index = 3;
        }

        return index;
    }


    public override void OnWindowEnable()
    {
        CheckWhicrRoleShowGetStyle();
    }

    public override void OnWindowEnter()
    {
        CheckWhicrRoleShowGetStyle();
    }
    /// <summary>
    /// Listeners live only while the window is enabled; OnDisable removes the same three.
    /// </summary>
    void OnEnable()
    {
        RegisterEvent();
        
        Role3DCamera.depth = 4;
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    //注册监听
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_NickName_Change", OnNickNameChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_HeadSprite_Change", OnHeadSpriteChanged);

        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<bool,int>("role_panel_change_parent", OnRoleChangeParent);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_NickName_Change", OnNickNameChanged);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_HeadSprite_Change", OnHeadSpriteChanged);

        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<bool,int>("role_panel_change_parent", OnRoleChangeParent);
    }

    void OnNickNameChanged()
    {
        nicknameTxt.text = selfPlayerInfo.playerName;
    }

    public void OnHeadSpriteChanged()
    {
        headSpriteImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(selfPlayerInfo.selectedPlayerID);
    }

    public void Player_SelfSortingOrder(int sortingOrder)
    {
        player_Self.gameObject.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
    }
    

    /// <summary>
    /// With the role under the UI back root the camera drops to depth 2, or to -1 when the window's
    /// parent is not the last sibling of its own parent, meaning another panel sits above it.
    /// Otherwise depth 4 puts it in front, matching OnEnable.
    /// </summary>
    private void OnRoleChangeParent(bool isUiRootBackContainRole,int sibiling)
    {
        if (isUiRootBackContainRole)
        {
            Role3DCamera.depth = 2;

            if (instacne.transform.parent.GetSiblingIndex() < instacne.transform.parent.parent.childCount - 1)
                Role3DCamera.depth = -1;
        }
        else
        {
            Role3DCamera.depth = 4;
        }
    }
    
    private void OnScrollbarValueChanged(float value)
    {
        // Ignores value changes while the scrollbar's container or this window is hidden.
        if (!scrollbar_ChooseRole.transform.parent.gameObject.activeSelf || !gameObject.activeSelf)
        {
            return;
        }

        // At either end of the range only one arrow stays visible: exactly 1 shows just the down
        // arrow, exactly 0 just the up arrow, anything strictly between shows both.
        if (value > 0 && value < 1)
        {
            goUpImage.gameObject.SetActive(true);
            goDownImage.gameObject.SetActive(true);
        }

        if (value == 1)
        {
            goUpImage.gameObject.SetActive(false);
            goDownImage.gameObject.SetActive(true);
        }

        if (value == 0)
        {
            goUpImage.gameObject.SetActive(true);
            goDownImage.gameObject.SetActive(false);
        }
    }

    public void HideOrShowScrollBar(bool isShow)
    {
        if (isShow)
        {
            // Disabling then enabling makes the Scrollbar run its OnDisable and OnEnable refresh
            // before its value is reset to 1.
            scrollbar_ChooseRole.enabled = false;
            scrollbar_ChooseRole.enabled = true;

            scrollbar_ChooseRole.value = 1;
            scrollbar_ChooseRole.transform.parent.gameObject.SetActive(true);

        }
        else
        {
            // The arrows are hidden here too, since OnScrollbarValueChanged returns early while
            // the container is inactive and would not clear them.
            scrollbar_ChooseRole.transform.parent.gameObject.SetActive(false);

            goDownImage.gameObject.SetActive(false);
            goUpImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 如果是"所有角色"，要实例化选择状态的toggle
    /// </summary>
    public void ToInstantinateLevelToggle(LevelClassification lvc)
    {
        if (nowLvC == lvc)
        {
            return;
        }

        nowLvC = lvc;

        // Destroy takes effect at the end of the frame, so old sub-toggles are still children when
        // new ones are added below; both parents are cleared because AllRole builds under a
        // different parent from the level ranges.
        foreach (Transform tf in LevelToggleParents)
        {
            Destroy(tf.gameObject);
        }
		
		foreach (Transform tf in LevelToggleParents_AllRole)
        {
            Destroy(tf.gameObject);
        }
        switch (lvc)
        {
            // The special group and NULL only clear the row and build nothing.
            case LevelClassification.Special_NoLevelComelete:
                break;
            case LevelClassification.AllRole:
                InstantiateLevelToggle(4, lvc);
                break;
            case LevelClassification.LevelSix_LevelTen:
                InstantiateLevelToggle(7, lvc);
                break;
            case LevelClassification.LevelOne_LevelFive:
                InstantiateLevelToggle(7, lvc);
                break;
            case LevelClassification.LevelEleven_LevelFifteen:
                InstantiateLevelToggle(7, lvc);
                break;
            case LevelClassification.LevelSixteen_LevelTwenty:
                InstantiateLevelToggle(7, lvc);
                break;
			case LevelClassification.LevelTwenty_One_LevelTwenty_Five:
                InstantiateLevelToggle(7, lvc);
                break;
        }
	}


    /// <summary>
    /// Clones the hidden prefab number times and configures the clones. Every clone joins the
    /// ToggleGroup on LevelToggleParents, including the AllRole clones that sit under
    /// LevelToggleParents_AllRole, so only one sub-toggle in the whole row can be on. Turning on
    /// the first clone at the end selects the default entry.
    /// </summary>
    private void InstantiateLevelToggle(int number, LevelClassification lvc)
    {
        List<RoleToggle> newFirstLayerToggles = new List<RoleToggle>();

        if (lvc == LevelClassification.AllRole)
        {
            gos = roleTogglePrefab_AllRole.gameObject;
            parent = LevelToggleParents_AllRole;
        }
        else
        {
            gos = roleTogglePrefab.gameObject;
            parent = LevelToggleParents;
        }


        for (int i = 0; i < number; i++)
        {
            GameObject go = Object.Instantiate(gos.gameObject);

            go.gameObject.SetActive(true);
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one;
            // Z is forced to 0 after reparenting, since SetParent keeps the world position and
            // could leave the clone at another depth.
            go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);

            newFirstLayerToggles.Add(go.GetComponent<RoleToggle>());
        }



        switch (lvc)
        {
            case LevelClassification.AllRole:
				for (int i = 0; i < newFirstLayerToggles.Count; i++)
                {
					newFirstLayerToggles[i].Clean();
					newFirstLayerToggles[i].roleToggle.group = LevelToggleParents.GetComponent<ToggleGroup>();
                    newFirstLayerToggles[i].roleScript = this;
                    newFirstLayerToggles[i].selfLvC = lvc;
                    newFirstLayerToggles[i].IsRoleSpecialChooseState = true;
                    // The four AllRole clones get choose states 11, 12, 13 and 14 in order.
                    newFirstLayerToggles[i].selfChooseState = (WhileAllchooseState)(i + 11);
                }

                newFirstLayerToggles[0].roleToggle.isOn = true;
                break;
            case LevelClassification.LevelSix_LevelTen:
            case LevelClassification.LevelOne_LevelFive:
            case LevelClassification.LevelEleven_LevelFifteen:
            case LevelClassification.LevelSixteen_LevelTwenty:
			case LevelClassification.LevelTwenty_One_LevelTwenty_Five:
				for (int i = 0; i < number; i++)
                {
					newFirstLayerToggles[i].Clean();
					newFirstLayerToggles[i].selfLvC = lvc;
					newFirstLayerToggles[i].roleToggle.group = LevelToggleParents.GetComponent<ToggleGroup>();
                    newFirstLayerToggles[i].roleScript = this;

                    // Clone 0 stands for the whole range and gets no selfLevel; the others count
                    // up from the classification's enum value, so with an enum value of 6 the six
                    // clones get levels 6 through 11.
                    if (i >= 1)
                    {
                        newFirstLayerToggles[i].selfLevel = (i - 1) + (int)lvc;
                    }
                }

                newFirstLayerToggles[0].IsFirstAllLevelClassificationRole = true;

                newFirstLayerToggles[0].roleToggle.isOn = true;

                break;
        }
    }

    /// <summary>
    /// Fills the five radar axes from the per-level stat tables, dividing by 100 so a stored 80 is
    /// drawn as 0.8. Deactivating and reactivating the chart makes it redraw with the new values.
    /// </summary>
    public void ChangePentacleOfRoleItem(RoleItem ro)
	{
        tftRadarChart.values[0] = ro.roleInfo.addInitalHpshow[ro.roleInfo.roleLevel]/100f;
        tftRadarChart.values[1] = ro.roleInfo.faceScoreShow[ro.roleInfo.roleLevel] / 100f;
        tftRadarChart.values[2] = ro.roleInfo.openBoxTimeReductShow[ro.roleInfo.roleLevel] / 100f;
        tftRadarChart.values[3] = ro.roleInfo.eneyerConsumptiReductShow[ro.roleInfo.roleLevel] / 100f;
        tftRadarChart.values[4] = ro.roleInfo.addInitalEnergyShow[ro.roleInfo.roleLevel] / 100f;
        tftRadarChart.gameObject.SetActive(false);
        tftRadarChart.gameObject.SetActive(true);

        // The next-level chart is hidden first and shown again only when roleLevel is below 3;
        // reading roleLevel + 1 means each stat table needs entries up to index 3.
        Role_RadarChart_nextLevel.gameObject.SetActive(false);
        if (ro.roleInfo.roleLevel < 3)
        {
            Role_RadarChart_nextLevel.values[0] = ro.roleInfo.addInitalHpshow[ro.roleInfo.roleLevel + 1] / 100f;
            Role_RadarChart_nextLevel.values[1] = ro.roleInfo.faceScoreShow[ro.roleInfo.roleLevel + 1] / 100f;
            Role_RadarChart_nextLevel.values[2] = ro.roleInfo.openBoxTimeReductShow[ro.roleInfo.roleLevel + 1] / 100f;
            Role_RadarChart_nextLevel.values[3] = ro.roleInfo.eneyerConsumptiReductShow[ro.roleInfo.roleLevel + 1] / 100f;
            Role_RadarChart_nextLevel.values[4] = ro.roleInfo.addInitalEnergyShow[ro.roleInfo.roleLevel + 1] / 100f;
            Role_RadarChart_nextLevel.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// 展示引导角色
	/// </summary>
	void SetGuideRole()
	{
		// GetGuideRoleItem is called once for the test and again for the call, and each call
		// switches the window into guide mode.
		if (GetGuideRoleItem() != null)
		{
			GetGuideRoleItem().SetGuidanceRoleOut ();
		}
	}



	/// <summary>
	/// 获得所有角色中要引导的一个角色
	/// </summary>
	RoleItem GetGuideRoleItem()
	{
        // Calling this turns on guide mode as a side effect, even when no role is found.
        isGuideRole = true;

        //目前所有的引导角色都是金币角色
        List<RoleItem> roleList = RoleManager.GetInstance().GetRoleItemListByLevel(RoleManager.GetInstance().GetAllRoleItemList(), 2);

        // Sorting by ascending price makes the loop below return the cheapest role whose cost type
        // is Coin, or null when none of the filtered roles costs coins.
        roleList.Sort((RoleItem ri1, RoleItem ri2) => { return ri1.roleInfo.price.CompareTo(ri2.roleInfo.price); });

	    foreach (var roleItem in roleList)
	    {
	        if (roleItem.roleInfo.buyRoleCostType == ShopItemType.Coin)
	        {
	            return roleItem;
	        }
	    }

		return null;
	}

    
}
