using UnityEngine;
using Peekaboo;
using DG.Tweening;
public class HideScript : MonoBehaviour
{
    Player player;
    // Use this for initialization
    void Start()
    {

    }



}
