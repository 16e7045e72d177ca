/*
 * Handles one prop box object in a networked game. It reads the current game mode's prop table and
 * settings, sends prop use and box contact requests through PhotonNetworkManager, and applies a
 * prop's effects once its use is confirmed. It also runs two countdowns on the same canvas and
 * slider: opening the box and activating a death stone. Both tick through InvokeRepeating every
 * 0.1 seconds and share currentCountTime and photonId. Awake must fill the tables and Start must
 * find the UI children before usePropSuccess or either countdown can run.
 */
using Peekaboo;
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Clone uses MemberwiseClone, so a clone is a shallow copy and shares the same targetPlayer list
/// and config dictionaries as its source.
/// </summary>
public class Prop : MonoBehaviour,ICloneable {
	
    /// <summary>
    /// openPropBox reads this value from the touched collider's Prop and sends it to contactProp
    /// together with that box's tile position.
    /// </summary>
    public int index = 0;
	public PropType propType;

	//随机道具表
	PropData prop;
	int propCount;
	Text CountTime;
	float currentCountTime;
	GameObject canvas;
	Slider slider;
	string propName;
	/// <summary>
	/// CanOpenBox sets this to true. The open countdown ending or levealPropBox sets it back to
	/// false, and while it is true openPropBox sends nothing.
	/// </summary>
	public bool isOpening = false;
	/// <summary>
	/// Holds the player who is opening the box or activating the death stone. levealPropBox also
	/// treats the default of 0 as "no opener recorded".
	/// </summary>
	public int  photonId;
    private bool isActiviteDeathStone;
    /// <summary>
    /// Rebuilt on every usePropSuccess call. SlowPotionOver, playerReduceHp and cancelHide then act
    /// on whatever list the last call left here.
    /// </summary>
    private List<Player> targetPlayer = new List<Player>();
    GameMode gameMode;
    float openBoxTime;
    Dictionary<int, PropData> propData;
    private GameData gameData;

    /// <summary>
    /// The mode is read once here, so the prop table and game data stay those of the mode that was
    /// active when the object woke.
    /// </summary>
    private void Awake()
    {
        gameMode = GamePlayData.GetInstance().GetGameMode();
        propData = GamePlayData.GetInstance().propData[gameMode];
        gameData = GamePlayData.GetInstance().gameData[gameMode];
        openBoxTime = gameData.OpenBoxTime;
    }

    void Start ()
	{
		CountTime = transform.FindChild ("Canvas/CountTime").GetComponent<Text> ();
		canvas = transform.FindChild ("Canvas").gameObject;
		slider = transform.FindChild ("Canvas/HPBar/Slider").GetComponent<Slider> ();
		// The canvas stays hidden until CanOpenBox or ActiviteDeathStone starts a countdown.
		canvas.SetActive (false);

	 }

    ///<summary>
    ///对象的浅表副本
    ///</summary> 
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    //使用道具
    public void useProp(PropType prop,int eatPlayerId)
    {
        // Type 2 props count as manual props and are checked with getManualProp, while all other
        // types are checked with getProp. The request is forwarded only if the player holds a
        // prop, and this method changes no local state.
        if(propData[(int)prop].type == 2)
        {
            if(PlayerManager.getInstance().GetPlayerForPhotonId(eatPlayerId).getManualProp() != null)
            {
                PhotonNetworkManager.useProp(prop, eatPlayerId);
            }
        }
        else if(PlayerManager.getInstance().GetPlayerForPhotonId(eatPlayerId).getProp() != null)
        {
            PhotonNetworkManager.useProp(prop, eatPlayerId);
        }
    }

