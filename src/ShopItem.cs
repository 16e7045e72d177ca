/*
 * Represents one purchasable shop entry and routes its purchase down one of two paths. Init copies
 * a ShopItemInfo into fields and draws the cost, reward, frame and icon; switching the entry's
 * Toggle on hands OnClickBuyBtn to Shop as the current buy action. Coin, prop and box rewards are
 * bought through an HTTP request whose reply updates currency, knapsack and analytics. Other
 * reward types go through the Android pay flow, whose three callbacks are attached before paying
 * and detached by whichever outcome arrives. While enabled, the entry also listens for the
 * first-buy event to refresh its bonus badge.
 */
using DG.Tweening;
using BrareRa;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;

public class ShopItem : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, EventListener
{
    //皮肤UI部分Code
    private GameObject buyBtn;
    private Text rewardNumberTxt;
    private Text extRewardNumberTxt;
    private Text costNumberTxt;
    private Text symbolTxt;
    private Text titleTxt;
    private Image shopSprite;
    private Image firstPurImage;
    private GameObject costTypeGo;
    private GameObject exRewardGo;
    private Image itemPropertyGo;
    private Image Image_CostType;
    //通用数据
    private string item;
    private string itemname;
    private int costNumber;
    private int rewardNumber;
    /// <summary>
    /// costType decides how the price is drawn and which frame a box gets; rewardType decides the
    /// buy path taken in OnClickBuyBtn.
    /// </summary>
    private ShopItemType costType;
    private ShopItemType rewardType;
    private string symbol;
    private string title;

    private int shopItemID;
    private int propOrCoinID;
    private ShopItemInfo itemInfo;

    private KnapsackProp shopPropType;  //表明是按东西类型

    //道具样式UI部分
    private Image selectedImage;        //选中状态
    private Image unSelectedImage;      //未被选中状态
    /// <summary>
    /// Overwritten in Awake with this object's own Toggle, whatever was assigned in the Inspector.
    /// </summary>
    public Toggle propToggle;

    private bool isToggleOn;
    /// <summary>
    /// The setter always reruns OnToggleIsOn, even when the value is unchanged, so assigning true
    /// registers this entry with Shop again.
    /// </summary>
    public bool IsToggleOn
    {
        get
        {
            return isToggleOn;
        }

        set
        {
            isToggleOn = value;
            OnToggleIsOn(isToggleOn);
        }
    }

    //是否看广告获得后的添加
    private bool isAdsAdd = false;
    private bool IsAdsAdd
    {
        get
        {
            return isAdsAdd;
        }

        set
        {
            isAdsAdd = value;
        }
    }

    /// <summary>
    /// Two different objects are looked up here: Image_CostType is the cost icon whose sprite and
    /// position Init changes, while Image-CostType is held in costTypeGo.
    /// </summary>
    private void Awake()
    {
        //皮肤代码
        buyBtn = GameUtility.FindDeepChild(gameObject, "Button-Buy").gameObject;
        rewardNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-RewardNumber");
        extRewardNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-GiveNumber");
        costNumberTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-CostNumber");
        symbolTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Symbol");
        shopSprite = GameUtility.FindDeepChild<Image>(gameObject, "Image-ShopSprite");
        firstPurImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Sale");
        Image_CostType = GameUtility.FindDeepChild<Image>(gameObject, "Image_CostType");
        costTypeGo = GameUtility.FindDeepChild(gameObject, "Image-CostType").gameObject;
        exRewardGo = GameUtility.FindDeepChild(gameObject, "Image-Give").gameObject;
        itemPropertyGo = GameUtility.FindDeepChild<Image>(gameObject, "Image_BUY");

        //道具代码
        selectedImage = GameUtility.FindDeepChild<Image>(gameObject, "SelectedImage");
        unSelectedImage = GameUtility.FindDeepChild<Image>(gameObject, "UnSelectedImage");
        propToggle = gameObject.GetComponent<Toggle>();
        // Every change of the Toggle's value flows through OnToggleValueChanged into IsToggleOn.
        propToggle.onValueChanged.AddListener(OnToggleValueChanged);
    }

