/*
 * Fills one ranking row from a HuntInfo: the rank badge, names and counts, the role head icon, and
 * up to three skill slots. CompleteHuntRank calls Init on pooled rows, so each call must reset
 * every visual element it touches. Pressing a skill icon asks CompleteHuntRank.instance to show
 * that skill's popup at this row's rank and slot index, and releasing it hides the popup. The
 * local player's row also shows empty and blocked skill slots, while other players' empty slots
 * are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CompleteRankItem : MonoBehaviour
{
    private Text rankTxt;
    private Text nickNameTxt;
    private Text killPeople;
    private Text integralTxt;
    private Image rankImgae;
    private Text gameLevelTxt;
    bool isShowSelf = false;
    Image dieNowTips;
    Text Text_KillGhostnum;
    Text deadTimesText;

    /// <summary>
    /// Badge size for ranks outside 1 to 3.
    /// </summary>
    public Vector2 bigThanThreeWidthAndHeight = new Vector2(30, 30);
    /// <summary>
    /// Badge size for ranks 1 to 3.
    /// </summary>
    public Vector2 smallThanThreeWidthAndHeight = new Vector2(80, 40);
    /// <summary>
    /// Three entries, in slot order; each is the first child of its Image_Skill slot, and the
    /// slot's second child is an overlay that Init toggles.
    /// </summary>
    List<Image> skillIcon = new List<Image>();
    /// <summary>
    /// Stays null until the first Init, so the pointer handlers below do nothing on a row that has
    /// never been filled.
    /// </summary>
    HuntInfo huntInfo = null;
    Image headIcon;

    RoleItem roleit;
    void Awake()
    {
        rankTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Rank");
        nickNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_NickName");
        killPeople = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_KillPeople");
        rankImgae = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Rank");
        gameLevelTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_GameLevel");
        integralTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Integral");
        Text_KillGhostnum = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_KillGhostnum");
        deadTimesText = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_DeadTimes");
        headIcon = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Head");
        skillIcon.Add(GameUtility.FindDeepChild(this.gameObject, "Image_Skill1").GetChild(0).GetComponent<Image>());
        skillIcon.Add(GameUtility.FindDeepChild(this.gameObject, "Image_Skill2").GetChild(0).GetComponent<Image>());
        skillIcon.Add(GameUtility.FindDeepChild(this.gameObject, "Image_Skill3").GetChild(0).GetComponent<Image>());

        // A popup opens only for positive skill values; zero or negative values mean the slot has
        // no usable skill.
        EventTriggerListener.Get(skillIcon[0].gameObject).onPointDown = delegate (GameObject go, int po)
        {
            if (huntInfo != null && huntInfo.skillList[0] > 0)
            {
                CompleteHuntRank.instance.ShowSkillInfo(huntInfo.rank, 0, huntInfo.skillList[0]);
            }   
        };

        EventTriggerListener.Get(skillIcon[1].gameObject).onPointDown = delegate (GameObject go, int po)
        {
            if (huntInfo != null && huntInfo.skillList[1] > 0)
            {
                CompleteHuntRank.instance.ShowSkillInfo(huntInfo.rank, 1, huntInfo.skillList[1]);
            }
        };

        EventTriggerListener.Get(skillIcon[2].gameObject).onPointDown = delegate (GameObject go, int po)
        {
            if (huntInfo != null && huntInfo.skillList[2] > 0)
            {
                CompleteHuntRank.instance.ShowSkillInfo(huntInfo.rank, 2, huntInfo.skillList[2]);
            }
        };

        // Release hides the shared popup whatever the slot's value, since only one popup exists
        // for the whole panel.
        EventTriggerListener.Get(skillIcon[0].gameObject).onUp = delegate (GameObject go, int po)
        {
            if (huntInfo != null)
            {
                CompleteHuntRank.instance.HideSkillInfo();
            }
        };

        EventTriggerListener.Get(skillIcon[1].gameObject).onUp = delegate (GameObject go, int po)
        {
            if (huntInfo != null)
            {
                CompleteHuntRank.instance.HideSkillInfo();
            }
        };

        EventTriggerListener.Get(skillIcon[2].gameObject).onUp = delegate (GameObject go, int po)
        {
            if (huntInfo != null)
            {
                CompleteHuntRank.instance.HideSkillInfo();
            }
        };

    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="hi"></param>
    public void Init(HuntInfo hi)
    {
        // The head icon is set only when the selected role id is found in RoleManager's table.
        if (RoleManager.GetInstance().AllRoleItem.ContainsKey(hi.selectedRoleId))
        {
            roleit = RoleManager.GetInstance().AllRoleItem[hi.selectedRoleId];
        }
        huntInfo = hi;
        this.rankTxt.text = hi.rank.ToString();
        this.killPeople.text = hi.killNum.ToString();
        this.nickNameTxt.text = hi.nickName;
        this.gameLevelTxt.text = hi.level + "";
        this.deadTimesText.text = hi.deadTimes + "";
        this.integralTxt.text = hi.integral.ToString();
        // Ranks 1, 2 and 3 use a numbered sprite and hide the text; for example rank 2 loads the
        // "RankNumber" sprite at index 2 at 80 x 40, while rank 7 shows "7" as text over a generic
        // badge at 30 x 30.
        if (hi.rank > 0 && hi.rank < 4)
        {
            rankTxt.gameObject.SetActive(false);
            rankImgae.sprite = UIResourceManager.GetInstance().GetBtnSprite("RankNumber", hi.rank);
            rankImgae.rectTransform.sizeDelta = smallThanThreeWidthAndHeight;
        }
        else
        {
            rankTxt.gameObject.SetActive(true);
            rankImgae.sprite = UIResourceManager.GetInstance().GetRank_New_End(5);
            rankImgae.rectTransform.sizeDelta = bigThanThreeWidthAndHeight;
        }
        Text_KillGhostnum.text = hi.killGhostNum.ToString();
        // skillList must hold at most three entries, as skillIcon has only three; a fourth would
        // index past the end of skillIcon.
        for(int i=0;i< hi.skillList.Count;i++)
        {
            if (hi.skillList[i] > 0)
            {
                // Reactivating the slot and hiding the overlay matters because a pooled row may
                // have shown a hidden or blocked slot for an earlier player.
                skillIcon[i].transform.parent.gameObject.SetActive(true);
                skillIcon[i].transform.parent.GetChild(1).gameObject.SetActive(false);
                skillIcon[i].gameObject.SetActive(true);
                // The icon sprite is looked up by the skill value's string name, as in
                // ShowSkillInfo.
                skillIcon[i].sprite = UIResourceManager.GetInstance().GetSkillIcon(hi.skillList[i].ToString());
            }
            else
            {
                // Other players' rows hide empty slots entirely; only the local player sees them.
                if (hi.photonId != PlayerManager.getInstance().GetSelfPhotonID)
                {
                    skillIcon[i].transform.parent.gameObject.SetActive(false);
                    continue;
                }
                skillIcon[i].gameObject.SetActive(false);

                // For the local player a negative value shows the overlay, while zero leaves the
                // slot empty with no overlay.
                if (hi.skillList[i]<0)
                {
                    skillIcon[i].transform.parent.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    skillIcon[i].transform.parent.GetChild(1).gameObject.SetActive(false);
                }
            }
         }
        if (roleit != null)
        {
            headIcon.sprite = UIResourceManager.GetInstance().GetRoleSprite(roleit.roleInfo.name);
        }
     

    }

    void Update()
    {
    }
}
