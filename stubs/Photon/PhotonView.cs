// Stand-in for PUN classic's PhotonView, PhotonStream and PhotonMessageInfo: network identity of an instantiated object and its OnPhotonSerializeView stream.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    internal int viewIdField;
    internal int ownerId;
    internal int creatorActorNr;
    internal bool isSceneView;
    internal string prefabName;
    internal List<UnityEngine.MonoBehaviour> observed = new List<UnityEngine.MonoBehaviour>();

    bool assigned;
    object[] instantiationDataField;

    public object[] instantiationData
    {
        get { EnsureAssigned(); return instantiationDataField; }
        set { instantiationDataField = value; }
    }

    internal void Assign(NetworkingPeer.PendingInstantiation p)
    {
        viewIdField = p.viewId;
        ownerId = p.ownerId;
        creatorActorNr = p.creator;
        isSceneView = p.isScene;
        instantiationDataField = p.data;
        prefabName = p.prefab;
        assigned = true;
    }

    /// <summary>While PhotonNetwork.Instantiate builds the object (Awake), the view already answers with its network data, as in PUN.</summary>
    void EnsureAssigned()
    {
        if (!assigned && NetworkingPeer.pending != null) Assign(NetworkingPeer.pending);
    }

    /// <summary>True when this client controls the object: its owner, or the master client for a scene object.</summary>
    public bool isMine
    {
        get
        {
            EnsureAssigned();
            if (isSceneView || ownerId == 0) return PhotonNetwork.isMasterClient;
            return ownerId == PhotonNetwork.player.ID;
        }
    }

    /// <summary>The components on this object that write OnPhotonSerializeView (the prefab's observed list).</summary>
    internal void FindObserved()
    {
        // Unlike PUN classic, which serializes only the components listed in the view's
        // ObservedComponents, this stub takes every other component on the object that has a
        // two-argument OnPhotonSerializeView.
        observed.Clear();
        foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (mb == null || mb == this) continue;
            if (NetworkingPeer.FindMethod(mb.GetType(), "OnPhotonSerializeView", 2) != null) observed.Add(mb);
        }
    }

    internal void Serialize(PhotonStream stream, PhotonMessageInfo info)
    {
        foreach (UnityEngine.MonoBehaviour mb in observed)
        {
            if (mb == null) continue;
            MethodInfo m = NetworkingPeer.FindMethod(mb.GetType(), "OnPhotonSerializeView", 2);
            if (m == null) continue;
            try
            {
                m.Invoke(mb, new object[] { stream, info });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}

public class PhotonStream
{
    readonly bool write;
    internal List<object> data;
    int currentItem;

    internal PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting
    {
        get { return write; }
    }

    public object ReceiveNext()
    {
        if (write)
        {
            Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        if (currentItem >= data.Count) return null;
        return data[currentItem++];
    }

    public void SendNext(object obj)
    {
        if (!write)
        {
            Debug.LogError("Error: you cannot write/send to this stream that you are reading!");
            return;
        }
        data.Add(obj);
    }
}

public struct PhotonMessageInfo
{
    /// <summary>
    /// This stub keeps the sender and the view only internally and has no timestamp, unlike PUN
    /// classic, whose PhotonMessageInfo exposes sender, photonView and timestamp.
    /// </summary>
    internal readonly PhotonPlayer senderField;
    internal readonly PhotonView viewField;

    internal PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        senderField = player;
        viewField = view;
    }
}
