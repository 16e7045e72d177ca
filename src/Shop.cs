/*
 * Drives the shop window: Awake finds the child UI objects, loads four catalogs of ShopItemInfo
 * from GamePlayData and binds the buttons, and Init switches on one of four category toggles.
 * DealChooseShopTypeState turns a category into a list that SetAndCreatePropItem shows through a
 * reusable pool of ShopItem instances, with the first one selected. ChoosePropItemShowPropInfo
 * fills the detail panel for a chosen entry. The purchase itself is a callback handed in through
 * OnShopItemBeChoose and run by the buy buttons. The current category is reset to UnKnown on
 * close, disable and destroy so that the next selection rebuilds the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class Shop : UIBaseWindow {
	
	/// <summary>
	/// Set in Awake to the most recently awakened Shop, so other code can reach the window without
	/// a reference.
	/// </summary>
	public static Shop instance;
	private GameObject closeBtn;

	private Transform shopItemToggleListParent;
	private ShopItem shopItemPrefab;
	private GameObject shopItemGrid;
	private AssetCoin assetCoin;
	private AssetDiamond assetDiamond;

	private Image showKnapsackItemSprite;
	private Text showKnapsackItemText_Des;
	private Text showKnapsackItemName;
	private GameObject usedSelectdKnapsackItemBtn;

	private Transform ShopItemInfoShow;



	private GameObject Image_NotEnoughMoney;
	private GameObject Button_SureBuy;
	private GameObject Button_SureNotBuy;
	/// <summary>
	/// Action run by either buy button; set by OnShopItemBeChoose and cleared on window enable and
	/// by the cancel button, so a stale purchase cannot fire.
	/// </summary>
	private Action buyClickCallBack;

	private Scrollbar scrollBar;

	private Image Image_Sale;
	private Image Image_CostType;
	private Text costNumberTxt;

	private Dictionary<int,ShopItemInfo> allShopItemInfo_Coin = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int,ShopItemInfo> allShopItemInfo_Diamond = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int,ShopItemInfo> allShopItemInfo_Prop = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int,ShopItemInfo> allShopItemInfo_Box = new Dictionary<int, ShopItemInfo>();

	/// <summary>
	/// Pool of instantiated ShopItem rows, grown on demand and shared by all four categories; rows
	/// beyond the current list stay inactive.
	/// </summary>
	private List<ShopItem> allShopItemList = new List<ShopItem>();
	/// <summary>
	/// Filled in hierarchy order under ShopItemTypePanel, so indexes map to categories: 0 Diamond,
	/// 1 Coin, 2 Prop, 3 Box.
	/// </summary>
	private List<ShopItemTypeToggle> shopItemToggleList = new List<ShopItemTypeToggle>();

	/// <summary>
	/// Category currently shown; UnKnown means nothing is built, which lets DealChooseShopTypeState
	/// rebuild on the next request.
	/// </summary>
	private ShopItemType shopItemType = ShopItemType.UnKnown;
	public ShopItemType ShopItemType_Shop {
		get { return this.shopItemType; }
		set { this.shopItemType = value; }
	}

	private DOTweenAnimation infoShowDoTween;

	/// <summary>
	/// True when the shop was opened from the rune-shortage path; box clicks and closing are then
	/// reported through DataAnalysisHelper.RuneNotEnough.
	/// </summary>
	private bool isFromRoleForNotEnuoghRune;



	public bool IsFromRoleForNotEnuoghRune
	{
		get { return isFromRoleForNotEnuoghRune; }
		set { isFromRoleForNotEnuoghRune = value; }
	}


	void Awake() {
		instance = this;
		closeBtn = GameUtility.FindDeepChild (this.gameObject, "Button-Close").gameObject;
		allShopItemList = new List<ShopItem> ();
		shopItemGrid = GameUtility.FindDeepChild (this.gameObject, "ShopItemGrid").gameObject;
		assetCoin = GameUtility.FindDeepChild<AssetCoin> (this.gameObject, "AssetCoin");
		assetDiamond = GameUtility.FindDeepChild<AssetDiamond> (this.gameObject, "AssetDiamond");
		shopItemToggleListParent = GameUtility.FindDeepChild(this.gameObject,"ShopItemTypePanel");
		// Requires at least four children under ShopItemTypePanel, each carrying
		// ShopItemTypeToggle, or the index assignments below fail.
		foreach (Transform child in shopItemToggleListParent) {
			this.shopItemToggleList.Add (child.GetComponent<ShopItemTypeToggle> ());
		}
		this.shopItemToggleList [1].ShopType = ShopItemType.Coin;
		this.shopItemToggleList [0].ShopType = ShopItemType.Diamond;
		this.shopItemToggleList [2].ShopType = ShopItemType.Prop;
		this.shopItemToggleList [3].ShopType = ShopItemType.Box;

		this.Image_NotEnoughMoney = GameUtility.FindDeepChild (this.gameObject,"Image_NotEnoughMoney").gameObject;
		this.Button_SureBuy = GameUtility.FindDeepChild (this.gameObject,"Button_SureBuy").gameObject;
		this.Button_SureNotBuy = GameUtility.FindDeepChild (this.gameObject,"Button_SureNotBuy").gameObject;
		this.Image_NotEnoughMoney.gameObject.SetActive (false);

		// Cancelling drops the pending purchase callback as well as hiding the not-enough-money
		// prompt.
		EventTriggerListener.OnClickAddListener (Button_SureNotBuy, delegate() {
			this.buyClickCallBack = null;
			AudioManager.instance.PlayEffect (SoundType.Button);
			this.Image_NotEnoughMoney.gameObject.SetActive (false);
		});

		EventTriggerListener.OnClickAddListener (Button_SureBuy,OnCickSureBuyBtn);
		EventTriggerListener.OnClickAddListener (closeBtn, OnClickClose);

		this.Image_CostType = GameUtility.FindDeepChild<Image> (this.gameObject,"Image_CostType");
		this.costNumberTxt = GameUtility.FindDeepChild<Text> (this.gameObject,"Text-CostNumber");

		scrollBar = GameUtility.FindDeepChild<Scrollbar> (this.gameObject, "Scrollbar");
		shopItemPrefab = UIResourceManager.GetInstance().GetShopItem ();
		allShopItemInfo_Coin = GamePlayData.GetInstance ().GetAllShopItemInfo_Coin ();
		allShopItemInfo_Diamond = GamePlayData.GetInstance ().GetAllShopItemInfo_Diamond ();
		allShopItemInfo_Prop = GamePlayData.GetInstance ().GetAllShopItemInfo_Prop ();
		allShopItemInfo_Box = GamePlayData.GetInstance ().GetAllShopItemInfo_Box ();

		this.ShopItemInfoShow = GameUtility.FindDeepChild (this.gameObject,"ShopItemInfoShow");
		this.infoShowDoTween = GameUtility.FindDeepChild<DOTweenAnimation> (ShopItemInfoShow.gameObject,"ShopItemInfoShowPanel");
		this.showKnapsackItemSprite = GameUtility.FindDeepChild<Image> (this.ShopItemInfoShow.gameObject, "Image_PropIcon");
		this.showKnapsackItemText_Des = GameUtility.FindDeepChild<Text> (this.ShopItemInfoShow.gameObject, "Text_PropDes");
		this.showKnapsackItemName = GameUtility.FindDeepChild<Text> (this.ShopItemInfoShow.gameObject,"Text_PropName");
		this.usedSelectdKnapsackItemBtn = GameUtility.FindDeepChild (this.gameObject, "Button_UseSelectedItem").gameObject;

		this.Image_Sale = GameUtility.FindDeepChild<Image> (this.ShopItemInfoShow.gameObject,"Image_Sale");

		// The use-selected button shares the confirm handler, so both run the same pending
		// callback.
		EventTriggerListener.OnClickAddListener (usedSelectdKnapsackItemBtn, OnCickSureBuyBtn);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Selects the category toggle by its fixed index (Coin is 1, Diamond 0, Prop 2, Box 3) and
	/// hides the add buttons on both currency displays; a type outside these four changes no
	/// toggle.
	/// </summary>
	public void Init(ShopItemType ty = ShopItemType.Coin,bool isFromRole = false){
		this.assetCoin.HideAddBtn ();
		this.assetDiamond.HideAddBtn ();
		this.IsFromRoleForNotEnuoghRune = isFromRole;
		switch (ty) {
		case ShopItemType.Coin:
			shopItemToggleList [1].IsToggleOn = true;
			shopItemToggleList [1].thistoggle.isOn = true;
			break;
		case ShopItemType.Diamond:
			shopItemToggleList [0].IsToggleOn = true;
			shopItemToggleList [0].thistoggle.isOn = true;
			break;
		case ShopItemType.Prop:
			shopItemToggleList [2].IsToggleOn = true;
			shopItemToggleList [2].thistoggle.isOn = true;
			break;
		case ShopItemType.Box:
			shopItemToggleList [3].IsToggleOn = true;
			shopItemToggleList [3].thistoggle.isOn = true;
			break;
		}
	}

	void OnDestroy(){
		Clear ();
	}

	void Clear(){
		this.ShopItemType_Shop = ShopItemType.UnKnown;
	}
 
	void SetAndCreatePropItem(List<ShopItemInfo> infoList){
		// Sorts ascending by index: for indexes 3 and 1, -(1.CompareTo(3)) is 1, so 3 goes after
		// 1.
		infoList.Sort ((ShopItemInfo kinfo1, ShopItemInfo kinfo2) => {
			return -kinfo2.index.CompareTo(kinfo1.index);
		});
		int infoListCount = infoList.Count;
		int kinfoListCount = allShopItemList.Count;
		// Grows the pool only by the shortfall: with 5 rows pooled and 8 entries, rows 5 to 7 are
		// created; a shorter list reuses existing rows.
		if (infoListCount > kinfoListCount) {
			for (int i = kinfoListCount; i < infoListCount; i++) {
				GameObject temp = Instantiate (shopItemPrefab.gameObject);
				temp.transform.SetParent (shopItemGrid.transform, false);
				temp.transform.localScale = Vector3.one;
				temp.transform.localEulerAngles = Vector3.zero;
				temp.gameObject.SetActive (false);
				allShopItemList.Add (temp.gameObject.GetComponent<ShopItem> ());
			}
		}
		// Every pooled row is hidden, detached from the group and switched off before reuse, so
		// the previous category's rows and selection do not linger.
		foreach (var item in allShopItemList) {
			item.gameObject.SetActive (false);
			item.gameObject.GetComponent<Toggle> ().group = null;
			item.gameObject.GetComponent<Toggle> ().isOn = false;
		}

		// startNum stays 0 for every category here, so row i is filled from entry i.
		int startNum = 0;
		if (shopItemType == ShopItemType.Prop || shopItemType == ShopItemType.Box) {
			startNum = 0;
		}

		for (int i = startNum; i < infoList.Count+startNum; i++) {
			if (startNum == 1) {
				allShopItemList[i].Init (infoList[i-1]);
				allShopItemList[i].gameObject.SetActive (true);
				// Rows join the grid's ToggleGroup only after being switched off, so the group
				// holds just the visible rows.
				allShopItemList [i].gameObject.GetComponent<Toggle> ().group = this.shopItemGrid.GetComponent<ToggleGroup> ();
			} else {
				allShopItemList[i].Init (infoList[i]);
				allShopItemList[i].gameObject.SetActive (true);
				allShopItemList [i].gameObject.GetComponent<Toggle> ().group = this.shopItemGrid.GetComponent<ToggleGroup> ();
			}
		}
		// Selects the first row; this assumes the pool holds at least one row.
		this.allShopItemList [0].propToggle.isOn = true;
		this.allShopItemList [0].IsToggleOn = true;
		// Sizes are read 0.02 s later, after the newly activated rows have been laid out. The grid
		// is scrolled back to the top, and the scrollbar shows only when the grid is more than 100
		// taller than its parent: 900 against 750 exceeds 850, so it shows.
		GameUtility.GetInstance ().DelayTime (0.02f, delegate {
			this.shopItemGrid.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			if (this.shopItemGrid.GetComponent<RectTransform>().sizeDelta.y > this.shopItemGrid.transform.parent.GetComponent<RectTransform>().sizeDelta.y+100) {
				this.scrollBar.gameObject.SetActive(true);
			}else{
				this.scrollBar.gameObject.SetActive(false);
			}
		});
	}

	/// <summary>
	/// Ignores a request for the category already shown. Otherwise it copies that catalog's values
	/// into a new list, so the sort does not touch the stored dictionary.
	/// </summary>
	public void DealChooseShopTypeState(ShopItemType ty = ShopItemType.Coin){
		if (ty == ShopItemType_Shop) {
			return;
		}
		ShopItemType_Shop = ty;
		switch (ty) {
		case ShopItemType.Coin:
			SetAndCreatePropItem (new List<ShopItemInfo> (allShopItemInfo_Coin.Values));
			break;
		case ShopItemType.Diamond:
			SetAndCreatePropItem (new List<ShopItemInfo> (allShopItemInfo_Diamond.Values));
			break;
		case ShopItemType.Prop:
			SetAndCreatePropItem (new List<ShopItemInfo> (allShopItemInfo_Prop.Values));
			break;
		case ShopItemType.Box:
			SetAndCreatePropItem (new List<ShopItemInfo> (allShopItemInfo_Box.Values));
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Clears the rune-shortage flag after reporting, and resets the category so reopening rebuilds
	/// the list.
	/// </summary>
	void OnClickClose(){
		if (IsFromRoleForNotEnuoghRune)
		{
			DataAnalysisHelper.RuneNotEnough("关闭","关闭");
			IsFromRoleForNotEnuoghRune = false;
		}
		ShopItemType_Shop = ShopItemType.UnKnown;
		AudioManager.instance.PlayEffect(SoundType.Button);
		UIMainController.GetInstance ().Pop ();
	}

	/// <summary>
	/// Each opening starts with no pending purchase and the money prompt hidden; the opening sound
	/// plays 0.2 s later.
	/// </summary>
	public override void OnWindowEnable ()
	{
		buyClickCallBack = null;
		Image_NotEnoughMoney.gameObject.SetActive (false);
		GameUtility.GetInstance().DelayTime(0.2f,delegate {
			AudioManager.instance.PlayEffect(SoundType.Sound_ShopOut);
		});
	}

	/// <summary>
	/// Resetting the category here lets the next Init rebuild the list even for the same category.
	/// </summary>
	public override void OnWindwoDisable ()
	{	ShopItemType_Shop = ShopItemType.UnKnown;
	}

	/// <summary>
	/// Replaces any earlier callback; passing null leaves no purchase pending.
	/// </summary>
	public void OnShopItemBeChoose(Action callback = null){
		buyClickCallBack = null;
		if (callback != null) {
			buyClickCallBack = callback;
		}
	}


	void OnCickSureBuyBtn(){
		AudioManager.instance.PlayEffect(SoundType.Button);
	
		if (buyClickCallBack != null) {
			buyClickCallBack ();
		}
	}

	/// <summary>
	/// Reads nowShowShopInfo, the entry last shown by ChoosePropItemShowPropInfo, and returns at
	/// once if nothing is selected.
	/// </summary>
	public void ShopPannelAdsBtnEabledCtr(){
		if (nowShowShopInfo == null) {
			
		} else {
			if (nowShowShopInfo.rewardType == ShopItemType.Ads) {//为广告类型

			}else{ // 非广告类型

			}
		}
	}

	void OnDisable(){
		// Forgets the shown entry when the window is disabled.
		nowShowShopInfo = null;
	}

	private ShopItemInfo nowShowShopInfo;

	/// <summary>
	/// Normal white, highlighted 245 grey and pressed 200 grey.
	/// </summary>
	void ChangeSelectedBtnColor(Button btn){
		ColorBlock cb = btn.colors;
		cb.normalColor = Color.white;
		cb.highlightedColor = new Color32(245,245,245,255);
		cb.pressedColor = new Color32(200,200,200,255);
		btn.colors = cb;
	}

	/// <summary>
	/// Replays the panel tween from the start, records the entry, returns the use button to a plain
	/// white look, then fills icon, cost and description by rewardType; the name is always set
	/// last.
	/// </summary>
	public void ChoosePropItemShowPropInfo(ShopItemInfo info){
		this.infoShowDoTween.enabled = true;
		this.Image_Sale.enabled = false;

		this.infoShowDoTween.DORestart (false);
		nowShowShopInfo = info;
		usedSelectdKnapsackItemBtn.GetComponent<Image> ().material = null;
		usedSelectdKnapsackItemBtn.GetComponent<Image> ().color = Color.white;
		ChangeSelectedBtnColor (usedSelectdKnapsackItemBtn.GetComponent<Button>());
		//显示购买与否
		switch (info.rewardType) {
		// Ad entries show no cost icon or price and use shop sprite 0.
		case ShopItemType.Ads:
			ShopPannelAdsBtnEabledCtr ();
			showKnapsackItemText_Des.text = info.des;
			this.Image_CostType.gameObject.SetActive(false);
			costNumberTxt.text = string.Empty;
			showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopItemSprite(0);
			break;
		case ShopItemType.Coin:
			this.Image_CostType.gameObject.SetActive(true);
			// Coin entries are priced in diamonds, so the diamond cost icon is shown.
			this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
			costNumberTxt.text = "     "+info.costNumber +string.Empty;
			// The cost text is padded with five spaces and the icon moves left by half of (digits
			// × 17 + 32): a cost of 250 has 3 digits, giving x = -(51 + 32) / 2 = -41.5 at y 18.
			this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			showKnapsackItemText_Des.text = info.des;
			showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopItemSprite(info.ID);
			break;
		case ShopItemType.Diamond:
			this.Image_CostType.gameObject.SetActive(false);
			// Diamond entries show the price with a ¥ prefix and the sale badge instead of a cost
			// icon.
			costNumberTxt.text = "￥" + info.costNumber;
			this.Image_Sale.enabled =true;
			showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemDiamondSprite (info.ID);
			// The bonus shown equals rewardNumber while IsFirstBuyCoin is false, and
			// extRewardNumber once it is true.
			if (!GamePlayData.GetInstance().IsFirstBuyCoin) {
				showKnapsackItemText_Des.text = "限时特价，购买"+info.rewardNumber+ "钻石，"+"<color=yellow>立即额外赠送 <size=40>  "+info.rewardNumber+" </size>钻石</color>";
			}else{
				showKnapsackItemText_Des.text = "限时特价，购买"+info.rewardNumber+ "钻石，"+"<color=yellow>立即额外赠送 <size=40>  "+info.extRewardNumber+" </size>钻石</color>";
			}
			break;
		case ShopItemType.Prop:
			// Props choose sprite and currency by propType: SmallHorn and DoubleExp_Times cost
			// coins, the others diamonds; all three DoubleExp types share the ExpCard sprite.
			if (info.propType == KnapsackProp.SmallHorn) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("SmallHorn");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Coin.ToString());
				costNumberTxt.text = "     " +info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} else if (info.propType == KnapsackProp.ChangeName) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("ChangName");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
				costNumberTxt.text = "     "+info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} else if (info.propType == KnapsackProp.ResurrectionCard) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("ResurrectionCard");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
				costNumberTxt.text = "     "+info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} else if (info.propType == KnapsackProp.DoubleExp_Day3) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("ExpCard");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
				costNumberTxt.text =  "     "+info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} else if (info.propType == KnapsackProp.DoubleExp_Day7) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("ExpCard");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
				costNumberTxt.text =  "     "+info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} else if (info.propType == KnapsackProp.DoubleExp_Times) {
				showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetShopitemPropSprite("ExpCard");
				this.Image_CostType.gameObject.SetActive(true);
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Coin.ToString());
				costNumberTxt.text =  "     "+info.costNumber +string.Empty;
				this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			} 
			showKnapsackItemText_Des.text = info.des;
			break;
		case ShopItemType.Box:
			// Boxes take their icon from iconString and their currency icon from costType; a
			// costType other than Coin or Diamond keeps the previous cost icon sprite.
			showKnapsackItemSprite.sprite = UIResourceManager.GetInstance ().GetKnapsackItemSprite(info.iconString);
			this.Image_CostType.gameObject.SetActive(true);
			if (info.costType == ShopItemType.Coin) {
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Coin.ToString());
			} else if (info.costType == ShopItemType.Diamond) {
				this.Image_CostType.sprite = UIResourceManager.GetInstance ().GetShopitemCostTypeSprite(ShopItemType.Diamond.ToString());
			}
			costNumberTxt.text =  "     "+info.costNumber +string.Empty;
			this.Image_CostType.rectTransform.anchoredPosition = new Vector2(-(info.costNumber.ToString().Length*17f+32f)/2,18f);
			showKnapsackItemText_Des.text = info.des;
			// Each box clicked while opened from the rune-shortage path is reported with the box's
			// name.
			if (IsFromRoleForNotEnuoghRune)
			{
				DataAnalysisHelper.RuneNotEnough("点击箱子",info.name);
			}
			break;
		}
		showKnapsackItemName.text = info.name;
	}

	// Update is called once per frame
	void Update () {
		
	}


}
