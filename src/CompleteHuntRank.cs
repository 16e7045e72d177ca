/*
 * Shows the end-of-hunt ranking panel: it draws one row per HuntInfo and a skill popup that opens
 * beside a chosen row. UpdateHuntRankListInfo takes the list, reuses or adds pooled
 * CompleteRankItem rows, lays them out from numberFistStartPosition in steps of ySplit, and hides
 * the popup. Each row calls ShowSkillInfo and HideSkillInfo through the static instance, so Awake
 * must run before any row takes input. While the panel is enabled it listens for the player-died
 * event and hides itself when it fires.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CompleteHuntRank : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; rows reach the panel only through this field, so only one panel can be live at
    /// a time.
    /// </summary>
    public static CompleteHuntRank instance;

    List<HuntInfo> huntInfoList = new List<HuntInfo>();
    private GameObject completeRankPrefab;
    public float ySplit;
    public float xSplit;
    public Vector3 numberFistStartPosition;
    private GameObject Close;

    /// <summary>
    /// Pool of rows that only grows; rows past the current list length stay inactive rather than
    /// being destroyed.
    /// </summary>
    List<CompleteRankItem> completeRankItemlist = new List<CompleteRankItem>();

    private GameObject skillInfoShow;
    /// <summary>
    /// Rank threshold: ranks above it place the popup with toAddSelfRankSplit_y and Arrow2, ranks
    /// at or below it use toMinusSelfRankSplit_y and Arrow1.
    /// </summary>
    public int dealUpOrDownRank;
    public float toAddSelfRankSplit_y;
    public float toMinusSelfRankSplit_y;
    public float skillInfoStart_x;
    public float skillInfoSplit_x;

    Text skillName;
    Text skillDes;
    Image skillIcon;

    GameObject arrow1;

    GameObject arrow2;

    /// <summary>
    /// Skill data keyed by the integer value of SkillType, read in ShowSkillInfo.
    /// </summary>
    Dictionary<int, GameSQLData.Skill> skillDec = new Dictionary<int, GameSQLData.Skill>();
    // Use this for initialization
    void Awake()
    {
        instance = this;

        completeRankPrefab = UIResourceManager.GetInstance().ComepleteHuntRank();
        Close = GameUtility.FindDeepChild(this.gameObject, "Close").gameObject;
        skillInfoShow = GameUtility.FindDeepChild(this.gameObject, "SkillInfoShow").gameObject;
        skillName = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_SkillName");
        skillDes = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_SkillDes");
        skillIcon = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Icon");
        arrow1 = GameUtility.FindDeepChild(this.gameObject, "Arrow1").gameObject;
        arrow2 = GameUtility.FindDeepChild(this.gameObject, "Arrow2").gameObject;
        // The Close button only deactivates the panel; rows and pool stay as they are for the next
        // update.
        EventTriggerListener.OnClickAddListener(Close.gameObject, () =>
        {
            this.gameObject.SetActive(false);
        });
        skillDec = GamePlayData.GetInstance().SkillDic;
    }

    public void UpdateHuntRankListInfo(List<HuntInfo> huntInfolist)
    {
        huntInfoList = huntInfolist;

        // The popup is hidden after the rows are rebuilt, so it never stays open over data from an
        // earlier list.
        ResponseUpdateHuntRankListInfo(huntInfoList);
        skillInfoShow.gameObject.SetActive(false);
    }

    void ResponseUpdateHuntRankListInfo(List<HuntInfo> huntInfolist)
    {
        Vector3 fistStart = numberFistStartPosition;
        // Sizing uses the field while the loop below uses the parameter; both refer to the same
        // list when called from UpdateHuntRankListInfo.
        if (huntInfoList.Count > completeRankItemlist.Count)
        {
            // For example, 5 pooled rows and 8 entries add 3 rows; the new rows start inactive and
            // are enabled by the loop below.
            int toAddItems = huntInfoList.Count - completeRankItemlist.Count;
            for (int i = 0; i < toAddItems; i++)
            {
                GameObject obb = Instantiate(completeRankPrefab, fistStart, Quaternion.identity, this.transform) as GameObject;
                obb.transform.localScale = Vector3.one;
                obb.transform.localEulerAngles = Vector3.zero;
                completeRankItemlist.Add(obb.GetComponent<CompleteRankItem>());
                obb.gameObject.SetActive(false);
            }

        }
        else
        {
            // When the pool is already large enough, every row is hidden first so rows past the
            // new count stay hidden.
            foreach (var j in completeRankItemlist)
            {
                j.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < huntInfolist.Count; i++)
        {
            completeRankItemlist[i].gameObject.SetActive(true);
            completeRankItemlist[i].Init(huntInfolist[i]);
            // Rows stack by index: with ySplit = -50 the third row (i = 2) sits 100 units below
            // the start.
            completeRankItemlist[i].transform.localPosition = fistStart + new Vector3(0f, i * ySplit);
        }

    }


    public void ShowSkillInfo(int rank, int index = 0, SkillType skillType = SkillType.Lock)
    {
        skillInfoShow.gameObject.SetActive(true);
        // Moving the popup to the last sibling draws it over the rows that were instantiated after
        // it.
        skillInfoShow.transform.SetAsLastSibling();

        // The Dictionary indexer throws KeyNotFoundException if skillDec has no entry for this
        // skill type.
        skillName.text = skillDec[(int)skillType].name;
        skillDes.text = skillDec[(int)skillType].description;
        skillIcon.sprite = UIResourceManager.GetInstance().GetSkillIcon(skillType.ToString());

        // The popup's y uses (rank - 1) * ySplit, which lines up with the row at index rank - 1
        // only when the list is ordered by rank; x steps by skillInfoSplit_x per skill slot index.
        if (rank > dealUpOrDownRank)
        {
            skillInfoShow.transform.localPosition = numberFistStartPosition + new Vector3(skillInfoStart_x + index * skillInfoSplit_x, (rank - 1) * ySplit - toAddSelfRankSplit_y);
            arrow1.gameObject.SetActive(false);
            arrow2.gameObject.SetActive(true);
        }
        else
        {
            skillInfoShow.transform.localPosition = numberFistStartPosition + new Vector3(skillInfoStart_x + index * skillInfoSplit_x, (rank - 1) * ySplit + toMinusSelfRankSplit_y);
            arrow2.gameObject.SetActive(false);
            arrow1.gameObject.SetActive(true);
        }
    }

    public void HideSkillInfo()
    {
        skillInfoShow.gameObject.SetActive(false);
    }

    /// <summary>
    /// The listener is active only while the panel is enabled, so a death while the panel is hidden
    /// does nothing here.
    /// </summary>
    void OnEnable()
    {
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener(EGameEvent.event_player_is_died.ToString(), PlayerDie);
    }
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener(EGameEvent.event_player_is_died.ToString(), PlayerDie);
    }

    void PlayerDie()
    {
        this.gameObject.SetActive(false);
        skillInfoShow.gameObject.SetActive(false);
    }
}
