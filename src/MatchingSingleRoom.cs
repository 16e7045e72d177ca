/*
 * Drives a room lobby panel in which players gather before a match. Awake caches the child widgets
 * and wires the buttons, the chat send box and the map picker. Network state flows in through
 * showRoomOtherPlayer, which takes one ArrayList of fields per player, sorts and shows them, and
 * updates the map label, the start button and the hint. That list is kept in playerinfos and is
 * read later by the start check, the chat rows and DealMatchingThings, so showRoomOtherPlayer must
 * run before any of them. Local choices such as ready and map go out as Photon player custom
 * properties, and the room's "random" property is rewritten on each of them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


/// <summary>
/// The instance is a singleton that other code reaches through the static instance field.
/// </summary>
public class MatchingSingleRoom : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened panel.
    /// </summary>
    public static MatchingSingleRoom instance;

    private GameObject quitRoomBtn;
    private GameObject startGameBtn;
    private GameObject prePareBtn;
    private GameObject quitPrePareBtn;
    private GameObject MapScrollView;
    private GameObject MapParent;
    private Text currentmapNameText;
    private Image currentmapImage;
    private GameObject mapContent;
    private Sprite unStartBtn;
    private Sprite StartBtn;
    private GameObject BG;
    private GameObject mapScrollViewBG;
    private GameObject chatGameObject;
    private GridLayoutGroup gridLayout;
    private GameObject sendBt;
    private InputField sendInfo;

    /// <summary>
    /// This is the player count from the latest showRoomOtherPlayer call, and it is handed on to
    /// roomPlayerChange.
    /// </summary>
    private int playerCount;
    /// <summary>
    /// Set from outside this class. When it is true, the next showRoomOtherPlayer posts a "joined"
    /// chat row for the id at changPlayerIDs[0] and then clears the flag.
    /// </summary>
    public bool addPlayer;
    public bool removePlayer;
    /// <summary>
    /// Counts the chat rows added since the panel was last enabled or disabled. It sets the chat
    /// grid's constraintCount and the height of the content.
    /// </summary>
    private int chatNum;
    private ScrollRect scrollRect;
    private Text Hint;

    #region 数据
    public List<RoomItem> listRoomItem;
    private GameObject roomItemParent;

    private RoomItem selfRoomItem;
    /// <summary>
    /// This is an index into GamePlayData.mapIndexsSingle, and -1 means the random entry. Both
    /// OnEnable and initMapChoose reset it to -1.
    /// </summary>
    public int currentMapIndex = -1;
    //是否为房主
    private bool isRoomMaster;
    /// <summary>
    /// While this is true, showRoomOtherPlayer leaves the map display alone. chooseMapFinish clears
    /// it, and so does any showRoomOtherPlayer call on a client that is not the master.
    /// </summary>
    private bool isInitMap = true;

    //是否切换了房主，改变了地图
    private bool changeRoomMaster;
    /// <summary>
    /// Holds the last list passed to showRoomOtherPlayer, already sorted. It stays null until that
    /// first call, and OnClickStartGame, recevicerChat and DealMatchingThings all index into it.
    /// </summary>
    private ArrayList playerinfos;
    private ArrayList playerInfoTemp = new ArrayList();
    //对一段时间进入到单机房间的的人单独记录
    public List<int> changPlayerIDs = new List<int>();

    /// <summary>
    /// The setter stores the flag, but it swaps in the start button only when Photon reports this
    /// client as master, whatever value is assigned. Assigning false therefore never hides the
    /// start button.
    /// </summary>
    public bool IsRoomMaster
    {
        get
        {
            return isRoomMaster;
        }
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

    /// <summary>
    /// The lookups below depend on the exact child names and paths in the prefab. FindChild returns
    /// null for a path that does not exist, and the GetComponent or .gameObject call after it then
    /// fails.
    /// </summary>
    void Awake()
    {
        instance = this;
        //房间玩家信息父物体
        roomItemParent = GameUtility.FindDeepChild(gameObject, "RoomItemParents").gameObject;
        //返回按钮
        quitRoomBtn = GameUtility.FindDeepChild(gameObject, "Button_QuitRoom").gameObject;
        //准备按钮 
        prePareBtn = GameUtility.FindDeepChild(gameObject, "Button_Prepare").gameObject;
        //取消准备按钮 
        quitPrePareBtn = GameUtility.FindDeepChild(gameObject, "Button_QuitPrepare").gameObject;
        //开始游戏按钮 
        startGameBtn = GameUtility.FindDeepChild(gameObject, "Button_StartGame").gameObject;
        //地图滚动父物体
        MapScrollView = GameUtility.FindDeepChild(gameObject, "MapScrollView").gameObject;
        //地图滚动父物体
        MapParent = GameUtility.FindDeepChild(gameObject, "MapParent").gameObject;
        //当前选择地图
        currentmapNameText = MapParent.transform.FindChild("CurrentMapItem/MapName").GetComponent<Text>();
        currentmapImage = MapParent.transform.FindChild("CurrentMapItem/BG").GetComponent<Image>();
        //mapScrollView滚动时的父级
        mapContent = GameUtility.FindDeepChild(gameObject, "Content").gameObject;
        // Both start button sprites are taken from the SpriteRenderer of a prefab under Resources.
        // showRoomOtherPlayer swaps them into the start button's Image.
        unStartBtn = UnityEngine.Resources.Load<GameObject>("UIInterface/Matching/UnStartBtn").GetComponent<SpriteRenderer>().sprite;
        StartBtn = UnityEngine.Resources.Load<GameObject>("UIInterface/Matching/StartBtn").GetComponent<SpriteRenderer>().sprite;
        BG = GetComponent<Image>().gameObject;
        mapScrollViewBG = transform.FindChild("MapParent/BG").gameObject;
        chatGameObject = transform.FindChild("Chat/ChatContent/ViewPort/Chat").gameObject;
        sendBt = transform.FindChild("Chat/ChatInput/SendBtn").gameObject;
        sendInfo = transform.FindChild("Chat/ChatInput/ChatInfo").gameObject.GetComponent<InputField>();
        gridLayout = chatGameObject.GetComponent<GridLayoutGroup>();
        scrollRect = transform.FindChild("Chat/ChatContent").GetComponent<ScrollRect>();
        Hint = GameUtility.FindDeepChild<Text>(gameObject, "StartGameHint");
        // Builds the map list before the listeners are wired, so the picker's content already
        // exists when the first click arrives.
        initMapChoose();
        EventTriggerListener.OnClickAddListener(quitRoomBtn, OnClickQuitRoomBtn);
        EventTriggerListener.OnClickAddListener(prePareBtn, OnClickPrePare);
        EventTriggerListener.OnClickAddListener(quitPrePareBtn, OnClickQuitPrePare);
        EventTriggerListener.OnClickAddListener(startGameBtn, OnClickStartGame);
        EventTriggerListener.OnClickAddListener(GameUtility.FindDeepChild(gameObject, "Button_InviteFriend").gameObject, OnClickInviteFriend);
        sendInfo.onValueChanged.AddListener(OnChangeString);
        // A click on the panel background closes the map picker. When the picker is open, it first
        // plays the close animation on each room slot.
        EventTriggerListener.Get(BG).onClick = delegate (GameObject go, int index)
        {
            if (MapScrollView.activeSelf)
            {
                foreach (RoomItem roomItem in listRoomItem)
                {
                    roomItem.CloseChoseeMapAnim();
                }
            }
            MapScrollView.SetActive(false);
            mapScrollViewBG.SetActive(false);
        };
        // Clicking the current map image toggles the picker, but only on the master client. On
        // other clients both branches fail and the click does nothing.
        EventTriggerListener.Get(currentmapImage.gameObject).onClick = delegate (GameObject go, int index)
        {
            if (MapScrollView.activeSelf == false && PhotonNetwork.isMasterClient)
            {
                foreach (RoomItem roomItem in listRoomItem)
                {
                    roomItem.startChoseeMapAnim();
                }
                
                MapScrollView.SetActive(true);
                mapScrollViewBG.SetActive(true);
            }
            else if (MapScrollView.activeSelf == true && PhotonNetwork.isMasterClient)
            {
                foreach (RoomItem roomItem in listRoomItem)
                {
                    roomItem.CloseChoseeMapAnim();
                }
                MapScrollView.SetActive(false);
                mapScrollViewBG.SetActive(false);
            }
        };
        EventTriggerListener.Get(sendBt).onClick = delegate (GameObject go, int index)
        {
            Debug.Log("testSend");
            // An empty entry shows a tip and sends nothing. Otherwise the text goes to the chat
            // room keyed by friendSingleRoomId and the box is cleared.
            if (sendInfo.text != null && !System.String.Empty.Equals(sendInfo.text))
            {
                KFSocketIOManager.getInstance().sendChatRoomMessage(PhotonNetworkManager.friendSingleRoomId, sendInfo.text);
                sendInfo.text = string.Empty;
            }
            else
            {
                GameUtility.GetInstance().CreateDoMoveTips("发送的内容不能为空");
            }
        };
        // The picker, its backdrop and the cancel-ready button all start hidden, so prepare and
        // start are the only action buttons that can be visible.
        MapScrollView.SetActive(false);
        mapScrollViewBG.SetActive(false);
        quitPrePareBtn.SetActive(false);
    }

    //改变为房主
    public void setMasterRoom()
    {
        startGameBtn.SetActive(true);
        prePareBtn.SetActive(false);
        quitPrePareBtn.SetActive(false);
        changeRoomMaster = true;
    }

    private void OnChangeString(string content)
    {
        if (content.Length >= 20)
        {
            return;
        }
    }

    /// <summary>
    /// This is the reverse of setMasterRoom: it shows only the prepare button and hides start and
    /// cancel.
    /// </summary>
    public void setNomalRoom()
    {
        startGameBtn.SetActive(false);
        prePareBtn.SetActive(true);
        quitPrePareBtn.SetActive(false);
    }
    //界面初始化的时候重置地图信息
    void OnEnable()
    {
        cleanData();
        isInitMap = true;
        currentMapIndex = -1;
        currentmapNameText.text = "随机";
        currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;

        // Child 0 is the random entry that initMapChoose creates, so the loop skips it and clears
        // the highlight on every real map.
        for (int j = 0; j < mapContent.transform.childCount; j++)
        {
            if (j != 0)
            {
                mapContent.transform.GetChild(j).GetComponent<MapItem>().hideSelect();
            }
        }
        MapScrollView.SetActive(false);
        mapScrollViewBG.SetActive(false);
        // Walking backwards is needed because DestroyImmediate removes the child at once and
        // childCount shrinks. A forward loop would skip every other row.
        for (int i = chatGameObject.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(chatGameObject.transform.GetChild(i).gameObject);
        }
        chatNum = 0;
    }

    /// <summary>
    /// When the panel is hidden with the picker open, the slots' picker animations are closed and
    /// the picker is turned off.
    /// </summary>
    void OnDisable()
    {
        if (MapScrollView.activeSelf)
        {
            foreach (RoomItem roomItem in listRoomItem)
            {
                roomItem.CloseChoseeMapAnim();
            }
            MapScrollView.SetActive(false);
        }
        for (int i = chatGameObject.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(chatGameObject.transform.GetChild(i).gameObject);

        }
        chatNum = 0;
    }

    /// <summary>
    /// Builds one MapItem per entry in mapIndexsSingle, plus a leading random item. With 3 maps
    /// this gives 4 items with ids -1, 0, 1 and 2, a content height of 132 × 4 = 528, and a grid
    /// constraintCount of 4.
    /// </summary>
    void initMapChoose()
    {
        //清除地图显示
        for (int i = 0; i < mapContent.transform.childCount; i++)
        {
            DestroyImmediate(mapContent.transform.GetChild(i));
        }
        isInitMap = true;
        GameObject go = (GameObject)Resources.Load("UIInterface/Matching/MapItem");
        mapContent.GetComponent<RectTransform>().sizeDelta = new Vector2(150, 132 * (GamePlayData.GetInstance().mapIndexsSingle.Count + 1));
        mapContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-4, -1452);
        // The constraintCount equals the item count, so all the items line up along the constraint
        // axis.
        mapContent.GetComponent<GridLayoutGroup>().constraintCount = GamePlayData.GetInstance().mapIndexsSingle.Count + 1;
        for (int i = 0; i < GamePlayData.GetInstance().mapIndexsSingle.Count + 1; i++)
        {
            GameObject item = Instantiate(go) as GameObject;
            item.transform.SetParent(mapContent.transform, false);
            //默认地图为随机
            if (i == 0)
            {
                item.GetComponent<MapItem>().initMapItem(-1, "随机");
            }
            else
            {
                // Item i gets id i−1, so a MapItem's mapId is directly its index into
                // mapIndexsSingle, which chooseMapFinish and the highlight loops rely on.
                item.GetComponent<MapItem>().initMapItem(i - 1, GamePlayData.GetInstance().mapIndexsSingle[i - 1]);
            }
        }
        currentMapIndex = -1;
        currentmapNameText.text = "随机";
        currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
    }



    /// <summary>
    /// 点击地图，关闭显示
    /// </summary>
    public void chooseMapFinish(int mapId, string mapName)
    {
        isInitMap = false;
        foreach (RoomItem roomItem in listRoomItem)
        {
            roomItem.CloseChoseeMapAnim();
        }
        currentMapIndex = mapId;
        //显示当前地图
        MapScrollView.SetActive(false);
        mapScrollViewBG.SetActive(false);
        if (mapId != -1)
        {
            currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/" + mapName).GetComponent<SpriteRenderer>().sprite;
            currentmapNameText.text = GamePlayData.GetInstance().mapsSingle[mapName];
        }
        else
        {
            currentmapNameText.text = "随机";
            currentMapIndex = UnityEngine.Random.Range(0, GamePlayData.GetInstance().mapIndexsSingle.Count);
            currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
        }
        // Only the "map" property carries the choice. The room "random" value that follows, from 0
        // to 99998, changes the room's properties on each choice.
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "map", mapId } });
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", UnityEngine.Random.Range(0, 99999) } });
        //隐藏所有画面
        for (int i = 0; i < mapContent.transform.childCount; i++)
        {
            if (mapContent.transform.GetChild(i).GetComponent<MapItem>().mapId == mapId)
            {
                mapContent.transform.GetChild(i).GetComponent<MapItem>().showSelect();
            }
            else
            {
                mapContent.transform.GetChild(i).GetComponent<MapItem>().hideSelect();
            }
        }
    }
    /// <summary>
    /// 客户端初始化
    /// </summary>
    public void Init(bool isRoomMaster)
    {
        IsRoomMaster = isRoomMaster;
        Matching.instance.SetQuitRoomTipsPanel(false);
      
        listRoomItem = new List<RoomItem>();
        foreach (Transform item in roomItemParent.transform)
        {
            listRoomItem.Add(item.GetComponent<RoomItem>());
        }
        cleanData();
        LoadingOnce.pnmpbInstance.Init();
        if (!isRoomMaster)
        {
            //客户端要进入主界面
            PhotonNetworkManager.connectMasterServerAdress();
        }
        GamePlayData.GetInstance().IsInRoom = true;
        // The slots stay hidden until showRoomOtherPlayer fills them and shows the parent again.
        roomItemParent.SetActive(false);
    }
    void Clear()
    {
        listRoomItem.Clear();
    }
    /// <summary>
    /// 房主开始游戏 //客户端加载地图之后要提示房主准备开始游戏
    /// </summary>
    void OnClickStartGame()
    {
        Matching.instance.SetQuitRoomTipsPanel(false);
        bool isActiveStartGame = true;

        // Field 3 of each entry is the ready flag, and the loop stops at the first player who is
        // not ready. With an empty list the flag stays true, but the count test then falls through
        // to the "fewer than two" hint.
        for (int i = 0; i < playerinfos.Count; i++)
        {
            isActiveStartGame = (bool)((ArrayList)playerinfos[i])[3];
            Debug.Log(isActiveStartGame + "isAllReadyisAllReady");
            if (!isActiveStartGame)
            {
                Hint.text = "有玩家尚未准备";
                break;
            }
        }
        if (isActiveStartGame && playerinfos.Count > 1)
        {
            // A map still at -1 is resolved here to a random index, so startFriengSingleGame
            // always gets a real map name from mapIndexsSingle.
            if (currentMapIndex == -1)
            {
                currentMapIndex = UnityEngine.Random.Range(0, GamePlayData.GetInstance().mapIndexsSingle.Count);
            }
            PhotonNetworkManager.startFriengSingleGame(GamePlayData.GetInstance().mapIndexsSingle[currentMapIndex]);
            startGameBtn.GetComponent<Button>().enabled = false;
        }
        else if (playerinfos.Count <= 1)
        {
            Hint.text = "当前玩家不足两人";
        }
    }

    /// <summary>
    /// 玩家准备
    /// </summary>
    void OnClickPrePare()
    {
        selfRoomItem.IsPrePared = true;
        prePareBtn.gameObject.SetActive(false);
        quitPrePareBtn.gameObject.SetActive(true);
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "isready", true } });
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", UnityEngine.Random.Range(0, 99999) } });
    }

    /// <summary>
    /// Mirrors OnClickPrePare: it clears the ready flag, swaps the buttons back, and republishes
    /// both properties.
    /// </summary>
    void OnClickQuitPrePare()
    {
        selfRoomItem.IsPrePared = false;
        prePareBtn.gameObject.SetActive(true);
        quitPrePareBtn.gameObject.SetActive(false);
        PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "isready", false } });
        PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "random", UnityEngine.Random.Range(0, 99999) } });
    }


    /// <summary>
    /// 真正退出房间
    /// </summary>
    public void RealQuitRoom()
    {
        isRoomMaster = false;
        Matching.instance.SetClosedBtnState();
        PhotonNetworkManager.leaveRoom();
        quitChatRoom();
        GamePlayData.GetInstance().IsInRoom = false;
    }

    /// <summary>
    /// Only opens the confirmation panel. Leaving the room is done by RealQuitRoom.
    /// </summary>
    void OnClickQuitRoomBtn()
    {
        Matching.instance.SetQuitRoomTipsPanel(true);
    }


    /// <summary>
    /// 邀请好友  房间准备好开始搜索
    /// </summary>
    public static void OnClickInviteFriend()
    {
        //房间匹配好之后才能点击邀请好友按钮
        if (PhotonNetworkManager.roomCreateSuccess)
        {
            UIMainController.GetInstance().Push(UIType.Friend);
            UIWindowManager.GetInstance().GetWindow(UIType.Friend).GetComponent<Friend>().Init(true);
        }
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

    // Update is called once per frame
    void Update()
    {
    }


    #region 由于房间界面显示需要房主和客户端提交的键值对，相当于房间页面是只读的，写死了房间的键值结构
    //组队与对战界面
    public void showRoomOtherPlayer(ArrayList playerinfos)
    {
        cleanData();
        playerCount = playerinfos.Count;
        //排序一下 房间id排序
        object o = null;
        // An exchange sort sorts the caller's list in place, in ascending order of field 10. For
        // the keys [30, 10, 20], i=0 swaps to [10, 30, 20], and i=1 swaps to [10, 20, 30].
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
        // Fills slot i from entry i, which requires no more players than there are slots in
        // listRoomItem.
        for (int i = 0; i < playerinfos.Count; i++)
        {
            FriendData friendData = new FriendData();
            friendData.id = (int)((ArrayList)playerinfos[i])[0];
            friendData.name = (string)((ArrayList)playerinfos[i])[1];
            friendData.selectedRoleId = (int)((ArrayList)playerinfos[i])[2];
            friendData.isReady = (bool)((ArrayList)playerinfos[i])[3];
            friendData.country = (string)((ArrayList)playerinfos[i])[4];
            friendData.isRoomMaster = (bool)((ArrayList)playerinfos[i])[5];
            friendData.photonId = (int)((ArrayList)playerinfos[i])[6];
            friendData.map = (int)((ArrayList)playerinfos[i])[7];
            friendData.level = (int)((ArrayList)playerinfos[i])[11];
            friendData.skill1 = (SkillType)(int)((ArrayList)playerinfos[i])[12];
            friendData.skill2 = (SkillType)(int)((ArrayList)playerinfos[i])[13];
            friendData.skill3 = (SkillType)(int)((ArrayList)playerinfos[i])[14];
            listRoomItem[i].Init(friendData);
            Debug.LogError(friendData.name);
            // This finds the local player's slot. The master client also takes its own map here.
            if (friendData.photonId == PhotonNetwork.player.ID)
            {
                selfRoomItem = listRoomItem[i];
                if (PhotonNetwork.isMasterClient)
                {
                    currentMapIndex = friendData.map;
                }
            }
            // The map of the entry flagged as room master overrides the one above. If several are
            // flagged, the last one wins.
            if (friendData.isRoomMaster)
            {
                currentMapIndex = friendData.map;
            }
        }

        if (PhotonNetwork.isMasterClient)
        {
            setMasterRoom();
        }
        if (!PhotonNetwork.isMasterClient)
        {
            isInitMap = false;
        }

        //切换了房主之后要改变地图显示
        if (!changeRoomMaster && !isInitMap)
        {
            if (currentMapIndex != -1)
            {
                Debug.Log("qie huan le di tu ");
                currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/" + GamePlayData.GetInstance().mapIndexsSingle[currentMapIndex]).GetComponent<SpriteRenderer>().sprite;
                currentmapNameText.text = GamePlayData.GetInstance().mapsSingle[GamePlayData.GetInstance().mapIndexsSingle[currentMapIndex]];
                isInitMap = false;
                MapScrollView.SetActive(false);
                mapScrollViewBG.SetActive(false);

                if (currentMapIndex != -1)
                {
                    currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/" + GamePlayData.GetInstance().mapIndexsSingle[currentMapIndex]).GetComponent<SpriteRenderer>().sprite;
                    currentmapNameText.text = GamePlayData.GetInstance().mapsSingle[GamePlayData.GetInstance().mapIndexsSingle[currentMapIndex]];
                    PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "map", currentMapIndex } });
                }
                else
                {
                    currentmapNameText.text = "随机";
                    currentMapIndex = UnityEngine.Random.Range(0, GamePlayData.GetInstance().mapIndexsSingle.Count);
                    currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
                }
                for (int i = 0; i < mapContent.transform.childCount; i++)
                {
                    if (mapContent.transform.GetChild(i).GetComponent<MapItem>().mapId == currentMapIndex)
                    {
                        mapContent.transform.GetChild(i).GetComponent<MapItem>().showSelect();
                    }
                    else
                    {
                        mapContent.transform.GetChild(i).GetComponent<MapItem>().hideSelect();
                    }
                }
            }
            else
            {
                currentMapIndex = UnityEngine.Random.Range(0, GamePlayData.GetInstance().mapIndexsSingle.Count);
                currentmapImage.sprite = UnityEngine.Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
                currentmapNameText.text = "随机";
            }
        }
        // Stored only after the map logic, so the map block above never reads the new list.
        this.playerinfos = playerinfos;
        //判断开始是否可以按下
        //全都准备好了才行，人数必须超过两个人
        bool isAllReady = true;

        // Applies the same rule as OnClickStartGame: everyone ready, and more than one player.
        for (int i = 0; i < playerinfos.Count; i++)
        {
            isAllReady = (bool)((ArrayList)playerinfos[i])[3];
            Debug.Log(isAllReady + "isAllReadyisAllReady");
            if (!isAllReady)
            {
                break;
            }
        }
        if (isAllReady && playerinfos.Count > 1)
        {
            startGameBtn.GetComponent<Image>().sprite = StartBtn;
        }
        else
        {
            startGameBtn.GetComponent<Image>().sprite = unStartBtn;
        }
        // With one player or none, the "not enough players" hint always shows. With more, the hint
        // shows only while someone is not ready.
        if (playerinfos.Count > 1)
        {
            Hint.enabled = false;
            if (!isAllReady)
            {
                Hint.text = "有玩家尚未准备";
                Hint.enabled = true;
            }
            else
            {
                Hint.enabled = false;
            }
        }
        else
        {
            Hint.text = "玩家人数不足两人";
            Hint.enabled = true;
        }
        roomItemParent.SetActive(true);
        roomPlayerChange(playerCount, playerinfos);
        changeRoomMaster = false;
    }
    public void changeRoom()
    {
    }

    //地图加载完成之后才加载系统信息
    private void roomPlayerChange(int playerCount, ArrayList playerinfos)
    {
        if (addPlayer)
        {
            addPlayer = false;
            foreach (object chPlayer in playerinfos)
            {
                if ((int)((ArrayList)chPlayer)[6] == changPlayerIDs[0])
                {
                    Debug.Log((string)((ArrayList)chPlayer)[1]);
                    //add
                    GameObject oj = UIResourceManager.GetInstance().getSystemChatItem();
                    GameObject noode = GameObject.Instantiate(oj);
                    noode.transform.SetParent(chatGameObject.transform, false);
                    chatNum++;
                    gridLayout.constraintCount = chatNum;
                    chatGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(chatGameObject.GetComponent<RectTransform>().sizeDelta.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62);
                    chatGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(chatGameObject.GetComponent<RectTransform>().anchoredPosition.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62 - chatGameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.y);

                    noode.transform.FindChild("Info").GetComponent<Text>().text = (string)((ArrayList)chPlayer)[1] + "加入了房间";
                }
            }
            // The queued id is removed even when no entry matched it.
            changPlayerIDs.RemoveAt(0);
        }
    }

    /// <summary>
    /// Uses the same row layout as the join message in roomPlayerChange. It also consumes
    /// changPlayerIDs[0] without reading the value.
    /// </summary>
    public void quitPlayer(string nickName)
    {
        Debug.Log(nickName + "nickName");
        //add
        GameObject oj = UIResourceManager.GetInstance().getSystemChatItem();
        GameObject noode = GameObject.Instantiate(oj);
        noode.transform.SetParent(chatGameObject.transform, false);
        chatNum++;
        gridLayout.constraintCount = chatNum;
        chatGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(chatGameObject.GetComponent<RectTransform>().sizeDelta.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62);
        chatGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(chatGameObject.GetComponent<RectTransform>().anchoredPosition.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62 - chatGameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.y);
        noode.transform.FindChild("Info").GetComponent<Text>().text = nickName + "离开了房间";

        changPlayerIDs.RemoveAt(0);
    }

    #endregion

    /// <summary>
    /// Joins the chat room keyed by friendSingleRoomId. quitChatRoom below leaves the same key.
    /// </summary>
    public void initChatRoom()
    {
        KFSocketIOManager.getInstance().joinChatRoom(PhotonNetworkManager.friendSingleRoomId);
    }
    public void quitChatRoom()
    {
        KFSocketIOManager.getInstance().leaveChatRoom(PhotonNetworkManager.friendSingleRoomId);
    }

    /// <summary>
    /// The height here has no +62, and the offset subtracts the grandparent's height rather than
    /// the parent's, so this layout differs from the system rows.
    /// </summary>
    public void recevicerChat(string msg, int playerId)
    {
        Debug.Log("recevicerChatrecevicerChatrecevicerChatrecevicerChat");
        GameObject obj = UIResourceManager.GetInstance().getChatItem();
        GameObject noode = GameObject.Instantiate(obj);
        noode.transform.SetParent(chatGameObject.transform, false);

        chatNum++;
        gridLayout.constraintCount = chatNum;
        chatGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(chatGameObject.GetComponent<RectTransform>().sizeDelta.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount);
        chatGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(chatGameObject.GetComponent<RectTransform>().anchoredPosition.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount - chatGameObject.transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y);

        // playerId is compared with GamePlayData.PlayerID, and below with field 0 of each entry,
        // not with the Photon id.
        if (playerId == GamePlayData.GetInstance().PlayerID)
        {
            noode.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG").GetComponent<Image>().sprite = UIResourceManager.GetInstance().getSelfChatItem();
        }

        noode.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG/ChatText").GetComponent<Text>().text = msg;
        string country;
        string playerName;
        // Needs playerinfos to be set already. If no entry matches playerId, the row keeps its
        // default name and country text.
        foreach (object chPlayer in playerinfos)
        {
            int player = (int)((ArrayList)chPlayer)[0];
            if (player == playerId)
            {
                country = (string)((ArrayList)chPlayer)[4];
                playerName = (string)((ArrayList)chPlayer)[1];
                noode.transform.FindChild("ContrtText").GetComponent<Text>().text = country;
                // Names are cut to 6 characters, so an 8-character name shows only its first 6.
                if (playerName.Length > 6)
                {
                    noode.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().text = playerName.Substring(0, 6);

                }
                else
                {
                    noode.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().text = playerName;
                }
                noode.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().color = new UnityEngine.Color(175 / 255f, 241 / 255f, 0 / 255f);
                noode.transform.FindChild("ContrtText").GetComponent<Text>().color = new UnityEngine.Color(175 / 255f, 241 / 255f, 0 / 255f);
                // A country missing from the ensign dictionary is replaced with the default key,
                // so the dictionary lookup below never misses.
                if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
                {
                    country = "中国";
                }
                if ("中国".Equals(country))
                {
                    noode.transform.FindChild("ContryImage").GetComponent<Image>().sprite = UnityEngine.Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[country]).GetComponent<SpriteRenderer>().sprite;

                }
            }
        }
    }


    /// <summary>
    /// Converts the stored, sorted entries into FriendData in the same order. Unlike
    /// showRoomOtherPlayer, it also reads field 8 as the team, and it sets the region to empty.
    /// </summary>
    public List<FriendData> DealMatchingThings()
    {
        List<FriendData> friends = new List<FriendData>();
        for (int i = 0; i < playerinfos.Count; i++)
        {
            FriendData friendData1 = new FriendData();
            friendData1.id = (int)((ArrayList)playerinfos[i])[0];
            friendData1.name = (string)((ArrayList)playerinfos[i])[1];
            friendData1.selectedRoleId = (int)((ArrayList)playerinfos[i])[2];
            friendData1.isReady = (bool)((ArrayList)playerinfos[i])[3];
            friendData1.country = (string)((ArrayList)playerinfos[i])[4];
            friendData1.isRoomMaster = (bool)((ArrayList)playerinfos[i])[5];
            friendData1.photonId = (int)((ArrayList)playerinfos[i])[6];
            friendData1.map = (int)((ArrayList)playerinfos[i])[7];
            friendData1.playerTeam = (Team)(int)((ArrayList)playerinfos[i])[8];
            friendData1.level = (int)((ArrayList)playerinfos[i])[11];
            friendData1.skill1 = (SkillType)(int)((ArrayList)playerinfos[i])[12];
            friendData1.skill2 = (SkillType)(int)((ArrayList)playerinfos[i])[13];
            friendData1.skill3 = (SkillType)(int)((ArrayList)playerinfos[i])[14];
            friendData1.region = string.Empty;
            friends.Add(friendData1);
        }
        return friends;
    }
}
