/*
 * Fills one row of the settlement result list from a GameResultData record. initInfo looks up the
 * row's child objects by name, picks the hunt-mode or the other-mode set of stat labels from the
 * current game mode, and then does one of two things. For a player who has not finished, it shows
 * a placeholder. Otherwise it writes the stats, rank badge and skill slots. The add-friend button
 * sends a request through the socket manager and is hidden after a click, for an existing friend,
 * or on the local player's own row. OnClickAddFriend reads the record stored by initInfo, so
 * initInfo must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankInfoItem : MonoBehaviour
{
    #region UI引用

    private GameObject BG;
    private GameObject SelfBG;
    private GameObject Info;
    private GameObject NotOver;
    private GameObject AddFriend;                           //添加好友按钮
    private Image head;
    private Text name;
    private Text ghostNum;
    private Text propNum;
    private Text powerNum;
    private Text levelNum;
    private Text flashNum;
    private GameObject rank;
    #endregion

    #region 字段
    /// <summary>
    /// Set by initInfo. OnClickAddFriend reads its playerId when the add-friend button is clicked.
    /// </summary>
    private GameResultData grd;
    public Vector2 bigThanThreeWidthAndHeight = new Vector2(30, 30);                    //第三名以后排名图片大小
    public Vector2 smallThanThreeWidthAndHeight = new Vector2(80, 40);                  //前三名排名图片大小
    #endregion

    #region 捕鬼对局 荣誉积分 新增变量
    private Text gameLevelTxt;
    private Text DeadNumTxt;
    private Text killNumTxt;
    private Text playerLevel;
    private Text rankTxt;
    private Text killGhostNum;
    private Text intergal_hunt;
    #endregion
    private void Awake()
    {
    }

    /// <summary>
    /// Both parameters have defaults, but when isOver is true, grd must be non-null because its
    /// fields are read directly. A null grd only works with isOver false, and then the friend and
    /// skill steps at the end are skipped.
    /// </summary>
    public void initInfo(GameResultData grd = null, bool isOver = true)
    {
        this.grd = grd;
        BG = GameUtility.FindDeepChild(gameObject, "BG").gameObject;
        SelfBG = GameUtility.FindDeepChild(gameObject, "SelfBG").gameObject;
        Info = GameUtility.FindDeepChild(gameObject, "Info").gameObject;
        NotOver = GameUtility.FindDeepChild(gameObject, "NotOver").gameObject;
        AddFriend = GameUtility.FindDeepChild(gameObject, "AddFriend").gameObject;
        head = GameUtility.FindDeepChild<Image>(Info, "Head");
        name = GameUtility.FindDeepChild<Text>(Info, "Name");
        // Hunt modes use a different set of stat labels than the other modes. Only the set found
        // here is assigned, so the other set's fields stay null for this row.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            gameLevelTxt = GameUtility.FindDeepChild<Text>(Info, "GameLevel");
            DeadNumTxt = GameUtility.FindDeepChild<Text>(Info, "DeadNum");
            killNumTxt = GameUtility.FindDeepChild<Text>(Info, "KillNum");
            playerLevel = GameUtility.FindDeepChild<Text>(Info, "Text_Level");
            rankTxt = GameUtility.FindDeepChild<Text>(Info, "Text_Rank");
            killGhostNum = GameUtility.FindDeepChild<Text>(Info, "GhostKillNum");
            intergal_hunt = GameUtility.FindDeepChild<Text>(Info, "Score");
            // Cleared so that a top-three row, which shows a badge sprite instead of a number,
            // carries no leftover text.
            rankTxt.text = string.Empty;
        }
        else
        {
            ghostNum = GameUtility.FindDeepChild<Text>(Info, "GhostNum");
            propNum = GameUtility.FindDeepChild<Text>(Info, "PropNum");
            powerNum = GameUtility.FindDeepChild<Text>(Info, "PowerNum");
            levelNum = GameUtility.FindDeepChild<Text>(Info, "GoldNum");
            flashNum = GameUtility.FindDeepChild<Text>(Info, "FlashNum");
            rankTxt = GameUtility.FindDeepChild<Text>(Info, "Text_Rank");
            rankTxt.text = string.Empty;
        }

        rank = GameUtility.FindDeepChild(Info, "Rank").gameObject;

        // Assigned with = rather than +=, so calling initInfo again on the same row replaces the
        // handler instead of stacking requests.
        EventTriggerListener.Get(AddFriend).onClick = (pos, go) =>
        {
            OnClickAddFriend();
        };
        // Single modes show the rank badge and hide the flash count, and team modes do the
        // reverse. Hunt modes match no case, so flashNum and rank keep whatever active state they
        // already have.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
                flashNum.gameObject.SetActive(false);
                rank.SetActive(true);
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                flashNum.gameObject.SetActive(true);
                rank.SetActive(false);
                break;
        }
        // A player who has not finished gets only the NotOver placeholder, and the self highlight
        // is hidden as well.
        if (!isOver)
        {
            Info.SetActive(false);
            AddFriend.SetActive(false);
            NotOver.SetActive(true);
            SelfBG.SetActive(false);
        }
        else
        {
            NotOver.SetActive(false);
            Info.SetActive(true);
            AddFriend.SetActive(true);

            head.sprite = UIResourceManager.GetInstance().GetHeadSprite(grd.selectedRoleID);
            name.text = grd.nickName;

            if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
            {
                gameLevelTxt.text = grd.huntGameLevel + string.Empty;
                DeadNumTxt.text = grd.deadNum + string.Empty;
                killNumTxt.text = grd.killNum + string.Empty;
                playerLevel.text = grd.cl + string.Empty;
                killGhostNum.text = grd.killGhostNum + string.Empty;
                intergal_hunt.text = grd.integral + string.Empty;
            }
            else
            {
                ghostNum.text = grd.ghostNum + string.Empty;
                propNum.text = grd.propNum + string.Empty;
                powerNum.text = grd.powerNum + string.Empty;
                levelNum.text = grd.cl + string.Empty;
                // Only team modes leave the flash label active, so the flash count is written only
                // there.
                if (flashNum.gameObject.activeSelf)
                {
                    flashNum.text = grd.flashNum + string.Empty;
                }
            }
            // Example: rank 7 gets rank sprite 5 at 30x30 and the text "7". Rank 2 gets rank
            // sprite 2 at 80x40, and its text stays empty from the reset above.
            if (rank.gameObject.activeSelf)
            {
                if (grd.rank > 3)
                {
                    rank.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRank_New_End(5);
                    rank.GetComponent<Image>().rectTransform.sizeDelta = bigThanThreeWidthAndHeight;
                    if (rankTxt != null)
                    {
                        rankTxt.text = grd.rank + string.Empty;
                    }
                }
                else
                {
                    rank.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRank_New_End(grd.rank);
                    rank.GetComponent<Image>().rectTransform.sizeDelta = smallThanThreeWidthAndHeight;
                }
            }

        }
        // Runs after the isOver branch whatever its outcome, so when grd is supplied, these checks
        // decide the final visibility of AddFriend.
        if (grd != null)
        {
            if (FriendsManager.defaultManager.GetIsFriend(grd.playerId))
            {
                AddFriend.gameObject.SetActive(false);
            }
            else
            {
                AddFriend.gameObject.SetActive(true);
            }
            // The local player's own row never offers add-friend and keeps SelfBG, while every
            // other row hides SelfBG.
            if (grd.playerId == GamePlayData.GetInstance().PlayerID)
            {
                AddFriend.gameObject.SetActive(false);
            }
            else
            {
                SelfBG.SetActive(false);
            } 
            UpdateSkillSplot(grd);
        }
    }

    /// <summary>
    /// Compares the current friend total with the configured limit. At or above it, a tip window is
    /// pushed instead of sending a request. Either way the button is then hidden, so the row cannot
    /// send twice.
    /// </summary>
    private void OnClickAddFriend()
    {
        int friendsNum = FriendsManager.defaultManager.GetFriendsTotalNum();
        int friendsNumLimit = GamePlayData.GetInstance().FriendNumberLimit;
        if (friendsNum >= friendsNumLimit)
        {
            UIGameController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("您的好友位已满！", false, null, true);
            AddFriend.gameObject.SetActive(false);
        }
        else
        {
            KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, grd.playerId);
            AddFriend.gameObject.SetActive(false);
        }
    }

    #region 技能展示槽位变量
    private Transform RoleSkillSplot;
    private List<GameObject> roleSkillList = new List<GameObject>();         //结算界面技能槽位表
    #endregion

    /// <summary>
    /// 根据数据更新结算界面的技能SkillSplot
    /// </summary>
    public void UpdateSkillSplot(GameResultData gameresult)
    {
        // Cleared first, so repeated calls rebuild the list instead of growing it.
        roleSkillList.Clear();
        RoleSkillSplot = GameUtility.FindDeepChild(gameObject, "InSettlementRoleSkillSplot");
        // Direct children become slots in hierarchy order. At least three are needed, since skill1
        // to skill3 map to indices 0 to 2 and a shorter list throws.
        foreach (Transform skillSplot in RoleSkillSplot.transform)
        {
            roleSkillList.Add(skillSplot.gameObject);
        }
        Debug.LogError("roleSkillList.Count" + roleSkillList.Count + "\t" + this.gameObject.name);
        UpdateSkillSplotState(gameresult.skill1, roleSkillList[0]);
        UpdateSkillSplotState(gameresult.skill2, roleSkillList[1]);
        UpdateSkillSplotState(gameresult.skill3, roleSkillList[2]);
    }

    /// <summary>
    /// 根据技能的类型更新 SkillSplot 技能槽位的状态
    /// </summary>
    /// <param name="skillType">技能类型</param>
    /// <param name="skillSplot">技能槽位</param>

    private void UpdateSkillSplotState(SkillType skillType, GameObject skillSplot)
    {
        // Child 0 of a slot is the lock overlay and child 1 the skill icon. Frame sprite 3 marks a
        // locked slot and frame sprite 1 a filled one. Both Lock and None end with the slot
        // inactive.
        skillSplot.gameObject.SetActive(true);
        if (skillType == SkillType.Lock)
        {
            skillSplot.gameObject.SetActive(false);
            //锁
            skillSplot.transform.GetChild(0).gameObject.SetActive(true);
            skillSplot.transform.GetChild(1).gameObject.SetActive(false);
            skillSplot.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillFrame(3);
        }
        else if (skillType == SkillType.None)
        {
            skillSplot.gameObject.SetActive(false);
            //无
        }

        else
        {
            skillSplot.gameObject.SetActive(true);
            //有技能
            skillSplot.transform.GetChild(0).gameObject.SetActive(false);
            skillSplot.transform.GetChild(1).gameObject.SetActive(true);
            // The icon is looked up by the enum member's name as a string.
            skillSplot.transform.GetChild(1).GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillIcon(skillType.ToString());
            skillSplot.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetSkillFrame(1);
        }
    }
}
