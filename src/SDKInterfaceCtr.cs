/*
 * Empty MonoBehaviour with no fields or methods; attaching it adds no behaviour.
 */
using UnityEngine;
using LitJson;


public class SDKInterfaceCtr : MonoBehaviour {




}
