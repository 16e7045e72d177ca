// Stand-in for PUN classic's RoomInfo and Room: the joined room's name, flags and custom properties, synced through the match server stand-in.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    internal const byte KeyMaxPlayers = 255, KeyIsVisible = 254, KeyIsOpen = 253, KeyMasterClientId = 248;

    protected bool openField = true;
    protected bool visibleField = true;
    protected byte maxPlayersField;
    protected string nameField;
    internal int playerTtl;
    internal string[] propertiesListedInLobby = new string[0];

    public Hashtable CustomProperties { get; internal set; }

    public string Name
    {
        get { return nameField; }
        internal set { nameField = value; }
    }

    protected internal RoomInfo(string roomName, Hashtable properties)
    {
        CustomProperties = new Hashtable();
        nameField = roomName;
        if (properties != null) InternalCacheProperties(properties);
    }

    /// <summary>Applies a property change as the server sends it (byte keys for the room's flags, string keys for the custom ones).</summary>
    internal void InternalCacheProperties(Hashtable propertiesToCache)
    {
        foreach (KeyValuePair<object, object> kv in propertiesToCache)
        {
            if (kv.Key is byte)
            {
                byte key = (byte)kv.Key;
                if (key == KeyIsOpen) openField = (bool)kv.Value;
                else if (key == KeyIsVisible) visibleField = (bool)kv.Value;
                else if (key == KeyMaxPlayers) maxPlayersField = (byte)kv.Value;
            }
            else if (kv.Key is string)
            {
                if (kv.Value == null) CustomProperties.Remove(kv.Key);
                else CustomProperties[kv.Key] = kv.Value;
            }
        }
    }

    public string ToStringFull()
    {
        return string.Format("Room: '{0}' {1},{2} {4}/{3} customProps: {5}", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", maxPlayersField, PhotonNetwork.playerList.Length, CustomProperties.ToString());
    }
}

public class Room : RoomInfo
{
    internal Room(string roomName, Hashtable properties) : base(roomName, properties)
    {
    }

    public bool IsOpen
    {
        get { return openField; }
        set
        {
            if (value != openField)
            {
                PhotonNetwork.networkingPeer.OpSetPropertiesOfRoom(new Hashtable() { { KeyIsOpen, value } });
            }
            openField = value;
        }
    }

    /// <summary>Obsolete PUN alias of IsOpen.</summary>
    public bool open
    {
        get { return IsOpen; }
        set { IsOpen = value; }
    }

    public int PlayerCount
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    /// <summary>PUN classic: merges at once and calls OnPhotonCustomRoomPropertiesChanged here; the server tells the others.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable customProps = NetworkingPeer.StripToStringKeys(propertiesToSet);
        bool noCas = expectedValues == null || expectedValues.Count == 0;
        if (noCas)
        {
            NetworkingPeer.MergeProperties(CustomProperties, customProps);
        }
        // The webForward flag is not passed on in this stub, unlike PUN classic, which sends it
        // with the room property change.
        PhotonNetwork.networkingPeer.OpSetPropertiesOfRoom(customProps, NetworkingPeer.StripToStringKeys(expectedValues));
        if (noCas)
        {
            NetworkingPeer.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", customProps);
        }
    }
}
