/*
 * On Photon instantiation, sets the ManualProp's type from data index 0 and its user from the
 * Player whose Photon id is at index 1. No data is streamed.
 */
using UnityEngine;
using DG.Tweening;

// 道具样版
public class PropPhotonViewObserver : Photon.MonoBehaviour
{

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

	public virtual void OnPhotonInstantiate (PhotonMessageInfo info){
		
		gameObject.GetComponent<ManualProp> ().propType = (PropType)(int)photonView.instantiationData [0];
		gameObject.GetComponent<ManualProp> ().usePlayer = PlayerManager.getInstance ().GetPlayerForPhotonId ((int)photonView.instantiationData [1]);
	}
}
