/*
 * Runs the hunt-mode HUD for the local player: the match clock, an animated level and experience
 * bar, the ranking rows, kill notices, day and night announcements, and the resurrection popup.
 * Awake finds every child widget by name, loads the level table from GamePlayData and seeds the
 * bar at level 1. Two sets of level state are kept: beforeLevel and beforeExp are what the bar
 * shows, and nowLevel and nowExp are the latest target. PlayerGameLevel either snaps the bar to
 * the target or starts DynamicsAddGameExp to move it there over frames. Kill notices go through a
 * queue and a timed coroutine that shows the next queued entry when the current one hides.
 */
using DG.Tweening;
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

public class HuntGameModePanel : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake. The nowLevel setter reads it to check isDayComing, so a level change made
	/// before any panel has awoken skips the full-sight update.
	/// </summary>
	public static HuntGameModePanel instance;

	//游戏剩余时间倒计时需要放大的数
	private Text countDownTxt;
	//游戏剩余时间
	private Text gameTimeTxt;
	//玩家在本局游戏的等级
	private Text levelGameTxt;
	//玩家当前经验值占下一等级的百分比 可以认为是百分比
	private Image levelGameSlider;
	//玩家当前等级进度条具体数值
	private Text levelSliderTxt;
	//显示游戏结束时间小于10秒是显示的提示错误的位置
	private Text gameRemainingTimaLessThanTenTips;
	//所有玩家的积分信息
	private List<HuntPlayerItemInfo> huntInfoItemList = new List<HuntPlayerItemInfo>();
	//所有玩家的积分信息排序信息
	public List<HuntInfo> huntModeInfoList = new List<HuntInfo>();
	//所有玩家击杀信息的父类
	private Transform huntItemParent;
	//所有玩家击杀信息的预设
	private GameObject huntInfoItemPrefab;
	[HideInInspector]
	public PlayerResurrectionPanel prpCode;

	//本客户端自己的积分信息
	private HuntPlayerItemInfo selfHuntInfoItem;
	//所有玩家击杀行为的信息面板
	private HuntKillPeopleDialoge huntkillDialoge;
	//玩家击杀信息预设动画播放时间
	private float huntKillDialogAnimationDuration;
	//玩家击杀队列
	public Queue<HuntKillDialogeData> huntKillDataQueue = new Queue<HuntKillDialogeData>();
	//显示玩家击杀信息的时间
	public float showKillDialogeTime = 1.5f;
	//本客户端自己狩猎模式的所有信息
	private HuntInfo selfHuntInfo;
	//当前玩家击杀信息面板展示的数据
	private HuntKillDialogeData nowShowHkpdData;
	//判断玩家击杀信息面板是显示中或者等待显示中
	private bool isShowKillDialoge;
	//通过自己的photonid判断是否是自己
	private int selfPlayerPhotonId;
	/// <summary>
	/// Captured in Awake before DealGameTimeThings runs. That call can already turn the clock red,
	/// so reading the colour afterwards could store red as the normal colour.
	/// </summary>
	private Color oldColor;
	private bool isPlayerUpLevel;
	//玩家当前的经验值
	private float beforeExp; //上个经验
	private int nowExp;      //伤害后
	private int beforeLevel = 1;        //上个等级
	private int nowLevels = 1;      //伤后等级
	//玩家当前等级的
	private int upGradeExp;
	//用来计算升级后多出来的经验值
	private int oldLevel = 1;
	/// <summary>
	/// Measured in experience points per second. Each frame, MoveTowards advances the animated
	/// amount by addOrEduceExpSpeed * Time.deltaTime, so at 60 a gain of 150 takes 2.5 seconds.
	/// </summary>
	[Header("增加或者削减经验的速度")]
	public float addOrEduceExpSpeed = 60f;
	private bool isAddExp;

	//使玩家等级看的到的有效数值
	public int nowLevel
	{
		get
		{
			return nowLevels;
		}
		// The setter also sets the full-sight overlay, but only at night (isDayComing false). At
		// or above the hunt FullSightLevel the overlay is made opaque and the self player's fog
		// image is hidden; below it the overlay is made transparent and the fog is shown. During
		// the day only the stored value changes.
		set
		{
			nowLevels = value;
			if (instance != null && !instance.isDayComing)
			{
				if (nowLevels >= GamePlayData.GetInstance().gameData[GameMode.hunt].FullSightLevel)
				{
					GameUIManager.instance.fullSightImage.color = new Color(1, 1, 1, 1);

					if (selfPlayer != null)
					{
						selfPlayer.HideFogOfWar_Image();
					}
				}
				else
				{
					GameUIManager.instance.fullSightImage.color = new Color(1, 1, 1, 0);

					if (selfPlayer != null)
					{
						selfPlayer.ShowFogOfWar_Image();
					}
				}
			}

		}
	}

	public HuntKillDialogeData NowShowHkpd
	{
		get { return nowShowHkpdData; }
		set { nowShowHkpdData = value; }
	}
	//游戏剩余时间
	private int gameRemainingTime;
	/// <summary>
	/// Every assignment goes through CountDownGameRemainingTime, which re-renders the clock and
	/// reruns the low-time checks. Assigning the same value twice therefore repeats the side
	/// effects, such as the event fired at or below canShowNoLossCard.
	/// </summary>
	public int GameRemainingTime
	{
		get
		{
			return gameRemainingTime;
		}
		set
		{
			gameRemainingTime = value;
			CountDownGameRemainingTime();
		}
	}

	/// <summary>
	/// Makes the countdown particle spawn at most once per panel, even though TimeIntoText runs on
	/// every time update at or below 10 seconds.
	/// </summary>
	private bool isCreateCountDownParticle;

	//安全经验环
	private Image safeExp;
	private Image UnSafeExp;
	//安全经验位置
	private RectTransform safeExpRectTransfrom;
	/// <summary>
	/// Assigned near the end of Awake and read only by changeSafeExp. The other methods read the
	/// level table through GamePlayData directly.
	/// </summary>
	private Dictionary<int, HuntLevelData> huntLevelDataLise;
	//安全经验提示text
	private Text HintText;

	//昼夜切换的字体颜色
	[Header("0是鬼 1是天使 2是普通玩家在黑夜 3是在白天所有的人的提示")]
	public List<string> identifyTipsList = new List<string>();
	//白天鬼或天使的提示
	private Text Text_PlayerIdentifyTips;
	//白天的等级能力提升提示Panel
	private Transform infoTxtPanel;
	private Image Image_Day;
	//夜晚间的等级能力提升提示Panel
	private Image Image_Night;
	private Text Text_Ghost;
	private Text Text_Angle;
	//玩家当前信息提示
	private Text Text_NowLevel;
	private Text Text_NowVisibility;
	private Text Text_NextLevelAddVisibility;
	private Text Text_BeGhostTime;
	private Text Text_NextLevelAddBeGhostTime;
	private Text Text_EnergyAddSpeed;
	private Text Text_NextLevelAddEnergyAddSpeed;
	//白天鬼或天使的提示图标
	private Image Ghost_StatusIcon;
	private Image Angle_StatusIcon;
	//玩家死亡时的排名
	private int dieRank;
	private float levelUpAddVisibility;//玩家在白天升级后的视野加成
	private float levelUpAddRepowerIncrement;//玩家在白天升级后变成鬼的时间加成
	private float levelUpAddBufftimeIncrement;//玩家在白天升级后的能量加成
	//夜幕来了当前等级所对应的视野数值范围
	[HideInInspector]
	public Transform ghostTargetPosition;
	[HideInInspector]
	public Transform angelTargetPosition;
	//隐形状态的进度条
	private int FullSightLevel;

	//白天和黑夜切换
	[HideInInspector]
	public bool isDayComing = true;

	private Peekaboo.Player player;
	/// <summary>
	/// Looks the self player up from PlayerManager the first time one exists and caches it. Until
	/// then it returns null and retries on each read.
	/// </summary>
	public Peekaboo.Player selfPlayer
	{
		get
		{
			if (player == null && PlayerManager.getInstance() != null && PlayerManager.getInstance().GetSelfPlayer() != null)
			{
				player = PlayerManager.getInstance().GetSelfPlayer();
			}
			return player;
		}
	}


	//使玩家不没掉卡牌的层级
	private int fillLevel = 18;

	/// <summary>
	/// Seconds threshold taken from the hunt BanFullExpRebornTime. Once the remaining time is at or
	/// below both this value and 60, TimeIntoText fires the less-than-ten event on every update.
	/// </summary>
	private float canShowNoLossCard;

	/// <summary>
	/// Starts as a single space. AddKillDialogeData replaces it when the local player is the
	/// victim, and ShowPlayerResurrectionPanel passes it to the popup.
	/// </summary>
	private string killerName = " ";
	public string KillerName
	{
		get
		{
			return killerName;
		}
		set
		{
			killerName = value;
		}
	}

	//公布完整排名信息panel
	private CompleteHuntRank completeHuntRank;
	private GameObject Button_CompleteRank;
	private void Awake()
	{
		instance = this;
		gameTimeTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_GameTime");
		levelGameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_PlayerInGameLevel");
		levelGameSlider = GameUtility.FindDeepChild<Image>(gameObject, "Image_PlayerInGameLevelSlider");
		selfHuntInfoItem = GameUtility.FindDeepChild<HuntPlayerItemInfo>(gameObject, "SelfRankItem");
		levelSliderTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_PlayerInGameLevel_Slider");
		huntkillDialoge = GameUtility.FindDeepChild<HuntKillPeopleDialoge>(gameObject, "KillPeopleDialoge");
		huntItemParent = GameUtility.FindDeepChild(gameObject, "RankInfoItemParent");
		gameRemainingTimaLessThanTenTips = GameUtility.FindDeepChild<Text>(gameObject, "Text_GameRemainingTimeTips");
		prpCode = GameUtility.FindDeepChild<PlayerResurrectionPanel>(gameObject, "PlayerResurrectionPanel");
		safeExp = GameUtility.FindDeepChild<Image>(gameObject, "SafeExpImage");
		HintText = GameUtility.FindDeepChild<Text>(safeExp.gameObject, "HintText");
		UnSafeExp = GameUtility.FindDeepChild<Image>(gameObject, "UnSafeExpImage");
		safeExpRectTransfrom = safeExp.GetComponent<RectTransform>();
		oldColor = gameTimeTxt.color;
		//处理游戏的时间长短
		DealGameTimeThings();

		completeHuntRank = GameUtility.FindDeepChild<CompleteHuntRank>(gameObject, "CompleteHuntRank");
		completeHuntRank.gameObject.SetActive(false);
		Button_CompleteRank = GameUtility.FindDeepChild(gameObject, "Button_CompleteRank").gameObject;
		Button_CompleteRank.gameObject.SetActive(false);
		UnSafeExp.enabled = false;
		safeExp.gameObject.SetActive(false);

		selfPlayerPhotonId = PlayerManager.getInstance().GetSelfPhotonID;
		huntInfoItemPrefab = LoadResourceUtils.HuntRankItem;
		huntkillDialoge.gameObject.SetActive(false);
		gameRemainingTimaLessThanTenTips.text = string.Empty;
		// The kill notice wait is derived from the DOTween animation length, so the dead sign
		// appears only after the slide-in has finished.
		huntKillDialogAnimationDuration = huntkillDialoge.GetComponent<DOTweenAnimation>().duration;

		ghostTargetPosition = GameUtility.FindDeepChild(gameObject, "ghostTargetPosition");
		angelTargetPosition = GameUtility.FindDeepChild(gameObject, "angelTargetPosition");
		ghostTargetPosition.SetParent(transform);
		angelTargetPosition.SetParent(transform);

		prpCode.gameObject.SetActive(false);

		// The bar starts at beforeLevel 1 with beforeExp 0, so the fill is 0 and the text reads 0
		// over level 1's required exp.
		upGradeExp = (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel].exp;
		// fillLevel becomes the last key the level dictionary enumerates, and every cap check in
		// this class treats it as the top level. InitInfo runs after this, so DealPlayerLevelText
		// compares against the real cap and not the initial 18.
		fillLevel = GamePlayData.GetInstance().huntLevelDataLise.Keys.Last();
		levelGameTxt.text = "Lv." + 1 + string.Empty;
		levelSliderTxt.text = 0 + "/" + upGradeExp;
		levelGameSlider.fillAmount = beforeExp / upGradeExp;
		EventTriggerListener.OnClickAddListener(Button_CompleteRank, OnClickCompleteRankBtn);
		canShowNoLossCard = GamePlayData.GetInstance().gameData[GameMode.hunt].BanFullExpRebornTime;
		huntLevelDataLise = GamePlayData.GetInstance().huntLevelDataLise;
		// The clock was already rendered inside DealGameTimeThings, but at that point
		// canShowNoLossCard was still 0. This second render rechecks the threshold with the loaded
		// value.
		TimeIntoText();
		InitInfo();
	}


	/// <summary>
	/// Caches the level-info widgets, blanks all their texts and hides the night image and status
	/// icons. It then fills in the level 1 stats. It depends on fillLevel being set first.
	/// </summary>
	void InitInfo()
	{
		infoTxtPanel = GameUtility.FindDeepChild(gameObject, "HuntInfoShow");
		Image_Day = GameUtility.FindDeepChild<Image>(infoTxtPanel.gameObject, "Image_Day");
		Ghost_StatusIcon = GameUtility.FindDeepChild<Image>(infoTxtPanel.gameObject, "Ghost_StatusIcon");
		Angle_StatusIcon = GameUtility.FindDeepChild<Image>(infoTxtPanel.gameObject, "Angle_StatusIcon");
		Image_Night = GameUtility.FindDeepChild<Image>(infoTxtPanel.gameObject, "Image_Night");
		Text_Ghost = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_Ghost");
		Text_Angle = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_Angle");
		Text_NowVisibility = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_NowVisibility");
		Text_NextLevelAddVisibility = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_NextLevelAddVisibility");
		Text_BeGhostTime = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_BeGhostTime");
		Text_NextLevelAddBeGhostTime = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_NextLevelAddBeGhostTime");
		Text_EnergyAddSpeed = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_EnergyAddSpeed");
		Text_NextLevelAddEnergyAddSpeed = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_NextLevelAddEnergyAddSpeed");
		Text_PlayerIdentifyTips = GameUtility.FindDeepChild<Text>(gameObject, "Text_PlayerIdentifyTips");
		Text_NowLevel = GameUtility.FindDeepChild<Text>(infoTxtPanel.gameObject, "Text_NowLevel");
		Image_Night.gameObject.SetActive(false);
		Ghost_StatusIcon.gameObject.SetActive(false);
		Angle_StatusIcon.gameObject.SetActive(false);
		Text_Ghost.text = string.Empty;
		Text_Angle.text = string.Empty;
		Text_NowVisibility.text = string.Empty;
		Text_NextLevelAddVisibility.text = string.Empty;
		Text_BeGhostTime.text = string.Empty;
		Text_NextLevelAddBeGhostTime.text = string.Empty;
		Text_EnergyAddSpeed.text = string.Empty;
		Text_NextLevelAddEnergyAddSpeed.text = string.Empty;
		Text_PlayerIdentifyTips.text = string.Empty;
		Text_NowLevel.text = string.Empty;
		FullSightLevel = GamePlayData.GetInstance().gameData[GameMode.hunt].FullSightLevel;
		DealPlayerLevelText(1);
	}
	/// <summary>
	/// Chooses the match length. When guidance is needed, guide steps up to 6 use guidance entry 1
	/// and later steps use entry 2; otherwise the hunt match GameTime is used.
	/// </summary>
	void DealGameTimeThings()
	{


		if (GamePlayData.GetInstance().IsNeedGuidanced)
		{
			if (GamePlayData.GetInstance().PlayerGuideID <= 6)
			{
				GameRemainingTime = (int)GamePlayData.GetInstance().guidanceDataDic[1].game_time;
			}
			else
			{
				GameRemainingTime = (int)GamePlayData.GetInstance().guidanceDataDic[2].game_time;
			}
		}
		else
		{
			GameRemainingTime = GamePlayData.GetInstance().gameMatchData[GameMode.hunt].GameTime;
		}
	}

	/// <summary>
	/// 从gameresult里获取短线重连的
	/// </summary>
	public void PlayerGameLevel(int nowlevel, int nowexp, bool isNoLoss = false)
	{
		// Reconciles the bar with a reported level and exp, after first refreshing the stat texts
		// for the reported level. A no-loss report snaps the bar to the values and spends a
		// resurrection card. A report below the current target snaps the bar down. Anything else
		// moves the target up and animates toward it.
		DealPlayerLevelText(nowlevel);
		if (isNoLoss)   //判断玩家是保命卡的行为是满级满经验  初步回到等级零经验处 不退回经验环
		{
			isNoLoss = false;
			// Setting nowLevel here also runs the full-sight check. nowExp is not updated in this
			// branch, so later comparisons still use the previous target exp.
			nowLevel = nowlevel;
			//经验状态的改变
			beforeExp = nowexp;
			beforeLevel = nowLevel;
			//后台要求保命卡处理  使其缩经验环并且只变等级和击杀提示
			upGradeExp = (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel].exp;
			//改变玩家经验状态以及经验的slider  文字模块
			levelGameSlider.fillAmount = beforeExp / upGradeExp;
			levelGameTxt.text = "Lv." + beforeLevel + string.Empty;
			//玩家具体数值
			levelSliderTxt.text = beforeExp + "/" + upGradeExp;
			//玩家走路声音降低
			PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().CurrentLevel = beforeLevel;
			//刷新背包数据
			BrareRa.HttpHelper.UseResurrectionCard((BrareRa.ResponseData r_data) =>
			{
				// Only response code 301 reloads the knapsack from data["knapsack"]; any other
				// code is ignored.
				if (r_data.code == 301)
				{
					string gameJsonReulst = (string)r_data.data["knapsack"];
					GamePlayData.GetInstance().DealKnapsackInfoMessage(gameJsonReulst);
				}
			});
		}
		else
		{
			//是否退回上一环境经验环的判断
			bool isOldState = false;
			//自己的等级过高或等级相同经验过低都退回
			if (nowlevel < nowLevel || (nowlevel == nowLevel && nowexp < nowExp))
			{
				isOldState = true;
				// Stopping by string name only affects coroutines started with the string
				// overload, which is how DynamicsAddGameExp is started below.
				StopCoroutine("DynamicsAddGameExp");
				nowLevel = nowlevel;
				nowExp = nowexp;
				//经验状态的改变
				beforeExp = nowexp;
				beforeLevel = nowLevel;
				upGradeExp = (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel].exp;
				//改变玩家经验状态以及经验的slider  文字模块

				levelGameSlider.fillAmount = beforeExp / upGradeExp;
				levelGameTxt.text = "Lv." + beforeLevel + string.Empty;
				//玩家具体数值
				levelSliderTxt.text = beforeExp + "/" + upGradeExp;
				//玩家走路声音降低
				PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().CurrentLevel = beforeLevel;

			}


			if (!isOldState)
			{
				if (nowlevel > nowLevel || (nowlevel == nowLevel && nowexp >= nowExp))
				{
					if (nowlevel > nowLevel)
					{
						// LevelUp is called once per report, however many levels the report jumps.
						PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().LevelUp();
					}
					// Records the bar level before the new target, so the GetLevelUpAdd methods
					// return the stat change from here to nowLevel. For example, a bar at Lv3 and
					// a report of Lv5 gives table[5] minus table[3].
					oldLevel = beforeLevel;
					nowLevel = nowlevel;
					nowExp = nowexp;
					// Once the bar has reached fillLevel, no new animation starts. Otherwise both
					// coroutines are stopped before restarting, so only one coroutine moves
					// beforeExp at a time.
					if (beforeLevel < fillLevel)       //保证满了之后  经验环不再动
					{
						StopCoroutine("DynamicsEduceGameExp");
						StopCoroutine("DynamicsAddGameExp");
						StartCoroutine("DynamicsAddGameExp");
					}

				}
			}


		}
	}


	//改变安全经验线
	void changeSafeExp(int nowLevel, int nowExp)
	{
		if (nowLevel == 1)
		{
			safeExp.gameObject.SetActive(false);
			UnSafeExp.enabled = false;
		}
		else
		{
			safeExp.gameObject.SetActive(true);
		}
		if (nowExp < huntLevelDataLise[nowLevel].safeExp)
		{
			safeExp.sprite = LoadResourceUtils.unSafeExp;
			HintText.color = Color.red;
			HintText.text = "等级保护未开启";
		}
		else
		{
			safeExp.sprite = LoadResourceUtils.safeExp;
			HintText.color = Color.green;
			HintText.text = "等级保护已开启";
		}

		Debug.Log((huntLevelDataLise[nowLevel].safeExp / huntLevelDataLise[nowLevel].exp) * safeExpRectTransfrom.parent.GetComponent<RectTransform>().rect.width + "huntLevelDataLise[nowLevel].safeExp/huntLevelDataLise[nowLevel].exp *safeExpRectTransfrom.parent.GetComponent<RectTransform>().rect.width");
		safeExpRectTransfrom.anchoredPosition = new Vector2((huntLevelDataLise[nowLevel].safeExp / huntLevelDataLise[nowLevel].exp) * safeExpRectTransfrom.parent.GetComponent<RectTransform>().rect.width, safeExpRectTransfrom.anchoredPosition.y);
	}

	//减少玩家本局游戏的经验值
	IEnumerator DynamicsEduceGameExp()
	{
		// educeTotal is the total exp to remove across levels. Example: the bar is at Lv4 with 20,
		// the target is Lv2 with 50, and the table gives Lv3 = 100 and Lv2 = 80. That yields 20 +
		// 100 + (80 - 50) = 150.
		float middle = 0f;//间值 用来做插值运算使用
		float educeTotal = 0f;//计算减少的经验总值
		if (nowLevel < beforeLevel)
		{
			if (beforeLevel - nowLevel > 1) //玩家的等级之间相差
			{
				int index = beforeLevel - nowLevel;
				educeTotal = (int)beforeExp;//当前等级经验环的经验值
				for (int i = 1; i < index; i++)
				{
					educeTotal += (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel - i].exp;
				}
				educeTotal += (int)GamePlayData.GetInstance().huntLevelDataLise[nowLevel].exp - nowExp;

			}
			else
			{
				educeTotal += (int)GamePlayData.GetInstance().huntLevelDataLise[nowLevel].exp - nowExp + beforeExp;


			}
		}
		else
		{
			educeTotal = -nowExp + beforeExp;
		}
		float middleBefore = beforeExp;
		//等级之间之间的判断
		while (beforeLevel >= nowLevel && (int)middle != educeTotal)
		{
			// The removed amount moves toward educeTotal and is subtracted from the starting
			// value. When the shown value reaches zero, the bar drops one level, refills, and the
			// lower level's requirement is added to middleBefore so later frames subtract from the
			// new bar.
			middle = Mathf.MoveTowards(middle, educeTotal, addOrEduceExpSpeed * Time.deltaTime);
			beforeExp = middleBefore - middle;

			if (beforeExp <= 0) //判断玩家经验为0 则开始等级减少  levelSlider开始重置
			{
				beforeLevel--;
				beforeExp = upGradeExp;
				upGradeExp = (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel].exp;
				middleBefore = middleBefore + upGradeExp;
				levelSliderTxt.text = (int)beforeExp + "/" + upGradeExp;
				levelGameSlider.fillAmount = beforeExp / upGradeExp;
				PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().CurrentLevel = beforeLevel;
				levelGameTxt.text = "Lv." + beforeLevel + string.Empty;
			}
			else
			{
				levelSliderTxt.text = (int)beforeExp + "/" + upGradeExp;
				levelGameSlider.fillAmount = beforeExp / upGradeExp;
			}

			yield return 0;
		}
	}

	//增加玩家本局游戏的经验值
	IEnumerator DynamicsAddGameExp()
	{
		// addTotal is the total exp to add across levels. Example: the bar is at Lv2 with 30 of
		// 80, the target is Lv4 with 10, and Lv3 needs 100. That gives (80 - 30) + 100 + 10 = 160.
		float middle = 0f;//间值 用来做插值运算使用
		int addTotal = 0;//增加玩家等级和经验时，后至前的经验差值 处理杀一个人升级到玩家等级上限的情况
		if (nowLevel > beforeLevel)
		{
			if (nowLevel - beforeLevel > 1)
			{
				int index = nowLevel - beforeLevel;
				addTotal = upGradeExp - (int)beforeExp;
				for (int i = 1; i < index; i++)
				{
					addTotal += (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel + i].exp;

				}
				addTotal += nowExp;

			}
			else
			{
				addTotal = upGradeExp - (int)beforeExp + nowExp;
			}

		}
		else
		{
			addTotal = nowExp - (int)beforeExp;
		}

		levelGameSlider.fillAmount = beforeExp / upGradeExp;

		int upGradeLevelBeforeLevelExp = 0;//升一级崩出的经验
		float middleBefore = beforeExp;
		//等级之间的小于增加比例前必须先判断
		while (nowLevel >= beforeLevel && (int)middle != addTotal)
		{
			middle = Mathf.MoveTowards(middle, addTotal, addOrEduceExpSpeed * Time.deltaTime);
			// upGradeLevelBeforeLevelExp accumulates the requirements of the levels already
			// crossed. Tracing the example: at middle 50 the value reaches 80, so the bar becomes
			// Lv3 and the offset becomes 80. At middle 150 the value reaches 100, so the bar
			// becomes Lv4 and the offset becomes 180. At 160 the bar ends at 160 - 180 + 30 = 10.
			beforeExp = middle - upGradeLevelBeforeLevelExp + middleBefore;
			if (beforeExp >= upGradeExp)
			{
				beforeLevel++;
				beforeExp = 0;
				// The requirement being added is the level just completed, because upGradeExp is
				// reassigned only on the next line.
				upGradeLevelBeforeLevelExp += upGradeExp;
				upGradeExp = (int)GamePlayData.GetInstance().huntLevelDataLise[beforeLevel].exp;
				// On reaching the top level, the bar is drawn full with the max-level text instead
				// of numbers.
				if (beforeLevel >= fillLevel)
				{
					levelSliderTxt.text = "已满级";
					levelGameSlider.fillAmount = 1;
				}
				else
				{

					levelSliderTxt.text = (int)beforeExp + "/" + upGradeExp;
					levelGameSlider.fillAmount = beforeExp / upGradeExp;
				}
				//玩家走路声音放大
				PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().CurrentLevel = beforeLevel;
				levelGameTxt.text = "Lv." + beforeLevel + string.Empty;
			}
			else
			{
				levelSliderTxt.text = (int)beforeExp + "/" + upGradeExp;
				levelGameSlider.fillAmount = beforeExp / upGradeExp;
			}

			yield return 0;

		}

	}
	//设置玩家击杀狩猎全部信息
	public void SetHuntModeInfoList(List<HuntInfo> huntmodeInfoList)
	{
		// Stores the caller's list itself, not a copy. If no entry matches the local photon id,
		// selfHuntInfo keeps its previous value, which ShowPlayerResurrectionPanel later reads for
		// the rank.
		huntModeInfoList = huntmodeInfoList;
		UpdateHuntModeInfoList(huntModeInfoList);

		//得到自己的信思
		foreach (HuntInfo hmi in huntModeInfoList)
		{
			if (hmi.photonId == PlayerManager.getInstance().GetSelfPhotonID)
			{
				selfHuntInfo = hmi;
				selfHuntInfoItem.Init(selfHuntInfo, true);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the same list instance SetHuntModeInfoList stored, so callers share it with this
	/// panel.
	/// </summary>
	public List<HuntInfo> GetHuntModeInfoList()
	{
		return huntModeInfoList;
	}

	//点击按钮以后开展完整 排名信息
	void OnClickCompleteRankBtn()
	{
		completeHuntRank.gameObject.SetActive(true);
		completeHuntRank.UpdateHuntRankListInfo(huntModeInfoList);
	}

	/// <summary>
	/// Pools the ranking rows: it only instantiates the rows it lacks and never destroys any. For
	/// example, with 6 existing rows and 4 entries, rows 5 and 6 are hidden. Each entry's speaking
	/// flag is recomputed from VoiceChatControl's speaker list by nickname and written onto the
	/// HuntInfo object itself.
	/// </summary>
	private void UpdateHuntModeInfoList(List<HuntInfo> listInfo)
	{
		Button_CompleteRank.gameObject.SetActive(true);
		int huntModeInfoListCount = listInfo.Count;
		int infoItemCount = huntInfoItemList.Count;
		if (huntInfoItemPrefab == null) huntInfoItemPrefab = LoadResourceUtils.HuntRankItem;
		if (huntModeInfoListCount > infoItemCount)
		{
			for (int i = infoItemCount; i < huntModeInfoListCount; i++)
			{
				// The row is instantiated under huntItemParent, and its local transform is reset
				// so it sits at the parent's origin with unit scale.
				GameObject go = Instantiate(huntInfoItemPrefab.gameObject, Vector3.zero, Quaternion.identity, huntItemParent) as GameObject;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				go.transform.localEulerAngles = Vector3.zero;
				HuntPlayerItemInfo item = go.GetComponent<HuntPlayerItemInfo>();
				huntInfoItemList.Add(item);
			}
		}

		int index = 0;
		foreach (HuntPlayerItemInfo hIInfo in huntInfoItemList)
		{
			if (index < huntModeInfoListCount)
			{
				listInfo[index].isPlayerSpeaking = false;
				if (VoiceChatControl.instance != null)
				{
					if (VoiceChatControl.instance.speakerList.Contains(listInfo[index].nickName))
					{
						listInfo[index].isPlayerSpeaking = true;
					}
				}
				hIInfo.gameObject.SetActive(true);
				hIInfo.Init(listInfo[index], false);
			}
			else
			{
				hIInfo.gameObject.SetActive(false);
			}
			index++;
		}

	}

	//添加击杀信息
	public void AddKillDialogeData(HuntKillDialogeData hkdd)
	{

		// When the victim on the right side is the local player, the killer on the left side is
		// remembered for the resurrection popup.
		if (hkdd.rightPlayerNickName == GamePlayData.GetInstance().PlayerName)
		{
			KillerName = hkdd.leftNickName;
		}
		huntKillDataQueue.Enqueue(hkdd);
		// ShowKillDialoge is called on every add, so it dequeues at once and restarts the hide
		// timer. A notice already on screen is replaced immediately rather than waiting its turn.
		ShowKillDialoge();
	}

	//显示击杀信息
	private void ShowKillDialoge()
	{
		// Each notice's hide coroutine calls back here, so the queue drains one entry per
		// showKillDialogeTime. When the queue is empty the showing flag is cleared.
		if (huntKillDataQueue.Count > 0)
		{
			HuntKillDialogeData hkpd = huntKillDataQueue.Dequeue();
			huntkillDialoge.gameObject.SetActive(true);
			huntkillDialoge.Init(hkpd);
			huntkillDialoge.HideDeadSign();
			isShowKillDialoge = true;
			// Replays the entry tween from the start. The hide coroutine is stopped before
			// restarting, so only one timer hides the panel.
			huntkillDialoge.gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
			StopCoroutine("HuntKillDialogeShowAndHide");
			StartCoroutine("HuntKillDialogeShowAndHide");
		}
		else
		{
			isShowKillDialoge = false;
		}
	}

	//隐藏击杀信息，
	IEnumerator HuntKillDialogeShowAndHide()
	{
		// Example: with an animation of 0.5 s and showKillDialogeTime of 1.5 s, the dead sign
		// appears at 0.5 s and the notice hides at 1.5 s.
		yield return new WaitForSeconds(huntKillDialogAnimationDuration);
		huntkillDialoge.ShowDeadSign();
		yield return new WaitForSeconds(showKillDialogeTime - huntKillDialogAnimationDuration);
		huntkillDialoge.gameObject.SetActive(false);

		isShowKillDialoge = false;
		//继续下一个击碎信息
		ShowKillDialoge();
	}

	//游戏剩余时间变化
	private void CountDownGameRemainingTime()
	{

		TimeIntoText();
	}

	//将游戏可变游戏界面服务器返回的时间值转化为分秒
	private void TimeIntoText()
	{
		// Integer seconds are split into two-digit minutes and seconds: 125 becomes 02:05 and 605
		// becomes 10:05. Negative remainders are clamped to 0 seconds, so -5 shows 00:00.
		int minutes = Mathf.FloorToInt(gameRemainingTime / 60);
		int second = Mathf.FloorToInt(gameRemainingTime % 60);
		if (second <= 0) second = 0;
		string str = string.Empty;
		if ((minutes / 10) >= 1)
		{
			str += minutes.ToString();
		}
		else
		{
			str = str + "0" + minutes.ToString();
		}

		if ((second / 10) >= 1)
		{
			str = str + ":" + second.ToString();
		}
		else
		{
			str = str + ":0" + second.ToString();
		}
		gameTimeTxt.text = str;

		// At or below 60 s the clock is red. At or below 10 s the particle spawns once. At or
		// below canShowNoLossCard the event fires on every update. The tips text is cleared only
		// while more than 60 s remain.
		if (gameRemainingTime <= 60)
		{
			gameTimeTxt.color = Color.red;
			if (gameRemainingTime <= 10 && !isCreateCountDownParticle)
			{
				isCreateCountDownParticle = true;
				GameObject go = Instantiate(LoadResourceUtils.CountDownParticle, Vector3.zero, Quaternion.identity, transform) as GameObject;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
			}

			/////玩家死亡时是否能复活的判断
			//显示预警信息提示
			if (gameRemainingTime <= canShowNoLossCard)
			{
				EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_huntGameMode_gameTime_lessThan_ten");
			}
		}
		else
		{
			gameTimeTxt.color = oldColor;
			gameRemainingTimaLessThanTenTips.text = string.Empty;
		}
	}
	/// <summary>
	/// 本地玩家死亡时候弹窗出来
	/// </summary>
	public void HuntModeRenegingResultData(GameResultData self)
	{
		// Hands the result data to the popup and raises the depth of the camera on the scene
		// object named FlashEffectCamera. That object must exist with a Camera component.
		prpCode.OnRecieveResultData(self);
		Camera cmr = UnityEngine.GameObject.Find("FlashEffectCamera").GetComponent<Camera>();
		cmr.depth = 1;
	}

	//本机玩家死亡后检测能否复活
	private static BrareRa.ResponseCallback aad;
	public void ShowPlayerResurrectionPanel()
	{

		// Shows the popup with the remembered killer name. dieRank is a snapshot of
		// selfHuntInfo.rank, so SetHuntModeInfoList must already have found the local entry.
		prpCode.gameObject.SetActive(true);
		prpCode.Show(KillerName);
		dieRank = selfHuntInfo.rank;

		if (selfPlayer != null)
		{
			selfPlayer.HideFogOfWar_Image();
		}
		DataAnalysisHelper.HuntModeData("狩猎模式游戏数据", "玩家死亡");
	}
	//隐藏野蛮人死亡后留下的panel  面板
	public void HidePlayerResurrectionPanel(bool isShowFog = true)
	{
		// At or above FullSightLevel the overlay is made opaque only when isShowFog is true and it
		// is night; otherwise it is cleared.
		if (nowLevel >= FullSightLevel)
		{
			GameUIManager.instance.fullSightImage.color = isShowFog && !isDayComing ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);

		}
		else
		{
			// Below that level, the fog image is shown only when isShowFog is true and it is
			// night. Passing false, or calling during the day, leaves the fog untouched.
			if (!((selfPlayer != null) && (isShowFog == false || isDayComing)))
			{
				if (selfPlayer != null)
				{
					selfPlayer.ShowFogOfWar_Image();
				}
			}
		}

		PlayerManager.getInstance().GetSelfPlayer().getPlayerLevel().LevelChange();
		prpCode.gameObject.SetActive(false);
	}

	//宣布玩家是鬼
	public void PlayerBeGhost(int photonId)
	{
		// The local player gets tip 0 and everyone else gets tip 2. DayComing reads index 3, so
		// identifyTipsList needs at least four entries. The ghost's name and icon appear only if
		// PlayerManager still holds that player with a live object.
		if (photonId == PhotonNetwork.player.ID)
		{
			Text_PlayerIdentifyTips.text = identifyTipsList[0];
		}
		else Text_PlayerIdentifyTips.text = identifyTipsList[2];

		if (PlayerManager.getInstance().getPlayers().ContainsKey(photonId) && PlayerManager.getInstance().getPlayers()[photonId] != null && PlayerManager.getInstance().getPlayers()[photonId].gameObject != null)
		{
			Text_Ghost.text = PlayerManager.getInstance().getPlayers()[photonId].playerName.text;
			Ghost_StatusIcon.gameObject.SetActive(true);
			Ghost_StatusIcon.GetComponent<DOTweenAnimation>().DORestart(false);
		}
	}

	//宣布玩家是天使
	public void PlayerBeAngel(int photonId)
	{
		// Only the local player's tip text changes; other clients keep their current tip. The
		// name, icon, banner and angel particle all require the player to be present in
		// PlayerManager.
		if (photonId == PhotonNetwork.player.ID)
		{
			Text_PlayerIdentifyTips.text = identifyTipsList[1];
		}

		if (PlayerManager.getInstance().getPlayers().ContainsKey(photonId) && PlayerManager.getInstance().getPlayers()[photonId] != null && PlayerManager.getInstance().getPlayers()[photonId].gameObject != null)
		{
			Text_Angle.text = PlayerManager.getInstance().getPlayers()[photonId].playerName.text;
			Angle_StatusIcon.gameObject.SetActive(true);
			Angle_StatusIcon.GetComponent<DOTweenAnimation>().DORestart(false);
			GameUIManager.instance.changeGameHintbanner(photonId);
			PlayerManager.getInstance().getPlayers()[photonId].CreateGameParticle(LoadResourceUtils.TurnIntoAngel, false, null);
		}
	}

	//白天到了
	public void DayComing()
	{
		// Resets the day view: hides and pauses both status icons, shows tip 3, and puts the
		// placeholder text back for both names.
		Image_Night.gameObject.SetActive(false);
		Image_Day.gameObject.SetActive(true);
		Ghost_StatusIcon.gameObject.SetActive(false);
		Angle_StatusIcon.gameObject.SetActive(false);
		Ghost_StatusIcon.GetComponent<DOTweenAnimation>().DOPause();
		Angle_StatusIcon.GetComponent<DOTweenAnimation>().DOPause();
		Text_PlayerIdentifyTips.text = identifyTipsList[3];
		Text_Ghost.text = "暂未出现";
		Text_Angle.text = "暂未出现";

	}
	//夜幕来了
	public void NightComing()
	{
		// Only the angel name is reset here; the ghost text keeps whatever was shown before.
		Image_Night.gameObject.SetActive(true);
		Image_Day.gameObject.SetActive(false);
		Text_Angle.text = "暂未出现";

	}

	//设置玩家等级信息文本
	public void DealPlayerLevelText(int Level)
	{

		// A level above fillLevel leaves every text unchanged. At fillLevel the next-level fields
		// show the max-level text. Differences are taken with Math.Abs, so a stat that drops
		// between levels still shows with a plus sign.
		if (Level <= fillLevel)
		{
			Text_NowLevel.text = "Lv." + Level + string.Empty;
			Text_NowVisibility.text = VisibilityChange(GamePlayData.GetInstance().huntLevelDataLise[Level].visibility);
			Text_BeGhostTime.text = GamePlayData.GetInstance().huntLevelDataLise[Level].repowerIncrement + "s";
			Text_EnergyAddSpeed.text = GamePlayData.GetInstance().huntLevelDataLise[Level].bufftimeIncrement + "/s";
			if (Level + 1 <= fillLevel)
			{
				Text_NextLevelAddVisibility.text = "+ " + VisibilityChange(Math.Abs(GamePlayData.GetInstance().huntLevelDataLise[Level + 1].visibility - GamePlayData.GetInstance().huntLevelDataLise[Level].visibility));
				Text_NextLevelAddBeGhostTime.text = "+ " + Math.Abs(GamePlayData.GetInstance().huntLevelDataLise[Level + 1].repowerIncrement - GamePlayData.GetInstance().huntLevelDataLise[Level].repowerIncrement) + "s";
				Text_NextLevelAddEnergyAddSpeed.text = "+ " + Math.Abs(GamePlayData.GetInstance().huntLevelDataLise[Level + 1].bufftimeIncrement - GamePlayData.GetInstance().huntLevelDataLise[Level].bufftimeIncrement) + "/s";
			}
			else
			{
				Text_NextLevelAddVisibility.text = "已满级";
				Text_NextLevelAddBeGhostTime.text = "已满级";
				Text_NextLevelAddEnergyAddSpeed.text = "已满级";
			}
		}
	}

	//视野改变
	string VisibilityChange(float visibility)
	{
		// Divides by 100 and keeps one decimal only when the fractional part exceeds 0.1. For
		// example, 650 gives 6.5m, while 600 and 605 both give 6m.
		string str = string.Empty;
		if ((float)(visibility / 100) > (int)(visibility / 100) + 0.1f)
		{
			str = (visibility / 100).ToString("F1");
		}
		else
		{
			str = (visibility / 100).ToString("F0");
		}
		return str + "m";

	}

	//获取地图视野
	public float GetLevelUpAddVisibility()
	{
		int Level = nowLevel;
		// The visibility difference from oldLevel to nowLevel is divided by 100 like the displayed
		// value; the other two getters return raw table differences.
		levelUpAddVisibility = (GamePlayData.GetInstance().huntLevelDataLise[Level].visibility - GamePlayData.GetInstance().huntLevelDataLise[oldLevel].visibility) / 100;
		return levelUpAddVisibility;
	}
	//获取变成鬼的时间
	public float GetLevelUpAddRepowerIncrement()
	{
		int Level = nowLevel;
		levelUpAddRepowerIncrement = (GamePlayData.GetInstance().huntLevelDataLise[Level].repowerIncrement - GamePlayData.GetInstance().huntLevelDataLise[oldLevel].repowerIncrement) ;
		return levelUpAddRepowerIncrement;
	}
	//获取能量增加速度
	public float GetLevelUpAddBufftimeIncrement()
	{
		int Level = nowLevel;
		levelUpAddBufftimeIncrement = GamePlayData.GetInstance().huntLevelDataLise[Level].bufftimeIncrement - GamePlayData.GetInstance().huntLevelDataLise[oldLevel].bufftimeIncrement;
		return levelUpAddBufftimeIncrement;
	}
	//获取死亡时的排名
	public int GetDieRank()
	{
		// Holds the rank captured when the popup was shown, not the current rank.
		return dieRank;
	}
}
