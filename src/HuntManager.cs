/*
 * A scene component whose Update and recoverEnergy bodies are empty, so it does nothing.
 */
using UnityEngine;
using DG.Tweening;

public class HuntManager : MonoBehaviour {
	
	void Update () 
	{
		
	}

    private void recoverEnergy()
    {
        
    }
}
