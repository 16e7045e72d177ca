/*
 * Runs the lottery wheel window. Awake caches child UI elements by name and calls Init, which
 * wires the buttons and labels each Content slot i with the prize GamePlayData.Lotterys[i];
 * initCoin then shows ticket counts and draw costs. While the window is enabled, a coroutine
 * counts down the seconds to the end of the server's current day. A draw button calls
 * HttpHelper.Lottery. A response with code 500 is split into role and prop rewards, and
 * LotteryAnima sweeps a highlight over the slots to land on each reward, then opens the reward
 * popup and restores the buttons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LitJson;

public class Turnplate :UIBaseWindow
{
    private GameObject Content;
    //
    private Text GoldText;
    private Text DiamonText;
    private GameObject Close;
    private GameObject Middle;
    private GameObject LotteryButtons;
    private GameObject Awards;
    private GameObject SinglelotteryButton;
    private GameObject ContinuousotteryButton;
    private Text Time;
    private Text singleHint;
    //
    private Image CostImageSIngle;
    private Text CostTextSingle;
    //
    private Image CostImageContinu;
    private Text CostTextContinu;
    //
    private Text coin;
    private Text diamon;
    private GameObject RuleButton;
    /// <summary>
    /// Seconds left until the daily reset; set in OnEnable and reduced by one on each TimeMinus
    /// tick.
    /// </summary>
    private int localTimeUntil;
    /// <summary>
    /// A field initializer, so it runs when the component is created, before Awake. Prize ids
    /// present as keys are drawn with a shop icon through dic; all other ids are treated as roles.
    /// </summary>
    Dictionary<int, int> itemToID = GamePlayData.GetInstance().GetPropGetItemToId();
    GamePlayData gpd;
    private GameObject AddDiamon;
    private GameObject AddCoin;
    private Text LotteryQuanNum;
    private Text SupperLotteryQuanNum;
    private GameObject CurrentAwardTitle;

    void Awake()
    {
        gpd = GamePlayData.GetInstance();
        //
        CurrentAwardTitle = GameUtility.FindDeepChild(gameObject, "CurrentAwardTitle").gameObject;
        Content = GameUtility.FindDeepChild(gameObject, "Content").gameObject;
        //
        GoldText = GameUtility.FindDeepChild<Text>(gameObject, "GoldText");
        DiamonText = GameUtility.FindDeepChild<Text>(gameObject, "DiamonText");
        //
        AddDiamon = GameUtility.FindDeepChild(gameObject, "AddDiamon").gameObject;
        AddCoin = GameUtility.FindDeepChild(gameObject, "AddCoin").gameObject;
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        Middle = GameUtility.FindDeepChild(gameObject, "Middle").gameObject;
        RuleButton = GameUtility.FindDeepChild(gameObject, "RuleButton").gameObject;
        LotteryButtons = GameUtility.FindDeepChild(gameObject, "LotteryButtons").gameObject;
        Awards = GameUtility.FindDeepChild(gameObject, "Awards").gameObject;
        SinglelotteryButton = GameUtility.FindDeepChild(gameObject, "SinglelotteryButton").gameObject;
        ContinuousotteryButton = GameUtility.FindDeepChild(gameObject, "ContinuousotteryButton").gameObject;
        Time = GameUtility.FindDeepChild<Text>(gameObject, "Time");

        // Searched inside each button, so both buttons can reuse the child names CostImage, Cost
        // and QuanNum.
        singleHint = GameUtility.FindDeepChild<Text>(SinglelotteryButton, "Hint");
        //
        CostImageSIngle = GameUtility.FindDeepChild<Image>(SinglelotteryButton, "CostImage");
        CostTextSingle = GameUtility.FindDeepChild<Text>(SinglelotteryButton, "Cost");

        LotteryQuanNum = GameUtility.FindDeepChild<Text>(SinglelotteryButton, "QuanNum");
        //
        CostImageContinu = GameUtility.FindDeepChild<Image>(ContinuousotteryButton, "CostImage");
        CostTextContinu = GameUtility.FindDeepChild<Text>(ContinuousotteryButton, "Cost");
        SupperLotteryQuanNum = GameUtility.FindDeepChild<Text>(ContinuousotteryButton, "QuanNum");
        coin = GameUtility.FindDeepChild<Text>(gameObject, "CoinText");
        // Looks up the same DiamonText child as DiamonText above, so both fields point at one
        // Text.
        diamon = GameUtility.FindDeepChild<Text>(gameObject, "DiamonText");
        // Award icons stay hidden until a draw starts animating.
        Awards.SetActive(false);
        CurrentAwardTitle.SetActive(false);
        Init();
    }
    private void Init()
    {
        EventTriggerListener.OnClickAddListener(Close, () =>
        {
            UIMainController.GetInstance().Pop();
        });
        EventTriggerListener.OnClickAddListener(RuleButton, () =>
        {
            UIMainController.GetInstance().Push(UIType.TurnplateRule);
        });

        EventTriggerListener.OnClickAddListener(SinglelotteryButton, SingleLottery);
        EventTriggerListener.OnClickAddListener(ContinuousotteryButton, ContinuouLottery);

        // Content needs at least Lotterys.Count children. Slot i is labelled from Lotterys[i] and
        // LotteryDataDic[i + 1], so the lottery table is keyed from 1: slot 0 uses key 1.
        for (int i = 0; i < GamePlayData.GetInstance().Lotterys.Count; i++)
        {
            int itemId = GamePlayData.GetInstance().Lotterys[i];
            Debug.LogError(itemId + "PROPid");
            //碎片和道具2个都得判断
            if (itemToID.ContainsKey(itemId))
            {
                Content.transform.GetChild(i).FindChild("details").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(dic[itemToID[itemId]].iconString);
                Content.transform.GetChild(i).FindChild("detailsText").GetComponent<Text>().text = dic[itemToID[itemId]].name + "X " + GamePlayData.GetInstance().LotteryDataDic[i + 1].num;
            }
            else
            {
                Content.transform.GetChild(i).FindChild("details").GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRoleSprite(GamePlayData.GetInstance().GetRoleItembyId(itemId).roleInfo.name);
                // Role prizes also get the role background on their UnSelect overlay.
                Content.transform.GetChild(i).FindChild("UnSelect").GetComponent<Image>().sprite = UIResourceManager.TurnplateRoleBG.GetComponent<SpriteRenderer>().sprite;
                Content.transform.GetChild(i).FindChild("detailsText").GetComponent<Text>().text = GamePlayData.GetInstance().GetRoleItembyId(itemId).roleInfo.human_name + "X " + GamePlayData.GetInstance().LotteryDataDic[i + 1].num;
            }
        }
        //
        EventTriggerListener.OnClickAddListener(AddCoin, () =>
        {
            UIMainController.GetInstance().Push(UIType.Shop);
            // Opens the shop on its coin tab; the diamond button below does the same with the
            // diamond tab.
            UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>()
                .Init(ShopItemType.Coin, false);
        });

        EventTriggerListener.OnClickAddListener(AddDiamon, () =>
        {
            UIMainController.GetInstance().Push(UIType.Shop);
            UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>()
                .Init(ShopItemType.Diamond, false);
        });
        coin.text = GamePlayData.GetInstance().PlayerCoinNumber + string.Empty;
        diamon.text = GamePlayData.GetInstance().PlayerDiamondNummber + string.Empty;
        initCoin();
    }

    private void SingleLottery()
    {
        // The single draw sends "normal" and the continuous draw sends "super" as the lottery
        // type.
        Lottery("normal");
    }
    private void ContinuouLottery()
    {
        Lottery("super");
    }
    void OnEnable()
    {
        Debug.LogError(getTimesnight() + "\t\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server())));
        // The countdown is the timestamp of the next local midnight minus server now. For example,
        // a server time of 23:59:00 gives 61 seconds, shown as 00:01:01.
        localTimeUntil = getTimesnight() - int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server());
        GetTimeShow(localTimeUntil);
        // Started by name so that OnDisable can stop it by the same name.
        StartCoroutine("TimeMinus");
    }

    void OnDisable()
    {
        StopCoroutine("TimeMinus");
    }
    IEnumerator TimeMinus() {
        yield return new WaitForSeconds(1);
        localTimeUntil--;
        GetTimeShow(localTimeUntil);
        // Each tick starts a fresh copy of itself by name instead of looping; StopCoroutine with
        // that name stops every copy started this way on this behaviour.
        StartCoroutine("TimeMinus");
    }
    Dictionary<int, ShopBuyFromServerInfo> dic = GamePlayData.GetInstance().ShopBuyFromServerInfoDic;
    void Update()
    {
    }
    public override void OnWindowEnable()
    {
        base.OnWindowEnable();
        initCoin();
    }

    void Lottery(string type)
    {
        BrareRa.HttpHelper.Lottery(r_data =>
        {
            // Only code 500 continues; any other code returns with the UI unchanged.
            if (r_data.code != 500)
            {
                return;
            }
            // rewards arrives as a JSON string of ints, which LitJson parses into a list; each
            // value is a 1-based slot number.
            string rewards = (string)r_data.data["rewards"];
            ArrayList extraRolelist = (ArrayList)r_data.data["extra_roles"];
            //把rewards 变为 list
            List<int> rewardsList = LitJson.JsonMapper.ToObject<List<int>>(rewards);
            //把 所有道具和人物分类
            SortedList propList = new SortedList(new MySort());
            List<int> rolesList = new List<int>();
            for (int i = 0; i < rewardsList.Count; i++)
            {
                int valueInt = rewardsList[i];
                GameSQLData.Lottery lottery = GamePlayData.GetInstance().LotteryDataDic[valueInt];
                int itemType = lottery.item;
                // An entry whose item is 2 adds the prize id at Lotterys[value - 1] to rolesList;
                // any other entry adds item as key and num as value to propList. For example,
                // rewards [3, 7] where slot 7's entry has item 5 and num 100 gives propList.Add(5,
                // 100).
                if (itemType == 2)
                {
                    int itemIndex = GamePlayData.GetInstance().Lotterys[valueInt - 1];
                    rolesList.Add(itemIndex);
                }
                else
                {
                    propList.Add(itemType, lottery.num);
                }
            }
            StartCoroutine(LotteryAnima(rewardsList, rolesList, propList, extraRolelist));
            // The draw buttons and Close are hidden so they cannot be clicked until the animation
            // ends.
            LotteryButtons.SetActive(false);
            Awards.SetActive(true);
            Close.SetActive(false);
        }, type);
    }
    /// <summary>
    /// Number of full warm-up sweeps over all slots, run before the first reward and between
    /// rewards.
    /// </summary>
    int animCount = 2;
    IEnumerator LotteryAnima(List<int> rewards, List<int> rolesList, SortedList propList, ArrayList extraRolelist)
    {
        coin.text = GamePlayData.GetInstance().PlayerCoinNumber + string.Empty;
        diamon.text = GamePlayData.GetInstance().PlayerDiamondNummber + string.Empty;
        // Shop buttons are disabled for the animation and re-enabled at its end.
        AddCoin.GetComponent<Button>().enabled = false;
        AddDiamon.GetComponent<Button>().enabled = false;

        AudioManager.instance.PlayBackGroundMusic(MusicType.LuckDraw);
        CurrentAwardTitle.SetActive(true);
        // Warm-up sweep: each slot's child 1, its UnSelect overlay, is hidden for 0.025 s in turn.
        // With 8 slots one sweep takes about 0.2 s, and two take 0.4 s. The overlay must stay at
        // child index 1.
        for (int count = 0; count < animCount; count++)
        {
            for (int i = 0; i < Content.transform.childCount; i++)
            {
                GameObject go = Content.transform.GetChild(i).gameObject;
                GameObject UnSelectGo = go.transform.GetChild(1).gameObject;
                UnSelectGo.SetActive(false);
                yield return new WaitForSeconds(0.025f);
                UnSelectGo.SetActive(true);
            }
        }
        int rewardIndex = 0;
        // Each lap walks the slots from 0, flashing each for 0.01 s, and stops on slot
        // rewards[rewardIndex] - 1 to reveal Awards child rewardIndex. Awards needs at least
        // rewards.Count children.
        while (rewardIndex < rewards.Count)
        {
            int i = 0;
            while (i < Content.transform.childCount)
            {
                // Needed because rewardIndex is advanced inside this loop at the end of a lap;
                // once it passes the last reward, the loop ends here.
                if (rewardIndex >= rewards.Count)
                {
                    break;
                }
                GameObject go = Content.transform.GetChild(i).gameObject;
                GameObject UnSelectGo = go.transform.GetChild(1).gameObject;
                UnSelectGo.SetActive(false);
                yield return new WaitForSeconds(0.01f);
                // A reward value outside 1 to childCount never matches, so that reward shows
                // nothing and is passed over after one lap.
                if (i == rewards[rewardIndex] - 1)
                {
                    Awards.transform.GetChild(rewardIndex).gameObject.SetActive(true);
                    int propID = GamePlayData.GetInstance().Lotterys[i];
                    Debug.LogError(propID + "PROPid");

                    //碎片和道具2个都得判断
                    if (itemToID.ContainsKey(propID))
                    {
                        Awards.transform.GetChild(rewardIndex).GetChild(0).GetComponent<Image>().sprite
                      = UIResourceManager.GetInstance().GetKnapsackItemSprite(dic[itemToID[propID]].iconString);
                    }
                    else
                    {
                        Awards.transform.GetChild(rewardIndex).GetChild(0).GetComponent<Image>().sprite
                   = UIResourceManager.GetInstance().GetRoleSprite(GamePlayData.GetInstance().GetRoleItembyId(propID).roleInfo.name);
                    }
                    AudioManager.instance.PlayEffect(SoundType.Sound_LuckDrawGetReward);
                    yield return new WaitForSeconds(0.15f);
                    // For the last reward, jumping i to the end stops the lap on that slot;
                    // earlier rewards let the lap run to the last slot. For example, with 8 slots
                    // and rewards [3, 6], slot 2 is revealed, the lap finishes at slot 7, two
                    // quick sweeps run, and the next lap stops for good on slot 5.
                    if (rewardIndex == rewards.Count - 1)
                    {
                        i = Content.transform.childCount;
                    }

                }
                UnSelectGo.SetActive(true);
                i++;


                if (i >= Content.transform.childCount)
                {
                    rewardIndex++;
                    i = 0;

                    if (rewardIndex < rewards.Count)
                    {
                        for (int count = 0; count < animCount; count++)
                        {
                            for (int j = 0; j < Content.transform.childCount; j++)
                            {
                                GameObject goj = Content.transform.GetChild(j).gameObject;
                                GameObject UnSelectGoj = goj.transform.GetChild(1).gameObject;
                                UnSelectGoj.SetActive(false);
                                yield return new WaitForSeconds(0.01f);
                                UnSelectGoj.SetActive(true);
                            }
                        }
                    }

                }

            }
        }
        // Switches back from the draw music started above, then opens the reward popup with the
        // role and prop lists.
        AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface);
        //弹窗
        UIMainController.GetInstance().Push(UIType.KtPlayReward);
        UIWindowManager.GetInstance().GetWindow(UIType.KtPlayReward).GetComponent<KtPlayReward>().Init(0, 0, rolesList, propList, extraRolelist, null);
        AddCoin.GetComponent<Button>().enabled = true;
        AddDiamon.GetComponent<Button>().enabled = true;
        LotteryButtons.SetActive(true);
        Awards.SetActive(false);
        CurrentAwardTitle.SetActive(false);
        // Each award icon is hidden so the next draw starts with none visible.
        for (int i = 0; i < Awards.transform.childCount; i++)
        {
            Awards.transform.GetChild(i).gameObject.SetActive(false);
        }
        Close.SetActive(true);
        initCoin();
    }

    void initCoin()
    {
        singleHint.text = "再抽<size=35><color=#00ff00>" + (10 - GamePlayData.GetInstance().Nlt) + "</color></size>次,必送A~C级人物";
        LotteryQuanNum.text = "当前数量: " + gpd.Lottery_Number;
        SupperLotteryQuanNum.text = "当前数量: " + gpd.SuperLottery_Number;
        // Ticket count labels are hidden when the count is 0.
        if (gpd.Lottery_Number == 0)
        {
            LotteryQuanNum.gameObject.SetActive(false);
        }
        else
        {
            LotteryQuanNum.gameObject.SetActive(true);
        }
        if (gpd.SuperLottery_Number == 0)
        {
            SupperLotteryQuanNum.gameObject.SetActive(false);
        }
        else
        {
            SupperLotteryQuanNum.gameObject.SetActive(true);
        }
        //说一定有 lottery = 24 id.
        if (GamePlayData.GetInstance().Lottery_Number == 0)
        {
            // The coin sprite is set first, so a currency that is neither Coin nor Diamond keeps
            // it.
            CostImageSIngle.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Coin");
            //根据lottery变化
            int currency = gpd.ShopBuyFromServerInfoDic[24].currency;
            switch ((ShopItemType)currency)
            {
                case ShopItemType.Coin:
                    CostImageSIngle.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Coin");
                    break;

                case ShopItemType.Diamond:
                    CostImageSIngle.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Diamond");
                    break;
            }
            CostTextSingle.text = gpd.ShopBuyFromServerInfoDic[24].price + string.Empty;

        }
        else
        {
            // When tickets are held, the cost shows one ticket instead of a price.
            CostImageSIngle.sprite = UIResourceManager.Lottery.GetComponent<SpriteRenderer>().sprite;
            CostTextSingle.text = "X 1";
        }
        //super 也变化
        if (GamePlayData.GetInstance().SuperLottery_Number == 0)
        {
            //改变currency 类型，还有数量
            int slt = gpd.Slt;
            Debug.LogError(slt + "slt");
            // Slt is clamped into keys taken to run from 1 to Count. With Count 5, Slt 7 uses 5,
            // Slt 0 uses 1 and Slt 3 uses 3.
            if (gpd.Slt >= gpd.SuperLotteryCostDataDic.Count)
            {
                slt = gpd.SuperLotteryCostDataDic.Count;

            }else if (gpd.Slt == 0)//本处理slt为0的情况
            {
                slt = 1;
            }
            CostTextContinu.text = gpd.SuperLotteryCostDataDic[slt].cost + string.Empty;
            // Unlike the single cost, no default sprite is set here, so other cost types keep the
            // previous sprite.
            switch ((ShopItemType)gpd.SuperLotteryCostDataDic[slt].cost_type)
            {
                case ShopItemType.Coin:
                    CostImageContinu.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Coin");
                    break;

                case ShopItemType.Diamond:
                    CostImageContinu.sprite = UIResourceManager.GetInstance().GetShopitemCostTypeSprite("Diamond");
                    break;
            }

        }
        else
        {
            CostImageContinu.sprite = UIResourceManager.SupperLottery.GetComponent<SpriteRenderer>().sprite;
            CostTextContinu.text = "X 1";
        }

    }
    /// <summary>
    /// Splits seconds into zero-padded h:m:s. For example, 3725 gives m 62 and s 5, then h 1 and m
    /// 2, shown as 01:02:05. Hours of 100 or more show all their digits.
    /// </summary>
    void GetTimeShow(int second)
    {

        int h = 0;
        int m = 0;
        if (second >= 60)
        {
            m = second / 60;
            second = second % 60;
        }
        if (m >= 60)
        {
            h = m / 60;
            m = m % 60;
        }
        Time.text = (h >= 10 ? h.ToString() : "0" + h) + ":" + (m >= 10 ? m.ToString() : "0" + m) + ":" + (second >= 10 ? second.ToString() : "0" + second) + "\n" + "后奖励刷新";
    }

    public static int getTimesnight()
    {
        string time = (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server())).ToString();
        DateTime futureTime = GamePlayData.GetInstance().GetTimeByTimeStap(time);
        // 23:59:59 on the server timestamp's date, plus the 1 second added below, gives the next
        // midnight.
        DateTime welTime = new DateTime(futureTime.Year, futureTime.Month, futureTime.Day, 23, 59, 59);
        // Subtracting the Unix epoch expressed in local time turns this local wall-clock moment
        // into seconds since the epoch.
        System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        long aftertime= (int)(welTime - dtStart).TotalSeconds+1;
        return (int)aftertime;
    }
}
/// <summary>
/// Orders SortedList keys as ascending ints. Compare never returns 0, so SortedList never finds a
/// key already present: adding the same item type twice keeps both entries instead of throwing.
/// Keys that are not ints throw InvalidCastException.
/// </summary>
public class MySort : IComparer
{

    // 排序 键完成方法按照A到Z的顺序排列
    public int Compare(object x, object y)
    {
        int result;

        if ((int)x > (int)y)
        {
            result = 1;
        }
        else
        {
            result = -1;
        }
        return result;
    }

}
