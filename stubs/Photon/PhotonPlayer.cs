// Stand-in for PUN classic's PhotonPlayer: an actor of the room with its custom properties, synced through the match server stand-in.
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal int actorID = -1;
    internal string userId;
    internal bool isLocal;
    internal bool isInactive;

    internal PhotonPlayer(bool isLocal, int actorID, Hashtable properties)
    {
        this.isLocal = isLocal;
        this.actorID = actorID;
        CustomProperties = new Hashtable();
        if (properties != null) InternalCacheProperties(properties);
    }

    public int ID
    {
        get { return actorID; }
    }

    public Hashtable CustomProperties { get; internal set; }

    internal bool IsMasterClient
    {
        get { return PhotonNetwork.networkingPeer.masterClientId == ID; }
    }

    public bool isMasterClient
    {
        get { return IsMasterClient; }
    }

    /// <summary>PUN classic: merges at once and calls OnPhotonPlayerPropertiesChanged here; the server tells the others.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null) return;
        Hashtable customProps = NetworkingPeer.StripToStringKeys(propertiesToSet);
        bool noCas = expectedValues == null || expectedValues.Count == 0;
        bool inOnline = actorID > 0;
        if (noCas)
        {
            NetworkingPeer.MergeProperties(CustomProperties, customProps);
        }
        if (inOnline)
        {
            // The webForward flag is not passed on in this stub, unlike PUN classic, which sends
            // it with the property change.
            PhotonNetwork.networkingPeer.OpSetPropertiesOfActor(actorID, customProps, NetworkingPeer.StripToStringKeys(expectedValues));
        }
        if (!inOnline || noCas)
        {
            NetworkingPeer.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, customProps });
        }
    }

    internal void InternalCacheProperties(Hashtable properties)
    {
        foreach (KeyValuePair<object, object> kv in properties)
        {
            if (kv.Key is string)
            {
                if (kv.Value == null) CustomProperties.Remove(kv.Key);
                else CustomProperties[kv.Key] = kv.Value;
            }
        }
    }

    public override string ToString()
    {
        return "#" + ID.ToString("00") + (isInactive ? " (inactive)" : "") + (IsMasterClient ? "(master)" : "");
    }
}
