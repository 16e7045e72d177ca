// Stand-in for PUN classic's small types (RoomOptions, TypedLobby, LobbyType, RaiseEventOptions, AuthenticationValues, ServerSettings, DisconnectCause, ClientState): plain data as the game sets it.
using ExitGames.Client.Photon;

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public int PlayerTtl;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby = new string[0];
    public bool PublishUserId { get; set; }
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3
}

public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby(string name, LobbyType type)
    {
        Name = name;
        Type = type;
    }
}

/// <summary>Options of RaiseEvent; the game always passes null (deliver to the others, as PUN does).</summary>
public class RaiseEventOptions
{
}

public class AuthenticationValues
{
    public string UserId { get; set; }

    public AuthenticationValues(string userId)
    {
        UserId = userId;
    }
}

/// <summary>PUN's PhotonServerSettings asset; only the protocol is read and set.</summary>
public class ServerSettings
{
    public ConnectionProtocol Protocol = ConnectionProtocol.Udp;
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit = 1042,
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    InvalidAuthentication = 32767,
    MaxCcuReached = 32757,
    InvalidRegion = 32756,
    SecurityExceptionOnConnect = 1022,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039,
    AuthenticationTicketExpired = 32753
}

public enum ClientState
{
    Uninitialized,
    PeerCreated,
    Queued,
    Authenticated,
    JoinedLobby,
    DisconnectingFromMasterserver,
    ConnectingToGameserver,
    ConnectedToGameserver,
    Joining,
    Joined,
    Leaving,
    DisconnectingFromGameserver,
    ConnectingToMasterserver,
    QueuedComingFromGameserver,
    Disconnecting,
    Disconnected,
    ConnectedToMaster,
    ConnectingToNameServer,
    ConnectedToNameServer,
    DisconnectingFromNameServer,
    Authenticating
}
