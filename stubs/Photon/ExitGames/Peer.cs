// Stand-in for ExitGames.Client.Photon's ConnectionProtocol, PeerStateValue and PhotonPeer (Photon3Unity3D): the connection state as PUN reads it.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
        WebSocket = 4,
        WebSocketSecure = 5
    }

    public enum PeerStateValue : byte
    {
        Disconnected = 0,
        Connecting = 1,
        InitializingApplication = 10,
        Connected = 3,
        Disconnecting = 4
    }

    public class PhotonPeer
    {
        volatile PeerStateValue peerState = PeerStateValue.Disconnected;

        public PeerStateValue PeerState
        {
            get { return peerState; }
            protected set { peerState = value; }
        }
    }
}
