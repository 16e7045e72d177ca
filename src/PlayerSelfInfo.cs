/*
 * Shows the local player's profile (ID, match counts, wins, ranks and points for the single, team
 * and hunt modes) and a second panel with the current ladder grade and its three season rewards.
 * Awake caches every widget by child name, wires the button clicks and builds the grade panel
 * once. OnWindowEnable refreshes the stats from GamePlayData each time the window is shown. The
 * binding buttons are shown or hidden from GamePlayData flags, and hidden again when binding
 * events arrive, which are listened for only while the component is enabled. PlayerSelfToggle
 * switches between the two panels through the static instance and setCurrentType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSelfInfo : UIBaseWindow,EventListener
{
    private GameObject closeBtn;
    private GameObject changeNickNameBtn;
    private GameObject bingDingAccountBtn;
    private GameObject bingDingPhoneBtn;
    private Text idTxt;
    private Text fightTimesSingleTxt;
    private Text chapinTimesTxt;
    private Text nowRankSingleTxt;
    private Text singleInterTxt;
    private Text fightTimesTeamTxt;
    private Text winTimesTxt;
    private Text nowRankTeamTxt;
    private Text teamInterTxt;
    private Text fightTimesHuntTxt;
    private Text winTimesHuntTxt;
    private Text killNumHuntTxt;
    private Text rankHuntTxt;

    private GameObject PlayerSelf;

    private GameObject Grade;
    private GameObject Grading;
    private GameObject Button_LadderIntroduce;
    private Text Content;
    private Image AwardIcon1;
    private Image AwardIcon2;
    private Image AwardIcon3;
    private Text AwardNum1;
    private Text AwardNum2;
    private Text AwardNum3;

    /// <summary>
    /// Records the panel most recently chosen through setCurrentType.
    /// </summary>
    private PlayerSelfInfoType playerSelfInfoType;
    
    /// <summary>
    /// Set in Awake and read by PlayerSelfToggle to switch panels, so it refers to the most
    /// recently awakened window and is unset until one has been created.
    /// </summary>
    public static PlayerSelfInfo instance;
    private void Awake()
    {
        instance = this;
        // Each lookup depends on the child name existing in this window's hierarchy; results are
        // cached here so later updates need no search.
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        changeNickNameBtn = GameUtility.FindDeepChild(gameObject, "Button-ChangeName").gameObject;
        bingDingAccountBtn = GameUtility.FindDeepChild(gameObject, "Button-BindAccount").gameObject;
        bingDingPhoneBtn = GameUtility.FindDeepChild(gameObject, "Button-BindPhone").gameObject;

        Button_LadderIntroduce = GameUtility.FindDeepChild(gameObject, "Button_LadderIntroduce").gameObject;
        PlayerSelf = GameUtility.FindDeepChild(gameObject, "PlayerSelf").gameObject;
        Grade = GameUtility.FindDeepChild(gameObject, "Grade").gameObject;
        Grading = GameUtility.FindDeepChild(gameObject, "Grading").gameObject;
        idTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-ID");
        // For every stat, the value Text sits on the first child of the named object, not on the
        // named object itself.
        fightTimesSingleTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesSingle").GetChild(0).GetComponent<Text>();
        chapinTimesTxt = GameUtility.FindDeepChild(gameObject, "Text-ChapinTimesSingle").GetChild(0).GetComponent<Text>();
        nowRankSingleTxt = GameUtility.FindDeepChild(gameObject, "Text-NowRankSingle").GetChild(0).GetComponent<Text>();
        singleInterTxt = GameUtility.FindDeepChild(gameObject, "Text-SingleInter").GetChild(0).GetComponent<Text>();
        fightTimesTeamTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesTeam").GetChild(0).GetComponent<Text>();
        winTimesTxt = GameUtility.FindDeepChild(gameObject, "Text-WinTimesTeam").GetChild(0).GetComponent<Text>();
        nowRankTeamTxt = GameUtility.FindDeepChild(gameObject, "Text-NowRankTeam").GetChild(0).GetComponent<Text>();
        teamInterTxt = GameUtility.FindDeepChild(gameObject, "Text-TeamInter").GetChild(0).GetComponent<Text>();
        fightTimesHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesHunt").GetChild(0).GetComponent<Text>();
        winTimesHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-WinTimesHunt").GetChild(0).GetComponent<Text>();
        killNumHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-KillNumHunt").GetChild(0).GetComponent<Text>();
        rankHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-RankHunt").GetChild(0).GetComponent<Text>();
        // Award1 to Award3 each hold an AwardIcon image and an AwardNum text; the three slots are
        // filled from reward_type1..3 and reward_num1..3 in initGrade.
        AwardIcon1 = GameUtility.FindDeepChild(gameObject, "Award1").FindChild("AwardIcon").GetComponent<Image>();
        AwardIcon2 = GameUtility.FindDeepChild(gameObject, "Award2").FindChild("AwardIcon").GetComponent<Image>();
        AwardIcon3 = GameUtility.FindDeepChild(gameObject, "Award3").FindChild("AwardIcon").GetComponent<Image>();
        AwardNum1 = GameUtility.FindDeepChild(gameObject, "Award1").FindChild("AwardNum").GetComponent<Text>();
        AwardNum2 = GameUtility.FindDeepChild(gameObject, "Award2").FindChild("AwardNum").GetComponent<Text>();
        AwardNum3 = GameUtility.FindDeepChild(gameObject, "Award3").FindChild("AwardNum").GetComponent<Text>();
        Content = GameUtility.FindDeepChild<Text>(gameObject, "Content");

        EventTriggerListener.OnClickAddListener(changeNickNameBtn, OnClickChangeNickNameBtn);
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
        EventTriggerListener.OnClickAddListener(bingDingAccountBtn,OnClickBindDingAccountBtn);
        EventTriggerListener.OnClickAddListener(bingDingPhoneBtn, OnClickBindDingPhone);
        EventTriggerListener.OnClickAddListener(Button_LadderIntroduce, OnClickLadderIntroduce);

        // initGrade runs only here, so the grade panel reflects LadderID and LadderStarNum as they
        // were when the window was created; Init does not rebuild it.
        initGrade();

        // The grade panel starts hidden, and only setCurrentType with Grade shows it.
        Grade.SetActive(false);
    }

    /// <summary>
    /// Instantiates the ladder prefab for GamePlayData.LadderID under Grading, then reads that ID's
    /// LadderLevel from ladderDic to supply the rank name, caption and the three reward icons and
    /// counts.
    /// </summary>
    private void initGrade()
    {
        GameObject go = UIResourceManager.getLadderForGrade(GamePlayData.GetInstance().LadderID);
        GameObject LadderItem = GameObject.Instantiate(go);
        // Passing false keeps the prefab's local layout relative to Grading instead of preserving
        // its world position.
        LadderItem.transform.SetParent(Grading.transform, false);

        LadderLevel levelInfo = GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LadderID];

        // Only the star count and rank name come from player data; the remaining arguments are
        // fixed.
        LadderItem.GetComponent<LadderItem>().Init(GamePlayData.GetInstance().LadderStarNum, levelInfo.rank_name, 1,false,false,null,true);

        // The caption is the rank name followed by a fixed two-line suffix.
        Content.text = levelInfo.rank_name + "奖励：\n" +"(赛季结束可领取)";

        // Each reward type is cast to int to pick an award prefab, and only the sprite of that
        // prefab's SpriteRenderer is copied into the UI Image; the prefab itself is not
        // instantiated.
        AwardIcon1.sprite = UIResourceManager.getGradeAwardForGrade((int)levelInfo.reward_type1).GetComponent<SpriteRenderer>().sprite;
        AwardIcon2.sprite = UIResourceManager.getGradeAwardForGrade((int)levelInfo.reward_type2).GetComponent<SpriteRenderer>().sprite;
        AwardIcon3.sprite = UIResourceManager.getGradeAwardForGrade((int)levelInfo.reward_type3).GetComponent<SpriteRenderer>().sprite;

        // Counts get an x prefix, e.g. a reward_num1 of 50 shows as x50.
        AwardNum1.text = "x"+levelInfo.reward_num1;
        AwardNum2.text = "x"+levelInfo.reward_num2;
        AwardNum3.text = "x"+levelInfo.reward_num3;

    }

    /// <summary>
    /// Copies the current stats from GamePlayData into the labels on every showing, so values
    /// changed while the window was closed appear when it next opens.
    /// </summary>
    private void Init()
    {
        idTxt.text = GamePlayData.GetInstance().PlayerID.ToString();
        fightTimesSingleTxt.text = GamePlayData.GetInstance().PlayerPlayTimes_Single.ToString();
        chapinTimesTxt.text = GamePlayData.GetInstance().PlayerChapinNumber_Single.ToString();

        // A rank of zero or below is shown as 999+, e.g. a PlayerRankSingle of 0 gives 999+ while
        // 42 gives 42; the team and hunt ranks below follow the same rule.
        if (GamePlayData.GetInstance().PlayerRankSingle <= 0)
        {
            nowRankSingleTxt.text = "999+";
        }
        else
        {
            nowRankSingleTxt.text = GamePlayData.GetInstance().PlayerRankSingle.ToString();
        }
        
        singleInterTxt.text = GamePlayData.GetInstance().PlayerIntergral_Single.ToString();
        fightTimesTeamTxt.text = GamePlayData.GetInstance().PlayerPlayTimes_Team.ToString();
        winTimesTxt.text = GamePlayData.GetInstance().PlayerWinNumber_Team.ToString();
        if (GamePlayData.GetInstance().playerRankTeam <= 0)
        {
            nowRankTeamTxt.text = "999+";
        }
        else
        {
            nowRankTeamTxt.text = GamePlayData.GetInstance().playerRankTeam.ToString();
        }
        
        teamInterTxt.text = GamePlayData.GetInstance().PlayerIntergral_Team.ToString();
        fightTimesHuntTxt.text = GamePlayData.GetInstance().PlayTimes_Hunt.ToString();
        winTimesHuntTxt.text = GamePlayData.GetInstance().WinNum_Hunt.ToString();
        if (GamePlayData.GetInstance().Rank_Hunt <= 0)
        {
            rankHuntTxt.text = "999+";
        }
        else
        {
            rankHuntTxt.text = GamePlayData.GetInstance().Rank_Hunt.ToString();
        }
         
        killNumHuntTxt.text = GamePlayData.GetInstance().KillNum_Hunt.ToString();

        // Both buttons are shown first and then hidden for each flag that is already set, so a
        // button hidden on an earlier showing returns if its flag is now false.
        bingDingAccountBtn.gameObject.SetActive(true);
        bingDingPhoneBtn.gameObject.SetActive(true);
        if (GamePlayData.GetInstance().IsBingDingAccount)
        {
            bingDingAccountBtn.gameObject.SetActive(false);
        }
        if (GamePlayData.GetInstance().IsBingDingPhone)
        {
            bingDingPhoneBtn.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Unlike Awake, this runs on every showing, which is what keeps the stats current.
    /// </summary>
    public override void OnWindowEnable()
    {
        Init();
    }
    private void OnClickChangeNickNameBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // The NickName window is pushed before its component is looked up in UIWindowManager and
        // PopEnable(true) is called on it.
        UIMainController.GetInstance().Push(UIType.NickName);
        UIWindowManager.GetInstance().GetWindow(UIType.NickName).gameObject.GetComponent<NickName>().PopEnable(true);
    }

    private void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Closes this window by popping it from UIMainController, the counterpart of the Push
        // calls that open the other windows.
        UIMainController.GetInstance().Pop();
    }

    private void OnClickBindDingAccountBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.BindDingAccount);
    }

    private void OnClickBindDingPhone()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.BindingPhone);
    }

    private void OnClickLadderIntroduce()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.LadderIntroduce);
    }

    /// <summary>
    /// Listeners are added on enable and removed on disable, so binding events reach this window
    /// only while it is active and each enable adds a single pair.
    /// </summary>
    private void OnEnable()
    {
        RegisterEvent();
    }

    private void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_binding_account", OnAccountBinding);
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_binding_phone",OnPhoneBinding);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_binding_account", OnAccountBinding);
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_binding_phone", OnPhoneBinding);
    }

    /// <summary>
    /// Hides the account button, then shows it again if GamePlayData still reports no binding, so
    /// the event alone does not hide it.
    /// </summary>
    public void OnAccountBinding()
    {
        bingDingAccountBtn.SetActive(false);
        if (!GamePlayData.GetInstance().IsBingDingAccount)
        {
            bingDingAccountBtn.SetActive(true);
        }
    }
    /// <summary>
    /// Unlike OnAccountBinding, this hides the phone button without checking IsBingDingPhone.
    /// </summary>
    public void OnPhoneBinding()
    {
        bingDingPhoneBtn.SetActive(false);
    }

    /// <summary>
    /// Shows one of the two panels and hides the other; any type other than Grade or SelfInfo only
    /// updates the stored field and leaves visibility as it was.
    /// </summary>
    public void setCurrentType(PlayerSelfInfoType type)
    {
        playerSelfInfoType = type;
        switch (type)
        {
            case PlayerSelfInfoType.Grade:
                PlayerSelf.SetActive(false);
                Grade.SetActive(true);
                break;
            case PlayerSelfInfoType.SelfInfo:
                PlayerSelf.SetActive(true);
                Grade.SetActive(false);
                break;
        }
    }
}
