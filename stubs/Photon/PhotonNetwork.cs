// Stand-in for PUN classic's PhotonNetwork: the static client API the game calls, over the loopback link of NetworkingPeer to the match server stand-in.
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Receives every event raised in the room (codes below 200), as in PUN classic.</summary>
    public static EventCallback OnEventCall;

    /// <summary>PUN's internal peer; the game reads networkingPeer.PeerState.</summary>
    public static NetworkingPeer networkingPeer = new NetworkingPeer();

    public static ServerSettings PhotonServerSettings = new ServerSettings();

    public static AuthenticationValues AuthValues { get; set; }

    static int sendInterval = 50;
    static int sendIntervalOnSerialize = 100;

    public static int sendRate
    {
        get { return 1000 / sendInterval; }
        set
        {
            sendInterval = 1000 / Mathf.Max(1, value);
            if (sendRateOnSerialize > value) sendRateOnSerialize = value;
        }
    }

    public static int sendRateOnSerialize
    {
        get { return 1000 / sendIntervalOnSerialize; }
        set { sendIntervalOnSerialize = 1000 / Mathf.Max(1, value); }
    }

    public static string ServerAddress
    {
        get { return networkingPeer.ServerAddress.Length > 0 ? networkingPeer.ServerAddress : "<not connected>"; }
    }

    public static ClientState connectionStateDetailed
    {
        get { return networkingPeer.State; }
    }

    public static bool inRoom
    {
        get { return networkingPeer.InRoom; }
    }

    public static Room room
    {
        get { return networkingPeer.InRoom ? networkingPeer.CurrentRoom : null; }
    }

    public static PhotonPlayer player
    {
        get { return networkingPeer.LocalPlayer; }
    }

    public static PhotonPlayer masterClient
    {
        get { return networkingPeer.CurrentRoom == null ? null : networkingPeer.GetPlayer(networkingPeer.masterClientId); }
    }

    public static bool isMasterClient
    {
        get { return networkingPeer.CurrentRoom != null && networkingPeer.masterClientId == player.ID; }
    }

    public static bool isNonMasterClientInRoom
    {
        get { return !isMasterClient && room != null; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return networkingPeer.players.ToArray(); }
    }

    public static int countOfPlayersOnMaster
    {
        get { return networkingPeer.countOfPlayersOnMaster; }
    }

    public static int countOfPlayers
    {
        get { return networkingPeer.countOfPlayersInRooms + networkingPeer.countOfPlayersOnMaster; }
    }

    /// <summary>The stand-in always talks TCP to the loopback server; the protocol is only remembered.</summary>
    public static void SwitchToProtocol(ConnectionProtocol cp)
    {
        PhotonServerSettings.Protocol = cp;
    }

    /// <summary>Connects to the match server; an address of the form "host:port" carries the port of the stand-in server and wins over the port argument.</summary>
    public static bool ConnectToMaster(string masterServerAddress, int port, string appID, string gameVersion)
    {
        return networkingPeer.Connect(masterServerAddress, port, appID, gameVersion);
    }

    public static void Disconnect()
    {
        networkingPeer.Disconnect();
    }

    public static int GetPing()
    {
        return networkingPeer.roundTripTime;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        return networkingPeer.OpJoinRandom(expectedCustomRoomProperties, expectedMaxPlayers);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // The typedLobby argument is ignored in this stub, unlike PUN classic, which creates the
        // room in the given lobby.
        return networkingPeer.OpCreateRoom(roomName, roomOptions);
    }

    public static bool ReJoinRoom(string roomName)
    {
        return networkingPeer.OpReJoinRoom(roomName);
    }

    public static bool LeaveRoom(bool becomeInactive = true)
    {
        return networkingPeer.OpLeaveRoom(becomeInactive);
    }

    public static void SetPlayerCustomProperties(Hashtable customProperties)
    {
        if (customProperties == null)
        {
            customProperties = new Hashtable();
            foreach (object k in player.CustomProperties.Keys) customProperties[(string)k] = null;
        }
        player.SetCustomProperties(customProperties);
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!inRoom || masterClientPlayer == null) return false;
        return networkingPeer.OpSetMasterClient(masterClientPlayer.ID);
    }

    /// <summary>Sends an event to the other clients of the room (the game passes no options); the match server's plugin reads it too.</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (!inRoom || eventCode >= 200)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room and the eventCode must be less than 200 (0..199).");
            return false;
        }
        // The sendReliable flag and the options are ignored here; every event goes out unreliable
        // to the server, unlike PUN classic, which passes both on with the operation.
        return networkingPeer.OpRaiseEvent(eventCode, eventContent, false);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
            return null;
        }
        return networkingPeer.DoInstantiate(prefabName, position, rotation, group, data, false);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + connectionStateDetailed);
            return null;
        }
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return networkingPeer.DoInstantiate(prefabName, position, rotation, group, data, true);
    }

    public static void Destroy(GameObject targetGo)
    {
        networkingPeer.RemoveInstantiatedGO(targetGo);
    }
}