     public void usePropSuccess(Player usePlayer,int propParm,PropType propType)
    {
        // The list is reused across calls, so without this clear the targets from earlier uses
        // would pile up.
        targetPlayer.Clear();
        prop = propData[(int)propType];
        /// 2增加/诅咒给所有对手
        /// 1增加/诅咒给自己
        /// 3增加/诅咒给队友
        /// 4增加/诅咒给所有人
        if (propData[(int)propType].target == 2) //增加/诅咒给所有敌人
        {
            // Code 2 picks every player whose photon id differs from the user's, whatever their
            // team.
            foreach(KeyValuePair<int,Player> item in PlayerManager.getInstance().getPlayers())
            {
                if(item.Value.getPhotonPlayerId() != usePlayer.getPhotonPlayerId())
                {
                    targetPlayer.Add(item.Value);
                }
            }
        }
        else if (propData[(int)propType].target == 1)//增加/诅咒给自己
        {
            targetPlayer.Add(usePlayer);
        }
        else if (propData[(int)propType].target == 3) //增加/诅咒给队友
        {
            foreach (KeyValuePair<int, Player> item in PlayerManager.getInstance().getPlayers())
            {
                // The user is on their own team, so code 3 also includes the user.
                if (item.Value.getPlayerTeam() == usePlayer.getPlayerTeam())
                {
                    targetPlayer.Add(item.Value);
                }
            }
        }
        else if (propData[(int)propType].target == 4) //增加/诅咒给所有人
        {
        }
        else if (propData[(int)propType].target == 5) //增加/诅咒给所有队友
        {
			foreach (KeyValuePair<int, Player> item in PlayerManager.getInstance().getPlayers())
			{
				if (item.Value.getPlayerTeam() == usePlayer.getPlayerTeam())
				{
					targetPlayer.Add(item.Value);
				}
			}

		}
		else if (propData[(int)propType].target == 6)//增加/诅咒给所有敌人
		{
            // Code 6 keeps only players on other teams. Code 4 adds nobody, so every per-player
            // loop below does nothing for it.
            foreach (KeyValuePair<int, Player> item in PlayerManager.getInstance().getPlayers())
            {
				if( item.Value.getPlayerTeam() != usePlayer.getPlayerTeam())
				{
                    targetPlayer.Add(item.Value);
				}
            }

		}
		//伪装道具例子
		GameObject obj = null;
		if(propData[(int)propType].type == 2)
		{
			// Only type 2 props load a prefab, named by the table's itemName. Resources.Load
			// returns null when no such resource exists, and the null check skips that case.
			obj = (GameObject)Resources.Load("Game/Prop/"+prop.itemName);
			if(obj != null)
			{
				obj.transform.localScale = new Vector3(1.19047618f, 1.19047618f, 1.19047618f);
				obj.transform.position = usePlayer.transform.position;
			}
		}
        switch (propType)
        {
            case PropType.SpeedUp:
                foreach (Player player in targetPlayer)
                {
                    // Players flagged isDownZero are skipped and get neither the boost nor the
                    // hint.
                    if(!player.isDownZero)
                    {
                        player.useSpeedUp(prop);
                        player.showHintHub(propData[1], "速度增加");
                    }
                }
                break;
            case PropType.LifeforcePotion:
                foreach (Player player in targetPlayer)
                {
                    player.showHintHub(propData[2], "生命增加");
                }
                break;
            case PropType.EnergyPotion:
                foreach (Player player in targetPlayer)
                {
                    player.setEnergy(player.getEnergy() + prop.value1);
                    // The cap is MaxEnergy plus the role's addInitalEnergy at its level. For
                    // example, with a cap of 100 + 20, energy 110 and value1 15, the sum 125 is
                    // clamped to 120.
                    if (player.getEnergy() >= gameData.MaxEnergy + GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID].addInitalEnergy[player.getPlayerInfo().selectedRoleLevel])
                    {
                        player.setEnergy(GamePlayData.GetInstance().gameData[gameMode].MaxEnergy + GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID].addInitalEnergy[player.getPlayerInfo().selectedRoleLevel]);
                    }
                    player.showHintHub(propData[3], "能量增加");
                }
                break;
            case PropType.PoisonPotion:
                // Applies the poison effect through playerReduceHp, using the target list built
                // above.
                playerReduceHp();
                break;
            case PropType.BlindPotion:
                foreach (Player player in targetPlayer)
                {
					// Dead targets are skipped, but the user still gets the hint after the loop
					// even when the user is not a target.
					if(player.isDie)
					{
						continue;
					}
					player.showHintHub(propData[5], "视野诅咒");
                    player.openBlindPotion(propData[5]);
                    
                }
				usePlayer.showHintHub(propData[5], "视野诅咒");
				break;
            case PropType.Polymorph:
                foreach (Player player in targetPlayer)
                {
                    player.transformation(propData[6],propParm);
                }
                break;
            case PropType.SlowPotion:
                foreach (Player player in targetPlayer)
                {
					if(player.isDie)
					{
						continue;
					}
					player.SlowPotion(prop);
                    player.showHintHub(propData[7], "速度下降");
					//for reduct speed effect
					player.showReductEffect(propData[(int)propType].value2);
					player.showBuffReduct(propData[7].value2);
                }
				usePlayer.showHintHub(propData[7], "速度下降");
				break;
            case PropType.banana:
                // The user's tile is converted back to a world position, so the prop lands on that
                // tile's position instead of the player's exact spot. The instantiation data
                // carries the prop type and the user's photon id.
                MapUtils.MapPos map = MapUtils.calculatePlayerTiledMapPosition(usePlayer);
                Vector3 vector = MapUtils.convertTiledMapPos2WorldPos(map);
                GameObject bananaPropObj = PhotonNetwork.Instantiate("Game/Prop/" + prop.itemName, new Vector3(vector.x, vector.y, -1), new Quaternion(), 0, new object[] { (int)PropType.banana, usePlayer.getPhotonPlayerId() });
				bananaPropObj.GetComponent<ManualProp>().propType = PropType.banana;
				bananaPropObj.GetComponent<ManualProp>().usePlayer = usePlayer;
				// Sorting order is the row-major tile index x + y * width. For example, tile (3,
				// 5) on a map 20 wide gets 3 + 5 * 20 = 103, so props on higher rows draw above
				// those on lower rows.
				int bananaSortingOrder = (int)(map.x + map.y * MapUtils.getMapData().width);
				bananaPropObj.GetComponent<SpriteRenderer>().sortingOrder = bananaSortingOrder;

