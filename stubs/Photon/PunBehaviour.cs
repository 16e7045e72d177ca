// Stand-in for PUN classic's Photon.MonoBehaviour and Photon.PunBehaviour: MonoBehaviour with photonView, and the virtual PUN callbacks the game overrides.
using ExitGames.Client.Photon;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = GetComponent<PhotonView>();
                return pvCache;
            }
        }
    }

    public class PunBehaviour : Photon.MonoBehaviour
    {
        public virtual void OnConnectedToPhoton() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
        public virtual void OnConnectionFail(DisconnectCause cause) { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged) { }
    }
}
