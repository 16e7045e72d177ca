/*
 * Fills one survival-mode result row from a SurvivalModeData: rank, nickname, and kills over
 * deaths, plus a rank badge whose look depends on the rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurvivalPlayerItem : MonoBehaviour
{
    private Text rankTxt;
    private Text nickNameTxt;
    private Text killPeople;
    private Image rankImgae;

    public Vector2 bigThanFourSize;

    void Awake()
    {
        rankTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Rank");
        nickNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_NickName");
        killPeople = GameUtility.FindDeepChild<Text>(gameObject, "Text_KillPeople");
        rankImgae = GameUtility.FindDeepChild<Image>(gameObject, "Image-Rank");
    }
    public void Init(SurvivalModeData smd)
    {
        rankTxt.text = smd.rank.ToString();
        // Shown as kills/deaths, so 3 kills and 2 deaths reads "3/2".
        killPeople.text = smd.killPeopleNum + "/" + smd.deadNum;

        // Ranks 1 to 3 get their own numbered sprite and hide the text. Every other rank, 0
        // included, shows the number as text over a shared sprite resized to bigThanFourSize.
        if (smd.rank > 0 && smd.rank < 4)
        {
            rankTxt.gameObject.SetActive(false);
            rankImgae.sprite = UIResourceManager.GetInstance().GetBtnSprite("RankNumber", smd.rank);
        }
        else
        {
            rankTxt.gameObject.SetActive(true);
            rankImgae.sprite = UIResourceManager.GetInstance().GetRank_New_End(5);
            rankImgae.rectTransform.sizeDelta = bigThanFourSize;
        }
        nickNameTxt.text = smd.nickName;


    }

	void Update()
	{

	}


}
