/*
 * Fills one kill-feed entry that pairs a killer on the left with a victim on the right. Awake
 * caches the child images and texts by name and reads the local player's Photon ID and the gold
 * kill threshold, so Init must run after Awake. Init colours each name and picks each head
 * background by whether that side is the local player. It then chooses the kill effect and head
 * sprites from the killer's faction, the first-blood flag and the kill count, and may mark the
 * local player as god-like. ShowDeadSign and HideDeadSign only toggle the dead marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuntKillPeopleDialoge : MonoBehaviour
{

    Image leftHeadImg;
    Text leftNickNameTxt;

    Text killDesTxt;

    Image rightHeadImg;
    Text rightNickNameTxt;

    int selfPlayerId;


    public Color selfColor=Color.green;
    public Color otherColor=Color.red;

    Image killEffectImg;
    Image deadSign;
    Image MurdererHeadBg;
    Image DeadHeadBg;
    /// <summary>
    /// Highest kill count that has its own effect sprite; any larger count reuses this one.
    /// </summary>
    public int totalKillNum = 12;
    int likeGoldKillNum;//达到多少杀戮数开启gold

    // Use this for initialization
    void Awake ()
    {
        selfPlayerId= PhotonNetwork.player.ID;
        leftHeadImg = GameUtility.FindDeepChild<Image>(gameObject, "MurdererHead");

        leftNickNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "MurdererNickName");


        killDesTxt = GameUtility.FindDeepChild<Text>(gameObject, "KillDes");


        rightHeadImg = GameUtility.FindDeepChild<Image>(gameObject, "DeadHead");


        rightNickNameTxt = GameUtility.FindDeepChild<Text>(gameObject , "DeadNickName");

        killEffectImg = GameUtility.FindDeepChild<Image>(gameObject, "Image_Kill");

        deadSign = GameUtility.FindDeepChild<Image>(gameObject, "DeadSign");

        MurdererHeadBg = GameUtility.FindDeepChild<Image>(gameObject, "MurdererHeadBg");
        DeadHeadBg = GameUtility.FindDeepChild<Image>(gameObject, "DeadHeadBg");

        // Read once here, so a threshold changed later is not seen by an entry that has already
        // woken.
        likeGoldKillNum = GamePlayData.GetInstance().likeGoldKillNum;

    }
	
     public void Init(HuntKillDialogeData kdd)
    {
       
        leftNickNameTxt.text =  kdd.leftNickName;
        // This head sprite is always overwritten by the faction branch below, which puts the angel
        // or ghost kill sprite on the left head.
        leftHeadImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(kdd.leftPlayerSelectedRoleID); 

        if (kdd.leftPlayerId == selfPlayerId)
        {
            //自己是第一个
            leftNickNameTxt.color = selfColor;
            MurdererHeadBg.sprite = LoadResourceUtils.killDialogeBg0;
        }
        else {

            leftNickNameTxt.color = otherColor;
            MurdererHeadBg.sprite = LoadResourceUtils.killDialogeBg1;
        }

        if (kdd.rightPlayerId == selfPlayerId)
        {
            rightNickNameTxt.color = selfColor;

            DeadHeadBg.sprite = LoadResourceUtils.killDialogeBg0;
        }

        else
        {
            rightNickNameTxt.color = otherColor;
            DeadHeadBg.sprite = LoadResourceUtils.killDialogeBg1;

        }


        if (kdd.killerFaction==Faction.angel)
        {
            killEffectImg.sprite = UIResourceManager.GetInstance().GetHuntKillEffect();
            leftHeadImg.sprite = LoadResourceUtils.AngelKill; //降临者击杀特效替换
        }
        else
        {

            if (kdd.isFirstBlood)
            {
                killEffectImg.sprite = UIResourceManager.GetInstance().GetHuntKillEffect(0);
                leftHeadImg.sprite = LoadResourceUtils.GhostKill; //第一个人击杀特效替换
            }
            else
            {
                // Clamps the effect index: with totalKillNum 12, a kill count of 15 uses effect
                // 12, while a count of 5 uses effect 5.
                if(kdd.killNum<= totalKillNum)
                {
                    killEffectImg.sprite = UIResourceManager.GetInstance().GetHuntKillEffect(kdd.killNum);
                }
                else
                {
                    killEffectImg.sprite = UIResourceManager.GetInstance().GetHuntKillEffect(totalKillNum);
                }
                
                leftHeadImg.sprite = LoadResourceUtils.GhostKill;               //非第一个人击杀特效替换
            }
        }

        rightNickNameTxt.text = kdd.rightPlayerNickName;

        // For an angel killer the victim shows the ghost kill sprite instead of the head of their
        // selected role.
        if (kdd.killerFaction == Faction.angel)
        {
            rightHeadImg.sprite = LoadResourceUtils.GhostKill; //降临者击杀替换
        }
        else
        {
            rightHeadImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(kdd.rightPlayerSelectedRoleId);
        }

        // Checked whatever the faction or first-blood state; only a local killer whose count
        // reaches the threshold sets the god-like flag, and nothing here clears it.
        if (kdd.killNum >= likeGoldKillNum && kdd.leftPlayerId == selfPlayerId)
        {
            GamePlayData.GetInstance().SetIsGodLike(true);
        }
    }

    public void ShowDeadSign()
    {
        deadSign.gameObject.SetActive(true);
    }

    public void HideDeadSign()
    {
        deadSign.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update ()
    {
	
	}
}
