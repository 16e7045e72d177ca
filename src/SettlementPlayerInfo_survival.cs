/*
 * Fills one row of the survival-mode settlement screen with a player's result and offers an
 * add-friend button. Awake looks up the child widgets by name and wires the button click, so it
 * has to run before Init. Init copies kill and death counts, coin and score gains, name, place,
 * flag and rank from the GameResultData, and keeps that data for the click handler. A click checks
 * the friend count against the limit, then either shows a tip or sends an add-friend request, and
 * hides the button in both cases.
 */
using UnityEngine;
using UnityEngine.UI;
using Peekaboo;
using DG.Tweening;
public class SettlementPlayerInfo_survival : MonoBehaviour
{

    public Color friendColor;
    public Color enemyColor;
    private Color chooseColor;
    private GameObject addFriendBtn;
    private Text nameTxt;
    private Text placeTxt;
    private Image friendOrEnemyImg;
    private Text coinTxt;//金币
    private Text interTxt; //积分
    private Image rankImg;//排名
    private Image countryImg;

    private GameResultData grdCode;
    private Image forSelfFrameImg;

    private string places = "";
    private GameMode gameMode;
    private Vector3 endPosition;
    private Text killPeople;
    private Text rankTxt;
    public Vector2 rankImageSize;
    private void Awake()
    {
        addFriendBtn = GameUtility.FindDeepChild(gameObject, "Button-AddFriend").gameObject;
        friendOrEnemyImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Frame");
        countryImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Country");
        placeTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Place");
        nameTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        coinTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Coin");
        interTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Intergral");
        rankImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Rank");

        forSelfFrameImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-ForSelfImage");
        rankTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Rank");
        killPeople = GameUtility.FindDeepChild<Text>(gameObject, "Text_KillPeople");
        EventTriggerListener.OnClickAddListener(addFriendBtn, OnClickAddFriend);
    }
    public void Init(Settlement_Survival settle, GameResultData grd, Vector3 ep)
    {
        gameMode = GamePlayData.GetInstance().GetGameMode();
        grdCode = grd;
        endPosition = ep;
        killPeople.text = grd.killNum + "/" + grd.deadNum;
        coinTxt.text = "+" + grd.ac;

        countryImg.transform.parent.gameObject.SetActive(true);
        forSelfFrameImg.gameObject.SetActive(false);
        // This is a reference comparison, so the self frame only shows when the exact object held
        // in settle.selfGameResultData is passed in, not an equal copy.
        if (grd == settle.selfGameResultData)
        {
            forSelfFrameImg.gameObject.SetActive(true);
        }

        // The button is hidden for players who are already friends and for the local player's own
        // row.
        if (FriendsManager.defaultManager.GetIsFriend(grdCode.playerId)
            || grdCode.playerId == GamePlayData.GetInstance().PlayerID)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(true);
        }

        nameTxt.text = grdCode.nickName;
        string country = grdCode.country;

        // Countries missing from the flag dictionary fall back to "中国", so the dictionary lookup
        // for the flag below always finds a key; such rows then show the region instead of the
        // country.
        if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
        {
            country = "中国";
        }

        // For "中国" the place text is the region, and for any other country it is the country name.
        if (country == "中国")
        {
            places = grdCode.region;

        }
        else if (country != "中国")
        {
            places = grdCode.country;
        }
        placeTxt.text = places;
        //国旗
        countryImg.sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[country]).GetComponent<SpriteRenderer>().sprite;
        //排名
        if (grdCode.rank < 4)
        {
            // Ranks below 4 get their own sprite from GetRank_New_End and no number text; for
            // example, rank 2 uses GetRank_New_End(2).
            rankImg.sprite = UIResourceManager.GetInstance().GetRank_New_End(grdCode.rank);
            rankTxt.gameObject.SetActive(false);
        }
        else
        {
            // Higher ranks share sprite 5, resized to rankImageSize, with the number written over
            // it; for example, rank 7 shows sprite 5 and the text "7".
            rankImg.rectTransform.sizeDelta = this.rankImageSize;
            rankImg.sprite = UIResourceManager.GetInstance().GetRank_New_End(5);
            rankTxt.gameObject.SetActive(true);

            rankTxt.text = grdCode.rank.ToString();
        }


        interTxt.text = "+" + grd.ats;
        this.gameObject.GetComponent<DOTweenAnimation>().enabled = false;
        // Name and place text always take enemyColor here.
        chooseColor = enemyColor;
        nameTxt.color = chooseColor;
        placeTxt.color = chooseColor;
    }

    private void OnClickAddFriend()
    {
        int friendNum = FriendsManager.defaultManager.GetFriendsTotalNum();
        int friendLimit = GamePlayData.GetInstance().FriendNumberLimit;
        // At or above the limit, for example 50 friends with a limit of 50, only the tip is shown
        // and no request is sent.
        if (friendNum >= friendLimit)
        {
            UIGameController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().
                Init("您的好友位已满！", false, null, true);
            addFriendBtn.gameObject.SetActive(false);
            return;
        }
        // grdCode must already be set by Init; the request pairs the local player's id and name
        // with this row's playerId.
        KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, grdCode.playerId);
        addFriendBtn.gameObject.SetActive(false);
    }

    private void Update()
    {

    }
}
