/*
 * Shows a timed pop-up announcing a chest the player received, with the chest's name, its icon and
 * a button that opens the knapsack. Awake stores the component in the static instance field, so
 * the most recently awakened BuyBoxTips is the one other code reaches, and the tip starts hidden.
 * Init shows the tip, picks the icon from the box type, replays the tween and restarts a
 * five-second coroutine that hides the tip again. The open button cancels that coroutine and hides
 * the tip at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuyBoxTips : MonoBehaviour
{
    //BuyBoxTips instance
    public static BuyBoxTips instance;
    //BuyBoxTips部分UI组件
    private Image boxIcon;
    private GameObject openBtn;
    private GameObject tips;
    private Text Text_BoxName;
    // Use this for initialization
    void Awake()
    {
        instance = this;
        boxIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_Icon");
        openBtn = GameUtility.FindDeepChild(gameObject, "Button_Open").gameObject;
        tips = GameUtility.FindDeepChild(gameObject, "tips").gameObject;
        Text_BoxName = GameUtility.FindDeepChild<Text>(gameObject, "Text_BoxName");
        tips.gameObject.SetActive(false);
        EventTriggerListener.OnClickAddListener(openBtn, () =>
        {
            UIMainController.GetInstance().Push(UIType.Knapsack);
            UIWindowManager.GetInstance().GetWindow(UIType.Knapsack).GetComponent<Knapsack>().Init(2);
            // Stopping by the string name works because Init starts the coroutine with the same
            // string.
            StopCoroutine("hideTips");
            HideTips();
        });

    }
    /// <summary>
    /// 外部初始化函数，显示宝箱提示
    /// </summary>

    public void Init(KnapsackProp boxType, string name)
    {
        tips.gameObject.SetActive(true);
        Text_BoxName.text = name;
        // Box types other than the four listed keep the previous sprite, while the name still
        // updates.
        switch (boxType)
        {
            case KnapsackProp.Bronze_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("BronzeChest");
                break;
            case KnapsackProp.Silver_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("SilverChest");
                break;
            case KnapsackProp.Gold_Box:
                boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("GoldenChest");
                break;
			case KnapsackProp.Ghost_Box:
				boxIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("DemonChest");
				break;
        }
        this.gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
        // Stopping before starting restarts the five-second timer, so a second Init during a
        // showing tip extends it instead of letting the first timer hide the new tip early.
        StopCoroutine("hideTips");
        StartCoroutine("hideTips");
    }
    IEnumerator hideTips()
    {
        yield return new WaitForSeconds(5);
        HideTips();
    }
    public void HideTips()
    {
        tips.gameObject.SetActive(false);
        // Restarting and then pausing leaves the tween at its start state rather than partway
        // through.
        this.gameObject.GetComponent<DOTweenAnimation>().DORestart(false);
        this.gameObject.GetComponent<DOTweenAnimation>().DOPause();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
