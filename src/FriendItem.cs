/*
 * One row in the friends list, for either a friend or a pending friend request. Init fills the row
 * from a FriendData and decides which buttons appear. The isInvite flag, reset in OnEnable, hides
 * the invite button after one invitation until the row is enabled again. The buttons send socket
 * events to invite, accept or refuse, or they load the friend's stats over HTTP and open
 * FriendMessage. Accept and refuse are disabled for btnTime seconds after a click to stop repeated
 * sends.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour
{
    public FriendData data;
    /// <summary>
    /// Colors are set in the Inspector. The online set is used for requests and for friends who are
    /// not offline; offlineColor and outLineColor_Outline are used for offline friends.
    /// </summary>
    public Color addColor;
    public Color onlineColor_nameAndPlace;
    public Color onlineColor_InLine;
    public Color outLineColor_Inline;

    public Color outLineColor_Outline;
    public Color offlineColor;
    private GameObject infoBtnGo;
    private GameObject inviteBtnGo;
    private GameObject addBtnGo;
    private GameObject refuseBtnGo;
    private Text nameText;
    private Text stateText;
    private Text plcaeText;
    private Text Text_Level;
    private string place;
    private Image countryImg;
    private Image bgImage;
    private Image headImg;

    /// <summary>
    /// Set once this row has sent an invitation; while it is true, Init keeps the invite button
    /// hidden.
    /// </summary>
    private bool isInvite;
    public Team playerTeam;
    public bool isNull;
    public FriendData FriendData
    {
        get
        {
            return data;
        }
    }

    /// <summary>
    /// Seconds the accept or refuse button stays disabled after a click.
    /// </summary>
    public float btnTime = 0.5f;
    private Text ladderTxt;
    private Text starNum;

    private void Awake()
    {
        infoBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Info").gameObject;
        inviteBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Invite").gameObject;
        addBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Add").gameObject;
        refuseBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Refuse").gameObject;

        headImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-HeadSprite");

        EventTriggerListener.OnClickAddListener(inviteBtnGo, OnInviteClick);
        EventTriggerListener.OnClickAddListener(addBtnGo, OnAddClick);
        EventTriggerListener.OnClickAddListener(refuseBtnGo, OnRefuseClick);
        EventTriggerListener.OnClickAddListener(infoBtnGo, OnClickInfoBtn);
        nameText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Name");
        stateText = GameUtility.FindDeepChild<Text>(gameObject, "Text-InOrOutLine");
        plcaeText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Place");
        Text_Level = GameUtility.FindDeepChild<Text>(gameObject, "Text_Level");
        countryImg = GameUtility.FindDeepChild<Image>(gameObject, "Image-Country");
        bgImage = GameUtility.FindDeepChild<Image>(gameObject, "FriendItemPanel");

        ladderTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Ladder");
        starNum = GameUtility.FindDeepChild<Text>(gameObject, "Text_StarNum");
    }

    private void OnEnable()
    {
        // Reset on enable so a row that is shown again can send a new invitation.
        isInvite = false;
    }

    public void Init(FriendData fd, bool showInvite = false)
    {
        data = fd;
        nameText.text = data.name;

        Debug.Log("好友状态" + data.name + "     " + data.id + "  " + data.state);
        // data.friend being false marks a pending request. It gets the add background and the add
        // and refuse buttons, and no info button.
        if (!data.friend)
        {
            bgImage.sprite = UIResourceManager.GetInstance().GetFriendsItemBgAdd();
        }
        else
        {
            bgImage.sprite = UIResourceManager.GetInstance().GetFriendsItemBg(data.state);
        }
        // Every state other than Offline, Ingame included, is labelled online.
        stateText.text = data.state == FriendState.Offline ? "离线" : "在线";
        // The condition reduces to !showInvite && data.friend, so the info button appears for
        // friends only when the list is not in invite mode.
        infoBtnGo.SetActive(((!showInvite || data.state == FriendState.Offline && !showInvite)) && data.friend);
        // The invite button needs all of these: invite mode, the Online state (Ingame and Offline
        // both hide it), the friend not already in the current Photon room, and no invitation sent
        // from this row since it was enabled.
        inviteBtnGo.SetActive(showInvite && data.state == FriendState.Online && !checkIsOnFriendRoom() && !isInvite);
        addBtnGo.SetActive(!data.friend);
        refuseBtnGo.SetActive(!data.friend);
        // A region that is empty, "0" or null falls back to the country; for example, region "0"
        // with country X shows X.
        if (data.region == string.Empty || data.region == "0" || data.region == null)
        {
            place = data.country;
        }
        else
        {
            place = data.region;
        }
        plcaeText.text = place;
        // The flag loads only for a country longer than one character that does not contain the
        // unassigned marker. The ensign dictionary maps the country to a prefab under Game/ensign,
        // and that prefab's SpriteRenderer supplies the sprite. Otherwise countryImg keeps its
        // previous sprite.
        if (!data.country.Contains("未分配") && data.country.Length > 1)
        {
            countryImg.sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[data.country]).GetComponent<SpriteRenderer>().sprite;
        }
        // A level of 0 leaves the label as it was instead of showing 0.
        if (fd.level != 0)
        {
            Text_Level.text = fd.level.ToString();
        }
        // Only confirmed offline friends are greyed: offline colors, the invite Button component
        // disabled and a grayscale material on the head. Requests and online friends take the
        // other branch.
        if (data.friend && data.state == FriendState.Offline)
        {
            inviteBtnGo.transform.GetComponent<Button>().enabled = false;
            Debug.Log("SET  OUT ");
            nameText.color = offlineColor;
            plcaeText.color = offlineColor;
            stateText.color = offlineColor;
            nameText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Outline;
            plcaeText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Outline;
            stateText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Outline;

            Debug.LogWarning(data.selectedRoleId);
            headImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(data.selectedRoleId);
            headImg.material = UIResourceManager.GrayscaleMaterial;
        }
        else
        {
            inviteBtnGo.transform.GetComponent<Button>().enabled = true;
            nameText.color = onlineColor_nameAndPlace;
            plcaeText.color = onlineColor_nameAndPlace;
            stateText.color = onlineColor_InLine;

            nameText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Inline;
            plcaeText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Inline;
            stateText.gameObject.GetComponent<BetterOutline>().effectColor = outLineColor_Inline;

            headImg.sprite = UIResourceManager.GetInstance().GetHeadSprite(data.selectedRoleId);
            // Null restores the default UI material, undoing grayscale set by an earlier Init on
            // this row.
            headImg.material = null;
        }
        // The rank name comes from ladderDic by ladderID, and the stars show as x followed by the
        // count, for example x3.
        ladderTxt.text = GamePlayData.GetInstance().ladderDic[fd.ladderID].rank_name;
        starNum.text = "x" + fd.ladderStarNum;
    }

    private bool checkIsOnFriendRoom()
    {
        // Scans the players in the current Photon room for a playerid custom property equal to
        // this friend's id. The value must be a boxed int for the cast to succeed.
        foreach (var PhotonPlayer in PhotonNetwork.playerList)
        {
            object value;
            PhotonPlayer.CustomProperties.TryGetValue("playerid", out value);
            if (value != null && ((int)value) == data.id)
            {
                return true;
            }
        }
        return false;
    }
    private void OnInviteClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);

        // An in-game friend is not invited: a Tip reports the refusal locally and no event is
        // sent.
        if (data.state == FriendState.Ingame)
        {
            string infoStr = data.name + " 正在游戏中，拒绝了您的邀请";
            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init(infoStr, false, null, false);
            return;
        }
        // Hiding the button and setting isInvite before sending blocks a second invitation from
        // this row until it is enabled again.
        inviteBtnGo.SetActive(false);
        isInvite = true;

        // 发送不同的约战事件
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            // The room id sent depends on the game mode. In any other mode no event is sent, yet
            // the button stays hidden and the confirmation tip below still appears.
            case GameMode.singleFriend:
                KFSocketIOManager.getInstance().sendPromiseFightEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, data.id, PhotonNetworkManager.friendSingleRoomId);
                break;
            case GameMode.teamFriend:
                KFSocketIOManager.getInstance().sendPromiseFightEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, data.id, PhotonNetworkManager.friendTeamRoomId);
                break;
            case GameMode.huntFriend:
                KFSocketIOManager.getInstance().sendPromiseFightEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, data.id, PhotonNetworkManager.friendHuntRoomId);
                break;
        }

        GameUtility.GetInstance().CreateDoMoveTips("您邀请了" + data.name);
    }

    private void OnAddClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);

        int FriendCount = FriendsManager.defaultManager.GetFriendsTotalNum();
        int FriendMaxCount = GamePlayData.GetInstance().FriendNumberLimit;
        // Accepting is blocked at or above FriendNumberLimit; a Tip is shown and no request is
        // sent.
        if (FriendCount >= FriendMaxCount)
        {
            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("您的好友位已满！", null);
            return;
        }
        Button btn = addBtnGo.GetComponent<Button>();
        // The Button component is disabled for btnTime seconds. The null check in the callback
        // uses Unity's overloaded comparison, so a button destroyed before the delay ends is
        // skipped.
        btn.enabled = false;
        GameUtility.GetInstance().DelayTime(btnTime, delegate (Button bt)
        {
            if (bt != null)
            {
                bt.enabled = true;
            }
        }, btn);

        Debug.Log("AcceptAddFriend" + data.id);
        // Nothing else in this row changes after sending; only the button cooldown is applied
        // locally.
        KFSocketIOManager.getInstance().sendArgeeFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, data.id);
    }

    private void OnRefuseClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Same cooldown as OnAddClick, but refusing has no friend-limit check.
        Button btn = refuseBtnGo.GetComponent<Button>();
        btn.enabled = false;
        GameUtility.GetInstance().DelayTime(btnTime, delegate (Button bt)
        {
            if (bt != null)
            {
                bt.enabled = true;
            }
        }, btn);

        KFSocketIOManager.getInstance().sendRefuseFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, data.id);
    }

    private void OnClickInfoBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);

        // Only code 500 opens the profile; any other code is ignored here without feedback.
        BrareRa.HttpHelper.GetFriendMessage(data.id, (BrareRa.ResponseData r_data) =>
        {
            if (r_data.code == 500)
            {
                PlayerInfo fd = new PlayerInfo();
                fd.id = data.id;
                fd.playerName = data.name;
                fd.selectedPlayerID = data.selectedRoleId;
                // Each short key is unboxed to int into one PlayerInfo field (pg to
                // playTimes_Single, pw to chapin_Single, pr to rank_single, and so on). A missing
                // key or a non-int value throws inside the callback.
                fd.playTimes_Single = (int)r_data.data["pg"];
                Debug.Log("(int)r_data.data[\"pg\"	];" + (int)r_data.data["pg"] + "     " + fd.playTimes_Single);
                fd.chapin_Single = (int)r_data.data["pw"];
                fd.rank_single = (int)r_data.data["pr"];
                fd.playTimes_Team = (int)r_data.data["tg"];
                fd.winNumber_Team = (int)r_data.data["tw"];
                fd.rank_team = (int)r_data.data["tr"];
                fd.intergral_Single = (int)r_data.data["ps"];
                fd.intergral_Team = (int)r_data.data["ts"];
                fd.level = (int)r_data.data["level"];

                fd.playTimes_hunt = (int)r_data.data["hg"];
                fd.winNumber_Hunt = (int)r_data.data["hw"];
                fd.killNum_Hunt = (int)r_data.data["hk"];
                fd.rank_Hunt = (int)r_data.data["hr"];
                // FriendMessage is pushed first, then fetched from UIWindowManager and filled with
                // the stats.
                UIMainController.GetInstance().Push(UIType.FreindMessage);
                UIWindowManager.GetInstance().GetWindow(UIType.FreindMessage).GetComponent<FriendMessage>().Init(fd);
            }
        }
        );
    }

    void Update()
    {

    }
}