    /// <summary>
    /// Needs Awake to have run, since every UI field it writes comes from there. The whole info is
    /// kept in itemInfo, and the purchase and analytics code later reads from it as well as from
    /// the copied fields.
    /// </summary>
    public void Init(ShopItemInfo info)
    {
        itemInfo = info;
        costType = itemInfo.costType;
        rewardNumber = itemInfo.rewardNumber;
        costNumber = itemInfo.costNumber;
        shopItemID = itemInfo.ID;
        rewardType = itemInfo.rewardType;
        itemname = itemInfo.name;
        item = itemInfo.item;
        IsAdsAdd = false;

        // Only Dollar and RMB set a symbol; for other cost types symbol keeps its earlier value
        // and is not shown.
        switch (costType)
        {
            case ShopItemType.Dollar:
                symbol = "$";
                break;

            case ShopItemType.RMB:
                symbol = "￥";
                break;
        }
        // Resetting through the property hides the selected image without calling Shop, because
        // only the true branch of OnToggleIsOn does that.
        IsToggleOn = false;

        shopPropType = info.propType;
        if (costType == ShopItemType.Diamond)
        {
            Image_CostType.gameObject.SetActive(true);
            Image_CostType.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Diamond");
            rewardNumberTxt.text = "X " + rewardNumber.ToString();
            costNumberTxt.text = "     " + costNumber.ToString();
            // Places the cost icon ahead of the digits at x = -(digits × 17 + 32) / 2, so a cost
            // of 120 (3 digits) gives -(51 + 32) / 2 = -41.5; the five leading spaces in the cost
            // text leave room for the icon.
            Image_CostType.rectTransform.anchoredPosition = new Vector2(-(costNumber.ToString().Length * 17f + 32f) / 2f, 18f);
        }
        else if (costType == ShopItemType.Coin)
        {
            Image_CostType.gameObject.SetActive(true);
            Image_CostType.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Coin");
            costNumberTxt.text = "     " + costNumber.ToString();
            rewardNumberTxt.text = "X " + rewardNumber.ToString();
            Image_CostType.rectTransform.anchoredPosition = new Vector2(-(costNumber.ToString().Length * 17f + 32f) / 2f, 18f);
        }
        else if (costType == ShopItemType.RMB)
        {
            // Real-money prices show the currency symbol and number only, so the cost icon is
            // hidden.
            Image_CostType.gameObject.SetActive(false);
            rewardNumberTxt.text = "X " + rewardNumber.ToString();
            costNumberTxt.text = symbol + costNumber.ToString();
        }

        // Frames come in a coin style and a diamond style, and the frame image and its first child
        // always get the same sprite. Coin and diamond icons are looked up by shop item ID, props
        // and boxes by info.iconString.
        switch (rewardType)
        {
            case ShopItemType.Coin:
                shopSprite.sprite = UIResourceManager.GetInstance().GetShopItemSprite(shopItemID);
                unSelectedImage.sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("coin");
                unSelectedImage.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("coin");
                break;

            case ShopItemType.Diamond:
                unSelectedImage.sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                unSelectedImage.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                shopSprite.sprite = UIResourceManager.GetInstance().GetShopitemDiamondSprite(shopItemID);
                break;

            case ShopItemType.Prop:
                unSelectedImage.sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                unSelectedImage.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                shopSprite.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(info.iconString);
                break;
            case ShopItemType.Box:
                // A box's frame follows the currency it costs rather than what it gives; a box
                // priced any other way keeps its previous frame.
                if (costType == ShopItemType.Coin)
                {
                    unSelectedImage.sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("coin");
                    unSelectedImage.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("coin");
                }
                else if (costType == ShopItemType.Diamond)
                {
                    unSelectedImage.sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                    unSelectedImage.transform.GetChild(0).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetShopitemFrameSprite("diamond");
                }
                shopSprite.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(info.iconString);
                break;
        }

        // Double-experience cards show their duration (3 days, 7 days or 10 matches) in place of
        // the reward count written above.
        if (info.propType == KnapsackProp.DoubleExp_Day3)
        {
            rewardNumberTxt.text = "(3日)";
        }
        if (info.propType == KnapsackProp.DoubleExp_Day7)
        {
            rewardNumberTxt.text = "(7日)";
        }
        if (info.propType == KnapsackProp.DoubleExp_Times)
        {
            rewardNumberTxt.text = "(10场)";
        }
        IsBuySomething();
    }