                break;
            case PropType.Bomb:
                // Same tile snapping and sorting order as the banana case, using the bomb prefab.
                MapUtils.MapPos map1 = MapUtils.calculatePlayerTiledMapPosition(usePlayer);
                Vector3 vector1 = MapUtils.convertTiledMapPos2WorldPos(map1);
                GameObject bombPropObj = PhotonNetwork.Instantiate("Game/Prop/" + prop.itemName, new Vector3(vector1.x, vector1.y, -1), new Quaternion(), 0, new object[] { (int)PropType.Bomb, usePlayer.getPhotonPlayerId() });
				bombPropObj.GetComponent<ManualProp>().propType = PropType.Bomb;
				bombPropObj.GetComponent<ManualProp>().usePlayer = usePlayer;
				int sortingOrder = (int)(map1.x + map1.y * MapUtils.getMapData().width);
				bombPropObj.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
				break;
            case PropType.Cobweb:
                // Same tile snapping and sorting order as the banana case, using the cobweb
                // prefab.
                MapUtils.MapPos map2 = MapUtils.calculatePlayerTiledMapPosition(usePlayer);
                Vector3 vector2 = MapUtils.convertTiledMapPos2WorldPos(map2);
                GameObject cobwebPropObj = PhotonNetwork.Instantiate("Game/Prop/" + prop.itemName, new Vector3(vector2.x, vector2.y, -1), new Quaternion(), 0, new object[] { (int)PropType.Cobweb, usePlayer.getPhotonPlayerId() });
				cobwebPropObj.GetComponent<ManualProp>().propType = PropType.Cobweb;
				cobwebPropObj.GetComponent<ManualProp>().usePlayer = usePlayer;
				int cobwebSortingOrder = (int)(map2.x + map2.y * MapUtils.getMapData().width);
				cobwebPropObj.GetComponent<SpriteRenderer>().sortingOrder = cobwebSortingOrder;
				break;
            case PropType.InvisblePotion:
                foreach(Player player in targetPlayer)
                {
				}
                break;
            case PropType.OracleElixir:
                break;
            case PropType.ReversalPotion:
                foreach (Player player in targetPlayer)
                {
					if (player.isDie)
					{
						continue;
					}
					player.showHintHub(propData[13], "方向诅咒");
                    player.setDirOpposite(propData[13]);
					player.showReductEffect(propData[(int)propType].value2);
					player.showBuffReversalPotion(propData[13].value2);
				}
				usePlayer.showHintHub(propData[13], "方向诅咒");
				break;
        }
        // Runs after the switch for every prop type, including the cases that apply no effect.
        usePlayer.removeProp(prop);
		
	}
    void cancelHide()
    {
		foreach (Player player in targetPlayer)
		{
			player.isHide = false;
			Invoke("cancelHide", prop.value2);
		}
	}

	/// <summary>
	/// Photon ids of 1000 or more get GuidanceAIFastSpeed while guidance is needed. Every other
	/// target returns to the mode's normal fast speed.
	/// </summary>
	void SlowPotionOver()
	{
        foreach(Player player in targetPlayer)
        {
            if (player.getPhotonPlayerId() >= 1000 && GamePlayData.GetInstance().IsNeedGuidanced)
            {
                player.setSpeed(GamePlayData.GetInstance().gameData[gameMode].GuidanceAIFastSpeed);
            }
            else
            {
				player.setSpeed(GamePlayData.GetInstance().gameData[gameMode].getFastSpeed());
            }
        }

	}
    void playerReduceHp()
    {
		// Unlike the blind, slow and reversal cases, this loop does not skip dead players.
		foreach (Player player in targetPlayer)
		{
			player.showHintHub(propData[4], "生命下降");
			player.showBuffPoisonPotion(propData[4].value2);
		}
	}

