/*
 * Window offering to replay a video. The again button pops the window from the UI stack, while the
 * close button only writes a log line. Enabling the window plays a coin particle burst that is
 * destroyed once it finishes.
 */
using UnityEngine;

public class WatchAdsAgainPannel : UIBaseWindow
{

    private GameObject againBtnGo;
    private GameObject closebtnGo;

    private bool isShowingInScene;

    // Use this for initialization
    void Start()
    {
        againBtnGo = GameUtility.FindDeepChild(this.gameObject, "AgainBtn").gameObject;
        closebtnGo = GameUtility.FindDeepChild(this.gameObject, "Closebtn").gameObject;
        EventTriggerListener.OnClickAddListener(againBtnGo, ShowVideoAgain);
        EventTriggerListener.OnClickAddListener(closebtnGo, CloseThisPannel);
        isShowingInScene = true;
        Debug.Log("--------\t:再次看视频pannel");
    }

    private void Update()
    {
    }
    void ShowVideoAgain()
    {
        Debug.Log("-------\t再次播放视频");
        UIMainController.GetInstance().Pop();
    }
    void CloseThisPannel()
    {
        Debug.Log("-------\t关闭窗口 close");
    }

    public override void OnWindowEnable()
    {
        // The burst is instantiated under this window's transform, then reset to unit scale and
        // placed at local z -5 so it sits with the window.
        GameObject particle = Instantiate(UIResourceManager.GetInstance().LoadParticle("Coin50"), Vector3.zero, Quaternion.identity, transform) as GameObject;
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = new Vector3(0, 0, -5);

        // The wait is the particle system's configured duration, after which only this instance is
        // destroyed; bursts from other enables are unaffected.
        GameUtility.GetInstance().DelayTime(particle.GetComponent<ParticleSystem>().duration, delegate ()
        {
            Destroy(particle.gameObject);
        });
    }

}
