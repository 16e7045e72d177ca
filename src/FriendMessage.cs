/*
 * Profile window for one friend, showing id, nickname, level, head image and single, team and hunt
 * statistics from a PlayerInfo. FriendItem pushes it and then calls Init. The stored friendInfo is
 * later used by the remove button, which pushes FriendDelete with the friend's id and name. Close
 * pops only this window.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendMessage : UIBaseWindow
{
    private GameObject closeBtn;
    private GameObject removeFriendBtn;
    private Text idTxt;

    private Text fightTimesSingleTxt;
    private Text chapinTimesTxt;
    private Text nowRankSingleTxt;
    private Text singleInterTxt;
    private Image headSprite;
    private Text nickNameTxt;

    private Text fightTimesTeamTxt;
    private Text winTimesTxt;
    private Text nowRankTeamTxt;
    private Text teamInterTxt;
    private Text levelTxt;

    private Text fightTimesHuntTxt;
    private Text winTimesHuntTxt;
    private Text killNumHuntTxt;
    private Text rankHuntTxt;
    /// <summary>
    /// Kept from Init so OnClickRemoveBtn can pass on the id and name; it stays null until Init has
    /// run.
    /// </summary>
    private PlayerInfo friendInfo;

    private void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        // removeFriendBtn is looked up under Button-ChangeName and opens the delete confirmation.
        removeFriendBtn = GameUtility.FindDeepChild(gameObject, "Button-ChangeName").gameObject;
        idTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-ID");
        // Each statistic's value is the first child Text of the named label node, not the node
        // itself, so child order in the prefab matters.
        fightTimesSingleTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesSingle").GetChild(0).GetComponent<Text>();
        chapinTimesTxt = GameUtility.FindDeepChild(gameObject, "Text-ChapinTimesSingle").GetChild(0).GetComponent<Text>();
        nowRankSingleTxt = GameUtility.FindDeepChild(gameObject, "Text-NowRankSingle").GetChild(0).GetComponent<Text>();
        singleInterTxt = GameUtility.FindDeepChild(gameObject, "Text-SingleInter").GetChild(0).GetComponent<Text>();

        fightTimesTeamTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesTeam").GetChild(0).GetComponent<Text>();
        winTimesTxt = GameUtility.FindDeepChild(gameObject, "Text-WinTimesTeam").GetChild(0).GetComponent<Text>();
        nowRankTeamTxt = GameUtility.FindDeepChild(gameObject, "Text-NowRankTeam").GetChild(0).GetComponent<Text>();
        teamInterTxt = GameUtility.FindDeepChild(gameObject, "Text-TeamInter").GetChild(0).GetComponent<Text>();

        nickNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-NickName");
        headSprite = GameUtility.FindDeepChild<Image>(gameObject, "Image-Head");

        levelTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Level");

        fightTimesHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-FightTimesHunt").GetChild(0).GetComponent<Text>();
        winTimesHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-WinTimesHunt").GetChild(0).GetComponent<Text>();
        killNumHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-KillNumHunt").GetChild(0).GetComponent<Text>();
        rankHuntTxt = GameUtility.FindDeepChild(gameObject, "Text-RankHunt").GetChild(0).GetComponent<Text>();
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
        EventTriggerListener.OnClickAddListener(removeFriendBtn, OnClickRemoveBtn);
    }

    public void Init(PlayerInfo friendData)
    {
        friendInfo = friendData;
        idTxt.text = friendInfo.id.ToString();
        nickNameTxt.text = friendInfo.playerName;
        fightTimesSingleTxt.text = friendInfo.playTimes_Single.ToString();
        chapinTimesTxt.text = friendInfo.chapin_Single.ToString();
        // A rank of zero or below shows 999+ instead of a number: rank 0 gives 999+, rank 12 gives
        // 12. The team and hunt ranks below follow the same rule.
        if (friendInfo.rank_single <= 0)
        {
            nowRankSingleTxt.text = "999+";
        }
        else
        {
            nowRankSingleTxt.text = friendInfo.rank_single.ToString();
        }
        levelTxt.text = friendData.level.ToString();
        singleInterTxt.text = friendInfo.intergral_Single.ToString();

        fightTimesTeamTxt.text = friendInfo.playTimes_Team.ToString();
        winTimesTxt.text = friendInfo.winNumber_Team.ToString();
        if (friendInfo.rank_team <= 0)
        {
            nowRankTeamTxt.text = "999+";
        }
        else
        {
            nowRankTeamTxt.text = friendInfo.rank_team.ToString();
        }

        teamInterTxt.text = friendInfo.intergral_Team.ToString();

        if (friendInfo.rank_Hunt <= 0)
        {
            rankHuntTxt.text = "999+";
        }
        else
        {
            rankHuntTxt.text = friendInfo.rank_Hunt.ToString();
        }

        // Adding string.Empty turns the int into its decimal text, the same result as ToString
        // above.
        winTimesHuntTxt.text = friendInfo.winNumber_Hunt + string.Empty;
        killNumHuntTxt.text = friendInfo.killNum_Hunt + string.Empty;
        fightTimesHuntTxt.text = friendInfo.playTimes_hunt + string.Empty;

        headSprite.sprite = UIResourceManager.GetInstance().GetHeadSprite(friendInfo.selectedPlayerID);
    }



    /// <summary>
    /// Nothing is reset on enable; all content comes from Init.
    /// </summary>
    public override void OnWindowEnable()
    {
    }

    private void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    private void OnClickRemoveBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Confirming in FriendDelete pops twice, closing that dialog and this window; cancelling
        // returns here.
        UIMainController.GetInstance().Push(UIType.FriendDelete);
        UIWindowManager.GetInstance().GetWindow(UIType.FriendDelete).gameObject.GetComponent<FriendDelete>().Init(friendInfo.id, friendInfo.playerName);
    }
}