    /// <summary>
    /// Coin, prop and box rewards go through the server; every other reward type goes through
    /// Android pay, using a pay point mapped from the item ID.
    /// </summary>
    public void OnClickBuyBtn()
    {
        Debug.Log("ClickBuyBtn____" + shopItemID);
        if (rewardType == ShopItemType.Coin)
        {
            BuyPropAndCoinFromServer(shopItemID);
        }
        else if (rewardType == ShopItemType.Prop)
        {
            BuyPropAndCoinFromServer(shopItemID);
        }
        else if (rewardType == ShopItemType.Box)
        {
            BuyPropAndCoinFromServer(shopItemID);
        }
        else
        {
            int androidBuyDiamondID = AndroidPayClass.GetAndroidPayPoint(itemInfo.ID);
            Debug.Log("当前的计费点是：：" + androidBuyDiamondID);
            // A negative pay point means no mapping. Returning here happens before the callbacks
            // are attached or the shield is started, so nothing needs undoing.
            if (androidBuyDiamondID < 0)
            {
                return;
            }
            // Callbacks are attached before the pay call so that no outcome is missed; each of the
            // three outcome handlers removes them again.
            AddEvent();
            GlobalHttpUIShield.GetInstance().ShieldStart(false);
            Debug.Log("商店 " + costNumberTxt.text + " 人民币购买钻石"+"\t计费点是::" + androidBuyDiamondID);
            AndroidPayClass.OnAndroidPayClick(androidBuyDiamondID);
            Debug.Log("商店 " + costNumberTxt.text + " 人民币购买钻石");
        }
    }

