/*
 * Runs a level-up reward panel as a click-driven sequence: step 0 shows the new level, step 1 the
 * coin reward with a particle burst, step 2 the diamond reward, and step 3 the roles unlocked at
 * the current level. Start finds the child widgets, hides them, and hooks the next-step button to
 * a closure that advances a local step counter. initUnLockRole fills in the level and reward texts
 * for one pending level-up from GamePlayData.LevelUpNum and then decrements it. While level-ups
 * remain, reaching step 3 resets to step 0 and calls it again, so several levels gained at once
 * are shown one after another before the role step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpLevelUnLockRolePanel : UIBaseWindow {

    private Image NextStepBtn;
    private Image head1;
    private Text name1;
    private Image head2;
    private Text name2;
    private GameObject UpLevelTips;
    private GameObject UpCoinTips;
    private GameObject UpDiamondTips;
    private GameObject UnLockRole;
    private GameObject Button_ViewImmediately;
    private GameObject Button_Close;

    /// <summary>
    /// Parallel lists for the three unlock slots; initUnLockRole relies on the same index in each
    /// list referring to the same slot.
    /// </summary>
    private List<GameObject> UnLockRoles = new List<GameObject>();
    private List<Image> UnLockRoleSprites = new List<Image>();
    private List<Text> UnLockRoleTexts = new List<Text>();

    private Image head3;
    private Text name3;
    private GameObject UnLockRole1, UnLockRole2, UnLockRole3;

    private Text LevelNum, CoinNum, DiamondNum;

    void Start()
    {
        UpLevelTips = GameUtility.FindDeepChild(gameObject, "UpLevelTips").gameObject;
        UpCoinTips = GameUtility.FindDeepChild(gameObject, "UpCoinTips").gameObject;
        UpDiamondTips = GameUtility.FindDeepChild(gameObject, "UpDiamondTips").gameObject;
        UnLockRole = GameUtility.FindDeepChild(gameObject, "UnLockRole").gameObject;
        Button_ViewImmediately = GameUtility.FindDeepChild(gameObject, "Button_ViewImmediately").gameObject;
        Button_Close = GameUtility.FindDeepChild(gameObject, "Button_Close").gameObject;


        // All sections start hidden; DealStepThings turns on the one matching the current step.
        UpLevelTips.gameObject.SetActive(false);
        UpCoinTips.gameObject.SetActive(false);
        UpDiamondTips.gameObject.SetActive(false);
        UnLockRole.gameObject.SetActive(false);
        Button_ViewImmediately.gameObject.SetActive(false);
        Button_Close.gameObject.SetActive(false);

        NextStepBtn = GameUtility.FindDeepChild<Image>(gameObject, "Close");
        UnLockRole1 = GameUtility.FindDeepChild(gameObject, "UnLockRole1").gameObject;
        UnLockRole2 = GameUtility.FindDeepChild(gameObject, "UnLockRole2").gameObject;
        UnLockRole3 = GameUtility.FindDeepChild(gameObject, "UnLockRole3").gameObject;
        // Each slot has children with the same names, Head and Name, so full paths under
        // UnLockRole are used to pick the child of the right slot.
        head1 = transform.FindChild("UnLockRole/UnLockRole1/Head").GetComponent<Image>();
        name1 = transform.FindChild("UnLockRole/UnLockRole1/NameBG/Name").GetComponent<Text>();
        head2 = transform.FindChild("UnLockRole/UnLockRole2/Head").GetComponent<Image>();
        name2 = transform.FindChild("UnLockRole/UnLockRole2/NameBG/Name").GetComponent<Text>();
        head3 = transform.FindChild("UnLockRole/UnLockRole3/Head").GetComponent<Image>();
        name3 = transform.FindChild("UnLockRole/UnLockRole3/NameBG/Name").GetComponent<Text>();
        LevelNum = GameUtility.FindDeepChild<Text>(gameObject, "LevelNum");
        CoinNum = GameUtility.FindDeepChild<Text>(gameObject, "CoinNum");
        DiamondNum = GameUtility.FindDeepChild<Text>(gameObject, "DiamondNum");

        UnLockRoles.Add(UnLockRole1);
        UnLockRoles.Add(UnLockRole2);
        UnLockRoles.Add(UnLockRole3);
        UnLockRoleSprites.Add(head1);
        UnLockRoleSprites.Add(head2);
        UnLockRoleSprites.Add(head3);
        UnLockRoleTexts.Add(name1);
        UnLockRoleTexts.Add(name2);
        UnLockRoleTexts.Add(name3);

        UnLockRole1.SetActive(false);
        UnLockRole2.SetActive(false);
        UnLockRole3.SetActive(false);

        // step is a local captured by the click closure below, so its value persists between
        // clicks without a field.
        int step = 0;
        DealStepThings(step);
        EventTriggerListener.Get(NextStepBtn.gameObject).onClick = delegate(GameObject pos, int go)
        {
            step++;
            // After step 2, if another level-up is still pending, the sequence restarts at step 0
            // for the next level instead of showing roles.
            if(GamePlayData.GetInstance().LevelUpNum > 0 && step == 3)
            {
                step = 0;
                initUnLockRole();         
            }
            DealStepThings(step);
            AudioManager.instance.PlayEffect(SoundType.Sound_ShopBuySuccess);
        };
        // Replaces this panel with the Role window and opens it on the currently selected player.
        EventTriggerListener.OnClickAddListener(Button_ViewImmediately, () =>
        {
            UIMainController.GetInstance().Pop();
            UIMainController.GetInstance().Push(UIType.Role);
            UIWindowManager.GetInstance().GetWindow(UIType.Role).GetComponent<Role>().Init(GamePlayData.GetInstance().SelectedPlayerID, true);
        });
        EventTriggerListener.OnClickAddListener(Button_Close, () =>
        {
            UIMainController.GetInstance().Pop();
        });


        initUnLockRole();
    }

    private void DealStepThings(int step)
    {
        switch(step)
        {
            case 0:
                UpLevelTips.gameObject.SetActive(true);
                UpCoinTips.gameObject.SetActive(false);
                UpDiamondTips.gameObject.SetActive(false);
                UnLockRole.gameObject.SetActive(false);                
                // Step 0 gives the button one sprite variant; steps 1 and 2 switch it to the
                // other.
                NextStepBtn.sprite = UIResourceManager.GetInstance().GetUpLevelSprite(2);
                break;
            case 1:
                NextStepBtn.sprite = UIResourceManager.GetInstance().GetUpLevelSprite(1);
                UpLevelTips.gameObject.SetActive(false);
                UpCoinTips.gameObject.SetActive(true);
                // The particle is parented to this panel, placed slightly in front of it, and
                // destroyed once its duration has elapsed.
                GameObject gameObject = Instantiate(UIResourceManager.GetInstance().LoadParticle("Coin50"), Vector3.zero, Quaternion.identity, transform) as GameObject;
                gameObject.transform.localScale = Vector3.one;
                gameObject.transform.localPosition = new Vector3(0, 0, -5);
                GameUtility.GetInstance().DelayTime(gameObject.GetComponent<ParticleSystem>().duration, () =>
                {
                    Destroy(gameObject.gameObject);
                });
                AudioManager.instance.PlayEffect(SoundType.Sound_GetCoin);
                break;
            case 2:
                NextStepBtn.sprite = UIResourceManager.GetInstance().GetUpLevelSprite(1);
                UpCoinTips.gameObject.SetActive(false);
                UpDiamondTips.gameObject.SetActive(true);
                GameObject gameObjectd = Instantiate(UIResourceManager.GetInstance().LoadParticle("Diamond"), Vector3.zero, Quaternion.identity, transform) as GameObject;
                gameObjectd.transform.localScale = Vector3.one;
                gameObjectd.transform.localPosition = new Vector3(0, 0, -5);
                GameUtility.GetInstance().DelayTime(gameObjectd.GetComponent<ParticleSystem>().duration, () =>
                {
                    Destroy(gameObjectd.gameObject);
                });
                AudioManager.instance.PlayEffect(SoundType.Sound_GetCoin);
                break;
            case 3:
                UpDiamondTips.gameObject.SetActive(false);
                // Hiding the next-step button stops the step counter from advancing past this
                // final step.
                NextStepBtn.gameObject.SetActive(false);
                UnLockRole.gameObject.SetActive(true);
                Button_ViewImmediately.gameObject.SetActive(true);
                break;
        }
    }

    private void initUnLockRole()
    {
        int nowlevel = GamePlayData.GetInstance().PlayerLevel;
        //减去返回时变化的等级的数值
        if (GamePlayData.GetInstance().LevelUpNum > 0)
        {
            // The displayed level counts back from the current one: at level 12 with LevelUpNum 3
            // it shows 10, then 11, then 12 as the count drops.
            LevelNum.text = (nowlevel - (GamePlayData.GetInstance().LevelUpNum - 1)).ToString() + "";
            // Rewards are read from the entry for the level just below the displayed one, e.g.
            // levelDataDic[9] while showing level 10.
            GameSQLData.Level tmepLeve = GamePlayData.GetInstance().levelDataDic[nowlevel - GamePlayData.GetInstance().LevelUpNum];
            CoinNum.text = "金币x" + tmepLeve.coin + "";
            DiamondNum.text = "钻石x" + tmepLeve.diamond + "";
            // Reports both rewards to analytics along with the player's current diamond and coin
            // totals.
            DataAnalysisHelper.VirtualCurrencyStatistics_get("升级奖励", "钻石", tmepLeve.diamond, GamePlayData.GetInstance().PlayerDiamondNummber);
            DataAnalysisHelper.VirtualCurrencyStatistics_get("升级奖励", "金币", tmepLeve.coin, GamePlayData.GetInstance().PlayerCoinNumber);
            // Consumes this level-up; when it reaches 0, the role slots are filled below.
            GamePlayData.GetInstance().LevelUpNum--;
        }            
        // Roles are filled only once no level-up is pending, and they are looked up for the
        // current level.
        if (GamePlayData.GetInstance().LevelUpNum < 1)
        {
            List<RoleItem> roles = RoleManager.GetInstance().GetRoleItemListByNowLevel(nowlevel);

            for (int i = 0; i < roles.Count; i++)
            {
                // Only three slots exist, so any roles beyond the third are skipped.
                if(i < 3)
                {
                    UnLockRoles[i].SetActive(true);
                    Debug.Log("initUnLockRoleinitUnLockRole"+roles[i].roleInfo.id);
                    UnLockRoleSprites[i].sprite = UIResourceManager.GetInstance().GetHeadSprite(roles[i].roleInfo.id);
                    UnLockRoleTexts[i].text = roles[i].roleInfo.human_name;
                }
            }
        }      
    }
}
