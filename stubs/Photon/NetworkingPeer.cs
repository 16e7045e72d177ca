// Stand-in for PUN classic's NetworkingPeer: the client side of the loopback TCP link to the match server stand-in (connect, rooms, properties, events, instantiation, serialize ticks) and PUN's callback dispatch to every MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using PhotonStub;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class NetworkingPeer : PhotonPeer
{
    internal ClientState State = ClientState.PeerCreated;
    internal string ServerAddress = string.Empty;
    internal Room CurrentRoom;
    internal PhotonPlayer LocalPlayer = new PhotonPlayer(true, -1, null);
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterClientId;
    internal int countOfPlayersOnMaster, countOfPlayersInRooms;
    internal int roundTripTime;

    readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    int lastUsedViewSubId;
    int lastUsedViewSubIdStatic;
    internal const int MaxViewIds = 1000;

    TcpClient client;
    NetworkStream stream;
    int generation;
    bool initialConnect;
    float serializeTimer;
    float pingTimer;
    double connectingSince;   // real seconds (clock): a connect times out on the real clock, as PUN's does
    readonly Stopwatch clock = Stopwatch.StartNew();

    static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

    public NetworkingPeer()
    {
        StubEngine.Resetting += OnEngineReset;
    }

    /// <summary>StubEngine.Reset (tests): the link drops without callbacks and PUN starts blank.</summary>
    void OnEngineReset()
    {
        generation++;
        CloseSocket();
        PeerState = PeerStateValue.Disconnected;
        State = ClientState.PeerCreated;
        initialConnect = false;
        CurrentRoom = null;
        players.Clear();
        masterClientId = 0;
        views.Clear();
        lastUsedViewSubId = 0;
        lastUsedViewSubIdStatic = 0;
        LocalPlayer = new PhotonPlayer(true, -1, null);
        roundTripTime = 0;
        ServerAddress = string.Empty;
        PhotonNetwork.OnEventCall = null;
        PhotonNetwork.AuthValues = null;
    }

    internal bool IsConnected
    {
        get { return PeerState == PeerStateValue.Connected; }
    }

    internal bool InRoom
    {
        get { return CurrentRoom != null && State == ClientState.Joined; }
    }

    #region connection

    /// <summary>Connects on a background thread; "host:port" in the address wins over the port argument (the stand-in server listens on a free port).</summary>
    internal bool Connect(string address, int port, string appId, string gameVersion)
    {
        if (PeerState != PeerStateValue.Disconnected)
        {
            Debug.LogWarning("ConnectToMaster() failed. Can only connect while in state 'Disconnected'. Current state: " + PeerState);
            return false;
        }
        if (string.IsNullOrEmpty(address))
        {
            Debug.LogError("ConnectToMaster() failed: no server address.");
            return false;
        }
        string host = address;
        int colon = address.LastIndexOf(':');
        if (colon > 0 && address.IndexOf(':') == colon && int.TryParse(address.Substring(colon + 1), out int addressPort))
        {
            host = address.Substring(0, colon);
            port = addressPort;
        }
        ServerAddress = host + ":" + port;
        StubEngine.FrameUpdate -= OnFrame;
        StubEngine.FrameUpdate += OnFrame;
        int gen = ++generation;
        PeerState = PeerStateValue.Connecting;
        State = ClientState.ConnectingToMasterserver;
        connectingSince = clock.Elapsed.TotalSeconds;
        initialConnect = true;
        string userId = PhotonNetwork.AuthValues != null && !string.IsNullOrEmpty(PhotonNetwork.AuthValues.UserId) ? PhotonNetwork.AuthValues.UserId : Guid.NewGuid().ToString();
        LocalPlayer.userId = userId;
        Thread t = new Thread(() => Run(gen, host, port, userId, appId, gameVersion));
        t.IsBackground = true;
        t.Name = "PhotonStubClient";
        t.Start();
        return true;
    }

    void Run(int gen, string host, int port, string userId, string appId, string gameVersion)
    {
        TcpClient c = new TcpClient();
        NetworkStream s;
        try
        {
            c.NoDelay = true;
            if (!c.ConnectAsync(host, port).Wait(5000)) throw new SocketException((int)SocketError.TimedOut);
            s = c.GetStream();
            Wire.Send(s, new Message(Op.Auth, userId, appId, gameVersion));
        }
        catch (Exception e)
        {
            try { c.Close(); } catch { }
            StubEngine.Post(() => OnConnectFailed(gen, e));
            return;
        }
        StubEngine.Post(() => { if (gen == generation) { client = c; stream = s; } else c.Close(); });
        try
        {
            while (true)
            {
                Message msg = Wire.Receive(s);
                if (msg == null) break;
                StubEngine.Post(() => Handle(gen, msg));
            }
            StubEngine.Post(() => OnConnectionLost(gen, DisconnectCause.DisconnectByServerTimeout));
        }
        catch (Exception)
        {
            StubEngine.Post(() => OnConnectionLost(gen, DisconnectCause.InternalReceiveException));
        }
    }

    void OnConnectFailed(int gen, Exception e)
    {
        if (gen != generation) return;
        Debug.LogWarning("Photon connect to " + ServerAddress + " failed: " + e.Message);
        PeerState = PeerStateValue.Disconnected;
        State = ClientState.PeerCreated;
        initialConnect = false;
        SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    void OnConnectionLost(int gen, DisconnectCause cause)
    {
        if (gen != generation) return;
        generation++;
        CloseSocket();
        PeerState = PeerStateValue.Disconnected;
        if (initialConnect)
        {
            initialConnect = false;
            SendMonoMessage("OnFailedToConnectToPhoton", cause);
        }
        else
        {
            SendMonoMessage("OnConnectionFail", cause);
        }
        FinishDisconnect();
    }

    internal void Disconnect()
    {
        if (PeerState == PeerStateValue.Disconnected || PeerState == PeerStateValue.Disconnecting)
        {
            Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + State);
            return;
        }
        generation++;
        CloseSocket();
        PeerState = PeerStateValue.Disconnecting;
        State = ClientState.Disconnecting;
        StubEngine.Post(() =>
        {
            PeerState = PeerStateValue.Disconnected;
            initialConnect = false;
            FinishDisconnect();
        });
    }

    void FinishDisconnect()
    {
        LeftRoomCleanup();
        State = ClientState.PeerCreated;
        SendMonoMessage("OnDisconnectedFromPhoton");
    }

    void CloseSocket()
    {
        TcpClient c = client;
        client = null;
        stream = null;
        if (c != null)
        {
            try { c.Close(); } catch { }
        }
    }

    bool Send(Message msg)
    {
        NetworkStream s = stream;
        if (s == null || PeerState != PeerStateValue.Connected)
        {
            Debug.LogError("Operation " + msg.Code + " not sent: not connected to Photon.");
            return false;
        }
        try
        {
            Wire.Send(s, msg);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Photon send failed: " + e.Message);
            int gen = generation;
            StubEngine.Post(() => OnConnectionLost(gen, DisconnectCause.Exception));
            return false;
        }
    }

    #endregion

    #region operations (main thread)

    internal bool OpJoinRandom(Hashtable expectedProps, byte maxPlayers)
    {
        if (!CanEnterRoom("JoinRandomRoom")) return false;
        State = ClientState.Joining;
        return Send(new Message(Op.JoinRandom, StripToStringKeys(expectedProps), maxPlayers, LocalPlayer.CustomProperties));
    }

    internal bool OpCreateRoom(string roomName, RoomOptions options)
    {
        if (!CanEnterRoom("CreateRoom")) return false;
        if (options == null) options = new RoomOptions();
        State = ClientState.Joining;
        return Send(new Message(Op.CreateRoom, roomName, options.MaxPlayers, options.PlayerTtl, options.PublishUserId, options.IsOpen, options.IsVisible,
            StripToStringKeys(options.CustomRoomProperties), options.CustomRoomPropertiesForLobby ?? new string[0], LocalPlayer.CustomProperties));
    }

    internal bool OpReJoinRoom(string roomName)
    {
        if (!CanEnterRoom("ReJoinRoom")) return false;
        State = ClientState.Joining;
        return Send(new Message(Op.ReJoinRoom, roomName));
    }

    bool CanEnterRoom(string what)
    {
        if (!IsConnected || State != ClientState.ConnectedToMaster)
        {
            Debug.LogError(what + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnConnectedToMaster. State: " + State);
            return false;
        }
        return true;
    }

    internal bool OpLeaveRoom(bool becomeInactive)
    {
        if (CurrentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + State);
            return false;
        }
        becomeInactive = becomeInactive && CurrentRoom.playerTtl != 0;
        if (!Send(new Message(Op.Leave, becomeInactive))) return false;
        State = ClientState.Leaving;
        return true;
    }

    internal void OpSetPropertiesOfActor(int actorNr, Hashtable props, Hashtable expected)
    {
        if (!InRoom) return;
        Send(new Message(Op.SetPlayerProps, actorNr, props, expected));
    }

    internal void OpSetPropertiesOfRoom(Hashtable props, Hashtable expected = null)
    {
        if (!InRoom) return;
        Send(new Message(Op.SetRoomProps, props, expected));
    }

    internal bool OpRaiseEvent(byte code, object content, bool cache)
    {
        if (!InRoom)
        {
            Debug.LogWarning("RaiseEvent() failed. Your event is not being sent! Check if your are in a Room: PhotonNetwork.inRoom");
            return false;
        }
        return Send(new Message(Op.RaiseEvent, code, content, cache));
    }

    internal bool OpSetMasterClient(int actorNr)
    {
        if (!InRoom) return false;
        return Send(new Message(Op.SetMaster, actorNr, masterClientId));
    }

    #endregion

    #region incoming (main thread)

    void Handle(int gen, Message msg)
    {
        if (gen != generation) return;
        switch (msg.Code)
        {
            case Op.Connected:
                // the server's clock speed: from now on simulated time does not run ahead of it (see Pace)
                paceSpeed = msg[0] is float ? Math.Max(0.01f, (float)msg[0]) : 1f;
                paceReal = clock.Elapsed.TotalSeconds;
                paceSim = Time.unscaledTime;
                PeerState = PeerStateValue.Connected;
                State = ClientState.ConnectedToMaster;
                initialConnect = false;
                SendMonoMessage("OnConnectedToPhoton");
                // Always ends in OnConnectedToMaster without joining a lobby, whatever
                // PhotonNetwork.autoJoinLobby is set to. In PUN classic, with autoJoinLobby on
                // (its default), the client joins the lobby and OnJoinedLobby comes instead.
                SendMonoMessage("OnConnectedToMaster");
                break;
            case Op.JoinedRoom:
                HandleJoined(msg);
                break;
            case Op.OpFailed:
                HandleOpFailed(msg);
                break;
            case Op.PlayerJoined:
                HandlePlayerJoined((object[])msg[0]);
                break;
            case Op.PlayerLeft:
                HandlePlayerLeft((int)msg[0], (bool)msg[1]);
                break;
            case Op.PlayerProps:
                {
                    if (CurrentRoom == null) break;
                    PhotonPlayer p = GetPlayer((int)msg[0]);
                    Hashtable props = (Hashtable)msg[1];
                    if (p == null) break;
                    p.InternalCacheProperties(props);
                    SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { p, props });
                    break;
                }
            case Op.RoomProps:
                {
                    if (CurrentRoom == null) break;
                    Hashtable props = (Hashtable)msg[0];
                    CurrentRoom.InternalCacheProperties(props);
                    SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", props);
                    break;
                }
            case Op.Master:
                {
                    if (CurrentRoom == null) break;
                    int newMaster = (int)msg[0];
                    if (newMaster == masterClientId) break;
                    masterClientId = newMaster;
                    PhotonPlayer p = GetPlayer(newMaster);
                    if (p != null) SendMonoMessage("OnMasterClientSwitched", p);
                    break;
                }
            case Op.Event:
                HandleEvent((byte)msg[0], msg[1], (int)msg[2]);
                break;
            case Op.LeftRoom:
                if (State == ClientState.Leaving || CurrentRoom != null)
                {
                    // The same link stays open and OnConnectedToMaster follows at once. PUN
                    // classic reconnects to the master server after leaving a room, and with
                    // autoJoinLobby on it reports OnJoinedLobby instead.
                    LeftRoomCleanup();
                    State = ClientState.ConnectedToMaster;
                    SendMonoMessage("OnConnectedToMaster");
                }
                break;
            case Op.Pong:
                roundTripTime = (int)(clock.ElapsedMilliseconds - (long)msg[0]);
                countOfPlayersOnMaster = (int)msg[1];
                countOfPlayersInRooms = (int)msg[2];
                break;
        }
    }

    void HandleJoined(Message msg)
    {
        bool created = (bool)msg[0];
        Room room = new Room((string)msg[1], (Hashtable)msg[6]);
        room.InternalCacheProperties(new Hashtable() { { RoomInfo.KeyIsOpen, (bool)msg[2] }, { RoomInfo.KeyIsVisible, (bool)msg[3] }, { RoomInfo.KeyMaxPlayers, (byte)msg[4] } });
        room.playerTtl = (int)msg[5];
        room.propertiesListedInLobby = (string[])msg[7];
        int myActorNr = (int)msg[8];
        masterClientId = (int)msg[9];
        players.Clear();
        LocalPlayer.actorID = myActorNr;
        LocalPlayer.isInactive = false;
        foreach (object o in (object[])msg[10])
        {
            object[] pd = (object[])o;
            int nr = (int)pd[0];
            if (nr == myActorNr)
            {
                LocalPlayer.CustomProperties = new Hashtable();
                LocalPlayer.InternalCacheProperties((Hashtable)pd[2]);
                players.Add(LocalPlayer);
            }
            else
            {
                players.Add(NewPlayer(pd));
            }
        }
        CurrentRoom = room;
        State = ClientState.Joined;
        if (created) SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
    }

    static PhotonPlayer NewPlayer(object[] pd)
    {
        PhotonPlayer p = new PhotonPlayer(false, (int)pd[0], (Hashtable)pd[2]);
        p.userId = (string)pd[1];
        p.isInactive = (bool)pd[3];
        return p;
    }

    void HandleOpFailed(Message msg)
    {
        byte op = (byte)msg[0];
        object[] codeAndMsg = new object[] { (short)msg[1], (string)msg[2] };
        if (State == ClientState.Joining) State = ClientState.ConnectedToMaster;
        Debug.LogWarning("Photon operation " + op + " failed: " + codeAndMsg.ToStringFull());
        switch (op)
        {
            case Op.JoinRandom: SendMonoMessage("OnPhotonRandomJoinFailed", codeAndMsg); break;
            case Op.CreateRoom: SendMonoMessage("OnPhotonCreateRoomFailed", codeAndMsg); break;
            case Op.JoinRoom:
            case Op.ReJoinRoom: SendMonoMessage("OnPhotonJoinRoomFailed", codeAndMsg); break;
        }
    }

    void HandlePlayerJoined(object[] pd)
    {
        if (CurrentRoom == null) return;
        int nr = (int)pd[0];
        PhotonPlayer existing = GetPlayer(nr);
        if (existing != null)
        {
            existing.isInactive = false;
            existing.InternalCacheProperties((Hashtable)pd[2]);
            SendMonoMessage("OnPhotonPlayerActivityChanged", existing);
            return;
        }
        PhotonPlayer p = NewPlayer(pd);
        players.Add(p);
        SendMonoMessage("OnPhotonPlayerConnected", p);
    }

    void HandlePlayerLeft(int actorNr, bool inactive)
    {
        if (CurrentRoom == null) return;
        PhotonPlayer p = GetPlayer(actorNr);
        if (p == null) return;
        if (inactive)
        {
            p.isInactive = true;
            SendMonoMessage("OnPhotonPlayerActivityChanged", p);
            return;
        }
        // The leaver's objects are always destroyed here. PUN classic does this only when the
        // room's cleanup-on-leave option is on, which is its default.
        DestroyPlayerObjects(actorNr);
        players.Remove(p);
        SendMonoMessage("OnPhotonPlayerDisconnected", p);
    }

    void HandleEvent(byte code, object content, int sender)
    {
        if (CurrentRoom == null) return;
        switch (code)
        {
            case PunEvent.Instantiation:
                DoInstantiateRemote((object[])content, sender);
                return;
            case PunEvent.Destroy:
                {
                    PhotonView v;
                    if (views.TryGetValue((int)((object[])content)[0], out v))
                    {
                        views.Remove(v.viewIdField);
                        if (v != null && v.gameObject != null) Object.Destroy(v.gameObject);
                    }
                    return;
                }
            case PunEvent.SendSerialize:
            case PunEvent.SendSerializeReliable:
                ReadSerialize((object[])content, sender);
                return;
        }
        PhotonNetwork.EventCallback cb = PhotonNetwork.OnEventCall;
        if (cb == null) return;
        try
        {
            cb(code, content, sender);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    /// <summary>PUN's LeftRoomCleanup: forget the room and the players, destroy what was network-instantiated, tell OnLeftRoom.</summary>
    void LeftRoomCleanup()
    {
        bool wasInRoom = CurrentRoom != null;
        CurrentRoom = null;
        players.Clear();
        masterClientId = 0;
        LocalPlayer.actorID = -1;
        // Every view's GameObject is destroyed, scene views included, whatever the auto-cleanup
        // setting. PUN classic makes this cleanup depend on the room's auto-cleanup option.
        foreach (PhotonView v in views.Values.ToList())
        {
            if (v != null && v.gameObject != null) Object.Destroy(v.gameObject);
        }
        views.Clear();
        lastUsedViewSubId = 0;
        lastUsedViewSubIdStatic = 0;
        if (wasInRoom) SendMonoMessage("OnLeftRoom");
    }

    void DestroyPlayerObjects(int actorNr)
    {
        foreach (PhotonView v in views.Values.ToList())
        {
            if (!v.isSceneView && v.creatorActorNr == actorNr)
            {
                views.Remove(v.viewIdField);
                if (v != null && v.gameObject != null) Object.Destroy(v.gameObject);
            }
        }
    }

    internal PhotonPlayer GetPlayer(int actorNr)
    {
        foreach (PhotonPlayer p in players)
        {
            if (p.ID == actorNr) return p;
        }
        return null;
    }

    #endregion

    #region instantiation

    internal static PendingInstantiation pending;

    internal class PendingInstantiation
    {
        public int viewId, ownerId, creator;
        public bool isScene;
        public object[] data;
        public string prefab;
    }

    internal GameObject DoInstantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data, bool isScene)
    {
        int viewId = AllocateViewId(isScene);
        // The object is made locally before the Instantiation event is raised. PUN classic raises
        // the event first and then instantiates.
        GameObject go = InstantiateLocal(prefabName, position, rotation, data, viewId, isScene ? 0 : LocalPlayer.ID, LocalPlayer.ID, isScene);
        if (go == null) return null;
        OpRaiseEvent(PunEvent.Instantiation, new object[] { prefabName, position, rotation, group, viewId, data, isScene }, true);
        return go;
    }

    int AllocateViewId(bool isScene)
    {
        // Sub-ids are counted up without bound. PUN classic keeps them within 1 to 999 per actor,
        // wrapping round, and fails when all are in use. Here actor 1, after sub-id 999, gets 2000
        // and then 2001.
        if (isScene)
        {
            do { lastUsedViewSubIdStatic++; } while (views.ContainsKey(lastUsedViewSubIdStatic));
            return lastUsedViewSubIdStatic;
        }
        int id;
        do { lastUsedViewSubId++; id = LocalPlayer.ID * MaxViewIds + lastUsedViewSubId; } while (views.ContainsKey(id));
        return id;
    }

    void DoInstantiateRemote(object[] ev, int sender)
    {
        int viewId = (int)ev[4];
        if (views.ContainsKey(viewId)) return;
        bool isScene = (bool)ev[6];
        if (isScene && viewId > lastUsedViewSubIdStatic) lastUsedViewSubIdStatic = viewId;
        if (!isScene && sender == LocalPlayer.ID && viewId - sender * MaxViewIds > lastUsedViewSubId) lastUsedViewSubId = viewId - sender * MaxViewIds;
        InstantiateLocal((string)ev[0], (Vector3)ev[1], (Quaternion)ev[2], (object[])ev[5], viewId, isScene ? 0 : sender, sender, isScene);
    }

    GameObject InstantiateLocal(string prefabName, Vector3 position, Quaternion rotation, object[] data, int viewId, int ownerId, int creator, bool isScene)
    {
        GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork error: Could not Instantiate the prefab [" + prefabName + "]. Please verify you have this gameobject in a Resources folder.");
            return null;
        }
        pending = new PendingInstantiation { viewId = viewId, ownerId = ownerId, creator = creator, isScene = isScene, data = data, prefab = prefabName };
        GameObject go;
        PhotonView pv;
        try
        {
            go = (GameObject)Object.Instantiate(prefab, position, rotation);
            // A prefab without a PhotonView gets one added, and only the first view is given an
            // id. PUN classic refuses to instantiate a prefab that has no PhotonView, and gives
            // every view on it, children too, its own id.
            pv = go.GetComponents<PhotonView>().FirstOrDefault() ?? go.AddComponent<PhotonView>();
            pv.Assign(pending);
        }
        finally
        {
            pending = null;
        }
        views[viewId] = pv;
        pv.FindObserved();
        PhotonMessageInfo info = new PhotonMessageInfo(GetPlayer(creator), pv);
        foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (FindMethod(mb.GetType(), "OnPhotonInstantiate") != null) StubEngine.CallMessage(mb, "OnPhotonInstantiate", info);
        }
        return go;
    }

    internal void RemoveInstantiatedGO(GameObject go)
    {
        if (go == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView view = views.Values.FirstOrDefault(v => v != null && v.gameObject == go);
        if (view == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + go);
            return;
        }
        if (InRoom)
        {
            if (!view.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + view.viewIdField);
                return;
            }
            OpRaiseEvent(PunEvent.Destroy, new object[] { view.viewIdField }, false);
        }
        views.Remove(view.viewIdField);
        Object.Destroy(go);
    }

    #endregion

    #region per-frame work: serialize ticks and ping

    // the match server runs on the real clock (times its speed): while connected, a quick `wait` of the host may not
    // run the game's clock ahead of the server's, or the two would not agree on the match's times
    float paceSpeed = 1f;
    double paceReal;
    float paceSim;

    void Pace()
    {
        double ahead = (Time.unscaledTime - paceSim) / paceSpeed - (clock.Elapsed.TotalSeconds - paceReal);
        // Blocks the main thread for up to 1 s per frame. PUN classic never sleeps the frame to
        // keep time with the server.
        if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(Math.Min(ahead, 1.0)));
    }

    void OnFrame()
    {
        // a server that takes the connection but never answers: the connect times out as PUN's does (10 s)
        // (on the real clock: a quick `wait` of the host, whose simulated time runs ahead, does not time out a connect under way)
        if (PeerState == PeerStateValue.Connecting && clock.Elapsed.TotalSeconds - connectingSince > 10) OnConnectionLost(generation, DisconnectCause.DisconnectByClientTimeout);
        if (!IsConnected) return;
        Pace();
        float step = StubEngine.FixedStep;
        pingTimer += step;
        if (pingTimer >= 1f)
        {
            pingTimer = 0f;
            Send(new Message(Op.Ping, clock.ElapsedMilliseconds));
        }
        if (!InRoom) return;
        serializeTimer += step;
        float interval = 1f / Math.Max(1, PhotonNetwork.sendRateOnSerialize);
        if (serializeTimer < interval) return;
        serializeTimer = 0f;
        // All owned, observed views go into one SendSerialize event per tick, whatever each view's
        // synchronization mode or interest group. PUN classic splits the data by group and sends
        // reliable-delta views as SendSerializeReliable.
        List<object> batch = new List<object>();
        foreach (PhotonView v in views.Values.ToList())
        {
            if (v == null || v.gameObject == null || v.observed.Count == 0 || !v.isMine) continue;
            PhotonStream ps = new PhotonStream(true, null);
            v.Serialize(ps, new PhotonMessageInfo(LocalPlayer, v));
            if (ps.data.Count == 0) continue;
            batch.Add(new object[] { v.viewIdField, ps.data.ToArray() });
        }
        if (batch.Count > 0) OpRaiseEvent(PunEvent.SendSerialize, batch.ToArray(), false);
    }

    void ReadSerialize(object[] batch, int sender)
    {
        PhotonPlayer p = GetPlayer(sender);
        foreach (object o in batch)
        {
            object[] one = (object[])o;
            PhotonView v;
            if (!views.TryGetValue((int)one[0], out v) || v == null || v.gameObject == null || v.isMine) continue;
            v.Serialize(new PhotonStream(false, (object[])one[1]), new PhotonMessageInfo(p, v));
        }
    }

    #endregion

    #region PUN's helpers: SendMonoMessage, property hashtables

    internal static void SendMonoMessage(string methodName)
    {
        SendMonoMessage(methodName, null);
    }

    /// <summary>PUN's SendMonoMessage: the named method of every MonoBehaviour on every active object, found by name (private too), through the engine's message call.</summary>
    internal static void SendMonoMessage(string methodName, object arg)
    {
        List<GameObject> objects = StubEngine.AllObjects.ToList();
        foreach (GameObject go in objects)
        {
            if (go == null || !go.activeInHierarchy) continue;
            foreach (UnityEngine.MonoBehaviour mb in go.GetComponents<UnityEngine.MonoBehaviour>())
            {
                if (mb == null) continue;
                if (FindMethod(mb.GetType(), methodName) != null) StubEngine.CallMessage(mb, methodName, arg);
            }
        }
    }

    /// <summary>An instance method by name with at most one parameter, on the type or its bases.</summary>
    internal static MethodInfo FindMethod(Type type, string name, int maxParams = 1)
    {
        string key = type.FullName + ":" + name + ":" + maxParams;
        lock (methodCache)
        {
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxParams && !m.IsAbstract)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }
    }

    internal static Hashtable StripToStringKeys(Hashtable original)
    {
        // Null gives null here, while PUN classic's StripToStringKeys returns an empty Hashtable
        // for null.
        if (original == null) return null;
        Hashtable target = new Hashtable();
        foreach (KeyValuePair<object, object> kv in original)
        {
            if (kv.Key is string) target[kv.Key] = kv.Value;
        }
        return target;
    }

    internal static void MergeProperties(Hashtable target, Hashtable addHash)
    {
        foreach (KeyValuePair<object, object> kv in addHash)
        {
            if (kv.Value == null) target.Remove(kv.Key);
            else target[kv.Key] = kv.Value;
        }
    }

    #endregion
}
