/*
 * A Photon view component with no state and an empty, overridable instantiation callback.
 */
using UnityEngine;

public class PowerPhotonViewObserver : Photon.MonoBehaviour
{

    public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }

}
