/*
 * Drives the matchmaking window as a scene-wide singleton. Awake caches each named child panel and
 * wires its buttons, and later calls choose which panels are visible for random matching, friend
 * rooms and custom mode. Init routes by GameMode: single and team starts show the loading screen
 * and load the game scene at once, while hunt first runs InitMessage, which draws a shown wait
 * time, starts the once-per-second counter and connects to the Photon master server. The three
 * custom-room buttons make the player room master, build a room id and set the static invite flags
 * that OnJoinRoomSuccessed reads to choose how it starts the game. The flags inLoading and inRoom
 * decide what the close button does, and the counter coroutine reveals that button once elapsed
 * seconds reach the exit limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class Matching : UIBaseWindow
{
    /// <summary>
    /// Set in Awake; this class's own callbacks (instance.ShowLoadingScene) go through it, so it is
    /// null until the window object has woken.
    /// </summary>
    public static Matching instance;
    GameObject closeBtn;
    private Text countDownTxt;
    /// <summary>
    /// Whole seconds counted by CountDownCoroutine; reset to 0 by InitMessage, DealTimeThings and
    /// ClearCountDown.
    /// </summary>
    private int countDownTime;
    /// <summary>
    /// Delay handed to GameUtility.DelayTime between a successful room join and loading the game
    /// scene.
    /// </summary>
    public int successWaitingTime = 1;
    PhotonNetworkManagerPunBehaviour pnmpb;
    /// <summary>
    /// Shown wait time drawn between the match data's ShowTimeMin and ShowTimeMax, both ends
    /// included.
    /// </summary>
    private int waitTime;
    /// <summary>
    /// Elapsed-second threshold from GameMatchData.ExitTime at which the counter shows the close
    /// button; DealTimeThings leaves it at whatever value it last had.
    /// </summary>
    private int exitTime;
    /// <summary>
    /// expectWaitingTime and realWaitingTime hold four-digit MMSS strings from
    /// ChangeIntTimeIntoString for the drawn wait and the elapsed time.
    /// </summary>
    private string expectWaitingTime;
    private string realWaitingTime;
    private GameObject matching_singel;
    private GameObject tips_Single;
    private GameObject Matching_End_Single;
    private GameObject tips_Team;
    private GameObject Matching_End_Team;
    [HideInInspector]
    public GameObject matching_singel_New;
    private GameObject matching_SingleInChoose;
    private GameObject matching_SingleInRoom;
    private GameObject matchingSuccess;

    /// <summary>
    /// Sprites from UIResourceManager; TurnNumnerToImage reads indices 0 to 9 as digits and index
    /// 10 as the middle separator, so it needs at least 11 entries.
    /// </summary>
    private List<Sprite> allSprite;
    private List<Image> listExpectWaitingImage;
    /// <summary>
    /// Five Image slots under the third child of the single-mode real wait time image, written by
    /// TurnNumnerToImage.
    /// </summary>
    private List<Image> listRealWaitingTmage;
    private GameObject expectWaitingTimeImage;
    private GameObject realWaitingTimeImage;
    private GameObject matchClose;


    GameObject quitRoomPanel;

    GameObject noQuitRoomBtn;
    GameObject agreeQuitRoomBtn;



    private GameObject GuidanceBG;
    private GameObject GuidanceSingleBtn;
    private GameObject expectWaitingTimeImageTeam;
    private GameObject realWaitingTimeImageTeam;
    private GameObject matching_team;
    private GameObject matching_IngNewRoomTeam;

    [HideInInspector]
    public GameObject matching_Ing_Team_New;
    private GameObject Matching_IngHuntRoom;

    #region 游戏状态相关

    /// <summary>
    /// Within this class it is read by OnclickClosedBtn to pick its branch, and Init's single
    /// branch clears it.
    /// </summary>
    public bool inRoom; //代表倒计时状态 
    /// <summary>
    /// Set true when a random single, team or hunt start begins loading; while true the close
    /// button leaves the Photon room.
    /// </summary>
    public bool inLoading; //代表是在loading界面的show状态
    /// <summary>
    /// Set by Init; supplies ExitTime and the ShowTimeMin to ShowTimeMax range that InitMessage
    /// uses.
    /// </summary>
    private GameMatchData gameMatchData;

    private GameMode gameMode;
    /// <summary>
    /// True while a matching or friend-room session is in progress; cleared when the window exits
    /// or is disabled.
    /// </summary>
    public bool isMatching;
    /// <summary>
    /// Anchored positions captured in Awake before any tween runs, so InitMessage and
    /// DealTimeThings can put the time and tips images back after DoPlayTipsAndTimeAnimation moves
    /// them.
    /// </summary>
    private Vector3 topTimePosition;
    private Vector3 tipsDownPosition;
    private Vector3 matchingEndPosition;

    private Vector3 topTimePosition_Team;
    private Vector3 tipsDownPosition_Team;
    private GameObject LoadingScene;

    #endregion

    #region 自定义模式相关

    private GameObject customModelPanel;
    private GameObject closeCustomBtn;
    private GameObject customSingleRoom;
    private GameObject customTeamRoom;
    private GameObject customHuntRoom;

    #endregion

    /// <summary>
    /// Each lookup takes .gameObject on the FindDeepChild result, so the prefab must contain every
    /// named child or Awake stops with an exception before the later buttons are wired.
    /// </summary>
    void Awake()
    {
        // Assigned before any lookup, so the singleton is set even if a later lookup throws.
        instance = this;
        // 初始化单人的匹配面板
        tips_Single = GameUtility.FindDeepChild(gameObject, "Tips_Single").gameObject;
        Matching_End_Single = GameUtility.FindDeepChild(gameObject, "Matching_End_Single").gameObject;
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        matching_singel = GameUtility.FindDeepChild(gameObject, "Matching_Ing_Single").gameObject;
        matching_singel_New = GameUtility.FindDeepChild(gameObject, "Matching_Ing_Single_New").gameObject;
        matching_SingleInChoose = GameUtility.FindDeepChild(gameObject, "Matching_IngChoose").gameObject;
        matching_SingleInRoom = GameUtility.FindDeepChild(gameObject, "Matching_IngNewRoom").gameObject;

        matchingSuccess = GameUtility.FindDeepChild(gameObject, "Matching_Success").gameObject;

        matching_team = GameUtility.FindDeepChild(gameObject, "Matching_Team").gameObject;

        realWaitingTimeImage = GameUtility.FindDeepChild(gameObject, "Image-RealWaitingTime_New").gameObject;
        // Images come from the third child (index 2) in hierarchy order; TurnNumnerToImage writes
        // slots 0 to 4, so at least five are needed.
        listRealWaitingTmage =
            new List<Image>(
                realWaitingTimeImage.transform.GetChild(2).GetComponentsInChildren<Image>());
        // FindChild searches only the direct children of the choose panel, unlike FindDeepChild.
        matchClose = matching_SingleInChoose.transform.FindChild("Match-Close").gameObject;

        LoadingScene = GameUtility.FindDeepChild(gameObject, "LoadingScene").gameObject;

        matching_IngNewRoomTeam = GameUtility.FindDeepChild(matching_team, "Matching_IngNewRoomTeam").gameObject;

        quitRoomPanel = GameUtility.FindDeepChild(gameObject, "QuitRoomPanel").gameObject;
        noQuitRoomBtn = GameUtility.FindDeepChild(gameObject, "Button_NoQuitRoom").gameObject;
        agreeQuitRoomBtn = GameUtility.FindDeepChild(gameObject, "Button_AgreeQuitRoom").gameObject;

        matching_Ing_Team_New = GameUtility.FindDeepChild(matching_team, "Matching_Ing_Team_New").gameObject;

        EventTriggerListener.OnClickAddListener(closeBtn, OnclickClosedBtn);
        EventTriggerListener.OnClickAddListener(noQuitRoomBtn, OnClikNoQuitRoom);
        EventTriggerListener.OnClickAddListener(agreeQuitRoomBtn, OnClickQuitRoomAgree);

        customModelPanel = GameUtility.FindDeepChild(gameObject, "customModelPanel").gameObject;
        customTeamRoom = GameUtility.FindDeepChild(gameObject, "customTeamRoom").gameObject;
        customSingleRoom = GameUtility.FindDeepChild(gameObject, "customSingleRoom").gameObject;
        customHuntRoom = GameUtility.FindDeepChild(gameObject, "customHuntRoom").gameObject;
        closeCustomBtn = GameUtility.FindDeepChild(gameObject, "closeCustomBtn").gameObject;
        Matching_IngHuntRoom = GameUtility.FindDeepChild(gameObject, "Matching_IngHuntRoom").gameObject;


        EventTriggerListener.OnClickAddListener(customTeamRoom, OnClickInviteTeamBtn);
        EventTriggerListener.OnClickAddListener(customSingleRoom, OnClickInviteSingleBtn);
        EventTriggerListener.OnClickAddListener(customHuntRoom, OnClickInviteHuntBtn);
        // Closing the custom panel hides it before popping the window from the UI stack.
        EventTriggerListener.OnClickAddListener(closeCustomBtn,
            () =>
            {
                customModelPanel.gameObject.SetActive(false);
                UIMainController.GetInstance().Pop();
            });


        // Assigning onClick with = replaces any handler already on the choose panel's close
        // control; it pops the window and hides the shared close button.
        EventTriggerListener.Get(matchClose).onClick = delegate(GameObject go, int pos)
        {
            UIMainController.GetInstance().Pop();
            closeBtn.gameObject.SetActive(false);
        };

        // Start with the close button and active-match panels hidden; Init, InitMessage and the
        // room buttons turn on the ones a mode needs.
        closeBtn.SetActive(false);
        matching_singel_New.gameObject.SetActive(false);
        Matching_End_Single.gameObject.SetActive(false);
        Matching_IngHuntRoom.gameObject.SetActive(false);

        // Captured here, at the layout's resting state, as the targets restored later.
        topTimePosition = realWaitingTimeImage.GetComponent<RectTransform>().anchoredPosition;
        tipsDownPosition = tips_Single.GetComponent<RectTransform>().anchoredPosition;
        matchingEndPosition = Matching_End_Single.GetComponent<RectTransform>().anchoredPosition;
        tips_Team = GameUtility.FindDeepChild(gameObject, "Tips_Team").gameObject;
        realWaitingTimeImageTeam = GameUtility.FindDeepChild(gameObject, "Image-RealWaitingTime_Team_New").gameObject;
        topTimePosition_Team = realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition;
        tipsDownPosition_Team = tips_Team.GetComponent<RectTransform>().anchoredPosition;


        matching_Ing_Team_New = GameUtility.FindDeepChild(matching_team, "Matching_Ing_Team_New").gameObject;

        // LockTips reads the player level here, so the lock markers reflect the level at wake
        // time.
        HideLoadingScene();
        LockTips();
    }

    #region Utility相关

    /// <summary>
    ///     显示加载界面
    /// </summary>
    public void ShowLoadingScene()
    {
        LoadingScene.gameObject.SetActive(true);
    }

    /// <summary>
    ///     关闭加载界面
    /// </summary>
    public void HideLoadingScene()
    {
        LoadingScene.gameObject.SetActive(false);
    }

    /// <summary>
    ///     初始化正在匹配面板的显示信息
    ///     游戏模式
    ///     等待时间
    /// </summary>
    public void Init(GameMatchData data, GameMode gm)
    {
        gameMode = gm;
        gameMatchData = data;
        closeBtn.gameObject.SetActive(false);
        Matching_IngHuntRoom.gameObject.SetActive(false);

        // Modes other than single, team and hunt match no case, so only the close button and hunt
        // room are hidden.
        switch (gameMode)
        {
            case GameMode.single:
                inRoom = false;
                inLoading = false;
                matching_team.gameObject.SetActive(false);
                matchClose.SetActive(true);
                customModelPanel.gameObject.SetActive(false);
                matching_singel.gameObject.SetActive(false);
                matching_singel_New.gameObject.SetActive(false);
                Matching_End_Single.gameObject.SetActive(false);
                matching_SingleInRoom.gameObject.SetActive(false); // 关闭自定义房间的界面
                matching_SingleInChoose.gameObject.SetActive(false);
                // The guidance objects are looked up here rather than in Awake, so they are found
                // only once a single match has been started.
                GuidanceBG = GameUtility.FindDeepChild(gameObject, "GuidanceBG").gameObject;
                GuidanceSingleBtn = GameUtility.FindDeepChild(gameObject, "GuidanceSingle").gameObject;
                GuidanceBG.SetActive(false);
                GuidanceSingleBtn.SetActive(false);
                // Single and team starts go straight to the loading screen and game scene without
                // InitMessage; hunt runs InitMessage first to start the counter and connect.
                OnclickSingleStart();
                break;
            case GameMode.team:
                customModelPanel.gameObject.SetActive(false);
                matching_Ing_Team_New.gameObject.SetActive(false);

                matching_team.gameObject.SetActive(false);
                matching_IngNewRoomTeam.gameObject.SetActive(false);
                matching_SingleInChoose.gameObject.SetActive(false);
                OnclickTeamStart();
                break;

            case GameMode.hunt:

                DataAnalysisHelper.ClickGameModeStart("狩猎模式");

                inLoading = true;
                AudioManager.instance.PlayEffect(SoundType.Sound_OnClickSingleOrTeamBtn);
                InitMessage(gameMatchData, gameMode);
                instance.ShowLoadingScene();
                LoadingScenesManager.GetInstance.LoadGameScene();
                break;
        }
    }


    /// <summary>
    ///     初始化自定义界面的信息
    /// </summary>
    public void OnCustomModelComing()
    {
        matching_SingleInRoom.gameObject.SetActive(false);
        matching_IngNewRoomTeam.gameObject.SetActive(false);
        Matching_IngHuntRoom.gameObject.SetActive(false);
        customModelPanel.gameObject.SetActive(true);
    }

    public void SetQuitRoomTipsPanel(bool active)
    {

        quitRoomPanel.gameObject.SetActive(active);
    }


    void OnClikNoQuitRoom()
    {
        quitRoomPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dispatches RealQuitRoom to the room singleton for the current friend mode; for any other
    /// mode the click does nothing.
    /// </summary>
    void OnClickQuitRoomAgree()
    {

        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.teamFriend:
                MatchingTeamRoom.instance.RealQuitRoom();
                break;
            case GameMode.singleFriend:
                MatchingSingleRoom.instance.RealQuitRoom();
                break;
            case GameMode.huntFriend:
                MatchingHuntRoom.instance.RealQuitRoom();
                break;
        }
    }


    /// <summary>
    ///     初始化正在匹配界面显示的信息
    /// </summary>
    private void InitMessage(GameMatchData data, GameMode gm)
    {
        countDownTime = 0;
        realWaitingTime = string.Empty;
        expectWaitingTime = string.Empty;
        matchClose.SetActive(false);
        matching_SingleInChoose.gameObject.SetActive(false);
        if (allSprite != null) allSprite.Clear();
        LoadingOnce.pnmpbInstance.enabled = true;

        LoadingOnce.pnmpbInstance.Init();

        // Reads the field set by Init, not the data parameter.
        exitTime = gameMatchData.ExitTime;



        Debug.Log(exitTime + "exitTime");
        // The sprites must be loaded before TurnNumnerToImage is called in the switch below.
        allSprite = UIResourceManager.GetInstance().GetMatchingNumberSprite();
        waitTime = UnityEngine.Random.Range(gameMatchData.ShowTimeMin, gameMatchData.ShowTimeMax + 1);
        expectWaitingTime = ChangeIntTimeIntoString(waitTime);

        Matching_IngHuntRoom.gameObject.SetActive(false);
        gameMode = gm;
        // Started by name so ClearCountDown can stop it with StopCoroutine(string).
        StartCoroutine("CountDownCoroutine");



        // Init calls this with GameMode.hunt, which has no case here, so for hunt only the shared
        // setup above and the flag and connection lines below run.
        switch (gameMode)
        {
            case GameMode.single:
                matching_singel_New.gameObject.SetActive(true);
                Matching_End_Single.gameObject.SetActive(false);
                realWaitingTimeImage.gameObject.SetActive(true);
                tips_Single.gameObject.SetActive(true);
                realWaitingTimeImage.GetComponent<RectTransform>().anchoredPosition = topTimePosition;
                tips_Single.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition;

                customModelPanel.gameObject.SetActive(false);
                matching_singel_New.gameObject.GetComponent<Matching_Ing_Single_New>().Init();
                closeBtn.gameObject.SetActive(true);
                // Draws digit 0 in all four digit slots with the separator in the middle.
                TurnNumnerToImage(0, listRealWaitingTmage);
                break;
            case GameMode.team:
                Debug.LogError((object)matching_Ing_Team_New.name);
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().Init();
                realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
                tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;

                customModelPanel.gameObject.SetActive(false);
                break;
            case GameMode.teamFriend:
                matching_Ing_Team_New.gameObject.SetActive(true);
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().Init();
                closeBtn.gameObject.SetActive(false);
                realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
                tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;
                TurnNumnerToImage(0, listRealWaitingTmage);
                break;

            case GameMode.huntFriend:
                matching_Ing_Team_New.gameObject.SetActive(true);
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().Init();
                closeBtn.gameObject.SetActive(false);
                realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
                tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;
                TurnNumnerToImage(0, listRealWaitingTmage);
                break;
        }


        Debug.Log(string.Format("expectWaitingTime string time is:{0} need WaitTime Is :{1}  Can ExitTime Limit IS:{2}  GameMode Is",
             expectWaitingTime, waitTime.ToString(), exitTime.ToString(), gameMode.ToString()));

        // With FriendsFightInvite cleared, OnJoinRoomSuccessed takes its random-match branch
        // unless masterFriendsFightInvite is still set.
        PhotonNetworkManager.FriendsFightInvite = false;
        isMatching = true;

        // Connection is requested last, after isMatching and the invite flag are set.
        PhotonNetworkManager.connectMasterServerAdress();
    }

    /// <summary>
    ///     对于图片的计时模式
    /// </summary>
    public void DoPlayTipsAndTimeAnimation(bool isTeam = false)
    {
        if (!isTeam)
        {
            // The float cast keeps the division fractional; integer division would give 1 for both
            // example screens.
            if ((float)Screen.width / Screen.height < 1.55f)
            {
                realWaitingTimeImage.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
                tips_Single.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
            }
            else
            {
                realWaitingTimeImage.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
                tips_Single.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
            }
        }
        else
        {
            if ((float)Screen.width / Screen.height < 1.55f)
            {
                realWaitingTimeImageTeam.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
                tips_Team.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
            }
            else
            {
                realWaitingTimeImageTeam.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
                tips_Team.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
            }
        }
    }

    /// <summary>
    ///     匹配成功,等准备时间开始({successWaitingTime}S)后通知加载界面
    /// </summary>
    public void OnJoinRoomSuccessed()
    {
        if (!PhotonNetworkManager.FriendsFightInvite && !PhotonNetworkManager.masterFriendsFightInvite) // 由主动者发起好友驳回
        {
            GameUtility.GetInstance().DelayTime(successWaitingTime
                , () =>
                {
                    // Checked when the delay ends, so a change to isBackRun during the wait still
                    // stops the load.
                    if (!FindObjectOfType<PhotonNetworkManagerPunBehaviour>().isBackRun)
                    {
                        Debug.Log("\tGamePlayData.GetInstance ().isFirstInGame = true;");
                        GamePlayData.GetInstance().isFirstInGame = true;
                        instance.ShowLoadingScene();
                        LoadingScenesManager.GetInstance.LoadGameScene();
                        if (GamePlayData.GetInstance().GetGameMode() != GameMode.survival)
                        {
                            // A closed room takes no further players from matchmaking while the
                            // game scene loads; survival rooms stay open.
                            PhotonNetwork.room.open = false;
                        }
                    }
                });
        }
        else
        {
            Debug.Log(
                !FindObjectOfType<PhotonNetworkManagerPunBehaviour>().isBackRun +
                "!FindObjectOfType<PhotonNetworkManagerPunBehaviour> ().isBackRun");
            // Two separate SetCustomProperties calls set playerTeam to Team.single and
            // playerTeamIndex to -1 before the game scene loads.
            PhotonPlayer Myself = PhotonNetwork.player;
            Hashtable set = new Hashtable();
            set.Add("playerTeam", Team.single);
            Myself.SetCustomProperties(set);

            Myself = PhotonNetwork.player;
            set = new Hashtable();
            set.Add("playerTeamIndex", -1);
            Myself.SetCustomProperties(set);

            if (GamePlayData.GetInstance().GetGameMode() == GameMode.single ||
                GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
            {
                matchingSuccess.gameObject.SetActive(false);
            }

            // Unlike the first branch, isBackRun is read now, before the delay starts.
            if (!FindObjectOfType<PhotonNetworkManagerPunBehaviour>().isBackRun)
            {
                Debug.Log("\tGamePlayData.GetInstance ().isFirstInGame = true;");
                GameUtility.GetInstance().DelayTime(successWaitingTime
                    , () =>
                    {
                        GamePlayData.GetInstance().isFirstInGame = true;
                        instance.ShowLoadingScene();
                        LoadingScenesManager.GetInstance.LoadGameScene();

                        if (GamePlayData.GetInstance().GetGameMode() != GameMode.survival)
                        {
                            PhotonNetwork.room.open = false;
                        }
                    });
            }
        }

        // Cleared after either branch, so the next join takes the random-match branch unless a
        // flag is set again.
        PhotonNetworkManager.masterFriendsFightInvite = false;
        closeBtn.gameObject.SetActive(false);

        Debug.Log(
            !FindObjectOfType<PhotonNetworkManagerPunBehaviour>().isBackRun +
            "!FindObjectOfType<PhotonNetworkManagerPunBehaviour> ().isBackRun");
    }

    /// <summary>
    ///     单机的退出按钮
    /// </summary>
    private void OnclickClosedBtn()
    {
        ClearCountDown();

        AudioManager.instance.PlayEffect(SoundType.Button);
        if (inLoading)
        {
            inLoading = false;
            matching_singel.gameObject.SetActive(false);
            matching_singel_New.gameObject.SetActive(false);
            matching_SingleInChoose.gameObject.SetActive(true);
            matching_team.gameObject.SetActive(false);
            AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface);
            PhotonNetwork.LeaveRoom();
        }
        else if (!inLoading && !inRoom) //根本没开始匹配那就直接弹框消失了
        {
            UIMainController.GetInstance().Pop();
        }
        else if (inRoom)
        {
            matching_SingleInRoom.gameObject.SetActive(false);
            matching_SingleInChoose.gameObject.SetActive(true);
        }

        // Every branch ends with the button hidden; it reappears only when a restarted counter
        // reaches exitTime or a mode shows it directly.
        closeBtn.SetActive(false);
    }

    /// <summary>
    /// 根据游戏等级去解锁各种模式
    /// </summary>
    void LockTips()
    {
        //团队模式解锁判断
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().teamUnLockLevel)
        {
            customTeamRoom.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            customTeamRoom.transform.GetChild(0).gameObject.SetActive(false);
        }
        customHuntRoom.transform.GetChild(0).gameObject.SetActive(false);

        //单人模式解锁判断
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().singleUnLockLevel)
        {
            customSingleRoom.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            customSingleRoom.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    #endregion


    /// <summary>
    ///     邀请单人房间的点击事件
    /// </summary>
    private void OnClickInviteSingleBtn()
    {
        // The analytics event is sent before the level check, so clicks on a locked mode are
        // counted too.
        DataAnalysisHelper.ClickGameModeStart("个人模式好友对战");
        // Below the unlock level the mode-lock tip is pushed and nothing else changes.
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().singleUnLockLevel)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
            UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().SingleTips();
            return;
        }

        customModelPanel.gameObject.SetActive(false);
        // From here the player becomes room master: the single room panel is shown and marked
        // master, the room id is built, then the connection starts.
        GamePlayData.GetInstance().SetGameMode(GameMode.singleFriend);

        closeBtn.gameObject.SetActive(false);
        matching_singel.gameObject.SetActive(false);
        matching_singel_New.gameObject.SetActive(false);
        matching_SingleInRoom.gameObject.SetActive(true);
        matching_SingleInRoom.GetComponent<MatchingSingleRoom>().Init(true);

        matching_SingleInRoom.GetComponent<MatchingSingleRoom>().setMasterRoom();
        matching_SingleInChoose.gameObject.SetActive(false);

        MatchingSingleRoom.instance.IsRoomMaster = true;
        // The room id joins PlayerID with the server timestamp; the string.Empty between them
        // makes + a string join. Example: PlayerID 42 and timestamp 900 give 42900; the team and
        // hunt buttons append team or hunt, so ids of different modes differ.
        PhotonNetworkManager.friendSingleRoomId = GamePlayData.GetInstance().PlayerID + string.Empty +
                                                  GamePlayData.GetInstance().GetNowTimeStap_Server();


        // Reinitialises the shared PUN behaviour before connecting, as InitMessage does.
        LoadingOnce.pnmpbInstance.Init();
        PhotonNetworkManager.FriendsFightInvite = false;
        //如果直接进入不给好友信息啊
        PhotonNetworkManager.masterFriendsFightInvite = true;
        PhotonNetworkManager.connectMasterServerAdress();
        isMatching = true;

        matching_SingleInRoom.GetComponent<MatchingSingleRoom>().initChatRoom();


    }

    /// <summary>
    ///     邀请团队房间的点击事件
    /// </summary>
    private void OnClickInviteTeamBtn()
    {
        DataAnalysisHelper.ClickGameModeStart("团队模式好友对战");
        Debug.LogError("OnClickInviteTeamBtnOnClickInviteTeamBtn");
        if (GamePlayData.GetInstance().PlayerLevel < GamePlayData.GetInstance().teamUnLockLevel)
        {
            UIMainController.GetInstance().Push(UIType.ModeLockTip);
            UIWindowManager.GetInstance().GetWindow(UIType.ModeLockTip).GetComponent<ModeLockTip>().TeamTips();
            return;
        }
        customModelPanel.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        matching_Ing_Team_New.gameObject.SetActive(false);

        matching_SingleInChoose.gameObject.SetActive(false);
        matching_IngNewRoomTeam.gameObject.SetActive(true);
        matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().Init(true);

        matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().setMasterRoom();


        MatchingTeamRoom.instance.IsRoomMaster = true;
        GamePlayData.GetInstance().SetGameMode(GameMode.teamFriend);
        PhotonNetworkManager.friendTeamRoomId = GamePlayData.GetInstance().PlayerID + string.Empty +
                                                GamePlayData.GetInstance().GetNowTimeStap_Server() + "team";


        LoadingOnce.pnmpbInstance.Init();

        PhotonNetworkManager.FriendsFightInvite = false;
        //如果直接进入不给好友信息啊
        PhotonNetworkManager.masterFriendsFightInvite = true;
        PhotonNetworkManager.connectMasterServerAdress();
        isMatching = true;

        matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().initChatRoom();
    }

    /// <summary>
    ///     邀请狩猎房间的点击事件
    /// </summary>
    private void OnClickInviteHuntBtn()
    {
        DataAnalysisHelper.ClickGameModeStart("狩猎模式好友对战");
        Debug.LogError("OnClickInviteTeamBtnOnClickInviteTeamBtn");
        customModelPanel.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        matching_Ing_Team_New.gameObject.SetActive(false);

        matching_SingleInChoose.gameObject.SetActive(false);
        matching_IngNewRoomTeam.gameObject.SetActive(false);
        Matching_IngHuntRoom.gameObject.SetActive(true);
        Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().Init(true);

        Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().setMasterRoom();


        MatchingHuntRoom.instance.IsRoomMaster = true;
        GamePlayData.GetInstance().SetGameMode(GameMode.huntFriend);
        PhotonNetworkManager.friendHuntRoomId = GamePlayData.GetInstance().PlayerID + string.Empty +
                                                GamePlayData.GetInstance().GetNowTimeStap_Server() + "hunt";


        LoadingOnce.pnmpbInstance.Init();

        PhotonNetworkManager.FriendsFightInvite = false;
        //如果直接进入不给好友信息啊
        PhotonNetworkManager.masterFriendsFightInvite = true;
        PhotonNetworkManager.connectMasterServerAdress();
        isMatching = true;

        Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().initChatRoom();
    }

    /// <summary>
    ///     进入房间 由朋友房间和直接进入房间调用
    /// </summary>
    public void enterFriendRoom(bool isTeamInvite, GameMode gamemode)
    {
        Debug.LogError("enterFriendRoomenterFriendRoomenterFriendRoom");
        if (gamemode == GameMode.singleFriend)
        {
            closeBtn.gameObject.SetActive(false);
            matching_SingleInRoom.SetActive(true);
            matching_SingleInChoose.SetActive(false);
            matching_team.gameObject.SetActive(false);
            customModelPanel.gameObject.SetActive(false);
            GamePlayData.GetInstance().SetGameMode(GameMode.singleFriend);
            matching_SingleInRoom.GetComponent<MatchingSingleRoom>().setNomalRoom();
            matching_SingleInRoom.GetComponent<MatchingSingleRoom>().Init(false);
            matching_SingleInRoom.GetComponent<MatchingSingleRoom>().initChatRoom();
            isMatching = true;
        }
        else if (gamemode == GameMode.huntFriend)
        {
            closeBtn.gameObject.SetActive(false);
            matching_SingleInRoom.SetActive(false);
            matching_SingleInChoose.SetActive(false);
            matching_team.gameObject.SetActive(false);
            customModelPanel.gameObject.SetActive(false);
            matching_IngNewRoomTeam.gameObject.SetActive(false);
            Matching_IngHuntRoom.gameObject.SetActive(true);

            GamePlayData.GetInstance().SetGameMode(GameMode.huntFriend);
            Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().setNomalRoom();
            Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().Init(false);
            Matching_IngHuntRoom.GetComponent<MatchingHuntRoom>().initChatRoom();
        }
        else
        {
            closeBtn.gameObject.SetActive(false);
            matching_team.gameObject.SetActive(true);
            matching_Ing_Team_New.gameObject.SetActive(false);
            matching_SingleInChoose.SetActive(false);
            matching_IngNewRoomTeam.gameObject.SetActive(true);
            customModelPanel.gameObject.SetActive(false);
            Matching_IngHuntRoom.gameObject.SetActive(false);

            GamePlayData.GetInstance().SetGameMode(GameMode.teamFriend);
            matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().setNomalRoom();
            matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().Init(false);
            matching_IngNewRoomTeam.GetComponent<MatchingTeamRoom>().initChatRoom();
        }
    }

    /// <summary>
    /// Writes the team-mode room properties to the current Photon room, so it needs
    /// PhotonNetwork.room to be set, then builds the counter view from the friend list.
    /// </summary>
    public void OnClickStartGame_teamRoom(List<FriendData> fdList)
    {
        PhotonNetwork.room.SetCustomProperties(LoadingOnce.pnmpbInstance.GenerateCustomRoomProperties(GameMode.team));
        DealTimeThings(fdList);
    }

    /// <summary>
    /// Shares InitMessage's counter reset and wait-time draw, but takes the range from
    /// GamePlayData's team entry and keeps the current exitTime. It swaps the team room panel for
    /// the team matching panel filled from fdList and restarts the counter.
    /// </summary>
    private void DealTimeThings(List<FriendData> fdList)
    {
        countDownTime = 0;
        realWaitingTime = string.Empty;
        expectWaitingTime = string.Empty;
        if (allSprite != null) allSprite.Clear();
        allSprite = UIResourceManager.GetInstance().GetMatchingNumberSprite();
        // The +1 makes ShowTimeMax reachable, since the int Random.Range excludes its upper bound.
        waitTime = UnityEngine.Random.Range(GamePlayData.GetInstance().gameMatchData[GameMode.team].ShowTimeMin,
            GamePlayData.GetInstance().gameMatchData[GameMode.team].ShowTimeMax + 1);
        expectWaitingTime = ChangeIntTimeIntoString(waitTime);

        matching_Ing_Team_New.gameObject.SetActive(true);
        matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().InitFriendInvite(fdList);
        realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
        tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;
        matching_IngNewRoomTeam.gameObject.SetActive(false);
        closeBtn.gameObject.SetActive(false);
        StartCoroutine("CountDownCoroutine");
    }

    /// <summary>
    /// Only a non-master player builds the view here, using the friend list that MatchingTeamRoom
    /// returns.
    /// </summary>
    public void OnGameStart_Team_NotMaster(bool isMaster)
    {
        if (!isMaster)
        {
            DealTimeThings(MatchingTeamRoom.instance.DealMatchingThings());
        }
    }

    /// <summary>
    ///     如果是点击的"单元模式"进行界面打开操作
    /// </summary>
    private void OnclickSingleStart()
    {
        DataAnalysisHelper.ClickGameModeStart("个人模式个人匹配");
        // Setting inLoading makes the close button leave the Photon room instead of just popping
        // the window.
        inLoading = true;
        AudioManager.instance.PlayEffect(SoundType.Sound_OnClickSingleOrTeamBtn);
        instance.ShowLoadingScene();
        LoadingScenesManager.GetInstance.LoadGameScene();
    }

    /// <summary>
    ///     团队房间的按钮启动
    /// </summary>
    private void OnclickTeamStart()
    {
        DataAnalysisHelper.ClickGameModeStart("团队模式个人匹配");
        inLoading = true;
        AudioManager.instance.PlayEffect(SoundType.Sound_OnClickSingleOrTeamBtn);
        instance.ShowLoadingScene();
        LoadingScenesManager.GetInstance.LoadGameScene();
    }

    /// <summary>
    ///     在其他地方调用来关闭按钮,用于加载完成进入主界面的时候
    /// </summary>
    public void SetClosedBtnState()
    {
        matching_singel.gameObject.SetActive(false);
        matching_singel_New.gameObject.SetActive(false);
        matching_SingleInRoom.gameObject.SetActive(false);
        matching_SingleInChoose.gameObject.SetActive(false);
        customModelPanel.gameObject.SetActive(false);
        UIMainController.GetInstance().Pop();
    }

    #region 对文字计时的处理

    /// <summary>
    /// Each run waits one second, counts it, shows the close button once countDownTime reaches
    /// exitTime, updates realWaitingTime, then starts a fresh run by name, repeating until it is
    /// stopped. Example: exitTime 30 reveals the button on the 30th tick; exitTime 0 reveals it on
    /// the first.
    /// </summary>
    private IEnumerator CountDownCoroutine()
    {
        yield return new WaitForSeconds(1.0f);
        countDownTime++;
        if (countDownTime >= exitTime)
        {
            closeBtn.gameObject.SetActive(true);
        }
        realWaitingTime = ChangeIntTimeIntoString(countDownTime);
        // Restarting by name keeps each new run stoppable by the string-based StopCoroutine in
        // ClearCountDown.
        StartCoroutine("CountDownCoroutine");
    }

    /// <summary>
    /// StopCoroutine with the name stops every run started under that name on this component; the
    /// counter and both time strings are cleared as well.
    /// </summary>
    private void ClearCountDown()
    {
        countDownTime = 0;
        realWaitingTime = string.Empty;
        expectWaitingTime = string.Empty;
        countDownTime = 0;
        StopCoroutine("CountDownCoroutine");
    }

    #endregion

    #region 窗口的生命周期

    /// <summary>
    /// Enable and enter both hide the loading screen and quit dialog and keep the screen from
    /// sleeping while the window is up.
    /// </summary>
    public override void OnWindowEnable()
    {
        HideLoadingScene();
        quitRoomPanel.gameObject.SetActive(false);
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
    }


    public override void OnWindowEnter()
    {
        HideLoadingScene();
        quitRoomPanel.gameObject.SetActive(false);
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Exit and disable both stop the counter and clear isMatching.
    /// </summary>
    public override void OnWindowExit()
    {
        ClearCountDown();
        isMatching = false;
    }

    public override void OnWindwoDisable()
    {
        ClearCountDown();
        isMatching = false;
    }

    #endregion

    #region 辅助性Ienumrator

    /// <summary>
    /// Formats seconds as MMSS with no separator: minutes get a leading zero below 10, seconds are
    /// always two digits. Example: 75 gives 01 and 15, so 0115; 600 gives 1000; 6000 gives 100
    /// minutes, so 10000.
    /// </summary>
    private string ChangeIntTimeIntoString(int time)
    {
        string returnStr;

        var Sec = 0;
        if (time / 60 > 9)
            returnStr = (time / 60).ToString();
        else
            returnStr = 0 + (time / 60).ToString();
        Sec = time % 60;

        returnStr = returnStr + (Sec / 10).ToString() + (Sec % 10).ToString();

        return returnStr;
    }

    /// <summary>
    /// Writes five slots: thousands digit, hundreds digit, separator sprite 10, tens digit, ones
    /// digit. Example: 1234 shows 1, 2, separator, 3, 4. number/1000 indexes allSprite directly, so
    /// numbers 0 to 9999 map to digit sprites, and allSprite must be loaded before the call.
    /// </summary>
    public void TurnNumnerToImage(int number, List<Image> listImage)
    {
        listImage[0].sprite = allSprite[number / 1000];
        listImage[1].sprite = allSprite[number % 1000 / 100];
        listImage[2].sprite = allSprite[10];
        listImage[3].sprite = allSprite[number % 100 / 10];
        listImage[4].sprite = allSprite[number % 10];
    }

    #endregion
}
