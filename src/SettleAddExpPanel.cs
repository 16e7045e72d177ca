/*
 * Shows the end-of-match settlement panel for the local player, animates experience gain, and
 * decides which window follows it. addExp is the entry point: it stores the results, picks the
 * local record into selfRrd, works out the MVP flag, binds widgets, fills the mode-specific
 * numbers and starts the DynamicsAddGameExp coroutine, which walks the bar through each level
 * crossed. Awake must run first, because addExp and DealDoubleExpRemainingTime use DisplayBtn,
 * AddExpDes and the double-card tip objects it finds. Clicking Confirm writes the final level and
 * experience (from NowExpControl) into GamePlayData and pushes either the Achievement or the
 * Ladder window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public class SettleAddExpPanel : MonoBehaviour {
    /// <summary>
    /// Experience units per second that the bar animation advances, scaled by Time.deltaTime inside
    /// Mathf.MoveTowards.
    /// </summary>
    private int addOrEduceExpSpeed = 150;
    private Image Head;
    private Text PlayerName;
    private Image ExpSlider;
    private Text Currentlv;
    private Image LvUp;
    private Text CurrentExp;
    private Text UpExp;
    private Text AddExp;
    private GameObject Confirm;
    private GameObject Title;
    private GameObject resultTitle;

    /// <summary>
    /// Results keyed by player id; addExp indexes it with GamePlayData.PlayerID, so that key must
    /// be present or the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int, GameResultData> gameResultDict;

    private float currentExp = 0;
    private Text IntegraNum;
    private Text GoldNum;
    private Text killnumDesTxt;
    private Text IntegralText;
    /// <summary>
    /// Local player's result, set in addExp and read by the Confirm handler, the share button and
    /// the coroutine.
    /// </summary>
    private GameResultData selfRrd;
    /// <summary>
    /// Level at which the coroutine shows the full-level text; addExp replaces this default with
    /// the last key of levelDataDic before starting the animation.
    /// </summary>
    private int fillLevel = 18;
    private int nowLevel;
    private int beforeLevel;
    private float beforeExp;
    private int nowExp;
    private int upGradeExp;
    /// <summary>
    /// Level captured in Awake, before the coroutine raises PlayerLevel; NowExpControl subtracts
    /// per-level thresholds starting from this level.
    /// </summary>
    private int startLevelUpLevelLevel;
    private int startExp;
    private Image boxIcon;
    private Text boxNum;
    private Text AddExpDes;
    private Text GoldNumDes;
    /// <summary>
    /// Running maximum for CheckIsMaxGrd; it starts at 0 and only a strictly greater integral
    /// replaces maxGrd, so if every integral is 0 or less maxGrd stays null.
    /// </summary>
    private float maxIntegral;
    private GameResultData maxGrd;
    private GameObject DisplayBtn;
    private bool isBestPlayer;

    /// <summary>
    /// Anchored position Confirm is moved to when the share button is shown beside it.
    /// </summary>
    public Vector3 surePosition;
    private GameObject DoubleCardTips1;
    private GameObject DoubleCardTips2;

    /// <summary>
    /// Count of active experience bonus sources (jingshen skill, each shown double-card tip); the
    /// description shows it times 100 percent.
    /// </summary>
    private int expAddSpace;
    private int playerId;
    private int selectedRoleID;
    private string playerName;

    /// <summary>
    /// Reads the starting level and experience and hides the optional labels, share button and card
    /// tips so that addExp can reveal only the ones that apply.
    /// </summary>
    void Awake()
    {
        startLevelUpLevelLevel = GamePlayData.GetInstance().PlayerLevel;
        startExp = GamePlayData.GetInstance().gameStartExp;
        boxIcon = GameUtility.FindDeepChild<Image>(gameObject, "BoxImage");
        boxNum = GameUtility.FindDeepChild<Text>(gameObject, "BoxNum");
        AddExpDes = GameUtility.FindDeepChild<Text>(gameObject, "AddExpDes");
        GoldNumDes = GameUtility.FindDeepChild<Text>(gameObject, "GoldNumDes");
        DisplayBtn = GameUtility.FindDeepChild(gameObject, "Display").gameObject;

        AddExpDes.gameObject.SetActive(false);
        GoldNumDes.gameObject.SetActive(false);
        DisplayBtn.gameObject.SetActive(false);
        DoubleCardTips1 = GameUtility.FindDeepChild(gameObject, "DoubleCardTips1").gameObject;
        DoubleCardTips2 = GameUtility.FindDeepChild(gameObject, "DoubleCardTips2").gameObject;
        DoubleCardTips1.SetActive(false);
        DoubleCardTips2.SetActive(false);

        EventTriggerListener.OnClickAddListener(DisplayBtn, OnClickDisPlayBtn);
    }

    /// <summary>
    /// Re-finds the main widgets on every addExp call; the Confirm handler is assigned with =, so
    /// calling this again replaces the handler rather than stacking a second one.
    /// </summary>
    void init()
    {
        Head = GameUtility.FindDeepChild<Image>(gameObject, "Head");
        PlayerName = GameUtility.FindDeepChild<Text>(gameObject, "PlayerName");
        ExpSlider = GameUtility.FindDeepChild<Image>(gameObject, "ExpSlider");
        Currentlv = GameUtility.FindDeepChild<Text>(gameObject, "CurrentLv");
        LvUp = GameUtility.FindDeepChild<Image>(gameObject, "LvUpImage");
        CurrentExp = GameUtility.FindDeepChild<Text>(gameObject, "CurrentExp");
        UpExp = GameUtility.FindDeepChild<Text>(gameObject, "UpExp");
        AddExp = GameUtility.FindDeepChild<Text>(gameObject, "AddExp");
        Confirm = GameUtility.FindDeepChild(gameObject, "Confirm").gameObject;
        resultTitle = GameUtility.FindDeepChild(gameObject, "ResultTitle").gameObject;
        IntegraNum = GameUtility.FindDeepChild(gameObject, "IntegralNum").gameObject.GetComponent<Text>();
        GoldNum = GameUtility.FindDeepChild(gameObject, "GoldNum").gameObject.GetComponent<Text>();
        killnumDesTxt = GameUtility.FindDeepChild<Text>(gameObject, "KillNumDesTxt");
        IntegralText = GameUtility.FindDeepChild<Text>(gameObject, "IntegralText");

        ExpSlider.fillAmount = (float)(GamePlayData.GetInstance().gameStartExp / GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().gameStartLevel]);

        // Hides the panel, commits level cl and the experience from NowExpControl(ae), then picks
        // the next window: the gold-like flag wins first (Achievement mode 1), then MVP
        // (Achievement mode 2), else the ladder result.
        EventTriggerListener.Get(Confirm).onClick = (GameObject pos, int go) =>
        {
            gameObject.SetActive(false);
            GamePlayData.GetInstance().PlayerLevel = selfRrd.cl;
            GamePlayData.GetInstance().PlayerExp = NowExpControl(selfRrd.ae);

            if (GamePlayData.GetInstance().GetIsGoldLike())
            {
                //显示结算成就
                UIGameController.GetInstance().Push(UIType.Achievement);
                UIWindowManager.GetInstance().GetWindow(UIType.Achievement).GetComponent<Achievement>().Init(1, selfRrd);
            }
            else if (isBestPlayer)
            {
                UIGameController.GetInstance().Push(UIType.Achievement);
                UIWindowManager.GetInstance().GetWindow(UIType.Achievement).GetComponent<Achievement>().Init(2, selfRrd);
            }
            else 
            {
                //显示结算排位赛
                bool isPromoted = (selfRrd.pldid == selfRrd.nldid) && (selfRrd.pldst == selfRrd.nldst);
                // The flag passed as isPromoted is true only when the previous and new ladder id
                // match and the previous and new star counts match.
                UIGameController.GetInstance().Push(UIType.Ladder);
                UIWindowManager.GetInstance().GetWindow(UIType.Ladder).GetComponent<Ladder>().Init(selfRrd.pldid, selfRrd.pldst, selfRrd.ldast, selfRrd.nldid, selfRrd.nldst, isPromoted);
            }
        };
    }

    /// <summary>
    /// Stores the new ladder id and stars, then finds the result with the highest integral; on ties
    /// the first one met in dictionary order stays. In single modes the top scorer counts only at
    /// rank 1 or 2. For example, with integrals 30 and 50 where the local player holds 50 at rank 3
    /// in single mode, the method returns before SetIsMVP, leaving GamePlayData's earlier MVP flag
    /// untouched while isBestPlayer is false.
    /// </summary>
    private void CheckIsMaxGrd()
    {
        GamePlayData.GetInstance().LadderID = selfRrd.nldid;
        GamePlayData.GetInstance().LadderStarNum = selfRrd.nldst;
        isBestPlayer = false;

        foreach (var enity in gameResultDict)
        {
            if (enity.Value.integral > maxIntegral)
            {
                maxIntegral = enity.Value.integral;
                maxGrd = enity.Value;
            }
        }
        if (maxGrd == null)
        {
            return;
        }

        if (GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            if (maxGrd.rank != 1 && maxGrd.rank != 2)
            {
                return;
            }
        }
        if (maxGrd.playerId == selfRrd.playerId)
        {
            isBestPlayer = true;
        }
        GamePlayData.GetInstance().SetIsMVP(isBestPlayer);
    }

    /// <summary>
    /// Opens the share window for ranks 1 to 3; any other rank does nothing, and the button is only
    /// activated in hunt modes at rank 3 or better.
    /// </summary>
    void OnClickDisPlayBtn()
    {
        if (selfRrd.rank == 1)
        {
            UIGameController.GetInstance().Push(UIType.ShareGradeFirst);
            UIWindowManager.GetInstance().GetWindow(UIType.ShareGradeFirst).GetComponent<ShareGrade>().initContent(ShareType.NO1);
        }
        if (selfRrd.rank == 2)
        {
            UIGameController.GetInstance().Push(UIType.ShareGradeSecend);
            UIWindowManager.GetInstance().GetWindow(UIType.ShareGradeSecend).GetComponent<ShareGrade>().initContent(ShareType.NO2);
        }
        if (selfRrd.rank == 3)
        {
            UIGameController.GetInstance().Push(UIType.ShareGradeThird);
            UIWindowManager.GetInstance().GetWindow(UIType.ShareGradeThird).GetComponent<ShareGrade>().initContent(ShareType.NO3);
        }
    }

    /// <summary>
    /// Order matters: selfRrd and CheckIsMaxGrd run before init so the Confirm handler sees the
    /// current record and isBestPlayer, and init must precede every widget write below. The addExp
    /// parameter only feeds the "+" label; the animation uses selfRrd.ae.
    /// </summary>
    public void addExp(int addExp, Dictionary<int, GameResultData> gameResultDict)
    {
        expAddSpace = 0;
        playerId = GamePlayData.GetInstance().PlayerID;
        selectedRoleID = GamePlayData.GetInstance().SelectedPlayerID;
        playerName = GamePlayData.GetInstance().PlayerName;
        this.gameResultDict = gameResultDict;
        selfRrd = gameResultDict[playerId];
        CheckIsMaxGrd();

        DisplayBtn.gameObject.SetActive(false);
        init();

        // In hunt modes a top-three finish shows the share button and moves Confirm to
        // surePosition to make room.
        if (selfRrd.rank <= 3 && (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend))
        {
            DisplayBtn.gameObject.SetActive(true);
            Confirm.GetComponent<RectTransform>().anchoredPosition = surePosition;
        }

        PlayerName.text = playerName;
        ExpSlider.fillAmount = (float)GamePlayData.GetInstance().gameStartExp / (float)GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().gameStartLevel];
        CurrentExp.text = GamePlayData.GetInstance().gameStartExp + "";
        currentExp = GamePlayData.GetInstance().gameStartExp;
        Currentlv.text = "等级" + GamePlayData.GetInstance().gameStartLevel + "";
        UpExp.text = "/" + GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().gameStartLevel];
        AddExp.text = "+" + addExp + "";
        Head.sprite = UIResourceManager.GetInstance().GetHeadSprite(selectedRoleID);

        IntegralText.gameObject.SetActive(false);
        killnumDesTxt.gameObject.SetActive(false);
        // The third figure depends on mode: single shows aps, team shows ats, hunt shows killNum;
        // any other mode leaves IntegraNum unchanged and both labels hidden.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single: 
            case GameMode.singleFriend:
                IntegralText.gameObject.SetActive(true);
                IntegraNum.text = "+" + selfRrd.aps;
                break;
            case GameMode.team: 
            case GameMode.teamFriend:
                IntegralText.gameObject.SetActive(true);
                IntegraNum.text = "+" + selfRrd.ats;
                break;
            case GameMode.hunt: 
            case GameMode.huntFriend:
                killnumDesTxt.gameObject.SetActive(true);
                IntegraNum.text = "+" + selfRrd.killNum;
                break;
        }
        GoldNum.text = "+" + selfRrd.ac;
        LvUp.gameObject.SetActive(false);
        // At level 30 or above the bar is pinned full and no animation runs.
        if (GamePlayData.GetInstance().PlayerLevel >= 30)
        {
            CurrentExp.text = "已";
            UpExp.text = "满级";
            ExpSlider.fillAmount = 1;
        }
        else
        {
            // Linq Last takes the final key in the dictionary's enumeration order as the top
            // level.
            fillLevel = GamePlayData.GetInstance().levelDataDic.Keys.Last();
            beforeLevel = GamePlayData.GetInstance().gameStartLevel;
            beforeExp = GamePlayData.GetInstance().gameStartExp;
            StartCoroutine("DynamicsAddGameExp");
        }
        initRankTitle(gameResultDict[playerId]);
        // tanlan reveals the gold note; jingshen reveals the exp note and counts as one bonus
        // source, whose text DealDoubleExpRemainingTime writes.
        if (selfRrd.skill1 == SkillType.tanlan || selfRrd.skill2 == SkillType.tanlan || selfRrd.skill3 == SkillType.tanlan)
        {
            GoldNumDes.gameObject.SetActive(true);
        }
         
        if (selfRrd.skill1 == SkillType.jingshen || selfRrd.skill2 == SkillType.jingshen || selfRrd.skill3 == SkillType.jingshen)
        {
            AddExpDes.gameObject.SetActive(true);
            expAddSpace = 1;
        }

        // Box types not listed here keep whatever sprite the icon already had.
        switch (selfRrd.boxType)
        {
            case KnapsackProp.Bronze_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("BronzeChest");
                break;
            case KnapsackProp.Silver_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("SilverChest");
                break;
            case KnapsackProp.Gold_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("GoldenChest");
                break;
            case KnapsackProp.Ghost_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("DemonChest");
                break;
        }
        boxNum.text = "x" + selfRrd.boxNum;

        // Sends one settlement box event per box won.
        for (int i = 0; i < selfRrd.boxNum; i++)
        {
            DataAnalysisHelper.GetBox("结算");
        }
        DealDoubleExpRemainingTime();
    }

    /// <summary>
    /// Instantiates the rank or result title under resultTitle. Single modes only have titles for
    /// ranks 1 to 4 and team modes use win or lose; both reuse an existing Title. Hunt modes always
    /// instantiate a new title, mapping ranks outside 1 to 12 to title 13.
    /// </summary>
    private void initRankTitle(GameResultData selfGrd)
    {
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
                if (Title == null)
                {
                    switch (selfGrd.rank)
                    {
                        case (1):
                            Title = GameObject.Instantiate(LoadResourceUtils.Title1) as GameObject;
                            break;
                        case (2):
                            Title = GameObject.Instantiate(LoadResourceUtils.Title2) as GameObject;
                            break;
                        case (3):
                            Title = GameObject.Instantiate(LoadResourceUtils.Title3) as GameObject;
                            break;
                        case (4):
                            Title = GameObject.Instantiate(LoadResourceUtils.Title4) as GameObject;
                            break;
                        default: break;
                    }
                }
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                if (Title == null)
                {
                    if (selfGrd.winOrLose)
                    {
                        Title = GameObject.Instantiate(LoadResourceUtils.TitleWin) as GameObject;
                    }
                    else
                    {
                        Title = GameObject.Instantiate(LoadResourceUtils.TitleLose) as GameObject;
                    }
                }
                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                if (selfGrd.rank > 12 || selfGrd.rank < 1)
                {
                    Title = GameObject.Instantiate(UIResourceManager.GetInstance().GetRankTitle(13)) as GameObject;
                }
                else
                {
                    Title = GameObject.Instantiate(UIResourceManager.GetInstance().GetRankTitle(selfGrd.rank)) as GameObject;
                }
                break;
        }
        Title.transform.SetParent(resultTitle.transform, false);
        Title.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// middle moves from 0 toward ae; shown exp is the start exp plus middle minus the thresholds
    /// already crossed. Example: start 80, threshold 100, ae 50: at middle 20 the bar hits 100, the
    /// level rises and 100 is banked; at middle 50 the shown exp is 50 - 100 + 80 = 30. The loop
    /// ends when (int)middle equals ae or the level passes cl, yielding one frame per step.
    /// </summary>
    private IEnumerator DynamicsAddGameExp()
    {
        Debug.LogError("ThisStart");
        float middle = 0;
        int addTotal = 0;

        addTotal = selfRrd.ae;
        nowLevel = selfRrd.cl;
        upGradeExp = GamePlayData.GetInstance().levelDataDic[beforeLevel].exp;
       

        ExpSlider.fillAmount = beforeExp / upGradeExp;
        int upGradeLevelBeforeLevelExp = 0;
        float middleBefore = beforeExp;
        while (nowLevel>= beforeLevel&& (int)middle != addTotal)
        {
            middle = Mathf.MoveTowards(middle, addTotal, addOrEduceExpSpeed * Time.deltaTime);
            beforeExp = middle - upGradeLevelBeforeLevelExp + middleBefore;
            if (beforeExp >= upGradeExp)
            {
                beforeLevel++;
                beforeExp = 0;
                // Banks the threshold just crossed before upGradeExp is replaced, so later
                // subtraction removes the right amount.
                upGradeLevelBeforeLevelExp += upGradeExp;
                // levelDataDic must hold an entry for the new level, or this lookup throws.
                upGradeExp = GamePlayData.GetInstance().levelDataDic[beforeLevel].exp;
                if (beforeLevel >= fillLevel)
                {
                    
                    CurrentExp.text = "已";
                    UpExp.text = "满级";
                    ExpSlider.fillAmount = 1;
                }
                else
                {
                    CurrentExp.text = (int)beforeExp + "";
                    UpExp.text = "/" + upGradeExp;
                    ExpSlider.fillAmount = beforeExp / upGradeExp;
                }
                // Each crossing marks the level-up, writes the new level to GamePlayData, reports
                // it and plays the level-up sound.
                LvUp.gameObject.SetActive(true);
                GamePlayData.GetInstance().PlayerLevel = beforeLevel;
                GamePlayData.GetInstance().PlayerIsUpLevel = true;
                //底层埋点
                DataAnalysisHelper.setLevel();
                AudioManager.instance.PlayEffect(SoundType.Sound_LevelUp);
                Currentlv.text = "等级" + GamePlayData.GetInstance().PlayerLevel;
            }
            else
            {
                CurrentExp.text = (int)beforeExp + "";
                UpExp.text = "/" + upGradeExp;
                ExpSlider.fillAmount = beforeExp / upGradeExp;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Removes the thresholds of each level crossed, starting at startLevelUpLevelLevel, from
    /// startExp + addExp. Example: start level 5 with 80 exp, add 50, LevelUpNum 1, level 5
    /// threshold 100: 130 - 100 = 30. With LevelUpNum 0 the plain sum is returned; the result is
    /// passed through Mathf.Abs.
    /// </summary>
    private int NowExpControl(int addExp)
    {
        int exp1 = 0;
        int exp2 = startExp + addExp;
        if (GamePlayData.GetInstance().LevelUpNum == 0)
        {
            exp1 = startExp + addExp;
        }
        else
        {
            exp1 = exp2;
            for (int i = 0; i < GamePlayData.GetInstance().LevelUpNum; i++)
            {
                exp1 = exp1 - GamePlayData.GetInstance().levelDataDic[startLevelUpLevelLevel + i].exp;
            }
        }
        Debug.LogError("nowExp" + exp1);
        return Mathf.Abs(exp1);
    }

    /// <summary>
    /// The match-count card takes tip slot 1; the timed card goes to slot 2 when slot 1 is taken,
    /// else slot 1. Each adds a bonus source, so jingshen plus both cards gives 3 and shows 300%.
    /// </summary>
    private void DealDoubleExpRemainingTime()
    {
        DoubleCardTips1.SetActive(false);
        DoubleCardTips2.SetActive(false);
        int temp1 = GamePlayData.GetInstance().ExpCardRemainingTimes;
        if (temp1 > 0)
        {
            DoubleCardTips1.SetActive(true);
            DoubleCardTips1.GetComponentInChildren<Text>().text = "双倍经验(场次)剩余:" + temp1 + "场";
            expAddSpace++;
        }
        int temp2 = GamePlayData.GetInstance().ExpCardRemainingTime_Day;
        bool isSh = GamePlayData.GetInstance().isShowExpCardRemainingTime();
        if (temp2 > 0 && isSh)
        {
            if (temp1 > 0)
            {
                DoubleCardTips2.SetActive(true);
                DoubleCardTips2.GetComponentInChildren<Text>().text = "双倍经验(时间)到期:" + GamePlayData.GetInstance().DealTime();
            }
            else
            {
                DoubleCardTips1.SetActive(true);
                DoubleCardTips1.GetComponentInChildren<Text>().text = "双倍经验(时间)到期:" + GamePlayData.GetInstance().DealTime();
            }
            expAddSpace++;
        }
        if (expAddSpace > 0)
        {
            AddExpDes.gameObject.SetActive(true);
            AddExpDes.GetComponent<Text>().text = "(额外经验加成" + expAddSpace * 100 + "%)";
        }
    }
}
