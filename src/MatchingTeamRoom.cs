/*
 * Drives a friend team room screen with a left and a right team of seats, ready toggles, team
 * switching, chat, and a start that only the master client can trigger. Awake wires the buttons.
 * Init builds the seat list, left seats first, from the team-friend match size.
 * showRoomOtherPlayer refills the seats from per-player info lists and keeps the last list in
 * playerinfos. The start checks, DealMatchingThings and chat name lookup all read that list. Ready
 * and team choices go out as Photon custom properties. Server seat replies arrive through
 * OnGetRoomIndexFromServerSuccess or OnChangeTeamFailed, and IsRoomMessageChangedEnd blocks
 * further team changes until one of them arrives.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 好友团队房间：左右两队的座位、换队、准备、聊天，房主开始后进入团队匹配
/// </summary>
public class MatchingTeamRoom : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to whichever instance woke last.
    /// </summary>
    public static MatchingTeamRoom instance;

    private GameObject quitRoomBtn;
    private GameObject startGameBtn;
    private GameObject prePareBtn;
    private GameObject quitPrePareBtn;
    private GameObject changeTeamBtn;
    /// <summary>
    /// unStartBtn and StartBtn are swapped onto the start button's Image by showRoomOtherPlayer,
    /// depending on readiness and player count.
    /// </summary>
    private Sprite unStartBtn;
    private Sprite StartBtn;
    private GameObject chatGameObject;
    private GridLayoutGroup gridLayout;
    private GameObject sendBt;
    private InputField sendInfo;
    private Text Hint;

    private int playerCount;
    /// <summary>
    /// roomPlayerChange posts a join message only while this is true and clears it once it has done
    /// so.
    /// </summary>
    public bool addPlayer;
    public bool removePlayer;
    //刚加入房间的玩家
    public int newPlayerPhotonId;
    //房间信息（座位）已经由服务器分配完
    public bool IsRoomMessageChangedEnd = true;
    /// <summary>
    /// Counts the chat and system entries under chatGameObject and is copied into the grid's
    /// constraintCount after each one. OnEnable resets it to zero along with the entries.
    /// </summary>
    private int chatNum;

    #region 数据
    //左队座位在前，右队座位在后
    public List<RoomItem> listRoomItem = new List<RoomItem>();
    private GameObject leftItemParent;
    private GameObject rightItemParent;
    /// <summary>
    /// The local player's seat, found by photonId in showRoomOtherPlayer. It stays null until then,
    /// which is why the ready handlers check it.
    /// </summary>
    private RoomItem selfRoomItem;
    private bool isRoomMaster;
    /// <summary>
    /// The last list passed to showRoomOtherPlayer, sorted by join time. Each entry is an ArrayList
    /// read by index: 0 id, 1 name, 3 ready, 4 country, 6 photonId and 10 join time (long).
    /// </summary>
    private ArrayList playerinfos = new ArrayList();
    //对一段时间进入到房间的人单独记录
    public List<int> changPlayerIDs = new List<int>();

    public bool IsRoomMaster
    {
        get
        {
            return isRoomMaster;
        }
        // Start is shown and both ready buttons are hidden only when this client is the Photon
        // master client, whatever value is assigned. Assigning false hides nothing.
        set
        {
            isRoomMaster = value;
            if (PhotonNetwork.isMasterClient)
            {
                startGameBtn.SetActive(true);
                prePareBtn.SetActive(false);
                quitPrePareBtn.SetActive(false);
            }
        }
    }
    #endregion

    void Awake()
    {
        instance = this;
        leftItemParent = GameUtility.FindDeepChild(gameObject, "RoomItemParentsLeft").gameObject;
        rightItemParent = GameUtility.FindDeepChild(gameObject, "RoomItemParentsRight").gameObject;
        quitRoomBtn = GameUtility.FindDeepChild(gameObject, "Button_QuitRoom").gameObject;
        prePareBtn = GameUtility.FindDeepChild(gameObject, "Button_Prepare").gameObject;
        quitPrePareBtn = GameUtility.FindDeepChild(gameObject, "Button_QuitPrepare").gameObject;
        startGameBtn = GameUtility.FindDeepChild(gameObject, "Button_StartGame").gameObject;
        changeTeamBtn = GameUtility.FindDeepChild(gameObject, "Button_ChangeTeam").gameObject;
        // Both sprites come from the SpriteRenderer on prefabs loaded from Resources, so a missing
        // prefab fails here with a null reference.
        unStartBtn = Resources.Load<GameObject>("UIInterface/Matching/UnStartBtn").GetComponent<SpriteRenderer>().sprite;
        StartBtn = Resources.Load<GameObject>("UIInterface/Matching/StartBtn").GetComponent<SpriteRenderer>().sprite;
        chatGameObject = transform.FindChild("Chat/ChatContent/ViewPort/Chat").gameObject;
        sendBt = transform.FindChild("Chat/ChatInput/SendBtn").gameObject;
        sendInfo = transform.FindChild("Chat/ChatInput/ChatInfo").gameObject.GetComponent<InputField>();
        gridLayout = chatGameObject.GetComponent<GridLayoutGroup>();
        Hint = GameUtility.FindDeepChild<Text>(gameObject, "StartGameHint");

        EventTriggerListener.OnClickAddListener(quitRoomBtn, OnClickQuitRoomBtn);
        EventTriggerListener.OnClickAddListener(prePareBtn, OnClickPrePare);
        EventTriggerListener.OnClickAddListener(quitPrePareBtn, OnClickQuitPrePare);
        EventTriggerListener.OnClickAddListener(startGameBtn, OnClickStartGame);
        EventTriggerListener.OnClickAddListener(changeTeamBtn, OnClickChangeTeam);
        EventTriggerListener.OnClickAddListener(GameUtility.FindDeepChild(gameObject, "Button_InviteFriend").gameObject, MatchingSingleRoom.OnClickInviteFriend);
        // The button index is ignored. Non-empty text is sent to the chat room keyed by
        // friendTeamRoomId and the field is cleared; empty text only shows a tip.
        EventTriggerListener.Get(sendBt).onClick = delegate (GameObject go, int index)
        {
            if (sendInfo.text != null && !string.Empty.Equals(sendInfo.text))
            {
                KFSocketIOManager.getInstance().sendChatRoomMessage(PhotonNetworkManager.friendTeamRoomId, sendInfo.text);
                sendInfo.text = string.Empty;
            }
            else
            {
                GameUtility.GetInstance().CreateDoMoveTips("发送的内容不能为空");
            }
        };
        // Hidden so that only the prepare button is offered until the player readies.
        quitPrePareBtn.SetActive(false);
    }

    void OnEnable()
    {
        // Seats are cleared first; before Init has run, listRoomItem is empty and this does
        // nothing. Chat entries are then destroyed from the last child down, so the indexes stay
        // valid while children are removed.
        cleanData();
        for (int i = chatGameObject.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(chatGameObject.transform.GetChild(i).gameObject);
        }
        chatNum = 0;
    }

    //改变为房主
    public void setMasterRoom()
    {
        startGameBtn.SetActive(true);
        prePareBtn.SetActive(false);
        quitPrePareBtn.SetActive(false);
    }

    public void setNomalRoom()
    {
        startGameBtn.SetActive(false);
        prePareBtn.SetActive(true);
        quitPrePareBtn.SetActive(false);
    }

    /// <summary>
    /// 每队的人数
    /// </summary>
    private int teamSize()
    {
        // Half the team-friend PlayerNum, but never below 1. For example, PlayerNum 6 gives 3, so
        // seats 0–2 are left and 3–5 right; PlayerNum 1 gives 0, which is raised to 1.
        return Mathf.Max(1, GamePlayData.GetInstance().gameMatchData[GameMode.teamFriend].PlayerNum / 2);
    }

    /// <summary>
    /// 客户端初始化
    /// </summary>
    public void Init(bool isRoomMaster)
    {
        IsRoomMaster = isRoomMaster;
        Matching.instance.SetQuitRoomTipsPanel(false);
        // Rebuilt on every Init. Each side needs children named RoomItem0 up to
        // RoomItem(teamSize-1); a missing one throws a null reference.
        listRoomItem = new List<RoomItem>();
        for (int i = 0; i < teamSize(); i++)
        {
            listRoomItem.Add(leftItemParent.transform.FindChild("RoomItem" + i).GetComponent<RoomItem>());
        }
        for (int i = 0; i < teamSize(); i++)
        {
            listRoomItem.Add(rightItemParent.transform.FindChild("RoomItem" + i).GetComponent<RoomItem>());
        }
        cleanData();
        // Reset so a team change is accepted even if a previous request never got a reply.
        IsRoomMessageChangedEnd = true;
        LoadingOnce.pnmpbInstance.Init();
        if (!isRoomMaster)
        {
            //客户端要进入房间
            PhotonNetworkManager.connectMasterServerAdress();
        }
        GamePlayData.GetInstance().IsInRoom = true;
    }

    /// <summary>
    /// 清数据
    /// </summary>
    public void cleanData()
    {
        foreach (RoomItem item in listRoomItem)
        {
            item.ClearAllThing();
        }
    }

    #region 按钮
    void OnClickQuitRoomBtn()
    {
        Matching.instance.SetQuitRoomTipsPanel(true);
    }

    void OnClickPrePare()
    {
        if (selfRoomItem != null)
        {
            selfRoomItem.IsPrePared = true;
        }
        prePareBtn.SetActive(false);
        quitPrePareBtn.SetActive(true);
        // The ready flag lives in the player's properties, which showRoomOtherPlayer later reads
        // back as index 3. A fresh random room property is written right after each change.
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "isready", true } });
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", Random.Range(0, 99999) } });
    }

    void OnClickQuitPrePare()
    {
        if (selfRoomItem != null)
        {
            selfRoomItem.IsPrePared = false;
        }
        prePareBtn.SetActive(true);
        quitPrePareBtn.SetActive(false);
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "isready", false } });
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", Random.Range(0, 99999) } });
    }

    /// <summary>
    /// 换到另一队（服务器分配座位，失败时回 OnChangeTeamFailed）
    /// </summary>
    void OnClickChangeTeam()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Ignored while an earlier team request is still waiting for the server.
        if (!IsRoomMessageChangedEnd)
        {
            return;
        }
        object team;
        PhotonNetwork.player.CustomProperties.TryGetValue("playerTeam", out team);
        // No playerTeam property, or a right team, targets left; only a current left team targets
        // right.
        Team targetTeam = (team != null && (Team)(int)team == Team.left) ? Team.right : Team.left;
        // Cleared here and set back only by the success or failure reply, which locks the button
        // in the meantime.
        IsRoomMessageChangedEnd = false;
        PhotonNetworkManager.changePlayerTeam(PhotonNetwork.player.ID, targetTeam);
    }

    /// <summary>
    /// 房主开始：全部准备且不少于两人
    /// </summary>
    void OnClickStartGame()
    {
        Matching.instance.SetQuitRoomTipsPanel(false);
        bool isAllReady = true;
        // A player counts as ready when index 3 of their info list is true.
        for (int i = 0; i < playerinfos.Count; i++)
        {
            if (!(bool)((ArrayList)playerinfos[i])[3])
            {
                isAllReady = false;
                break;
            }
        }
        // The count is checked before readiness, so a lone ready player still gets the
        // not-enough-players hint.
        if (playerinfos.Count <= 1)
        {
            Hint.text = "当前玩家不足两人";
            Hint.enabled = true;
            return;
        }
        if (!isAllReady)
        {
            Hint.text = "有玩家尚未准备";
            Hint.enabled = true;
            return;
        }
        // The Button component is disabled so repeated clicks cannot start a second game.
        startGameBtn.GetComponent<Button>().enabled = false;
        List<string> maps = GamePlayData.GetInstance().mapIndexsTeam;
        // Picks a random map from mapIndexsTeam; an empty list would make the index out of range.
        PhotonNetworkManager.startFriendTeamGame(maps[Random.Range(0, maps.Count)]);
        Matching.instance.OnClickStartGame_teamRoom(DealMatchingThings());
    }
    #endregion

    #region 服务器消息
    /// <summary>
    /// 服务器分配的座位和队伍（photonId -> 座位，photonId -> 队伍）
    /// </summary>
    public void OnGetRoomIndexFromServerSuccess(Dictionary<int, int> photonIdToRoomIndex, Dictionary<int, int> photonIdToTeam)
    {
        int selfId = PhotonNetwork.player.ID;
        // Properties are written only when both maps contain the local player. The flag is reset
        // either way, so the team button is unlocked.
        if (photonIdToRoomIndex.ContainsKey(selfId) && photonIdToTeam.ContainsKey(selfId))
        {
            // playerTeam is what OnClickChangeTeam reads next time to choose the opposite team.
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "playerTeam", photonIdToTeam[selfId] }, { "playerTeamIndex", photonIdToRoomIndex[selfId] } });
            PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", Random.Range(0, 99999) } });
        }
        IsRoomMessageChangedEnd = true;
    }

    public void OnChangeTeamFailed()
    {
        IsRoomMessageChangedEnd = true;
        GameUtility.GetInstance().CreateDoMoveTips("对方队伍已满");
    }

    /// <summary>
    /// 房主开始了游戏：进入团队匹配，然后加载游戏场景
    /// </summary>
    public void OnMatsterStartGame()
    {
        // The friend list is taken from the last stored playerinfos. The loading scene starts only
        // after Matching's successWaitingTime delay.
        List<FriendData> friends = DealMatchingThings();
        GamePlayData.GetInstance().FriendDataList_Team = friends;
        Matching.instance.OnGameStart_Team_NotMaster(PhotonNetwork.isMasterClient);
        GameUtility.GetInstance().DelayTime(Matching.instance.successWaitingTime, () =>
        {
            Matching.instance.ShowLoadingScene();
            LoadingScenesManager.GetInstance.LoadGameScene();
        });
    }

    /// <summary>
    /// 房主切换
    /// </summary>
    public void changeRoom()
    {
        // Acts only if this client is now the master client; otherwise the current buttons are
        // left as they are.
        if (PhotonNetwork.isMasterClient)
        {
            IsRoomMaster = true;
            setMasterRoom();
        }
    }

    /// <summary>
    /// 有玩家离开，空出座位
    /// </summary>
    public void PlayerQuitRoom(int photonId)
    {
        foreach (RoomItem item in listRoomItem)
        {
            if (item.FriendData != null && item.FriendData.photonId == photonId)
            {
                item.ClearAllThing();
            }
        }
        // Walks backwards so that RemoveAt does not skip the entry that shifts down. Entries are
        // matched on photonId at index 6.
        for (int i = playerinfos.Count - 1; i >= 0; i--)
        {
            if ((int)((ArrayList)playerinfos[i])[6] == photonId)
            {
                playerinfos.RemoveAt(i);
            }
        }
    }
    #endregion

    #region 房间显示
    /// <summary>
    /// 房间里的玩家（每人一个 15 项的列表）
    /// </summary>
    public void showRoomOtherPlayer(ArrayList playerinfos)
    {
        cleanData();
        playerCount = playerinfos.Count;
        //按加入房间的时间排序
        object o = null;
        // An in-place exchange sort, ascending by join time at index 10, which also reorders the
        // caller's list. For times [30,10,20]: i=0,j=1 swaps to [10,30,20], then i=1,j=2 swaps to
        // [10,20,30].
        for (int i = 0; i < playerinfos.Count; i++)
        {
            for (int j = i + 1; j < playerinfos.Count; j++)
            {
                if ((long)((ArrayList)playerinfos[j])[10] < (long)((ArrayList)playerinfos[i])[10])
                {
                    o = playerinfos[j];
                    playerinfos[j] = playerinfos[i];
                    playerinfos[i] = o;
                }
            }
        }
        // Count the players seen so far on each team; these counts become the fallback seat
        // numbers.
        int leftCount = 0;
        int rightCount = 0;
        for (int i = 0; i < playerinfos.Count; i++)
        {
            FriendData friendData = toFriendData((ArrayList)playerinfos[i]);
            //没分配座位的按顺序坐
            bool isRight = friendData.playerTeam == Team.right;
            int seat = friendData.playerItemIndex;
            // The server seat is used unless it is out of range or already taken. Example with
            // teamSize 3: the first right player whose seat 1 (listRoomItem[4]) is taken falls
            // back to rightCount 0, which is listRoomItem[3].
            if (seat < 0 || seat >= teamSize() || (isRight ? listRoomItem[teamSize() + seat] : listRoomItem[seat]).FriendData != null)
            {
                seat = isRight ? rightCount : leftCount;
            }
            if (isRight)
            {
                rightCount++;
            }
            else
            {
                leftCount++;
            }
            // A player past the team capacity is still counted but gets no seat.
            if (seat >= teamSize())
            {
                continue;
            }
            RoomItem item = isRight ? listRoomItem[teamSize() + seat] : listRoomItem[seat];
            item.Init(friendData);
            if (friendData.photonId == PhotonNetwork.player.ID)
            {
                selfRoomItem = item;
            }
        }

        if (PhotonNetwork.isMasterClient)
        {
            setMasterRoom();
        }
        // Stored after sorting, so later reads see players in join order.
        this.playerinfos = playerinfos;
        bool isAllReady = true;
        for (int i = 0; i < playerinfos.Count; i++)
        {
            if (!(bool)((ArrayList)playerinfos[i])[3])
            {
                isAllReady = false;
                break;
            }
        }
        // The active start sprite needs both every player ready and at least two players.
        startGameBtn.GetComponent<Image>().sprite = (isAllReady && playerinfos.Count > 1) ? StartBtn : unStartBtn;
        if (playerinfos.Count > 1)
        {
            Hint.text = "有玩家尚未准备";
            Hint.enabled = !isAllReady;
        }
        else
        {
            Hint.text = "玩家人数不足两人";
            Hint.enabled = true;
        }
        roomPlayerChange(playerinfos);
    }

    /// <summary>
    /// Copies every index except 10, the join time, and leaves region empty. A field whose boxed
    /// type differs from its cast throws InvalidCastException.
    /// </summary>
    private FriendData toFriendData(ArrayList info)
    {
        FriendData friendData = new FriendData();
        friendData.id = (int)info[0];
        friendData.name = (string)info[1];
        friendData.selectedRoleId = (int)info[2];
        friendData.isReady = (bool)info[3];
        friendData.country = (string)info[4];
        friendData.isRoomMaster = (bool)info[5];
        friendData.photonId = (int)info[6];
        friendData.map = (int)info[7];
        friendData.playerTeam = (Team)info[8];
        friendData.playerItemIndex = (int)info[9];
        friendData.level = (int)info[11];
        friendData.skill1 = (SkillType)(int)info[12];
        friendData.skill2 = (SkillType)(int)info[13];
        friendData.skill3 = (SkillType)(int)info[14];
        friendData.region = string.Empty;
        return friendData;
    }

    /// <summary>
    /// Returns one FriendData per stored entry, in join order.
    /// </summary>
    public List<FriendData> DealMatchingThings()
    {
        List<FriendData> friends = new List<FriendData>();
        for (int i = 0; i < playerinfos.Count; i++)
        {
            friends.Add(toFriendData((ArrayList)playerinfos[i]));
        }
        return friends;
    }

    //加入房间的系统消息
    private void roomPlayerChange(ArrayList playerinfos)
    {
        // Announces only the first queued id, using the name at index 1. The id is dequeued even
        // if no player matches it.
        if (addPlayer && changPlayerIDs.Count > 0)
        {
            addPlayer = false;
            foreach (object chPlayer in playerinfos)
            {
                if ((int)((ArrayList)chPlayer)[6] == changPlayerIDs[0])
                {
                    addSystemChat((string)((ArrayList)chPlayer)[1] + "加入了房间");
                }
            }
            changPlayerIDs.RemoveAt(0);
        }
    }

    /// <summary>
    /// Posts the leave message, clears removePlayer, and drops the front queued id if there is one.
    /// </summary>
    public void quitPlayer(string nickName)
    {
        addSystemChat(nickName + "离开了房间");
        removePlayer = false;
        if (changPlayerIDs.Count > 0)
        {
            changPlayerIDs.RemoveAt(0);
        }
    }

    private void addSystemChat(string info)
    {
        GameObject noode = GameObject.Instantiate(UIResourceManager.GetInstance().getSystemChatItem());
        noode.transform.SetParent(chatGameObject.transform, false);
        chatNum++;
        gridLayout.constraintCount = chatNum;
        noode.transform.FindChild("Info").GetComponent<Text>().text = info;
    }
    #endregion

    #region 聊天
    public void initChatRoom()
    {
        KFSocketIOManager.getInstance().joinChatRoom(PhotonNetworkManager.friendTeamRoomId);
    }

    public void quitChatRoom()
    {
        KFSocketIOManager.getInstance().leaveChatRoom(PhotonNetworkManager.friendTeamRoomId);
    }

    public void recevicerChat(string msg, int playerId)
    {
        GameObject noode = GameObject.Instantiate(UIResourceManager.GetInstance().getChatItem());
        noode.transform.SetParent(chatGameObject.transform, false);
        chatNum++;
        gridLayout.constraintCount = chatNum;
        // Own messages are recognised by comparing against the account id at index 0, not
        // photonId, and get the self bubble sprite.
        if (playerId == GamePlayData.GetInstance().PlayerID)
        {
            noode.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG").GetComponent<Image>().sprite = UIResourceManager.GetInstance().getSelfChatItem();
        }
        noode.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG/ChatText").GetComponent<Text>().text = msg;
        foreach (object chPlayer in playerinfos)
        {
            if ((int)((ArrayList)chPlayer)[0] == playerId)
            {
                string playerName = (string)((ArrayList)chPlayer)[1];
                noode.transform.FindChild("ContrtText").GetComponent<Text>().text = (string)((ArrayList)chPlayer)[4];
                // The country from index 4 goes into ContrtText, and the name is cut to six
                // characters; "Alexander" becomes "Alexan". A sender missing from playerinfos
                // keeps the prefab's default texts.
                noode.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().text = playerName.Length > 6 ? playerName.Substring(0, 6) : playerName;
            }
        }
    }
    #endregion

    /// <summary>
    /// 真正退出房间
    /// </summary>
    public void RealQuitRoom()
    {
        // Writing the field directly bypasses the IsRoomMaster setter, so no buttons change here.
        isRoomMaster = false;
        Matching.instance.SetClosedBtnState();
        // Leaves the Photon room and then the chat room keyed by the same friendTeamRoomId.
        PhotonNetworkManager.leaveRoom();
        quitChatRoom();
        GamePlayData.GetInstance().IsInRoom = false;
    }
}
