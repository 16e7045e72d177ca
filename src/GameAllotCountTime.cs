/*
 * Runs the countdown shown once a side has been picked. changeNum is called three times in a row
 * and steps the Num image from 3 to 2 to 1, then hides it and plays the go sounds.
 * playerCountTimeAnim spawns a ready-go particle effect under this object and changes the canvas
 * camera's zoom. It plays the ready sound at once and the go sounds after 2.4 seconds. After 3
 * seconds it removes the particle and sets the zoom back to 700.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 选好阵营倒数时间
/// </summary>

public class GameAllotCountTime : MonoBehaviour
{

    /// <summary>
    /// Starts at 3 and is never reset, so the countdown works once for each instance.
    /// </summary>
    private int index = 3;

    private Image Num;

    private DOTweenAnimation doTweenAnim;   

    /// <summary>
    /// Local position given to the spawned particle effect.
    /// </summary>
    public Vector3 position;

    public int cameraSize = 15;

    // Use this for initialization
    void Start()
    {
        Num = transform.FindChild("Num").GetComponent<Image>();
        doTweenAnim = Num.gameObject.transform.GetComponent<DOTweenAnimation>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// ready go 特效
    /// </summary>
    public void playerCountTimeAnim()
    {
        GameObject particle = (GameObject)GameObject.Instantiate(LoadResourceUtils.ReadyGo);
        particle.transform.SetParent(transform);
        particle.transform.localEulerAngles = Vector3.zero;
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = position;
        particle.gameObject.SetActive(true);
        Debug.LogError(GameUIManager.instance.GetComponent<Canvas>() + "GameUIManager.instance.GetComponent<Canvas>()");
        GameUIManager.instance.GetComponent<Canvas>().worldCamera.orthographicSize = cameraSize;
        GameUIManager.instance.GetComponent<Canvas>().worldCamera.transform.localEulerAngles = Vector3.zero;
        // The camera goes back to size 700 when the particle's duration ends and again at the
        // 3-second cleanup, whichever comes first.
        GameUtility.GetInstance().DelayTime(particle.GetComponent<ParticleSystem>().duration, () =>
        {
            GameUIManager.instance.GetComponent<Canvas>().worldCamera.orthographicSize = 700;
        });
        // This replaces cameraSize on the same camera, so the size in effect until the delayed
        // reset is 7.
        GameUIManager.instance.gameObject.GetComponent<Canvas>().worldCamera.orthographicSize = 7;
        AudioManager.instance.PlayEffect(SoundType.Sound_Ready);
        GameUtility.GetInstance().DelayTime(2.4f, () =>
        {
            AudioManager.instance.PlayEffect(SoundType.Sound_Go);
            AudioManager.instance.PlayEffect(SoundType.Sound_viking);
        });

        GameUtility.GetInstance().DelayTime(3, () =>
        {
            GameObject.Destroy(particle);
            GameUIManager.instance.gameObject.GetComponent<Canvas>().worldCamera.orthographicSize = 700;
        });
    }

    /// <summary>
    /// Each call moves down one step: the first shows 2, the second shows 1, and the third hides
    /// the image. Calls after that take index below zero, where no case matches, so they do
    /// nothing.
    /// </summary>
    public void changeNum()
    {
        index -= 1;
        switch (index)
        {
            case 2:
                Num.sprite = LoadResourceUtils.AllotCountTimeNum2;
                break;
            case 1:
                Num.sprite = LoadResourceUtils.AllotCountTimeNum1;
                break;
            case 0:
                Num.enabled = false;
                AudioManager.instance.PlayEffect(SoundType.Sound_Go);
                AudioManager.instance.PlayEffect(SoundType.Sound_viking);
                break;
        }

    }

}
