/*
 * Shows one row of the hunt scoreboard: rank, nickname, kill count, level and points for one
 * player. Awake caches the child widgets, hides the die-now marker and both speaking icons, and
 * reads the speaking duration and blink interval, so Init must follow Awake. Init writes the row
 * and swaps the rank number for a medal image for ranks 1 to 3. It shows the die-now marker only
 * on rows that are not the player's own summary, and starts or stops the blinking speaking icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuntPlayerItemInfo : MonoBehaviour,EventListener {
    Text rankTxt;
    Text nickNameTxt;
    Text killPeople;
    Text integralTxt;

    /// <summary>
    /// Despite the name, this is the rank image size for every rank outside 1 to 3, including 0 and
    /// negative ranks.
    /// </summary>
    public Vector2 bigThanThreeWidthAndHeight = new Vector2(30,30 );
    /// <summary>
    /// Size of the medal image shown for ranks 1 to 3.
    /// </summary>
    public Vector2 smallThanThreeWidthAndHeight = new Vector2(80, 40);

    Image rankImgae;
    Text gameLevelTxt;

    bool isShowSelf;

    Image dieNowTips;

    //speak Voice
    Image Image_OtherSpeaking_Green;
    Image Image_OtherSpeaking_Gray;
    private float otherSpeakChangeSpeed = 0.15f;
    private float speakTimes = 5.0f;
    private string speakerPlayerName = string.Empty;

    // Use this for initialization
    void Awake ()
    {
        rankTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Rank");

        nickNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_NickName");

        killPeople = GameUtility.FindDeepChild<Text>(gameObject, "Text_KillPeople");

        rankImgae = GameUtility.FindDeepChild<Image>(gameObject, "Image_Rank");

        gameLevelTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_GameLevel");

        dieNowTips = GameUtility.FindDeepChild<Image>(gameObject, "Image_DieNowTips");

        integralTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Integral");

        dieNowTips.gameObject.SetActive(false);

        Image_OtherSpeaking_Green = GameUtility.FindDeepChild<Image>(gameObject, "Image_OtherSpeaking_Green");
        Image_OtherSpeaking_Gray = GameUtility.FindDeepChild<Image>(gameObject, "Image_OtherSpeaking_Gray");
        Image_OtherSpeaking_Gray.enabled = false;
        Image_OtherSpeaking_Green.enabled = false;

        speakTimes = GamePlayData.GetInstance().PlayerCanSpeakSecondsNum;
        otherSpeakChangeSpeed = VoiceChatControl.instance.otherSpeakChangeSpeed;
   
    }

    public void Init(HuntInfo hi,bool isSelfInfoDown=false)
    {
        isShowSelf = isSelfInfoDown;
        rankTxt.text = hi.rank.ToString();
        killPeople.text = hi.killNum.ToString();
        nickNameTxt.text = hi.nickName;
        gameLevelTxt.text = hi.level + string.Empty;
        speakerPlayerName = hi.nickName;

        integralTxt.text = hi.integral.ToString();
        
        // Ranks 1, 2 and 3 hide the number text and show sprite number rank from the RankNumber
        // set; any other rank keeps the text visible over the generic sprite 5.
        if (hi.rank>0&&hi.rank<4)
        {
            rankTxt.gameObject.SetActive(false);
            rankImgae.sprite = UIResourceManager.GetInstance().GetBtnSprite("RankNumber",hi.rank);
            rankImgae.rectTransform.sizeDelta = smallThanThreeWidthAndHeight;
        }
        else
        {
            rankTxt.gameObject.SetActive(true);
            rankImgae.sprite = UIResourceManager.GetInstance().GetRank_New_End(5);
            rankImgae.rectTransform.sizeDelta = bigThanThreeWidthAndHeight;
        }

        //只有其他人才有
        if (!isShowSelf && hi.isDieNow)
        {
            dieNowTips.gameObject.SetActive(true);
        }
        else
        {
            dieNowTips.gameObject.SetActive(false);
        }


        //speak voice
        if (hi.isPlayerSpeaking)
        {
            // Cancelling first stops repeated Init calls on a speaking player from stacking
            // several blink timers; the gray icon then flips every otherSpeakChangeSpeed seconds.
            CancelInvoke("CahngeSpeakImageState");
            InvokeRepeating("CahngeSpeakImageState", otherSpeakChangeSpeed, otherSpeakChangeSpeed);

        }
        else
        {
            CancelInvoke("CahngeSpeakImageState");
            Image_OtherSpeaking_Gray.enabled = false;
        }



    }

    /// <summary>
    /// Invoked by its name string from Init and ChangeSpeakStateIntoNoSpeak, so renaming it breaks
    /// those calls.
    /// </summary>
    void CahngeSpeakImageState()
    {
        Image_OtherSpeaking_Gray.enabled = !Image_OtherSpeaking_Gray.enabled ? true : false;
    }

    /// <summary>
    /// Uses the nickname saved by Init as the speaker key for the voice chat list, so it must run
    /// after Init.
    /// </summary>
    void ChangeSpeakStateIntoNoSpeak()
    {
        CancelInvoke("CahngeSpeakImageState");
        Image_OtherSpeaking_Gray.enabled = false;
        Image_OtherSpeaking_Green.enabled = false;
        VoiceChatControl.instance.RemoveSpeaker(speakerPlayerName);
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
       
    }

    public void RegisterEvent()
    {
        
    }

    public void UnRegisterEvent()
    {
      
    }

}
