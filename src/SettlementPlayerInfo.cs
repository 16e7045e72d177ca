/*
 * Builds the per-player pieces of the match settlement screen: a sliding result row, an animated
 * role figure on the podium, and a small statistic counter. Each component caches its child
 * widgets by name in Awake. A caller then fills it with a GameResultData through Init, or through
 * InitNoPlayerInfo for an empty slot, and later starts its DOTween movement. The game mode read
 * from GamePlayData picks which score field, rank art and animation branch apply. The role
 * component reports back to the Settlement singleton when its move or rank animation ends, and in
 * team mode it keeps repeating a hop tween through two named coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;

/// <summary>
/// One result row. Awake must have run before Init or InitNoPlayerInfo, because both write straight
/// into the cached child widgets.
/// </summary>
public class SettlementPlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Inspector colours. Init colours the name and place texts with enemyColor by way of
    /// chooseColor.
    /// </summary>
    public Color friendColor,enemyColor;
    Color chooseColor;
    /// <summary>
    /// Text shown under the name: the player's region when the country resolves to the fallback
    /// country key, and the country string otherwise.
    /// </summary>
    private string places = string.Empty;

    GameObject addFriendBtn;
    Text nameTxt;
    Text placeTxt;

    Image friendOrEnemyImg;
    Text coinTxt;
    Text interTxt;
    Image rankImg;
    Image countryImg;
    GameResultData grdCode;
    /// <summary>
    /// Target of the slide tweens. It is set by Init or InitNoPlayerInfo and read by both
    /// PlayAnimation variants.
    /// </summary>
    Vector3 endPosition;
    public Vector3 startPosition;
    Tweener selfDoTween;
    /// <summary>
    /// Divisor in PlayAnimation's duration formula, so larger values give a shorter slide.
    /// </summary>
    public float durationFloat;
    public float durationFloat_team;
    /// <summary>
    /// Rank slot of an empty row, used to pick its rank badge in InitNoPlayerInfo.
    /// </summary>
    int index;
    Text waitForPlayerTxt;
    Image forSelfFrameImg;
    GameMode gameMode;
    void Awake()
    {
        // Children are found by exact name anywhere below this object. The add-friend click is
        // hooked here once, so Init can be called repeatedly without adding more listeners.
        addFriendBtn = GameUtility.FindDeepChild(gameObject, "Button-AddFriend").gameObject;
        friendOrEnemyImg=GameUtility.FindDeepChild<Image>(this.gameObject,"Image-Frame");
        countryImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Country");
        placeTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Place");
        nameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Name");
        coinTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Coin");
        interTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-Intergral");
        rankImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Rank");
        waitForPlayerTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-WaitForPlayer");
        forSelfFrameImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-ForSelfImage");
        EventTriggerListener.OnClickAddListener(addFriendBtn, OnClickAddFriend);
    }
    /// <summary>
    /// Fills the row from one player's result. settle is only used to tell whether grd is the local
    /// player's own result.
    /// </summary>
    public void Init(Settlement settle , GameResultData grd , Vector3 ep)
    {
        // Hides the waiting placeholder that InitNoPlayerInfo shows, because this slot now has a
        // player.
        waitForPlayerTxt.gameObject.SetActive(false);
        gameMode = GamePlayData.GetInstance().GetGameMode();
        grdCode = grd;
        endPosition = ep;

        //数据写入
        if (gameMode == GameMode.team || gameMode == GameMode.teamFriend)
        {
            // Team modes show the ats field and other modes show aps, both prefixed with a plus
            // sign. For example, ats 12 displays "+12".
            interTxt.text = "+" + grd.ats;
        }
        else
        {
            interTxt.text = "+" + grd.aps;
        }
        coinTxt.text = "+" + grd.ac;
        // Re-enables the flag group, which InitNoPlayerInfo hides for empty slots.
        countryImg.transform.parent.gameObject.SetActive(true);
        // The self-highlight frame is cleared first and then re-enabled only when grd equals
        // settle.selfGameResultData, so a reused row does not keep an old highlight.
        forSelfFrameImg.gameObject.SetActive(false);
        if (grd == settle.selfGameResultData)
        {
            forSelfFrameImg.gameObject.SetActive(true);
        }

        //是否之前已经加过好友
        if (FriendsManager.defaultManager.GetIsFriend(grdCode.playerId))
        {
            // The button is hidden when the player is already a friend.
            addFriendBtn.gameObject.SetActive(false);
        }
        else
        {
            addFriendBtn.gameObject.SetActive(true);
        }
        // This check runs after the friend check, so your own row never shows the add button,
        // whatever GetIsFriend returned.
        if (grdCode.playerId == GamePlayData.GetInstance().PlayerID)
        {
            addFriendBtn.gameObject.SetActive(false);
        }
        nameTxt.text = grdCode.nickName;

        // A country that is not a key of the ensign dictionary is replaced by the fallback country
        // string. For that key the region is shown, and for any other key the country itself. For
        // example, an unlisted country shows the region text together with the fallback flag.
        string countryStr = grdCode.country;
        if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(countryStr))
        {
            countryStr = "中国";
        }
        if (countryStr == "中国")
        {
            places = grdCode.region;
        }
        else if (countryStr != "中国")
        {
            places = grdCode.country;
        }
        placeTxt.text = places;
        // Loads the flag from the Resources path "Game/ensign/" plus the dictionary value. The
        // path must name a GameObject that carries a SpriteRenderer.
        countryImg.sprite = (Resources.Load("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[countryStr]) as GameObject).GetComponent<SpriteRenderer>().sprite;
        // Single modes show the end-of-match badge for grd.rank, and team modes hide the badge.
        // Any other mode leaves rankImg as it was.
        switch (gameMode)
        {
            case GameMode.single:
            case GameMode.singleFriend:
                rankImg.sprite = UIResourceManager.GetInstance().GetRank_New_End(grdCode.rank);
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                rankImg.gameObject.SetActive(false);
                break;
        }
        chooseColor = enemyColor;
        nameTxt.color = chooseColor;
        placeTxt.color = chooseColor;

    }
    /// <summary>
    /// Sets the row up as an empty slot. It clears all texts, shows the waiting text, hides the
    /// flag group and the add button, and uses index as the rank for the badge sprite. It does not
    /// re-activate rankImg.
    /// </summary>
    public void InitNoPlayerInfo(Settlement settle, int index, Vector3 end)
    {
        forSelfFrameImg.gameObject.SetActive(false);
        this.index = index;
        endPosition = end;
        placeTxt.text = string.Empty;
        nameTxt.text = string.Empty;
        coinTxt.text = string.Empty;
        interTxt.text = string.Empty;
        waitForPlayerTxt.gameObject.SetActive(true);
        countryImg.transform.parent.gameObject.SetActive(false);
        rankImg.sprite = UIResourceManager.GetInstance().GetRank_New_End(this.index);
        addFriendBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// 加好友
    /// </summary>
    void OnClickAddFriend()
    {
        // The friend count is compared with the limit held in GamePlayData before any request is
        // sent.
        int totalNum = FriendsManager.defaultManager.GetFriendsTotalNum();
        int FriendNumLimit = GamePlayData.GetInstance().FriendNumberLimit;

        // When the count is at or above the limit, the code shows the Tip window with a full-list
        // message, hides the button and returns without sending a request. For example, 50 friends
        // with a limit of 50 takes this branch.
        if (totalNum >= FriendNumLimit )
        {
            UIGameController.GetInstance().Push(UIType.Tip);
            var window = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
            window.Init("您的好友位已满！", false, null, true);
            addFriendBtn.gameObject.SetActive(false);
            return;
        }
        //发送加好友请求
        KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, grdCode.playerId);

        // The button is hidden after one request is sent. Only a later Init shows it again,
        // depending on GetIsFriend.
        addFriendBtn.gameObject.SetActive(false);
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    public void PlayAnimation()
    {
        // The duration is |(x − endX) / (durationFloat × x)| using the current local x. For
        // example, x = 800, endX = 0 and durationFloat = 2 give 800 / 1600 = 0.5 s. When endX is 0
        // this reduces to 1 / durationFloat.
        float time = Mathf.Abs((gameObject.transform.localPosition.x - endPosition.x) / (durationFloat * gameObject.transform.localPosition.x));
        selfDoTween = gameObject.transform.DOLocalMove(endPosition, time);
        selfDoTween.SetAutoKill(true);

        selfDoTween.SetEase(Ease.Linear);
        // Settlement.instance.PlayerInfoItemAnimation is called after the same time value through
        // a delay timer, not from the tween's own completion callback.
        GameUtility.GetInstance().DelayTime(time, () => 
        {
            Settlement.instance.PlayerInfoItemAnimation();
        });
    }
    public void PlayAnimation_Team()
    {
        // The team variant uses y and divides by durationFloat_team × (y + row height). For
        // example, y = 300, endY = 0, height = 100 and durationFloat_team = 1 give 300 / 400 =
        // 0.75 s.
        float time = Mathf.Abs((gameObject.transform.localPosition.y - endPosition.y) / (durationFloat_team * (gameObject.transform.localPosition.y - (-gameObject.GetComponent<RectTransform>().sizeDelta.y))));
        selfDoTween = gameObject.transform.DOLocalMove(endPosition, time);
        selfDoTween.SetAutoKill(true);
        selfDoTween.SetEase(Ease.Linear);
        GameUtility.GetInstance().DelayTime(time, () =>
        {
        });
    }
}
/// <summary>
/// 结算界面  角色
/// </summary>
public class SettlementRole : MonoBehaviour
{
    Text placeTxt;
    Text nickNameTxt;
    Image countryImg;
    /// <summary>
    /// This image shows the podium sprite for ranks 1 to 3. Image_Fourth is the badge used for rank
    /// 4 and above.
    /// </summary>
    Image Image_Reward_First_Second_Third;
    Image Image_Fourth;
    GameObject roleInfos;
    Image lightingImg;
    GameObject startImgParent;
    /// <summary>
    /// In single and hunt modes this is copied from grdCode.rank. Rank 0 is handled as unranked,
    /// together with ranks above 3.
    /// </summary>
    public int rank;
    /// <summary>
    /// Uniform scale for the first-place figure, applied as Vector3.one times this value.
    /// </summary>
    public int firstScale;
    public Vector3 firstRoleInfoPosition;
    public Vector3 firstRankImagePosition;
    public int secondAndThirdScale;
    public Vector3 secondAndThirdRoleInfoPosition;
    public Vector3 secondAndThidRankImagePosition;
    public int forthScale;
    /// <summary>
    /// Write this through IsBlack so the lighting group's visibility follows it. Assigning the
    /// field directly skips that toggle.
    /// </summary>
    public bool isBlack;
    public float firsrSkipDuration;
    public float secondAndThirdDuration;
    /// <summary>
    /// Length in seconds of the entry move created in InitRoleItemAnimation.
    /// </summary>
    public float doMovePlayDuration = 3;
    /// <summary>
    /// Star images from both halves of the star group. Their alpha follows the lighting fade.
    /// </summary>
    List<Image> starImgList;
    private DOTweenAnimation rankRewardAnimation;
    private DOTweenAnimation lightingRollAnimation;
    private bool beBlack;
    /// <summary>
    /// Length of the lighting fade-in, which also drives the alpha of the stars and the team winner
    /// image.
    /// </summary>
    public float doFadeDuration;
    public float doMovePlayDuration_team;
    /// <summary>
    /// Set only for team modes in Init, from grd.winOrLose.
    /// </summary>
    private bool isWinner;
    private bool isMiddlePlayer;
    /// <summary>
    /// The setter hides the lighting image's parent when the value is true, so it needs lightingImg
    /// from Awake.
    /// </summary>
    public bool IsBlack
    {
        get
        {
            return isBlack;
        }
        set
        {
            isBlack = value;
            lightingImg.transform.parent.gameObject.SetActive(!isBlack);
        }
    }

    /// <summary>
    /// Decides which star halves appear in team mode.
    /// </summary>
    public RolePositionEnum rpEnum;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private RoleItem roleItemInfo;
    private int selectRoleID;
    private SkeletonAnimation player_Self;
    private SkeletonDataAsset dataAsset;
    private Tweener doMovePlay;
    /// <summary>
    /// DOTweenAnimation components on the figure, in component order. Index 0 is the first-place
    /// jump; index 1 is used for the other ranks and for the team hop.
    /// </summary>
    private DOTweenAnimation[] selfSkip;
    private System.Action callBack;
    private GameMode gameMode;
    private string place;
    private GameResultData grdCode;
    public GameResultData GetGameResulteData
    {
        get { return grdCode; }
    }
    void Awake()
    {
        starImgList = new List<Image>();
        countryImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Country");
        placeTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_Place");
        nickNameTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text_NickName");
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(this.gameObject, "Player_Self");
        Image_Reward_First_Second_Third = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Reward_First_Second_Third");
        Image_Fourth = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_Fourth");
        roleInfos = GameUtility.FindDeepChild(this.gameObject, "RoleInfo").gameObject;
        lightingImg = GameUtility.FindDeepChild<Image>(this.gameObject, "Image_flighing");
        startImgParent = GameUtility.FindDeepChild(this.gameObject, "Image_Star").gameObject;
        lightingRollAnimation = lightingImg.GetComponent<DOTweenAnimation>();
        // rankRewardAnimation's duration is later used as the delay before OnAnimationComplete.
        rankRewardAnimation= Image_Reward_First_Second_Third.GetComponent<DOTweenAnimation>();
        selfSkip = player_Self.GetComponents<DOTweenAnimation>();
        Image_Reward_First_Second_Third.gameObject.SetActive(false);
        Image_Fourth.gameObject.SetActive(false);
        // Star images are collected from child 0's children first and then child 1's, which
        // matches the two halves that InitTeamInfo toggles.
        foreach (Transform item in startImgParent.transform.GetChild(0))
        {
            starImgList.Add(item.GetComponent<Image>());
        }
        foreach (Transform item in startImgParent.transform.GetChild(1))
        {
            starImgList.Add(item.GetComponent<Image>());
        }
    }
    void Start()
    {
        // Init reads the mode again, so the value is current even if Init runs before Start.
        gameMode = GamePlayData.GetInstance().GetGameMode();
    }
    /// <summary>
    /// 初始化相关UI状态
    /// </summary>
    public void Init(GameResultData grd = null)
    {
        // Resets the reward images, the transparent lighting and the hidden, zero-alpha stars, so
        // a reused figure starts clean. With a null grd only this reset happens.
        Image_Reward_First_Second_Third.gameObject.SetActive(false);
        Image_Fourth.gameObject.SetActive(false);
        lightingImg.gameObject.SetActive(false);
        lightingImg.color = new Color(1, 1, 1, 0);
        startImgParent.gameObject.SetActive(false);
        ChangeStarImageListFade(0);
        grdCode = grd;
        gameMode = GamePlayData.GetInstance().GetGameMode();
        if (grdCode != null)
        {
            switch (gameMode)
            {
                case GameMode.single:
                case GameMode.singleFriend:
                    InitSingleOrHuntInfo();
                    break;
                case GameMode.hunt:
                case GameMode.huntFriend:
                    InitSingleOrHuntInfo();
                    break;
                case GameMode.team:
                case GameMode.teamFriend:
                    isWinner = grd.winOrLose;
                    InitTeamInfo();
                    break;
            }
        }
    }
    /// <summary>
    /// 初始化单人死竞或猎杀死竞的数据
    /// </summary>
    void InitSingleOrHuntInfo()
    {
        // Rank 4 or above shows the fourth badge at forthScale. Ranks 1 to 3 get the podium
        // sprite, with first place using its own scale and positions. Every ranked branch sets the
        // figure's local y to -150, and a rank of 0 or below changes nothing.
        rank = grdCode.rank;
        Debug.LogError(rank + "\t\t\t\trank");
        if (rank >= 4)
        {
            Image_Fourth.gameObject.SetActive(true);
            player_Self.transform.localScale = Vector3.one * forthScale;
            player_Self.transform.localPosition = new Vector3(player_Self.transform.localPosition.x, -150, player_Self.transform.localPosition.z);
        }
        else if (rank > 0 && rank < 4)
        {
            Image_Fourth.gameObject.SetActive(false);
            Image_Reward_First_Second_Third.sprite = UIResourceManager.GetInstance().GetRank_New(rank);
            if (rank == 1)
            {
                player_Self.transform.localScale = Vector3.one * firstScale;
                roleInfos.transform.localPosition = firstRoleInfoPosition;
                Image_Reward_First_Second_Third.transform.localPosition = firstRankImagePosition;
                player_Self.transform.localPosition = new Vector3(
                        player_Self.transform.localPosition.x
                        , -150, player_Self.transform.localPosition.z);
            }
            else if (rank == 2 || rank == 3)
            {
                player_Self.transform.localScale = Vector3.one * secondAndThirdScale;
                roleInfos.transform.localPosition = secondAndThirdRoleInfoPosition;
                Image_Reward_First_Second_Third.transform.localPosition = secondAndThidRankImagePosition;
                player_Self.transform.localPosition = new Vector3(
                                player_Self.transform.localPosition.x
                                , -150, player_Self.transform.localPosition.z);
            }
        }
    }
    /// <summary>
    /// 初始化组队模式下的数据
    /// </summary>
    void InitTeamInfo()
    {
        // Middle and TwoOrOne show both star halves, while Left and Right show only child 0 or
        // only child 1.
        switch (rpEnum)
        {
            case RolePositionEnum.Middle:
            case RolePositionEnum.TwoOrOne:
                startImgParent.transform.GetChild(0).transform.gameObject.SetActive(true);
                startImgParent.transform.GetChild(1).transform.gameObject.SetActive(true);
                break;
            case RolePositionEnum.Left:
                startImgParent.transform.GetChild(0).transform.gameObject.SetActive(true);
                startImgParent.transform.GetChild(1).transform.gameObject.SetActive(false);
                break;
            case RolePositionEnum.Right:
                startImgParent.transform.GetChild(0).transform.gameObject.SetActive(false);
                startImgParent.transform.GetChild(1).transform.gameObject.SetActive(true);
                break;
        }
    }
    /// <summary>
    /// 初始化角色动画，开始和结束的位置
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="isBlack"></param>
    /// <param name="isMiddlePerson"></param>
    public void InitPosition(Vector3 start, Vector3 end, bool isBlack ,bool isMiddlePerson = false)
    {
        // Stores the tween endpoints for InitRoleItemAnimation. IsBlack is assigned through the
        // property so the lighting group is toggled here.
        startPosition = start;
        endPosition = end;
        IsBlack = isBlack;
        isMiddlePlayer = isMiddlePerson;
    }
    /// <summary>
    /// 根据皮肤的ID修改角色
    /// </summary>
    /// <param name="srd"></param>
    public void ChangeRoleSkin(int srd = 0)
    {
        // An id of 0 loads role item 1 with no skin name. Any other id loads that item and its
        // skin name. selectRoleID is kept, because SetPlayerMaterialColor decides between the lit
        // and the dark look from it.
        selectRoleID = srd;
        string skinName=string.Empty;
        if (selectRoleID == 0)
        {
            roleItemInfo = RoleManager.GetInstance().AllRoleItem[1];
            dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleItemInfo.roleInfo.name);
        }
        else
        {
            roleItemInfo = RoleManager.GetInstance().AllRoleItem[selectRoleID];
            dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleItemInfo.roleInfo.name);
            skinName=UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleItemInfo.roleInfo.name);
      
        }
        player_Self.skeletonDataAsset = dataAsset;
        
        // The skin name is applied before Initialize(true) rebuilds the skeleton, so the rebuilt
        // model uses it.
        if(skinName != string.Empty)
        {
            player_Self.initialSkinName=skinName;
        }
        player_Self.Initialize(true);//重新加载模型到场景中
        if (skinName != string.Empty)
        {
            player_Self.initialSkinName = skinName;
        }
        // The colour pass waits 0.1 s so it runs after the rebuilt skeleton's renderer is in
        // place.
        GameUtility.GetInstance().DelayTime(0.1f, () => { SetPlayerMaterialColor(); });
    }
    /// <summary>
    /// 修改角色颜色，用于修改是否进入黑圈的颜色
    /// </summary>
    void SetPlayerMaterialColor()
    {
        // A positive role id tints every material white and, when a result is present, fills the
        // name, place and flag. An id of 0 tints every material black and clears those labels,
        // giving a dark figure.
        if (selectRoleID > 0)
        {
            foreach (var item in player_Self.gameObject.GetComponent<Renderer>().materials)
            {
                item.SetColor("_Color", Color.white);
            }
            if (grdCode != null)
            {
                countryImg.gameObject.SetActive(true);
                nickNameTxt.text = grdCode.nickName;

                // Same fallback as in SettlementPlayerInfo.Init: an unlisted country maps to the
                // fallback key, which shows the region instead of the country.
                string countryStr = grdCode.country;
                if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(countryStr))
                {
                    countryStr = "中国";
                }
                if (countryStr == "中国")
                {
                    place = grdCode.region;
                }
                else if (countryStr != "中国")
                {
                    place = grdCode.country;
                }
                placeTxt.text = place;
                countryImg.sprite = (Resources.Load("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[countryStr]) as GameObject).GetComponent<SpriteRenderer>().sprite;
            }

        }
        //暗角色
        else
        {
            foreach (var item in player_Self.gameObject.GetComponent<Renderer>().materials)
            {
                item.SetColor("_Color", Color.black);
            }
            countryImg.gameObject.SetActive(false);
            placeTxt.text = string.Empty;
            nickNameTxt.text = string.Empty;
        }
    }
    /// <summary>
    /// 结算界面的角色播放动画的方法
    /// </summary>
    void OnAnimationComplete()
    {
        // Runs only for single and hunt modes. A rank that is nonzero, not 4 and not above the
        // local player's SelfRank plays a jump: selfSkip[0] for first place and selfSkip[1]
        // otherwise. For example, with SelfRank 2, rank 1 uses [0], rank 2 uses [1] and rank 3
        // plays nothing.
        switch (gameMode)
        {
            case GameMode.single:
            case GameMode.singleFriend:
                if (rank <= Settlement.instance.SelfRank && rank != 0 && rank != 4)
                {
                    if (rank == 1)
                    {
                        selfSkip[0].enabled = true;
                        selfSkip[0].DORestart();
                    }
                    else
                    {
                        selfSkip[1].enabled = true;
                        selfSkip[1].DORestart();
                    }
                }
                //出现烟花
                if (rank == Settlement.instance.SelfRank)
                {
                    // In single modes the Settlement object is activated before the firework
                    // coroutine starts on it, since a coroutine cannot start on an inactive
                    // object.
                    Settlement.instance.gameObject.SetActive(true);
                    Settlement.instance.StartCoroutine("CreateFireWork");
                }
                // Reports the result's rank and darkness back to Settlement.
                Settlement.instance.OnSettlementRoleAnimationEnd(grdCode.rank, IsBlack);
                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                if (rank <= Settlement.instance.SelfRank && rank != 0 && rank != 4)
                {
                    if (rank == 1)
                    {
                        selfSkip[0].enabled = true;
                        selfSkip[0].DORestart();
                    }
                    else
                    {
                        selfSkip[1].enabled = true;
                        selfSkip[1].DORestart();
                    }
                }
                //出现烟花
                if (rank == Settlement.instance.SelfRank)
                {
                    Settlement.instance.StartCoroutine("CreateFireWork");
                }
                Settlement.instance.OnSettlementRoleAnimationEnd(grdCode.rank, IsBlack);
                break;
        }

    }

    /// <summary>
    /// For first place each call adds 180° around Y, so two calls restore the original facing.
    /// </summary>
    public void OnStartSlefSkipAnimation()
    {
        if (rank == 1)
        {
            selfSkip[0].gameObject.transform.eulerAngles += new Vector3(0, 180, 0);
        }
    }

    /// <summary>
    /// Reveals the podium image and restarts its tween, then calls OnAnimationComplete after that
    /// tween's duration. First place also starts the lighting fade and the roll.
    /// </summary>
    private void OnRankImagePlayAnimation()
    {
        Image_Reward_First_Second_Third.gameObject.SetActive(true);
        rankRewardAnimation.DORestart();
        GameUtility.GetInstance().DelayTime(rankRewardAnimation.duration, () => { OnAnimationComplete(); });
        if (rank ==  1)
        {
            lightingImg.gameObject.SetActive(true);
            lightingImg.color = new Color(1, 1, 1, 0);
            startImgParent.gameObject.SetActive(true);
            ChangeStarImageListFade(0);
            LightingDoFadeAnimation();
            lightingRollAnimation.DORestart();
        }
    }
    /// <summary>
    /// 显示王者光效的渐变动画
    /// </summary>
    private void LightingDoFadeAnimation()
    {
        // Fades the lighting alpha to 1. Callers set it to 0 first, so each update can mirror the
        // current alpha onto the stars and, outside survival mode, onto Settlement's team winner
        // image.
        Tweener foo = lightingImg.DOFade(1, doFadeDuration);

        foo.SetAutoKill(true);
        foo.SetLoops(0);
        foo.SetEase(Ease.Linear);
        foo.Play();
        foo.OnUpdate(() =>
        {
            ChangeStarImageListFade(lightingImg.color.a);
            if(gameMode != GameMode.survival)
            {
                Settlement.instance.ChangeTeamWinnerImageFade(lightingImg.color.a);
            }
        });
        foo.OnComplete(() =>
        {
            // isWinner can only be true in team modes, so the winner icon appears only there, once
            // the fade ends.
            if (isWinner && gameMode != GameMode.survival)
            {
                Settlement.instance.ChangeWinnerTeamIcon(grdCode.team);
            }
        });
    }

    /// <summary>
    /// 修改旋转的明暗
    /// </summary>
    /// <param name="alpha"></param>
    private void ChangeStarImageListFade(float alpha)
    {
        foreach (var item in starImgList)
        {
            // Only alpha changes; each star keeps its own RGB.
            item.color = new Color(item.color.r, item.color.g, item.color.b, alpha);
        }
    }

    /// <summary>
    /// 角色播放移动动画
    /// </summary>
    public void InitRoleItemAnimation()
    {
        // Snaps the figure to startPosition and builds a paused move that RoleItemAnimationStart
        // plays. Auto-kill is off so RoleItemAnimationRewind can reuse the tween. isFirstIn is
        // local to this call, so the hop loop starts once per created tween even if OnComplete
        // fires again after a rewind.
        gameObject.SetActive(true);
        bool isFirstIn = true;
        gameObject.transform.localPosition = startPosition;
        doMovePlay = gameObject.transform.DOLocalMove(endPosition, doMovePlayDuration);
        doMovePlay.SetAutoKill(false);
        doMovePlay.SetEase(Ease.Linear);
        doMovePlay.SetLoops(0);
        doMovePlay.Pause();
        doMovePlay.OnComplete(() =>
        {
            switch (gameMode)
            {
                case GameMode.single:
                case GameMode.singleFriend:
                    // In single modes, unranked or 4th-and-lower figures finish at once unless
                    // dark. A dark figure only reports when its end y is above 110. Podium ranks
                    // go through the rank image first.
                    if (rank > 3 || rank == 0)
                    {
                        if (!IsBlack)
                        {
                            OnAnimationComplete();
                        }
                        else
                        {
                            if(endPosition.y > 110)
                            {
                                Settlement.instance.OnSettlementRoleAnimationEnd(rank, IsBlack);
                            }
                        }
                    }
                    else if (rank > 0 && rank < 4)
                    {
                        OnRankImagePlayAnimation();
                    }
                    break;
                case GameMode.hunt:
                case GameMode.huntFriend:
                    // In hunt modes a dark figure ranked 4 or lower, or unranked, reports nothing.
                    if (rank > 3 || rank == 0)
                    {
                        if (!IsBlack)
                        {
                            OnAnimationComplete();
                        }
                    }
                    else if (rank > 0 && rank < 4)
                    {
                        OnRankImagePlayAnimation();
                    }
                    break;
                case GameMode.team:
                case GameMode.teamFriend:
                    // Team mode reports win or loss at once. Winners get the lighting and the
                    // roll. After a random delay of 0 to 0.02 s, the hop tween is retargeted to y
                    // = -120 at the current x and restarted.
                    Settlement.instance.OnAnimationPlayEnd(isWinner);
                    if (isWinner)
                    {
                        lightingImg.gameObject.SetActive(true);
                        lightingImg.color = new Color(1, 1, 1, 0);
                        startImgParent.gameObject.SetActive(true);
                        LightingDoFadeAnimation();

                        lightingRollAnimation.DORestart();
                    }
                    GameUtility.GetInstance().DelayTime((float)UnityEngine.Random.Range(0f, 0.02f), () =>
                    {
                        selfSkip[1].endValueV3 = new Vector3(gameObject.transform.localPosition.x, -120, 0);
                        selfSkip[1].enabled = true;
                        selfSkip[1].DORestart();
                        if (isFirstIn)
                        {
                            isFirstIn = false;
                            // The coroutine is started by name so OnDestroy can stop it by name.
                            StartCoroutine("DealTeamPlayerAnimation");
                        }
                    });
                    break;
            }
        });
    }
    /// <summary>
    /// Together with ReStartDoAnimation this forms an endless loop: wait for one hop, pause it,
    /// pick a random gap of 0.02 to 0.1 s, then restart the hop and wait again.
    /// </summary>
    private IEnumerator DealTeamPlayerAnimation()
    {

        yield return new WaitForSeconds(selfSkip[1].duration);
        selfSkip[1].enabled = false;
        selfSkip[1].DOPause();
        time = UnityEngine.Random.Range(0.02f, 0.1f);
        StartCoroutine("ReStartDoAnimation");
    }
    /// <summary>
    /// Gap chosen by DealTeamPlayerAnimation and waited on by ReStartDoAnimation.
    /// </summary>
    float time;
    private IEnumerator ReStartDoAnimation()
    {
        StopCoroutine("DealTeamPlayerAnimation");
        yield return new WaitForSeconds(time);
        selfSkip[1].enabled = true;
        selfSkip[1].DORestart();
        StartCoroutine("DealTeamPlayerAnimation");
    }
    void OnDestroy()
    {
        // Both loop coroutines are stopped by name when the figure is destroyed.
        StopCoroutine("DealTeamPlayerAnimation");
        StopCoroutine("ReStartDoAnimation");
    }
    /// <summary>
    /// 角色播放动画
    /// </summary>
    public void RoleItemAnimationStart()
    {
        doMovePlay.Play();
    }
    /// <summary>
    /// 暂停动画
    /// </summary>
    public void RoleItemAnimationPause()
    {
        doMovePlay.Pause();
    }
    /// <summary>
    /// 动画倒播
    /// </summary>
    public void RoleItemAnimationRewind()
    {
        // Returns the move to its start and keeps it paused, then pauses both jump tweens.
        doMovePlay.Rewind();
        doMovePlay.Pause();
		selfSkip[0].DOPause();
		selfSkip[1].DOPause();
    }
}
/// <summary>
/// 游戏结算界面的局内统计数据方法
/// </summary>
public class SettlementStatisticalData : MonoBehaviour
{
    /// <summary>
    /// Target of the short slide in PlayAnimation, set by Init.
    /// </summary>
    Vector3 endPosition;
    Tweener selfDoTween;
    public float durationFloat;
    GameResultData grdCode;
    Text textNum;
    Vector3 startPos;
    void Awake()
    {
        // Caches the number text and the position at Awake time, so reset can move the item back
        // to where it started.
        textNum = transform.FindChild("TextNum").GetComponent<Text>();
        startPos = transform.localPosition;
    }
    /// <summary>
    /// 庄家设置统计数据位置
    /// </summary>
    /// <param name="settle"></param>
    /// <param name="grd"></param>
    /// <param name="ep"></param>
    public void Init(Settlement settle, GameResultData grd, Vector3 ep)
    {
        // Only the end position is stored; settle and grd are not read.
        endPosition = ep;
    }
    /// <summary>
    /// 庄家设置统计数据
    /// </summary>
    /// <param name="num"></param>
    public void setData(int num)
    {
        // Concatenating with an empty string turns the number into its text.
        textNum.text = num + string.Empty;
    }

    public void reset()
    {
        gameObject.transform.localPosition = startPos;
    }
    /// <summary>
    /// 让统计数据放到自己的位置，定时动画
    /// </summary>
    public void PlayAnimation()
    {
        // Fixed 0.2 s linear slide to endPosition, which is killed automatically once it finishes.
        float time = 0.2f;
        selfDoTween = gameObject.transform.DOLocalMove(endPosition, time);
        selfDoTween.SetAutoKill(true);
        selfDoTween.SetEase(Ease.Linear);
    }
}
