/*
 * Runs the friend hunt room screen: Awake finds its UI parts by name, hooks up the buttons and
 * builds the map picker, and Init fills the seat slots. Each new player list reaches
 * showRoomOtherPlayer, which sorts it, fills the RoomItem slots, makes non-master clients follow
 * the master's map, and switches the start button sprite and hint. Ready state and map choice are
 * written as Photon custom properties on the local player. The ready toggles and a finished map
 * choice also write a random value to the room's "random" property. Chat goes through
 * KFSocketIOManager keyed by PhotonNetworkManager.friendHuntRoomId. recevicerChat adds incoming
 * messages, and roomPlayerChange adds join notices, which the addPlayer flag and the
 * changPlayerIDs queue drive. OnEnable and OnDisable reset the map display and clear the chat
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon;
using System.Collections;
using System;
using System.Collections.Generic;

using Hashtable = ExitGames.Client.Photon.Hashtable;
using DG.Tweening;

public class MatchingHuntRoom : MonoBehaviour
{

	/// <summary>
	/// Awake assigns this, so an Awake on a later instance replaces it.
	/// </summary>
	public static MatchingHuntRoom instance;


	GameObject quitRoomBtn;
	GameObject startGameBtn;
	GameObject prePareBtn;
	GameObject quitPrePareBtn;


	GameObject MapScrollView;
	GameObject MapParent;
	Text currentmapNameText;
	Image currentmapImage;
	GameObject mapContent;


	GameObject roomItemParent;
	/// <summary>
	/// Seat slots in the order of roomItemParent's children. showRoomOtherPlayer indexes this list
	/// by seat number (field 9) to mark occupied seats, and by sorted position to fill slots.
	/// </summary>
	public List<RoomItem> listRoomItem = new List<RoomItem> ();
	/// <summary>
	/// Slot of the local player, found by Photon id in showRoomOtherPlayer. The ready buttons write
	/// to it, so a player list must have arrived before they are pressed.
	/// </summary>
	RoomItem selfRoomItem;
	bool isRoomMaster = false;

	/// <summary>
	/// -1 means the random entry; any other value indexes mapIndexsTeam. Several paths replace -1
	/// with a concrete index in [0, mapIndexsTeam.Count).
	/// </summary>
	public int currentMapIndex = -1;

	Sprite unStartBtn;
	Sprite StartBtn;

	GameObject BG;
	GameObject mapScrollViewBG;

	GameObject chatGameObject;

	GridLayoutGroup gridLayout;
	GameObject sendBt;
	InputField sendInfo;
	int playerCount = 0;
	/// <summary>
	/// When true, the next showRoomOtherPlayer posts a join notice for the Photon id at the front
	/// of changPlayerIDs and then clears the flag.
	/// </summary>
	public bool addPlayer;
	public bool removePlayer;
	public List<int> changPlayerIDs = new List<int> ();
	/// <summary>
	/// Number of chat rows. It becomes the chat grid's constraintCount, which sizes the chat
	/// content.
	/// </summary>
	int chatNum = 0;

	Text Hint;

	/// <summary>
	/// While true, showRoomOtherPlayer leaves the map display alone. A finished map choice clears
	/// it, and it is cleared on every non-master client when a list arrives.
	/// </summary>
	bool isInitMap = true;

	/// <summary>
	/// setMasterRoom sets this and the end of showRoomOtherPlayer clears it. On the master client
	/// it is true during the map sync check, so the master never follows a map from the list.
	/// </summary>
	bool changeRoomMaster = false;

	/// <summary>
	/// Last list given to showRoomOtherPlayer. Each entry is an ArrayList of fields read by
	/// position. OnClickStartGame and recevicerChat read it, so it must be set before a start click
	/// or incoming chat.
	/// </summary>
	ArrayList playerinfos;

	/// <summary>
	/// Every part is found by child name or path, so renaming a child in the hierarchy breaks these
	/// lookups. After the lookups, the map list is built, clicks are hooked up, and the picker and
	/// cancel-ready button start hidden.
	/// </summary>
	void Awake ()
	{
		instance = this;

		roomItemParent = GameUtility.FindDeepChild (this.gameObject, "RoomItemParents").gameObject;
		quitRoomBtn = GameUtility.FindDeepChild (this.gameObject, "Button_QuitRoom").gameObject;

		prePareBtn = GameUtility.FindDeepChild (this.gameObject, "Button_Prepare").gameObject;
		quitPrePareBtn = GameUtility.FindDeepChild (this.gameObject, "Button_QuitPrepare").gameObject;
		startGameBtn = GameUtility.FindDeepChild (this.gameObject, "Button_StartGame").gameObject;

		MapScrollView = GameUtility.FindDeepChild (this.gameObject, "MapScrollView").gameObject;
		MapParent = GameUtility.FindDeepChild (this.gameObject, "MapParent").gameObject;
		currentmapNameText = MapParent.transform.FindChild ("CurrentMapItem/MapName").GetComponent<Text> ();
		currentmapImage = MapParent.transform.FindChild ("CurrentMapItem/BG").GetComponent<Image> ();
		mapContent = GameUtility.FindDeepChild (this.gameObject, "Content").gameObject;


		// The two start button sprites come from the SpriteRenderer of each prefab.
		// showRoomOtherPlayer swaps between them.
		unStartBtn = Resources.Load<GameObject> ("UIInterface/Matching/UnStartBtn").GetComponent<SpriteRenderer> ().sprite;
		StartBtn = Resources.Load<GameObject> ("UIInterface/Matching/StartBtn").GetComponent<SpriteRenderer> ().sprite;

		BG = GetComponent<Image> ().gameObject;
		mapScrollViewBG = transform.FindChild ("MapParent/BG").gameObject;
		chatGameObject = transform.FindChild ("Chat/ChatContent/ViewPort/Chat").gameObject;

		sendBt = transform.FindChild ("Chat/ChatInput/SendBtn").gameObject;
		sendInfo = transform.FindChild ("Chat/ChatInput/ChatInfo").gameObject.GetComponent<InputField> ();
		gridLayout = chatGameObject.GetComponent<GridLayoutGroup>();
		Hint = GameUtility.FindDeepChild<Text> (this.gameObject, "StartGameHint");
		initMapChoose ();
		EventTriggerListener.OnClickAddListener (quitRoomBtn, OnClickQuitRoomBtn);
		EventTriggerListener.OnClickAddListener (prePareBtn, OnClickPrePare);
		EventTriggerListener.OnClickAddListener (quitPrePareBtn, OnClickQuitPrePare);
		EventTriggerListener.OnClickAddListener (startGameBtn, OnClickStartGame);
		EventTriggerListener.OnClickAddListener (GameUtility.FindDeepChild (gameObject, "Button_InviteFriend").gameObject, MatchingSingleRoom.OnClickInviteFriend);
		sendInfo.onValueChanged.AddListener(OnChangeString);

		// A background click closes the map picker. Slot animations are closed only if the picker
		// was open.
		EventTriggerListener.Get (BG).onClick = delegate (GameObject go, int index) {
			if (MapScrollView.activeSelf) {
				foreach (RoomItem item in listRoomItem)
				{
					item.CloseChoseeMapAnim();
				}
			}
			MapScrollView.SetActive (false);
			mapScrollViewBG.SetActive (false);
		};

		// Only the Photon master client can toggle the picker. The animations are chosen from the
		// old visibility: they close if the picker was open and start if it was closed. The
		// visibility is flipped after that.
		EventTriggerListener.Get (currentmapImage.gameObject).onClick = delegate (GameObject go, int index) {
			if (PhotonNetwork.isMasterClient) {
				foreach (RoomItem item in listRoomItem) {
					if (MapScrollView.activeSelf) item.CloseChoseeMapAnim(); else item.startChoseeMapAnim();
				}
				MapScrollView.SetActive (!MapScrollView.activeSelf);
				mapScrollViewBG.SetActive (MapScrollView.activeSelf);
			}
		};

		// Empty input shows a tip instead of sending. Otherwise the text goes to the chat room for
		// friendHuntRoomId and the input is cleared.
		EventTriggerListener.Get (sendBt).onClick = delegate(GameObject go, int index) {
			Debug.Log("testSend");
			
			if(sendInfo.text!= null && !string.Empty.Equals(sendInfo.text)){
				KFSocketIOManager.getInstance().sendChatRoomMessage(PhotonNetworkManager.friendHuntRoomId, sendInfo.text);	
				sendInfo.text = string.Empty;
			}else{
				GameUtility.GetInstance().CreateDoMoveTips("发送的内容不能为空");
			}
		};

		MapScrollView.SetActive (false);
		mapScrollViewBG.SetActive (false);

		quitPrePareBtn.SetActive(false);
	}

	/// <summary>
	/// Must run after Awake. It refreshes listRoomItem from roomItemParent's children, so slot
	/// order follows the hierarchy, and clears every slot. Non-master clients then connect to the
	/// master server. The slots stay hidden until showRoomOtherPlayer shows them.
	/// </summary>
	public void Init (bool isRoomMaster)
	{
		// Goes through the property setter, which switches the buttons to master mode when this
		// client is the Photon master.
		IsRoomMaster = isRoomMaster;

		Matching.instance.SetQuitRoomTipsPanel (false);
		listRoomItem = new List<RoomItem> ();
		foreach (Transform t in roomItemParent.transform)
		{
			listRoomItem.Add (t.GetComponent<RoomItem> ());
		}
		cleanData ();
		

		LoadingOnce.pnmpbInstance.Init ();
		if (!isRoomMaster)
		{
			PhotonNetworkManager.connectMasterServerAdress ();
		}

		GamePlayData.GetInstance ().IsInRoom = true;
		roomItemParent.SetActive (false);
	}

	/// <summary>
	/// Rebuilds the picker. It holds a random entry with id -1 first, then one item per
	/// mapIndexsTeam entry with id i-1. The content is 132 tall per row, so 4 maps give 5 rows and
	/// a height of 660.
	/// </summary>
	private void initMapChoose(){
		GamePlayData.GetInstance().SetGameMode(GameMode.huntFriend);
		
		// DestroyImmediate removes the children at once, so later childCount loops see only the
		// new items.
		for(int i = mapContent.transform.childCount - 1; i >= 0; i--){
			GameObject.DestroyImmediate( mapContent.transform.GetChild(i).gameObject);
		}
		isInitMap = true;
		GameObject mapItem = (GameObject)Resources.Load("UIInterface/Matching/MapItem");


		mapContent.GetComponent<RectTransform>().sizeDelta = new Vector2(150,132 * (GamePlayData.GetInstance().mapIndexsTeam.Count + 1));
		mapContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-4,-1452);
		mapContent.GetComponent<GridLayoutGroup>().constraintCount = GamePlayData.GetInstance().mapIndexsTeam.Count + 1;

		for(int i = 0 ; i< GamePlayData.GetInstance().mapIndexsTeam.Count + 1 ; i++){
			GameObject s = GameObject.Instantiate(mapItem) as GameObject;
			s.transform.SetParent(mapContent.transform ,false);
			if(i == 0 ){
				s.GetComponent<MapItem>().initMapItem(-1 ,"随机");
			}else{
				s.GetComponent<MapItem>().initMapItem((i-1),GamePlayData.GetInstance().mapIndexsTeam[i - 1]);
				
			}
		}
		
		
		currentMapIndex = -1;
		currentmapNameText.text = "随机";
		currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
		
	}
					

	/// <summary>
	/// Applies a player list from the room. The list is sorted in place by field 10, seats are
	/// marked from field 9, and slot i is filled from sorted entry i. Non-master clients then
	/// follow the master's map. The ready hint and start sprite are updated, and a queued join
	/// notice is posted.
	/// </summary>
	public void showRoomOtherPlayer (ArrayList playerinfos)
	{
		cleanData ();
		playerCount = playerinfos.Count;
		//order
		object objTemp = null;
		// Exchange sort, ascending on field 10, which must be a boxed long. For values 30, 10, 20:
		// i=0 gives 10, 30, 20; i=1 gives 10, 20, 30.
		for (int i = 0; i < playerinfos.Count; i++){
            for (int j = i + 1; j < playerinfos.Count; j++){
                if ((long)((ArrayList)playerinfos[j])[10] < (long)((ArrayList)playerinfos[i])[10]){
                    objTemp = playerinfos[j];
                    playerinfos[j] = playerinfos[i];
                    playerinfos[i] = objTemp;
                }
            }
		}
		
		//是否是有位置的的玩家
		for (int i = 0; i < listRoomItem.Count; i++)
		{
			// All seats are cleared before the seats named by field 9 are marked, so seats that
			// have been left do not stay occupied. A value of -1 means no seat. Any other value
			// must be below listRoomItem.Count.
			listRoomItem[i].isContainPlayer = false;
		}
		for (int i = 0; i < playerinfos.Count; i++)
		{
			if ((int)((ArrayList)playerinfos[i])[9] > -1){
				listRoomItem[(int)((ArrayList)playerinfos[i])[9]].isContainPlayer = true;
			}
		}

		// Each cast needs the exact boxed type, for example int for fields 0 and 6 and bool for
		// fields 3 and 5. Slots are filled by sorted order, not by seat index.
		for (int i = 0; i < playerinfos.Count; i++)
		{
			FriendData data = new FriendData ();
			data.id = (int)((ArrayList)playerinfos[i])[0];
			data.name = (string)((ArrayList)playerinfos[i])[1];
			data.selectedRoleId = (int)((ArrayList)playerinfos[i])[2];
			data.isReady = (bool)((ArrayList)playerinfos[i])[3];
			data.country = (string)((ArrayList)playerinfos[i])[4];
			data.isRoomMaster = (bool)((ArrayList)playerinfos[i])[5];
			data.photonId = (int)((ArrayList)playerinfos[i])[6];
			data.map = (int)( (ArrayList)playerinfos[i])[7];
			data.playerTeam = (Team)( (int)( (ArrayList)playerinfos[i] )[8] );
			data.playerItemIndex = (int)( (ArrayList)playerinfos[i] )[9];
			data.level = (int)( (ArrayList)playerinfos[i] )[11];
			data.skill1 = (SkillType)( (int)( (ArrayList)playerinfos[i] )[12] );
			data.skill2 = (SkillType)( (int)( (ArrayList)playerinfos[i] )[13] );
			data.skill3 = (SkillType)( (int)( (ArrayList)playerinfos[i] )[14] );
			listRoomItem[i].Init (data); 

			if (data.photonId == PhotonNetwork.player.ID){
				selfRoomItem = listRoomItem[i];

				if (PhotonNetwork.isMasterClient)
				{
					currentMapIndex = data.map;
				}

			}

			// Any entry flagged as master sets the map index, so the master's chosen map wins over
			// the local player's.
			if (data.isRoomMaster){
				currentMapIndex = data.map;
			}


		}

		// setMasterRoom sets changeRoomMaster, which makes the master client skip the map sync
		// below.
		if (PhotonNetwork.isMasterClient)
		{
			setMasterRoom ();
		}

		if(!PhotonNetwork.isMasterClient){
			isInitMap = false;
		}

		if (!changeRoomMaster && !isInitMap)
		{
			// 交换房主修改地图，其他玩家跟着修改地图
			if(currentMapIndex != -1){
				Debug.Log("qie huan le di tu ");
				currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/" + GamePlayData.GetInstance().mapIndexsTeam[currentMapIndex]).GetComponent<SpriteRenderer>().sprite;
				currentmapNameText.text = GamePlayData.GetInstance().mapsTeam[GamePlayData.GetInstance().mapIndexsTeam[currentMapIndex]];
				isInitMap = false;
				MapScrollView.SetActive (false);
				mapScrollViewBG.SetActive (false);
			
				if (currentMapIndex != -1)
				{
					currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/" + GamePlayData.GetInstance().mapIndexsTeam[currentMapIndex]).GetComponent<SpriteRenderer>().sprite;
					currentmapNameText.text = GamePlayData.GetInstance().mapsTeam[GamePlayData.GetInstance().mapIndexsTeam[currentMapIndex]];
					PhotonPlayer player = PhotonNetwork.player;
					Hashtable addProperties = new Hashtable();
					// Saves the followed map in the local player's "map" property.
					addProperties.Add("map" , currentMapIndex);
					player.SetCustomProperties( addProperties , null , false );
				}
				else
				{
					currentmapNameText.text = "随机";
					currentMapIndex = UnityEngine.Random.Range(0,GamePlayData.GetInstance().mapIndexsTeam.Count);
					currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
				}

				// Highlights only the picker item whose id equals the followed index.
				for(int i = 0 ;i < mapContent.transform.childCount ; i++){
					if( mapContent.transform.GetChild(i).GetComponent<MapItem>().mapId == currentMapIndex){
						mapContent.transform.GetChild(i).GetComponent<MapItem>().showSelect();
					}else{
						mapContent.transform.GetChild(i).GetComponent<MapItem>().hideSelect();
					}
				}
			}
			else
			{
				// The random entry is resolved to a concrete index, while the label stays random.
				// With 3 maps, Range(0, 3) gives 0, 1 or 2.
				currentMapIndex = UnityEngine.Random.Range(0,GamePlayData.GetInstance().mapIndexsTeam.Count);
				currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
				currentmapNameText.text = "随机";
			}
		}

		this.playerinfos = playerinfos;
		// Stops at the first player who is not ready. For an empty list it stays true, but the
		// count check below still blocks the start.
		bool isAllReady = true;
		for (int i = 0; i < playerinfos.Count; i++)
		{
			isAllReady = (bool)((ArrayList)playerinfos[i])[3];
			if (!isAllReady)
			{
				break;
			}
		}
		// With two or more players, the hint shows only if someone is not ready. With one or none,
		// the hint reports too few players.
		if(playerinfos.Count > 1){
			Hint.enabled = false;
			
			if(!isAllReady){
				Hint.text = "有玩家尚未准备";
				Hint.enabled = true;
			}else{
				Hint.enabled = false;
			}
		}
		else
		{
			Hint.text = "玩家人数不足两人";
			Hint.enabled = true;
		}
		
		if(isAllReady && playerinfos.Count > 1){
			startGameBtn.GetComponent<Image> ().sprite = StartBtn;
		}else{
			startGameBtn.GetComponent<Image> ().sprite = unStartBtn;
		}
		roomItemParent.SetActive (true);
		// The join notice is posted after the slots are filled.
		roomPlayerChange (playerCount, playerinfos);
		changeRoomMaster = false;
	}

	/// <summary>
	/// Posts a "joined the room" row for the player whose Photon id (field 6) is first in
	/// changPlayerIDs. That id is removed even if no entry matches, so changPlayerIDs must be
	/// non-empty whenever addPlayer is true.
	/// </summary>
	private void roomPlayerChange(int playerCount, ArrayList playerinfos){

		if (addPlayer)
		{
			addPlayer = false;
			foreach (ArrayList info in playerinfos)
			{
				if ((int)info[6] == changPlayerIDs[0])
				{
					Debug.Log ((string)info[1]);
					GameObject chatObject = UIResourceManager.GetInstance ().getSystemChatItem ();
					GameObject chat = GameObject.Instantiate (chatObject) as GameObject; // 先生成一个对象，再继续加入
					chat.transform.SetParent (chatGameObject.transform, false);
					chatNum++;
					gridLayout.constraintCount = chatNum;
					// Height is (cell + spacing) × rows + 62. With a cell of 40, spacing of 10 and
					// 3 rows, that is 212. The y offset is that height minus the parent's height,
					// for example 212 − 150 = 62.
					chatGameObject.GetComponent<RectTransform> ().sizeDelta = new Vector2 (chatGameObject.GetComponent<RectTransform> ().sizeDelta.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62);
					chatGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(chatGameObject.GetComponent<RectTransform>().anchoredPosition.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount + 62 - ((RectTransform)chatGameObject.transform.parent).GetComponent<RectTransform>().sizeDelta.y);

					chat.transform.FindChild ("Info").GetComponent<Text> ().text = (string)info [1] + "加入了房间";
					// 出现提示，某某玩家加入了游戏
				}
			}
			changPlayerIDs.RemoveAt (0);
		}
	}

	/// <summary>
	/// Besides showing the start button, this sets changeRoomMaster, so the next
	/// showRoomOtherPlayer skips the map sync.
	/// </summary>
	public void setMasterRoom(){
		// 显示开始按钮
		startGameBtn.SetActive(true);
		prePareBtn.SetActive(false);
		quitPrePareBtn.SetActive(false);
		changeRoomMaster = true;
	}

	public void setNomalRoom(){
		// 显示准备按钮
		startGameBtn.SetActive(false);
		prePareBtn.SetActive(true);
		quitPrePareBtn.SetActive(false);
	}

	/// <summary>
	/// Applies a map picked in the picker. For id -1, currentMapIndex gets a random concrete index,
	/// but the "map" property is still sent as -1. The room also gets a random value in [0, 99999)
	/// under "random", and the matching item is highlighted.
	/// </summary>
	public void chooseMapFinish(int mapId, string mapName)
	{
		isInitMap = false;
		
		
		foreach (RoomItem item in listRoomItem)
		{
			item.CloseChoseeMapAnim();
		}
		
		currentMapIndex = mapId;
		MapScrollView.SetActive(false);
		mapScrollViewBG.SetActive (false);
		if (mapId != -1)
		{
			currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/" + mapName).GetComponent<SpriteRenderer>().sprite;
			// For any map other than the random entry, mapName is the sprite name under MiniMap
			// and the key into mapsTeam.
			currentmapNameText.text = GamePlayData.GetInstance().mapsTeam[mapName];
		}
		else
		{
			currentmapNameText.text = "随机";
			currentMapIndex = UnityEngine.Random.Range(0,GamePlayData.GetInstance().mapIndexsTeam.Count);
			currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
		}
		PhotonPlayer player = PhotonNetwork.player;
		Hashtable addProperties = new Hashtable();
		addProperties.Add("map" , mapId);
		player.SetCustomProperties( addProperties , null , false );
		
		Room room = PhotonNetwork.room;
		addProperties = new Hashtable ();
		addProperties.Add("random" , UnityEngine.Random.Range(0,99999));
		room.SetCustomProperties (addProperties , null , false );
		for(int i = 0 ;i < mapContent.transform.childCount ; i++){
				if( mapContent.transform.GetChild(i).GetComponent<MapItem>().mapId == mapId){
					mapContent.transform.GetChild(i).GetComponent<MapItem>().showSelect();
				}else{
					mapContent.transform.GetChild(i).GetComponent<MapItem>().hideSelect();
				}
		}
	}

	/// <summary>
	/// Unity runs this after Awake, so the UI references are already set. It shows the random entry
	/// again, clears the highlight on every item except child 0 (the random entry), and removes all
	/// chat rows.
	/// </summary>
	void OnEnable ()
	{
		cleanData ();
		isInitMap = true;
		currentMapIndex = -1;
		currentmapNameText.text = "随机";
		currentmapImage.sprite = Resources.Load<GameObject>("MiniMap/mapTemp").GetComponent<SpriteRenderer>().sprite;
		for(int i = 0 ;i < mapContent.transform.childCount ; i++){
			if(i != 0){
				mapContent.transform.GetChild(i).GetComponent<MapItem>().hideSelect();
			}
		}
		MapScrollView.SetActive(false);
		mapScrollViewBG.SetActive(false);

		for (int i = chatGameObject.transform.childCount - 1; i >= 0; i--)
		{
			GameObject.DestroyImmediate (chatGameObject.transform.GetChild (i).gameObject);
		}

		chatNum = 0;
	}

	/// <summary>
	/// Closes the picker and the slot animations only if the picker is open, then clears the chat
	/// rows.
	/// </summary>
	void OnDisable ()
	{
		if (MapScrollView.activeSelf)
		{
			foreach (RoomItem item in listRoomItem)
			{
				item.CloseChoseeMapAnim ();
			}
			MapScrollView.SetActive(false);
		}
		for (int i = chatGameObject.transform.childCount - 1; i >= 0; i--)
		{
			GameObject.DestroyImmediate (chatGameObject.transform.GetChild (i).gameObject);
		}

		chatNum = 0;
	}



	#region OnClick
	/// <summary>
	/// Only opens the confirmation panel. RealQuitRoom performs the actual leave.
	/// </summary>
	void OnClickQuitRoomBtn ()
	{
		// 弹出退出房间避免误操作，退出确认框
		Matching.instance.SetQuitRoomTipsPanel (true);
	}

	/// <summary>
	/// Needs selfRoomItem, so a player list must have arrived first. It sets "isready" to true on
	/// the local player and writes a random value to the room's "random" property.
	/// </summary>
	void OnClickPrePare ()
	{
			selfRoomItem.IsPrePared = true;
			prePareBtn.gameObject.SetActive(false);
			quitPrePareBtn.gameObject.SetActive(true);

			PhotonPlayer player = PhotonNetwork.player;
			Hashtable addProperties = new Hashtable();
			addProperties.Add("isready" , true);
			player.SetCustomProperties( addProperties , null , false );
			Room room = PhotonNetwork.room;
			addProperties = new Hashtable();
			addProperties.Add("random" , UnityEngine.Random.Range(0,99999) );
			room.SetCustomProperties( addProperties , null , false );
	}

	void OnClickQuitPrePare()
	{
		selfRoomItem.IsPrePared = false;
		prePareBtn.gameObject.SetActive(true);
		quitPrePareBtn.gameObject.SetActive(false);

		PhotonPlayer player = PhotonNetwork.player;
		Hashtable addProperties = new Hashtable();
		addProperties.Add("isready" , false);
		player.SetCustomProperties( addProperties , null , false );
		Room room = PhotonNetwork.room;
		addProperties = new Hashtable();
		addProperties.Add("random" , UnityEngine.Random.Range(0,99999) );
		room.SetCustomProperties( addProperties , null , false );
	}

	/// <summary>
	/// Checks the stored playerinfos instead of asking the server. Start needs two or more players
	/// and all of them ready. A random map is resolved to a concrete index, the game starts with
	/// that map's mapIndexsTeam name, and the button is disabled against a second press.
	/// </summary>
	void OnClickStartGame ()
	{

		
		
		Matching.instance.SetQuitRoomTipsPanel (false);
		//是否所有玩家都已准备
		bool isAllReady = false;
		for (int i1 = 0; i1 < playerinfos.Count; i1++)
		{
			isAllReady = (bool)((ArrayList)playerinfos[i1])[3];
			if (!isAllReady)
			{
				Hint.text = "有玩家尚未准备";
				break;
			}
		}

		if(isAllReady && playerinfos.Count > 1){
			if(currentMapIndex == -1){
				currentMapIndex = UnityEngine.Random.Range(0,GamePlayData.GetInstance().mapIndexsTeam.Count);
				Debug.LogError(GamePlayData.GetInstance().mapIndexsTeam[GamePlayData.GetInstance().mapIndexsTeam.Count - 1]);
			}
			PhotonNetworkManager.startFriendHuntGame(GamePlayData.GetInstance().mapIndexsTeam[currentMapIndex]);
			startGameBtn.GetComponent<Button>().enabled = false;
		}else{
			if(playerinfos.Count <= 1){
				Hint.text = "当前玩家不足两人";
			}
			return;
		}

		// Only the room master writes the generated hunt room properties. In huntFriend mode the
		// room is then closed.
		if (IsRoomMaster)
		{
			PhotonNetwork.room.SetCustomProperties(LoadingOnce.pnmpbInstance.GenerateCustomRoomProperties(GameMode.hunt), null, false);
			
		}
		if(GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend){
			PhotonNetwork.room.IsOpen = false;
		}
	}

	/// <summary>
	/// The getter returns the stored flag. The setter switches to master buttons whenever this
	/// client is the Photon master, whatever value is given.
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
				startGameBtn.SetActive (true);
				prePareBtn.SetActive (false);
				quitPrePareBtn.SetActive (false);
			}
		}
	}

	#endregion

	void OnChangeString (string content)
	{
		if (content.Length >= 20)
		{
			return;
		}
	}

	/// <summary>
	/// Clears the master flag, leaves the Photon room, leaves the chat room for friendHuntRoomId,
	/// and marks the player as out of the room.
	/// </summary>
	public void RealQuitRoom ()
	{
		isRoomMaster = false;
		Matching.instance.SetClosedBtnState ();
		PhotonNetworkManager.leaveRoom ();
		quitChatRoom();
		GamePlayData.GetInstance ().IsInRoom = false;
	}

	public void initChatRoom(){
		KFSocketIOManager.getInstance().joinChatRoom(PhotonNetworkManager.friendHuntRoomId);
	}

	public void quitChatRoom(){
		KFSocketIOManager.getInstance().leaveChatRoom(PhotonNetworkManager.friendHuntRoomId);
	}

	/// <summary>
	/// Adds a chat row. The sender is matched by field 0 of playerinfos, not by Photon id. A
	/// message from the local PlayerID gets the self background. Names longer than 6 characters are
	/// cut, so an 8-character name shows only its first 6 characters.
	/// </summary>
	public void recevicerChat(string msg,int playerId){
		Debug.Log("recevicerChatrecevicerChatrecevicerChatrecevicerChat");
		GameObject chatObject = UIResourceManager.GetInstance().getChatItem();
		GameObject chat = GameObject.Instantiate(chatObject) as GameObject;// 先生成一个对象，再继续加入
		chat.transform.SetParent(chatGameObject.transform,false);
		chatNum++;
		gridLayout.constraintCount = chatNum;
		// Unlike join notices, this height has no extra 62, and the offset is measured against the
		// grandparent's height.
		chatGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(chatGameObject.GetComponent<RectTransform>().sizeDelta.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount);
		chatGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(chatGameObject.GetComponent<RectTransform>().anchoredPosition.x, (gridLayout.cellSize.y + gridLayout.spacing.y) * gridLayout.constraintCount - ((RectTransform)chatGameObject.transform.parent.parent).GetComponent<RectTransform>().sizeDelta.y);

		if(playerId == GamePlayData.GetInstance().PlayerID){
			chat.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG").GetComponent<Image>().sprite = UIResourceManager.GetInstance().getSelfChatItem();
			
		}

		chat.transform.FindChild("ContrtText/PlayerName/ChatInfo/ChatBG/ChatText").GetComponent<Text>().text = msg;

		
		foreach( ArrayList info in playerinfos){
			int id = (int)info[0];
			if(id == playerId){
				string country = (string)info[4];			
				string name = (string)info[1];

				chat.transform.FindChild("ContrtText").GetComponent<Text>().text = country;
				if(name.Length > 6){
					chat.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().text = name.Substring(0,6);
				}else{
					chat.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().text = name;
				}
				chat.transform.FindChild("ContrtText/PlayerName").GetComponent<Text>().color = new Color(175f/255f,241f/255f,0);
				chat.transform.FindChild("ContrtText").GetComponent<Text>().color = new Color(175f/255f,241f/255f,0);
                // A country missing from the ensign dictionary falls back to the default key. Only
                // that key loads a flag, so rows for other countries keep the prefab's image.
                if (!GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
                {
                    country = "中国";
                }
                if ("中国".Equals(country)){
					chat.transform.FindChild("ContryImage").GetComponent<Image>().sprite = Resources.Load<GameObject>("Game/ensign/" + GamePlayData.GetInstance().getEnsignDict()[country]).GetComponent<SpriteRenderer>().sprite;
				
				}
			}
		}
	}

	/// <summary>
	/// Clears every slot in listRoomItem. An empty list does nothing.
	/// </summary>
	public void cleanData(){
		foreach(RoomItem item in listRoomItem){
			item.ClearAllThing();
		}
	}

}
