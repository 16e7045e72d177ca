/*
 * Drives the level UI above one in-game player: experience bar, level number, hint bubbles,
 * ghost-time countdown and angel effect. It also derives per-level stats (visibility, fog radius,
 * ghost time, energy regen) from the hunt level table. init must run first, since it finds every
 * child UI object and sets level 1. Setting CurrentLevel to a new value raises IsLevelUp, which
 * runs LevelChange to recompute the stats and then clears the flag. LevelUp only sets a flag; the
 * next experience gain for the local player's own photon ID consumes it and plays the chain of
 * level-up bubbles.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Peekaboo;

//游戏内玩家UI部分，人物头上显示升级图片
public class PlayerLevel
{
    public Player player;

    private Text levelnum;
    private GameObject ghostTime;
    private Image ghostSlider;
    /// <summary>
    /// Seconds of ghost form at the current level: the mode's base time plus the level's
    /// bufftimeIncrement, scaled up when the selected role has the emo skill.
    /// </summary>
    private float GhostTime;
    private Image expImage;
    private GameObject UpLevelHintHub;
    private GameObject UpPropertyHintHub;
    private GameObject AddExpHintHub;

    private DOTweenAnimation UplevelHintHubDotween;
    private DOTweenAnimation UpPropertyHintHubDotween;
    private DOTweenAnimation AddExpHintHubDotween;

    /// <summary>
    /// 抓人失败Show
    /// </summary>
    private GameObject PursuerMissLamster;

    private DOTweenAnimation PursuerMissLamsterbDotween;

    private Text UpPropertyText;
    private Text AddExpText;

    private GameData gameData;
    private Dictionary<int, HuntLevelData> huntLevelDataLise;

    private GameObject Uplevel;
    private Image middleUplevel;
    private Image upUplevel;
    private Image downUplevel;

    private GameObject angelEffect;

    private GameObject Level;

    private float currentExp;
    private int visibility;
    private float fogVisibility;

    /// <summary>
    /// Energy regen for the current level, taken from repowerIncrement and refreshed on every
    /// assignment to CurrentLevel.
    /// </summary>
    public float levelEnergyAdd;
    private int currentLevel;
    /// <summary>
    /// Assigning 1 always resets to level 1 and does not call LevelChange. Any other new value,
    /// such as going from 2 to 3, stores it and sets IsLevelUp. That runs LevelChange for level 3,
    /// after which levelEnergyAdd is read from table entry 3. Assigning the same value changes
    /// nothing but levelEnergyAdd. Every assigned level must be a key in huntLevelDataLise.
    /// </summary>
    public int CurrentLevel
    {
        get { return currentLevel; }
        set
        {
            if (value != 1)
            {
                if (currentLevel != value)
                {
                    currentLevel = value;
                    IsLevelUp = true;
                }
            }
            else
            {
                currentLevel = 1;
                levelEnergyAdd = GamePlayData.GetInstance().huntLevelDataLise[1].repowerIncrement;
            }
            levelEnergyAdd = GamePlayData.GetInstance().huntLevelDataLise[currentLevel].repowerIncrement;
        }
    }

    private float baseGhostTime;

    private bool isLevelUp;

    /// <summary>
    /// Setting true calls LevelChange, which sets the flag back to false. Setting false only stores
    /// it, so there is no recursion, and the flag reads true only while LevelChange runs.
    /// </summary>
    public bool IsLevelUp
    {
        get { return isLevelUp; }
        set
        {
            isLevelUp = value;
            if (isLevelUp)
            {
                LevelChange();
            }
        }
    }

    /// <summary>
    /// Raised by LevelUp and cleared in the changeExp callback, so one LevelUp call shows the
    /// level-up bubbles at most once.
    /// </summary>
    private bool isNeedShowLevelUp;

    // 提示框是否播放中
    private bool isMissTipsPlaying;

    #region public start

    // 玩家对象
    public void init(Player player)
    {
        this.player = player;
        gameData = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()];
        huntLevelDataLise = GamePlayData.GetInstance().huntLevelDataLise;
        // The level-1 branch only reads the level table, so it is safe to run before the UI
        // lookups below.
        CurrentLevel = 1;

        // Lookups use exact child names in the player's hierarchy, including the mixed casing of
        // UppropertyHintHub and AddExphintHub.
        levelnum = GameUtility.FindDeepChild<Text>(player.gameObject, "levelnum");
        ghostTime = GameUtility.FindDeepChild(player.gameObject, "GhostTime").gameObject;
        ghostSlider = GameUtility.FindDeepChild<Image>(player.gameObject, "GhostSlider");
        expImage = GameUtility.FindDeepChild<Image>(player.gameObject, "Exp");
        UpLevelHintHub = GameUtility.FindDeepChild(player.gameObject, "UplevelHintHub").gameObject;
        UpPropertyHintHub = GameUtility.FindDeepChild(player.gameObject, "UppropertyHintHub").gameObject;
        AddExpHintHub = GameUtility.FindDeepChild(player.gameObject, "AddExphintHub").gameObject;
        Uplevel = GameUtility.FindDeepChild(player.gameObject, "UpLevel").gameObject;
        PursuerMissLamster = GameUtility.FindDeepChild(player.gameObject, "PursuerMissLamster").gameObject;
        middleUplevel = GameUtility.FindDeepChild<Image>(Uplevel.gameObject, "middle");
        upUplevel = GameUtility.FindDeepChild<Image>(Uplevel.gameObject, "up");
        downUplevel = GameUtility.FindDeepChild<Image>(Uplevel.gameObject, "down");
        UpPropertyText = UpPropertyHintHub.transform.FindChild("Content").GetComponent<Text>();
        AddExpText = AddExpHintHub.transform.FindChild("Content").GetComponent<Text>();
        Level = GameUtility.FindDeepChild(player.gameObject, "Level").gameObject;
        angelEffect = GameUtility.FindDeepChild(player.gameObject, "AngelEffect").gameObject;
        player.GhostImage = player.transform.FindChild("Canvas/GhostTime/GhostImage").GetComponent<Image>();
        // Every overlay starts hidden; later calls show them on demand.
        angelEffect.SetActive(false);
        Uplevel.SetActive(false);
        UpLevelHintHub.SetActive(false);
        UpPropertyHintHub.SetActive(false);
        AddExpHintHub.SetActive(false);
        PursuerMissLamster.SetActive(false);

        UplevelHintHubDotween = UpLevelHintHub.GetComponent<DOTweenAnimation>();
        UpPropertyHintHubDotween = UpPropertyHintHub.GetComponent<DOTweenAnimation>();
        AddExpHintHubDotween = AddExpHintHub.GetComponent<DOTweenAnimation>();
        PursuerMissLamsterbDotween = PursuerMissLamster.GetComponent<DOTweenAnimation>();

        Debug.Log(GamePlayData.GetInstance().huntLevelDataLise[1] + "GamePlayData.GetInstance().huntLevelDataLise" + currentLevel);

        // 当前模式获得配置时间
        baseGhostTime = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].BasicGhostTime;
        // 当前时间
        GhostTime = baseGhostTime + GamePlayData.GetInstance().huntLevelDataLise[currentLevel].bufftimeIncrement;
        // Table visibility is cut to an int here and in the other places it is read.
        visibility = (int)(GamePlayData.GetInstance().huntLevelDataLise[currentLevel].visibility);
        fogVisibility = GamePlayData.GetInstance().huntLevelDataLise[currentLevel].fogVisibility;
        Debug.Log(GhostTime + "GhostTimeGhostTime");
        // emo 特性，变身时间加成
        if (GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList.Contains(SkillType.emo))
        {
            // SkillDic entry 6 supplies the multiplier: a GhostTime of 10 with value2 0.2 becomes
            // 10 * 1.2 = 12.
            GhostTime = GhostTime * (1 + GamePlayData.GetInstance().SkillDic[6].value2);
        }

        // Pushes the starting fog scale to the player and recomputes the same values from
        // currentLevel.
        LevelChange();
    }

    public void showlevelUpAnim()
    {
        Uplevel.SetActive(true);
        // The level-up image is shown for one second, then hidden by a delayed callback.
        GameUtility.GetInstance().DelayTime(1f, () => { Uplevel.SetActive(false); });
    }

    public void changeExp(int nowLevel, int nowExp, int exp, int photonId = 0)
    {
        // The bar fill is nowExp divided by the exp value stored for nowLevel in the level table.
        expImage.fillAmount = nowExp / GamePlayData.GetInstance().huntLevelDataLise[nowLevel].exp;
        visibility = (int)(GamePlayData.GetInstance().huntLevelDataLise[nowLevel].visibility);
        fogVisibility = GamePlayData.GetInstance().huntLevelDataLise[currentLevel].fogVisibility;
        if (exp > 0)
        {
            // Large gains stand out: 150 exp shows red size-65 text, while 100 or less shows
            // yellow size 45.
            if (exp > 100)
            {
                AddExpText.color = Color.red;
                AddExpText.fontSize = 65;
            }
            else
            {
                AddExpText.color = Color.yellow;
                AddExpText.fontSize = 45;
            }
            // Bubbles appear only when the gain belongs to the local player's photon ID; the
            // default of 0 matches only when the self ID is 0.
            if (photonId == PlayerManager.getInstance().GetSelfPhotonID)
            {
                // The level-up sequence waits for the Exp bubble's tween to finish and runs from
                // its callback.
                showHintHub(AddExpHintHub, AddExpHintHubDotween, "Exp+" + exp, () =>
                {
                    if (isNeedShowLevelUp)
                    {
                        isNeedShowLevelUp = false;

                        // Each suffix is empty when the increment is 0; otherwise it has one
                        // decimal and a unit, so 1.5 becomes "1.5m".
                        string visibilityAddString = HuntGameModePanel.instance.GetLevelUpAddVisibility() != 0
                                                         ? HuntGameModePanel.instance.GetLevelUpAddVisibility().ToString("F1") + "m" : string.Empty;
                        string repowerAddString = HuntGameModePanel.instance.GetLevelUpAddRepowerIncrement() != 0
                                                      ? HuntGameModePanel.instance.GetLevelUpAddRepowerIncrement().ToString("F1") + "/s" : string.Empty;
                        string beGhostTimeAdd = HuntGameModePanel.instance.GetLevelUpAddBufftimeIncrement() != 0
                                                    ? HuntGameModePanel.instance.GetLevelUpAddBufftimeIncrement().ToString("F1") + "s" : string.Empty;

                        //播放升级时提示气泡音效
                        AudioManager.instance.PlayEffect(SoundType.Sound_lv_up_in_game);

                        // After the particle finishes, the property bubbles play one after
                        // another: visibility, then energy, then ghost time. Each later bubble
                        // appears only if every earlier stat also grew, and the comparisons need a
                        // table entry for currentLevel + 1.
                        player.CreateGameParticle(LoadResourceUtils.LevelUp, false, () =>
                        {
                            //视野扩大
                            if (huntLevelDataLise[currentLevel + 1].visibility > huntLevelDataLise[currentLevel].visibility)
                            {
                                showHintHub(UpPropertyHintHub, UpPropertyHintHubDotween, "视野扩大" + visibilityAddString, () =>
                                {
                                    //能量增加
                                    if (huntLevelDataLise[currentLevel + 1].repowerIncrement > huntLevelDataLise[currentLevel].repowerIncrement)
                                    {
                                        showHintHub(UpPropertyHintHub, UpPropertyHintHubDotween, "能量回复+" + repowerAddString, () =>
                                        {
                                            //变身增加
                                            if (huntLevelDataLise[currentLevel + 1].bufftimeIncrement > huntLevelDataLise[currentLevel].bufftimeIncrement)
                                            {
                                                showHintHub(UpPropertyHintHub, UpPropertyHintHubDotween, "变鬼时间+" + beGhostTimeAdd, () =>
                                                {
                                                }, UpPropertyText);
                                            }
                                        }, UpPropertyText);
                                    }
                                }, UpPropertyText);
                            }
                        });
                    }
                    Debug.LogError("经验增加");
                }, AddExpText);
            }
        }
        // The level number is refreshed even when no experience was gained.
        levelnum.text = nowLevel + string.Empty;
    }

    public void LevelChange()
    {
        // Recomputes everything from currentLevel and hands the fog radius to the player's fog of
        // war.
        visibility = (int)(GamePlayData.GetInstance().huntLevelDataLise[currentLevel].visibility);
        fogVisibility = GamePlayData.GetInstance().huntLevelDataLise[currentLevel].fogVisibility;
        player.ChangeFogOfWarScale(fogVisibility);
        IsLevelUp = false;
        // Ghost time is rebuilt from the base each time, so the emo multiplier is applied once
        // rather than compounding.
        GhostTime = baseGhostTime + GamePlayData.GetInstance().huntLevelDataLise[currentLevel].bufftimeIncrement;
        if (GamePlayData.GetInstance().GetRoleItembyId(GamePlayData.GetInstance().SelectedPlayerID).roleInfo.skillList.Contains(SkillType.emo))
        {
            GhostTime = GhostTime * (1 + GamePlayData.GetInstance().SkillDic[6].value2);
        }
    }

    public void LevelUp()
    {
        isNeedShowLevelUp = true;
    }

    public int getCurrentVisibility()
    {
        // At night, visible tiles are floor(visibility / tilewidth) + 1, plus one more for an
        // angel: 300 over a tile width of 100 gives 4, or 5 for an angel. By day the value is
        // always 5.
        if (GameManager.getInstance().getCurrentDayNight() == DayOrNight.Night)
        {
            int v = Mathf.FloorToInt(visibility / MapUtils.getMapData().tilewidth) + 1;
            if (player != null && player.GetFaction() == Faction.angel)
            {
                v = v + 1;
            }

            return v;
        }
        else
        {
            return 5;
        }
    }

    /// <summary>
    /// Switches the player to the ghost countdown UI, hiding the HP bar pieces unless polymorphed.
    /// Every 0.3 s the slider drops by 0.3 / GhostTime and the method calls itself again while fill
    /// is above 0 and the player is still a pursuer. With a GhostTime of 6 that is 0.05 per tick,
    /// so a full slider lasts about 6 s.
    /// </summary>
    public void huntModeChangePursuer()
    {
        player.getGhostImage().sprite = LoadResourceUtils.GhostImage;
        // While polymorphed, both the countdown and the level are hidden.
        if (player.Polymorph.GetActive())
        {
            ghostTime.SetActive(false);
            Level.SetActive(false);
        }
        else
        {
            ghostTime.SetActive(true);
            player.getHpSlider().transform.FindChild("Fill Area/Fill").GetComponent<Image>().enabled = false;
            player.getHpBgSlider().enabled = false;
            Level.SetActive(false);
            player.getHpBar().GetComponent<Image>().enabled = false;
        }

        // 变鬼时间减小
        GameUtility.GetInstance().DelayTime(0.3f, () =>
        {
            ghostSlider.fillAmount -= 0.3f / GhostTime;
            if (ghostSlider.fillAmount > 0 && player.GetFaction() == Faction.pursuer)
            {
                huntModeChangePursuer();
            }
        });
    }

    // 推动天使的UI
    public void huntModeChangeAngel()
    {
        // The same UI swap as for a pursuer but with the angel sprite and no countdown loop.
        player.getGhostImage().sprite = LoadResourceUtils.AngelImage;
        ghostTime.SetActive(true);
        player.getHpSlider().transform.FindChild("Fill Area/Fill").GetComponent<Image>().enabled = false;
        player.getHpBgSlider().enabled = false;
        Level.SetActive(false);
        player.getHpBar().GetComponent<Image>().enabled = false;
    }

    public void showAngelEffect()
    {
        angelEffect.SetActive(true);
    }

    public void hideAngelEffect()
    {
        angelEffect.SetActive(false);
    }

    public void HideTipsWhileChangeModel()
    {
        ghostTime.SetActive(false);
    }

    public void huntModeChangeLamster()
    {
        // Only in hunt mode: restores the HP bar and level, and refills the ghost slider so the
        // next countdown starts full.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)
        {
            ghostTime.SetActive(false);
            player.getHpSlider().transform.FindChild("Fill Area/Fill").GetComponent<Image>().enabled = true;
            Level.SetActive(true);
            ghostSlider.fillAmount = 1;
            player.getHpBar().GetComponent<Image>().enabled = true;
        }
    }

    // 显示提示
    public void showHintHub(GameObject HintHub, DOTweenAnimation hintHubDotween, string content, Action animaFinish, Text huntHubText = null)
    {
        // When the player is dead or polymorphed, nothing is shown and animaFinish never runs, so
        // a chained bubble sequence stops here.
        if (player.isDie || player.Polymorph.gameObject.GetActive())
        {
            return;
        }
        //显示窗口
        HintHub.SetActive(true);

        //播放动画
        hintHubDotween.DORestart(true);

        if (huntHubText != null)
        {
            huntHubText.text = content;
        }

        // After the tween's duration the bubble is hidden, and only then does the caller's
        // callback run, which is what makes the chains sequential.
        GameUtility.GetInstance().DelayTime(hintHubDotween.duration, () =>
        {
            hideHintHub(HintHub);
            animaFinish();
        });
    }

    //追逐猎物显示失败提示
    public void ShowMissTips()
    {
        // The tween restarts only when it is not already playing, but every call schedules its own
        // hide timer.
        if (!isMissTipsPlaying)
        {
            PursuerMissLamsterbDotween.gameObject.SetActive(true);
            PursuerMissLamsterbDotween.DORestart(false);

            isMissTipsPlaying = true;
        }

        GameUtility.GetInstance().DelayTime(PursuerMissLamsterbDotween.duration, () =>
        {
            PursuerMissLamsterbDotween.gameObject.SetActive(false);
            isMissTipsPlaying = false;
        });
    }

    private void hideHintHub(GameObject HintHub)
    {
        HintHub.SetActive(false);
        // Returns the bubble to player.HintHubPos so the next restart begins from the same spot.
        HintHub.transform.localPosition = player.HintHubPos;
    }

    #endregion public start

    #region Show/hide

    public void showLevel()
    {
        Level.SetActive(true);
    }

    public void hideLevel()
    {
        Level.SetActive(false);
    }

    #endregion Show/hide
}
