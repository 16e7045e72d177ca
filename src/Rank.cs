/*
 * Leaderboard window with four tabs (single, team, hunt, ladder) that share one item list. Init
 * sets the title and opens the single tab, and switching a toggle to another tab calls ShowRank.
 * ShowRank reads that tab's list and the player's own rank from GamePlayData, destroys the
 * previous rows and builds one row per entry from the item prefab. Each row shows rank, name, flag
 * and place, plus either a score or, on the ladder tab, the ladder name and star count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜界面（Rank/Rank，数据由HttpHelper.GetRankInfo取到后Init）：个人、团队、狩猎、天梯四个标签，
/// 每条排名（Rank/RankItem）显示名次、昵称、国旗和地区、分数（天梯为段位和星数），前三名用不同的底框；下方是自己的名次
/// </summary>
public class Rank : UIBaseWindow
{
    /// <summary>
    /// The order must match toggleNames and kindToggles, because a toggle's array index is cast to
    /// this enum.
    /// </summary>
    private enum RankKind { Single, Team, Hunt, Ladder }

    private GameObject closeBtn;
    private Text titleTxt;
    private Text selfRankTxt;
    private Transform rankItemParent;
    private Toggle[] kindToggles = new Toggle[4];
    private static readonly string[] toggleNames = { "Toggle-Single", "Toggle-Team", "Toggle-Hunt", "Toggle-Ladder" };

    private List<GameObject> rankItemList = new List<GameObject>();
    /// <summary>
    /// The tab currently shown; the toggle handler compares against it so re-selecting the shown
    /// tab is ignored.
    /// </summary>
    private RankKind showKind = RankKind.Single;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        titleTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
        selfRankTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-SelfRank");
        rankItemParent = GameUtility.FindDeepChild(gameObject, "RankItems");
        for (int i = 0; i < toggleNames.Length; i++)
        {
            // Copied into a local so each listener captures its own tab instead of the shared loop
            // counter.
            RankKind kind = (RankKind)i;
            kindToggles[i] = GameUtility.FindDeepChild<Toggle>(gameObject, toggleNames[i]);
            kindToggles[i].onValueChanged.AddListener((bool isOn) =>
            {
                // ShowRank sets isOn on every toggle, which fires this handler again. The isOn and
                // showKind checks stop that from rebuilding the list or replaying the sound, and
                // toggles being switched off are ignored.
                if (isOn && kind != showKind)
                {
                    AudioManager.instance.PlayEffect(SoundType.Button);
                    ShowRank(kind);
                }
            });
        }
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    /// <summary>
    /// 排行数据到了：显示个人排行
    /// </summary>
    public void Init()
    {
        titleTxt.text = ArchiveData.GetInstance().GetTitleForRank();
        ShowRank(RankKind.Single);
    }

    void ShowRank(RankKind kind)
    {
        // Set before the toggles change, so the handlers those changes trigger already see the new
        // tab.
        showKind = kind;
        for (int i = 0; i < kindToggles.Length; i++)
        {
            kindToggles[i].isOn = i == (int)kind;
        }
        GamePlayData gpd = GamePlayData.GetInstance();
        List<RankItemInfo> rankList;
        int selfRank;
        switch (kind)
        {
            case RankKind.Team:
                rankList = gpd.GetRankItmeListInfo_Team();
                selfRank = gpd.playerRankTeam;
                break;
            case RankKind.Hunt:
                rankList = gpd.GetRankItmeListInfo_Hunt();
                selfRank = gpd.Rank_Hunt;
                break;
            case RankKind.Ladder:
                rankList = gpd.GetRankItmeListInfo_Ladder();
                selfRank = gpd.Rank_Ladder;
                break;
            // Single is the default branch, so any kind not listed above shows the single list.
            default:
                rankList = gpd.GetRankItmeListInfo_Singel();
                selfRank = gpd.PlayerRankSingle;
                break;
        }

        // Old rows are destroyed on every switch; rankItemList must hold every row created, or
        // rows would be left under RankItems.
        foreach (GameObject go in rankItemList)
        {
            Destroy(go);
        }
        rankItemList.Clear();
        GameObject rankItemPrefab = UIResourceManager.GetInstance().GetRanItemObj();
        for (int i = 0; i < rankList.Count; i++)
        {
            // Rank numbers are 1-based list positions, not a field read from the entry.
            rankItemList.Add(CreateRankItem(rankItemPrefab, i + 1, rankList[i], kind == RankKind.Ladder));
        }

        // An own rank of zero or less is shown as 999+.
        selfRankTxt.text = "我的排名：" + (selfRank > 0 ? selfRank.ToString() : "999+");
    }

    GameObject CreateRankItem(GameObject prefab, int rankNum, RankItemInfo info, bool isLadder)
    {
        GameObject item = Instantiate(prefab);
        item.transform.SetParent(rankItemParent, false);
        item.name = "RankItem" + rankNum;
        GameUtility.FindDeepChild<Text>(item, "Text-Rank").text = rankNum.ToString();
        GameUtility.FindDeepChild<Text>(item, "Text-NickName").text = info.nickName;

        //国旗：中国显示地区，其它显示国家
        string country = info.country;
        // A country missing from the flag dictionary falls back to China's flag, so the row shows
        // the entry's place text instead of its country name.
        if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
        {
            country = "中国";
        }
        GameUtility.FindDeepChild<Text>(item, "Text-Place").text = country == "中国" ? info.place : info.country;
        GameUtility.FindDeepChild<Image>(item, "Image-Country").sprite = UIResourceManager.GetInstance().GetCountryFlag(GamePlayData.GetInstance().getEnsignDict()[country]);

        if (isLadder)
        {
            // An unknown ladder id leaves the name empty, so only the star count is shown.
            string ladderName = GamePlayData.GetInstance().ladderDic.ContainsKey(info.ladderId) ? GamePlayData.GetInstance().ladderDic[info.ladderId].rank_name : string.Empty;
            GameUtility.FindDeepChild<Text>(item, "Text-Score").text = ladderName + " " + info.ladderStar + "星";
        }
        else
        {
            GameUtility.FindDeepChild<Text>(item, "Text-Score").text = info.rankNumber.ToString();
        }

        //前三名的底框
        item.GetComponent<Image>().sprite = UIResourceManager.GetInstance().GetRankItemFrameSprite(rankNum <= 3 ? rankNum : 0);
        return item;
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}
