/*
 * Runs the game's main menu window. Awake finds the widgets by child name and attaches click
 * handlers. Start, OnWindowEnter and OnWindowEnable then refresh badges, guidance markers, gift
 * offers, the displayed role and announcements from the shared GamePlayData singleton. Most mode
 * buttons follow the same chain: a level gate, a one-time rule screen that calls the same handler
 * back, a disabled button while HttpHelper.Md5CheckAfterLogin runs, and then either the Matching
 * window or a logout tip, depending on the response code. Listeners for friend, message board,
 * sign-in and card events exist only between OnEnable and OnDisable. Update re-layers the role
 * skeleton every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using System.IO.Compression;
using BrareRa;

/// <summary>
/// The main menu window; Awake stores the live instance in the static instance field.
/// </summary>
public class MainInterface : UIBaseWindow, EventListener
{
    #region KTData
    /// <summary>
    /// KTPlay entry button; Start toggles its parent, not the button itself, when SDK availability
    /// changes.
    /// </summary>
    private GameObject m_ktBtn;
    /// <summary>
    /// Marker for new KTPlay activities; hidden in Start until the activity delegate reports new
    /// ones.
    /// </summary>
    private Image m_ktTipImage;
    #endregion

    private GameObject singleModeBtn;
    private GameObject teamModeBtn;
    private GameObject customModeBtn;
    private GameObject setBtn;
    private GameObject self_headBtn;
    private GameObject roleBtn;
    private GameObject friendBtn;
    private GameObject shopBtn;
    private GameObject survivalBtn;
    private GameObject rankBtn;
    private GameObject announcementBtn;
    private GameObject freeCoinBtn;
    private GameObject boardMessageBtn;
    private GameObject signInBtn;
    private GameObject questionBtn;
    private GameObject adsToCoinsBtn;
    private GameObject knapsackBtn;
    /// <summary>
    /// Badge on the backpack button, shown by updateKnapsack when GamePlayData.checkHasBox is true.
    /// </summary>
    private Image knapsackTipImage;
    private GameObject ruleBtn;
    private GameObject questionBtnNumberTwo;
    private GameObject skillBtn;
    private GameObject taskBtn;
    private Text friendsTipText;
    /// <summary>
    /// First double-experience banner; DealDoubleExpRemainingTime fills it with the count-based
    /// text, or the time-based text when no count is left.
    /// </summary>
    private GameObject DoubleCardTips1;
    /// <summary>
    /// Second double-experience banner, used only when both the count-based and time-based cards
    /// are active.
    /// </summary>
    private GameObject DoubleCardTips2;

    private Image friensdTipImg;
    private Camera uiCameraFront;

    /// <summary>
    /// Set in Awake, so it holds the most recently awakened MainInterface.
    /// </summary>
    public static MainInterface instance;

    private float lastTime = 500;

    private Vector3 secondPosition;
    private Vector3 thirdPosition;
    private Vector3 fouthPosition;
    private Vector3 fifthPosition;

    /// <summary>
    /// Last skeleton asset passed to ChangeRoleModel.
    /// </summary>
    private SkeletonDataAsset dataAsset;
    /// <summary>
    /// The role skeleton shown on the menu; its sorting order and layer are rewritten by
    /// Player_SelfSortingOrder and Update.
    /// </summary>
    private SkeletonAnimation player_Self;
    RollAnnouncement rollAScript;
    MessageBoardItem mbItmScript;

    //Guidance
    GameObject guidanceHunt;
    GameObject guidanceRole;
    GameObject GuidanceBG;

    GameObject videoAnimGo;

    GameObject giftGo;

    Text giftText;

    /// <summary>
    /// True while showGetGiftBox is stepping through queued gift props; OnWindowEnter skips
    /// showGetGift while it is set.
    /// </summary>
    bool showGetGiftSuccess = false;
    /// <summary>
    /// Skill slot display for the current role; ChangeRoleModel refreshes it after each model swap.
    /// </summary>
    [HideInInspector]public InMainRoleSkillSplot inmainRoleSkillSplot;
    /// <summary>
    /// Label inside the free-coin button; the ad countdown writes mm:ss into it, and GetAdsShow
    /// restores the fixed label.
    /// </summary>
    private Text TxtAdsDes;
    /// <summary>
    /// All lookups search by child name, so renaming a child in the prefab breaks the matching
    /// field here. Badges and guidance markers start hidden, and the later refresh methods decide
    /// when to show them.
    /// </summary>
    void Awake()
    {
        instance = this;
        m_ktBtn = GameUtility.FindDeepChild(gameObject, "Button-KTPlay").gameObject;
        m_ktTipImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-HasNewActivities");
        singleModeBtn = GameUtility.FindDeepChild(gameObject, "Button-Single").gameObject;
        teamModeBtn = GameUtility.FindDeepChild(gameObject, "Button-Team").gameObject;
        setBtn = GameUtility.FindDeepChild(gameObject, "Button-Set").gameObject;
        self_headBtn = GameUtility.FindDeepChild(gameObject, "Button-Self").gameObject;
        roleBtn = GameUtility.FindDeepChild(gameObject, "Button-Role").gameObject;
        friendBtn = GameUtility.FindDeepChild(gameObject, "Button-Friend").gameObject;
        shopBtn = GameUtility.FindDeepChild(gameObject, "Button-Shop").gameObject;
        rankBtn = GameUtility.FindDeepChild(gameObject, "Button-Rank").gameObject;
        survivalBtn = GameUtility.FindDeepChild(gameObject, "Button-Survival").gameObject;
        announcementBtn = GameUtility.FindDeepChild(gameObject, "Button-Announcement").gameObject;
        freeCoinBtn = GameUtility.FindDeepChild(gameObject, "Button-FreeCoin").gameObject;
        // Searched under freeCoinBtn rather than the whole window, so it picks up the button's own
        // child named "Text".
        TxtAdsDes = GameUtility.FindDeepChild<Text>(freeCoinBtn, "Text");
        boardMessageBtn = GameUtility.FindDeepChild(gameObject, "Button-BoardMessage").gameObject;
        signInBtn = GameUtility.FindDeepChild(gameObject, "Button-SinIn").gameObject;
        knapsackBtn = GameUtility.FindDeepChild(gameObject, "Button-Knapsack").gameObject;
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(gameObject, "Player_Self_InMain");
        friendsTipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-FriendInvite");
        friensdTipImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-FriendInvite");
        knapsackTipImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Knapsack");
        uiCameraFront = GameUtility.FindDeepChild<Camera>(gameObject, "UICameraFront");
        rollAScript = GameUtility.FindDeepChild<RollAnnouncement>(gameObject, "RollAnnouncement");
        questionBtn = GameUtility.FindDeepChild(gameObject, "Button-Ques").gameObject;
        mbItmScript = GameUtility.FindDeepChild<MessageBoardItem>(gameObject, "MessageBoardItem");

        // Both guidance markers are searched under their own buttons, so each belongs to the
        // button it points at.
        guidanceHunt = GameUtility.FindDeepChild(survivalBtn, "GuidanceHunt").gameObject;
        guidanceRole = GameUtility.FindDeepChild(roleBtn, "GuidanceRole").gameObject;
        GuidanceBG = GameUtility.FindDeepChild(gameObject, "GuidanceBG").gameObject;
        customModeBtn = GameUtility.FindDeepChild(gameObject, "Button-Custom").gameObject;
        ruleBtn = GameUtility.FindDeepChild(gameObject, "Button-Rule").gameObject;
        questionBtnNumberTwo = GameUtility.FindDeepChild(gameObject, "Button-Ques_Second").gameObject;
        skillBtn = GameUtility.FindDeepChild(gameObject, "Button-Skill").gameObject;
        giftGo = GameUtility.FindDeepChild(gameObject, "Gift").gameObject;

        // Transform.FindChild checks only the named path below giftGo, unlike the deep searches
        // above.
        giftText = giftGo.transform.FindChild("Text").GetComponent<Text>();

        taskBtn = GameUtility.FindDeepChild(gameObject, "Button-Task").gameObject;
        // This public field is assigned here, so any value set in the inspector is overwritten on
        // Awake.
        Button_Reward = GameUtility.FindDeepChild(gameObject, "Button-Reward").gameObject;
        DoubleCardTips1 = GameUtility.FindDeepChild(gameObject, "DoubleCardTips1").gameObject;
        DoubleCardTips2 = GameUtility.FindDeepChild(gameObject, "DoubleCardTips2").gameObject;
        // Hidden until DealDoubleExpRemainingTime decides which banners apply.
        DoubleCardTips1.SetActive(false);
        DoubleCardTips2.SetActive(false);
        inmainRoleSkillSplot = GameUtility.FindDeepChild<InMainRoleSkillSplot>(gameObject, "InMainRoleSkillSplot");

        guidanceHunt.SetActive(false);
        guidanceRole.SetActive(false);
        GuidanceBG.SetActive(false);

        rollAScript.gameObject.SetActive(false);

        // Sets the backpack badge once on creation; other code can call updateKnapsack again
        // later.
        updateKnapsack();

        // Child 0 of the sign-in and role buttons is the reminder badge; UpdateSignedState and
        // UpdateRoleBtnState toggle the same index, so those children must stay first.
        signInBtn.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        roleBtn.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        EventTriggerListener.OnClickAddListener(m_ktBtn, OnclickKTPlayBtn);
        // The generic overload passes false as showRule, so a normal click always goes through the
        // first-time rule check.
        EventTriggerListener.OnClickAddListener<bool>(singleModeBtn, OnclickSingleModel, false);
        EventTriggerListener.OnClickAddListener<bool>(teamModeBtn, OnclickTeamModel, false);
        EventTriggerListener.OnClickAddListener(customModeBtn, OnClickCustomModel);
        EventTriggerListener.OnClickAddListener(self_headBtn, OnClickSelfBtn);
        EventTriggerListener.OnClickAddListener(roleBtn, OnClickRoleBtn);
        EventTriggerListener.OnClickAddListener(friendBtn, OnClickFriendBtn);
        EventTriggerListener.OnClickAddListener(shopBtn, OnClickShopBtn);
        EventTriggerListener.OnClickAddListener(rankBtn, OnClickRankBtn);
        EventTriggerListener.OnClickAddListener(setBtn, OnClickSetBtn);
        EventTriggerListener.OnClickAddListener(announcementBtn, OnClickAnnouncementBtn);
        EventTriggerListener.OnClickAddListener(freeCoinBtn, OnClickGetFreeCoin);
        EventTriggerListener.OnClickAddListener(boardMessageBtn, OnClickBoardMessage);
        EventTriggerListener.OnClickAddListener(signInBtn, OnClickSignInBtn);
        EventTriggerListener.OnClickAddListener<bool>(survivalBtn, OnClickSurvival, false);
        EventTriggerListener.OnClickAddListener(questionBtn, OnClickQuesBtn);
        // Both question buttons open the same questionnaire handler.
        EventTriggerListener.OnClickAddListener(questionBtnNumberTwo, OnClickQuesBtn);
        EventTriggerListener.OnClickAddListener(skillBtn, OnClickSkillBtn);
        EventTriggerListener.OnClickAddListener(taskBtn, OnClickTaskBtn);
        EventTriggerListener.OnClickAddListener(Button_Reward, OnClickReward);
        EventTriggerListener.OnClickAddListener(knapsackBtn, OnClickKnapsackBtn);
        // The rule button pushes the help window and then asks it for the general rules, not a
        // mode-specific page.
        EventTriggerListener.OnClickAddListener(ruleBtn, delegate ()
        {
            UIMainController.GetInstance().Push(UIType.GameRuleHelp);
            UIWindowManager.GetInstance().GetWindow(UIType.GameRuleHelp).GetComponent<GameModeHelp>().CommonShowGameRule();
        });

        // Runs last in Awake because it needs giftGo and giftText to be found first.
        showGift();
    }
    public Button checkBtn;
    public GameObject Button_Reward;

    /// <summary>
    /// Opens the turnplate window; no state is checked first.
    /// </summary>
    public void OnClickReward()
    {
        UIMainController.GetInstance().Push(UIType.Turnplate);
    }

    public InputField taskID;
    public InputField addNums;
    /// <summary>
    /// A test hook that parses two input fields and sends them to HttpHelper.MissionTest.
    /// int.TryParse leaves 0 on bad text, so "abc" fails the positive check and nothing is sent.
    /// Entering "5" and "3" calls MissionTest(5, 3).
    /// </summary>
    public void TaskTest()
    {
        int id = -1;
        int nums = -1;
        string scoreText = taskID.text;
        bool isParse = int.TryParse(scoreText, out id);

        scoreText = addNums.text;
        isParse = int.TryParse(scoreText, out nums);

        if (id > 0 && nums > 0)
        {
            HttpHelper.MissionTest(id, nums);
        }
    }

    /// <summary>
    /// Picks the gift button from Pts. At 0 it shows the first-purchase label and opens GiftFirst.
    /// At 1 it shows the continue label and opens GiftContinue. Above 1 the button is hidden. A
    /// negative Pts matches no branch and leaves the button as it was. The onClick handler is
    /// replaced with =, not added, so calling this on every OnWindowEnter does not stack handlers.
    /// </summary>
    void showGift()
    {
        if (GamePlayData.GetInstance().Pts == 0)
        {
            giftGo.SetActive(true);

            EventTriggerListener.Get(giftGo).onClick = (pos, go) =>
              {
                  UIMainController.GetInstance().Push(UIType.GiftFirst);
                  DataAnalysisHelper.ClickTimeInMainUI("首充");
              };

            giftText.text = "首充";
        }
        if (GamePlayData.GetInstance().Pts == 1)
        {
            giftGo.SetActive(true);

            EventTriggerListener.Get(giftGo).onClick = (pos, go) =>
              {
                  UIMainController.GetInstance().Push(UIType.GiftContinue);
                  DataAnalysisHelper.ClickTimeInMainUI("续充");
              };

            giftText.text = "续充";
        }
        if (GamePlayData.GetInstance().Pts > 1)
        {
            giftGo.SetActive(false);
        }
    }

    /// <summary>
    /// Shows purchase rewards in two stages. If a first purchase left a gift role, that role is
    /// added and shown, and the window's close callback clears IsFirstPurchased, pops the window
    /// and continues with the box chain. Because IsFirstPurchased stays true until that callback
    /// runs, the second branch cannot fire in the same call. It handles a later purchase by going
    /// straight to the box chain.
    /// </summary>
    void showGetGift()
    {
        if (GamePlayData.GetInstance().IsFirstPurchased && GamePlayData.GetInstance().giftRole != null && GamePlayData.GetInstance().giftRole.Count > 0)
        {
            UIMainController.GetInstance().Push(UIType.GiftRole);
            // The role id is read from giftRole here and passed to initRole before the list is
            // cleared below, so clearing it afterwards does not affect the shown window.
            GamePlayData.GetInstance().AddNewHaveRole((int)GamePlayData.GetInstance().giftRole[0]);
            UIWindowManager.GetInstance().GetWindow(UIType.GiftRole).GetComponent<Gift>().
                initRole(() =>
                {
                    GamePlayData.GetInstance().IsFirstPurchased = false;
                    UIMainController.GetInstance().Pop();
                    showGetGiftBox();
                }, -1, (int)GamePlayData.GetInstance().giftRole[0]);

            // Cleared right away, so a second OnWindowEnter before the window closes does not add
            // the role again.
            GamePlayData.GetInstance().giftRole = null;
        }
        if (!GamePlayData.GetInstance().IsFirstPurchased && GamePlayData.GetInstance().IsSecondPurchased)
        {
            showGetGiftBox();
            GamePlayData.GetInstance().IsSecondPurchased = false;
        }

    }

    /// <summary>
    /// Shows queued gift props one at a time. Each close callback removes the front entry and calls
    /// this method again until the list is empty. For example, a queue of 121 then 123 raises the
    /// bronze count and shows it, then raises the gold count and shows it, and then clears
    /// showGetGiftSuccess. Ids other than 121 to 124 are still shown but raise no counter.
    /// </summary>
    void showGetGiftBox()
    {
        if (GamePlayData.GetInstance().giftProp != null && GamePlayData.GetInstance().giftProp.Count > 0)
        {
            // Set before the first window opens, so OnWindowEnter does not start another chain
            // while this one runs.
            showGetGiftSuccess = true;

            UIMainController.GetInstance().Push(UIType.GiftRole);

            if ((int)GamePlayData.GetInstance().giftProp[0] == 121)
            {
                GamePlayData.GetInstance().Bronze_Box_Number++;
            }
            if ((int)GamePlayData.GetInstance().giftProp[0] == 122)
            {
                GamePlayData.GetInstance().Silver_Box_Number++;
            }
            if ((int)GamePlayData.GetInstance().giftProp[0] == 123)
            {
                GamePlayData.GetInstance().Gold_Box_Number++;
            }
            if ((int)GamePlayData.GetInstance().giftProp[0] == 124)
            {
                GamePlayData.GetInstance().Ghost_Box_Number++;
            }

            UIWindowManager.GetInstance().GetWindow(UIType.GiftRole).GetComponent<Gift>().
                initRole(() =>
                {
                    UIMainController.GetInstance().Pop();
                    GamePlayData.GetInstance().giftProp.RemoveAt(0);
                    if (GamePlayData.GetInstance().giftProp.Count > 0)
                    {
                        showGetGiftBox();
                    }
                    else
                    {
                        showGetGiftSuccess = false;
                    }

                }, (int)GamePlayData.GetInstance().giftProp[0], -1);

        }
    }

    /// <summary>
    /// Mirrors GamePlayData.checkHasBox onto the backpack badge; it must be called again whenever
    /// box counts change.
    /// </summary>
    public void updateKnapsack()
    {
        knapsackTipImage.gameObject.SetActive(GamePlayData.GetInstance().checkHasBox());
    }

    /// <summary>
    /// Declared with new, so it hides the base class Start instead of overriding it. The guidance
    /// checks run in order, so several can apply at once. Inside the IsNeedGuidanced block only one
    /// of the two dialogs or the level-up check runs. That matters because OnWindowEnable skips
    /// CheckIsLevelUp while guidance is needed.
    /// </summary>
    new void Start()
    {
        if (!GuidanceManager.checkClickOne())
        {
            DataAnalysisHelper.GuidanceBegin(0);
            UIMainController.GetInstance().Push(UIType.Guidancedialog1);
        }
        if (GuidanceManager.checkGuidanceHunt())
        {
            DataAnalysisHelper.GuidanceBegin(1);
            showGuidanceHunt();
        }

        if (GamePlayData.GetInstance().IsNeedGuidanced)
        {
            if (GuidanceManager.checkStartHuntGame())
            {
                DataAnalysisHelper.guidanceSuccess(6);
                DataAnalysisHelper.GuidanceBegin(7);
                // Advances the stored guidance step before pushing the dialog that belongs to it.
                GuidanceManager.GetGuidanceStep();
                UIMainController.GetInstance().Push(UIType.Guidancedialog6);
            }
            else if (GuidanceManager.checkHuntGameTimesTwo())
            {
                DataAnalysisHelper.guidanceSuccess(8);
                DataAnalysisHelper.GuidanceBegin(9);
                GuidanceManager.GetGuidanceStep();
                UIMainController.GetInstance().Push(UIType.Guidancedialog7);
            }
            else
            {
                CheckIsLevelUp();
            }
        }

        // Runs after showGuidanceHunt above, so a finished guidance hides the markers that may
        // just have been shown.
        if (GuidanceManager.checkSucessGuidance())
        {
            hideGuidanceHunt();
        }

        checkShowAppraise();
        #region KTData
        // Sets the current availability first, then registers for later changes.
        m_ktBtn.transform.parent.gameObject.SetActive(KTPlay.IsEnabled());
        KTPlay.SetAvailabilityChangedDelegate((bool isEnabled) =>
        {
            //这里根据isEnabled判断入口按钮的可用性。Show the button UI 
            m_ktBtn.transform.parent.gameObject.SetActive(isEnabled);
        });
        m_ktTipImage.transform.gameObject.SetActive(false);

        KTPlay.SetActivityStatusChangedDelegate((bool hasNewActivities) =>
        {
            //这里根据hasNewActivities判断是否有新活动，如果有新活动则显示提示消息。
            m_ktTipImage.transform.gameObject.SetActive(hasNewActivities);
        });
        // Lowers game volume while the SDK plays its own sound; the stop delegate below restores
        // it.
        KTPlay.SetSoundStartDelegate(() =>
        {
            AudioManager.instance.RefusedVolume();

        });

        KTPlay.SetSoundStopDelegate(() =>
        {
            //声音停止，按照项目需求重新播放
            AudioManager.instance.ResumeVolume();
        });
        #endregion
    }

    private void checkShowAppraise()
    {
    }

    /// <summary>
    /// Called from OnWindowEnable to refresh the friend request badge.
    /// </summary>
    private void Init()
    {
        //friend button
        IsIosReview();
        UpdateFriendsNum();
    }

    #region Old Ads System
    public void MainPannelAdsBtnEableCtr()
    {
    }
    #endregion

    #region New Ads System

    /// <summary>
    /// Starts a countdown of newTimeNum seconds in the free-coin label and passes false to
    /// ShowOrNoAnim for the duration.
    /// </summary>
    public void AdsTimeShowManager(int newTimeNum)
    {
        StartCoroutine(AdsTimeReduce(newTimeNum));
        ShowOrNoAnim(false);
    }

    /// <summary>
    /// Counts down once per second, showing the remaining time before each wait. With a timer of 3
    /// it shows 00:02, 00:01 and 00:00. After the last wait it resets the watch count to 0, raises
    /// it by one, restores the label and passes true to ShowOrNoAnim. If isGotoBack is set, the
    /// timer is forced to 0 after the timer&lt;1 check, so the loop ends without that reset unless
    /// the count had already reached 0. A timer of 0 or less skips the loop and leaves the label
    /// unchanged.
    /// </summary>
    IEnumerator AdsTimeReduce(int timer)
    {
        while (timer > 0)
        {
            timer--;
            GetTimeShow(timer);
            yield return new WaitForSeconds(1);
            if (timer < 1)
            {
                VideoBtnTimer._instance.SetWatchTimes(0);
                VideoBtnTimer._instance.watchTimes++;
                GetAdsShow();
                ShowOrNoAnim(true);
            }
            if (VideoBtnTimer.isGotoBack)
            {
                timer = 0;
                VideoBtnTimer.isGotoBack = false;
                Debug.LogError("-------\tisGotoBack: " + VideoBtnTimer.isGotoBack);
            }
        }
    }

    private void GetTimeShow(int timer)
    {
        // timer / 60 is already integer division, so FloorToInt only converts the type.
        int minute = Mathf.FloorToInt(timer / 60);
        int second = Mathf.FloorToInt(timer % 60);
        string str = string.Empty;
        // Pads single digits with a leading zero. 125 seconds gives 2 and 5, shown as "02:05"; 754
        // seconds gives "12:34". Minutes of 100 or more print all their digits.
        if (minute / 10 >= 1)
        {
            str += minute;
        }
        else
        {
            str += "0" + minute;
        }
        if (second / 10 >= 1)
        {
            str += ":" + second;
        }
        else
        {
            str += ":0" + second;
        }
        TxtAdsDes.text = str;
    }

    /// <summary>
    /// Puts the fixed free-coin text back into the button label.
    /// </summary>
    public void GetAdsShow()
    {
        string str = string.Empty;
        str += "免费金币";
        TxtAdsDes.text = str;
    }

    #endregion

    void IsIosReview()
    {
    }


    void OnclickKTPlayBtn()
    {

        KTPlay.Show();
    }

    /// <summary>
    /// Starts single mode. It hides the box tip, blocks players below singleUnLockLevel, and on the
    /// first try shows the single-mode rules once. Only then does it ask the server through
    /// HttpHelper.Md5CheckAfterLogin. The rule screen receives this same method as its callback.
    /// </summary>
    void OnclickSingleModel(bool showRule)
    {
        GamePlayData.GetInstance().IsLogin = false;
        if (BuyBoxTips.instance!=null)
        {
            BuyBoxTips.instance.HideTips();
        }
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().singleUnLockLevel)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
            UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().SingleTips();
            return;
        }

        // The rule screen appears only when no single game has been played, showRule is false and
        // the stored click flag for this player is not 1.
        if (GamePlayData.GetInstance().PlayerPlayTimes_Single < 1 && !showRule)
        {
            int isclick = ArchiveData.GetInstance().GetIsClickSingleBtn(GamePlayData.GetInstance().PlayerID);
            if (isclick != 1)
            {
                // The flag is stored before the rule screen opens, so the next click skips this
                // block even if the screen is closed early.
                ArchiveData.GetInstance().SetIsClickSingleBtn(GamePlayData.GetInstance().PlayerID);
                UIMainController.GetInstance().Push(UIType.GameRuleHelp);
                UIWindowManager.GetInstance().GetWindow(UIType.GameRuleHelp).GetComponent<GameModeHelp>().
                    JustShowSingleModeRule(OnclickSingleModel);
                return;
            }

        }

        DataAnalysisHelper.ClickTimeInMainUI("个人模式");

        // The button is disabled while the server check is pending and re-enabled in the two
        // response branches below.
        singleModeBtn.gameObject.GetComponent<Button>().enabled = false;

        HttpHelper.Md5CheckAfterLogin((ResponseData r_data) =>
        {
            Debug.Log(r_data.code);
            // Codes 502 and 503 both continue into matching for single mode.
            if (r_data.code == 502 || r_data.code == 503)
            {
                Debug.Log("SingleModel");
                singleModeBtn.gameObject.GetComponent<Button>().enabled = true;
                AudioManager.instance.PlayEffect(SoundType.Button);
                GamePlayData.GetInstance().SetGameMode(GameMode.single);
                UIMainController.GetInstance().Push(UIType.Matching);
                // The match settings come from gameMatchData under the single key, so that key
                // must be present.
                UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>()
                .Init(GamePlayData.GetInstance().gameMatchData[GameMode.single], GameMode.single);
            }
            else if (r_data.code == 909)
            {
                singleModeBtn.gameObject.GetComponent<Button>().enabled = true;
                UIMainController.GetInstance().Push(UIType.Tip);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("登录失效", OnLogOut);
            }
        });


    }

    /// <summary>
    /// Starts hunt mode. Instead of a level gate it shows the guidance rule screen until
    /// GuidanceManager.checkWatchVideo passes. Before that screen opens, it advances the guidance
    /// step and stores the hunt-click flag. The screen is given this method as its callback.
    /// </summary>
    void OnClickSurvival(bool showRule = false)
    {

        GamePlayData.GetInstance().IsLogin = false;

        if (BuyBoxTips.instance != null)
        {
            BuyBoxTips.instance.HideTips();
        }
        if (!GuidanceManager.checkWatchVideo())
        {
            DataAnalysisHelper.GuidanceBegin(2);

            GuidanceManager.SetGuidanceStep();
            ArchiveData.GetInstance().SetIsClickHuntBtn(GamePlayData.GetInstance().PlayerID);
            UIMainController.GetInstance().Push(UIType.GameRuleHelp);
            UIWindowManager.GetInstance().GetWindow(UIType.GameRuleHelp).GetComponent<GameModeHelp>().
                OnAndroidPlayerGuidance(OnClickSurvival);
            return;
        }

        DataAnalysisHelper.ClickTimeInMainUI("狩猎模式");
        singleModeBtn.gameObject.GetComponent<Button>().enabled = false;

        HttpHelper.Md5CheckAfterLogin((ResponseData r_data) =>
        {
            Debug.Log(r_data.code);
            // Same response handling as single mode, but the mode is set to hunt and the hunt
            // entry of gameMatchData is used.
            if (r_data.code == 502 || r_data.code == 503)
            {
                singleModeBtn.gameObject.GetComponent<Button>().enabled = true;

                AudioManager.instance.PlayEffect(SoundType.Button);
                GamePlayData.GetInstance().SetGameMode(GameMode.hunt);
                UIMainController.GetInstance().Push(UIType.Matching);
                UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().Init(GamePlayData.GetInstance().gameMatchData[GameMode.hunt], GameMode.hunt);

            }
            else if (r_data.code == 909)
            {
                singleModeBtn.gameObject.GetComponent<Button>().enabled = true;
                UIMainController.GetInstance().Push(UIType.Tip);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("登录失效", OnLogOut);
            }
        });


    }

    void OnClickQuesBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("问卷调查");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Questionnaire);

    }
    void OnClickSkillBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("技能");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.RoleSkill);
    }
    /// <summary>
    /// Leaves the session: it pops and clears the UI stack, pauses the music, closes the socket,
    /// clears game data and loads the splash scene. Data is cleared before the scene load starts.
    /// </summary>
    void OnLogOut()
    {
        if (UIMainController.GetInstance()!=null)
        {
            UIMainController.GetInstance().Pop();
            UIMainController.GetInstance().Clear();
        }
        AudioManager.instance.PlayEffect(SoundType.Button);
        AudioManager.instance.PauseBackgroundMusic();
        KFSocketIOManager.getInstance().Close();
        UIMainController.GetInstance().Clear();
        GamePlayData.GetInstance().ClearGameData();
        LoadingScenesManager.GetInstance.LoadSplashScene();
    }

    /// <summary>
    /// Team-mode counterpart of OnclickSingleModel. It uses teamUnLockLevel, the team play count
    /// and the team click flag, and it passes itself to JustShowTeamModeRule.
    /// </summary>
    void OnclickTeamModel(bool showRule = false)
    {
        GamePlayData.GetInstance().IsLogin = false;

        if (BuyBoxTips.instance != null)
        {
            BuyBoxTips.instance.HideTips();
        }
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().teamUnLockLevel)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
            UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().TeamTips();
            return;
        }

        if (GamePlayData.GetInstance().PlayerPlayTimes_Team < 1 && !showRule)
        {
            int isclick = ArchiveData.GetInstance().GetIsClickTeamBtn(GamePlayData.GetInstance().PlayerID);
            if (isclick != 1)
            {
                ArchiveData.GetInstance().SetIsClickTeamBtn(GamePlayData.GetInstance().PlayerID);
                UIMainController.GetInstance().Push(UIType.GameRuleHelp);
                UIWindowManager.GetInstance().GetWindow(UIType.GameRuleHelp).GetComponent<GameModeHelp>().
                    JustShowTeamModeRule(OnclickTeamModel);
                return;
            }

        }
        DataAnalysisHelper.ClickTimeInMainUI("团队模式");
        Debug.Log("TeamModel");
        teamModeBtn.gameObject.GetComponent<Button>().enabled = false;

        HttpHelper.Md5CheckAfterLogin((ResponseData r_data) =>
        {

            Debug.Log(r_data.code);
            if (r_data.code == 502 || r_data.code == 503)
            {
                teamModeBtn.gameObject.GetComponent<Button>().enabled = true;

                AudioManager.instance.PlayEffect(SoundType.Button);
                GamePlayData.GetInstance().SetGameMode(GameMode.team);
                UIMainController.GetInstance().Push(UIType.Matching);
                UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().Init(GamePlayData.GetInstance().gameMatchData[GameMode.team], GameMode.team);


            }
            else if (r_data.code == 909)
            {
                teamModeBtn.gameObject.GetComponent<Button>().enabled = true;
                UIMainController.GetInstance().Push(UIType.Tip);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("登录失效", OnLogOut);
            }
        });


    }
    /// <summary>
    /// Friend-level gated entry to custom rooms. It has no first-time rule step and does not call
    /// SetGameMode; on success the Matching window is started through OnCustomModelComing instead
    /// of Init.
    /// </summary>
    void OnClickCustomModel()
    {
        GamePlayData.GetInstance().IsLogin = false;
        if (BuyBoxTips.instance != null)
        {
            BuyBoxTips.instance.HideTips();
        }

        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().frienUnLockLevel)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
            UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().FriendTips();
            return;
        }
        DataAnalysisHelper.ClickTimeInMainUI("自定义模式");
        Debug.Log("CustomModel");
        customModeBtn.gameObject.GetComponent<Button>().enabled = false;
        HttpHelper.Md5CheckAfterLogin((ResponseData r_data) =>
        {
            Debug.Log(r_data.code);
            if (r_data.code == 502 || r_data.code == 503)
            {
                customModeBtn.gameObject.GetComponent<Button>().enabled = true;

                AudioManager.instance.PlayEffect(SoundType.Button);
                UIMainController.GetInstance().Push(UIType.Matching);
                UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().OnCustomModelComing();

            }
            else if (r_data.code == 909)
            {
                customModeBtn.gameObject.GetComponent<Button>().enabled = true;
                UIMainController.GetInstance().Push(UIType.Tip);
                UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("登录失效", OnLogOut);

            }
        });


    }

    void OnClickSelfBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("头像");
        Debug.Log("OnClickSelfBtn");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.PlayerSelfInfo);
    }

    void OnClickRoleBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("角色");
        Debug.Log("OnClickRoleBtn");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Role);
        // Opens the role window on the currently selected role.
        UIWindowManager.GetInstance().GetWindow(UIType.Role).GetComponent<Role>().Init(GamePlayData.GetInstance().SelectedPlayerID, false);
    }

    /// <summary>
    /// Fetches the friend list first; the Friend window opens only when the callback returns code
    /// 500, and any other code leaves the screen unchanged.
    /// </summary>
    void OnClickFriendBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("好友");
        Debug.Log("OnClickFriendBtn");
        AudioManager.instance.PlayEffect(SoundType.Button);
        FriendsManager.defaultManager.GetFriends((ResponseData r_data) =>
        {
            if (r_data.code == 500)
            {
                UIMainController.GetInstance().Push(UIType.Friend);
                UIWindowManager.GetInstance().GetWindow(UIType.Friend).GetComponent<Friend>().Init(false);
            }
        }, true);

    }
    void OnClickShopBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("商店");
        Debug.Log("OnClickShopBtn");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Shop);
        // Opens the shop on the diamond tab.
        UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Diamond, false);
    }
    void OnClickRankBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("排行榜");
        Debug.Log("OnClickRankBtn");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Rank);
        // The rank window is pushed first and filled by Rank.Init only when the rank data request
        // calls back.
        HttpHelper.GetRankInfo(ArchiveData.GetInstance().GetTimeStepForRank(), () =>
        {
            UIWindowManager.GetInstance().GetWindow(UIType.Rank).GetComponent<Rank>().Init();
        });
    }
    void OnClickSetBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("设置");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Set);
        Debug.Log("OnClickSetBtn");
    }
    void OnClickAnnouncementBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("公告");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Announcement);
        Debug.Log("OnClickAnnouncementBtn");
    }

    void OnClickGetFreeCoin()
    {
        DataAnalysisHelper.ClickTimeInMainUI("免费金币");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.InviteInstall);
        Debug.Log("OnClickGetFreeCoin");
    }

    void OnClickBoardMessage()
    {
        DataAnalysisHelper.ClickTimeInMainUI("留言板");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.MessageBoard);
        Debug.Log("OnClickBoardMessage");
    }

    void OnClickSignInBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("签到板");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.SignIn);
        UIWindowManager.GetInstance().GetWindow(UIType.SignIn).GetComponent<SignIn>().Init();
        Debug.Log("OnClickBoardMessage");
    }

    void OnClickKnapsackBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("背包");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Knapsack);
        // Opens the backpack on tab 0.
        UIWindowManager.GetInstance().GetWindow(UIType.Knapsack).GetComponent<Knapsack>().Init(0);
        Debug.Log("OnClickBoardMessage");
    }

    void OnClickAdsToCoinsBtn()
    {
    }

    /// <summary>
    /// Refreshes the window each time it is enabled. It resets the scene flags, redraws the
    /// double-experience banners and lock badges, and loads the selected role's skeleton, material
    /// and skin by role name. It also updates friends, music and the rolling announcement. The
    /// level-up check runs here only outside guidance; during guidance Start handles it.
    /// </summary>
    public override void OnWindowEnable()
    {
        GamePlayData.GetInstance().isLoadingScene = false;
        GamePlayData.GetInstance().IsEndGame = false;
        FindObjectOfType<MainBG>().ChangeMainSceneBg();
        AudioManager.instance.ResumeVolume();
        DealDoubleExpRemainingTime();
        LockTips();

        // After 0.2 seconds it shows the purchase result for a newly obtained role once, clears
        // getNewRole, and refreshes the sign-in badge.
        GameUtility.GetInstance().DelayTime(0.2f, () =>
         {
             if (GamePlayData.GetInstance().getNewRole == true)
             {
                 UIMainController.GetInstance().Push(UIType.BuySuccess);
                 UIWindowManager.GetInstance().GetWindow(UIType.BuySuccess).GetComponent<BuySuccess>().Init(GamePlayData.GetInstance().getNewRoleId);
                 GamePlayData.GetInstance().getNewRole = false;
             }
             UpdateSignedState();
         });
        GamePlayData.GetInstance().IsInRoom = false;
        // The message board is refreshed here only after the first entry; OnWindowEnter clears
        // isFirstIn after its own refresh.
        if (!LoadingOnce.isFirstIn)
        {
            UpdateMainInterfaceMessageBoard();
        }

        Player_SelfSortingOrder(1);
        RoleInfo rolePlayInfo = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(GamePlayData.GetInstance().SelectedPlayerID);
        SkeletonDataAsset newSkeletonDataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(rolePlayInfo.name);
        Material roleMaterial = UIResourceManager.GetInstance().GetRoleMaterial(rolePlayInfo.name);
        ChangeRoleModel(newSkeletonDataAsset, roleMaterial, UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(rolePlayInfo.name));
        //friend button
        UpdateFriendsNum();
        Init();
        AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface, true);
        List<AnnouncementData> rList = GamePlayData.GetInstance().GetRollAnnouncementList();
        // The rolling announcement is shown only when the list is non-empty, otherwise hidden.
        if (rList.Count > 0)
        {
            rollAScript.gameObject.SetActive(true);
            rollAScript.SetAnnouncement(rList);
        }
        else
        {
            rollAScript.gameObject.SetActive(false);
        }

        LoadingOnce.pnmpbInstance.receiverStartGame = false;
        if (!GamePlayData.GetInstance().IsNeedGuidanced)
        {
            CheckIsLevelUp();
        }
    }

    /// <summary>
    /// After 0.01 seconds it pays out the level rewards for each level passed. The loop reads
    /// levelDataDic at PlayerLevel minus i, for i from LevelUpNum down to 1. For example,
    /// PlayerLevel 7 with LevelUpNum 2 reads levels 5 and then 6. Each positive coin or diamond
    /// reward is added and raises its change event. PlayerIsUpLevel is cleared afterwards, so a
    /// second call pays nothing.
    /// </summary>
    public void CheckIsLevelUp()
    {

        GameUtility.GetInstance().DelayTime(0.01f, () =>
        {
            if (GamePlayData.GetInstance().PlayerIsUpLevel == true)
            {
                for (int i = GamePlayData.GetInstance().LevelUpNum; i > 0; i--)
                {
					GameSQLData.Level level = GamePlayData.GetInstance().levelDataDic[GamePlayData.GetInstance().PlayerLevel-i];
					
					int dia = level.diamond;
					int coin = level.coin;
					if (coin > 0)
					{
						GamePlayData.GetInstance ().PlayerCoinNumber = GamePlayData.GetInstance ().PlayerCoinNumber + coin;
						EventDispatcher.GetInstance ().GetEventManagerInstance.TriggerEvent <int> ("event_Coin_Change", GamePlayData.GetInstance ().PlayerCoinNumber);
					}
					if (dia > 0)
					{
						GamePlayData.GetInstance ().PlayerDiamondNummber = GamePlayData.GetInstance ().PlayerDiamondNummber + dia;
						EventDispatcher.GetInstance ().GetEventManagerInstance.TriggerEvent<int> ("event_Diamond_Change", GamePlayData.GetInstance ().PlayerDiamondNummber);
					}
                }

                AudioManager.instance.PlayEffect(SoundType.Sound_LevelUPInMainInterface);
                GamePlayData.GetInstance().PlayerIsUpLevel = false;
                UIMainController.GetInstance().Push(UIType.UpLevelUnLockRolePanel);
                // Hides the role guidance marker because the level-up panel opens on top.
                guidanceRole.SetActive(false);

            }
        });
    }


    void OnClickTaskBtn()
    {
        DataAnalysisHelper.ClickTimeInMainUI("任务奖励");
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.DailyTask);
        UIWindowManager.GetInstance().GetWindow(UIType.DailyTask).GetComponent<DailyTask>().UpdateDailyTaskPanel();
    }

    /// <summary>
    /// Shows the lock badge on each mode button whose unlock level is above the player's level. The
    /// badge is child 0 on the team and custom buttons but child 1 on the single button.
    /// </summary>
    void LockTips()
    {
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().teamUnLockLevel)
        {
            teamModeBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            teamModeBtn.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().frienUnLockLevel)
        {
            customModeBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            customModeBtn.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().singleUnLockLevel)
        {
            singleModeBtn.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            singleModeBtn.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void ShowOrNoAnim(bool isShow)
    {
    }

    /// <summary>
    /// Turns off the role button's own canvas sorting and hides the guidance backdrop and hunt
    /// marker.
    /// </summary>
    public void HideRoleBtnGuide()
    {
        roleBtn.GetComponent<Canvas>().overrideSorting = false;
        GuidanceBG.SetActive(false);
        guidanceHunt.SetActive(false);
    }

    /// <summary>
    /// Shows the dim backdrop together with the hunt marker.
    /// </summary>
    public void showGuidanceHunt()
    {
        GuidanceBG.SetActive(true);

        guidanceHunt.SetActive(true);
    }

    /// <summary>
    /// Also turns off the survival button's sorting override so it returns to normal draw order.
    /// </summary>
    public void hideGuidanceHunt()
    {

        GuidanceBG.SetActive(false);
        survivalBtn.GetComponent<Canvas>().overrideSorting = false;
        guidanceHunt.SetActive(false);
    }

    public void hideGameSingleBtnGuide()
    {
        singleModeBtn.GetComponent<Canvas>().overrideSorting = false;
    }


    /// <summary>
    /// Runs when the window comes back to the front. It repeats Start's guidance checks but not the
    /// IsNeedGuidanced block. It starts the 60-second message board refresh by name so the disable
    /// and exit handlers can stop it by name. It resumes the rolling announcement and offers a
    /// reconnect unless the mode is one of the five excluded modes. Gift buttons are rebuilt before
    /// pending gifts are shown.
    /// </summary>
    public override void OnWindowEnter()
    {

        GamePlayData.GetInstance().isLoadingScene = false;
        GamePlayData.GetInstance().IsInRoom = false;
        GamePlayData.GetInstance().IsEndGame = false;
		DealDoubleExpRemainingTime();
        RoleManager.GetInstance().RecoveryAllRole();
        AudioManager.instance.ResumeVolume();

        UpdateSignedState();
        LockTips();
        // Keeps the screen awake while this window is in front.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        Debug.Log("Get DataEye Number Is :\t" + DataAnalysisHelper.GetISGETDATAEYE());
        Player_SelfSortingOrder(1);
        AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface, true);

        StartCoroutine("UpDateMessageBoardIenu");
        UpdateMainInterfaceMessageBoard();
        LoadingOnce.isFirstIn = false;
        if (GamePlayData.GetInstance().GetRollAnnouncementList().Count > 0)
        {
            rollAScript.Resume();
        }
        LoadingOnce.pnmpbInstance.receiverStartGame = false;

		if (!GuidanceManager.checkClickOne ()) {
			DataAnalysisHelper.GuidanceBegin (0);
			UIMainController.GetInstance ().Push (UIType.Guidancedialog1);
		}
		if (GuidanceManager.checkGuidanceHunt ()) {
			DataAnalysisHelper.GuidanceBegin (1);
			showGuidanceHunt ();
		}
		if (GuidanceManager.checkSucessGuidance ()) {
			hideGuidanceHunt ();
		}
        // The reconnect tip appears only when checkReConnectGame is true and the mode is none of
        // the teamFriend, huntFriend, team, single or singleFriend modes.
        if ((GamePlayData.GetInstance().checkReConnectGame())&&GamePlayData
            .GetInstance().GetGameMode() != GameMode.teamFriend
        && GamePlayData.GetInstance().GetGameMode() != GameMode.huntFriend
        && GamePlayData.GetInstance().GetGameMode() != GameMode.team
        && GamePlayData.GetInstance().GetGameMode() != GameMode.single
        && GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend)
        {
            UIMainController.GetInstance().Push(UIType.ReConnecgtTips);
        }

        showGift();
        // Skipped while a gift box chain is already showing, so the same rewards are not queued
        // twice.
        if (!showGetGiftSuccess)
        {
            showGetGift();
        }
    }

    /// <summary>
    /// Stops the periodic message board refresh and drops the role to sorting order 0.
    /// </summary>
    public override void OnWindwoDisable()
    {
        StopCoroutine("UpDateMessageBoardIenu");
        Player_SelfSortingOrder(0);
    }

    public override void OnWindowExit()
    {
        StopCoroutine("UpDateMessageBoardIenu");

        // Pauses the announcement only when one exists, matching the Resume condition in
        // OnWindowEnter.
        if (GamePlayData.GetInstance().GetRollAnnouncementList().Count > 0)
        {
            rollAScript.Pause();
        }
        Player_SelfSortingOrder(0);
    }

    /// <summary>
    /// Writes the sorting order straight onto the role skeleton's MeshRenderer.
    /// </summary>
    public void Player_SelfSortingOrder(int sortingOrder)
    {
        player_Self.gameObject.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
    }

    /// <summary>
    /// Listeners are added on OnEnable and removed on OnDisable, so they fire only while the object
    /// is active.
    /// </summary>
    void OnEnable()
    {
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    /// <summary>
    /// Each added event name and handler must be removed with the same pair in UnRegisterEvent.
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_FriendList_Update", OnFriendsListUpdate);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_messageBoard_update", UpdateMainInterfaceMessageBoard);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_player_is_siged_today", UpdateSignedState);

        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_use_card", DealDoubleExpRemainingTime);


    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_FriendList_Update", OnFriendsListUpdate);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_messageBoard_update", UpdateMainInterfaceMessageBoard);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_player_is_siged_today", UpdateSignedState);

        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_use_card", DealDoubleExpRemainingTime);
    }


    /// <summary>
    /// Shows the sign-in badge until the player has signed in today.
    /// </summary>
    void UpdateSignedState()
    {
        if (!GamePlayData.GetInstance().IsSignedToday)
        {
            signInBtn.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            signInBtn.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A RemindRoleId of -1 hides the role badge; any other value shows it.
    /// </summary>
    public void UpdateRoleBtnState()
    {
        if (GamePlayData.GetInstance().RemindRoleId != -1)
        {
            roleBtn.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            roleBtn.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the pending friend request count on the friend button, or hides both badge parts at 0.
    /// The alert sound plays only when the main interface is the current UI.
    /// </summary>
    void UpdateFriendsNum()
    {
        int Number = FriendsManager.defaultManager.GetFriendsRequestNum();
        Debug.Log("DangQianHaoYouYaoQing Number Is " + Number);
        if (Number == 0)
        {
            friendsTipText.transform.gameObject.SetActive(false);
            friensdTipImg.transform.gameObject.SetActive(false);
        }
        else
        {
            friendsTipText.transform.gameObject.SetActive(true);
            friensdTipImg.transform.gameObject.SetActive(true);
            friendsTipText.text = Number.ToString();
            if (UIMainController.GetInstance().GetCurrentUIType() == UIType.MainInterface)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_AddFriendAndInviteFighting);
            }

        }
    }

    public void OnFriendsListUpdate()
    {
        UpdateFriendsNum();
    }

    /// <summary>
    /// Waits 0.05 seconds, then shows the first message board entry, or hides the item when
    /// GetFirstMessageBoardData returns null.
    /// </summary>
    public void UpdateMainInterfaceMessageBoard()
    {
        GameUtility.GetInstance().DelayTime(0.05f, () =>
        {
            MessageBoardData mbData = GamePlayData.GetInstance().GetFirstMessageBoardData();
            if (mbData == null)
            {
                mbItmScript.gameObject.SetActive(false);
            }
            else
            {
                mbItmScript.gameObject.SetActive(true);
                mbItmScript.Init(mbData, true);
            }
        });
    }

    /// <summary>
    /// Refreshes every 60 seconds by starting a fresh copy of itself under the same name after each
    /// pass.
    /// </summary>
    IEnumerator UpDateMessageBoardIenu()
    {
        yield return new WaitForSeconds(60);
        UpdateMainInterfaceMessageBoard();
        StartCoroutine("UpDateMessageBoardIenu");
    }

    /// <summary>
    /// Swaps the role's skeleton asset and material, then rebuilds it with Initialize(true) before
    /// applying a skin. An empty skinName keeps the default skin. The skill slots are refreshed
    /// last so they match the new role.
    /// </summary>
    public void ChangeRoleModel(SkeletonDataAsset dataAssetw, Material newMaterial, string skinName = "")
    {
        dataAsset = dataAssetw;
        player_Self.skeletonDataAsset = dataAsset;
        player_Self.gameObject.GetComponent<Renderer>().material = newMaterial;
        player_Self.Initialize(true);
        if (skinName != string.Empty)
        {
            player_Self.GetComponent<PlayerInUI>().ChangePlayersSkin(skinName);
        }

        player_Self.GetComponent<PlayerInUI>().index = 1;
        inmainRoleSkillSplot.UpdateSkillSplot();

    }

    /// <summary>
    /// Each frame, if the window's grandparent is UIRootBack with more than two children, it puts
    /// the role on layer 10 and one sorting step above the parent canvas. Otherwise it uses layer 5
    /// and order 0. It also mirrors taskCompleted onto the task badge.
    /// </summary>
    void Update()
    {
        if (gameObject.transform.parent.parent.name == "UIRootBack")
        {
            if (gameObject.transform.parent.parent.childCount > 2)
            {
                player_Self.gameObject.layer = 10;
                Player_SelfSortingOrder(gameObject.transform.parent.GetComponent<Canvas>().sortingOrder + 1);
            }
            else
            {
                Player_SelfSortingOrder(0);
                player_Self.gameObject.layer = 5;
            }
        }
        else
        {
            player_Self.gameObject.layer = 5;
            Player_SelfSortingOrder(0);
        }

        if (GamePlayData.GetInstance().taskCompleted)
        {
            taskBtn.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            taskBtn.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides both banners, then fills them. A positive count of double-experience games uses the
    /// first banner. A time-based card that has time left and passes isShowExpCardRemainingTime
    /// goes into the second banner if the first is taken, otherwise into the first. For example, a
    /// count of 3 plus an active time card shows both; a count of 0 shows only the expiry text in
    /// the first.
    /// </summary>
    private void DealDoubleExpRemainingTime()
    {
        DoubleCardTips1.SetActive(false);
        DoubleCardTips2.SetActive(false);

        int cardTimes = GamePlayData.GetInstance().ExpCardRemainingTimes;
        if (cardTimes > 0)
        {
            DoubleCardTips1.SetActive(true);
            DoubleCardTips1.GetComponentInChildren<Text>().text = "双倍经验(场次)剩余:" + cardTimes + "场";
        }


        int time = GamePlayData.GetInstance().ExpCardRemainingTime_Day;
        bool isShow = GamePlayData.GetInstance().isShowExpCardRemainingTime();
        if (time > 0 && isShow)
        {
            if (cardTimes > 0)
            {
                DoubleCardTips2.SetActive(true);
                DoubleCardTips2.GetComponentInChildren<Text>().text = "双倍经验(时间)到期:" + GamePlayData.GetInstance().DealTime();
            }
            else
            {
                DoubleCardTips1.SetActive(true);
                DoubleCardTips1.GetComponentInChildren<Text>().text = "双倍经验(时间)到期:" + GamePlayData.GetInstance().DealTime();
            }
        }
    }
}
