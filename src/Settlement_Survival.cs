/*
 * Drives the end-of-match results window for survival play: on each enable it reads the result
 * dictionary, puts up to four ranked role figures on a stage and plays their entry animations one
 * after another from the lowest shown rank up to first place. When the first-place animation (or a
 * black-ended one) reports back, a delay opens the full ranking panel, which is filled with one
 * row per player plus a row for the local player. Fireworks loop through two coroutines, started
 * by name so that a later enable can stop them. Closing the window returns to the lobby scene and
 * leaves the network room.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton window; Awake stores the last awakened instance in the static field.
/// </summary>
public class Settlement_Survival : UIBaseWindow {
    public static Settlement_Survival instance;
    public Color firstStep;
    public Color secondStep;
    public Color thirdStep;

    private GameMode gameMode;
    private GameObject closeBtn;

    public GameResultData selfGameResultData;

    /// <summary>
    /// Match results keyed by player id; the local player's entry is looked up with GamePlayData's
    /// PlayerID.
    /// </summary>
    Dictionary<int, GameResultData> gameResultDataList;

    GameObject playerInfoParent;// 玩家信息 父物体

    int playerInfoItemAnimationIndex;// 玩家信息动画索引

    /// <summary>
    /// Extra vertical gap added per row position in the ranking list, on top of the rank-based row
    /// height.
    /// </summary>
    public float space_Sruvival;

    List<SettlementPlayerInfo_survival> settlementPlayerInfoList = new List<SettlementPlayerInfo_survival>();

    SettlementPlayerInfo_survival selfSurvivalInfo;
    /// <summary>
    /// 创建 奖杯父物体
    /// </summary>
    GameObject settlementRoleParent;
    /// <summary>
    /// 创建 奖杯父物体，是否已经实例化
    /// </summary>
    bool isInitSettlementRoleitem = false;
    /// <summary>
    /// 角色索引
    /// </summary>
    int index = 0;
    /// <summary>
    /// 创建 奖杯的起始位置
    /// </summary>
    public List<Vector3> startPosition = new List<Vector3>();

    /// <summary>
    /// 创建 奖杯的目标位置
    /// </summary>
    public List<Vector3> endPosition = new List<Vector3>();
    /// <summary>
    /// 创建 奖杯,角色动画的索引
    /// </summary>
    int animationPlayIndex = 0;

    /// <summary>
    /// After InitSettlementRoleInfoMation this list is sorted by descending rank, so element 0 is
    /// the worst shown rank and animations run from there toward rank 1.
    /// </summary>
    public List<SettlementRole> settlementRoleList = new List<SettlementRole>();

    public float waitForEndTime;//结算界面 角色动画 播完后 显示裁决界面的时间
    GameObject fireWorkParent;


    Transform oldParent_FireWork;//上一次下落的父物体 烟花
    float waitTime_FireWork;// 烟花 下落等待时间
    public int fireWorkAudioLenth;


    GameObject EndRankPanel;//角色排行榜

    int selfRank;


    public int SelfRank {
        get { return selfRank; }
        set { selfRank = value; }
    }

    bool isPlaying;

    List<GameObject> fireWorkList = new List<GameObject>();// 烟花List

    public List<GameObject> fireWorkPrefabList = new List<GameObject>();

    List<Transform> fireWorkListParent = new List<Transform>();

    /// <summary>
    /// Firework intervals for ranks 1 to 4, indexed by rank minus one; other ranks use 1.5 seconds.
    /// </summary>
    public float[] waitTimeForCreateFireWork = new float[4];





    private void Awake() {
        instance = this;
        closeBtn = GameUtility.FindDeepChild(gameObject,"Button-Close").gameObject;
        playerInfoParent = GameUtility.FindDeepChild(gameObject, "PlayerInfoParent").gameObject;
        EndRankPanel = GameUtility.FindDeepChild(gameObject, "EndRankPanel").gameObject;
        fireWorkParent = GameUtility.FindDeepChild(gameObject, "FireWorkParent").gameObject;
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickClosedBtn);

        selfSurvivalInfo = GameUtility.FindDeepChild<SettlementPlayerInfo_survival>(gameObject, "PlayerInfoItem_Survival_Self");

        settlementRoleParent = GameUtility.FindDeepChild(gameObject, "SettlementRoleParent").gameObject;
        EndRankPanel.gameObject.SetActive(false);

        // The direct children of FireWorkParent become the slots that fireworks are randomly
        // placed into.
        foreach (Transform childFireWorkPanel in fireWorkParent.transform) {
            fireWorkListParent.Add(childFireWorkPanel);
        }
    }

    private void Init() {
        AudioManager.instance.StopPlayGameingMusic();
        // Once ISEndGame has been set true, an enable only stops the game music and skips the
        // whole results setup.
        if (isGameRealOver) {
            return;
        }
        fireWorkPrefabList = UIResourceManager.GetInstance().LoadAllFireWorkPrefab();
        gameMode = GamePlayData.GetInstance().GetGameMode();
        closeBtn.gameObject.SetActive(false);
        InitSuvivalInfo();

        // Old firework objects are removed from every slot before the list is cleared, so
        // fireworks from an earlier showing do not remain on screen.
        if (fireWorkList.Count > 0) {
            foreach (Transform childFireWorkPanel in fireWorkParent.transform) {
                foreach (Transform childFireWork in childFireWorkPanel) {
                    Destroy(childFireWork.gameObject);
                }
            }
        }

        fireWorkList.Clear();
        BackMusicControl();
    }

    private void InitSuvivalInfo() {
        // StopCoroutine with a string only stops coroutines that were started with the same string
        // overload, which is why the chain below is started by name.
        StopCoroutine("WaitForEndRank");
        StopCoroutine("CreatePlayerInfoItem");
        StopCoroutine("DestroyFireWorkObj");
        StopCoroutine("CreateFireWork");
        StopCoroutine("ReCreateFireWork");
        EndRankPanel.gameObject.SetActive(false);

        gameResultDataList = GamePlayData.GetInstance().GetResultDataList();

        selfGameResultData = gameResultDataList[GamePlayData.GetInstance().PlayerID];
        SelfRank = selfGameResultData.rank;
        Debug.Log("SelfRankSelfRank\t" + SelfRank);
        // Ranks are taken to start at 1: rank 2 reads entry 1 of the array, while rank 6 with four
        // entries falls to the 1.5 second default.
        if (SelfRank <= waitTimeForCreateFireWork.Length) {
            waitTime_FireWork = waitTimeForCreateFireWork[SelfRank - 1];
        } else {
            waitTime_FireWork = 1.5f;
        }
        // Roles and the coin change are done only on the first enable; later enables reuse the
        // same role objects and do not add coins again.
        if (!isInitSettlementRoleitem) {//如果没有初始化
            GamePlayData.GetInstance().ChangeCoinNumber(selfGameResultData.ac);
            InstantiateSettlementRole();
        }
        InitSettlementRoleInfoMation();

        // Positioning waits 0.02 seconds so that it runs after the roles have been initialised
        // with their results.
        GameUtility.GetInstance().DelayTime(0.02f, () => {
            UpdateSettlementRolePosition();
        });
    }

    GameResultData selfGrd;

    /// <summary>
    /// 实例化奖杯和角色
    /// </summary>
    void InstantiateSettlementRole() {
        GameObject go = UIResourceManager.GetInstance().GetSettlementRolePrefab();
        int index = 0;
        for (int i = 0; i < 4; i++) {
            // With fewer than four results only that many roles are created, so settlementRoleList
            // never holds more than four.
            if (i >= gameResultDataList.Count) {//渲染人物超出实际数量
                isInitSettlementRoleitem = true;
                return;
            }
            GameObject games = Instantiate(go, new Vector3(0, -1500, 0), Quaternion.identity, settlementRoleParent.transform) as GameObject;
            games.transform.localScale = Vector3.one;

            // Roles start at y -1500 in local space, below the visible stage, until
            // UpdateSettlementRolePosition places them.
            games.transform.localPosition = new Vector3(0, -1500, 0);

            SettlementRole role = games.GetComponent<SettlementRole>();

            settlementRoleList.Add(role);//将当前实例化的角色添加到列表 以便 后面动画处理

        }
        isInitSettlementRoleitem = true;
    }

    /// <summary>
    /// 初始化 舞台角色的信息
    /// </summary>
    void InitSettlementRoleInfoMation() {
        int index = 0;
        List<GameResultData> resultDataList = new List<GameResultData>(gameResultDataList.Values);
        // A descending sort followed by Reverse leaves the results in ascending rank order, rank 1
        // first, so with more than four players only ranks 1 to 4 are given to a role.
        resultDataList.Sort((GameResultData grd1, GameResultData grd2) => {
            return -grd1.rank.CompareTo(grd2.rank);
        });
        resultDataList.Reverse();

        for (int i = 0; i < 4; i++) {
            // Both exits sort the roles by descending rank so the animation order is the same
            // whether or not four results exist.
            if (i >= resultDataList.Count) {
                settlementRoleList.Sort((SettlementRole mbd1, SettlementRole mbd2) => {
                    return -mbd1.rank.CompareTo(mbd2.rank);
                });
                return;
            }
            settlementRoleList[i].Init(resultDataList[i]);
        }
        settlementRoleList.Sort((SettlementRole mbd1, SettlementRole mbd2) => {
            return -mbd1.rank.CompareTo(mbd2.rank);
        });
    }

    /// <summary>
    /// 刷新结算界面角色位置
    /// </summary>
    void UpdateSettlementRolePosition() {
        foreach (SettlementRole role in settlementRoleList) {

            // Position lists are indexed by 4 minus rank: rank 4 uses entry 0 and rank 1 uses
            // entry 3, so each list needs at least four entries.
            if (role.GetGameResulteData != null && role.GetGameResulteData.rank < 5) {
                role.InitPosition(startPosition[4 - role.GetGameResulteData.rank], endPosition[4 - role.GetGameResulteData.rank], false, false);
                role.transform.localPosition = startPosition[4 - role.GetGameResulteData.rank];
                role.ChangeRoleSkin(role.GetGameResulteData.selectedRoleID);// 设置角色皮肤
            }

            // Every role is rewound, including ones without a result, before only the first role
            // in the list is started.
            role.RoleItemAnimationRewind();

        }
        animationPlayIndex = 0;
        settlementRoleList[animationPlayIndex].InitRoleItemAnimation();
        settlementRoleList[animationPlayIndex].RoleItemAnimationStart();
    }
    /// <summary>
    /// Waits waitForEndTime after the last role animation, then opens the ranking panel and builds
    /// its rows.
    /// </summary>
    IEnumerator WaitForEndRank() {
        yield return new WaitForSeconds(waitForEndTime);
        EndRankPanel.gameObject.SetActive(true);
        closeBtn.gameObject.SetActive(false);
        StartCoroutine("CreatePlayerInfoItem");



    }
    /// <summary>
    /// 产生 玩家信息
    /// </summary>
    IEnumerator CreatePlayerInfoItem() {
        GameObject playerItem = UIResourceManager.GetInstance().GetFriendsListItemPrefab_Settlement_Survival();
        List<GameResultData> resultDataList = new List<GameResultData>(gameResultDataList.Values);

        foreach (Transform child in playerInfoParent.transform) {
            Destroy(child.gameObject);
        }
        // The wait lets the Destroy calls above finish at the end of the frame before new rows are
        // added under the same parent.
        yield return new WaitForSeconds(0.1f);
        resultDataList.Sort((GameResultData mbd1, GameResultData mbd2) => {
            return -mbd1.rank.CompareTo(mbd2.rank);
        });
        resultDataList.Reverse();

        settlementPlayerInfoList.Clear();//清空数据列表
        playerInfoItemAnimationIndex = 0;
        int index = 0;
        int singIndex = 0;
        foreach (GameResultData grd in resultDataList) {
            GameObject gogo = UnityEngine.GameObject.Instantiate(playerItem);
            gogo.transform.SetParent(playerInfoParent.transform, false);
            gogo.transform.localScale = Vector3.one;
            gogo.transform.localEulerAngles = UnityEngine.Vector3.zero;
            gogo.transform.gameObject.SetActive(true);
            // Row offset is the rank-based height plus the gap per position: with a row height of
            // 100, a gap of 10 and rank 3 in the third position, y is -200 - 20 = -220.
            gogo.GetComponent<SettlementPlayerInfo_survival>().Init(this, grd, new UnityEngine.Vector3(0, -(grd.rank -1) * playerItem.GetComponent<RectTransform>().sizeDelta.y - space_Sruvival * singIndex, 0));
            settlementPlayerInfoList.Add(gogo.GetComponent<SettlementPlayerInfo_survival>());
            index++;
            singIndex++;
            // The local player's result is kept in selfGrd so the separate self row can be filled
            // after the loop.
            if (grd.playerId == GamePlayData.GetInstance().PlayerID) {
                selfGrd = grd;
            }
        }
      
        if (selfGrd != null) {
            selfSurvivalInfo.Init(this, selfGrd, Vector3.zero);
        }
        closeBtn.gameObject.SetActive(true);
        // The row container is moved to five screen heights below its origin.
        playerInfoParent.transform.localPosition = new Vector3(playerInfoParent.transform.localPosition.x
            , Screen.height * -5, 0f);
    }

    /// <summary>
    /// 结算角色动画播完 回调
    /// </summary>
	public void OnSettlementRoleAnimationEnd(int rank, bool isBlackEnd = false) {
        animationPlayIndex++;
        if (rank == 1 || isBlackEnd) {
            StartCoroutine("WaitForEndRank");//创建 玩家信息

        } else {
            foreach (SettlementRole role in settlementRoleList) {
                // Only the role at the new index is considered; if it is marked black nothing
                // starts, and the chain stops until another call arrives.
                if (role == settlementRoleList[animationPlayIndex]) {
                    if (!role.IsBlack) {
                        Debug.LogError(role.rank);
                        role.InitRoleItemAnimation();//初始化排名角色 需要播放动画
                        role.RoleItemAnimationStart();//播放动画
                        break;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Places a random firework prefab in a random slot, plays a launch sound and schedules its
    /// removal, then hands off to ReCreateFireWork, forming a loop that lasts until the named
    /// coroutines are stopped.
    /// </summary>
    public IEnumerator CreateFireWork() {
        Transform parent = GetFireWorkParent();
        GameObject gogo = UnityEngine.GameObject.Instantiate(fireWorkPrefabList[UnityEngine.Random.Range(0, fireWorkPrefabList.Count)]);
        gogo.transform.parent = parent;
        gogo.transform.localScale = Vector3.one;
        // Local z of -120 is applied to every firework inside its slot.
        gogo.transform.localPosition = new Vector3(0, 0, -120);
        gogo.transform.localEulerAngles = Vector3.zero;
        MakeFireWorkAudio();
        fireWorkList.Add(gogo);
        StartCoroutine(DestroyFireWorkObj(gogo));
        yield return new WaitForSeconds(0.001f);
        StartCoroutine("ReCreateFireWork");
    }

    IEnumerator ReCreateFireWork() {

        float realWaitTime = UnityEngine.Random.Range(waitTime_FireWork - 0.3F, waitTime_FireWork + 0.31f);
        // The loop delay is waitTime_FireWork, chosen from the local player's rank in
        // InitSuvivalInfo.
        yield return new WaitForSeconds(waitTime_FireWork);
        StartCoroutine("CreateFireWork");
    }

    int index_FireWork;//防止同屏下落

    /// <summary>
    /// 获取 烟花 父物体
    /// </summary>
    Transform GetFireWorkParent() {
        // The integer Random.Range excludes its upper bound, so the result is a valid slot index
        // from 0 to Count - 1.
        int tempIndex = UnityEngine.Random.Range(0, fireWorkListParent.Count);
        if (tempIndex == index_FireWork) {
            index_FireWork++;
            if (index_FireWork >= fireWorkListParent.Count) {
                index_FireWork = 0;
            }
        }
        index_FireWork = tempIndex;
        // The chosen slot is also stored in oldParent_FireWork.
        oldParent_FireWork = fireWorkListParent[index_FireWork];
        return oldParent_FireWork;
    }

    /// <summary>
    /// 可以销毁物体
    /// </summary>
    IEnumerator DestroyFireWorkObj(GameObject gogo) {
        // Each firework lives for the timer on its DestroyObj component; the Contains check means
        // an object already removed from the list is not destroyed twice.
        yield return new WaitForSeconds(gogo.GetComponent<DestroyObj>().timer);
        if (fireWorkList.Contains(gogo)) {
            fireWorkList.Remove(gogo);
            Destroy(gogo);
        }
    }

    /// <summary>
    /// 产生 烟花启动声音
    /// </summary>
    void MakeFireWorkAudio() {
        // Picks a sound number from 1 to fireWorkAudioLenth inclusive: with a length of 3 the
        // effect is Sound_FireWork1, 2 or 3.
        int tempIndex = UnityEngine.Random.Range(1, fireWorkAudioLenth + 1);
        if (tempIndex == index_FireWork_Audio) {
            index_FireWork++;
            if (index_FireWork >= fireWorkAudioLenth + 1) {
                index_FireWork_Audio = 1;
            }
        }
        index_FireWork_Audio = tempIndex;
        AudioManager.instance.PlayEffect("Sound_FireWork" + index_FireWork_Audio.ToString());
    }

    #region 按钮
    public void OnClickClosedBtn() {
        // The button is disabled first so that further clicks cannot start the lobby load and room
        // leave again.
        closeBtn.GetComponent<Button>().enabled = false;
        AudioManager.instance.PlayEffect(SoundType.Button);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");//加载大厅
        GameManager.getInstance().isSettment = true;
        GamePlayData.GetInstance().ClearInGameData();
        PhotonNetwork.LeaveRoom();
        LoadingOnce.pnmpbInstance.enabled = false;
        PlayerManager.getInstance().Clear();
    }
    #endregion

    #region 结算界面背景音乐播放控制

    private void BackMusicControl() {
        Debug.Log(gameMode + " \t");
        // Ranks 1 to 4 latch isPlaying, so the settlement sound plays only on the first enable;
        // ranks above 4 never latch, and the losing sound plays on every enable.
        if (isPlaying) {
            return;
        }
        if (SelfRank <= 4) {
            isPlaying = true;
        }
        if(SelfRank <= 4) {
            AudioManager.instance.PlayEffect(SoundType.Sound_Setttlement_Single);
        } else {
            AudioManager.instance.PlayEffect(SoundType.Sound_Settlement_team_lose);
        }
    }

    public override void OnWindowEnable() {
        Init();
    }

    #endregion

    bool isEndGame;

    public bool ISEndGame {
        get { return isEndGame; }
        // Setting true latches isGameRealOver; setting false later does not clear it, so Init
        // keeps returning early.
        set {
            isEndGame = value;
            if (isEndGame) {
                isGameRealOver = isEndGame;
            }
        }
    }

    bool isGameRealOver = false;//游戏结束

    #region 开始游戏
    /// <summary>
    /// Last launch sound number played; 0 until the first firework.
    /// </summary>
    int index_FireWork_Audio = 0;


    private void Update() {
    }


    #endregion
}