    void OnEnable()
    {
        // Listening only while enabled means a disabled entry ignores first-buy changes; Init
        // calls IsBuySomething itself to cover the initial state.
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    /// <summary>
    /// Only diamond rewards show a bonus. Before the first purchase (IsFirstBuyCoin false) the sale
    /// badge appears and the bonus equals rewardNumber, so 60 diamonds shows a bonus of 60;
    /// afterwards the badge is hidden and the bonus is extRewardNumber. Other reward types end with
    /// both hidden.
    /// </summary>
    private void IsBuySomething()
    {
        firstPurImage.gameObject.SetActive(false);
        extRewardNumberTxt.transform.parent.gameObject.SetActive(false);
        if (!GamePlayData.GetInstance().IsFirstBuyCoin && rewardType == ShopItemType.Diamond)
        {
            extRewardNumberTxt.transform.parent.gameObject.SetActive(true);
            firstPurImage.gameObject.SetActive(true);
            extRewardNumberTxt.text = itemInfo.rewardNumber.ToString();
        }
        else if (rewardType == ShopItemType.Diamond)
        {
            extRewardNumberTxt.transform.parent.gameObject.SetActive(true);
            firstPurImage.gameObject.SetActive(false);
            extRewardNumberTxt.text = itemInfo.extRewardNumber.ToString();
        }
    }

    /// <summary>
    /// 玩家退出支付界面
    /// </summary>
    void BuyExit()
    {
        // Exit and failure tear down the same way: detach the pay callbacks, end the shield begun
        // in OnClickBuyBtn and record the purchase as unsuccessful.
        Debug.Log("BuyExit");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        DataAnalysisHelper.ShopBuyItem(itemname, false);
    }

    /// <summary>
    /// 玩家支付失败
    /// </summary>
    void BuyFalied()
    {
        // Same teardown as BuyExit; the two differ only in their debug text.
        Debug.Log("BuyFalied");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        DataAnalysisHelper.ShopBuyItem(itemname, false);
    }

    void IosBuyDiamondSuccess()
    {
        // Records an iOS real-money spend of costNumber for this item ID and touches no UI or
        // callback state.
        DataAnalysisHelper.ShopCostRMB(itemInfo.ID.ToString(), itemInfo.costNumber, "Ios");
    }

    /// <summary>
    /// 支付成功
    /// </summary>
    public void buySuccess()
    {
        // Runs as the Android pay success callback. It logs the spend and the diamonds gained,
        // plays a diamond particle burst, then detaches the callbacks and ends the shield just as
        // the failure paths do.
        AudioManager.instance.PlayEffect(SoundType.Sound_ShopBuySuccess);
        //打点统计
        DataEyeShop();
        DataAnalysisHelper.ShopCostRMB(itemInfo.ID.ToString(), itemInfo.costNumber, "支付宝");
        DataAnalysisHelper.VirtualCurrencyStatistics_get("人民币购买" + itemInfo.rewardNumber + "钻石", "钻石", itemInfo.rewardNumber, GamePlayData.GetInstance().PlayerDiamondNummber);

        // The effect is parented to the Shop rather than to this entry, and it is destroyed after
        // its ParticleSystem duration.
        GameObject coin50 = Instantiate(UIResourceManager.GetInstance().LoadParticle("Diamond"), Vector3.zero, Quaternion.identity, Shop.instance.gameObject.transform) as GameObject;
        coin50.transform.localScale = Vector3.one;
        coin50.transform.localPosition = new Vector3(0, 0, -5);
        GameUtility.GetInstance().DelayTime(coin50.GetComponent<ParticleSystem>().duration, () =>
        {
            Destroy(coin50.gameObject);
        });
        AudioManager.instance.PlayEffect(SoundType.Sound_GetCoin);
        Debug.Log("androidBuySuccess");
        RemoveEvent();
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        GameUtility.GetInstance().CreateDoMoveTips("购买成功");
    }

    void AddEvent()
    {
        // Each call adds one subscription per callback, so it must be matched by exactly one
        // RemoveEvent.
        AndroidPayClass.instance.buySuccessCallBack += new Action(buySuccess);
        AndroidPayClass.instance.buyExitCallBack += new Action(BuyExit);
        AndroidPayClass.instance.buyFaliedCallBack += new Action(BuyFalied);
    }

    void RemoveEvent()
    {
        // Removing with a fresh Action works because delegates compare equal when their target and
        // method match.
        AndroidPayClass.instance.buySuccessCallBack -= new Action(buySuccess);
        AndroidPayClass.instance.buyExitCallBack -= new Action(BuyExit);
        AndroidPayClass.instance.buyFaliedCallBack -= new Action(BuyFalied);
    }

    void BuyPropAndCoinFromServer(int propid)
    {
        // Code 700 is success: the reply's knapsack string and its coin and diamond values replace
        // the local state, and their change events fire before analytics run. Codes 701 and 702
        // are passed to DealNotEnoughMoney; any other code only reaches the knapsack refresh at
        // the end.
        HttpHelper.BuyPropFromServer(propid, (ResponseData r_data) =>
        {
            if (r_data.code == 700)
            {
                AudioManager.instance.PlayEffect(SoundType.Sound_ShopBuySuccess);
                GameUtility.GetInstance().CreateDoMoveTips("购买成功");

                string s_knapsack = (string)r_data.data["knapsack"]; 	//背包信息
                GamePlayData.GetInstance().DealKnapsackInfoMessage(s_knapsack);
                int coin = (int)r_data.data["coin"];//现持有金币
                GamePlayData.GetInstance().PlayerCoinNumber = coin;
                // Fired after the stored value is set, so listeners that read GamePlayData see the
                // new amount.
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>("event_Coin_Change", coin);

                int diamond = (int)r_data.data["diamond"];//现持有钻石
                GamePlayData.GetInstance().PlayerDiamondNummber = diamond;
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<int>("event_Diamond_Change", diamond);

                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info"); //刷新背包信息

                DataEyeShop();

                if (itemInfo.rewardType == ShopItemType.Coin)
                {
                    //打点统计
                    DataAnalysisHelper.VirtualCurrencyStatistics_lost("钻石购买" + itemInfo.rewardNumber + "金币", "钻石", itemInfo.costNumber, GamePlayData.GetInstance().PlayerDiamondNummber);
                    // Balances are read after they were overwritten above, so the logged remaining
                    // amounts are the server's post-purchase values.
                    DataAnalysisHelper.VirtualCurrencyStatistics_get("钻石购买" + itemInfo.rewardNumber + "金币", "金币", itemInfo.rewardNumber, GamePlayData.GetInstance().PlayerCoinNumber);
                    GameObject coin50 = Instantiate(UIResourceManager.GetInstance().LoadParticle("Coin50"), Vector3.zero, Quaternion.identity, Shop.instance.gameObject.transform) as GameObject;
                    coin50.transform.localScale = Vector3.one;
                    coin50.transform.localPosition = new Vector3(0, 0, -5);
                    GameUtility.GetInstance().DelayTime(coin50.GetComponent<ParticleSystem>().duration, () =>
                    {
                        Destroy(coin50.gameObject);
                    });
                    AudioManager.instance.PlayEffect(SoundType.Sound_GetCoin);
                }
                else if (itemInfo.rewardType == ShopItemType.Prop)
                {
                    if (itemInfo.propType == KnapsackProp.ChangeName)
                    {
                        DataAnalysisHelper.VirtualCurrencyStatistics_lost("钻石购买" + itemInfo.rewardNumber + "改名卡", "钻石", itemInfo.costNumber, GamePlayData.GetInstance().PlayerDiamondNummber);
                    }
                    else if (itemInfo.propType == KnapsackProp.ResurrectionCard)
                    {
                        DataAnalysisHelper.VirtualCurrencyStatistics_lost("钻石购买" + itemInfo.rewardNumber + "复活卡", "钻石", itemInfo.costNumber, GamePlayData.GetInstance().PlayerDiamondNummber);
                    }
                    else if (itemInfo.propType == KnapsackProp.DoubleExp_Day3 || itemInfo.propType == KnapsackProp.DoubleExp_Day7 || itemInfo.propType == KnapsackProp.DoubleExp_Times)
                    {
                        if (itemInfo.costType == ShopItemType.Coin)
                            DataAnalysisHelper.VirtualCurrencyStatistics_lost("金币购买" + itemInfo.rewardNumber + "双倍经验卡", "金币", itemInfo.costNumber, GamePlayData.GetInstance().PlayerCoinNumber);
                        else
                            DataAnalysisHelper.VirtualCurrencyStatistics_lost("钻石购买" + itemInfo.rewardNumber + "双倍经验卡", "钻石", itemInfo.costNumber, GamePlayData.GetInstance().PlayerDiamondNummber);
                    }
                    else
                    {
                        // Any prop type not matched above is logged as a small horn bought with
                        // coins.
                        DataAnalysisHelper.VirtualCurrencyStatistics_lost("金币购买" + itemInfo.rewardNumber + "小喇叭", "金币", itemInfo.costNumber, GamePlayData.GetInstance().PlayerCoinNumber);
                    }
                }
                else if (itemInfo.rewardType == ShopItemType.Box)
                {
                    if (itemInfo.costType == ShopItemType.Coin)
                    {
                        DataAnalysisHelper.VirtualCurrencyStatistics_lost("金币购买"+itemInfo.rewardNumber+"个"+itemInfo.name, "金币", itemInfo.costNumber, GamePlayData.GetInstance().PlayerCoinNumber);
                    }
                    else
                    {
                        DataAnalysisHelper.VirtualCurrencyStatistics_lost("钻石购买" + itemInfo.rewardNumber + "个" + itemInfo.name, "钻石", itemInfo.costNumber, GamePlayData.GetInstance().PlayerDiamondNummber);
                    }
                    DataAnalysisHelper.GetBox("商店");
                    //决斗场界面显示物品
                    if (BuyBoxTips.instance != null)
                    {
                        // The box tip panel is optional, so the shown item is only passed on when
                        // an instance exists.
                        BuyBoxTips.instance.Init(itemInfo.propType, itemInfo.name);
                    }
                }
            }
            else if (DealNotEnoughMoney(r_data.code))
            {
                DataAnalysisHelper.ShopBuyItem(item, false);
            }
            // Runs for every reply, whether or not the purchase succeeded.
            MainInterface.instance.updateKnapsack();
        });
    }

    /// <summary>
    /// 金币不足（701）、钻石不足（702）：提示，商店选中金币、钻石页（不在商店时打开商店）；其它返回码返回false
    /// </summary>
    public static bool DealNotEnoughMoney(int code)
    {
        if (code != 701 && code != 702)
        {
            return false;
        }
        GlobalHttpUIShield.GetInstance().Shielding = true;
        GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
        Debug.LogError(HttpHelper.LogError(code));
        GameUtility.GetInstance().CreateDoMoveTips(HttpHelper.LogError(code));
        // An already open shop is reused and only re-initialised; 701 selects the coin page and
        // 702 the diamond page.
        if (UIMainController.GetInstance().GetCurrentUIType() != UIType.Shop)
        {
            UIMainController.GetInstance().Push(UIType.Shop);
        }
        Shop.instance.Init(code == 701 ? ShopItemType.Coin : ShopItemType.Diamond, false);
        return true;
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
    }

    //改变toggle选中状态时调用
    private void OnToggleIsOn(bool isOn)
    {
        // The unselected image stays active in both states, so selection only overlays
        // selectedImage. Turning on makes this entry's OnClickBuyBtn the Shop's pending buy action
        // and shows the item's details.
        if (isOn)
        {
            selectedImage.gameObject.SetActive(true);
            unSelectedImage.gameObject.SetActive(true);
            Shop.instance.OnShopItemBeChoose(new Action(OnClickBuyBtn));
            Shop.instance.ChoosePropItemShowPropInfo(itemInfo);   //选中道具
        }
        else
        {
            selectedImage.gameObject.SetActive(false);
            unSelectedImage.gameObject.SetActive(true);
        }
    }

    private void OnToggleValueChanged(bool isOn)
    {
        Debug.LogError("OnToggleValueChangedOnToggleValueChanged");
        IsToggleOn = isOn;
    }

    /// <summary>
    /// Builds one analytics record per purchase. RMB items use name as the ID and others the item
    /// key. buyNum is rewardNumber only for small horns (5 horns gives 5) and 1 otherwise. RMB
    /// purchases also log a second bought item named after the diamond count.
    /// </summary>
    void DataEyeShop()
    {
        DataEyePropInfo info = new DataEyePropInfo();
        if (itemInfo.costType == ShopItemType.RMB)
        {
            info.ID = itemInfo.name;
            DataAnalysisHelper.ShopBuyItem(itemname, true);
        }
        else
        {
            info.ID = itemInfo.item;
            DataAnalysisHelper.ShopBuyItem(itemname, true); 
        }
        info.itemType = itemInfo.name;
        if (itemInfo.propType == KnapsackProp.SmallHorn)
        {
            info.buyNum = itemInfo.rewardNumber;
        }
        else
        {
            info.buyNum = 1;
        }
        info.vituralCurrency = itemInfo.costNumber;
        if (itemInfo.costType == ShopItemType.Diamond)
        {
            info.currencyType = "钻石";
        }
        else if (itemInfo.costType == ShopItemType.Coin)
        {
            info.currencyType = "金币";
        }
        else if (itemInfo.costType == ShopItemType.RMB)
        {
            info.currencyType = "人民币";
            DataAnalysisHelper.ShopBuyItem(itemInfo.rewardNumber + "钻石", true);
        }
        DataAnalysisHelper.ShopPropsStatistics(info);
    }

    #region EventListener
    /// <summary>
    /// 玩家第一次购买值
    /// </summary>
    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_firstBuy_coin", new Action(IsBuySomething));
    }

    /// <summary>
    /// 取消玩家第一次购买值
    /// </summary>
    public void UnRegisterEvent()
    {
        // A new Action still matches the one added in RegisterEvent, because delegate equality
        // compares target and method; this lets OnDisable undo OnEnable.
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_firstBuy_coin", new Action(IsBuySomething));
    }
    #endregion

}
