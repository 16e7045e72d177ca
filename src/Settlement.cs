/*
 * Drives the end-of-match result window. Init runs from OnWindowEnable, picks the single, team or
 * hunt layout from the game mode, spawns SettlementRole figures for the result entries and places
 * them using the inspector position lists. The figures animate in sequence:
 * OnSettlementRoleAnimationEnd and OnAnimationPlayEnd advance that chain and start a timed
 * coroutine that shows the close button and the experience or final-rank panel, and the team
 * winner callback also starts a self-restarting firework loop. The isAddExp and endRankIsAddexp
 * flags make a first pass show experience and a later pass, once the game is over, show ranks.
 * Coin credit, box rewards and analytics are guarded so they run once per component.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Peekaboo;
using System;

public class Settlement : UIBaseWindow
{
    public float addNumberWaitTime = 0.01f;
    public Color firstStep, secondStep, thirdStep;
    /// <summary>
    /// Read by PlayerInfoItemAnimation in the non-team modes, indexed by
    /// playerInfoItemAnimationIndex.
    /// </summary>
    private List<SettlementPlayerInfo> settlementPlayerInfoList = new List<SettlementPlayerInfo>();
    /// <summary>
    /// Cached from GamePlayData in Init. BackMusicControl, OnWindowEnable, OnWindowEnter and
    /// PlayerInfoItemAnimation all read it, so they depend on Init having run first.
    /// </summary>
    GameMode gameMode;

    private GameObject closeBtn;
    private GameObject watchBtn;


    /// <summary>
    /// Set by the mode-specific init. Single and hunt look it up in gameResultDataList by the local
    /// PlayerID, and team mode takes it from GetSelfGameResult. Most later steps read rank, ac, ae
    /// and winOrLose from it.
    /// </summary>
    public GameResultData selfGameResultData;

    /// <summary>
    /// key = 玩家ID
    /// </summary>
    private Dictionary<int, GameResultData> gameResultDataList;

    private GameObject resultTitle;//排名或淘汰结果图片
    private GameObject resultRank;//排名图标
    private GameObject playerInfoParent;//玩家结果信息孔雀item对象

    /// <summary>
    /// 被孔雀次数
    /// </summary>
    private Text beGhostedNumber;
    /// <summary>
    /// 获得盒子
    /// </summary>
    private Text getBoxNumber;
    /// <summary>
    /// 获得光能
    /// </summary>
    private Text getEnergyNumber;
    /// <summary>
    /// 段位分
    /// </summary>
    private Text rankScoreTxt;
    private Text rankWardNumberTxt;
    private Text rankScoreTxt2;
    /// <summary>
    /// 段位分增长
    /// </summary>
    private Text rankScoreAddTxt;
    private Image ghostImg;
    private Image lightingImg;

    private Text getLightingNumberTxt;
    private int playerInfoItemAnimationIndex;//玩家结果孔雀动画索引

    private Faction playerFaction;//玩家角色阵营

    private int resutlIndex = 0;

    /// <summary>
    /// 游戏是否打完标志
    /// </summary>
    private bool isEndGame;
    /// <summary>
    /// Setting true also sets isGameRealOver, which makes every later Init return early, and hides
    /// the watch button. Setting false only clears isEndGame and leaves isGameRealOver as it was.
    /// </summary>
    public bool ISEndGame { get { return isEndGame; } set { isEndGame = value; if (isEndGame) { isGameRealOver = isEndGame; watchBtn.gameObject.SetActive(false); } } }
    public Faction PlayerFaction
    {
        get { return playerFaction; }
        set { playerFaction = value; }
    }

    private int selfRank;
    public int SelfRank
    {
        get { return selfRank; }
        set { selfRank = value; }
    }

    /// <summary>
    /// One-shot flag: when Init finds it set, Init clears it and returns without rebuilding the
    /// window, so the existing layout stays on screen.
    /// </summary>
    private bool clickQuitWatch;
    public bool ClickQuitWatch
    {
        get { return clickQuitWatch; }
        set { clickQuitWatch = value; }
    }

    /// <summary>
    /// Only written through the ISEndGame setter, and nothing in this class clears it. Once it is
    /// true, Init skips all rebuild work for the rest of this component's life.
    /// </summary>
    private bool isGameRealOver;
    private bool isInSettlement;

    int rankNumber = 0;
    int rankNumberMiddle = 0;
    int rankNumber2Middle = 0;
    bool isAddNumber = false;


    public object[] ranks;

    /// <summary>
    /// Filled in Awake. The first three come from the parent of each text object, not the text
    /// itself; the image tween sits on resultRank.
    /// </summary>
    private DOTweenAnimation rankTxtDoTweenAnimation;
    private DOTweenAnimation rewardTxtDoTweenAnimation;
    private DOTweenAnimation rank2TxtDoTweenAnmation;
    private DOTweenAnimation rankImgDoTweenAnimation;
    private DOTweenAnimation rankimgHuXiDotweenAnimation;

    private GameObject settlementRoleParent;
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened Settlement.
    /// </summary>
    public static Settlement instance;
    /// <summary>
    /// Guards role creation and the coin credit in all three modes, so enabling the window again
    /// neither spawns duplicate figures nor credits coins twice. Each of the three role builders
    /// sets it to true.
    /// </summary>
    private bool isInitSettlementRoleitem;
    private bool isEndGamePlayed;
    /// <summary>
    /// When null, this and EndRankPanel are instantiated from LoadResourceUtils prefabs during the
    /// mode init, reparented under this window without keeping world position, and hidden until a
    /// WaitForEndRank coroutine activates one of them.
    /// </summary>
    public GameObject addExpPanel;
    public GameObject EndRankPanel;
    private GameObject fireWorkParent;
    private Transform oldParent_FireWork;

    /// <summary>
    /// startPosition and endPosition are indexed as 4 - rank, so rank 1 uses slot 3 and rank 4 uses
    /// slot 0. Both lists need at least four entries, and a rank above 4 would give a negative
    /// index.
    /// </summary>
    public List<Vector3> startPosition = new List<Vector3>();
    public List<Vector3> endPosition = new List<Vector3>();
    public List<Vector3> safePosition = new List<Vector3>();
    public List<Vector3> blackEndPosition = new List<Vector3>();
    /// <summary>
    /// Sorted by descending rank after Init, so the lowest-placed finisher comes first and rank 1
    /// last. Animations play in list order, which makes the winner's figure animate last.
    /// </summary>
    public List<SettlementRole> settlementRoleList = new List<SettlementRole>();
    /// <summary>
    /// Tracks live firework instances. DestroyFireWorkObj destroys an instance only if it is still
    /// in this list.
    /// </summary>
    private List<GameObject> fireWorkList = new List<GameObject>();
    public List<GameObject> fireWorkPrefabList = new List<GameObject>();
    /// <summary>
    /// Filled in Awake with the direct children of FireWorkParent. GetFireWorkParent picks one of
    /// them at random as the spawn point for each firework.
    /// </summary>
    private List<Transform> fireWorkListParent = new List<Transform>();
    /// <summary>
    /// Indexed by SelfRank - 1 when the rank fits the array (ranks 1 to 4 with the default length),
    /// which assumes ranks start at 1. Larger ranks fall back to 1.5 s, and the team winner uses
    /// entry 0.
    /// </summary>
    public float[] waitTimeForCreateFireWork = new float[4];

    private int index_FireWork_Audio;
    /// <summary>
    /// Number of firework sound clips. MakeFireWorkAudio builds clip names "Sound_FireWork1" up to
    /// "Sound_FireWork" plus this value.
    /// </summary>
    public int fireWorkAudioLenth;
    private int index_FireWork;


    /// <summary>
    /// Resolves child objects by name through GameUtility.FindDeepChild, so these names must match
    /// the window prefab's hierarchy. Fields declared further down the class, such as the team
    /// banner and the per-mode roots, are also filled here.
    /// </summary>
    private void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        watchBtn = GameUtility.FindDeepChild(gameObject, "Button-Watch").gameObject;



        resultTitle = GameUtility.FindDeepChild(gameObject, "Image-ResultTitle").gameObject;
        resultRank = GameUtility.FindDeepChild(gameObject, "Image-RankResult").gameObject;

        beGhostedNumber = GameUtility.FindDeepChild<Text>(gameObject, "Text-Ghost");
        getBoxNumber = GameUtility.FindDeepChild<Text>(gameObject, "Text-Box");
        getEnergyNumber = GameUtility.FindDeepChild<Text>(gameObject, "Text-Energy");

        rankScoreTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RankScore");
        rankWardNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RankReWardNumber");
        rankScoreTxt2 = GameUtility.FindDeepChild<Text>(gameObject, "Text-RankScore2");
        rankScoreAddTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RankScoreAdd");

        getLightingNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Lighting");

        ghostImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Ghost");
        lightingImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Lighting");

        fireWorkParent = GameUtility.FindDeepChild(gameObject, "FireWorkParent").gameObject;

        Image_Team_Winner = GameUtility.FindDeepChild<Image>(gameObject, "Image_Team_Winner");
        imageTeamIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_TeamIcon");

        singleSettlementObj = GameUtility.FindDeepChild(gameObject, "SingleSettlement").gameObject;
        teamSettlementObj = GameUtility.FindDeepChild(gameObject, "TeamSettlement").gameObject;

        huntSettlementGameObject = GameUtility.FindDeepChild(gameObject, "HuntSettlement").gameObject;

        rankTxtDoTweenAnimation = rankScoreTxt.transform.parent.GetComponent<DOTweenAnimation>();
        rewardTxtDoTweenAnimation = rankWardNumberTxt.transform.parent.GetComponent<DOTweenAnimation>();
        rank2TxtDoTweenAnmation = rankScoreTxt2.transform.parent.GetComponent<DOTweenAnimation>();
        rankImgDoTweenAnimation = resultRank.gameObject.GetComponent<DOTweenAnimation>();

        // Button clicks are routed through EventTriggerListener to OnClickClosedBtn and
        // OnClickWatchBtn.
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickClosedBtn);
        EventTriggerListener.OnClickAddListener(watchBtn, OnClickWatchBtn);

        instance = this;

        settlementRoleParent = GameUtility.FindDeepChild(gameObject, "SettlementRoleParent").gameObject;
        settlementRoleParent_Team = GameUtility.FindDeepChild(gameObject, "SettlementRoleParent_Team").gameObject;

        settlementRoleParent_Hunt = GameUtility.FindDeepChild(gameObject, "SettlementRoleParent_Hunt").gameObject;

        // Only one level deep: each direct child of FireWorkParent becomes a spawn point, and
        // firework instances are parented to these children later.
        foreach (Transform item in fireWorkParent.transform)
        {

            fireWorkListParent.Add(item);
        }
    }

    public Team winnerTeam;
    private void Init()
    {
        // Runs before the early return, so gameplay music stops even when the rest of Init is
        // skipped.
        AudioManager.instance.StopPlayGameingMusic();
        // Once the game is really over or the player has quit spectating, re-enabling the window
        // keeps the layout already built. ClickQuitWatch is consumed here so only one call is
        // skipped for it.
        if (isGameRealOver || ClickQuitWatch)
        {
            ClickQuitWatch = false;
            return;
        }
        // Reloaded on each full Init. CreateFireWork picks a random entry, so this list needs at
        // least one prefab before fireworks start.
        fireWorkPrefabList = UIResourceManager.GetInstance().LoadAllFireWorkPrefab();
        gameMode = GamePlayData.GetInstance().GetGameMode();

        // Both buttons start hidden. WaitForEndRank, WaitForEndRank_Team, PlayerInfoItemAnimation
        // and OnWindowEnter turn them back on later in the sequence.
        watchBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        Debug.LogError(isGameRealOver);
        // Exactly one of the three layout roots is made visible for the six listed modes. Any
        // other mode leaves the roots in their current state and builds no roles.
        switch (gameMode)
        {
            case GameMode.single:
            case GameMode.singleFriend:
                singleSettlementObj.gameObject.SetActive(true);
                teamSettlementObj.gameObject.SetActive(false);
                huntSettlementGameObject.gameObject.SetActive(false);
                InitSingleInfo();
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                singleSettlementObj.gameObject.SetActive(false);

                teamSettlementObj.gameObject.SetActive(true);
                huntSettlementGameObject.gameObject.SetActive(false);
                InitTeamInfo();
                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                singleSettlementObj.gameObject.SetActive(false);
                teamSettlementObj.gameObject.SetActive(false);
                huntSettlementGameObject.gameObject.SetActive(true);
                InitHuntSettlementInfo();
                break;
        }

        fireWorkList.Clear();
        if (fireWorkList.Count > 0)
        {
            foreach (Transform item in fireWorkParent.transform)
            {
                foreach (Transform item02 in item)
                {
                    Destroy(item02.gameObject);
                }
            }
        }
        // Needs selfGameResultData and SelfRank, which the mode-specific init above has just set.
        BackMusicControl();
    }

    private GameObject huntSettlementGameObject;
    private GameObject settlementRoleParent_Hunt;

    private void InitHuntSettlementInfo()
    {
        // Shared with InitSingleInfo and InitTeamInfo: panels are created on first use, then
        // reparented and hidden on every pass so a previous pass's panel does not stay visible.
        if (addExpPanel == null)
        {
            addExpPanel = Instantiate(LoadResourceUtils.SettleAddExpPanel) as GameObject;
        }
        if (EndRankPanel == null)
        {
            EndRankPanel = Instantiate(LoadResourceUtils.SettleResultPanel) as GameObject;
        }
        addExpPanel.transform.SetParent(transform, false);
        addExpPanel.SetActive(false);
        EndRankPanel.transform.SetParent(transform, false);
        EndRankPanel.SetActive(false);

        gameResultDataList = GamePlayData.GetInstance().GetResultDataList();

        // The local player's entry must exist in the result dictionary; a missing key throws
        // KeyNotFoundException.
        selfGameResultData = gameResultDataList[GamePlayData.GetInstance().PlayerID];
        SelfRank = selfGameResultData.rank;
        // Example with the default array of four: rank 3 reads waitTimeForCreateFireWork[2], while
        // rank 6 exceeds the length and uses 1.5 s.
        if (SelfRank <= waitTimeForCreateFireWork.Length)
        {
            waitTime_FireWork = waitTimeForCreateFireWork[SelfRank - 1];
        }
        else
        {
            waitTime_FireWork = 1.5f;
        }
        // Figures and the coin credit are produced once per component; later passes reuse the
        // figures already placed.
        if (!isInitSettlementRoleitem)
        {
            InitHuntModeSettlementRole();
            GamePlayData.GetInstance().ChangeCoinNumber(selfGameResultData.ac);
        }
    }


    private void InitHuntModeSettlementRole()
    {
        // One figure is spawned per entry of this list, so the hunt layout shows at most as many
        // figures as GetFirstToForthResultData returns.
        List<GameResultData> firstToForth = GamePlayData.GetInstance().GetFirstToForthResultData();

        GameObject settlementRolePrefab = UIResourceManager.GetInstance().GetSettlementRolePrefab();

        for (int i = 0; i < firstToForth.Count; i++)
        {
            // The position argument to Instantiate is in world space, so the local position is set
            // again right after to put the figure 1500 units below the parent's origin, out of
            // view before it animates in.
            GameObject settlementRoleGameObj = Instantiate(settlementRolePrefab, new Vector3(0, -1500, 0), Quaternion.identity, settlementRoleParent_Hunt.transform) as GameObject;
            settlementRoleGameObj.transform.localScale = Vector3.one;
            settlementRoleGameObj.transform.localPosition = new Vector3(0, -1500, 0);

            SettlementRole settlementRole = settlementRoleGameObj.GetComponent<SettlementRole>();

            settlementRoleList.Add(settlementRole);
        }

        // Data is assigned and the list sorted immediately. Positioning and starting the first
        // animation are deferred by 0.01 s through GameUtility.DelayTime, so they run after this
        // method returns.
        InitSettlementRoleInfoMation_Hunt(firstToForth);
        GameUtility.GetInstance().DelayTime(0.01f, () =>
        {
            UpdateSettlementRolePosition_Hunt(firstToForth);
        });

        isInitSettlementRoleitem = true;
    }


    /// <summary>
    /// 初始化人偶信息
    /// </summary>
    private void InitSettlementRoleInfoMation_Hunt(List<GameResultData> gameResultDataList)
    {
        // Roles and results are paired by position, so settlementRoleList must hold at least as
        // many roles as there are entries. The sort afterwards relies on rank being set by
        // SettlementRole.Init.
        int index = 0;
        foreach (GameResultData gameResulteData in gameResultDataList)
        {
            settlementRoleList[index].Init(gameResulteData);
            index++;
        }
        settlementRoleList.Sort((SettlementRole mbd1, SettlementRole mbd2) => mbd2.rank.CompareTo(mbd1.rank));

    }

    /// <summary>
    /// Each role with data gets its start and end slot from 4 - rank, is moved to the start slot
    /// and reskinned, then rewound. Example: rank 2 uses startPosition[2] and endPosition[2].
    /// </summary>
    private void UpdateSettlementRolePosition_Hunt(List<GameResultData> gameResultDataList)
    {
        foreach (SettlementRole item in settlementRoleList)
        {
            if (item.GetGameResulteData != null)
            {
                item.InitPosition(startPosition[4 - item.GetGameResulteData.rank], endPosition[4 - item.GetGameResulteData.rank], false);
                item.transform.localPosition = startPosition[4 - item.GetGameResulteData.rank];
                item.ChangeRoleSkin(item.GetGameResulteData.selectedRoleID);


            }

            item.RoleItemAnimationRewind();
        }
       // Index 0 of the sorted list is the lowest-placed finisher, so that figure animates first.
       // OnSettlementRoleAnimationEnd advances from here.
       animationPlayIndex = 0;
        settlementRoleList[animationPlayIndex].InitRoleItemAnimation();
        settlementRoleList[animationPlayIndex].RoleItemAnimationStart();


    }


    /// <summary>
    /// 个人模式结算界面初始化
    /// </summary>
    private void InitSingleInfo()
    {

        // Cancels a firework loop and a pending end-rank reveal left from an earlier pass.
        // StopCoroutine with a string only affects coroutines started by name, which is how
        // CreateFireWork, ReCreateFireWork and WaitForEndRank are started.
        StopCoroutine("WaitForEndRank");
        StopCoroutine("CreatePlayerInfoItem");
        StopCoroutine("DestroyFireWorkObj");
        StopCoroutine("CreateFireWork");
        StopCoroutine("ReCreateFireWork");

        if (addExpPanel == null)
        {
            addExpPanel = Instantiate(LoadResourceUtils.SettleAddExpPanel) as GameObject;
        }
        if (EndRankPanel == null)
        {
            EndRankPanel = Instantiate(LoadResourceUtils.SettleResultPanel) as GameObject;
        }
        addExpPanel.transform.SetParent(transform, false);
        addExpPanel.SetActive(false);
        EndRankPanel.transform.SetParent(transform, false);
        EndRankPanel.SetActive(false);
        gameResultDataList = GamePlayData.GetInstance().GetResultDataList();

        selfGameResultData = gameResultDataList[GamePlayData.GetInstance().PlayerID];
        SelfRank = selfGameResultData.rank;

        if (SelfRank <= waitTimeForCreateFireWork.Length)
        {
            waitTime_FireWork = waitTimeForCreateFireWork[SelfRank - 1];
        }
        else
        {
            waitTime_FireWork = 1.5f;
        }

        // When the game is flagged over but fewer results arrived than players took part, a tip
        // window is pushed instead of a normal ending. Example: PlayerNumInGame 6 with 5 results
        // shows the tip.
        int palyerNumber = GamePlayData.GetInstance().PlayerNumInGame;
        if ((GamePlayData.GetInstance().GetResultDataList().Count < palyerNumber) && GamePlayData.GetInstance().IsEndGame)
        {

            UIGameController.GetInstance().Push(UIType.Tip);
            Tip tipNoKillWindow = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
            // The added Canvas with overrideSorting and order 20 draws the tip above this window,
            // and the GraphicRaycaster lets it receive clicks.
            tipNoKillWindow.gameObject.AddComponent<Canvas>();
            tipNoKillWindow.GetComponent<Canvas>().overrideSorting = true;
            tipNoKillWindow.GetComponent<Canvas>().sortingOrder = 20;
            // Local guard captured by the callback, so repeated confirms load the "UI" scene and
            // call quitGame only once.
            bool isClick = true;
            tipNoKillWindow.gameObject.AddComponent<GraphicRaycaster>();
            tipNoKillWindow.Init("网络连接错误", false,() => {
                if (isClick)
                {
                    isClick = false;
                    bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
                    GameManager.getInstance().quitGame();
                }
            }, false);
        }

        // Coins are credited before the figures exist. Both happen only on the first pass, guarded
        // by isInitSettlementRoleitem.
        if (!isInitSettlementRoleitem)
        {
            GamePlayData.GetInstance().ChangeCoinNumber(selfGameResultData.ac);
            InstantiateSettlementRole();
        }
        // Runs on every pass, pairing roles with the dictionary's values in enumeration order and
        // re-sorting by rank. The deferred UpdateSettlementRolePosition then places them.
        InitSettlementRoleInfoMation();
        GameUtility.GetInstance().DelayTime(0.01f, () =>
        {
            UpdateSettlementRolePosition();
        });
        // Not guarded by isInitSettlementRoleitem, so this counter increases on each pass through
        // InitSingleInfo in which the local rank is 1.
        if (selfGameResultData.rank == 1)
        {
            GamePlayData.GetInstance().PlayerChapinNumber_Single++;
            GamePlayData.GetInstance().CheckChapinWintimes();
        }
            
    }
    private GameObject singleSettlementObj;
    private GameObject teamSettlementObj;
    private GameObject EndRankPanel_Team;
    private GameObject playerInfoParent_Team;
    private Dictionary<int, GameResultData> gameResultDataList_TeamA;
    private Dictionary<int, GameResultData> gameResultDataList_TeamB;
    public float teamASettlementToTeamBSpacing;
    private Vector3 teamMiddlePositionEnd_Lose;
    private Vector3 teamMiddlePositionStart_Lose;
    private Vector3 teamSpacing_Lose;
    public Vector3 teamMiddlePositionEnd_Win;
    public Vector3 teamSpacing_Win_Two;
    public Vector3 teamSpacing_Win_Three;
    public Vector3 teamMiddlePositionStart_Win;
    public List<SettlementRole> listSettlementRole_TeamA = new List<SettlementRole>();
    public List<SettlementRole> listSettlementRole_TeamB = new List<SettlementRole>();
    private List<SettlementPlayerInfo> settlementPlayerInfoList_Team = new List<SettlementPlayerInfo>();
    /// <summary>
    /// 团队模式结算界面初始化
    /// </summary>
    private void InitTeamInfo()
    {
        // Loads the full result dictionary and both team dictionaries. Only team A's entries are
        // used to spawn figures in InitSettlementRole_Team.
        gameResultDataList = GamePlayData.GetInstance().GetResultDataList();
        gameResultDataList_TeamA = GamePlayData.GetInstance().GetGameResultDataList_TeamA();
        gameResultDataList_TeamB = GamePlayData.GetInstance().GetGameResultDataList_TeamB();

        if (addExpPanel == null)
        {
            addExpPanel = Instantiate(LoadResourceUtils.SettleAddExpPanel) as GameObject;
        }
        if (EndRankPanel == null)
        {
            EndRankPanel = Instantiate(LoadResourceUtils.SettleResultPanel) as GameObject;
        }
        addExpPanel.transform.SetParent(transform, false);
        addExpPanel.SetActive(false);
        EndRankPanel.transform.SetParent(transform, false);
        EndRankPanel.SetActive(false);
        // Reads the team-mode match config even for teamFriend and halves it with integer
        // division: PlayerNum 6 gives 3, and 5 gives 2.
        teamPlayerNum = GamePlayData.GetInstance().gameMatchData[GameMode.team].PlayerNum / 2;

        selfGameResultData = GamePlayData.GetInstance().GetSelfGameResult();

        // Hidden until ChangeWinnerTeamIcon shows it with a scale tween.
        imageTeamIcon.gameObject.SetActive(false);
        if (!isInitSettlementRoleitem)
        {
            InitSettlementRole_Team();
            GamePlayData.GetInstance().ChangeCoinNumber(selfGameResultData.ac);
        }
        // The win counter and play count are not guarded, so each pass through InitTeamInfo
        // increments them.
        if (selfGameResultData.winOrLose)
        {
            GamePlayData.GetInstance().PlayerWinNumber_Team++;
            GamePlayData.GetInstance().CheckWinNumberForTeam();
        }
        GamePlayData.GetInstance().PlayerPlayTimes_Team++;
    }

    /// <summary>
    /// Spawns one figure per team A entry. The end slot comes from GetRoleEndPosition, and the
    /// start is that slot shifted down by the vertical gap between teamMiddlePositionEnd_Win and
    /// teamMiddlePositionStart_Win.
    /// </summary>
    private void InitSettlementRole_Team()
    {
        int twoNumberCurrent = 0;
        GameObject settlementRolePrefab = UIResourceManager.GetInstance().GetSettlementRolePrefab();

        // Result order follows the dictionary's enumeration order. The deferred Init calls below
        // pair grList_TeamA[i] with listSettlementRole_TeamA[i] by this order.
        List<GameResultData> grList_TeamA = new List<GameResultData>(gameResultDataList_TeamA.Values);

        for (int i = 0; i < gameResultDataList_TeamA.Count; i++)
        {
            GameObject settlementRoleGameObj = Instantiate(settlementRolePrefab, new Vector3(0, -1500, 0), Quaternion.identity, settlementRoleParent_Team.transform) as GameObject;
            settlementRoleGameObj.transform.localScale = Vector3.one;

            SettlementRole settlementRole = settlementRoleGameObj.GetComponent<SettlementRole>();
            Vector3 endPositionVec3;
            // The three cases are identical and only the first three members match one. A fourth
            // or later member is added without InitPosition and stays where it was instantiated.
            switch (twoNumberCurrent)
            {
                case 0:
                    endPositionVec3 = GetRoleEndPosition(grList_TeamA[i], settlementRole);
                    // Example: End_Win.y 0 and Start_Win.y -400 give an offset of 400, so a figure
                    // ending at (200, 0, 0) starts at (200, -400, 0).
                    settlementRoleGameObj.transform.localPosition = endPositionVec3 - new Vector3(0, teamMiddlePositionEnd_Win.y - teamMiddlePositionStart_Win.y, 0);
                    settlementRole.InitPosition(settlementRoleGameObj.transform.localPosition, endPositionVec3, false,selfGameResultData.playerId==grList_TeamA[i].playerId);

                    break;
                case 1:
                    endPositionVec3 = GetRoleEndPosition(grList_TeamA[i], settlementRole);
                    settlementRoleGameObj.transform.localPosition = endPositionVec3 - new Vector3(0, teamMiddlePositionEnd_Win.y - teamMiddlePositionStart_Win.y, 0);
                    settlementRole.InitPosition(settlementRoleGameObj.transform.localPosition, endPositionVec3, false, selfGameResultData.playerId == grList_TeamA[i].playerId);

                    break;
                case 2:
                    endPositionVec3 = GetRoleEndPosition(grList_TeamA[i], settlementRole);
                    settlementRoleGameObj.transform.localPosition = endPositionVec3 - new Vector3(0, teamMiddlePositionEnd_Win.y - teamMiddlePositionStart_Win.y, 0);
                    settlementRole.InitPosition(settlementRoleGameObj.transform.localPosition, endPositionVec3, false, selfGameResultData.playerId == grList_TeamA[i].playerId);

                    break;
            }
            listSettlementRole_TeamA.Add(settlementRole);
            twoNumberCurrent++;
        }
        isInitSettlementRoleitem = true;
        // Data, skin and animation setup run after 0.03 s and the start after 0.06 s. The later
        // delay keeps the start behind the setup.
        GameUtility.GetInstance().DelayTime(0.03f, () =>
        {
            for (int i = 0; i < listSettlementRole_TeamA.Count; i++)
            {
                listSettlementRole_TeamA[i].Init(grList_TeamA[i]);
                listSettlementRole_TeamA[i].ChangeRoleSkin(grList_TeamA[i].selectedRoleID);
                listSettlementRole_TeamA[i].InitRoleItemAnimation();
            }          
        });
        GameUtility.GetInstance().DelayTime(0.06f, () =>
        {          
            foreach (var item in listSettlementRole_TeamA)
            {
                item.RoleItemAnimationStart();
            }
        });
    }
    /// <summary>
    /// Decides each figure's final slot and records its layout in sr.rpEnum. Results depend on call
    /// order because twoNumberAdd and isGetEndPosition persist across calls, and nothing in this
    /// class resets them.
    /// </summary>
    Vector3 GetRoleEndPosition(GameResultData grd, SettlementRole sr)
    {
        // Even team size, two-slot layout. On the winning side the local player goes left of the
        // middle by teamSpacing_Win_Two and teammates go right. On the losing side the first call
        // goes left and later calls go right.
        if (gameResultDataList_TeamA.Count % 2 == 0)
        {
            if (selfGameResultData.winOrLose)
            {
                if (grd.playerId == selfGameResultData.playerId)
                {
                    sr.rpEnum = RolePositionEnum.TwoOrOne;
                    return teamMiddlePositionEnd_Win - teamSpacing_Win_Two;
                }
                else
                {
                    sr.rpEnum = RolePositionEnum.TwoOrOne;
                    return teamMiddlePositionEnd_Win + teamSpacing_Win_Two;
                }

            }
            else
            {
                twoNumberAdd++;
                if (twoNumberAdd == 1)
                {
                    sr.rpEnum = RolePositionEnum.TwoOrOne;
                    return teamMiddlePositionEnd_Win - teamSpacing_Win_Two;
                }
                else
                {
                    sr.rpEnum = RolePositionEnum.TwoOrOne;
                    return teamMiddlePositionEnd_Win + teamSpacing_Win_Two;
                }

            }

        }
        else
        {
            // A single-member team returns the start-middle position and leaves rpEnum unchanged.
            if (gameResultDataList_TeamA.Count == 1)//1
            {
                Debug.LogError("111111111111111");
                return teamMiddlePositionStart_Win;
            }

            else if (gameResultDataList_TeamA.Count == 3)//3
            {
                // Three-member winning side: the local player takes the middle, and the first
                // other member goes left and the next right by teamSpacing_Win_Three. Example:
                // with the local player listed second, the order is Left, Middle, Right.
                if (selfGameResultData.winOrLose)//胜利方
                {
                    if (grd.playerId == selfGameResultData.playerId)
                    {
                        sr.rpEnum = RolePositionEnum.Middle;
                        return teamMiddlePositionEnd_Win;
                    }
                    else
                    {
                        if (!isGetEndPosition)
                        {
                            isGetEndPosition = true;
                            sr.rpEnum = RolePositionEnum.Left;
                            return teamMiddlePositionEnd_Win - teamSpacing_Win_Three;
                        }
                        else
                        {
                            sr.rpEnum = RolePositionEnum.Right;
                            return teamMiddlePositionEnd_Win + teamSpacing_Win_Three;
                        }

                    }
                }
                else//失败方
                {
                    // Three-member losing side: fills middle, then left, then right in call order
                    // using teamSpacing_Win_Two.
                    twoNumberAdd++;
                    if (twoNumberAdd == 1)
                    {
                        sr.rpEnum = RolePositionEnum.Middle;
                        return teamMiddlePositionEnd_Win;

                    }
                    else if (twoNumberAdd == 2)
                    {
                        sr.rpEnum = RolePositionEnum.Left;
                        return teamMiddlePositionEnd_Win - teamSpacing_Win_Two;
                    }
                    else if (twoNumberAdd == 3)
                    {
                        sr.rpEnum = RolePositionEnum.Right;
                        return teamMiddlePositionEnd_Win + teamSpacing_Win_Two;
                    }

                }



            }
        }
        // Fallback for other team sizes and for calls past the third on the losing side: the
        // end-middle position.
        return teamMiddlePositionEnd_Win;
    }
    bool isLoserEnd = false;
    bool isWinnerEnd = false;
    int teamPlayerNum;
    private GameObject settlementRoleParent_Team;
    private bool isGetEndPosition;
    private Image Image_Team_Winner;
    private Image imageTeamIcon;
    public Vector3 sixLosePosition;
    private GameObject lose;
    private GameObject GhostNum;
    private GameObject BoxNum;
    private GameObject PowerNum;
    private GameObject GoldNum;
    private GameObject FlashNum;
    private GameObject StatisticalData;
    public List<SettlementStatisticalData> StatisticalDatas;
    public Vector2 RankTitlePos;
    private GameObject Title;
    private int twoNumberAdd;
    private bool playOnlyOne;
    public float teamIconDuration;
    private bool isPlaying;
    /// <summary>
    /// 动画播放结束
    /// </summary>
    /// <param name="isWinner"></param>
    public void OnAnimationPlayEnd(bool isWinner)
    {
        // Each branch fires at most once. A losing-side end restarts the animation on all team A
        // figures, and the first winning-side end starts the firework loop and the delayed panel
        // reveal.
        if (!isLoserEnd && !isWinner)
        {
            isLoserEnd = true;
            foreach (var item in listSettlementRole_TeamA)
            {
                item.RoleItemAnimationStart();
            }

        }
        if (!isWinnerEnd && isWinner)
        {
            isWinnerEnd = true;

            // The team winner uses the rank-1 firework interval regardless of the local player's
            // result.
            waitTime_FireWork = waitTimeForCreateFireWork[0];
            StartCoroutine("CreateFireWork");
            StartCoroutine("WaitForEndRank_Team");
        }

    }


    /// <summary>
    /// Applies the alpha to the winner banner and its direct children while keeping their RGB. Each
    /// direct child must carry an Image component.
    /// </summary>
    public void ChangeTeamWinnerImageFade(float alpha)
    {
        Image_Team_Winner.color = new Color(Image_Team_Winner.color.r, Image_Team_Winner.color.g, Image_Team_Winner.color.b, alpha);
        foreach (Transform item in Image_Team_Winner.transform)
        {
            Image image = item.GetComponent<Image>();
            image.color = new Color(item.GetComponent<Image>().color.r, item.GetComponent<Image>().color.g, item.GetComponent<Image>().color.b, alpha);
        }
    }

    public void ChangeWinnerTeamIcon(Team team)
    {
        // Adds 1 to the alpha of the banner and its direct children, which lifts any alpha from 0
        // to at least 1.
        Image_Team_Winner.color = Image_Team_Winner.color + new Color(0, 0, 0, 1);
        foreach (Transform item in Image_Team_Winner.transform)
        {
            Image image = item.GetComponent<Image>();
            image.color = image.color + new Color(0, 0, 0, 1);
        }

        imageTeamIcon.gameObject.SetActive(true);
        // The icon sprite and the scale tween are applied once. winnerTeam is recorded on that
        // first call, and the left team gets GetTeamIcon(true).
        if (!playOnlyOne)
        {

            playOnlyOne = true;
            winnerTeam = team;
            imageTeamIcon.sprite = UIResourceManager.GetInstance().GetTeamIcon(winnerTeam == Team.left ? true : false);
            // Scales from the icon's current scale to one over teamIconDuration, linearly and
            // without loops, and is killed on completion.
            Tweener scaleTween=imageTeamIcon.transform.DOScale(Vector3.one, teamIconDuration);
            scaleTween.SetAutoKill(true);
            scaleTween.SetLoops(0);
            scaleTween.SetEase(Ease.Linear);
            scaleTween.Play();

           
        }

    }


    /// <summary>
    /// 孔雀Item转换场景实例化
    /// </summary>
    private void InstantiateSettlePlayerInfoItem()
    {
        GameObject friendListItemPrefab_Settlement = UIResourceManager.GetInstance().GetFriendsListItemPrefab_Settlement();

        List<GameResultData> list = new List<GameResultData>(gameResultDataList_TeamA.Values);

        // Team counterpart of CreatePlayerInfoItem. While the game is not flagged over, the
        // experience panel gets ae and isAddExp is set. Once it is over, a later pass fills the
        // final rank panel, or the experience panel if no earlier pass did.
        if (GamePlayData.GetInstance().IsEndGame)
        {
            if (isAddExp)
            {
                EndRankPanel.GetComponent<SettleResultPanel>().initTeamRank(gameResultDataList);
            }
            else
            {
                addExpPanel.GetComponent<SettleAddExpPanel>().addExp(selfGameResultData.ae, gameResultDataList);
            }
        }
        else
        {
            addExpPanel.GetComponent<SettleAddExpPanel>().addExp(selfGameResultData.ae, gameResultDataList);
            isAddExp = true;
        }

        List<GameResultData> list2 = new List<GameResultData>(gameResultDataList_TeamB.Values);
    }
    /// <summary>
    /// Set together with endRankIsAddexp on a pass where the game is not yet over. The two flags
    /// choose between experience and rank panels: one picks which panel to activate, the other
    /// which to fill.
    /// </summary>
    bool isAddExp = false;
    bool endRankIsAddexp = false;


    private IEnumerator WaitForEndRank_Team()
    {
        // waitForEndTime is an inspector value; the close button and result panel appear only
        // after it elapses.
        yield return new WaitForSeconds(waitForEndTime);
        closeBtn.gameObject.SetActive(true);
        if (GamePlayData.GetInstance().IsEndGame)
        {
            if (endRankIsAddexp)
            {
                EndRankPanel.gameObject.SetActive(true);
            }
            else
            {
                addExpPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            addExpPanel.gameObject.SetActive(true);
            endRankIsAddexp = true;
        }
        // Fills the panel after activating it, with the same branch structure so the filled panel
        // is the one made visible.
        InstantiateSettlePlayerInfoItem();

    }
    /// <summary>
    /// 背景音乐控制
    /// </summary>
    private void BackMusicControl()
    {
        // Plays the result sound for the mode and, for team and single, stores the match score in
        // GamePlayData before any early return.
        Debug.Log(gameMode + " \t");
        switch (gameMode)
        {
            case GameMode.team:
            case GameMode.teamFriend:

                GamePlayData.GetInstance().PlayerIntergral_Team = selfGameResultData.cts;

                if (selfGameResultData.winOrLose)//胜利
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_win);
                }
                else
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_lose);
                }

                break;
            case GameMode.single:
            case GameMode.singleFriend:
                GamePlayData.GetInstance().PlayerIntergral_Single = selfGameResultData.cps;

                // After a rank 1 or 2 result has played once, later single-mode calls return here
                // without a sound. Rank 3 and below are not latched.
                if (isPlaying)
                {
                    return;
                }

                if (SelfRank == 1 || SelfRank == 2)
                {
                    isPlaying = true;
                }


                // Only rank 1 gets the single-mode result sound; every other rank uses the
                // team-lose sound.
                if (SelfRank == 1)
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Setttlement_Single);

                }
                else
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_lose);

                }





                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                // Hunt uses the team win sound for ranks 1 to 4 and the lose sound below that.
                if (SelfRank <= 4)
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_win);
                }
                else
                {
                    AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_lose);
                }

                break;
        }
    }

    #region    公用
    /// <summary>
    /// 结算人物角色UI预制体实例化
    /// </summary>
    private void InstantiateSettlementRole()
    {
        // Creates max(PlayerNumInGame, result count) figures. Example: 6 players with 4 results
        // gives 6 figures, and 7 results with 6 players gives 7.
        GameObject settlementRolePrefab = UIResourceManager.GetInstance().GetSettlementRolePrefab();
        int index = 0;
        int playerNumber = GamePlayData.GetInstance().PlayerNumInGame;
        if (GamePlayData.GetInstance().GetResultDataList().Count > playerNumber)
        {
            playerNumber = GamePlayData.GetInstance().GetResultDataList().Count;
        }

        for (int i = 0; i < playerNumber; i++)
        {
            GameObject settlementRoleGameObj = Instantiate(settlementRolePrefab, new Vector3(0, -1500, 0), Quaternion.identity, settlementRoleParent.transform) as GameObject;
            settlementRoleGameObj.transform.localScale = Vector3.one;
            settlementRoleGameObj.transform.localPosition = new Vector3(0, -1500, 0);
            SettlementRole settlementRole = settlementRoleGameObj.GetComponent<SettlementRole>();

            settlementRoleList.Add(settlementRole);
        }
        isInitSettlementRoleitem = true;
    }
    /// <summary>
    /// 初始化人偶信息
    /// </summary>
    private void InitSettlementRoleInfoMation()
    {
        int index = 0;
        // Pairs roles and results in dictionary enumeration order. Roles past the result count get
        // no Init call and stay without data.
        foreach (GameResultData gameResulteData in gameResultDataList.Values)
        {
            settlementRoleList[index].Init(gameResulteData);
            index++;
        }
        settlementRoleList.Sort((SettlementRole mbd1, SettlementRole mbd2) => mbd2.rank.CompareTo(mbd1.rank));
    }

    int index;
    private void UpdateSettlementRolePosition()
    {

        // The index field carries the next free slot from ranked figures to figures without data.
        // Example: after a rank 2 figure fills slot 2, index becomes 3, so the next figure without
        // data takes slot 3.
        index = 0;
        foreach (SettlementRole item in settlementRoleList)
        {
            if (item.GetGameResulteData != null)
            {
                item.InitPosition(startPosition[4 - item.GetGameResulteData.rank], endPosition[4 - item.GetGameResulteData.rank], false);
                item.transform.localPosition = startPosition[4 - item.GetGameResulteData.rank];
                item.ChangeRoleSkin(item.GetGameResulteData.selectedRoleID);
                index = 4 - item.GetGameResulteData.rank+1;
            }

            else
            {

                // Slots run from 0 to 3, so figures without data are placed only while a slot
                // remains. Returning here also leaves the rest of this method unrun.
                if (index >= 4)
                {
                    return;
                }

                // Figures without data get skin 0 and true as the third InitPosition argument,
                // unlike the ranked figures.
                item.InitPosition(startPosition[index], endPosition[index], true);
                item.transform.localPosition = startPosition[index];
                item.ChangeRoleSkin(0);
                index++;
            }
            item.RoleItemAnimationRewind();
        }

        // Restarts the chain from the first sorted figure; OnSettlementRoleAnimationEnd takes it
        // from here.
        animationPlayIndex = 0;
        settlementRoleList[animationPlayIndex].InitRoleItemAnimation();
        settlementRoleList[animationPlayIndex].RoleItemAnimationStart();



    }
    private int animationPlayIndex = 0;
    /// <summary>
    /// Called as each figure finishes. The chain ends with WaitForEndRank when rank 1 finishes,
    /// when the index reaches the list's end, or when isBlackEnd is passed.
    /// </summary>
    public void OnSettlementRoleAnimationEnd(int rank, bool isBlackEnd = false)
    {
        animationPlayIndex++;
        if (rank == 1 || animationPlayIndex == settlementRoleList.Count || isBlackEnd)
        {
            StartCoroutine("WaitForEndRank");
        }
        else
        {
            // Walks the list from the start. Figures flagged IsBlack that come before the next
            // figure are restarted as they are passed, and the loop stops at the next figure if it
            // is not black.
            foreach (SettlementRole item in settlementRoleList)
            {
                if (item == settlementRoleList[animationPlayIndex] && !item.IsBlack)
                {
                    item.InitRoleItemAnimation();
                    item.RoleItemAnimationStart();
                    break;
                }
                else
                {
                    if (item.IsBlack)
                    {
                        item.InitRoleItemAnimation();
                        item.RoleItemAnimationStart();
                    }
                }
            }
        }
    }
    /// <summary>
    /// 孔雀Item实例化
    /// </summary>
    private void CreatePlayerInfoItem()
    {
        // Single-mode counterpart of InstantiateSettlePlayerInfoItem, filling the rank panel with
        // initSingleRank instead of initTeamRank.
        Debug.LogError("CreatePlayerInfoItemCreatePlayerInfoItemCreatePlayerInfoItem");
        if (GamePlayData.GetInstance().IsEndGame)
        {
            if (isAddExp)
            {
                EndRankPanel.GetComponent<SettleResultPanel>().initSingleRank(gameResultDataList);
            }
            else
            {
                addExpPanel.GetComponent<SettleAddExpPanel>().addExp(selfGameResultData.ae, gameResultDataList);
            }
        }
        else
        {
            addExpPanel.GetComponent<SettleAddExpPanel>().addExp(selfGameResultData.ae, gameResultDataList);
            isAddExp = true;
        }
    }
    /// <summary>
    /// 播放结果Item动画
    /// </summary>
    public void PlayerInfoItemAnimation()
    {
        // Advances by one result item per call. In non-team modes, once the index passes the list
        // size, the close button appears after 0.1 s and the watch button only for a rank above 1
        // while the game is not ended.
        if (gameMode != GameMode.team && gameMode != GameMode.teamFriend)
        {
            if (playerInfoItemAnimationIndex < GamePlayData.GetInstance().PlayerNumInGame)
            {
                settlementPlayerInfoList[playerInfoItemAnimationIndex].PlayAnimation();
            }

            playerInfoItemAnimationIndex++;

            if (playerInfoItemAnimationIndex > settlementPlayerInfoList.Count)
            {
                GameUtility.GetInstance().DelayTime(0.1f, () =>
                {
                    closeBtn.gameObject.SetActive(true);
                    if (selfGameResultData.rank > 1 && !ISEndGame)
                    {
                        watchBtn.SetActive(true);
                    }
                    else
                    {
                        watchBtn.SetActive(false);
                    }
                });
            }
        }
        else
        {
            // Team example with three items: calls one to three play items 0 to 2, and the fourth
            // call raises the index to 4, past 3, and enables the close button.
            if (playerInfoItemAnimationIndex < settlementPlayerInfoList_Team.Count)
            {
                settlementPlayerInfoList_Team[playerInfoItemAnimationIndex].PlayAnimation();
            }

            playerInfoItemAnimationIndex++;

            if (playerInfoItemAnimationIndex > settlementPlayerInfoList_Team.Count)
            {
                GameUtility.GetInstance().DelayTime(0.1f, () =>
                {
                    closeBtn.gameObject.SetActive(true);
                });
            }
        }
    }
    #endregion

    #region 个人
    private IEnumerator WaitForEndRank()
    {
        // Same reveal sequence as WaitForEndRank_Team, ending with the single-mode panel fill.
        yield return new WaitForSeconds(waitForEndTime);
        closeBtn.gameObject.SetActive(true);
        if (GamePlayData.GetInstance().IsEndGame)
        {

            if (endRankIsAddexp)
            {
                Debug.LogError("WaitForEndRankWaitForEndRankWaitForEndRank");
                EndRankPanel.gameObject.SetActive(true);
            }
            else
            {
                addExpPanel.gameObject.SetActive(true);
            }
        }
        else
        {
            addExpPanel.gameObject.SetActive(true);
            endRankIsAddexp = true;
        }

        CreatePlayerInfoItem();

    }
    #endregion
    #region 结算界面按钮操作
    /// <summary>
    /// 点击退出按钮
    /// </summary>
    public void OnClickClosedBtn()
    {
        // Both buttons are disabled first so further clicks do nothing while the "UI" scene loads.
        watchBtn.GetComponent<Button>().enabled = false;
        closeBtn.GetComponent<Button>().enabled = false;
        AudioManager.instance.PlayEffect(SoundType.Button);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        GameManager.getInstance().quitGame();
    }
    /// <summary>
    /// 点击观看按钮
    /// </summary>
    public void OnClickWatchBtn()
    {
        // Switches the local player to ghost status for spectating, closes this window and resumes
        // gameplay music for the current map.
        PlayerManager.getInstance().GetSelfPlayer().GhostStatus();
        GameUIManager.instance.ISGhostedWatch = true;
        UIGameController.GetInstance().Pop();
        AudioManager.instance.PlayEffect(SoundType.Button);


        Map map = GamePlayData.GetInstance().GetMap(MapUtils.currentMapName);
        AudioManager.instance.PlayBackGroundMusic(GetMusicType(map), true);
    }


    private MusicType GetMusicType(Map map)
    {
        // A null map and any map_type other than the three listed fall back to the desert track.
        if (map == null)
        {
            return MusicType.Gaming_Desert;
        }
        switch (map.map_type)
        {
            case "grass":
            case "ice":
                return MusicType.Gaming_ParkAndIceGround;
            case "tomb":
                return MusicType.Gaming_Tomb;
            default:
                return MusicType.Gaming_Desert;
        }
    }
    #endregion
    /// <summary>
    /// Centre of the random interval between fireworks, set from waitTimeForCreateFireWork or 1.5
    /// s.
    /// </summary>
    float waitTime_FireWork;
    /// <summary>
    /// One step of the firework loop: spawns a random prefab under a random spawn point, plays a
    /// sound, schedules its removal, then starts ReCreateFireWork, which starts this coroutine
    /// again. Both are started by name, so StopCoroutine with their names ends the loop.
    /// </summary>
    public IEnumerator CreateFireWork()
    {

        Transform parent = GetFireWorkParent();
        GameObject gogo = GameObject.Instantiate(fireWorkPrefabList[UnityEngine.Random.Range(0, fireWorkPrefabList.Count)]);
        // Assigning parent directly keeps the world transform, so scale, position and rotation are
        // then set in local space.
        gogo.transform.parent = parent;
        gogo.transform.localScale = Vector3.one;
        gogo.transform.localPosition = new Vector3(0, 0, -120f);
        gogo.transform.localEulerAngles = Vector3.zero;

        MakeFireWorkAudio();

        fireWorkList.Add(gogo);
        StartCoroutine(DestroyFireWorkObj(gogo));
        yield return new WaitForSeconds(0.001f);
        StartCoroutine("ReCreateFireWork");

    }

    private IEnumerator ReCreateFireWork()
    {
        // The float Random.Range includes both ends. With 1.5 s the delay falls between 1.2 and
        // 1.81 s.
        float realWaitTime = UnityEngine.Random.Range(waitTime_FireWork - 0.3f, waitTime_FireWork + 0.31f);
        yield return new WaitForSeconds(realWaitTime);
        StartCoroutine("CreateFireWork");

    }

    public float space_Single;
    public float waitForEndTime;
    public float space_StatisticalData;

    /// <summary>
    /// 销毁烟花
    /// </summary>
    /// <param name="gogo"></param>
    /// <returns></returns>
    private IEnumerator DestroyFireWorkObj(GameObject gogo)
    {


        // Every firework prefab needs a DestroyObj component, whose timer sets how long the
        // instance lives.
        yield return new WaitForSeconds(gogo.GetComponent<DestroyObj>().timer);

        // Instances no longer in fireWorkList are left in place, for example after Init has
        // cleared the list.
        if (fireWorkList.Contains(gogo))
        {
            fireWorkList.Remove(gogo);
            Destroy(gogo);
        }


    }
    /// <summary>
    /// 创建烟花游戏音效
    /// </summary>
    void MakeFireWorkAudio()
    {
        // The integer Random.Range excludes its upper bound, so adding 1 yields 1 to
        // fireWorkAudioLenth. With 3 the clip is number 1, 2 or 3.
        int value = UnityEngine.Random.Range(1, fireWorkAudioLenth + 1);

        if (value == index_FireWork_Audio)
        {
            index_FireWork += 1;

            if (index_FireWork >= fireWorkAudioLenth + 1)
            {
                index_FireWork_Audio = 1;
            }
        }
        index_FireWork_Audio = value;
        AudioManager.instance.PlayEffect("Sound_FireWork" + index_FireWork_Audio.ToString());
    }


    private Transform GetFireWorkParent()
    {
        // Picks a random spawn point index; FireWorkParent needs at least one child or the lookup
        // below fails.
        int value = UnityEngine.Random.Range(0, fireWorkListParent.Count);

        if (value == index_FireWork)
        {
            index_FireWork += 1;

            if (index_FireWork >= fireWorkListParent.Count)
            {
                index_FireWork = 0;
            }
        }
        index_FireWork = value;
        oldParent_FireWork = fireWorkListParent[index_FireWork];
        return oldParent_FireWork;
    }

    public void DealGameRealResult()
    {
        // Shows the final rank panel. When GamePlayData flags a return from the background, it
        // stays as it was without being refilled.
        EndRankPanel.SetActive(true);

        if (GamePlayData.GetInstance().isFromBackApplication)
            return;
        // Fills the panel for the current mode from gameResultDataList as loaded by the last full
        // Init.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
                EndRankPanel.GetComponent<SettleResultPanel>().initSingleRank(gameResultDataList);
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                EndRankPanel.GetComponent<SettleResultPanel>().initTeamRank(gameResultDataList);
                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                EndRankPanel.GetComponent<SettleResultPanel>().InitHuntRank(gameResultDataList);
                break;
        }

    }

    void AddBoxDeal()
    {
        // Adds boxNum to the counter matching the box type; any other type adds no box.
        switch (selfGameResultData.boxType)
        {
            case KnapsackProp.Bronze_Box:
                GamePlayData.GetInstance().Bronze_Box_Number += selfGameResultData.boxNum;
                break;
            case KnapsackProp.Silver_Box:
                GamePlayData.GetInstance().Silver_Box_Number += selfGameResultData.boxNum;
                break;
            case KnapsackProp.Gold_Box:
                GamePlayData.GetInstance().Gold_Box_Number += selfGameResultData.boxNum;
                break;
            case KnapsackProp.Ghost_Box:
                GamePlayData.GetInstance().Ghost_Box_Number += selfGameResultData.boxNum;
                break;

        }
        int t = GamePlayData.GetInstance().ExpCardRemainingTimes;
        // One use of the experience card is spent per settlement, and the count stops at 0.
        if (t>0)
        {
            GamePlayData.GetInstance().ExpCardRemainingTimes--;
        }
        
    }

    bool isInit = false;
    public override void OnWindowEnable()
    {
        // Init runs on every enable; the reward and analytics block below runs only on the first
        // enable of this component.
        Init();

        if (!isInit)
        {
            isInit = true;
            AddBoxDeal();
            DataAnalysisHelper.VirtualCurrencyStatistics_get("结算增加金币", "金币", selfGameResultData.ac, GamePlayData.GetInstance().PlayerCoinNumber);
            // In team modes only the Photon master client reports the team result. Other clients
            // in team modes match neither branch inside the else.
            if (PhotonNetwork.isMasterClient && ((gameMode == GameMode.team || gameMode == GameMode.teamFriend)))
            {
                GameResultDataEye();
            }
            else
            {
                if (gameMode == GameMode.single || gameMode == GameMode.singleFriend)
                {
                    GamePlayData.GetInstance().PlayerPlayTimes_Single++;
                    DealGameResult_Single();
                }
                if (gameMode == GameMode.hunt || gameMode == GameMode.huntFriend)
                {
                    // During guidance, checkWatchVideo decides whether the guidance step is
                    // advanced and reported.
                    if (GamePlayData.GetInstance().IsNeedGuidanced)
                    {
                        bool isShowingVideoAD = GuidanceManager.checkWatchVideo();
                        if (isShowingVideoAD)
                        {
                            DataAnalysisHelper.GuidanceBegin(GamePlayData.GetInstance().PlayerGuideID);
                            GuidanceManager.SetGuidanceStep();
                        }
                    }
                    GamePlayData.GetInstance().PlayTimes_Hunt++;
                    GamePlayData.GetInstance().KillNum_Hunt = selfGameResultData.allHuntKillNum;
                    HuntResultDataEye();
                }
            }

        }
    }


    private void HuntResultDataEye()
    {
        string key = string.Empty;
        string key2 = string.Empty;
        int Num = 0;
        // Only the master client reports the player count. Entries with teamPhotonID below 1000
        // are counted, the same split this class uses elsewhere to tell players from robots.
        if (PhotonNetwork.isMasterClient)
        {
            foreach (var item in gameResultDataList)
            {
                if (item.Value.teamPhotonID < 1000)
                {
                    Num += 1;
                }
            }
            DataAnalysisHelper.HuntModeData("狩猎模式游戏数据", "游戏内人数: " + Num);
        }

        // Every client reports its own level, kills, deaths and rank as one bracketed string.
        key = "(等级：" + selfGameResultData.huntGameLevel + ",杀人数：" + selfGameResultData.killNum + ",死亡数：" + selfGameResultData.deadNum + ",排名：" + selfGameResultData.rank + ")";
        DataAnalysisHelper.HuntModeData("狩猎模式游戏数据", key);
    }

    /// <summary>
    /// 团队模式 数据上报
    /// </summary>
    private void GameResultDataEye()
    {
        // Counts entries below 1000 in each team. Example: 3 in team A, 2 in team B and a team A
        // win give "(3:2," followed by the win suffix. First() throws if team A is empty.
        int TeamA = 0;
        var DataTeamA = GamePlayData.GetInstance().GetTeamA();
        foreach (var item in DataTeamA)
        {
            if (item.Value.teamPhotonID < 1000)
            {
                TeamA += 1;
            }
        }
        int TeamB = 0;
        var DataTeamB = GamePlayData.GetInstance().GetTeamB();
        foreach (var item in DataTeamB)
        {
            if (item.Value.teamPhotonID < 1000)
            {
                TeamB += 1;
            }
        }
        string key = string.Empty;
        key = "(" + TeamA + ":" + TeamB + ",";
        if (DataTeamA.Values.First().winOrLose)
        {
            key = key + "胜利)";
        }
        else
        {
            key = key + "失败)";
        }
        DataAnalysisHelper.GameResult("团队模式", key);
    }

    public override void OnWindowEnter()
    {
        // Relies on gameMode and selfGameResultData set by Init; only the single modes touch the
        // watch button here.
        if (gameMode == GameMode.single || gameMode == GameMode.singleFriend)
        {
            if (selfGameResultData.rank > 1 && !ISEndGame)
            {
                watchBtn.SetActive(true);
            }
            else
            {
                watchBtn.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 个人模式数据上报
    /// </summary>
    private void DealGameResult_Single()
    {
        // Reports the single-mode finishing order. The loop counts IDs of 1000 and up, and the
        // method returns as soon as another living player below 1000 besides the local one is
        // found, so robotNum counts only up to that point.
        int robotNum = 0;

        bool isAllPlayerDied = false;

        foreach (var item in PlayerManager.getInstance().getPlayers())
        {
            if (item.Value.GetPhotonPlayerId() >= 1000)
            {
                robotNum++; //获取机器人玩家个数
            }
            else if (item.Value.GetPhotonPlayerId() < 1000
                && item.Value.GetPhotonPlayerId() != PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId()
                && !item.Value.isDie)
            {
                isAllPlayerDied = true;
                break;
            }
        }

        if (isAllPlayerDied) return;

        string key = string.Empty;
        // When every other entry is a robot, the key has one letter per player with P at the local
        // rank. Example: 4 players and rank 2 give "APAA".
        if (robotNum == (PlayerManager.getInstance().getPlayers().Count - 1))
        {
            for (int i = 1; i <= PlayerManager.getInstance().getPlayers().Count; i++)
            {
                if (i == (selfGameResultData.rank))
                {
                    key = key + "P";
                }
                else
                {
                    key = key + "A";
                }
            }
            DataAnalysisHelper.GameResult("个人模式", key);
        }
        else
        {
            foreach (var item in PlayerManager.getInstance().getPlayers())
            {
                if (item.Value.GetPhotonPlayerId() < 1000
                    && item.Value.GetPhotonPlayerId() != PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId()
                    && !item.Value.isDie)
                {
                    return;
                }
            }
            key = string.Empty;
            // Otherwise the key follows endRank order, with P for IDs below 1000 and A for the
            // rest. Example: endRank 1002, 5, 1001 gives "APA".
            foreach (var item in selfGameResultData.endRank)
            {
                if ((int)(item) < 1000)
                {
                    key = key + "P";
                }
                else
                {
                    key = key + "A";
                }
            }
            DataAnalysisHelper.GameResult("个人模式", key);
        }
    }
}
