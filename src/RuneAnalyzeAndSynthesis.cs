/*
 * Runs a quantity dialog that either breaks one rune type down into rune dust or builds runes from
 * dust. After Awake, InitAnalyzeRune or InitSynthesisRune picks the mode, reads the rune's rates
 * from GamePlayData and sets the upper bound. From then on the input field and the add, reduce and
 * max buttons all pass through OnNumInputFieldValueChanged, which clamps the count, refreshes the
 * dust figure and greys the step buttons. The action buttons send the rune id, the count and the
 * mode to the server.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
public class RuneAnalyzeAndSynthesis : UIBaseWindow {
	private GameObject 	  Button_Close;
	private GameObject	  addNumBtn;
	private GameObject 	  reduceNumBtn;
	private GameObject	  maxNumBtn;
	private GameObject	  analyzeBtn;
	private GameObject 	  synthesisBtn;
	private InputField 	  numInputField;
	private Text		  needOrGetRuneDustyNum;
	private Text		  Text_AnalyzeOrSynthesistRune;
	private Text		  Text_NeedOrGetRuneDusty;
	private Image		  runeIcon;
	private Text		  runeName;
	/// <summary>
	/// This is the upper bound for inputNum, and both Init methods keep it at least 1.
	/// </summary>
	private int 		  maxNumCanInput = 1;
	private int 		  synthesisRuneNeedRuneDustyNum = 1;
	private int 		  analyzeRuneGetRuneDustyNum = 1;
	private int			  inputNum;
	private KnapsackProp  runeType;
	private Dictionary<int,RuneAnalyzeAndSynthesisData> runeAnalyzeAndSynthesisDataDic = new Dictionary<int, RuneAnalyzeAndSynthesisData>();
	private RuneAnalyzeAndSynthesisData data;
	private int 		  playerOwnRuneDustyNum;
	private int			  nowSelectedRuneNum;
	/// <summary>
	/// Selects the mode: true sends input changes to the synthesis cost display, and false sends
	/// them to the analyze yield display.
	/// </summary>
	private bool 		  isSynthesisedRune = false;
	private bool 		  isNotEnoughRuneDusty = false;
	void Awake()
	{
		Button_Close 					= GameUtility.FindDeepChild(gameObject,"Button_Close").gameObject;
		addNumBtn	 					= GameUtility.FindDeepChild(gameObject,"Button_Add").gameObject;
		reduceNumBtn 					= GameUtility.FindDeepChild(gameObject,"Button_Reduce").gameObject;
		maxNumBtn	 					= GameUtility.FindDeepChild(gameObject,"Button_Max").gameObject;
		analyzeBtn	 					= GameUtility.FindDeepChild(gameObject,"Button_Analyze").gameObject;
		synthesisBtn 					= GameUtility.FindDeepChild(gameObject,"Button_Synthesis").gameObject;
		numInputField 					= GameUtility.FindDeepChild<InputField>(gameObject,"InputField_InputNum");
		needOrGetRuneDustyNum 			= GameUtility.FindDeepChild<Text>(gameObject,"Text_NeedOrGetRuneDustyNum");
		Text_AnalyzeOrSynthesistRune	= GameUtility.FindDeepChild<Text>(gameObject,"Text_AnalyzeOrSynthesistRune");
		Text_NeedOrGetRuneDusty			= GameUtility.FindDeepChild<Text>(gameObject,"Text_NeedOrGetRuneDusty");
		runeName						= GameUtility.FindDeepChild<Text>(gameObject,"Text_RuneName");
		runeIcon						= GameUtility.FindDeepChild<Image>(gameObject,"Image_RuneIcon");
		EventTriggerListener.OnClickAddListener(Button_Close,OnClickCloseBtn);
		EventTriggerListener.OnClickAddListener(addNumBtn,OnClickAddNumBtn);
		EventTriggerListener.OnClickAddListener(reduceNumBtn,OnClickReduceNumBtn);
		EventTriggerListener.OnClickAddListener(maxNumBtn,OnClickMaxNumBtn);
		EventTriggerListener.OnClickAddListener(analyzeBtn,OnClickAnalyzeBtn);
		EventTriggerListener.OnClickAddListener(synthesisBtn,OnClickSynthesisBtn);
		numInputField.onValueChanged.AddListener(OnNumInputFieldValueChanged);
		runeAnalyzeAndSynthesisDataDic = GamePlayData.GetInstance().runeAnalyzeAndSynthesisDataDic;

	}
	public void InitAnalyzeRune(KnapsackProp rune,string runename,string iconString)
	{
		this.runeType 				   = rune;
		// The rune type's integer value must be a key in the table, otherwise the dictionary
		// indexer throws.
		data 						   = runeAnalyzeAndSynthesisDataDic[(int)this.runeType];
		analyzeRuneGetRuneDustyNum     = data.disenchant;
		maxNumCanInput 				   = GamePlayData.GetInstance().GetRuneNumByRuneType(this.runeType);
		// A player who owns zero or one rune of this type still gets a bound of 1; for example, 0
		// owned gives a max of 1 and 5 owned gives a max of 5.
		maxNumCanInput 				   = (maxNumCanInput<=1) ? 1 : maxNumCanInput;
		numInputField.text 			   = 1 + "";
		this.playerOwnRuneDustyNum     = GamePlayData.GetInstance().PlayerOwnRuneDustyNum;
		this.inputNum 				   = 1;
		this.isSynthesisedRune 		   = false;
		analyzeBtn.gameObject.SetActive(true);
		synthesisBtn.gameObject.SetActive(false);
		Text_AnalyzeOrSynthesistRune.text = "分解数量：";
		Text_NeedOrGetRuneDusty.text 	  = "分解获得：";
		runeName.text 					  = runename;
		runeIcon.sprite					  = UIResourceManager.GetInstance().GetKnapsackItemSprite(iconString);
		// The yield shown is disenchant times the count, so disenchant 5 at the starting count of
		// 1 shows 5.
		AnalyzeRuneGetRuneDustyShow(inputNum);
		ButtonStateDeal();
	}
	public void InitSynthesisRune(KnapsackProp rune,string runename,string iconString)
	{
		this.runeType 							= rune;
		data									= runeAnalyzeAndSynthesisDataDic[(int)this.runeType];
		// The bound is how many runes the dust balance pays for, using integer division: 250 dust
		// at 100 each gives 2, while 50 dust gives 0, which the next line raises to 1.
		maxNumCanInput 							= GamePlayData.GetInstance().PlayerOwnRuneDustyNum / data.enchant;
		maxNumCanInput 							= (maxNumCanInput<=1) ? 1 : maxNumCanInput;
		synthesisRuneNeedRuneDustyNum 			= data.enchant;
		numInputField.text 						= 1 + "";
		this.playerOwnRuneDustyNum 				= GamePlayData.GetInstance().PlayerOwnRuneDustyNum;
		this.isSynthesisedRune 					= true;
		analyzeBtn.gameObject.SetActive(false);
		synthesisBtn.gameObject.SetActive(true);
		inputNum 								= 1;
		needOrGetRuneDustyNum.text 				= string.Empty+synthesisRuneNeedRuneDustyNum;
		Text_AnalyzeOrSynthesistRune.text 		= "合成数量：";
		Text_NeedOrGetRuneDusty.text 			= "合成所需：";
		runeName.text 							= runename;
		runeIcon.sprite							= UIResourceManager.GetInstance().GetKnapsackItemSprite(iconString);
		SynthesisRuneNeedRuneDustyShow(inputNum);
		ButtonStateDeal();
	}
	private void SynthesisRuneNeedRuneDustyShow(int num)
	{
		needOrGetRuneDustyNum.text 	= string.Empty+synthesisRuneNeedRuneDustyNum * num;
		// The cost is enchant times the count, compared with the balance read at Init; for
		// example, enchant 100, count 3 and balance 250 gives 300, shown in red.
		needOrGetRuneDustyNum.color = (synthesisRuneNeedRuneDustyNum * num > playerOwnRuneDustyNum) ? Color.red : Color.white;
		if(synthesisRuneNeedRuneDustyNum * num > playerOwnRuneDustyNum)
			this.isNotEnoughRuneDusty = true;
		else
			this.isNotEnoughRuneDusty = false;
	}
	private void AnalyzeRuneGetRuneDustyShow(int num)
	{
		// The yield is never limited by the balance, so it is always drawn in white.
		needOrGetRuneDustyNum.text 	= string.Empty+analyzeRuneGetRuneDustyNum * num;
		needOrGetRuneDustyNum.color = Color.white;
	}


	private void OnNumInputFieldValueChanged(string num)
	{
		bool tryParse = false;
		int parseNum  = -1;
		// When parsing fails, for example on an empty or non-numeric field, inputNum keeps its
		// previous value and the clamps below work on that value.
		tryParse 	  = int.TryParse(num,out parseNum);
		if(tryParse)
		{
			this.inputNum 		  =parseNum;
		}
		if(this.inputNum > maxNumCanInput)
		{
			// Writing the clamped text raises this handler again, which parses the bound and
			// stores it in inputNum before this call continues; for example, typing 9 with a bound
			// of 4 ends with inputNum at 4.
			numInputField.text 	  = maxNumCanInput+"";
		}
		if(this.inputNum <= 1)
		{
			// Zero and negative values come back as 1 through the same re-entry.
			numInputField.text 	  = 1+"";
		}
		if(this.isSynthesisedRune)
		{
			SynthesisRuneNeedRuneDustyShow(inputNum);
		}
		else
		{
			AnalyzeRuneGetRuneDustyShow(inputNum);
		}
		
		ButtonStateDeal();
	}
	private void ButtonStateDeal()
	{
		// Add is turned off at or above the bound and reduce at or below 1, and each gets the
		// grayscale material in that state; a null material puts back the default look.
		addNumBtn.GetComponent<Button>().enabled = this.inputNum < maxNumCanInput;
		reduceNumBtn.GetComponent<Button>().enabled = this.inputNum > 1;
		addNumBtn.GetComponent<Image>().material = (this.inputNum >= maxNumCanInput) ? UIResourceManager.GrayscaleMaterial : null;
		reduceNumBtn.GetComponent<Image>().material = (this.inputNum <= 1) ? UIResourceManager.GrayscaleMaterial : null;
	}
	private void OnClickAddNumBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		// There is no bound check here, because the text assignment hands the new value to
		// OnNumInputFieldValueChanged, which clamps it and refreshes the display.
		inputNum ++;
		numInputField.text = inputNum+"";
	}
	private void OnClickReduceNumBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		inputNum --;
		numInputField.text = inputNum+"";
	}
	private void OnClickSynthesisBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		// The flag comes from the last cost display, so the request is skipped while the chosen
		// count costs more dust than the balance read at Init.
		if(isNotEnoughRuneDusty)
		{
			GameUtility.GetInstance().CreateDoMoveTips("印记碎片不足");
			return;
		}
		int runeid = (int)runeType;
		BrareRa.HttpHelper.AnalyzeAndSynthesisRune(runeid,inputNum,1,delegate (BrareRa.ResponseData r_data) {

			if(r_data.code == 301)
			{
				// Bag data is refreshed only when the response carries a knapsack entry, but the
				// reward window opens on any 301 response.
				if(r_data.data.Contains("knapsack"))
				{
					GamePlayData.GetInstance().DealKnapsackInfoMessage(r_data.data["knapsack"].ToString());	
					EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
				}
				
					UIMainController.GetInstance().Push(UIType.KtPlayReward);
					KtPlayReward ktReward = UIWindowManager.GetInstance().GetWindow(UIType.KtPlayReward).GetComponent<KtPlayReward>();
					int gold = 0;
					int exp = 0;
					List<int> runelist = new List<int>();
					SortedList item = new SortedList();
					// The reward lists the built rune type with the requested count.
					item.Add((int)runeType,this.inputNum);
					ktReward.Init(gold,exp,runelist,item,delegate{
							UIMainController.GetInstance().Pop();
					});		         
			}
		});
		
	}
	private void OnClickAnalyzeBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		int runeid = (int)runeType;
		BrareRa.HttpHelper.AnalyzeAndSynthesisRune(runeid,inputNum,0,delegate (BrareRa.ResponseData r_data) {
			if(r_data.code == 301)
			{
				if(r_data.data.Contains("knapsack"))
				{
					GamePlayData.GetInstance().DealKnapsackInfoMessage(r_data.data["knapsack"].ToString());	
					EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
				}
				
					UIMainController.GetInstance().Push(UIType.KtPlayReward);
					KtPlayReward ktReward = UIWindowManager.GetInstance().GetWindow(UIType.KtPlayReward).GetComponent<KtPlayReward>();
					int gold = 0;
					int exp = 0;
					List<int> runelist = new List<int>();
					SortedList item = new SortedList();
					// The reward is listed under item id 117 with the total yield; for example, 4
					// runes at disenchant 5 shows 20.
					item.Add(117,this.inputNum * this.analyzeRuneGetRuneDustyNum);
					ktReward.Init(gold,exp,runelist,item,delegate{
							UIMainController.GetInstance().Pop();
					});		         
			}
		});
	}
	private void OnClickMaxNumBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		numInputField.text = maxNumCanInput+"";
	}
	private void OnClickCloseBtn()
	{
		AudioManager.instance.PlayEffect(SoundType.Button);
		UIMainController.GetInstance().Pop();
	}
}
