/*
 * Fills in and animates the hunt settlement panel: name, portrait, kills, gold, rank title, and an
 * experience bar that counts up through level-ups. The resurrection panel calls addExp with the
 * gained exp and result data. That call starts a per-frame coroutine which raises level and exp in
 * GamePlayData as thresholds are crossed. The Confirm button later writes the final level, exp and
 * coin from the stored result and leaves to the "UI" scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using System.Linq;

public class SettleAddExpPanel_HuntMiddle : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it holds whichever instance woke last.
	/// </summary>
	public static SettleAddExpPanel_HuntMiddle instance;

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
	private Text KillNum;
	private Text GoldNum;
	private Text killnumDesTxt;
	/// <summary>
	/// Set by addExp; the Confirm handler and the coroutine both read it, so they rely on addExp
	/// having run.
	/// </summary>
	private GameResultData selfGrd;

	private float currentExp;
	private int nowLevel;
	private int beforeLevel;
	private float beforeExp;
	private int nowExp;
	private int upGradeExp;
	private int startLevelUpLevelLevel;
	/// <summary>
	/// Exp at Awake, the base NowExpControl adds to.
	/// </summary>
	private int startExp;
	//升级需要时间，经验值变化速度
	private int addOrEduceExpSpeed = 150;
	/// <summary>
	/// Levels at or above this show the max-level display during the animation; addExp replaces the
	/// default with the last key enumerated from levelDataDic.
	/// </summary>
	private int fillLevel = 18;	
	void Awake()
	{
		instance = this;
		Head = GameUtility.FindDeepChild<Image>(this.gameObject,"Head");
		PlayerName = GameUtility.FindDeepChild<Text> (this.gameObject,"PlayerName");
		ExpSlider = GameUtility.FindDeepChild<Image> (this.gameObject,"ExpSlider");
		Currentlv = GameUtility.FindDeepChild<Text> (this.gameObject,"CurrentLv");
		LvUp = GameUtility.FindDeepChild<Image> (this.gameObject,"LvUpImage");
		CurrentExp = GameUtility.FindDeepChild<Text> (this.gameObject,"CurrentExp");
		UpExp = GameUtility.FindDeepChild<Text> (this.gameObject,"UpExp");
		AddExp = GameUtility.FindDeepChild<Text> (this.gameObject,"AddExp");
		Confirm = GameUtility.FindDeepChild (this.gameObject, "Confirm").gameObject;
		resultTitle = GameUtility.FindDeepChild (this.gameObject, "ResultTitle").gameObject;
		KillNum = GameUtility.FindDeepChild (this.gameObject, "KillNum").gameObject.GetComponent<Text>();
		GoldNum = GameUtility.FindDeepChild (this.gameObject, "GoldNum").gameObject.GetComponent<Text>();
		killnumDesTxt = GameUtility.FindDeepChild<Text> (this.gameObject, "KillNumDesTxt");

		ExpSlider.fillAmount =(float)(GamePlayData.GetInstance().PlayerExp/GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel]);

		EventTriggerListener.OnClickAddListener (Confirm, delegate {
			// Disabling the button first stops repeated clicks from quitting or counting the play
			// more than once.
			Confirm.GetComponent<Button>().enabled = false;
			GamePlayData.GetInstance().PlayTimes_Hunt++;
			AudioManager.instance.PlayEffect (SoundType.Button);
			bl_SceneLoaderUtils.GetLoader.LoadLevel ("UI");
			GameManager.getInstance ().quitGame ();
			GamePlayData.GetInstance().PlayerLevel = selfGrd.cl;
			GamePlayData.GetInstance().PlayerExp = NowExpControl(selfGrd.ae);
			GamePlayData.GetInstance().PlayerCoinNumber = selfGrd.cc;
		});
		startExp = GamePlayData.GetInstance().PlayerExp;
	}
	/// <summary>
	/// Shows the static values, then either shows the max-level state (level 30 or higher) or
	/// starts the exp animation from the current level and exp.
	/// </summary>
	public void addExp(int addExp,GameResultData selfGrds)
	{
		selfGrd = selfGrds;

		PlayerName.text = PlayerManager.getInstance().GetSelfPlayer().getPlayerInfo().playerName;
		ExpSlider.fillAmount =(float) GamePlayData.GetInstance ().PlayerExp / (float)GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
		CurrentExp.text = GamePlayData.GetInstance().PlayerExp+string.Empty;
		currentExp = GamePlayData.GetInstance ().PlayerExp;
		Currentlv.text ="等级"+ GamePlayData.GetInstance().PlayerLevel+string.Empty;
		UpExp.text ="/"+ GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
		AddExp.text = "+"+addExp+string.Empty;
		Head.sprite=UIResourceManager.GetInstance().GetHeadSprite(PlayerManager.getInstance().GetSelfPlayer().getPlayerInfo().selectedPlayerID);
		ExpSlider.fillAmount =(float)(GamePlayData.GetInstance().PlayerExp/GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel]);
		killnumDesTxt.gameObject.SetActive (true);
		GoldNum.text = "+" + selfGrd.ac;
		KillNum.text = "+" + selfGrd.killNum;
		LvUp.gameObject.SetActive (false);
		if (GamePlayData.GetInstance ().PlayerLevel >= 30) {
			CurrentExp.text ="已";
			UpExp.text = "满级";
			ExpSlider.fillAmount = 1;
		} else {
			fillLevel = GamePlayData.GetInstance ().levelDataDic.Keys.Last ();
			beforeLevel = GamePlayData.GetInstance().PlayerLevel;
			beforeExp = GamePlayData.GetInstance().PlayerExp;
			StartCoroutine ("DynamicsAddGameExp");
		}
		// The rank title prefab is instantiated under ResultTitle without keeping world position
		// and then given unit scale.
		Title = (GameObject)Instantiate(UIResourceManager.GetInstance ().GetRankTitle (selfGrd.rank));
		Title.transform.SetParent (resultTitle.transform, false);
		Title.transform.localScale = new Vector3 (1, 1, 1);
	}
	/// <summary>
	/// middle moves from 0 toward the gained exp at addOrEduceExpSpeed per second. beforeExp is the
	/// starting exp plus middle minus all thresholds already passed. The loop ends when the
	/// truncated middle reaches the total, or when beforeLevel exceeds the result level.
	/// </summary>
	IEnumerator DynamicsAddGameExp()
	{
		Debug.LogError ("ThisStart");
		float middle = 0;
		int addTotal = 0;
		addTotal = selfGrd.ae;
		nowLevel = selfGrd.cl;
		upGradeExp =GamePlayData.GetInstance().levelDataDic [beforeLevel].exp;
		ExpSlider.fillAmount =beforeExp/upGradeExp;
		int upGradeLevelBeforeLevelExp = 0;
		float middleBefore = beforeExp;
		while (nowLevel>=beforeLevel && (int)middle != addTotal) {
			middle = Mathf.MoveTowards (middle, addTotal, addOrEduceExpSpeed * Time.deltaTime);
			beforeExp = middle-upGradeLevelBeforeLevelExp+middleBefore;
			// Example: starting at 80 with a 100 threshold and 50 gained, middle 20 hits 100 and
			// the level goes up; the passed total becomes 100. Next frame, middle 21 gives 21 -
			// 100 + 80 = 1.
			if (beforeExp >= upGradeExp) {				
				beforeLevel++;
				beforeExp = 0;
				// Added before upGradeExp is replaced so the threshold of the level just left is
				// the one subtracted.
				upGradeLevelBeforeLevelExp+=upGradeExp;
				upGradeExp = GamePlayData.GetInstance ().levelDataDic [beforeLevel].exp;
				if (beforeLevel >= fillLevel) {
					CurrentExp.text = "已";
					UpExp.text ="满级";
					ExpSlider.fillAmount = 1;
				} else {
					CurrentExp.text = (int)beforeExp+string.Empty;
					UpExp.text = "/"+upGradeExp;
					ExpSlider.fillAmount = beforeExp / upGradeExp;
				}
				LvUp.gameObject.SetActive (true);
				// Level and the level-up flag are written to GamePlayData as each threshold is
				// crossed, not only at the end.
				GamePlayData.GetInstance().PlayerLevel = beforeLevel;
				GamePlayData.GetInstance().PlayerIsUpLevel = true;
				DataAnalysisHelper.setLevel ();
				AudioManager.instance.PlayEffect (SoundType.Sound_LevelUp);
				Currentlv.text = "等级" + GamePlayData.GetInstance().PlayerLevel + string.Empty;
			}else{
				CurrentExp.text = (int)beforeExp+string.Empty;
				UpExp.text = "/"+upGradeExp;
				ExpSlider.fillAmount = beforeExp / upGradeExp;
			}			
			// Yielding once per frame keeps the movement frame-rate independent through
			// Time.deltaTime.
			yield return 0;
		}
		// Leftover exp within the final level is truncated and stored.
		GamePlayData.GetInstance ().PlayerExp = (int)beforeExp;
	}
	/// <summary>
	/// Example: startExp 80 plus 50 with one level crossed whose entry needs 100 gives 30. With
	/// LevelUpNum 0 the plain sum is returned, and the result's absolute value is what Confirm
	/// stores.
	/// </summary>
	int NowExpControl(int addExp)
	{
		int nowExp = 0;
		int middle = startExp + addExp;
		if (GamePlayData.GetInstance ().LevelUpNum == 0) {
			nowExp = startExp + addExp;
		} else {
			nowExp = middle;
			for (int i = 0; i < GamePlayData.GetInstance ().LevelUpNum; i++) {
				nowExp -= GamePlayData.GetInstance ().levelDataDic [startLevelUpLevelLevel + i].exp;
			}
		}
		Debug.LogError ("nowExp" + nowExp);
		return Mathf.Abs (nowExp);
	}
}
