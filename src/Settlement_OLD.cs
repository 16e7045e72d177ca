/*
 * Runs the end-of-match settlement window. When the window is enabled, it reads the result list
 * from GamePlayData and gives one SettlementRole to each player slot. It then plays the role
 * animations one at a time, from the highest rank number down to rank 1. After waitForEndTime it
 * builds a ranked list of SettlementPlayerInfo rows that also animate in turn, and then the close
 * and watch buttons appear. A separate score path (SetInfo, DoNumberAddAndDoAnimation,
 * RankNumberAdd) counts scores up behind DOTween animations, and ClearAnimation snaps every value
 * to its final state. The public callbacks OnSettlementRoleAnimationEnd and
 * PlayerInfoItemAnimation move the sequence forward by bumping shared index fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Peekaboo;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Settlement window. Awake publishes the most recently awakened instance through the static
/// instance field, so other components can reach it.
/// </summary>
public class Settlement_OLD : UIBaseWindow
{
    public Color firstStep;
    public Color secondStep;
    public Color thirdStep;

    private GameMode gameMode;
    private GameObject closeBtn;
    private GameObject watchBtn;
    private GameResultData gameResultData;
    private Dictionary<int, GameResultData> gameResultDataList;
    private GameObject resultTitle;
    private GameObject resultRank;
    private GameObject playerInfoParent;
    private Text beGhostedNumber;
    private Text getBoxNumber;
    private Text getEnergyNumber;
    private Text rankScoreTxt;
    private Text rankWardNumberTxt;
    private Text rankScoreTxt2;
    private Text rankScoreAddTxt;

    private Image ghostImg;
    private Image lightingImg;
    private Text getLightingNumberTxt;
    private Faction playerFaction;
    /// <summary>
    /// Result tier that CalRankResult returns for rankNumber. SetInfo passes it to
    /// CreateRankResultImage to choose which image is copied.
    /// </summary>
    private int resutlIndex;
    private bool isEndGame;
    /// <summary>
    /// Score computed in SetInfo. DoNumberAddAndDoAnimation counts up to it, and ClearAnimation
    /// writes it directly.
    /// </summary>
    private int rankNumber;
    /// <summary>
    /// Value shown in rankScoreTxt while the first score counts up. It restarts from 0 on each run.
    /// </summary>
    private int rankNumberMiddle;
    /// <summary>
    /// Value shown in rankScoreTxt2 while the second score counts from cps minus aps up to cps.
    /// </summary>
    private int rankNumber2Middle;
    private bool isAddNumber;
    /// <summary>
    /// Delay between the nine count-up steps. WaitForSeconds lasts at least one frame, so each
    /// count-up takes at least nine frames.
    /// </summary>
    public float addNumberWaitTime = 0.01f;
    public object[] ranks;

    private DOTweenAnimation rankTxtDoTweenAnimation;
    private DOTweenAnimation rewardTxtDoTweenAnimation;
    private DOTweenAnimation rank2TxtDoTweenAnmation;
    private DOTweenAnimation rankImgDoTweenAnimation;

    private DOTweenAnimation rankimgHuXiDotweenAnimation;

    /// <summary>
    /// Indexed by 4 minus rank in UpdateSettlementRolePosition, so it needs at least four entries
    /// for ranks 1 to 4. The same applies to endPosition.
    /// </summary>
    public List<Vector3> startPosition = new List<Vector3>();
    public List<Vector3> endPosition = new List<Vector3>();
    public List<Vector3> safePosition = new List<Vector3>();
    public List<Vector3> blackEndPosition = new List<Vector3>();
    /// <summary>
    /// Filled once by InstantiateSettlementRole and reused on later enables.
    /// InitSettlementRoleInfoMation re-sorts it each time, so list order equals animation order.
    /// </summary>
    public List<SettlementRole> settlementRoleList = new List<SettlementRole>();
    private List<SettlementPlayerInfo> settlementPlayerInfoList = new List<SettlementPlayerInfo>();
    private GameObject settlementRoleParent;
    public static Settlement_OLD instance;
    private bool isInitSettlementRoleitem;
    /// <summary>
    /// Running slot counter shared across loop iterations in UpdateSettlementRolePosition.
    /// </summary>
    private int index;
    /// <summary>
    /// Position in settlementRoleList of the role animating now. It is reset to 0 before the first
    /// role starts.
    /// </summary>
    private int animationPlayIndex;
    private bool isEndGamePlayed;
    private GameObject EndRankPanel;
    /// <summary>
    /// Pause between the last role animation and the end rank panel appearing.
    /// </summary>
    public float waitForEndTime;
    /// <summary>
    /// Set on the first OnWindowEnable and never cleared, so the player scan there runs once per
    /// instance.
    /// </summary>
    private bool isInit;
    private int selfRank;
    /// <summary>
    /// Set only by the ISEndGame setter. Once true, Init returns early on every later enable.
    /// </summary>
    private bool isGameRealOver;
    /// <summary>
    /// Index of the next player row to animate. Each PlayerInfoItemAnimation call moves it forward
    /// by one.
    /// </summary>
    private int playerInfoItemAnimationIndex;


    public Faction PlayerFaction
    {
        set { playerFaction = value; }
        get { return playerFaction; }
    }

    /// <summary>
    /// Setting true also hides the watch button, so Awake must have found watchBtn first. Setting
    /// false leaves isGameRealOver untouched.
    /// </summary>
    public bool ISEndGame
    {
        set
        {
            isEndGame = value;
            if (isEndGame)
            {
                isGameRealOver = isEndGame;
                watchBtn.gameObject.SetActive(false);
            }
        }
        get
        {
            return isEndGame;
        }
    }

    public int SelfRank
    {
        set { selfRank = value; }
        get { return selfRank; }
    }

    /// <summary>
    /// Read and cleared by Init. A true value makes exactly one later enable skip the reset.
    /// </summary>
    private bool clickQuitWatch;


    public bool ClickQuitWatch
    {
        set { clickQuitWatch = value; }
        get { return clickQuitWatch; }
    }
    /// <summary>
    /// Finds every child by name, so the prefab must contain each named object. Otherwise the
    /// .gameObject access throws.
    /// </summary>
    private void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        watchBtn = GameUtility.FindDeepChild(gameObject, "Button-Watch").gameObject;
        resultTitle = GameUtility.FindDeepChild(gameObject, "Image-ResultTitle").gameObject;
        resultRank = GameUtility.FindDeepChild(gameObject, "Image-RankResult").gameObject;
        playerInfoParent = GameUtility.FindDeepChild(gameObject, "PlayerInfoParent").gameObject;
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


        EndRankPanel = GameUtility.FindDeepChild(gameObject, "EndRankPanel").gameObject;

        // The tweens sit on the parent of each score text, so each whole group moves.
        // ClearAnimation repositions these same parent transforms.
        rankTxtDoTweenAnimation =
            rankScoreTxt.transform.parent.GetComponent<DOTweenAnimation>();
        rewardTxtDoTweenAnimation =
            rankWardNumberTxt.transform.parent.GetComponent<DOTweenAnimation>();
        rank2TxtDoTweenAnmation = rankScoreTxt2.transform.parent.GetComponent<DOTweenAnimation>();
        rankImgDoTweenAnimation =
            resultRank.gameObject.GetComponent<DOTweenAnimation>();
        // Click handlers go through EventTriggerListener on the two button objects.
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickClosedBtn);
        EventTriggerListener.OnClickAddListener(watchBtn, OnClickWatchBtn);

        instance = this;
        settlementRoleParent = GameUtility.FindDeepChild(gameObject, "SettlementRoleParent").gameObject;

        // Hidden at start. WaitForEndRank shows it once the role animations finish.
        EndRankPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the window for a new settlement. It stops any end sequence still running, hides the
    /// panel and buttons, reloads results and starts the role sequence after a short delay.
    /// </summary>
    private void Init()
    {
        // After the game has truly ended, or after a quit-watch click, the window is shown again
        // without replaying anything. The quit-watch flag is consumed here.
        if (isGameRealOver || ClickQuitWatch)
        {
            ClickQuitWatch = false;
            return;
        }
        StopCoroutine("WaitForEndRank");
        StopCoroutine("CreatePlayerInfoItem");
        EndRankPanel.gameObject.SetActive(false);
        watchBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        gameResultDataList = GamePlayData.GetInstance().GetResultDataList();
        // Looks up the player's own result by PlayerID. The dictionary indexer throws
        // KeyNotFoundException if that id has no entry.
        gameResultData = gameResultDataList[GamePlayData.GetInstance().PlayerID];
        SelfRank = gameResultData.rank;
        gameMode = GamePlayData.GetInstance().GetGameMode();
        // Role objects are created only once. Later enables re-run InitSettlementRoleInfoMation on
        // the same objects.
        if (!isInitSettlementRoleitem)
        {
            InstantiateSettlementRole();
        }
        InitSettlementRoleInfoMation();
        // Positioning and the first role animation run 0.01 seconds later, through
        // GameUtility.DelayTime, after the roles are initialised.
        GameUtility.GetInstance().DelayTime(0.01f, () =>
        {
            UpdateSettlementRolePosition();

        });

        // A first place adds one to the single-mode champion count here. CreateRankTitleImage also
        // increments the same counter.
        if (gameResultData.rank == 1)
        {
            GamePlayData.GetInstance().PlayerChapinNumber_Single += 1;
        }
    }


    /// <summary>
    /// Creates playerNum role objects from the prefab under settlementRoleParent.
    /// </summary>
    private void InstantiateSettlementRole()
    {
        GameObject prefab = UIResourceManager.GetInstance().GetSettlementRolePrefab();
        for (int i = 0; i < gameResultData.playerNum; i++)
        {
            // Each one starts at local y -1500. UpdateSettlementRolePosition later assigns its
            // real start and end points.
            GameObject obj = Instantiate(prefab, new Vector3(0, -1500, 0), Quaternion.identity, settlementRoleParent.transform) as GameObject;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, -1500, 0);
            SettlementRole item = obj.GetComponent<SettlementRole>();
            settlementRoleList.Add(item);
        }
        isInitSettlementRoleitem = true;

    }
    /// <summary>
    /// Pairs results with role objects in dictionary value order, then sorts. If there are more
    /// results than roles, the index goes past the list and throws ArgumentOutOfRangeException.
    /// </summary>
    private void InitSettlementRoleInfoMation()
    {
        int index = 0;
        foreach (GameResultData grd in gameResultDataList.Values)
        {
            settlementRoleList[index].Init(grd);
            index++;
        }
        // The comparison is reversed, so the sort is descending by rank. For example, ranks 1, 3,
        // 2, 4 become 4, 3, 2, 1, and rank 1 animates last.
        settlementRoleList.Sort(
        delegate (SettlementRole mbd1, SettlementRole mbd2)
        {
            return mbd2.rank.CompareTo(mbd1.rank);
        }
    );
    }
    /// <summary>
    /// Gives each role its start and end positions and a skin, rewinds its animation, and then
    /// starts only the first role. The rest follow through OnSettlementRoleAnimationEnd.
    /// </summary>
    private void UpdateSettlementRolePosition()
    {
        index = 0;

        foreach (SettlementRole settlementRole in settlementRoleList)
        {
            if (settlementRole.GetGameResulteData != null)
            {
                // The slot is 4 minus rank: rank 4 uses slot 0 and rank 1 uses slot 3.
                settlementRole.InitPosition(startPosition[4 - settlementRole.GetGameResulteData.rank],
                endPosition[4 - settlementRole.GetGameResulteData.rank], false, false);
                settlementRole.ChangeRoleSkin(settlementRole.GetGameResulteData.selectedRoleID);
                // Points index at the slot after this role, so a following role without result
                // data takes it. For example, after rank 2 (slot 2) the next such role gets slot
                // 3.
                index = 4 - settlementRole.GetGameResulteData.rank + 1;
            }
            else
            {
                // Roles without result data get the next free slot, the flag true and skin 0.
                settlementRole.InitPosition(startPosition[index], endPosition[index], true, false);
                settlementRole.ChangeRoleSkin(0);
                index++;
            }
            // Rewinds each role so a repeated settlement replays from the beginning.
            settlementRole.RoleItemAnimationRewind();
        }
        animationPlayIndex = 0;
        settlementRoleList[animationPlayIndex].InitRoleItemAnimation();
        settlementRoleList[animationPlayIndex].RoleItemAnimationStart();
    }

    /// <summary>
    /// Called each time a role finishes. Rank 1, or a finish with isBlackEnd set, ends the chain
    /// and schedules the end rank panel.
    /// </summary>
    public void OnSettlementRoleAnimationEnd(int rank, bool isBlackEnd = false)
    {
        animationPlayIndex++;
        if (rank == 1 || isBlackEnd)
        {
            StartCoroutine("WaitForEndRank");
        }
        else
        {
            // Scans the list in order. Any role flagged IsBlack that comes before the next role
            // also starts its animation. The next role starts only if it is not IsBlack, and the
            // scan stops there.
            foreach (SettlementRole settlementRole in settlementRoleList)
            {
                if (settlementRole == settlementRoleList[animationPlayIndex] && !settlementRole.IsBlack)
                {
                    settlementRole.InitRoleItemAnimation();
                    settlementRole.RoleItemAnimationStart();
                    break;
                }
                if (settlementRole.IsBlack)
                {
                    settlementRole.InitRoleItemAnimation();
                    settlementRole.RoleItemAnimationStart();
                }
            }
        }
    }

    /// <summary>
    /// Runs by name so Init can stop it. It keeps both buttons hidden until the player rows have
    /// finished animating.
    /// </summary>
    private IEnumerator WaitForEndRank()
    {
        yield return new WaitForSeconds(waitForEndTime);
        EndRankPanel.gameObject.SetActive(true);
        watchBtn.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        StartCoroutine("CreatePlayerInfoItem");
    }

    /// <summary>
    /// Rebuilds the player rows: it clears old rows, creates blank rows for missing results,
    /// creates one row per result with rank 1 first, then starts the row animations.
    /// </summary>
    private IEnumerator CreatePlayerInfoItem()
    {
        GameObject playerItem = UIResourceManager.GetInstance().GetFriendsListItemPrefab_Settlement();
        List<GameResultData> resultDataList = new List<GameResultData>(gameResultDataList.Values);
        // Destroy takes effect at the end of the frame, so the 0.1 second wait lets old rows go
        // before new ones are added.
        foreach (Transform item in playerInfoParent.transform)
        {
            Destroy(item.gameObject);
        }
        yield return new WaitForSeconds(0.1f);
        // The comparison is negated, so the sort is descending. Reverse then turns it ascending:
        // for example 4, 3, 2, 1 becomes 1, 2, 3, 4.
        resultDataList.Sort(delegate (GameResultData mbd1, GameResultData mbd2)
        {
            return -mbd1.rank.CompareTo(mbd2.rank);
        });
        resultDataList.Reverse();
        settlementPlayerInfoList.Clear();
        playerInfoItemAnimationIndex = 0;
        int index = 0;
        Debug.LogError("Debug.LogError );"+"Play this item");
        // Runs playerNum minus the number of results times. For example, 4 players and 3 results
        // give 1 blank row. These rows are added first, so they animate first.
        for (int i = 1; i <= gameResultData.playerNum - resultDataList.Count; i++)
        {
            Debug.LogError( "Play this item");
            GameObject gogo = Instantiate(playerItem);
            gogo.transform.SetParent(playerInfoParent.transform, false);
            gogo.transform.localScale = Vector3.one;
            gogo.transform.localEulerAngles = Vector3.zero;
            // Rows start at local y -720. Their own animation is started through PlayAnimation.
            gogo.transform.localPosition = new Vector3(0, -720, 0);
            settlementPlayerInfoList.Add(gogo.GetComponent<SettlementPlayerInfo>());
        }
        foreach (GameResultData grd in resultDataList)
        {
            GameObject gogo = Instantiate(playerItem);
            gogo.transform.SetParent(playerInfoParent.transform, false);
            gogo.transform.localScale = Vector3.one;
            gogo.transform.localEulerAngles = Vector3.zero;
            gogo.transform.localPosition = new Vector3(0, -720, 0);
            settlementPlayerInfoList.Add(gogo.GetComponent<SettlementPlayerInfo>());
            index++;

        }

        PlayerInfoItemAnimation();

    }
    /// <summary>
    /// Each call plays the row at the current index while that index is below playerNum, then moves
    /// forward. The buttons appear only when the index passes the row count.
    /// </summary>
    public void PlayerInfoItemAnimation()
    {
        if (playerInfoItemAnimationIndex < gameResultData.playerNum)
        {
            settlementPlayerInfoList[playerInfoItemAnimationIndex].PlayAnimation();
        }
        playerInfoItemAnimationIndex++;
        // With 4 rows, calls one to four play rows 0 to 3. The fifth call plays nothing, the index
        // reaches 5, which is greater than 4, and the buttons appear.
        if(playerInfoItemAnimationIndex > settlementPlayerInfoList.Count)
        {
            closeBtn.gameObject.SetActive(true);
            // Watching is offered only to a player who did not finish first, in a game that has
            // not ended.
            if (gameResultData.rank > 1 && !ISEndGame)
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
    /// Fills the stat texts, computes the score and tier for the current mode, starts the count-up,
    /// adds the coin reward and copies the title and tier images. Modes other than team and single
    /// skip the score branch, and resutlIndex keeps its previous value.
    /// </summary>
    private void SetInfo()
    {
        // Hides every score group so DoNumberAddAndDoAnimation can reveal them in order.
        rankScoreTxt.transform.parent.gameObject.SetActive(false);
        rankWardNumberTxt.transform.parent.gameObject.SetActive(false);
        rankScoreTxt2.transform.parent.gameObject.SetActive(false);
        resultRank.gameObject.SetActive(false);
        rankScoreAddTxt.gameObject.SetActive(false);

        rankNumber = 0;
        getBoxNumber.text = gameResultData.propNum.ToString();
        getEnergyNumber.text = gameResultData.powerNum.ToString();


        rankWardNumberTxt.text = gameResultData.ac.ToString();



        switch (gameMode)
        {
            case GameMode.team:
                lightingImg.gameObject.SetActive(true);
                ghostImg.gameObject.SetActive(false);
                getLightingNumberTxt.text = gameResultData.flashNum.ToString();
                GamePlayData.GetInstance().PlayerIntergral_Team = gameResultData.ats;

                // Team scoring passes 22.5 for both the first and fourth arguments, plus a final
                // 1. Single scoring uses only four result fields.
                rankNumber = GameUtility.GetInstance().CalRankNumber(22.5f, gameResultData.propNum, gameResultData.powerNum, 22.5f,
                    gameResultData.flashNum, gameResultData.reliveOtherPlayerNum, gameResultData.deadNum, 1);
                resutlIndex = GameUtility.GetInstance().CalRankResult(rankNumber, GameMode.team);
                StartCoroutine(DoNumberAddAndDoAnimation());
                break;
            case GameMode.single:
                lightingImg.gameObject.SetActive(false);
                ghostImg.gameObject.SetActive(true);
                beGhostedNumber.text = gameResultData.beGhostTimes.ToString();
                GamePlayData.GetInstance().PlayerIntergral_Single = gameResultData.cps;

                rankNumber = GameUtility.GetInstance().CalRankNumber(gameResultData.gameTime, gameResultData.propNum, gameResultData.powerNum, gameResultData.endHp);
                resutlIndex = GameUtility.GetInstance().CalRankResult(rankNumber, GameMode.single);
                isAddNumber = true;
                StartCoroutine(DoNumberAddAndDoAnimation());
                break;
        }


        // Adds the reward ac to the coin total. This happens once per SetInfo call.
        GamePlayData.GetInstance().ChangeCoinNumber(gameResultData.ac);
        CreateRankTitleImage(gameResultData.rank);
        CreateRankResultImage(resutlIndex);
    }

    /// <summary>
    /// Disables both Button components, then exits: plays a sound, loads the UI scene, snaps the
    /// score display, resets game data, leaves the Photon room and clears players.
    /// </summary>
    public void OnClickClosedBtn()
    {
        watchBtn.GetComponent<Button>().enabled = false;
        closeBtn.GetComponent<Button>().enabled = false;
        AudioManager.instance.PlayEffect(SoundType.Button);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        ClearAnimation();
        GameManager.getInstance().isSettment = true;
        GamePlayData.GetInstance().ClearInGameData();
        Debug.Log("OVER");
        PhotonNetwork.LeaveRoom();
        LoadingOnce.pnmpbInstance.enabled = false;
        PlayerManager.getInstance().Clear();
    }

    /// <summary>
    /// Switches the player's own character to ghost status, snaps the score display, sets the
    /// ghosted-watch flag, closes this window and restarts the looping desert gameplay music.
    /// </summary>
    public void OnClickWatchBtn()
    {
        PlayerManager.getInstance().GetSelfPlayer().GhostStatus();
        ClearAnimation();
        GameUIManager.instance.ISGhostedWatch = true;
        UIGameController.GetInstance().Pop();
        AudioManager.instance.PlayEffect(SoundType.Button);
        AudioManager.instance.PlayBackGroundMusic(MusicType.Gaming_Desert,true);
    }
    /// <summary>
    /// Init runs on every enable. The player scan below runs only on this instance's first enable,
    /// because isInit is only ever set to true.
    /// </summary>
    public override void OnWindowEnable()
    {
        int dieNumber = 0;
        Init();
        if (!isInit)
        {
            isInit = true;
            foreach (KeyValuePair<int, Player> keyValue in PlayerManager.getInstance().getPlayers())
            {
                // Counts players whose Photon id is 1000 or more. The scan stops at the first
                // other player below 1000 who is still alive, so players after that are not
                // counted.
                if (keyValue.Value.GetPhotonPlayerId() >= 1000)
                {
                    dieNumber++;
                }
                else if (keyValue.Value.GetPhotonPlayerId() < 1000)
                {
                    if (!(keyValue.Value.GetPhotonPlayerId() == PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId()) &&
                        keyValue.Value.isDie == false)
                    {
                        break;
                    }
                }
            }
            string roomRanks = string.Empty;
            if (dieNumber == PlayerManager.getInstance().getPlayers().Count - 1)
            {
                for (int i = 1; i <= PlayerManager.getInstance().getPlayers().Count; i++)
                {
                    if (i == gameResultData.rank)
                    {
                        roomRanks += "1";
                    }
                    else
                    {
                        roomRanks += "0";
                    }
                }
               
                return;
            }
            foreach (KeyValuePair<int, Player> keyValue in PlayerManager.getInstance().getPlayers())
            {

                if (keyValue.Value.GetPhotonPlayerId() < 1000)
                {
                    if (!(keyValue.Value.GetPhotonPlayerId() == PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId()) &&
                        keyValue.Value.isDie == false)
                    {
                        return;

                    }
                }
            }
            roomRanks = string.Empty;
            foreach (object i in gameResultData.endRank)
            {
                if ((int)i < 1000)
                {
                    roomRanks += "1";
                }
                else
                {
                    roomRanks += "0";
                }
            }
            if (roomRanks.Length < 4)
            {
                for (int i = roomRanks.Length; i < 4; i++)
                {
                    roomRanks += "0";
                }
            }
        }

    }
    /// <summary>
    /// Applies the same watch-button rule as PlayerInfoItemAnimation each time the window is
    /// entered.
    /// </summary>
    public override void OnWindowEnter()
    {
        if (gameResultData.rank > 1 && !ISEndGame)
        {
            watchBtn.SetActive(true);
        }
        else
        {
            watchBtn.SetActive(false);
        }
    }
    public override void OnWindwoDisable()
    {
    }

    public override void OnWindowExit()
    {
        
    }

    private void OnEnable()
    {
    }


    /// <summary>
    /// Adds to the champion count on rank 1 and to the play count every time, then places a copy of
    /// the title image for this rank under resultTitle.
    /// </summary>
    private void CreateRankTitleImage(int rank)
    {
        if (rank == 1)
        {
            GamePlayData.GetInstance().PlayerChapinNumber_Single += 1;
        }
        GamePlayData.GetInstance().PlayerPlayTimes_Single += 1;
        Image targetRankTitleImage = UIResourceManager.GetInstance().GetRankTitleImage(rank);
        // SetParent with worldPositionStays false keeps local values, and the next lines reset
        // them to identity.
        Image copyHistoryImage = (Image)Instantiate(targetRankTitleImage);
        copyHistoryImage.transform.transform.gameObject.transform.SetParent(resultTitle.transform, false);
        copyHistoryImage.transform.localScale = Vector3.one;
        copyHistoryImage.transform.localPosition = Vector3.zero;
        copyHistoryImage.transform.localEulerAngles = Vector3.zero;

    }
    /// <summary>
    /// Places a copy of the tier image under resultRank, which is the object
    /// rankImgDoTweenAnimation animates.
    /// </summary>
    private void CreateRankResultImage(int rank)
    {
        Image targetRankResultImage = UIResourceManager.GetInstance().GetRankResultImage(rank);
        Image copyRankImage = (Image)Instantiate(targetRankResultImage);
        copyRankImage.transform.transform.gameObject.transform.SetParent(resultRank.transform, false);
        copyRankImage.transform.localScale = Vector3.one;
        copyRankImage.transform.localPosition = Vector3.zero;
        copyRankImage.transform.localEulerAngles = Vector3.zero;

    }
    /// <summary>
    /// Reveals the score text, counts it up to rankNumber, reveals the tier image and starts its
    /// child tween, reveals the reward, reveals the second score and hands off to RankNumberAdd.
    /// Each reveal waits for its tween's duration.
    /// </summary>
    IEnumerator DoNumberAddAndDoAnimation()
    {
        rankScoreTxt.text = string.Empty;
        rankTxtDoTweenAnimation.gameObject.SetActive(true);
        rankTxtDoTweenAnimation.DOPlayForward();
        yield return new WaitForSeconds(rankTxtDoTweenAnimation.duration);
        rankNumberMiddle = 0;
        isAddNumber = true;
        int changeTimes = 0;
        while (isAddNumber)
        {
            do
            {
                changeTimes += 1;
                // Each step adds a random share of what remains, and the share grows with the
                // step. For rankNumber 100: step 1 adds up to 10 (say 7), and step 2 adds up to 93
                // × 2 / 10 = 18.6. The int cast truncates.
                rankNumberMiddle += (int)UnityEngine.Random.Range(0f, (rankNumber - rankNumberMiddle) * changeTimes / 10f);
                rankScoreTxt.text = rankNumberMiddle.ToString();
                yield return new WaitForSeconds(addNumberWaitTime);
            } while (changeTimes < 9);
            // After nine steps the value is forced to the exact target, so the random steps never
            // leave it short.
            rankNumberMiddle = rankNumber;
            rankScoreTxt.text = rankNumberMiddle.ToString();
            if (rankNumberMiddle >= rankNumberMiddle)
            {
                isAddNumber = false;
            }
        }
        if (rankNumberMiddle >= rankNumberMiddle)
        {
            rankImgDoTweenAnimation.gameObject.SetActive(true);
            rankImgDoTweenAnimation.DOPlayForward();
            Debug.Log("RunningThis");
            // Waits 0.1 seconds past the tier tween's duration, then forces scale 1, so the image
            // is at full size before its child tween plays.
            yield return new WaitForSeconds(rankImgDoTweenAnimation.duration + 0.1f);
            rankImgDoTweenAnimation.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Takes the first child under resultRank (where CreateRankResultImage parents its
            // copy) and its "Level" child. If that child or its DOTweenAnimation is missing, the
            // next lines throw.
            rankimgHuXiDotweenAnimation =
                rankImgDoTweenAnimation.gameObject.transform.GetChild(0).transform.FindChild("Level").
                    GetComponent<DOTweenAnimation>();
            Debug.Log(rankimgHuXiDotweenAnimation.gameObject.transform.localScale + "        "
            + rankimgHuXiDotweenAnimation.id + "     " + rankImgDoTweenAnimation.id);
            rankimgHuXiDotweenAnimation.DOPlay();
            Debug.Log(rankimgHuXiDotweenAnimation.gameObject.transform.localScale);
            rewardTxtDoTweenAnimation.gameObject.SetActive(true);
            rewardTxtDoTweenAnimation.DOPlayForward();
            yield return new WaitForSeconds(rewardTxtDoTweenAnimation.duration);
            rank2TxtDoTweenAnmation.gameObject.SetActive(true);
            rank2TxtDoTweenAnmation.DOPlayForward();
            // The second score starts from the previous total, cps minus aps. RankNumberAdd then
            // counts it up to cps.
            rankScoreTxt2.text = (gameResultData.cps - gameResultData.aps).ToString();
            rankScoreAddTxt.text = string.Empty;
            yield return new WaitForSeconds(rank2TxtDoTweenAnmation.duration);
            StartCoroutine(RankNumberAdd());
        }
    }

    /// <summary>
    /// Shows "+ aps" and counts rankScoreTxt2 from cps minus aps to cps in nine random steps, then
    /// sets it exactly.
    /// </summary>
    IEnumerator RankNumberAdd()
    {
        int changeTimes = 0;
        Debug.Log("End  Animatun Start And Rewind");
        rankScoreAddTxt.gameObject.SetActive(true);
        rankScoreAddTxt.text = "+ " + gameResultData.aps;
        rankNumber2Middle = gameResultData.cps - gameResultData.aps;
        do
        {
            changeTimes += 1;
            rankNumber2Middle += (int)UnityEngine.Random.Range(0f, (gameResultData.cps - rankNumber2Middle) * changeTimes / 10f);
            rankScoreTxt2.text = rankNumber2Middle.ToString();
            yield return new WaitForSeconds(addNumberWaitTime);
        } while (changeTimes < 9);
        rankNumber2Middle = gameResultData.cps;
        rankScoreTxt2.text = rankNumber2Middle.ToString();

    }

    /// <summary>
    /// Writes the final value into every score text and makes each group visible, so leaving in the
    /// middle of the sequence still shows full results. It then pauses the four tweens and resets
    /// their transforms.
    /// </summary>
    void ClearAnimation()
    {
        rankScoreAddTxt.gameObject.SetActive(true);
        rankScoreAddTxt.text = "+ " + gameResultData.aps;
        rankScoreTxt2.transform.parent.gameObject.SetActive(true);
        rankScoreTxt2.text = gameResultData.cps.ToString();
        rankWardNumberTxt.transform.parent.gameObject.SetActive(true);
        rankWardNumberTxt.text = gameResultData.ac.ToString();
        rankScoreTxt.transform.parent.gameObject.SetActive(true);
        rankScoreTxt.text = rankNumber.ToString();

        StopCoroutine(RankNumberAdd());
        StopCoroutine(DoNumberAddAndDoAnimation());

        rankImgDoTweenAnimation.DOPause();
        rank2TxtDoTweenAnmation.DOPause();
        rankTxtDoTweenAnimation.DOPause();
        rewardTxtDoTweenAnimation.DOPause();

        // Sets each group to local x 10 and z 0, keeping y, wherever the paused tween left it. The
        // tier image scale goes back to 1.
        rank2TxtDoTweenAnmation.transform.localPosition = new Vector3(10, rank2TxtDoTweenAnmation.transform.localPosition.y, 0);
        rankTxtDoTweenAnimation.transform.localPosition = new Vector3(10, rankTxtDoTweenAnimation.transform.localPosition.y, 0);
        rewardTxtDoTweenAnimation.transform.localPosition = new Vector3(10, rewardTxtDoTweenAnimation.transform.localPosition.y, 0);
        
        rankImgDoTweenAnimation.gameObject.transform.localScale = Vector3.one;
    }
}