//炸弹道具
	void boom()
    {
        foreach (Player player in targetPlayer)
        {
        }
    }

	/// <summary>
	/// 判断打开道具箱
	/// </summary>
	/// <param name="photonId"></param>
	/// <param name="other"></param>
	/// <param name="playerGo"></param>
	public void openPropBox(int photonId, Collider2D other, GameObject playerGo)
	{
		// Only the client that owns the player sends the contact, so each touch produces a single
		// request. isOpening blocks new requests while a countdown is running.
		if (isOpening == false && playerGo.transform.GetComponent<PhotonView>().photonView.isMine)
		{
					PhotonNetworkManager.contactProp(photonId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position), other.GetComponent<Prop>().index);
		}
	}

	public void CanOpenBox(int photonId)
	{
		isOpening = true;
		PlayerInfo playerInfo = null;
        // The player must be registered and still have a live GameObject. Otherwise playerInfo
        // stays null and the method returns before showing anything.
        if (PlayerManager.getInstance().getPlayers() != null && PlayerManager.getInstance().getPlayers().ContainsKey(photonId) && PlayerManager.getInstance().getPlayers()[photonId].gameObject != null)
		{
			playerInfo = (PlayerManager.getInstance().getPlayers()[photonId]).getPlayerInfo();
		}
		if (playerInfo == null)
		{
			return;
		}
		this.photonId = photonId;
		canvas.SetActive(true);
		if (photonId == PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId())
		{
			// The fill sprite shows whether the local player or someone else is opening the box.
			transform.FindChild("Canvas/HPBar/Slider/Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.selfOpenBoxFill;
		}
		else
		{
			transform.FindChild("Canvas/HPBar/Slider/Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.oppositeOpenBoxFill;
		}
		// The duration is OpenBoxTime minus the role's openBoxTimeReduct at its level. For
		// example, 3.0 − 0.5 gives 2.5 seconds, which is about 25 ticks.
		currentCountTime = (gameData.OpenBoxTime - GamePlayData.GetInstance().AllRoleInfoDic[playerInfo.selectedPlayerID].openBoxTimeReduct[playerInfo.selectedRoleLevel]);

		CountTime.text = currentCountTime + "";

		// The first tick comes 0.1 seconds after the call, and later ticks follow every 0.1
		// seconds.
		InvokeRepeating("openBoxCountTime", 0.1f, 0.1f);

    }

	void openBoxCountTime()
	{
		
		CountTime.enabled = false;
		currentCountTime = currentCountTime - 0.1f;
		// Progress is 1 minus remaining over total, with the total worked out again from the same
		// tables. For example, with a total of 2.5 and 2.0 left after five ticks, the slider shows
		// 0.2.
		slider.value = 1 - (currentCountTime / (GamePlayData.GetInstance().gameData[gameMode].OpenBoxTime - GamePlayData.GetInstance().AllRoleInfoDic[PlayerManager.getInstance().GetPlayerForPhotonId(photonId).getPlayerInfo().selectedPlayerID].openBoxTimeReduct[PlayerManager.getInstance().GetPlayerForPhotonId(photonId).getPlayerInfo().selectedRoleLevel]));
		if (currentCountTime <= 0)
		{
			slider.value = 0;
			// CancelInvoke with no arguments stops every Invoke on this component, including a
			// death stone countdown running at the same time.
			CancelInvoke();
			isOpening = false;
			canvas.SetActive(false);
		}
	}

	/// <summary>
	/// The reset only happens when the leaving player is the recorded opener, or when no opener was
	/// ever recorded (photonId still 0).
	/// </summary>
	public void levealPropBox(int photonId)
	{
        //只有中途停止开启道具箱的才取消Invoke
		if (photonId == this.photonId || this.photonId == 0)
		{
			canvas.SetActive(false);
			slider.value = 0;
			CancelInvoke();
			isOpening = false;
		}
	}

    public void ActiviteDeathStone(int photonId)
    {
        // Calls made while a death stone countdown is running are ignored. This flag is separate
        // from isOpening, but the two countdowns share the canvas, slider and currentCountTime.
        if(!isActiviteDeathStone)
        {
            isActiviteDeathStone = true;
            canvas.SetActive(true);
            currentCountTime = gameData.RebornTime;
            CountTime.text = currentCountTime + "";
            InvokeRepeating("ActiviteDeathStoneCountTime", 0.1f, 0.1f);
            this.photonId = photonId;
        }
    }

    void ActiviteDeathStoneCountTime()
    {
        CountTime.enabled = false;
        currentCountTime = currentCountTime - 0.1f;
        // For example, with a RebornTime of 5 and 4 left after ten ticks, the slider shows 0.2.
        slider.value = 1 - (currentCountTime / gameData.RebornTime);
        if (currentCountTime <= 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            CancelInvoke();
            isActiviteDeathStone = false;
        }
    }

    public void LeaveActiviteDeathStone(int photonId)
    {
        //只有中途停止开启道具箱的才取消Invoke
        if (photonId == this.photonId)
        {
            canvas.SetActive(false);
            slider.value = 0;
            CancelInvoke();
            isActiviteDeathStone = false;
        }
    }
}
