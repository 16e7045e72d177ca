/*
 * Syncs a player's position and horizontal facing over Photon, and builds the Player from its
 * Photon instantiation data. On the owning client, OnPhotonSerializeView calls SerializePlayer,
 * which writes a header byte of flag bits followed only by the fields that changed. Remote copies
 * decode those fields into m_correctPos and m_scaleX, and FixedUpdate moves toward that target,
 * mirrors the facing and switches between run and idle animations. OnPhotonInstantiate reads
 * instantiationData by index, using one layout for ids of 1000 and up (which the code treats as
 * AI) and another for lower ids. It then fills PlayerInfo, registers the player with PlayerManager
 * and sets speed, hp and energy by game mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ExitGames.Client.Photon;
using Peekaboo;
using Spine.Unity;

/// <summary>
/// Photon玩家数据传输的代码.
/// </summary>
public class PlayerPhotonViewObserver : Photon.MonoBehaviour
{
    /// <summary>
    /// Divisor for the tile width in FixedUpdate's snap distance. For example, a tile width of 42
    /// gives 42 / 84 * 2 = 1 unit.
    /// </summary>
    const float mapScalsize = 84f;
	/// <summary>
	/// Byte counts for the packet: a one-byte header, 4 bytes for the position (x and y as two
	/// shorts), and 8 bytes reserved for the scale field.
	/// </summary>
	const int m_headByteLen = 1;
	const byte m_posByteLen = 4;
	const byte m_scaleXByteLen = 8;

    /// <summary>
    /// Last position received from the owner; FixedUpdate eases a remote copy toward it.
    /// </summary>
    private Vector3 m_correctPos;
    /// <summary>
    /// Last position sent. SerializePlayer compares against it so the position goes out only when
    /// it has changed.
    /// </summary>
    private Vector3 m_prePos;

    private float m_scaleX;

    private float m_preScaleX;

    /// <summary>
    /// The child's starting local x scale, captured in Start. FixedUpdate flips its sign to mirror
    /// the child.
    /// </summary>
    private float m_Canval_local_x;

    private Transform m_playerLocalTransform = null;

    private SkeletonAnimation m_skeletonAnimation;

    private SkeletonAnimation m_skeletonAnimationGhost;

    private Player player;
    void Start()
    {
        player = gameObject.transform.GetComponent<Player>();
        // Expects the player to have at least one child; its local scale is mirrored with the
        // facing.
        m_playerLocalTransform = transform.GetChild(0).transform;
        m_skeletonAnimation = transform.GetComponent<SkeletonAnimation>();

        m_skeletonAnimationGhost = player.ghostHackSkeAnima;
        m_Canval_local_x = m_playerLocalTransform.localScale.x;

        m_skeletonAnimation.loop = true;
        m_skeletonAnimation.AnimationName = "daiji";

        // These are global PhotonNetwork settings, so every instance sets the same 20 sends per
        // second.
        PhotonNetwork.sendRate = 20;
        PhotonNetwork.sendRateOnSerialize = 20;
    }


    void FixedUpdate()

    {
        // Only remote copies are driven here; the owner moves itself and only sends data.
        if (!photonView.isMine)
        {
            // Any gap to the target larger than this small threshold counts as moving and plays
            // "pao". Otherwise the idle "daiji" plays, and the ghost keeps "daiji2" if it already
            // has it.
            if (Mathf.Abs(Vector2.Distance(transform.position, m_correctPos)) > 0.0011904762f)
            {
                m_skeletonAnimation.loop = true;
                m_skeletonAnimation.AnimationName = "pao";
                m_skeletonAnimationGhost.AnimationName = "pao";
            }
            else
            {
                m_skeletonAnimation.AnimationName = "daiji";

                if (m_skeletonAnimationGhost.AnimationName != "daiji2")
                {
                    m_skeletonAnimationGhost.AnimationName = "daiji";
                }
            }
            // Inside two scaled tile widths the copy eases by a factor of fixedDeltaTime * 10 per
            // step. With a step of 0.02 that is 0.2, covering a fifth of the remaining gap each
            // step. Larger gaps snap straight to the target.
            if (Vector2.Distance (transform.position, m_correctPos) < MapUtils.getMapData ().tilewidth / mapScalsize * 2) {
					transform.position = Vector3.Lerp(transform.position, m_correctPos, Time.fixedDeltaTime * 5f*4f/2);
			} else {
					transform.position = m_correctPos;
			}
            transform.localScale = new Vector3 (m_scaleX, transform.localScale.y, transform.localScale.z);
            // A negative root x scale mirrors its children, so the child is given the opposite
            // sign. This cancels the flip and leaves the child unmirrored.
            if (m_scaleX < 0)
            {
                m_playerLocalTransform.localScale = new Vector3(-m_Canval_local_x, m_playerLocalTransform.localScale.y, m_playerLocalTransform.localScale.z);
            }
            else {
                m_playerLocalTransform.localScale = new Vector3(m_Canval_local_x, m_playerLocalTransform.localScale.y, m_playerLocalTransform.localScale.z);
            }
		}
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // SerializePlayer returns a single byte when nothing changed, and the length check
            // below skips sending in that case.
            Byte[] bytes = SerializePlayer();
            if (bytes.Length > 1)
                stream.SendNext(bytes);
        }
        else
        {
            // The reader expects the byte array produced by SerializePlayer on the owner.
            Byte[] bytes = (Byte[])stream.ReceiveNext();
            DeserializePlayer(bytes);
        }
    }

    public virtual void OnPhotonInstantiate (PhotonMessageInfo info){
        player = gameObject.transform.GetComponent<Player>();
        player.setPlayerAI(new PlayerAI());
		// Index 0 of the instantiation data is the player id. The name is that id with a fixed
		// suffix appended.
		player.setPhotonPlayerId ((int)photonView.instantiationData [0]);
        int playerId = 0;
		player.setName((int)photonView.instantiationData[0]+ "sss");
		if (photonView.instantiationData != null && photonView.instantiationData.Length > 0) {
			playerId = (int)photonView.instantiationData [0];
			player.setPhotonPlayerId (playerId);
            player.gameObject.GetComponent<CircleCollider2D>().isTrigger = false;


        }
		// Only the owner's object with an id below 1000 becomes the local player with a solid
		// collider; every other player gets a trigger collider.
		if (photonView.isMine && playerId < 1000) {
			player.SetSelfPlayer ();
            player.gameObject.GetComponent<CircleCollider2D>().isTrigger = false;
        }
        else
        {
			player.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
        }

		// The object starts inactive; the survival and hunt branch below can switch it back on.
		gameObject.transform.gameObject.SetActive (false);

        if (player.getPhotonPlayerId() > 1000)
        {
			LoadingOnce.pnmpbInstance.isMasterCreateAI = true;
		}
		// The behavior tree starts off; for AI, AIDelayActive switches it on later on the master
		// client.
		gameObject.transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree> ().enabled = false;

        if (GamePlayData.GetInstance().allPlayerInfoDict != null)
        {
			foreach (KeyValuePair<int, object[]> items in GamePlayData.GetInstance().allPlayerInfoDict) {
				// For the dictionary entry matching this id, the local player reuses its own
				// stored info, takes the team from index 2 and skills from indices 4 to 6. Other
				// players are filled from the AI layout or from the entry's values.
				if (items.Key == playerId) {//匹配find到我家playerId.
					if (playerId == PhotonNetwork.player.ID) {
						player.setPlayerInfo (GamePlayData.GetInstance ().getPlayerInfo ());
                        Debug.Log((Team)(int)photonView.instantiationData[2] + "(Team)(int)photonView.instantiationData [2]");
                        player.setPlayerTeam((Team)(int)photonView.instantiationData[2]);
                        player.getPlayerInfo ().playerGameRoleSkills = new List<int> (3);
						player.getPlayerInfo ().playerGameRoleSkills.Add ((int)photonView.instantiationData[4]);
						player.getPlayerInfo ().playerGameRoleSkills.Add ((int)photonView.instantiationData[5]);
						player.getPlayerInfo ().playerGameRoleSkills.Add ((int)photonView.instantiationData[6]);

					} else {
						PlayerInfo pi = new PlayerInfo ();
						// AI layout: 2 name, 3 country, 4 region, 5 info id, 6 selected role id, 7
						// team, 8 to 10 skills, 11 role level, 12 ladder id, 13 ladder stars.
						if (playerId >= 1000) {
							pi.country = (string)photonView.instantiationData[3];
							pi.region = (string)photonView.instantiationData[4];
							pi.playerName = (string)photonView.instantiationData[2];
							pi.id = (int)photonView.instantiationData[5];
							pi.selectedPlayerID = (int)photonView.instantiationData[6];
                            Debug.Log((Team)(int)photonView.instantiationData[7] + " (Team)(int)photonView.instantiationData [7]");
                            player.setPlayerTeam((Team)(int)photonView.instantiationData[7]);
                            pi.playerGameRoleSkills = new List<int>(3);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[8]);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[9]);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[10]);

                            pi.selectedRoleLevel = (int)photonView.instantiationData[11];
                            pi.ladder_ID = (int)photonView.instantiationData[12];
                            pi.ladder_starNUm = (int)photonView.instantiationData[13];
                            //AI延迟激活
                            AIDelayActive(player);






                        } else {
							pi.country = (string)items.Value[0];
							pi.region = (string)items.Value[1];
							pi.playerName = (string)items.Value[2];
							// These dictionary values are strings. Convert.ToInt32 throws a
							// FormatException if one is not numeric.
							pi.id = Convert.ToInt32((string)items.Value[3]);
							pi.selectedPlayerID = Convert.ToInt32((string)items.Value[4]);

                            pi.playerGameRoleSkills = new List<int>(3);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[4]);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[5]);
							pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[6]);

                            pi.selectedRoleLevel = (int)photonView.instantiationData[7];
                            player.setPlayerTeam((Team)(int)photonView.instantiationData[2]);

                        }
						player.setPlayerInfo (pi);

					}
				}
			}
		}


		player.SetPhotonPlayerId(playerId);
		// Index 1 is the faction. The player must be registered here before the survival and hunt
		// loop below, which searches PlayerManager's players.
		PlayerManager.getInstance ().AddPlayer (player, (Faction)(int)photonView.instantiationData [1]);



        // In survival and hunt, builds a PlayerInfo for every dictionary entry. It applies one
        // only to the registered player whose id equals both value 5 of the entry and this
        // playerId.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.survival || GamePlayData.GetInstance().GetGameMode() == GameMode.hunt)            //一次性更新AI的信息
        {
			
			if (GamePlayData.GetInstance().allPlayerInfoDict!=null) {
				foreach (KeyValuePair<int, object[]> items in GamePlayData.GetInstance().allPlayerInfoDict) {
					PlayerInfo pi = new PlayerInfo ();
					pi.country = (string)items.Value [0];
					pi.region = (string)items.Value [1];
					pi.playerName = (string)items.Value [2];
					pi.id = Convert.ToInt32((string)items.Value[3]);
					pi.selectedPlayerID = Convert.ToInt32 ((string)items.Value [4]);
					pi.playerGameRoleSkills = new List<int> (3);
						
					// Human layout: 4 to 6 skills, 7 role level, 8 and 9 ladder id and stars.
					if (playerId < 1000) {
						pi.playerGameRoleSkills.Add ((int)photonView.instantiationData [4]);
						pi.playerGameRoleSkills.Add ((int)photonView.instantiationData [5]);
						pi.playerGameRoleSkills.Add ((int)photonView.instantiationData [6]);

                        pi.selectedRoleLevel = (int)photonView.instantiationData[7];

                        pi.ladder_ID = (int)photonView.instantiationData[8];
                        pi.ladder_starNUm = (int)photonView.instantiationData[9];

					}

					foreach (KeyValuePair<int, Player> items1 in PlayerManager.getInstance().getPlayers()) {
						if (items1.Value.getPhotonPlayerId () == Convert.ToInt32 ((string)items.Value [5])) {
							if (items1.Value.getPhotonPlayerId () == playerId) {
								items1.Value.setPlayerInfo (pi);
								items1.Value.initPlayerinfo ();
							}
						}

					}
				}
			}
		}


		// Runs after the blocks above, so its setPlayerInfo replaces any info set earlier for this
		// player.
		if (playerId >= 1000) {
			PlayerInfo pi = new PlayerInfo ();
			pi.country = (string)photonView.instantiationData[3];
			pi.region = (string)photonView.instantiationData[4];
			pi.playerName = (string)photonView.instantiationData[2];
			pi.id = (int)photonView.instantiationData[5];
			pi.selectedPlayerID = (int)photonView.instantiationData[6];


            player.setPlayerTeam((Team)(int)photonView.instantiationData[7]);
            pi.playerGameRoleSkills = new List<int> (3);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[8]);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[9]);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[10]);
            pi.selectedRoleLevel = (int)photonView.instantiationData[11];

			

            pi.ladder_ID = (int)photonView.instantiationData [12];
            pi.ladder_starNUm = (int)photonView.instantiationData[13];
						
            player.setPlayerInfo (pi);

            //AI延迟激活
            AIDelayActive(player);
        } else {
			// Human layout continues: 10 country, 11 region, 12 name, 13 info id, 14 selected role
			// id, and team at index 2.
			PlayerInfo pi = new PlayerInfo ();
			pi.country = (string)photonView.instantiationData [10];
			pi.region = (string)photonView.instantiationData [11];
			pi.playerName = (string)photonView.instantiationData [12];
			pi.id = (int)photonView.instantiationData [13];
			pi.selectedPlayerID = (int)photonView.instantiationData[14];
			pi.playerGameRoleSkills = new List<int> (3);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData[4]);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData [5]);
			pi.playerGameRoleSkills.Add ((int)photonView.instantiationData [6]);
            pi.selectedRoleLevel = (int)photonView.instantiationData[7];


            player.setPlayerTeam((Team)(int)photonView.instantiationData[2]);
            // The local player's team is also recorded on PlayerManager.
            if (playerId == PhotonNetwork.player.ID) PlayerManager.getInstance().SetGetSelfTeam = player.getPlayerTeam();
            player.setPlayerInfo (pi);
		}



		if ((GamePlayData.GetInstance().GetGameMode () == GameMode.survival)||GamePlayData.GetInstance().GetGameMode()==GameMode.hunt) {

			// In survival and hunt, pursuers stay inactive and the others are activated. AI with
			// an id of 1000 or more uses the guidance speed when IsNeedGuidanced is set.
			if (player.GetFaction ()==Faction.pursuer) {
				if (player.GetPhotonPlayerId()>= 1000 && GamePlayData.GetInstance().IsNeedGuidanced) {
					player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
				}
				else
				player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].getNormalSpeed ());
				player.gameObject.SetActive(false);
			} else {
                if (player.GetPhotonPlayerId()>= 1000 && GamePlayData.GetInstance().IsNeedGuidanced) {
					player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
				} else {
					player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].getNormalSpeed ());
				}
                player.gameObject.SetActive (true);
			}
			if (player.getPlayerInfo () != null) {
				// Starting hp is the mode's MaxHp plus the role's bonus at its level. For example,
				// MaxHp 100 and addInitalHp[2] = 20 at level 2 give 120.
				player.setHp (GamePlayData.GetInstance ().gameData [GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance ().AllRoleInfoDic [player.getPlayerInfo ().selectedPlayerID].addInitalHp [player.getPlayerInfo ().selectedRoleLevel]);
            }

        } else {


            // Outside survival and hunt, player info is read without a null check, and the player
            // is then added to GameManager.
            player.setHp (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].MaxHp + GamePlayData.GetInstance ().AllRoleInfoDic [player.getPlayerInfo ().selectedPlayerID].addInitalHp [player.getPlayerInfo ().selectedRoleLevel]);
			if (player.GetPhotonPlayerId()>= 1000 && GamePlayData.GetInstance().IsNeedGuidanced) {
				player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].GuidanceAINormalSpeed);
			}else
			player.setSpeed (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].getNormalSpeed ());
			GameManager.getInstance ().addPlayerInfo (player);

        }




		if (player.getPlayerInfo () != null) {
			// Energy follows the hp rule, and must come first so that guidance mode's reset to 0
			// below overrides it.
			player.setEnergy (GamePlayData.GetInstance().gameData [GamePlayData.GetInstance().GetGameMode()].MaxEnergy + GamePlayData.GetInstance ().AllRoleInfoDic [player.getPlayerInfo ().selectedPlayerID].addInitalEnergy [player.getPlayerInfo ().selectedRoleLevel]);
		}
		if (GamePlayData.GetInstance ().GetGameMode () == GameMode.guidance) {
			player.setEnergy (0);

        }

        // Team markers are shown in all modes except single, singleFriend, survival and hunt.
        // Guidance and hunt then hide them.
        if ((GamePlayData.GetInstance().GetGameMode() == GameMode.single || GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend||GamePlayData.GetInstance().GetGameMode()==GameMode.survival||GamePlayData.GetInstance().GetGameMode()==GameMode.hunt)) {
		} else {
			player.showRemberTeamMode ();
		}

		if(GamePlayData.GetInstance().GetGameMode()==GameMode.guidance||GamePlayData.GetInstance().GetGameMode()==GameMode.hunt){
			player.HideRember();
		}
        player.initPlayerinfo();
		MapUtils.MapPos pos = MapUtils.calculatePlayerTiledMapPosition (player);
		// Records the starting tile as the last path position before any movement.
		player.lastPathTilemapPos = pos;
		if(player.GetPhotonPlayerId()>=1000){	//ai 
			// In guidance mode the AI is made the pursuer, its behavior tree is kept off, and it
			// is published as GuidanceManager.aiPlayer.
			if(GamePlayData.GetInstance().GetGameMode()==GameMode.guidance)
			{
				//ai为追击者
				player.SetFaction (Faction.pursuer, 0, 0);
				
				player.transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree> ().enabled = false;
				
				  
					
					GuidanceManager.aiPlayer = player;
				
			}

		}

		else{//玩家
			// In hunt mode, a human player created before the game is running is hidden and its
			// component disabled.
			if (GameManager.getInstance () != null && !GameManager.getInstance ().CheckGameIsRun () && GamePlayData.GetInstance ().GetGameMode () == GameMode.hunt) {
				player.gameObject.SetActive(false);
				player.enabled = false;
			}
		}

	}


    private void AIDelayActive(Player player)
    {
        // Outside guidance mode, waits a random 3 to 4.5 seconds, then enables the tree only if
        // this client is master at that moment. In guidance mode nothing is scheduled.
        if (GamePlayData.GetInstance().GetGameMode() != GameMode.guidance)
        {
            GameUtility.GetInstance().DelayTime(UnityEngine.Random.Range(3f, 4.5f), () => {
                if (PhotonNetwork.isMasterClient)
                {
                    player.transform.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>().enabled = true;
                }
            });
        }
    }

    /// <summary>
    /// 序列化数据
    /// </summary>
    /// <returns>The player.</returns>
    private Byte[] SerializePlayer()
    {
        Boolean IsEffectiveByte = false;

		// Reserves the header byte, then space for each changed field. For example, a moved
		// position with unchanged scale gives header 1 and 5 bytes; both changed gives header 3
		// and 1 + 4 + 8 = 13 bytes.
		List<Byte> bytes = new List<Byte> ();
		int headIndex = 0;
		for (int index = 0; index < m_headByteLen; index++)
		{
			bytes.Add (0);
		}

		if (m_prePos != transform.position)
        {
			bytes[headIndex] |= 1; //第0位
            for (int index = 0; index < m_posByteLen; index++)
            {
				bytes.Add (0);
            }
        }

		// The previous values update on every call, so each change is reported in a single packet.
		m_prePos = transform.position;


        if (m_preScaleX != transform.localScale.x)
        {
            bytes[headIndex] |= 2; //第1位
            for(int index = 0;index < m_scaleXByteLen;index++) 
            {
                bytes.Add(0);
            }
        }

        m_preScaleX = transform.localScale.x;

        //======确定了存数据的长度

        //转换为byte数组
        Byte[] bytesArray = new Byte[bytes.Count];


        for (int index = 0;index < bytes.Count; index++)
        {
            bytesArray[index] = bytes[index];
        }

        int byteIndex = 0;
        // Writing starts after the header byte.
        ++byteIndex;
        if ((bytesArray[headIndex] & 1) > 0)
        {
            // Positions are sent as whole units. Convert.ToInt16 rounds, and throws an
            // OverflowException beyond ±32767.
            Protocol.Serialize(Convert.ToInt16(transform.position.x), bytesArray, ref byteIndex);//发数据，第一位1.
            Protocol.Serialize(Convert.ToInt16(transform.position.y), bytesArray, ref byteIndex);
            IsEffectiveByte = true;
        }
        if ((bytesArray[headIndex] & 2) > 0)
        {
            Protocol.Serialize(Convert.ToSingle(transform.localScale.x), bytesArray, ref byteIndex);
            IsEffectiveByte = true;
        }

        // Only true when a flag bit is set; otherwise a single byte is returned and the caller
        // skips it.
        if (IsEffectiveByte)
        {
            return bytesArray;
        }
        else
            return new Byte[1];
    }

    /// <summary>
    /// 反序列化数据
    /// </summary>
    /// <param name="bytes">Bytes.</param>
    private void DeserializePlayer(Byte[] bytes)
    {
        int byteIndex = 0;
        // Each pass reads a header byte and then the fields its bits mark. Any bytes left after
        // the fields are read as further headers; a zero byte sets no flag and only advances the
        // index by one.
        while (byteIndex < bytes.Length)
        {
            int headIndex = byteIndex;
            byteIndex++;
            if ((bytes[headIndex] & 1) > 0)
            {
                
                short x, y;
                Protocol.Deserialize(out x, bytes, ref byteIndex);
                Protocol.Deserialize(out y, bytes, ref byteIndex);
                // Received shorts become whole-unit coordinates, and z is forced to 0.
                m_correctPos.x = x;
                m_correctPos.y = y;
                m_correctPos.z = 0;
            }
            if ((bytes[headIndex] & 2) > 0)
            {
                Single scaleX;
                Protocol.Deserialize(out scaleX, bytes, ref byteIndex);
                m_scaleX = scaleX;
            }

        }

    }

}
