/*
 * Reward window that plays a coin particle burst each time it is enabled. Clicking either its
 * confirm button or its close button pops it off the main UI controller's stack.
 */
using UnityEngine;

public class EnsureRewardVideo : UIBaseWindow
{

    private GameObject enSureBtnGo;
    private GameObject closeBtnGo;

    // Use this for initialization
    void Start ()
    {
        enSureBtnGo = GameUtility.FindDeepChild(this.gameObject, "EnsureBtn").gameObject;
        closeBtnGo = GameUtility.FindDeepChild(this.gameObject, "Closebtn").gameObject;
        EventTriggerListener.OnClickAddListener(enSureBtnGo, CloseRewardPannel);
        EventTriggerListener.OnClickAddListener(closeBtnGo, CloseRewardPannel);
    }

    public override void OnWindowEnable()
    {
        GameObject particle = Instantiate(UIResourceManager.GetInstance().LoadParticle("Coin50"), Vector3.zero, Quaternion.identity, transform) as GameObject;
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = new Vector3(0,0,-5);

        // The particle is parented to this window, reset to unit scale and set at local z -5. It
        // is destroyed after its system's configured duration, so each enable cleans up its own
        // burst.
        GameUtility.GetInstance().DelayTime(particle.GetComponent<ParticleSystem>().duration, delegate ()
        {
            Destroy(particle.gameObject);
        });
    }

    void CloseRewardPannel()
    {
        UIMainController.GetInstance().Pop();
    }
}
