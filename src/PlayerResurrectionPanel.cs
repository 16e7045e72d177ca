/*
 * Runs the hunt-mode death screen: it shows who killed the player and counts down to an automatic
 * ordinary resurrection. It also offers a card-based resurrection, which either uses an owned card
 * or opens a diamond purchase dialog, and a return-to-main flow with a confirmation panel. The
 * countdown is a coroutine started and stopped by name, so each dialog that opens pauses it and
 * closing resumes it from the current resurrectionTime field. Show must run first, because it
 * captures playerPhotonId and resets the counter. When result data arrives, the settlement panel
 * takes over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerResurrectionPanel : MonoBehaviour,EventListener
{
	
	/// <summary>
	/// Overwritten from time in every Show call; the coroutine decrements it, so after a pause it
	/// resumes where it stopped instead of restarting.
	/// </summary>
	public int resurrectionTime = 10;
	private GameObject returnMainPanelBtn;
	private GameObject commonResurrectionBtn;
	private GameObject noDestructiveResurrectionBtn;
	private Text Text_KillerName;
	private GameObject sureReturnMainBtn;
	private GameObject quitReturnMainBtn;
	private int playerPhotonId;
	private GameObject buyResurrectCardPlane;
	private GameObject sureBuyRessurrectionCardBtn;
	private GameObject quitBuyRessurrectionCardBtn;
	private Text buyResurrectioncardTips; //购买复活卡提示
	private Text resurrectionCardsNum;   //复活卡数量
	private GameObject returnMainInterfacePanel;
	private GameObject sureBackMainInterface;
	private GameObject quitBackMainInterface;
	private GameObject OutClickBg;
	private ShopItemInfo itemInfo;
	/// <summary>
	/// Hunt-mode RebornTime cast to int, so a fractional value is truncated (10.7 becomes 10).
	/// </summary>
	private int time;
	private int middleTime;
	/// <summary>
	/// Remaining-game-time threshold: when HuntGameModePanel reports this many seconds or fewer,
	/// the no-loss button is disabled.
	/// </summary>
	private float canShowNoLossCard;
	/// <summary>
	/// Player level captured in Awake and used as the first index into levelDataDic when
	/// PlayerUpLevelControl subtracts the exp of crossed levels.
	/// </summary>
	private int startLevelUpLevelLevel;

	private SettleAddExpPanel_HuntMiddle settleAddexp;
	/// <summary>
	/// Latches after the first return-to-main handling so repeated confirmations do not reload the
	/// scene or quit the game again.
	/// </summary>
	private bool isClieckReturnMainBtn;
	void Awake()
	{
		// All references are looked up by child name once; the two confirmation buttons are
		// searched only under returnMainInterfacePanel.
		returnMainPanelBtn = GameUtility.FindDeepChild (this.gameObject, "Button_ReturnMainPanel").gameObject;
		commonResurrectionBtn = GameUtility.FindDeepChild (this.gameObject, "Button_CommonResurrection").gameObject;
		quitReturnMainBtn = GameUtility.FindDeepChild (this.gameObject, "Button_QutiReturnMain").gameObject;
		noDestructiveResurrectionBtn = GameUtility.FindDeepChild (this.gameObject, "Button_NoDestructiveResurrection").gameObject;
		settleAddexp = GameUtility.FindDeepChild<SettleAddExpPanel_HuntMiddle> (this.gameObject,"SettleAddExpPanel_HuntMiddle");
		OutClickBg = GameUtility.FindDeepChild (this.gameObject,"OutClickBg").gameObject;
		buyResurrectCardPlane = GameUtility.FindDeepChild (this.gameObject,"BuyResurrectCardPlane").gameObject;
		sureBuyRessurrectionCardBtn = GameUtility.FindDeepChild (this.gameObject,"SureBuyRessurrectionCardBtn").gameObject;
		quitBuyRessurrectionCardBtn = GameUtility.FindDeepChild (this.gameObject,"QuitBuyRessurrectionCardBtn").gameObject;
		buyResurrectioncardTips = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_buyTips");
		resurrectionCardsNum = GameUtility.FindDeepChild<Text> (this.gameObject,"Text_ResurrectionCardNum");
		Text_KillerName = GameUtility.FindDeepChild<Text> (this.gameObject, "Text_KillerName");
		returnMainInterfacePanel = GameUtility.FindDeepChild (this.gameObject, "ReturnMainInterfacePanel").gameObject;
		sureBackMainInterface = GameUtility.FindDeepChild (returnMainInterfacePanel, "Button_SureReturn").gameObject;
		quitBackMainInterface = GameUtility.FindDeepChild (returnMainInterfacePanel, "Button_QuitReturn").gameObject;
		returnMainInterfacePanel.gameObject.SetActive (false);
		canShowNoLossCard = GamePlayData.GetInstance ().gameData [GameMode.hunt].BanFullExpRebornTime;
		this.startLevelUpLevelLevel = GamePlayData.GetInstance ().PlayerLevel;

		EventTriggerListener.OnClickAddListener (sureBuyRessurrectionCardBtn,OnClickSureBuyRessurrectionCardBtn);
		EventTriggerListener.OnClickAddListener (quitBuyRessurrectionCardBtn,OnClickQuitBuyRessurrectionCardBtn);
		EventTriggerListener.OnClickAddListener (commonResurrectionBtn,OnClickCommonResurrctionBtn);
		EventTriggerListener.OnClickAddListener (noDestructiveResurrectionBtn, OnClickNoDestructiveResurctionBtn);
		EventTriggerListener.OnClickAddListener (quitReturnMainBtn,OnclickQuitReturnMainBtn);
		Text_KillerName.text = string.Empty;
		time =(int) GamePlayData.GetInstance ().gameData [GameMode.hunt].RebornTime;
		// Plain number until Show replaces it with the parenthesised countdown format.
		commonResurrectionBtn.GetComponentInChildren<Text>().text =time+ string.Empty;

		// Pausing the countdown while the confirmation is open stops the automatic resurrection
		// request from firing while the player decides.
		EventTriggerListener.OnClickAddListener (returnMainPanelBtn, delegate() {
			StopCoroutine("ResurrectionCountDown");
			returnMainInterfacePanel.gameObject.SetActive(true);	

		});
		EventTriggerListener.OnClickAddListener (quitBackMainInterface, delegate() {
			// Restarting by name creates a new iterator, but resurrectionTime is a field, so the
			// count continues from its current value.
			StartCoroutine("ResurrectionCountDown");
			returnMainInterfacePanel.gameObject.SetActive(false);		
		});
		EventTriggerListener.OnClickAddListener (sureBackMainInterface, delegate() {	
			returnMainInterfacePanel.gameObject.SetActive(false);
			OnClickReturnMainBtn(); 
		});
	}

	/// <summary>
	/// Called with the killer's name each time the local player dies; re-arms the buttons and
	/// starts the countdown.
	/// </summary>
	public void Show(string killerName)
	{
		// The name is wrapped in a rich-text color tag so it renders red inside the message.
		Text_KillerName.text = "你被<color=red>"+killerName+"</color>击杀";
		HuntGameModePanel.instance.KillerName = string.Empty;
		buyResurrectCardPlane.gameObject.SetActive (false);
		OutClickBg.gameObject.SetActive (false);
		playerPhotonId = PlayerManager.getInstance ().GetSelfPhotonID;
		// The no-loss button is re-enabled on every death because an earlier round may have
		// disabled it below.
		returnMainPanelBtn.GetComponent<Button> ().enabled = true;
		noDestructiveResurrectionBtn.GetComponent<Button> ().enabled = true;
		resurrectionTime = time;
		commonResurrectionBtn.GetComponentInChildren<Text>().text = "(" + resurrectionTime + ")";
		resurrectionCardsNum.text = GamePlayData.GetInstance ().GetResurrctionCardNum ()+string.Empty;
		// Example: with canShowNoLossCard at 10 and 8 seconds of game left, the no-loss button is
		// greyed and disabled before the countdown starts.
		if (HuntGameModePanel.instance.GameRemainingTime <= (int)canShowNoLossCard) {
			noDestructiveResurrectionBtn.GetComponent <Image>().color = Color.gray;
			noDestructiveResurrectionBtn.GetComponent<Button> ().enabled = false;
		}

		commonResurrectionBtn.gameObject.SetActive (true);
		StartCoroutine ("ResurrectionCountDown");
	}

	/// <summary>
	/// Ticks once per second. Starting from 10 the label shows (9) down to (0), and the
	/// resurrection request is sent about ten seconds after starting.
	/// </summary>
	IEnumerator ResurrectionCountDown()
	{		
		while (resurrectionTime>0) {
			yield return new WaitForSeconds(1);
			resurrectionTime--;			
			commonResurrectionBtn.GetComponentInChildren<Text>().text = "(" + resurrectionTime + ")";
			
		}
		// After the game has ended there is nothing to resurrect into, so the manual button is
		// hidden instead of sending a request.
		if (!GamePlayData.GetInstance ().IsEndGame) {
			OutClickBg.gameObject.SetActive(true);
			// Shows the overlay and replays the tween on its first child while waiting for the
			// server's response.
			OutClickBg.transform.GetChild(0).GetComponent<DOTweenAnimation>().DORestart();
			PhotonNetworkManager.requstResumeHunt (playerPhotonId);
			DataAnalysisHelper.HuntModeData ("狩猎模式游戏数据", "普通复活");
		}
		else{
			commonResurrectionBtn.gameObject.SetActive(false);
		}
	}

	void OnClickCommonResurrctionBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		Debug.LogError ("普通复活了\t"+playerPhotonId);
		// Sends the same resume request the countdown sends when it reaches zero.
		PhotonNetworkManager.requstResumeHunt (playerPhotonId);
	}

	void OnClickNoDestructiveResurctionBtn()
	{		
		AudioManager.instance.PlayEffect (SoundType.Button);
		// With a card owned, the countdown is stopped and the manual button hidden so only the
		// card request goes out. Otherwise the countdown is paused and the purchase dialog opens.
		if (GamePlayData.GetInstance ().GetResurrctionCardNum () > 0) {
			Debug.LogError ("玩家使用了无损复活请求\t" + playerPhotonId);
			StopCoroutine ("ResurrectionCountDown");
			commonResurrectionBtn.gameObject.SetActive (false);
			PhotonNetworkManager.RequstUseResurrectionCard (playerPhotonId);
		} else {
			StopCoroutine("ResurrectionCountDown");
			// Kept in itemInfo because the purchase callback and DataEyeShop read the price and
			// item type from it later.
			itemInfo = GamePlayData.GetInstance().resurrectionCardInfo;
			buyResurrectCardPlane.gameObject.SetActive(true);
			buyResurrectioncardTips.text = "是否花费"+itemInfo.costNumber+"钻石购买无损复活卡片";
		}
	}
	/// <summary>
	/// Reached from the confirmation panel's sure button. Besides loading the "UI" scene, it clears
	/// DcGame and turns off isReConn.
	/// </summary>
	void OnClickReturnMainBtn()
	{
		if (!isClieckReturnMainBtn) {
			isClieckReturnMainBtn = true;
			StopCoroutine ("ResurrectionCountDown");
			commonResurrectionBtn.gameObject.SetActive (false);
			AudioManager.instance.PlayEffect(SoundType.Button);
			PlayerManager.getInstance ().GetSelfPlayer ().joyStick.hiddStaticJoyStickImage = true;
			bl_SceneLoaderUtils.GetLoader.LoadLevel ("UI");
			GameManager.getInstance ().quitGame ();
			GamePlayData.GetInstance().DcGame =string.Empty;
			PhotonNetworkManager.isReConn = false;
			DataAnalysisHelper.HuntModeData ("狩猎模式游戏数据", "返回主页");
		}
	}
	/// <summary>
	/// Hides the overlay and pauses its tween, then hands the gained exp (ae) and full result to
	/// the settlement panel.
	/// </summary>
	public void OnRecieveResultData(GameResultData gamres)
	{		
		settleAddexp.gameObject.SetActive (true);
		settleAddexp.addExp(gamres.ae,gamres);
		OutClickBg.gameObject.SetActive (false);
		OutClickBg.transform.GetChild (0).GetComponent<DOTweenAnimation> ().DOPause ();
	}

	/// <summary>
	/// Adds addExp to the stored exp, then subtracts the exp of each level crossed (LevelUpNum of
	/// them, starting at startLevelUpLevelLevel). Example: 80 + 50 with one crossed level needing
	/// 100 gives 30. With LevelUpNum 0 both branches give the plain sum; the absolute value is
	/// stored.
	/// </summary>
	void PlayerUpLevelControl(int addExp)
	{
		int nowExp = 0;
		int middle = (GamePlayData.GetInstance ().PlayerExp + addExp);
		Debug.LogError ("NowExpControlNowExpControl\t" + middle + "\tGamePlayData.GetInstance ().LevelUpNum\t"+GamePlayData.GetInstance ().LevelUpNum);
		if (GamePlayData.GetInstance ().LevelUpNum == 0) {
			nowExp = (GamePlayData.GetInstance ().PlayerExp + addExp);
		} else {
			nowExp = middle;
			for (int i = 0; i < GamePlayData.GetInstance ().LevelUpNum; i++) {
				nowExp -= (GamePlayData.GetInstance ().levelDataDic [startLevelUpLevelLevel + i].exp);
				Debug.LogError ("GamePlayData.GetInstance ().levelDataDic [startLevelUpLevelLevel+i].exp\t"+GamePlayData.GetInstance ().levelDataDic [startLevelUpLevelLevel + i].exp);
			}
		}
		GamePlayData.GetInstance ().PlayerExp = Mathf.Abs (nowExp);
	}

	void OnclickQuitReturnMainBtn()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);
	}
	/// <summary>
	/// Counts a finished hunt play and disables the quit button before leaving to the "UI" scene.
	/// </summary>
	void OnClickSureReturnMainBtn()
	{
		quitReturnMainBtn.GetComponent<Button> ().enabled = false;
		GamePlayData.GetInstance ().PlayTimes_Hunt++;
		AudioManager.instance.PlayEffect(SoundType.Button);
		bl_SceneLoaderUtils.GetLoader.LoadLevel ("UI");
		GameManager.getInstance ().quitGame ();
	}
	//购买复活卡
	void OnClickSureBuyRessurrectionCardBtn()
	{
		// The callback branches on the server code. 700 is success, 701 and 702 are failure
		// replies, and any other code leaves the dialog and paused countdown as they are.
		BrareRa.HttpHelper.BuyPropFromServer(itemInfo.ID, delegate(BrareRa.ResponseData r_data) {
			if (r_data.code == 700) {
				AudioManager.instance.PlayEffect (SoundType.Sound_ShopBuySuccess);
				buyResurrectCardPlane.gameObject.SetActive (false);
				buyResurrectCardPlane.gameObject.SetActive (false);
				commonResurrectionBtn.gameObject.SetActive (false);
				// On success the card is used right away, then the knapsack, coin and diamond
				// values returned by the server replace local ones, and change events are raised
				// so other UI refreshes.
				PhotonNetworkManager.RequstUseResurrectionCard (playerPhotonId);
				string knapsackMsg = (string)r_data.data ["knapsack"];
				LitJson.JsonData obj = LitJson.JsonMapper.ToObject (knapsackMsg);

				GamePlayData.GetInstance ().DealKnapsackInfoMessage (knapsackMsg);
				int nowCoin = (int)r_data.data ["coin"];
				GamePlayData.GetInstance ().PlayerCoinNumber = nowCoin;
				EventDispatcher.GetInstance ().GetEventManagerInstance.TriggerEvent<int> ("event_Coin_Change", nowCoin);
				int nowDiamond = (int)r_data.data ["diamond"];
				GamePlayData.GetInstance ().PlayerDiamondNummber = nowDiamond;
				EventDispatcher.GetInstance ().GetEventManagerInstance.TriggerEvent<int> ("event_Diamond_Change", nowDiamond);

				EventDispatcher.GetInstance ().GetEventManagerInstance.TriggerEvent ("event_update_knapsack_info");
				DataEyeShop ();

				//数据分析
				if (itemInfo.rewardType == ShopItemType.Coin) {
					DataAnalysisHelper.VirtualCurrencyStatistics_lost ("钻石购买"+itemInfo.rewardNumber+"金币", "钻石", itemInfo.costNumber, GamePlayData.GetInstance ().PlayerDiamondNummber);
					DataAnalysisHelper.VirtualCurrencyStatistics_get ("钻石购买"+itemInfo.rewardNumber+"金币", "金币", itemInfo.rewardNumber, GamePlayData.GetInstance ().PlayerCoinNumber);
				} else if (itemInfo.rewardType == ShopItemType.Prop) {
					if (itemInfo.propType == KnapsackProp.ChangeName) {
						DataAnalysisHelper.VirtualCurrencyStatistics_lost ("钻石购买"+itemInfo.rewardNumber+"改名卡", "钻石", itemInfo.costNumber, GamePlayData.GetInstance ().PlayerDiamondNummber);
					} else if (itemInfo.propType == KnapsackProp.ResurrectionCard) {
						DataAnalysisHelper.VirtualCurrencyStatistics_lost ("钻石购买"+itemInfo.rewardNumber+"复活卡", "钻石", itemInfo.costNumber, GamePlayData.GetInstance ().PlayerDiamondNummber);
					} else {
						DataAnalysisHelper.VirtualCurrencyStatistics_lost ("金币购买"+itemInfo.rewardNumber+"小喇叭", "金币", itemInfo.rewardNumber, GamePlayData.GetInstance ().PlayerCoinNumber);
					}
				}

			} else if (r_data.code == 701) {
				// On 701 the dialog stays open and the countdown stays paused. On 702 below, the
				// dialog closes and the countdown resumes.
				GlobalHttpUIShield.GetInstance ().Shielding = true;
				GlobalHttpUIShield.GetInstance ().ShieldEndWithOutStatusCode ();
				Debug.LogError ("金币不足");
				GameUtility.GetInstance ().CreateDoMoveTips ("金币不足");
				DataAnalysisHelper.ShopBuyItem (itemInfo.item, false);
			} else if (r_data.code == 702) {
				GlobalHttpUIShield.GetInstance ().Shielding = true;
				GlobalHttpUIShield.GetInstance ().ShieldEndWithOutStatusCode ();
				Debug.LogError ("钻石不足");
				GameUtility.GetInstance ().CreateDoMoveTips ("钻石不足");
				buyResurrectCardPlane.gameObject.SetActive (false);
				StartCoroutine ("ResurrectionCountDown");
				DataAnalysisHelper.ShopBuyItem (itemInfo.item, false);
			}
		});
	}
	//统计道具购买数量
	void DataEyeShop(){
		// ID is the item's name for RMB purchases and its item field otherwise. SmallHorn
		// purchases count rewardNumber units; all other props count 1.
		DataEyePropInfo propInfo = new DataEyePropInfo();
		if (itemInfo.costType == ShopItemType.RMB) {
			propInfo.ID = itemInfo.name;
			DataAnalysisHelper.ShopBuyItem (itemInfo.name, true);
		} else {
			propInfo.ID = itemInfo.item;
			DataAnalysisHelper.ShopBuyItem (itemInfo.name, true);
		}
		propInfo.itemType = itemInfo.name;
		if (itemInfo.propType == KnapsackProp.SmallHorn) {			
			propInfo.buyNum = itemInfo.rewardNumber;
		} else {
			propInfo.buyNum = 1;
		}
		propInfo.vituralCurrency = itemInfo.costNumber;
		if (itemInfo.costType == ShopItemType.Diamond) {
			propInfo.currencyType = "钻石";
		} else if (itemInfo.costType == ShopItemType.Coin) {
			propInfo.currencyType = "金币";
		}else if(itemInfo.costType == ShopItemType.RMB){
			propInfo.currencyType = "人民币";
			// For RMB purchases the diamonds received are logged as a separate bought item.
			DataAnalysisHelper.ShopBuyItem (itemInfo.rewardNumber+"钻石", true);
		}
		DataAnalysisHelper.ShopPropsStatistics (propInfo);
	}

	/// <summary>
	/// Cancelling the purchase resumes the countdown from where it was paused.
	/// </summary>
	void OnClickQuitBuyRessurrectionCardBtn()
	{
		StartCoroutine("ResurrectionCountDown");
		buyResurrectCardPlane.gameObject.SetActive(false);
	}

	//不足10秒时，灰化无损复活按钮
	void GrayNoLossResurrectionCard()
	{
		// Event-driven counterpart of the check in Show, covering remaining time dropping below
		// the limit while the panel is already open.
		noDestructiveResurrectionBtn.GetComponent <Image>().color = Color.gray;
		noDestructiveResurrectionBtn.GetComponent<Button> ().enabled = false;
	}

	#region EventListerner implementation

	public void RegisterEvent ()
	{
		EventDispatcher.GetInstance ().GetEventManagerInstance.AddEventListener ("event_huntGameMode_gameTime_lessThan_ten", GrayNoLossResurrectionCard);
	}

	public void UnRegisterEvent ()
	{
		EventDispatcher.GetInstance ().GetEventManagerInstance.RemoveEventListener ("event_huntGameMode_gameTime_lessThan_ten", GrayNoLossResurrectionCard);
	}


	#endregion

	/// <summary>
	/// Registering in OnEnable and removing in OnDisable keeps the listener active only while the
	/// panel is enabled.
	/// </summary>
	void OnEnable()
	{
		RegisterEvent ();
	}
	void OnDisable()
	{
		UnRegisterEvent ();
	}

}
