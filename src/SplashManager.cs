using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SplashManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
