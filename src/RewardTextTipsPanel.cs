/*
 * Rebuilds a list of text lines, one per entry in AllSignInRewardDataList, each describing a
 * cumulative sign-in reward. Init clears the grid and clones the template Text found in Awake once
 * for every entry.
 */
using DG.Tweening;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

public class RewardTextTipsPanel : MonoBehaviour
{
    //显示签到奖励grid
    private GridLayoutGroup SignInRewardTextGrid;
    private Text reardTextItem;
    private Image coinImage;

    void Awake()
    {
        SignInRewardTextGrid = GameUtility.FindDeepChild<GridLayoutGroup>(gameObject, "SignInRewardTextGrid");
        reardTextItem = GameUtility.FindDeepChild<Text>(gameObject, "reardTextItem");
    }

  
    /// <summary>
    /// Can be called repeatedly; each call replaces the lines built by the previous one.
    /// </summary>
    public void Init()
    {
        //删除之前的
        foreach (Transform item in SignInRewardTextGrid.gameObject.transform)
        {
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not skip any of them.
            Destroy(item.gameObject);
        }
        //初始化显示签到Code
        foreach (SignInRewardData r in GamePlayData.GetInstance().AllSignInRewardDataList.Values)
        {
            Text item = Instantiate(reardTextItem);
            // Assigning parent this way keeps world placement, so scale, position and rotation are
            // reset to local defaults next.
            item.transform.parent = SignInRewardTextGrid.gameObject.transform;
            item.gameObject.SetActive(true);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.transform.localEulerAngles = Vector3.zero;
            if (r.RewardType == SignInRewardType.Role)
            {
                // For role rewards ShowNum is a key into RoleManager's AllRoleItem; every other
                // reward type is worded with ShowNum as a coin amount.
                item.text = "累计签到" + r.DayNum.ToString() + "天获得角色<color=#FF0000FF>" + RoleManager.GetInstance().AllRoleItem[r.ShowNum].roleInfo.human_name + "</color>";
            }
            else
            {
                item.text = "累计签到" + r.DayNum.ToString() + "天获得<color=#FF0000FF>" + r.ShowNum.ToString() +"</color>金币";
            }
        }
    }

    void Update()
    {
      
    }
}
