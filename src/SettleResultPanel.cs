/*
 * Builds and drives the end-of-match result screen for three layouts: single ranking, team
 * win/lose, and hunt mode. Each public init method first calls init() to look up child objects by
 * name, then toggles backgrounds and lists, creates a title once, rebuilds the rows from the
 * result dictionary, and wires the quit and watch buttons. When the game has fully ended, each
 * layout picks one GameResultData and passes it to setOptimum. setOptimum loads that player's
 * Spine skeleton into Player_Self and reveals it. Player_Self stays tinted black until that
 * reveal, when it turns white.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using Spine.Unity;
using DG.Tweening;

public class SettleResultPanel : MonoBehaviour
{
    GameObject SingleRank;
    GameObject TeamRank;
    GameObject SelfTeam;
    GameObject OppositeTeam;
    GameObject huntParent;
    GameObject rankGo;
    GameObject FlashGo;
    GameObject optimum;
    SkeletonDataAsset dataAsset;
    SkeletonAnimation player_Self;
    Text optPlayerName;
    GameObject watchBtn;
    GameObject quitBtn;
    /// <summary>
    /// Anchored positions for the title and rank header, chosen per layout: the single and hunt
    /// layouts use singleTitlePos, and the team layout uses teamTitlePos and teamRankDataPos.
    /// </summary>
    public Vector2 singleTitlePos;
    public Vector2 teamTitlePos;
    public Vector2 singleRankDataPos;
    public Vector2 teamRankDataPos;
    GameObject Title;
    GameObject ResultTitle;
    GameObject RankTitle;
    GameObject RankTitleTeam;
    GameObject singleBG;
    GameObject teamBG;
    GameObject HuntMode;
    /// <summary>
    /// Row for the local player in hunt mode; init() finds it and hides it, and InitHuntRank shows
    /// it and fills it from selfRank.
    /// </summary>
    PlayerRankInfoItem selfrankInfo;
    int playerId;
    GameResultData selfRank;
    /// <summary>
    /// Set by InitHuntRank so a second call returns at once; the single and team methods do not
    /// check it.
    /// </summary>
    bool isCreate=false;
    /// <summary>
    /// Start paints Player_Self black, so the character shows as a silhouette until setOptimum
    /// whitens it.
    /// </summary>
    void Start()
    {
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self");
        SetMaterialColor();
    }

    /// <summary>
    /// Hides both buttons before loading the "UI" scene, then asks GameManager to quit the match.
    /// </summary>
    public void OnClickClosedBtn()
    {
        watchBtn.SetActive(false);
        quitBtn.SetActive(false);
        AudioManager.instance.PlayEffect(SoundType.Button);
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        GameManager.getInstance().quitGame();
    }

    /// <summary>
    /// Turns the local player into a ghost, pops the result UI, and restarts in-game music so the
    /// player can keep watching.
    /// </summary>
    public void OnClickWatchBtn()
    {
        PlayerManager.getInstance().GetSelfPlayer().GhostStatus();
        GameUIManager.instance.ISGhostedWatch = true;
        UIGameController.GetInstance().Pop();
        AudioManager.instance.PlayEffect(SoundType.Button);

        Map map = GamePlayData.GetInstance().GetMap(MapUtils.currentMapName);
        AudioManager.instance.PlayBackGroundMusic(GetMusicType(map), true);
    }

    /// <summary>
    /// Maps map_type to a track: "grass" and "ice" share one, "tomb" has its own, and a null map or
    /// any other type falls back to the desert track.
    /// </summary>
    MusicType GetMusicType(Map map)
    {
        if (map == null)
            return MusicType.Gaming_Desert;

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

    /// <summary>
    /// Shows the chosen player's character and nickname; a null argument changes nothing, which
    /// happens when no result had an integral above zero.
    /// </summary>
    public  void setOptimum(GameResultData gameResultData)
    {
        if (gameResultData == null)
        {
            return;
        }
        // The best-player sound plays only when the chosen result belongs to the local player.
        if (gameResultData.playerId == GamePlayData.GetInstance().PlayerID)
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_BestPlayer);
        }
        // Both the skeleton asset and the skin name are looked up by the role name found from
        // selectedRoleID before Initialize(true) rebuilds the skeleton.
        dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(gameResultData.selectedRoleID).name);
        string skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(gameResultData.selectedRoleID).name);
        player_Self.skeletonDataAsset = dataAsset;
        player_Self.initialSkinName = skinName;
        player_Self.Initialize(true);

        // The white tint runs after a 0.1 second delay instead of straight after Initialize.
        GameUtility.GetInstance().DelayTime(0.1f, () =>
        {
            SetMaterialColorWhite();

        });
        optPlayerName = GameUtility.FindDeepChild(this.gameObject, "PlayerName").GetComponent<Text>();
        optPlayerName.gameObject.SetActive(true);
        optPlayerName.text = gameResultData.nickName;
    }

    /// <summary>
    /// Caches all named children and resets shared state: the watch button is hidden once the game
    /// has ended, and the hunt section and self row start hidden.
    /// </summary>
    void init()
    {
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self");
        // In single modes before the game ends, Player_Self shows the role at AllRoleItem[1] as a
        // black silhouette with the name label hidden.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            if (GamePlayData.GetInstance().IsEndGame==false)
            {
                dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(RoleManager.GetInstance().AllRoleItem[1].roleInfo.name);
                player_Self.skeletonDataAsset = dataAsset;
                player_Self.Initialize(true);
                optPlayerName = GameUtility.FindDeepChild(this.gameObject, "PlayerName").GetComponent<Text>();
                optPlayerName.gameObject.SetActive(false);
                GameUtility.GetInstance().DelayTime(0.1f, () =>
                {
                    SetMaterialColor();
                });
            }

        } 
        SingleRank = GameUtility.FindDeepChild(this.gameObject, "SingleRank").gameObject;
        TeamRank = GameUtility.FindDeepChild(this.gameObject, "TeamRank").gameObject;
        SelfTeam = GameUtility.FindDeepChild(this.gameObject, "SelfTeam").gameObject;
        OppositeTeam = GameUtility.FindDeepChild(this.gameObject, "OppositeTeam").gameObject;
        ResultTitle = GameUtility.FindDeepChild(this.gameObject, "ResultTitle").gameObject;
        RankTitle = GameUtility.FindDeepChild(this.gameObject, "RankTitle").gameObject;
        RankTitleTeam = GameUtility.FindDeepChild(this.gameObject, "RankTitleTeam").gameObject;
        watchBtn = GameUtility.FindDeepChild(this.gameObject, "Watch").gameObject;
        quitBtn = GameUtility.FindDeepChild(this.gameObject, "QuitGame").gameObject;
        teamBG = GameUtility.FindDeepChild(this.gameObject, "TeamBg").gameObject;
        singleBG = GameUtility.FindDeepChild(this.gameObject, "SingleBg").gameObject;
        HuntMode = GameUtility.FindDeepChild(this.gameObject, "HuntMode").gameObject;
        rankGo = GameUtility.FindDeepChild(this.gameObject, "RankNum").gameObject;
        FlashGo = GameUtility.FindDeepChild(this.gameObject, "FlashNum").gameObject;
        huntParent = GameUtility.FindDeepChild(HuntMode.gameObject, "HuntGridLayOut").gameObject;
        selfrankInfo = GameUtility.FindDeepChild<PlayerRankInfoItem>(HuntMode.gameObject, "PlayerRankInfoItemHunt_Self");
        // Watch stays hidden after the end of the game, so the later activeSelf checks skip its
        // listener.
        if (GamePlayData.GetInstance().IsEndGame)
        {
            watchBtn.SetActive(false);
        }
        HuntMode.gameObject.SetActive(false);
        selfrankInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hunt layout: it hides the single and team parts, fills the self row, and instantiates one
    /// row under HuntGridLayOut for each result.
    /// </summary>
    public void InitHuntRank(Dictionary<int, GameResultData> resultDataList)
    {
        if (isCreate)
        {
            return;
        }
        playerId = GamePlayData.GetInstance().PlayerID;
        isCreate = true;
        selfRank = GamePlayData.GetInstance().GetSelfGameResult();
        init();
        teamBG.SetActive(false);
        singleBG.SetActive(false);
        FlashGo.SetActive(false);
        teamBG.SetActive(false);
        singleBG.SetActive(false);
        SingleRank.SetActive(false);
        rankGo.SetActive(false);
        HuntMode.gameObject.SetActive(true);
        selfrankInfo.gameObject.SetActive(true);

        EventTriggerListener.Get(quitBtn).onClick = (pos, go) =>
        {
            OnClickClosedBtn();
        };
     
        selfrankInfo.initInfo(selfRank, true);

        // A title is created only on the first call. Ranks 1 to 12 use their own title, and any
        // rank below 1 or above 12 uses title 13, so rank 0 and rank 15 both get 13.
        if (Title == null)
        {
            if (selfRank.rank>12||selfRank.rank<1)
            {
                Title = GameObject.Instantiate(UIResourceManager.GetInstance().GetRankTitle(13));
            }else
            {
                Title = GameObject.Instantiate(UIResourceManager.GetInstance().GetRankTitle(selfRank.rank));
            }
            Title.transform.SetParent(ResultTitle.transform, false);
            Title.transform.localScale = new Vector3(1, 1, 1);
            ResultTitle.transform.GetComponent<RectTransform>().anchoredPosition = singleTitlePos;
        }

        // Children are cleared from SingleRank, while the hunt rows below are added to huntParent.
        for (int i = SingleRank.transform.childCount - 1; i >= 0; i--)
        {

            GameObject.DestroyImmediate(SingleRank.transform.GetChild(i).gameObject);
        }
        TeamRank.SetActive(false);
        GameResultData secondGameResultData = null;
        // Results are sorted by ascending rank, so rank 1 comes first.
        List<GameResultData> list = resultDataList.Values.ToList();
        list.Sort(delegate (GameResultData temps1, GameResultData temps2)
        {
            return temps1.rank.CompareTo(temps2.rank);
        }
        );
        // The first item sets secondGameResultData, and later items replace it only with a lower
        // rank. After the sort, it therefore keeps the smallest rank number in the list.
        foreach (var gameResultData in list)
        {
            if (secondGameResultData != null)
            {
                if (secondGameResultData.rank > gameResultData.rank)
                {
                    secondGameResultData = gameResultData;
                }
            }
            if(secondGameResultData==null)
            {
                secondGameResultData = gameResultData;
            }
            {
                GameObject go = GameObject.Instantiate(LoadResourceUtils.playerRankInfoIteamHunt);
                go.transform.SetParent(huntParent.transform, false);
                go.GetComponent<PlayerRankInfoItem>().initInfo(gameResultData,true);
            }
           
        }

        // The watch handler also turns the static joystick image back on, unlike the handler in
        // the other layouts.
        if (watchBtn.activeSelf)
        {
            EventTriggerListener.Get(watchBtn).onClick = (pos, go) =>
            {
                OnClickWatchBtn();             
                PlayerManager.getInstance().GetSelfPlayer().joyStick.hiddStaticJoyStickImage = false;
            };
        }
        if (GamePlayData.GetInstance().IsEndGame)
        {
            setOptimum(secondGameResultData);
        }
    }

    /// <summary>
    /// Single layout. resultDataList must contain the local PlayerID, or the indexer below throws.
    /// </summary>
    public void initSingleRank(Dictionary<int, GameResultData> resultDataList)
    {
        playerId= GamePlayData.GetInstance().PlayerID;
        init();
        teamBG.SetActive(false);
        singleBG.SetActive(true);
        FlashGo.SetActive(false);
        SingleRank.SetActive(true);
        int rank = resultDataList[playerId].rank;

        if (Title == null)
        {
            // Only ranks 1 to 4 have a title prefab here.
            switch (rank)
            {
                case 1:
                    Title = GameObject.Instantiate(LoadResourceUtils.Title1);
                    break;
                case 2:
                    Title = GameObject.Instantiate(LoadResourceUtils.Title2);
                    break;
                case 3:
                    Title = GameObject.Instantiate(LoadResourceUtils.Title3);
                    break;
                case 4:
                    Title = GameObject.Instantiate(LoadResourceUtils.Title4);
                    break;
            }
            Title.transform.SetParent(ResultTitle.transform, false);
            Title.transform.localScale = new Vector3(1, 1, 1);
            ResultTitle.transform.GetComponent<RectTransform>().anchoredPosition = singleTitlePos;
            RankTitle.transform.GetComponent<RectTransform>().anchoredPosition = singleRankDataPos;
            RankTitleTeam.SetActive(false);
            RankTitle.SetActive(true);
        }

        for (int i = SingleRank.transform.childCount - 1; i >= 0; i--)
        {

            GameObject.DestroyImmediate(SingleRank.transform.GetChild(i).gameObject);
        }
        TeamRank.SetActive(false);

        // Empty placeholder rows fill the slots of players with no result yet. For example, 6
        // players in game and 2 results give 4 placeholders.
        for (int i = 1; i <= GamePlayData.GetInstance().PlayerNumInGame - resultDataList.Count; i++)
        {
            GameObject go = GameObject.Instantiate(LoadResourceUtils.PlayerRankInfoItem);
            go.transform.SetParent(SingleRank.transform, false);
            go.GetComponent<PlayerRankInfoItem>().initInfo(null,false);
        }

        float integral0 = 0;
        GameResultData gameResultData0 = null;
        // During the game, dictionary order is arbitrary, so each row is moved to sibling index
        // rank - 1. A rank 1 row lands at index 0, ahead of the placeholders.
        if (!GamePlayData.GetInstance().IsEndGame)
        {
            foreach (var iter in resultDataList)
            {
                GameObject temp = GameObject.Instantiate(LoadResourceUtils.PlayerRankInfoItem);
                temp.transform.SetParent(SingleRank.transform, false);
                temp.GetComponent<PlayerRankInfoItem>().initInfo(iter.Value, true);
                temp.transform.SetSiblingIndex(iter.Value.rank - 1);
            }
        }
        else
        {
            // After the game ends, rows are added in rank order. The best player is the first to
            // reach the highest integral above zero, so a tie goes to the better-ranked player.
            foreach (var iter in resultDataList.OrderBy(r => r.Value.rank))
            {
                if (iter.Value.integral > integral0)
                {
                    integral0 = iter.Value.integral;
                    gameResultData0 = iter.Value;
                }
                GameObject temp = GameObject.Instantiate(LoadResourceUtils.PlayerRankInfoItem);
                temp.transform.SetParent(SingleRank.transform, false);
                temp.GetComponent<PlayerRankInfoItem>().initInfo(iter.Value, true);
            }

        }

        EventTriggerListener.Get(quitBtn).onClick = (pos, go) =>
        {
            OnClickClosedBtn();
        };
        if (watchBtn.activeSelf)
        {
            EventTriggerListener.Get(watchBtn).onClick = (pos, go) =>
            {
                OnClickWatchBtn();
            };
        }
        if (GamePlayData.GetInstance().IsEndGame)
        {
            setOptimum(gameResultData0);
        } 
    }

    /// <summary>
    /// Team layout: rows are split into SelfTeam or OppositeTeam by comparing each result's team
    /// with the local player's team.
    /// </summary>
    public void initTeamRank(Dictionary<int, GameResultData> resultDataList)
    {
        bool isWin = true;
        playerId = GamePlayData.GetInstance().PlayerID;
        init();
        teamBG.SetActive(true);
        singleBG.SetActive(false);
        SingleRank.SetActive(false);
        rankGo.SetActive(false);
        // These lookups repeat the ones init() has just made.
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self");
        SingleRank = GameUtility.FindDeepChild(this.gameObject, "SingleRank").gameObject;
        TeamRank = GameUtility.FindDeepChild(this.gameObject, "TeamRank").gameObject;
        SelfTeam = GameUtility.FindDeepChild(this.gameObject, "SelfTeam").gameObject;
        OppositeTeam = GameUtility.FindDeepChild(this.gameObject, "OppositeTeam").gameObject;
        // resultDataList must contain the local PlayerID; the local player's result chooses the
        // win or lose title.
        bool winOrLose = resultDataList[playerId].winOrLose;

        if (Title == null)
        {
            switch (winOrLose)
            {
                case false:
                    Title = GameObject.Instantiate(LoadResourceUtils.TitleLose);
                    break;
                case true:
                    Title = GameObject.Instantiate(LoadResourceUtils.TitleWin);
                    // Random.Range with ints excludes the upper bound, so it returns 1 to 99. Of
                    // those, 50 are odd, so WinWow1 is chosen slightly more often than WinWow2.
                    int temp = UnityEngine.Random.Range(1, 100);//range 区间
                    if (temp % 2 == 1)
                        AudioManager.instance.PlayEffect(SoundType.Sound_WinWow1);
                    else
                        AudioManager.instance.PlayEffect(SoundType.Sound_WinWow2);
                    break;
            }
            Title.transform.SetParent(ResultTitle.transform, false);
            Title.transform.localScale = new Vector3(1, 1, 1);
            ResultTitle.transform.GetComponent<RectTransform>().anchoredPosition = teamTitlePos;
            RankTitleTeam.transform.GetComponent<RectTransform>().anchoredPosition = teamRankDataPos;
            RankTitle.SetActive(false);
            RankTitleTeam.SetActive(true);
        }

        // Both team lists are cleared from the last child down, so every index stays valid while
        // children are destroyed.
        for (int i = SelfTeam.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(SelfTeam.transform.GetChild(i).gameObject);
        }
        for (int i = OppositeTeam.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(OppositeTeam.transform.GetChild(i).gameObject);
        }
        TeamRank.SetActive(true);

        float integral = 0;
        GameResultData gameResultData = null;
        // The best player is the first result in dictionary order that reaches the highest
        // integral above zero.
        foreach (var iter in resultDataList)
        {
            if (iter.Value.integral > integral)
            {
                integral = iter.Value.integral;
                gameResultData = iter.Value;
            }
            if (iter.Value.team == PlayerManager.getInstance().GetSelfPlayer().getPlayerTeam())
            {
                GameObject go = GameObject.Instantiate(LoadResourceUtils.playerRankInfoIteamTeam);
                go.transform.SetParent(SelfTeam.transform, false);
                go.GetComponent<PlayerRankInfoItem>().initInfo(iter.Value, true);
            }
            else
            {
                GameObject go = GameObject.Instantiate(LoadResourceUtils.playerRankInfoIteamTeam);
                go.transform.SetParent(OppositeTeam.transform, false);
                go.GetComponent<PlayerRankInfoItem>().initInfo(iter.Value, true);
            }
        }
        // Here the watch listener is attached whether or not the button is visible.
        EventTriggerListener.Get(watchBtn).onClick = (pos, go) =>
        {
            OnClickWatchBtn();
        };

        EventTriggerListener.Get(quitBtn).onClick = (pos, go) =>
        {
            OnClickClosedBtn();
        };
        if (GamePlayData.GetInstance().IsEndGame)
        {
            setOptimum(gameResultData);
        }
    }

    /// <summary>
    /// Swaps the displayed skeleton; an empty skinName is passed through unchanged to
    /// initialSkinName.
    /// </summary>
    public void ChangeRoleModel(SkeletonDataAsset dataAssetw, string skinName="")
    {
        player_Self.skeletonDataAsset = dataAssetw;
        player_Self.initialSkinName = skinName;
        player_Self.Initialize(true);
    }

    /// <summary>
    /// Renderer.materials returns this renderer's own material instances, so the black tint affects
    /// only Player_Self.
    /// </summary>
    public void SetMaterialColor()
    {
        foreach (var mat in this.player_Self.gameObject.GetComponent<Renderer>().materials)
        {
            mat.SetColor("_Color", Color.black);
        }
    }

    /// <summary>
    /// Undoes SetMaterialColor by setting "_Color" to white on every material of Player_Self.
    /// </summary>
    public void SetMaterialColorWhite()
    {
        foreach (var mat in this.player_Self.gameObject.GetComponent<Renderer>().materials)
        {
            mat.SetColor("_Color", Color.white);
        }
    }

}
