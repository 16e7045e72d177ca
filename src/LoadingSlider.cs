/*
 * Drives the loading bar, the ring fill and the percent text from LoadingGame's step numbers,
 * through a static instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSlider : MonoBehaviour
{
    public static LoadingSlider instance;
    private Slider loadingSlider;
    private Image circleImage;
    private Text loadingTxt;
    private int nowShowNum;
    private float eachAddNum;
    private float totalLoadingStep = 10f;

    void Awake()
    {
        instance = this;
        loadingTxt = transform.FindChild("Loading Circle Background/LoadingText").GetComponent<Text>();
        loadingSlider = transform.FindChild("Bottom/BarSlider").GetComponent<Slider>();
        circleImage = transform.FindChild("Loading Circle Background/Loading Circle").GetComponent<Image>();
        eachAddNum = 100f / totalLoadingStep;
    }

    /// <summary>
    /// 按加载步骤更新进度条，进度只增不减
    /// </summary>
    public void UpdateLoadingSlider(int loadingStep)
    {
        // Each step is worth 10% plus a random 3 to 7; for example, step 5 gives 53 to 57. Any
        // result of 90 or more, such as step 9, shows 100. Values below the one already shown are
        // ignored, so the bar never moves back.
        int percent = (int)(eachAddNum * loadingStep) + Random.Range(3, 8);
        if (percent >= 90)
        {
            percent = 100;
        }
        if (percent >= nowShowNum)
        {
            loadingTxt.text = percent + "%";
            loadingSlider.value = percent / 100f;
            circleImage.fillAmount = percent / 100f;
            nowShowNum = percent;
        }
    }

    void Update()
    {
    }
}
