/*
 * Drives the in-match HUD. Each frame it totals every player's hit points per team into fill bars,
 * percentage text and a trailing bar that shrinks toward the live value, and it colours a ping
 * readout from the Photon round-trip time. Awake caches the current mode's game and match data,
 * which Start and Update read. Start finds child widgets by path or name, wires the quit and
 * quit-watch buttons, and publishes the instance. startGame adds each player's role HP bonus to
 * the team totals that become the bar maxima, and the other public methods route banners, player
 * entries, countdowns and flashes to sub-widgets by game mode.
 */
using DG.Tweening;
using BrareRa;
using Peekaboo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game UI manager.
///游戏界面管理器
/// </summary>


public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned near the end of Start, so it is null until this component has started.
    /// </summary>
    public static GameUIManager instance;

    private GameAllotCountTime allotCountTimeScript;

    public GameHintBanner gameHintBanner;

    public ChangeFactionHintBanner changeHintbanner;

    public ChangeFactionHintBanner changeHintbanner_Angle;

    public TeammateInfoSelf teammateInfoSelf;

    public TeammateInfoRival teammateInfoRival;

    public CurrentProp currentProp;

    public Image m_blood;

    private GameObject quitWatchBtn;

    public SpeedUp speedUp;

    public MapName mapName;

    private GameObject quitGame;

    private GameObject quitGamePanel;

    public FlashEffect flashEffect;

    public Image flashBlack;

    private Image teamAtotalHP;  //一级总血量

    private Image teamAtotalHPBack;  //一级总血量残影

    private Text teamAHPText;  //总血量文字

    private Image teamBtotalHP;

    private Image teamBtotalHPBack;

    private Text teamBHPText;

    private Image WifiImage;

    private Text WifiText;


    /// <summary>
    /// Begins as one team's base HP, MaxHp * PlayerNum / 2 (for example 100 * 6 / 2 = 300).
    /// startGame adds role bonuses to it, and Update then lowers it as the trailing value behind
    /// the live bar.
    /// </summary>
    private float currentADuctHp = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp *
        GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].PlayerNum / 2f;


    private float currentBDuctHp = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].MaxHp *
        GamePlayData.GetInstance().gameMatchData[GamePlayData.GetInstance().GetGameMode()].PlayerNum / 2f;


    /// <summary>
    /// Found in Start under "ChangeBodyImage" and shown only while a transform countdown is
    /// running.
    /// </summary>
    [HideInInspector]
    public GameObject polyCountDownTime;

    /// <summary>
    /// 变身
    /// </summary>
    private Text Text_ChangeBody;

    [HideInInspector]
    public Image fullSightImage;

    private bool isGhostedWatch;

    private bool isShowSkillDes;

    public bool IsShowSkillDes
    {
        get { return isShowSkillDes; }
        set { isShowSkillDes = value; }
    }

    private Text mapNameTxt;

    private Image MasterImage;

    /// <summary>
    /// 监控动态变化
    /// </summary>
    /// <value></value>
    public bool ISGhostedWatch
    {
        // Setting true marks the local player as a ghost and turns the main camera gray. Setting
        // false only stores the flag; the filter and the button keep their current state.
        set
        {
            if (value == true)
            {
                //屏幕变灰
                PlayerManager.getInstance().GetSelfPlayer().isGhost = true;
                SurvivalShowGrayCamera();
            }


            isGhostedWatch = value;
            if (isGhostedWatch)
            {
                // While watching, the quit-watch button is offered in every mode except survival.
                if (GamePlayData.GetInstance().GetGameMode() != GameMode.survival)
                {
                    quitWatchBtn.gameObject.SetActive(true);
                }
                else
                {
                    quitWatchBtn.gameObject.SetActive(false);
                }


            }


        }
        get { return isGhostedWatch; }
    }


    /// <summary>
    /// 点击退出按钮。
    /// 普通模式发起从房间退出
    /// 猎人模式，提示玩家被网络错误掉线，点击按钮会判断网络情况，再提示玩家。当网络正常时，会切回正常场景。
    /// </summary>
    private Text tipText;

    private GameMode gameMode;

    private GameData gameData;

    private GameMatchData gameMatchData;

    private void Update()
    {

        // Totals are rebuilt from scratch each frame, and any player whose team is not Team.left
        // counts toward team B.
        teamATotalHpf = 0;
        teamBTotalHpf = 0;

        // teamBtotalHPBack is assigned only in team and teamFriend modes, so other modes skip the
        // HP block and only update the ping and master icon.
        if (teamBtotalHPBack != null)
        {
            foreach (KeyValuePair<int, Player> player in PlayerManager.getInstance().getPlayers())
            {
                if(player.Value.getPlayerTeam() == Team.left)
                {
                    teamATotalHpf += player.Value.getHp();
                }
                else
                {
                    teamBTotalHpf += player.Value.getHp();
                }

            }

            // The percentage is truncated by the int cast, so 149.9 of 300 HP shows "49 %".
            teamAHPText.text = ((int)((teamATotalHpf / maxHpA) * 100)) + " %";
            teamBHPText.text = ((int)((teamBTotalHpf / maxHpB) * 100)) + " %";

            // The exact-full override compares against base team HP without role bonuses, not
            // against maxHpB, and it writes "100%" without a space.
            if ((teamBTotalHpf / (gameData.MaxHp * gameMatchData.PlayerNum / 2f)) == 1f)
            {
                teamBHPText.text = "100%";
            }

            if ((teamATotalHpf / (gameData.MaxHp * gameMatchData.PlayerNum / 2f)) == 1f)
            {
                teamAHPText.text = "100%";
            }

            teamAtotalHP.fillAmount = teamATotalHpf / maxHpA;
            teamBtotalHP.fillAmount = teamBTotalHpf / maxHpB;

            // While the trailing value is above the live total, both it and the back image fall by
            // 20% of the maximum per second (0.2 fill per second). At deltaTime 0.05 that is one
            // percent per frame, so the two stay in step.
            if(currentADuctHp > teamATotalHpf && teamAtotalHP != null)
            {
                currentADuctHp -= (maxHpA / 100 * Time.deltaTime * 20);
                teamAtotalHPBack.fillAmount -= (0.01f * Time.deltaTime * 20);
            }

            if (currentBDuctHp > teamBTotalHpf && teamBtotalHP != null)
            {
                currentBDuctHp -= (maxHpB / 100 * Time.deltaTime * 20);
                teamBtotalHPBack.fillAmount -= (0.01f * Time.deltaTime * 20);
            }
        }

        // Ping under 30 is green, between 30 and 70 exclusive is yellow, and over 70 is red. A
        // ping of exactly 30 or 70 matches no branch, so the previous sprite and colour stay.
        WifiText.text = PhotonNetwork.GetPing() + "ms";
        if (PhotonNetwork.GetPing() > 30 && PhotonNetwork.GetPing() < 70)
        {
            WifiImage.sprite = LoadResourceUtils.wifiYellow;
            WifiText.color = new Color(255 / 255f, 210 / 255f, 0 / 255f, 255 / 255f);
        }

        if (PhotonNetwork.GetPing() > 70)
        {
            WifiImage.sprite = LoadResourceUtils.wifiRed;
            WifiText.color = new Color(255 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
        }
        if (PhotonNetwork.GetPing() < 30)
        {
            WifiImage.sprite = LoadResourceUtils.wifiGreen;
            WifiText.color = new Color(175 / 255f, 240 / 255f, 0 / 255f, 255 / 255f);
        }

        // The master icon is visible only on the Photon master client.
        MasterImage.enabled = PhotonNetwork.isMasterClient;
    }

    void Awake()
    {
        // Cached here, before Start, because Start, Update and the mode checks throughout read
        // these values.
        gameMode = GamePlayData.GetInstance().GetGameMode();
        gameData = GamePlayData.GetInstance().gameData[gameMode];
        gameMatchData = GamePlayData.GetInstance().gameMatchData[gameMode];
    }

    private void Start()
    {
        // Keeps the device screen from dimming during the match.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;  
        flashEffect = GameObject.Find("FlashEffect").gameObject.GetComponent<FlashEffect>();

        // The flash overlay and the team HP widgets exist only in team modes; in other modes these
        // fields stay null.
        if (gameMode == GameMode.team || gameMode == GameMode.teamFriend)
        {
            flashBlack = transform.FindChild("FlashBlack").GetComponent<Image>();
            flashBlack.enabled = false;
            teamAtotalHP = transform.FindChild("TeamA/teamAHP/teamATotalHP").GetComponent<Image>();
            teamBtotalHP = transform.FindChild("TeamB/teamBHP/teamBTotalHP").GetComponent<Image>();
            teamAtotalHPBack = transform.FindChild("TeamA/teamAHP/teamATotalHPBack").GetComponent<Image>();
            teamBtotalHPBack = transform.FindChild("TeamB/teamBHP/teamBTotalHPBack").GetComponent<Image>();
            teamAHPText = transform.FindChild("TeamA/teamAHP/teamAHPText").GetComponent<Text>();
            teamBHPText = transform.FindChild("TeamB/teamBHP/teamBHPText").GetComponent<Text>();
        }
        MasterImage = GameUtility.FindDeepChild<Image>(gameObject, "MasterImage");
        MasterImage.enabled = false;

        WifiImage = GameUtility.FindDeepChild<Image>(gameObject, "WifiImage");
        WifiText = GameUtility.FindDeepChild<Text>(gameObject, "WifiNum");

        // These lookups use fixed child paths, so renaming a child in the prefab breaks Start.
        allotCountTimeScript = transform.FindChild("CountTime").GetComponent<GameAllotCountTime>();
        quitGamePanel = GameUtility.FindDeepChild(gameObject,"QuitGamePanel").gameObject;
        Transform tip = transform.FindChild("QuitGamePanel/QuitGameTip/Text-Tip");
        tipText = tip.GetComponent<Text>();

        quitGame = GameUtility.FindDeepChild(quitGamePanel, "QuitGame").gameObject;
        // The quit panel starts hidden and is opened later by showQuirGame.
        quitGamePanel.SetActive(false);

        EventTriggerListener.Get(quitGame).onClick = delegate (GameObject go, int pos)
        {
            // In hunt mode the button re-checks the network: a response code of 200 reconnects to
            // the game, and anything else shows a retry message. Other modes play a click, load
            // the "UI" scene, quit the game and hide the panel.
            if(gameMode == GameMode.hunt)
            {
                tipText.text = "正在检查网络";
                HttpHelper.checkNetWork(delegate (ResponseData resData) {
                    if (resData.code == 200)
                    {
                        GameManager.getInstance().reConnGame();
                    }
                    else
                    {
                        tipText.text = "连接失败" + "\n" + "请检查你的网络后再次尝试";
                    }
                });
            }
            else
            {
                AudioManager.instance.PlayEffect(SoundType.Button);
                bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
                GameManager.getInstance().quitGame();
                quitGamePanel.SetActive(false);
            }

        };

        quitWatchBtn = GameUtility.FindDeepChild(gameObject, "Button-QuitWatch").gameObject;
        quitWatchBtn.gameObject.SetActive(false);

        // The instance is published only after every widget above has been found.
        instance = this;

        // This must follow the quitWatchBtn lookup above, because the property setter touches that
        // button.
        ISGhostedWatch = false;
        // The guidance tutorial hides the rival panel and the map name; every other mode shows the
        // rival panel.
        if (gameMode == GameMode.guidance)
        {
            teammateInfoRival.gameObject.SetActive(false);
            mapName.gameObject.SetActive(false);
        }
        else
        {
            teammateInfoRival.gameObject.SetActive(true);
        }
        polyCountDownTime = GameUtility.FindDeepChild(gameObject, "ChangeBodyImage").gameObject;
        Text_ChangeBody = GameUtility.FindDeepChild<Text>(polyCountDownTime, "Text_ChangeBody");

        polyCountDownTime.gameObject.SetActive(false);

        // The full-sight image and the map name text are looked up only in hunt mode, which is the
        // only mode where setMapName uses mapNameTxt.
        if (gameMode == GameMode.hunt)
        {
            fullSightImage = GameUtility.FindDeepChild<Image>(gameObject, "FullSight");
            mapNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_MapName");


        }
        EventTriggerListener.OnClickAddListener(quitWatchBtn, OnClickQuitWatch);
    }

    /// <summary>
    /// The guide step picks the dialog. Below 4, it shows the first dialog, reports failure, clears
    /// the guide ID and resets the server step to 0. At step 4 (an int, so exactly 4), it reports
    /// failure and shows the second dialog. At 5 or more, no dialog appears. The prop, rival and
    /// speed-up and map widgets are then disabled in every case.
    /// </summary>
    private void guidance()
    {
        GuidanceManager.init();
        int step = GuidanceManager.GetGuidanceStep();
        if (step < 4)
        {
            UIGameController.GetInstance().Push(UIType.Guidancedialog1);
            DataAnalysisHelper.guidanceFail(GamePlayData.GetInstance().PlayerGuideID);
            GamePlayData.GetInstance().PlayerGuideID = 0;
            HttpHelper.resetStep(0, delegate(ResponseData data) {
            
        });
        }
        else if (step >= 4 && step < 5)
        {
            DataAnalysisHelper.guidanceFail(GamePlayData.GetInstance().PlayerGuideID);
            UIGameController.GetInstance().Push(UIType.Guidancedialog2);
        }
        teammateInfoRival.enabled = false;

        currentProp.enabled = false;

        speedUp.transform.parent.gameObject.SetActive(false);
        mapName.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Set only by startGame; Update divides by them for the fill and the percentage.
    /// </summary>
    private float maxHpA;
    private float maxHpB;
    
    public void startGame()
    {
        // Snapshots experience and level at match start.
        GamePlayData.GetInstance().gameStartExp = GamePlayData.GetInstance().PlayerExp;
        GamePlayData.GetInstance().gameStartLevel = GamePlayData.GetInstance().PlayerLevel;
        GamePlayData.GetInstance().isFromBackApplication = false;
        GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
        if (gameMode == GameMode.guidance)
        {
            guidance();
        }
        speedUp.startGame();

        // Entries with a null player or null player info are skipped. Each remaining player adds
        // the bonus from their role's addInitalHp at their role level to their team's total. For
        // example, a base of 300 plus bonuses of 20 and 30 gives maxHpA = 350. Each call adds the
        // bonuses again.
        foreach (KeyValuePair<int, Player> player in PlayerManager.getInstance().getPlayers())
        {
            if(player.Value != null && player.Value.getPlayerInfo() != null )
            {
                RoleInfo roleInfo = GamePlayData.GetInstance().AllRoleInfoDic[player.Value.getPlayerInfo().selectedPlayerID];

                if(player.Value.getPlayerTeam() == Team.left)
                {
                    Debug.LogWarning("kv.Value.getPlayerInfo().selectedPlayerID"+ player.Value.getPlayerInfo().selectedPlayerID);
                    currentADuctHp += roleInfo.addInitalHp[player.Value.getPlayerInfo().selectedRoleLevel];
                }
                else
                {
                    currentBDuctHp += roleInfo.addInitalHp[player.Value.getPlayerInfo().selectedRoleLevel];
                }
                
            }
        }
        maxHpA = currentADuctHp;
        maxHpB = currentBDuctHp;
    }

    public void showflashEffect(Team team)
    {
        flashEffect.startAnima(team);

    }

    /// <summary>
    /// 切镜头
    /// </summary>
    public void changeShot(float effectTime)
    {
        flashEffect.flashBlackCamera.enabled = true;
        GameUtility.GetInstance().DelayTime(effectTime, () =>
        {
            flashEffect.flashBlackCamera.enabled = false;
        });
    }

    private void OnClickQuitWatch()
    {
        // The settlement window is flagged as opened by quit-watch before it is pushed after a
        // 0.01-second delay.
        UIWindowManager.GetInstance().GetWindow(UIType.Settlement).GetComponent<Settlement>().ClickQuitWatch = true;
        GameUtility.GetInstance().DelayTime(0.01f,()=> {
            UIGameController.GetInstance().Push(UIType.Settlement);
        });
        PlayerManager.getInstance().GetSelfPlayer().joyStick.hiddStaticJoyStickImage = true;
    }
    /// <summary>
    /// 倒计时
    /// </summary>
    public void playerAllotCountTimeAnim()
    {
        // The allot countdown animation runs in every mode except guidance, hunt and single.
        if (gameMode != GameMode.guidance && gameMode != GameMode.hunt && gameMode != GameMode.single)
        {
            allotCountTimeScript.playerCountTimeAnim();
        }
    }

    public void initPlayerInfo(Dictionary<int, Player> players)
    {
        if (gameMode == GameMode.single)
        {
            return;
        }

       
    }


    /// <summary>
    /// 获取变身倒计时
    /// </summary>
    /// <param name="time">Time.</param>
    public void ShowPolymhCountDown(float time)
    {
        // Any running countdown is cancelled first, so a repeat call restarts instead of ticking
        // twice as fast.
        CancelInvoke("CreatePolymhCountDownTime");

        // One second is added to the countdown. For example, time 3 gives 4 seconds, or about 40
        // ticks of 0.1 s, while the truncated label reads 3, 2, 1, then 0.
        CoungDownTime = time + 1;
        totalTime = time + 1;
        polyCountDownTime.gameObject.SetActive(true);
		polyCountDownTime.GetComponentInChildren<Image> ().fillAmount = 1f;
        InvokeRepeating("CreatePolymhCountDownTime",0.1f,0.1f);
    }

    private float CoungDownTime;

    private float totalTime;

    private float teamATotalHpf;

    private float teamBTotalHpf;

    /// <summary>
    /// Runs every 0.1 s through InvokeRepeating. The radial fill is the remaining fraction, and at
    /// zero or below it hides the widget and stops the repeat.
    /// </summary>
    private void CreatePolymhCountDownTime()
    {
        CoungDownTime -= 0.1f;
        polyCountDownTime.transform.GetChild(0).GetComponent<Image>().fillAmount = CoungDownTime / totalTime;
        Text_ChangeBody.text = (int)CoungDownTime + string.Empty;
        if (CoungDownTime <= 0)
        {
            polyCountDownTime.gameObject.SetActive(false);
			polyCountDownTime.GetComponentInChildren<Image> ().fillAmount = 0f;
            CancelInvoke("CreatePolymhCountDownTime");
        }
        
    }

    /// <summary>
    /// 游戏信息栏
    /// </summary>
    /// <param name="playerinfo">Playerinfo.</param>
    public void showGameHintBanner(PlayerInfo playerinfo)
    {
        // In hunt mode the general banner is replaced by the change banner.
        if (gameMode == GameMode.hunt)
        {
            changeGameHintbanner(playerinfo);
        }
        else
        {
            gameHintBanner.Show(playerinfo);
        }
    }

    public void changeGameHintbanner(PlayerInfo playerinfo)
    {
        // In hunt mode an event about the local player, matched by name, shows no banner. Outside
        // hunt mode the banner object is activated first, since Show alone may act on an inactive
        // object.
        if (gameMode == GameMode.hunt && playerinfo.playerName == GamePlayData.GetInstance().PlayerName)
        {
            return ;
        }
        if (gameMode != GameMode.hunt)
        {
            changeHintbanner.gameObject.SetActive(true);
        }
        
            changeHintbanner.Show(playerinfo);
       
    }

    public void changeGameHintbanner(int photondID)
    {
        // Events caused by the local Photon player are not announced on the angle banner.
        if (photondID != PhotonNetwork.player.ID)
        {
            changeHintbanner_Angle.Show(photondID);
        }
    }
    
    public void showPropIcon(string propName)
    {
        currentProp.changeProp(propName);
    }

    /// <summary>
    /// 增加玩家显示
    /// </summary>
    public void addPlayerInfo(Player player)
    {
        Debug.Log(player.getPlayerTeam()+ "player.getPlayerTeam () ");
        // In team modes a player is placed by team, with left going to the self panel. In single
        // modes every player goes to the rival panel, and other modes add nothing.
        switch (gameMode)
        {
            case GameMode.team:
                if (player.getPlayerTeam() == Team.left)
                {
                    teammateInfoSelf.addPlayerInfo(player);
                }
                else
                {
                    teammateInfoRival.addPlayerInfo(player);
                }
                break;
            case GameMode.single:
                teammateInfoRival.addPlayerInfo(player);
                break;
            case GameMode.singleFriend:
                teammateInfoRival.addPlayerInfo(player);
                break;
            case GameMode.teamFriend:
                if (player.getPlayerTeam() == Team.left)
                {
                    teammateInfoSelf.addPlayerInfo(player);
                }
                else
                {
                    teammateInfoRival.addPlayerInfo(player);
                }
                break;
        }
    }

    public void setMapName(string name)
    {
        // Single modes use the map name widget, and hunt mode shows the entry from mapsHunt keyed
        // by the scene name.
        if (gameMode == GameMode.single || gameMode == GameMode.singleFriend)
        {
            mapName.setMapName(name);
        }
        if (gameMode == GameMode.hunt)
        {
            mapNameTxt.text = GamePlayData.GetInstance().mapsHunt[name] + string.Empty;
        }
    }

    /// <summary>
    /// 显示对方总体血量
    /// </summary>
    public void showBlood(bool show)
    {
        // The blood overlay fades in or out over one second through DOTween, and the call is
        // ignored in hunt mode.
        if (gameMode == GameMode.hunt)
        {
            return;
        }
        if (show == true)
        {
            m_blood.DOFade(1, 1f);
        }
        else
        {
            m_blood.DOFade(0, 1f);
        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void showQuirGame()
    {
        // The panel is found in Start, so calls made before then do nothing.
        if (quitGamePanel != null)
        {
            quitGamePanel.SetActive(true);
        }
    }
    /// <summary>
    /// 玩家击倒时
    /// </summary>
    public void addFlash(Team team, int num)
    {
        // Team.left flashes go to the self panel, and every other team goes to the rival panel.
        if (team == Team.left)
        {
            teammateInfoSelf.addFlash(num);
        }
        else
        {
            teammateInfoRival.addFlash(num);
        }
    }
    /// <summary>
    /// 菊花状态清除
    /// </summary>
    public void clearFlash(Team team)
    {
        if (team == Team.left)
        {
            teammateInfoSelf.clearFlash();
        }
        else
        {
            teammateInfoRival.clearFlash();
        }
    }

    /// <summary>
    /// 动态数据改变
    /// </summary>
    /// <param name="smdlist">Smdlist.</param>
    private void SurvivalModeDataChanged(List<SurvivalModeData> smdlist)
    {
        SurvivalPanel.instance.UpdateSurvivalModePlayerData(smdlist);
    }

    public void SurvivalShowGrayCamera()
    {
        // Both gray-camera methods toggle the grayscale filter component on whichever camera is
        // tagged main at call time.
        Camera camera = Camera.main;

        camera.gameObject.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = true;
    }

    public void SurvivalHideGrayCamera()
    {

        Camera camera = Camera.main;
        camera.gameObject.GetComponent<CameraFilterPack_Color_GrayScale>().enabled = false;
    }

    public void ForceOpenExitHuntGamePannel()
    {
        GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
        // Only hunt modes use this. The resurrection countdown coroutine is stopped by name before
        // the panel is activated and shown with an empty message.
        if (gameMode == GameMode.hunt || gameMode == GameMode.huntFriend)
        {
            //停止观察者复活的计时器
            GameUtility.FindDeepChild<PlayerResurrectionPanel>(gameObject, "PlayerResurrectionPanel").StopCoroutine("ResurrectionCountDown");

            PlayerResurrectionPanel script = GameUtility.FindDeepChild<PlayerResurrectionPanel>(gameObject, "PlayerResurrectionPanel");
            script.gameObject.SetActive(true);
            script.Show(string.Empty);
        }
    }
}
