/*
 * Drives the inventory window: it builds a filtered list of owned items from the shared game-play
 * data, shows them in a pooled set of toggle rows, and shows the chosen item's icon, name and
 * description in a detail panel. A category toggle leads to DealChooseKnapsackPropTypeState, which
 * collects item records for that category, sorts them, and either shows an empty-state panel or
 * fills the rows. A row then calls ChoosePropItemShowPropInfo, which stores the selection in kinfo
 * and propType for the use, analyze and synthesis buttons to act on. Using an item either opens
 * another window through the main controller or calls the server, and server replies rebuild the
 * shared data and redraw the current category. Awake must run before Init, and Init must load the
 * row prefab before any rows are created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory window that is also an event listener; its refresh listener is registered only while
/// the object is enabled.
/// </summary>
public class Knapsack : UIBaseWindow, EventListener {
    /// <summary>
    /// Static handle to the window, assigned in Awake.
    /// </summary>
    public static Knapsack instance;
    GameObject closedBtn;
    Transform knapsackToggleParent;
    GameObject knapsackItemPrefab;
    Image showKnapsackItemSprite;
    Text showKnapsackItemText_Des;
    Text showKnapsackItemName;
    GameObject usedSelectdKnapsackItemBtn;
    Scrollbar scrollBar;
    /// <summary>
    /// Record of the row last passed to ChoosePropItemShowPropInfo; the use, analyze, synthesis and
    /// exp-card handlers all read it.
    /// </summary>
    KnapsackItemInfo kinfo;
    GameObject noPropTips;
    Transform knapsackPropShowPanel;
    ToggleGroup itemToggleGroup;
    Transform KnapsackPropTypePanel;
    /// <summary>
    /// Category currently shown; UpdateInfoShow redraws it, and the go-buy button picks the shop
    /// section from it.
    /// </summary>
    public KnapsackProp nowSelectedKnapsackProp;
    /// <summary>
    /// Enum of the selected item, copied from kinfo; OnClickUsePropBtn branches on it and
    /// OnWindowEnable resets it to Unknown.
    /// </summary>
    KnapsackProp propType;
    GameObject Button_GoBuy;
    GameObject Button_AnalyzeRune;
    GameObject Button_SynthesisRune;

    List<KnapsackItem> nowSelectedPropItemList = new List<KnapsackItem>(); // 当前选择界面存在的item 
    /// <summary>
    /// Row pool that only grows; rows beyond the current list length are not destroyed but passed
    /// to SetToggleGroupOut.
    /// </summary>
    List<KnapsackItem> allCreatePropItemList = new List<KnapsackItem>(); //所有创建的 package prop
    /// <summary>
    /// Category toggles in the child order of the type panel; SetKnapsackPropTypeToggleProp assigns
    /// their categories by position.
    /// </summary>
    List<KnapsackPropTypeToggle> listPropTypeToggle = new List<KnapsackPropTypeToggle>();

    private void Awake() {
        instance = this;
        // Each lookup is by child name and the result is dereferenced at once, so every named
        // object must exist in the window's hierarchy.
        closedBtn = GameUtility.FindDeepChild(this.gameObject, "Button_Close").gameObject;
        knapsackPropShowPanel = GameUtility.FindDeepChild(this.gameObject, "knapsackPropShowPanel");
        // The detail widgets are searched only inside the detail panel, so they must be its
        // descendants.
        showKnapsackItemSprite = GameUtility.FindDeepChild<Image>(knapsackPropShowPanel.gameObject, "Image_PropIcon");
        showKnapsackItemText_Des = GameUtility.FindDeepChild<Text>(knapsackPropShowPanel.gameObject, "Text_PropDes");
        showKnapsackItemName = GameUtility.FindDeepChild<Text>(knapsackPropShowPanel.gameObject, "Text_PropName");
        usedSelectdKnapsackItemBtn = GameUtility.FindDeepChild(this.gameObject, "Button_UseSelectedItem").gameObject;
        knapsackToggleParent = GameUtility.FindDeepChild(this.gameObject, "KnapsackPropItemPanel");
        KnapsackPropTypePanel = GameUtility.FindDeepChild(this.gameObject, "KnapsackPropTypePanel");
        noPropTips = GameUtility.FindDeepChild(this.gameObject, "NoPropTipsPanel").gameObject;
        // The go-buy button lives inside the empty-state panel, so it can only be seen while that
        // panel is shown.
        Button_GoBuy = GameUtility.FindDeepChild(noPropTips, "Button_GoBuy").gameObject;
        scrollBar = GameUtility.FindDeepChild<Scrollbar>(this.gameObject, "Scrollbar");
        // Rows join this group in SetAndCreatePropItem, so only one row can be on at a time.
        itemToggleGroup = knapsackToggleParent.GetComponent<ToggleGroup>();
        Button_AnalyzeRune = GameUtility.FindDeepChild(this.gameObject, "Button_AnalyzeRune").gameObject;
        Button_SynthesisRune = GameUtility.FindDeepChild(this.gameObject, "Button_SynthesisRune").gameObject;

        // Order matters: positions 0 to 3 here become All, Prop, Box and Rune in
        // SetKnapsackPropTypeToggleProp, and Init selects a toggle by the same position.
        foreach (Transform t in KnapsackPropTypePanel) {
            listPropTypeToggle.Add(t.GetComponent<KnapsackPropTypeToggle>());
        }

        EventTriggerListener.OnClickAddListener(closedBtn, OnClickClosedBtn);
        EventTriggerListener.OnClickAddListener(usedSelectdKnapsackItemBtn, OnClickUsePropBtn);
        EventTriggerListener.OnClickAddListener(Button_AnalyzeRune, OnClickAnalyzeBtn);
        EventTriggerListener.OnClickAddListener(Button_SynthesisRune, OnClickSynthesisBtn);
        // Opens the shop from the empty-state panel; the Box category opens the box section, and
        // any other category opens the prop section.
        EventTriggerListener.OnClickAddListener(Button_GoBuy, () => {
            UIMainController.GetInstance().Push(UIType.Shop);
            if (nowSelectedKnapsackProp == KnapsackProp.Box) {
                UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Box, false);
            } else {
                UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Prop, false);
            }
        });
        // Both start hidden; SetPropItemState shows go-buy for an empty category, and
        // SetAndCreatePropItem decides on the scroll bar after measuring.
        Button_GoBuy.gameObject.SetActive(false);
        scrollBar.gameObject.SetActive(false);
        SetKnapsackPropTypeToggleProp();
    }
    // 设置KnapsackPropTypeToggle的prop属性，用来区分toggle分类
    private void SetKnapsackPropTypeToggleProp() {
        // Requires at least four toggle children under the type panel, in this order; no toggle is
        // given the Package category.
        listPropTypeToggle[0].PropType = KnapsackProp.All;
        listPropTypeToggle[1].PropType = KnapsackProp.Prop;
        listPropTypeToggle[2].PropType = KnapsackProp.Box;
        listPropTypeToggle[3].PropType = KnapsackProp.Rune;

    }
    // 初始化界面
    public void Init(int index) {
        // The prefab is loaded here rather than in Awake; SetAndCreatePropItem instantiates it, so
        // Init must run before any category is drawn.
        knapsackItemPrefab = UIResourceManager.GetInstance().KnapsackItemPrefab();
        // index picks a category toggle by position (0 All, 1 Prop, 2 Box, 3 Rune); both the Unity
        // toggle and the toggle's own flag are switched on.
        listPropTypeToggle[index].GetComponent<Toggle>().isOn = true;
        listPropTypeToggle[index].IsToggleOn = true;
    }
    // 显示无道具界面
    void ShowNoPropTips() {
        // The empty state hides the detail panel, so details of an earlier selection stay out of
        // view.
        noPropTips.gameObject.SetActive(true);
        knapsackPropShowPanel.gameObject.SetActive(false);
    }
    // 隐藏无道具界面
    void HideNoPropTips() {
        noPropTips.gameObject.SetActive(false);
        knapsackPropShowPanel.gameObject.SetActive(true);
    }
    // 分析翻译
    void OnClickAnalyzeBtn() {
        // Passes the enum, name and icon of the rune that the last row selection stored in kinfo.
        UIMainController.GetInstance().Push(UIType.RuneAnalyzeAndSynthesis);
        UIWindowManager.GetInstance().GetWindow(UIType.RuneAnalyzeAndSynthesis).GetComponent<RuneAnalyzeAndSynthesis>().InitAnalyzeRune(kinfo.knapsackPpropEnum, kinfo.knapsackPropName, kinfo.iconString);

    }
    // 合成符文
    void OnClickSynthesisBtn() {
        // Same as analyze but starts synthesis mode; this button stays enabled even when the rune
        // count is zero.
        UIMainController.GetInstance().Push(UIType.RuneAnalyzeAndSynthesis);
        UIWindowManager.GetInstance().GetWindow(UIType.RuneAnalyzeAndSynthesis).GetComponent<RuneAnalyzeAndSynthesis>().InitSynthesisRune(kinfo.knapsackPpropEnum, kinfo.knapsackPropName, kinfo.iconString);
    }
    // 点击关闭按钮
    private void OnClickClosedBtn() {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
    /// <summary>
    /// 使用或者打开选择道具
    /// </summary>
    private void OnClickUsePropBtn() {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Branches on propType as set by the chosen row; an Unknown propType matches none of these
        // branches.
        if (propType == KnapsackProp.SmallHorn) {                                                         /*使用小喇叭，打开聊天留言板*/
            UIMainController.GetInstance().Push(UIType.MessageBoard);
        }
        else if (propType == KnapsackProp.DoubleExp_Day3 || propType == KnapsackProp.DoubleExp_Day7 || propType == KnapsackProp.DoubleExp_Times) {                   /*使用双倍经验卡，接口数据*/
            // Server call; the shared data is updated later, in UseExpCard's callback.
            UseExpCard();
        }
        else if (propType == KnapsackProp.Bronze_Box || propType == KnapsackProp.Silver_Box || propType == KnapsackProp.Gold_Box || propType == KnapsackProp.Ghost_Box) {                            /*使用宝箱*/
            // The box branch returns early because box records also carry a type letter, and
            // falling through would send it to OnRuneBeChoose: a silver box's "S" would open the
            // special role list.
            DataAnalysisHelper.OpenBox();
            openBox(propType);
            return;
        }
        else if (propType == KnapsackProp.CommonRaffleTickets || propType == KnapsackProp.SupperRaffleTickets) {               /* 使用抽奖券，打开抽奖页面 */
            UIMainController.GetInstance().Push(UIType.Turnplate);
        }
        else if (propType == KnapsackProp.ChangeName) {                                                      /* 使用改名卡，打开改名页面 */
            UIMainController.GetInstance().Push(UIType.NickName);
            UIWindowManager.GetInstance().GetWindow(UIType.NickName).gameObject.GetComponent<NickName>().PopEnable(true);
        }

        /* 打开符文 */
        if (kinfo.type != null && kinfo.type != string.Empty) {
            OnRuneBeChoose(kinfo.type);
        }
    }
    //------------------------------------------------------- network message method--------------------------------
    private void UseExpCard() {
        // Sends the card enum as an int. The callback copies the new exp-card counters from the
        // reply into shared data and fires events so listeners redraw.
        BrareRa.HttpHelper.UseDoubleExpCard((int)kinfo.knapsackPpropEnum, r_data => {
            DataAnalysisHelper.UseDoubleExpCard(kinfo.knapsackPropName);

            GameUtility.GetInstance().CreateDoMoveTips("使用成功");
            // exp2r holds the remaining count; exp2t holds an end time that is compared against
            // server time.
            GamePlayData.GetInstance().ExpCardRemainingTimes = (int)r_data.data["exp2r"];
            int targetTime = (int)r_data.data["exp2t"];
            // Server time is held as a string and parsed here; a non-numeric value makes int.Parse
            // throw.
            int nowTimeStamp = int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server());
            // An end time within 5 seconds of now counts as finished. Target 1000 and now 998 give
            // a difference of 2, so the day timer is stored as 0; at 1010 the difference is 12, so
            // 1010 is stored.
            if ((Mathf.Abs(targetTime - nowTimeStamp)) < 5) {
                GamePlayData.GetInstance().ExpCardRemainingTime_Day = 0;
            }
            else {
                GamePlayData.GetInstance().ExpCardRemainingTime_Day = targetTime;
            }

            // The reply may carry a new knapsack string; when it does, the shared data is rebuilt
            // from it, and the update event makes this window call UpdateInfoShow while it is
            // enabled.
            if (r_data.data.Contains("knapsack")) {
                String packStr = (string)r_data.data["knapsack"];
                GamePlayData.GetInstance().DealKnapsackInfoMessage(packStr);
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
            }

            // Fired on every successful reply, whether or not the knapsack field was present.
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_use_card");
        });
    }
    /// <summary>
    /// Maps each box kind to its own request id; any other prop sends nothing. Every reply is
    /// handled by deCodeOpenBoxJson.
    /// </summary>
    private void openBox(KnapsackProp propType) {
        switch (propType) {
            case KnapsackProp.Bronze_Box:
                BrareRa.HttpHelper.OpenBox(121, (BrareRa.ResponseData r_data) => {
                    deCodeOpenBoxJson(r_data);
                });
                break;
            case KnapsackProp.Silver_Box:
                BrareRa.HttpHelper.OpenBox(122, (BrareRa.ResponseData r_data) => {
                    deCodeOpenBoxJson(r_data);
                });
                break;
            case KnapsackProp.Gold_Box:
                BrareRa.HttpHelper.OpenBox(123, (BrareRa.ResponseData r_data) => {
                    deCodeOpenBoxJson(r_data);
                });
                break;
            case KnapsackProp.Ghost_Box:
                BrareRa.HttpHelper.OpenBox(124, (BrareRa.ResponseData r_data) => {
                    deCodeOpenBoxJson(r_data);
                });
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// The box contents are a JSON string nested in the reply and are decoded to a Hashtable. Each
    /// of the seven keys must be present and numeric, or the Convert calls throw.
    /// </summary>
    private void deCodeOpenBoxJson(BrareRa.ResponseData r_data) {
        Hashtable ht = (Hashtable)JSON.JsonDecode(r_data.data["contents"].ToString());
        int ra = System.Convert.ToInt32(ht["ra"].ToString());
        int rb = System.Convert.ToInt32(ht["rb"].ToString());
        int rc = System.Convert.ToInt32(ht["rc"].ToString());
        int rd = System.Convert.ToInt32(ht["rd"].ToString());
        int rr = System.Convert.ToInt32(ht["rr"].ToString());           //符文 r
        int rs = System.Convert.ToInt32(ht["rs"].ToString());           //符文 s
        int rolerand = System.Convert.ToInt32(ht["role"].ToString());   //角色


        //打开宝箱了 则减少对应宝箱的数量 handling:
        GamePlayData.GetInstance().DealKnapsackInfoMessage(r_data.data["knapsack"].ToString());

        UpdateInfoShow();

        // The result window is pushed after the redraw, then filled with the seven decoded values
        // in the order initBoxContent takes them.
        UIMainController.GetInstance().Push(UIType.OpenBox);

        UIWindowManager.GetInstance().GetWindow(UIType.OpenBox).GetComponent<OpenBox>().initBoxContent(ra, rb, rc, rd, rr, rs, rolerand);

        Debug.LogError(ht["rb"] + "rb");
        // Also refreshes the main interface's knapsack view so it matches the new counts.
        MainInterface.instance.updateKnapsack();
    }
    // 选择符文进入选卡界面
    private void OnRuneBeChoose(String type) {
        // Builds the candidate role list for a rune type: "S" uses the special list, and any other
        // letter goes through its level classification.
        List<RoleItem> allRoleList = new List<RoleItem>();
        if (type == "S") {
            allRoleList = RoleManager.GetInstance().GetRoleItemListBySpecial();
        }
        else {
            LevelClassification lc = RoleManager.GetInstance().GetLevelClassicLevel(type);
            allRoleList = RoleManager.GetInstance().GetRoleItemListByLevelClassification(lc);
        }
        // Marks each owned role id as bought in the shared role table before the list is sorted
        // and shown.
        foreach (int id in GamePlayData.GetInstance().OwnRoleList) {
            RoleManager.GetInstance().AllRoleItem[id].IsBought = true;
        }
        allRoleList = RoleManager.GetInstance().SortRoleItemList(allRoleList);
        UIMainController.GetInstance().Push(UIType.Role);

        // Opens the Role window on the first role after sorting, which needs at least one role for
        // the given type.
        UIWindowManager.GetInstance().GetWindow(UIType.Role).gameObject.GetComponent<Role>().Init(allRoleList[0].roleInfo.id, false);
    }
    // 通过传过来的 KnapsackProp enum 确认这个类中包含的所有道具信息
    public void DealChooseKnapsackPropTypeState(KnapsackProp kp) {
        // The category is stored first because SetPropItemState reads nowSelectedKnapsackProp to
        // decide whether to show go-buy.
        nowSelectedKnapsackProp = kp;
        SetPropItemState(GetKnapsackPropInfo(kp));
    }
    /// <summary>
    /// 通过传过来的每个类（all ，prop 等等）的类型确认这个类中包含的所有 prop 信息
    /// </summary>
    /// <param name="kp"></param>
    /// <returns></returns>
    private List<KnapsackItemInfo> GetKnapsackPropInfo(KnapsackProp kp) {

        // All, Prop, Rune and Box go to GetKnapsackInfo. Package yields an empty list, so
        // SetPropItemState shows the empty panel without go-buy. Any other value returns null.
        switch (kp) {
            case KnapsackProp.All:
                return GetKnapsackInfo(kp);
            case KnapsackProp.Prop:
                return GetKnapsackInfo(kp);
            case KnapsackProp.Package:
                return new List<KnapsackItemInfo>();
            case KnapsackProp.Rune:
                return GetKnapsackInfo(kp);
            case KnapsackProp.Box:
                return GetKnapsackInfo(kp);
        }
        return null;
    }
    // 给 List<KnapsackItemInfo> 添加 prop 信息 以创建条目
    private List<KnapsackItemInfo> GetKnapsackInfo(KnapsackProp kp = KnapsackProp.All) {
        // Each Get helper appends records for owned items and returns the same list, so the call
        // order sets the order before sorting.
        List<KnapsackItemInfo> kiinfo = new List<KnapsackItemInfo>();
        switch (kp) {
            case KnapsackProp.All:
                // All is the Prop set plus runes and boxes.
                kiinfo = GetChangeNameCardInfo(kiinfo);
                kiinfo = GetSmallHornfo(kiinfo);
                kiinfo = GetResurrctionCardfo(kiinfo);
                kiinfo = GetRuneInfo(kiinfo);
                kiinfo = GetBoxInfo(kiinfo);
                kiinfo = GetDoubleExpDay3(kiinfo);
                kiinfo = GetDoubleExpDay7(kiinfo);
                kiinfo = GetDoubleExpTimes(kiinfo);
                kiinfo = GetRaffleTickets(kiinfo);
                break;
            case KnapsackProp.Prop:
                kiinfo = GetChangeNameCardInfo(kiinfo);
                kiinfo = GetSmallHornfo(kiinfo);
                kiinfo = GetResurrctionCardfo(kiinfo);
                kiinfo = GetDoubleExpDay3(kiinfo);
                kiinfo = GetDoubleExpDay7(kiinfo);
                kiinfo = GetDoubleExpTimes(kiinfo);
                kiinfo = GetRaffleTickets(kiinfo);
                break;
            case KnapsackProp.Rune:
                kiinfo = GetRuneInfo(kiinfo);
                break;
            case KnapsackProp.Box:
                kiinfo = GetBoxInfo(kiinfo);
                break;
        }
        // Sorts ascending by index, because negating kinfo2-versus-kinfo1 gives the same sign as
        // kinfo1-versus-kinfo2. With indexes 5 and 3, 3.CompareTo(5) is -1, negated to 1, so the
        // record with index 5 goes after the one with 3.
        kiinfo.Sort(delegate (KnapsackItemInfo kinfo1, KnapsackItemInfo kinfo2) {
            return -kinfo2.index.CompareTo(kinfo1.index);
        });
        return kiinfo;
    }
    private List<KnapsackItemInfo> GetChangeNameCardInfo(List<KnapsackItemInfo> kii) {

        // Added only when the count is above zero. Name, description, icon and sort index come
        // from the shop info entry with key 1, so that key must be present in the dictionary.
        if (GamePlayData.GetInstance().GetChangeNameCardsNum() > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.ChangeName;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().GetChangeNameCardsNum();
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].index;

            kii.Add(kinfo);
        }
        return kii;
    }

    /// <summary>
    /// Same pattern for the small horn, using shop entry 2.
    /// </summary>
    private List<KnapsackItemInfo> GetSmallHornfo(List<KnapsackItemInfo> kii) {
        if (GamePlayData.GetInstance().GetSmallHornNum() > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.SmallHorn;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[2].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().GetSmallHornNum();
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[2].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[2].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[2].index;

            kii.Add(kinfo);
        }
        return kii;
    }

    /// <summary>
    /// Resurrection card, shop entry 8; its row hides the use button in ChoosePropItemShowPropInfo.
    /// </summary>
    private List<KnapsackItemInfo> GetResurrctionCardfo(List<KnapsackItemInfo> kii) {
        if (GamePlayData.GetInstance().GetResurrctionCardNum() > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.ResurrectionCard;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[8].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().GetResurrctionCardNum();
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[8].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[8].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[8].index;
            kii.Add(kinfo);
        }
        return kii;
    }

    /// <summary>
    /// The double-exp pattern repeats for three card kinds with shop entries 20, 21 and 22; all
    /// three are used through UseExpCard.
    /// </summary>
    private List<KnapsackItemInfo> GetDoubleExpDay3(List<KnapsackItemInfo> kii) {

        if (GamePlayData.GetInstance().DoubleExpCard_Day3_Num > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.DoubleExp_Day3;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[20].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().DoubleExpCard_Day3_Num;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[20].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[20].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[20].index;

            kii.Add(kinfo);
        }
        return kii;
    }

    private List<KnapsackItemInfo> GetDoubleExpDay7(List<KnapsackItemInfo> kii) {
        if (GamePlayData.GetInstance().DoubleExpCard_Day7_Num > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.DoubleExp_Day7;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[21].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().DoubleExpCard_Day7_Num;

            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[21].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[21].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[21].index;
            kii.Add(kinfo);
        }
        return kii;
    }

    private List<KnapsackItemInfo> GetDoubleExpTimes(List<KnapsackItemInfo> kii) {
        if (GamePlayData.GetInstance().DoubleExpCard_Times_Num > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.DoubleExp_Times;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[22].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().DoubleExpCard_Times_Num;

            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[22].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[22].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[22].index;
            kii.Add(kinfo);
        }
        return kii;
    }
    /// <summary>
    /// Two independent checks, so there can be zero, one or two ticket rows; either kind opens the
    /// turnplate window when used.
    /// </summary>
    private List<KnapsackItemInfo> GetRaffleTickets(List<KnapsackItemInfo> kii)   {
        if (GamePlayData.GetInstance().CommonRaffleTicketsNum > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.CommonRaffleTickets;
            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[24].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().CommonRaffleTicketsNum;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[24].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[24].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[24].index;
            kii.Add(kinfo);
        }
        if (GamePlayData.GetInstance().SupperRaffleTicketsNum > 0) {
            KnapsackItemInfo kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.SupperRaffleTickets;
            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[25].name;
            kinfo.knapsackPropNum = GamePlayData.GetInstance().SupperRaffleTicketsNum;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[25].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[25].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[25].index;
            kii.Add(kinfo);
        }
        return kii;
    }
    /// <summary>
    /// Runes are added when the count is zero too (the test is &gt;= 0), so rune rows stay listed
    /// and ChoosePropItemShowPropInfo greys out analyze for them.
    /// </summary>
    private List<KnapsackItemInfo> GetRuneInfo(List<KnapsackItemInfo> kii) {
        int num = GamePlayData.GetInstance().Rune_A_Number;
        KnapsackItemInfo kinfo;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_A;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[10].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[10].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[10].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[10].index;

            // The type letter is what OnRuneBeChoose receives when this rune is used.
            kinfo.type = "A";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Rune_B_Number;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_B;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[11].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[11].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[11].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[11].index;
            kinfo.type = "B";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Rune_C_Number;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_C;
            kinfo.knapsackPropNum = num;
            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[12].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[12].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[12].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[12].index;

            kinfo.type = "C";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Rune_D_Number;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_D;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[13].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[13].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[13].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[13].index;

            kinfo.type = "D";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Rune_S_Number;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_S;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[15].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[15].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[15].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[15].index;
            // "S" selects the special role list in OnRuneBeChoose; the other letters go through
            // level classification.
            kinfo.type = "S";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Rune_R_Number;
        if (num >= 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Rune_R;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[14].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[14].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[14].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[14].index;
            kinfo.type = "R";
            kii.Add(kinfo);
        }

        // Rune dust is added with no count check, so the Rune and All lists always have at least
        // one record and never show the empty panel.
        num = GamePlayData.GetInstance().PlayerOwnRuneDustyNum;
        kinfo = new KnapsackItemInfo();
        kinfo.knapsackPpropEnum = KnapsackProp.Rune_Dusty;
        kinfo.knapsackPropNum = num;

        kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[23].name;
        kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[23].description;
        kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[23].iconString;
        kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[23].index;
        kii.Add(kinfo);

        return kii;
    }

    /// <summary>
    /// Boxes, unlike runes, need a count above zero to be listed.
    /// </summary>
    private List<KnapsackItemInfo> GetBoxInfo(List<KnapsackItemInfo> kii) {
        int num = GamePlayData.GetInstance().Bronze_Box_Number;
        KnapsackItemInfo kinfo;
        if (num > 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Bronze_Box;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].index;
            // Box type letters are set here, but OnClickUsePropBtn returns before its type check
            // for boxes.
            kinfo.type = "B";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Silver_Box_Number;
        if (num > 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Silver_Box;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[17].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[17].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[17].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[17].index;

            kinfo.type = "S";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Gold_Box_Number;
        if (num > 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Gold_Box;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[18].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[18].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[18].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[18].index;

            kinfo.type = "G";
            kii.Add(kinfo);
        }

        num = GamePlayData.GetInstance().Ghost_Box_Number;
        if (num > 0) {
            kinfo = new KnapsackItemInfo();
            kinfo.knapsackPpropEnum = KnapsackProp.Ghost_Box;
            kinfo.knapsackPropNum = num;

            kinfo.knapsackPropName = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[19].name;
            kinfo.knapsackPropDes = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[19].description;
            kinfo.iconString = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[19].iconString;
            kinfo.index = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[19].index;

            kinfo.type = "O";
            kii.Add(kinfo);
        }
        return kii;
    }
    /// <summary>
    /// Entry point for a category redraw; it expects a non-null list. An empty list shows the empty
    /// panel and passes every pooled row to SetToggleGroupOut.
    /// </summary>
    void SetPropItemState(List<KnapsackItemInfo> nowSelectedPropTypeList = null) {
        if (nowSelectedPropTypeList.Count == 0) {
            ShowNoPropTips();
            // Go-buy is offered for every empty category except Package.
            if (nowSelectedKnapsackProp != KnapsackProp.Package) {
                Button_GoBuy.gameObject.SetActive(true);
            } else {
                Button_GoBuy.gameObject.SetActive(false);
            }

            foreach (KnapsackItem ki in allCreatePropItemList) {
                ki.SetToggleGroupOut();
            }
        } else {
            HideNoPropTips();
            SetAndCreatePropItem(nowSelectedPropTypeList);
        }
    }
    /// <summary>
    /// Reuses pooled rows and instantiates only the shortfall. With 3 pooled rows and 5 records,
    /// rows 3 and 4 are created, then rows 0 to 4 are filled.
    /// </summary>
    void SetAndCreatePropItem(List<KnapsackItemInfo> infoList) {
        int nowSelectedPropCount = infoList.Count;
        int allPropCount = allCreatePropItemList.Count;
        if (infoList.Count > allPropCount) {
            for (int i = allPropCount; i < nowSelectedPropCount; i++) {
                // New rows start inactive; the fill loop below activates only the rows that
                // receive a record.
                GameObject propItemObj = (GameObject)GameObject.Instantiate(knapsackItemPrefab.gameObject);
                propItemObj.transform.SetParent(knapsackToggleParent.transform, false);
                propItemObj.transform.localScale = Vector3.one;
                propItemObj.transform.localEulerAngles = Vector3.zero;
                propItemObj.gameObject.SetActive(false);
                allCreatePropItemList.Add(propItemObj.gameObject.GetComponent<KnapsackItem>());
            }
        }
        // Every pooled row goes through SetToggleGroupOut first, and the fill loop puts only the
        // rows in use back into itemToggleGroup.
        foreach (KnapsackItem ki in allCreatePropItemList) {
            ki.SetToggleGroupOut();
        }
        for (int i = 0; i < infoList.Count; i++) {
            allCreatePropItemList[i].gameObject.SetActive(true);
            // Clears the row's flag before Init so a reused row does not keep its earlier
            // selection.
            allCreatePropItemList[i].IsToggleOn = false;
            allCreatePropItemList[i].propToggle.group = itemToggleGroup;
            allCreatePropItemList[i].Init(infoList[i]);
        }
        // Selects the first row, which relies on SetPropItemState passing a non-empty list.
        allCreatePropItemList[0].propToggle.isOn = true;
        allCreatePropItemList[0].IsToggleOn = true;

        // Measures after a 0.02 second delay so the size read reflects the rows just activated.
        // The list is scrolled to the top, and the scroll bar appears only when content height
        // exceeds the viewport by more than 100: 900 against 760 shows it, and 850 against 760
        // does not.
        GameUtility.GetInstance().DelayTime(0.02f, () => {
            knapsackToggleParent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            if (knapsackToggleParent.GetComponent<RectTransform>().sizeDelta.y > knapsackToggleParent.transform.parent.GetComponent<RectTransform>().sizeDelta.y + 100) {
                scrollBar.gameObject.SetActive(true);
            } else {
                scrollBar.gameObject.SetActive(false);
            }
        });
    }
    // 这个是具体的prop类
    public void ChoosePropItemShowPropInfo(KnapsackItemInfo info) {
        // Stored for the button handlers; every later use, analyze or synthesis click acts on this
        // record.
        kinfo = info;
        propType = info.knapsackPpropEnum;
        // Re-enables and un-greys the use button first, because a previously selected zero-count
        // rune may have disabled it.
        usedSelectdKnapsackItemBtn.GetComponent<Button>().enabled = true;
        usedSelectdKnapsackItemBtn.transform.GetChild(0).GetComponent<Image>().material = null;
        // Resurrection cards and rune dust have no use action here, so the button is hidden for
        // them.
        if (info.knapsackPpropEnum != KnapsackProp.ResurrectionCard && info.knapsackPpropEnum != KnapsackProp.Rune_Dusty) {
            usedSelectdKnapsackItemBtn.gameObject.SetActive(true);
        } else {
            usedSelectdKnapsackItemBtn.gameObject.SetActive(false);
        }
        showKnapsackItemSprite.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(info.iconString);
        showKnapsackItemName.text = info.knapsackPropName;
        showKnapsackItemText_Des.text = info.knapsackPropDes;

        /* 如果是宝箱，多一个按钮观看宝箱收集页面，其他prop不显示 */
        if (info.knapsackPpropEnum == KnapsackProp.Bronze_Box || info.knapsackPpropEnum == KnapsackProp.Silver_Box || info.knapsackPpropEnum == KnapsackProp.Gold_Box || info.knapsackPpropEnum == KnapsackProp.Ghost_Box) {
            // Child 1 of the use button is an extra element shown only for boxes.
            usedSelectdKnapsackItemBtn.transform.GetChild(1).gameObject.SetActive(true);
        } else {
            usedSelectdKnapsackItemBtn.transform.GetChild(1).gameObject.SetActive(false);
        }

        // Runes replace the use button with the analyze and synthesis buttons.
        if (info.knapsackPpropEnum == KnapsackProp.Rune_A || info.knapsackPpropEnum == KnapsackProp.Rune_B || info.knapsackPpropEnum == KnapsackProp.Rune_C || info.knapsackPpropEnum == KnapsackProp.Rune_D || info.knapsackPpropEnum == KnapsackProp.Rune_S || info.knapsackPpropEnum == KnapsackProp.Rune_R) {
            usedSelectdKnapsackItemBtn.gameObject.SetActive(false);
            Button_AnalyzeRune.gameObject.SetActive(true);
            Button_SynthesisRune.gameObject.SetActive(true);

            // A zero count disables and greys analyze, while synthesis stays active.
            if (info.knapsackPropNum < 1) {
                Button_AnalyzeRune.GetComponent<Button>().enabled = false;
                Button_AnalyzeRune.GetComponent<Image>().material = UIResourceManager.GrayscaleMaterial;
                usedSelectdKnapsackItemBtn.GetComponent<Button>().enabled = false;
                usedSelectdKnapsackItemBtn.transform.GetChild(0).GetComponent<Image>().material = UIResourceManager.GrayscaleMaterial;
            } else {
                Button_AnalyzeRune.GetComponent<Button>().enabled = true;
                Button_AnalyzeRune.GetComponent<Image>().material = null;
                usedSelectdKnapsackItemBtn.GetComponent<Button>().enabled = true;
                usedSelectdKnapsackItemBtn.transform.GetChild(0).GetComponent<Image>().material = null;
            }
        } else {
            Button_AnalyzeRune.gameObject.SetActive(false);
            Button_SynthesisRune.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 用于相关按钮点击结束后（购买 使用）刷新包裹信息，包括左边的分类信息的刷新和选择信息的显示
    /// </summary>
    public void UpdateInfoShow() {
        /* 更新当前分类信息的显示 */
        if(nowSelectedKnapsackProp!=default(KnapsackProp))
            DealChooseKnapsackPropTypeState(nowSelectedKnapsackProp);

    }
    public override void OnWindowEnable() {
        // Clears the earlier selection's enum each time the window opens, so no propType branch of
        // OnClickUsePropBtn runs until a row is chosen.
        propType = KnapsackProp.Unknown;
    }
    public override void OnWindwoDisable() {

    }
    #region event
    public void RegisterEvent() {
        // Subscribes UpdateInfoShow to the update event that UseExpCard fires after applying a new
        // knapsack string.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_update_knapsack_info", UpdateInfoShow);

    }
    public void UnRegisterEvent() {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_update_knapsack_info", UpdateInfoShow);
    }

    /// <summary>
    /// The listener is added on enable and removed on disable, so a hidden window does not redraw
    /// on update events.
    /// </summary>
    private void OnEnable() {
        RegisterEvent();
    }
    private void OnDisable() {
        UnRegisterEvent();
    }
    #endregion
}
