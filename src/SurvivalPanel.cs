/*
 * Drives the survival-mode HUD: a remaining-time display built from digit sprites, a fill circle,
 * a sorted player scoreboard, day/night transition effects and multi-kill banners. Outside code
 * writes NeedWaitingTime, typically each second. Each write redraws the clock and checks whether
 * elapsed time is four seconds before a day or night boundary; if so, countDayOrNight starts a
 * 3-2-1 countdown. Later writes step that countdown until CountDown reaches 1, which then calls
 * ChangeDayOrNight. That method plays the banner, fades a tinted overlay and toggles blindness on
 * living lamster-faction players. Init must run before any digits can be drawn, because it loads
 * the sprite set that TurnNumnerToImage needs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SurvivalPanel : MonoBehaviour
{
    private GameData m_gameData;
    /// <summary>
    /// Set in Awake; CountDown reads phase state through this static rather than through this.
    /// </summary>
    public static SurvivalPanel instance;
    /// <summary>
    /// Backs DayTimes and starts at 1 while nightNum starts at 0, so the first boundary found by
    /// countDayOrNight has dayNum &gt; nightNum and schedules night.
    /// </summary>
    int dayNum = 1;
    List<Sprite> allSprite;//数字拼图

    private List<Image> listRealPlayingTimeImageList;//真正的游戏时间

    private Transform imageParent;//真正用来显示的地方


    private DOTweenAnimation Image_NightOrDayComing;

    #region  数据

    private List<SurvivalModeData> playerSurvivalDataList;

    private Transform survivalItemParent;
    private GameObject survivalItemPrefab;
    private SurvivalModeData selfSurvivalModeData;
    #endregion
    #region 

    //生存模式
    private List<SurvivalPlayerItem> playerSurvivalItemList = new List<SurvivalPlayerItem>();
    private SurvivalPlayerItem selfSurvivalitem;
    private Image timeCircle;//时间指示圈

    #endregion

    private List<Transform> killEffectParent;
    private Transform killEffectParentsParents;
    private int gameTotalTime;//游戏总时间
    private int dayTimeLength;
    private int nightTimeLength;
    int nightTotalNum;//多少个夜晚
    private Image CountNum;//倒计时图片


    private Image alreadyDead;
    private Image Image_DayAndNightEffect;

    private bool isFirstInSurvival = true;
    private bool isFirstIn = true;

    public int TargetPhotonId
    {
        get
        {
            return tarhetPhotonId;
        }
        set
        {
            tarhetPhotonId = value;
        }
    }
    /// <summary>
    /// Holds 3, 2 or 1 to pick the digit CountDown shows; it reaches 0 after the last step, and
    /// from then on NeedWaitingTime stops advancing the countdown.
    /// </summary>
    private int countDownTimeIndex;//倒计时下标
    int needWaitingTime;
    float fadeTime = 0.8f;
    int tarhetPhotonId;
    /// <summary>
    /// Elapsed seconds, derived in the NeedWaitingTime setter as total match time minus remaining
    /// time.
    /// </summary>
    int gameTime = 1;
    #region dayTime or nightTime
    int dayTimes;
    int nightTimes;
    int nightNum;
    public int DayTimes
    {
        get
        {
            return dayNum;
        }
        set
        {
            dayNum = value;
        }
    }
    public int NightTimes
    {
        get
        {
            return nightNum;
        }
        set
        {
            nightNum = value;
        }
    }

    DayOrNight isNightNow;
    /// <summary>
    /// 现在是白天 还是黑夜 
    /// </summary>
    public DayOrNight DayOrNightNow
    {
        get
        {
            return isNightNow;
        }
        set
        {
            isNightNow = value;
        }
    }

    bool isRealComingNight;
    public bool IsRealComing
    {
        get
        {
            return isRealComingNight;
        }
        set
        {
            isRealComingNight = value;
        }
    }
    #endregion


    /// <summary>
    /// Remaining seconds of the match; the setter also drives the clock display and the day/night
    /// scheduling.
    /// </summary>
    public int NeedWaitingTime
    {
        get
        {
            return needWaitingTime;
        }
        set
        {
            //需要结合白天
            if (isChanged && countDownTimeIndex > 0)
            {
                CountDown();
            }
            needWaitingTime = value;
            // Computed before the clamp below, so a negative remaining value yields an elapsed
            // time past the total.
            gameTime = GamePlayData.GetInstance().gameMatchData[GameMode.survival].GameTime - needWaitingTime;
            if (needWaitingTime <= 0)
            {
                needWaitingTime = 0;
            }
            string time = ChangeIntTimeIntoString(needWaitingTime);
            TurnNumnerToImage(int.Parse(time), listRealPlayingTimeImageList);

            // Must run after gameTime is updated, because the boundary test compares against it.
            countDayOrNight();
        }
    }
    private Transform oldParent_KillEffect;

    void Awake()
    {
        instance = this;

        imageParent = GameUtility.FindDeepChild(gameObject, "numberParent");
        // TurnNumnerToImage indexes slots 0 to 4, so this list needs at least five Images in that
        // order; GetComponentsInChildren also includes numberParent itself if it carries an Image.
        listRealPlayingTimeImageList = new List<Image>(imageParent.GetComponentsInChildren<Image>());

        Image_NightOrDayComing = GameUtility.FindDeepChild<DOTweenAnimation>(gameObject, "Image_NightOrDayComing");

        killEffectParentsParents = GameUtility.FindDeepChild(gameObject, "killEffectParentsParents");
        // GetComponentsInChildren includes killEffectParentsParents itself, so the container is
        // also one of the random kill-effect slots.
        killEffectParent = new List<Transform>(killEffectParentsParents.GetComponentsInChildren<Transform>());


        selfSurvivalitem = GameUtility.FindDeepChild<SurvivalPlayerItem>(gameObject, "SelfSurvivalPlayerItem");

        Image_DayAndNightEffect = GameUtility.FindDeepChild<Image>(gameObject, "Image_DayAndNightEffect");

        survivalItemParent = GameUtility.FindDeepChild(gameObject, "SurvivalInfoItemParent");

        timeCircle = GameUtility.FindDeepChild<Image>(gameObject, "timeCircle");


        gameTotalTime = GamePlayData.GetInstance().gameMatchData[GameMode.survival].GameTime;
        dayTimeLength = (int) GamePlayData.GetInstance().gameData[GameMode.survival].DayTime;
        nightTimeLength = (int) GamePlayData.GetInstance().gameData[GameMode.survival].NightTime;
        CountNum = GameUtility.FindDeepChild<Image>(gameObject, "CountNum");
        Image_DayAndNightEffect.enabled = false;

        alreadyDead = GameUtility.FindDeepChild<Image>(gameObject, "Image_AlreayDead");
        alreadyDead.gameObject.SetActive(false);

        // Integer division: a 300 s match with 60 s days and 40 s nights gives 300 / 100 = 3
        // nights, which is passed to NightComingControl each night.
        nightTotalNum = gameTotalTime / (dayTimeLength + nightTimeLength);
        // Drawn after 0.1 s; if Init has not supplied allSprite by then, TurnNumnerToImage returns
        // without drawing.
        GameUtility.GetInstance().DelayTime(0.1f, () =>
        {
            TurnNumnerToImage(gameTotalTime, listRealPlayingTimeImageList);
        });

        // Taken from the current game mode, while the lengths above come from the survival entry;
        // countDayOrNight uses this one.
        m_gameData = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()];

        Debug.LogError("nightTotalNum\t" + nightTotalNum);
    }

    /// <summary>
    /// Replaces the digit sprite list and caches the scoreboard row prefab; call this before any
    /// clock or scoreboard update.
    /// </summary>
    public void Init()
    {
        if (allSprite != null)
        {
            this.allSprite.Clear();
        }
        allSprite = UIResourceManager.GetInstance().GetCountDownNum_SurvivalSprites();
  	survivalItemPrefab = UIResourceManager.GetInstance().GetSurvivalItem().gameObject;
    }

    /// <summary>
    /// 设置现在是白天还是黑夜
    /// </summary>
    /// <param name="value"></param>
    public void SetDayOrNight(DayOrNight value)
    {
        DayOrNightNow = value;
    }

    /// <summary>
    /// Refreshes and re-sorts the scoreboard once per second until the game ends or the data list
    /// is null.
    /// </summary>
    IEnumerator UpdatePlayerDataByTime()
    {
        while (!GamePlayData.GetInstance().IsEndGame && playerSurvivalDataList != null)
        {
            UpdateDataByTime();
            yield return new WaitForSeconds(1f);
        }

    }

    /// <summary>
    /// Copies each present player's live HP into its data entry; players that PlayerManager no
    /// longer finds keep their last HP.
    /// </summary>
    void UpdateDataByTime()
    {
        //生命值实时转换
        foreach (var item in playerSurvivalDataList)
        {
            if (PlayerManager.getInstance().GetPlayerForPhotonId(item.photonId) != null)
            {
                item.nowHp = (int)PlayerManager.getInstance().GetPlayerForPhotonId(item.photonId).getHp();
            }
        }
        // Ranks by kills descending, then deaths ascending, then HP descending, then nickname
        // descending; e.g. two players with 3 kills and 1 versus 0 deaths put the 0-death player
        // first.
        playerSurvivalDataList.Sort((smd1, smd2) =>
        {
            int result = smd2.killPeopleNum.CompareTo(smd1.killPeopleNum);
            if (result == 0) result = smd1.deadNum.CompareTo(smd2.deadNum);
            if (result == 0) result = smd2.nowHp.CompareTo(smd1.nowHp);
            if (result == 0) result = smd2.nickName.CompareTo(smd1.nickName);
            return result;
        });

        UpdateSurvivalModePlayerData(playerSurvivalDataList);
    }

    /// <summary>
    /// Keeps a reference to the given list rather than a copy, so later sorts in UpdateDataByTime
    /// reorder the caller's list too.
    /// </summary>
    public void UpdateSurvivalModePlayerData(List<SurvivalModeData> playerDataList)
    {
        this.playerSurvivalDataList = playerDataList;

        // Grows or hides pooled rows so exactly dataList.Count rows can be shown; row i displays
        // entry i in list order.
        CreateAndHideSpareItem(playerSurvivalItemList, this.playerSurvivalDataList, this.survivalItemPrefab, this.survivalItemParent);
        for (int i = 0; i < playerSurvivalDataList.Count; i++)
        {
            this.playerSurvivalItemList[i].gameObject.SetActive(true);
            playerSurvivalItemList[i].Init(playerSurvivalDataList[i]);
            if (PlayerManager.getInstance().GetSelfPlayer() != null)
            {
                if (playerSurvivalDataList[i].photonId == PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId())
                {
                    selfSurvivalModeData = playerSurvivalDataList[i];
                }
            }
        }

        // If the local player is not found in this list, the entry found by an earlier call stays
        // in selfSurvivalModeData and is shown again.
        if (selfSurvivalModeData != null)
        {
            selfSurvivalitem.Init(selfSurvivalModeData);//显示自己的信息
        }
    }
    /// <summary>
    /// Pools UI rows and never destroys them: with 5 rows and 7 entries it instantiates 2 more, and
    /// with 5 rows and 3 entries it deactivates rows 3 and 4 for reuse.
    /// </summary>
    public void CreateAndHideSpareItem<U, V>(List<U> itemList, List<V> dataList, GameObject instantiateTarget, Transform targetParent)
        where U : MonoBehaviour
    {
        int itemCount = itemList.Count;//当前的额列表
        if (dataList.Count > itemCount)//需要数
        {

            // New rows start active and are added in order, so item index keeps matching data
            // index.
            for (int i = itemCount; i < dataList.Count; i++)
            {
                GameObject go = GameObject.Instantiate(instantiateTarget.gameObject);
                go.transform.SetParent(targetParent.transform, false);
                go.transform.localScale = Vector3.one;
                go.transform.localEulerAngles = Vector3.zero;
                go.gameObject.SetActive(true);
                itemList.Add(go.gameObject.GetComponent<U>());
            }
        }
        else if (dataList.Count < itemList.Count)
        {
            Debug.Log(string.Empty + playerSurvivalDataList.Count + "               " + playerSurvivalDataList.Count);
            for (int i = dataList.Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// isDay picks the banner and overlay tint; the overlay fade starts only after the banner tween
    /// finishes, and blindness changes on a separate timer.
    /// </summary>
    public void ChangeDayOrNight(bool isDay)
    {
        Image_NightOrDayComing.gameObject.SetActive(true);

        if (isDay)
        {
            Debug.LogError("白天了");
            // Clears leftover night banner state before the day sprite is assigned and the tween
            // replays.
            Image_NightOrDayComing.gameObject.GetComponent<NightComingControl>().CleanOldThing();
            Image_NightOrDayComing.gameObject.GetComponent<Image>().sprite = LoadResourceUtils.dayEffect;
            Image_NightOrDayComing.DORestart();
            GameUtility.GetInstance().DelayTime(Image_NightOrDayComing.duration + 0.01f, () =>
            {
                Image_NightOrDayComing.gameObject.SetActive(false);
                // White overlay fades in from alpha 0 to 0.8 over fadeTime, then is disabled,
                // giving a brief flash.
                Image_DayAndNightEffect.color = new Color(Color.white.r, Color.white.g, Color.white.b, 0f);
                Image_DayAndNightEffect.enabled = true;
                var tweenNode = Image_DayAndNightEffect.DOFade(0.8f, fadeTime);
                tweenNode.SetEase(Ease.Linear);
                tweenNode.Play();
                tweenNode.OnComplete(() =>
                {
                    Image_DayAndNightEffect.enabled = false;
                });
            });
        }
        else
        {
            Debug.LogError("天黑了");
            // The banner's own Image is hidden here; NightComingControl renders the night
            // animation using the total night count.
            Image_NightOrDayComing.gameObject.GetComponent<Image>().enabled = false;
            Image_NightOrDayComing.gameObject.GetComponent<NightComingControl>().TotalNightNum = nightTotalNum;
            Image_NightOrDayComing.gameObject.GetComponent<NightComingControl>().DealNightAni();
            Image_NightOrDayComing.DORestart();
            GameUtility.GetInstance().DelayTime(Image_NightOrDayComing.duration + 0.01f, () =>
            {
                Image_NightOrDayComing.gameObject.SetActive(false);
                Image_DayAndNightEffect.color = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
                Image_DayAndNightEffect.enabled = true;
                var tweenNode = Image_DayAndNightEffect.DOFade(1f, fadeTime);
                tweenNode.SetEase(Ease.Linear);
                tweenNode.Play();
                tweenNode.OnComplete(() =>
                {
                    Image_DayAndNightEffect.enabled = false;
                    // A pending target player becomes a pursuer once the black fade ends, and the
                    // target is cleared so it is only applied once.
                    if (this.TargetPhotonId != 0)
                    {
                        var targetPlayer = PlayerManager.getInstance().GetPlayerForPhotonId(this.TargetPhotonId);
                        if (targetPlayer != null)
                        {
                            targetPlayer.SetFaction(Faction.pursuer, 0, 0);
                        }
                        this.TargetPhotonId = 0;
                    }
                });
            });
        }
        // With fadeTime 0.8 this fires 0.6 s after the banner tween, before the overlay fade
        // completes; dead, null and non-lamster players are left as they are.
        GameUtility.GetInstance().DelayTime(Image_NightOrDayComing.duration + fadeTime / 4 * 3, () =>
        {
            foreach (var player in PlayerManager.getInstance().getPlayers())
            {
                if (player.Value != null && !player.Value.isDie)
                {
                    if (player.Value.GetFaction() == Faction.lamster)
                    {
                        if (isDay)
                        {
                            player.Value.closeBlindPotion();
                        }
                        else
                        {
                            player.Value.openBlindPotion();
                        }
                    }
                }
            }
        });

    }

    /// <summary>
    /// Hides the overlay early, but only while the phase is Day.
    /// </summary>
    public void DoDayShinning()
    {
        if (this.DayOrNightNow == DayOrNight.Day)
        {
            Image_DayAndNightEffect.enabled = false;
        }
    }


    #region  击杀特效
    /// <summary>
    /// killNumber是当前要显示的击杀数量
    /// isAllKill是不是全杀
    /// </summary>
    /// <param name="killNumber"></param>
    /// <param name="isAllKill"></param>
    public void ShowKillEffect(int killNumber, bool isAllKill = false)
    {
        // One kill or fewer shows nothing.
        if (killNumber <= 1)
        {
            return;
        }

        Transform effectParent = GetKillEffectParent();
        Debug.LogError("ShowKillEffectShowKillEffectShowKillEffectShowKillEffect\t" + killNumber + "\t\t" + GamePlayData.GetInstance().survivalKillPeopleDesInfoDic.ContainsKey(killNumber));
        if (isAllKill)
        {
            //需要显示一个十杀特效
            Image showObj = UIResourceManager.GetInstance().GetKillEffect("allkill");
            // Each effect is a fresh copy placed at the slot origin and destroyed 0.1 s after its
            // tween duration.
            Image go = Instantiate(showObj);
            go.transform.parent = effectParent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<DOTweenAnimation>().DORestart();
            GameUtility.GetInstance().DelayTime(go.GetComponent<DOTweenAnimation>().duration + 0.1f, () =>
            {
                GameObject.DestroyImmediate(go.gameObject);
            });
            return;
        }
        // Counts above the dictionary key enumerated last are clamped to that key; counts below it
        // without their own entry show no effect.
        if (GamePlayData.GetInstance().survivalKillPeopleDesInfoDic.ContainsKey(killNumber) || killNumber > GamePlayData.GetInstance().survivalKillPeopleDesInfoDic.Keys.Last())
        {
            if (killNumber > GamePlayData.GetInstance().survivalKillPeopleDesInfoDic.Keys.Last())
            {
                killNumber = GamePlayData.GetInstance().survivalKillPeopleDesInfoDic.Keys.Last();
            }
            Debug.LogError(GamePlayData.GetInstance().survivalKillPeopleDesInfoDic[killNumber].eng_des);
            Image readOldObj = UIResourceManager.GetInstance().GetKillEffect(GamePlayData.GetInstance().survivalKillPeopleDesInfoDic[killNumber].eng_des);
            Debug.LogError(readOldObj == null);
            Image go = Instantiate(readOldObj);
            go.transform.parent = effectParent;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<DOTweenAnimation>().DORestart();
            GameUtility.GetInstance().DelayTime(go.GetComponent<DOTweenAnimation>().duration + 0.1f, () =>
            {
                GameObject.DestroyImmediate(go.gameObject);
            });
        }
    }
    int index_KillEffect;
    public bool isChanged;
    private Transform GetKillEffectParent()
    {
        // Random.Range with ints excludes the upper bound, so any valid slot may be chosen,
        // including the slot used last time; the choice is kept in index_KillEffect and
        // oldParent_KillEffect.
        int num = Random.Range(0, killEffectParent.Count);
        if (num == index_KillEffect)
        {
            index_KillEffect++;
            if (index_KillEffect >= killEffectParent.Count)
            {
                index_KillEffect = 0;
            }
        }
        index_KillEffect = num;
        oldParent_KillEffect = killEffectParent[index_KillEffect];
        return oldParent_KillEffect;


    }
    #endregion
    /// <summary>
    /// Counts needWaitingTime down once per second and redraws; when it reaches zero it draws the
    /// zero time once more and stops itself by name.
    /// </summary>
    private IEnumerator PlayTimeTimeStart()
    {
        while (needWaitingTime > 0)
        {
            needWaitingTime--;
            var time = ChangeIntTimeIntoString(needWaitingTime);
            TurnNumnerToImage(int.Parse(time), listRealPlayingTimeImageList);
            yield return new WaitForSeconds(1f);
        }
        if (needWaitingTime <= 0)
        {
            needWaitingTime = 0;
            var time = ChangeIntTimeIntoString(needWaitingTime);
            TurnNumnerToImage(int.Parse(time), listRealPlayingTimeImageList);
            this.StopCoroutine("PlayTimeTimeStart");
        }
    }

    /// <summary>
    /// Builds minutes then two second digits as a string: 125 s gives "02" + "0" + "5" = "0205",
    /// which callers parse back to 205.
    /// </summary>
    private string ChangeIntTimeIntoString(int time)
    {
        string result;
        int m = 0;
        result = time / 60 > 9 ? (time / 60).ToString() : "0" + time / 60;
        m = time % 60;
        result = result + (m / 10).ToString() + (m % 10).ToString();

        return result;
    }

    public void TurnNumnerToImage(int number, List<Image> listImage)
    {
        if (listImage.Count == 0)
        {
            return;
        }
        if (this.allSprite == null || allSprite.Count == 0)
        {
            return;
        }
        // For 205 the slots get 0, 2, separator sprite 10, 0, 5; minutes come from the thousands
        // and hundreds places, seconds from the tens and units.
        listImage[0].sprite = allSprite[number / 1000];
        listImage[1].sprite = allSprite[number % 1000 / 100];
        listImage[2].sprite = allSprite[10];
        listImage[3].sprite = allSprite[number % 100 / 10];
        listImage[4].sprite = allSprite[number % 10];
        // Fill is the remaining share of the match, e.g. 150 of 300 s gives 0.5, read from
        // needWaitingTime rather than from number.
        timeCircle.fillAmount = needWaitingTime / (float)gameTotalTime;
    }

    #region 时间转换
    /// <summary>
    /// Fires four seconds before the next boundary: with DayTime 60 and NightTime 40, dayNum 1 and
    /// nightNum 0 trigger at elapsed 56, and dayNum 2 and nightNum 1 at elapsed 156.
    /// </summary>
    private void countDayOrNight()
    {
        if (!GamePlayData.GetInstance().IsEndGame && gameTime == dayNum * m_gameData.DayTime + nightNum * m_gameData.NightTime - 4)
        {
            // More days than nights means the day just ran, so night comes next; equal counts mean
            // day comes next.
            if (dayNum > nightNum)  //黑夜到来
            {
                // Skipped while a countdown is already pending or when fewer than six seconds
                // remain, so no transition starts that the match would cut off.
                if (isChanged || needWaitingTime < 6)
                {
                    return;
                }
                DayOrNightNow = DayOrNight.Night;
                countDownTimeIndex = 3;
                CountNum.enabled = true;
                CountDown();
                isChanged = true;
            }
            else
            {
                if (isChanged || needWaitingTime < 6)
                {
                    return;
                }
                DayOrNightNow = DayOrNight.Day;//白天到来
                countDownTimeIndex = 3;
                CountNum.enabled = true;
                CountDown();
                isChanged = true;
            }
        }
    }
    /// <summary>
    /// Shows the current digit and decrements the index; steps 3 and 2 only replay the tween, and
    /// step 1 also schedules the phase change after its tween.
    /// </summary>
    private void CountDown()
    {
        switch (countDownTimeIndex)
        {
            case 3:
                CountNum.sprite = LoadResourceUtils.AllotCountTimeNum3;
                CountNum.GetComponent<DOTweenAnimation>().DORestart();
                break;
            case 2:
                CountNum.sprite = LoadResourceUtils.AllotCountTimeNum2;
                CountNum.GetComponent<DOTweenAnimation>().DORestart();
                break;
            case 1:
                CountNum.sprite = LoadResourceUtils.AllotCountTimeNum1;
                CountNum.GetComponent<DOTweenAnimation>().DORestart();
                GameUtility.GetInstance().DelayTime(CountNum.GetComponent<DOTweenAnimation>().duration, () =>
                {
                    CountNum.enabled = false;
                    if (instance.DayOrNightNow != DayOrNight.UnKnown)
                    {
                        // The change is skipped only when DayTimes is 1, NightTimes is 0 and
                        // isChanged is false together.
                        if (DayTimes != 1 || instance.NightTimes != 0 || instance.isChanged)
                        {
                            ChangeDayOrNight(DayOrNightNow == DayOrNight.Day);
                        }
                    }
                    // isChanged is cleared two seconds later, which lets countDayOrNight schedule
                    // the next boundary.
                    GameUtility.GetInstance().DelayTime(2f, () =>
                    {
                        isChanged = false;
                    });
                });

                break;
        }
        countDownTimeIndex--;
    }
    #endregion



    /// <summary>
    /// Shows the already-dead notice; HideDeadTips_Survival below hides it again.
    /// </summary>
    public void ShowDeadTips_Survival()
    {
        alreadyDead.gameObject.SetActive(true);
    }

    public void HideDeadTips_Survival()
    {
        alreadyDead.gameObject.SetActive(false);
    }
}
