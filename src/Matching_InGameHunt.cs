/*
 * Drives the loading bar shown while entering a hunt match. Awake sets the background from the
 * main scene index and starts the bar at a random 5 to 12 percent. It then adds two more random
 * jumps of 10 to 21 percent, 0.8 seconds apart. UpdateLoadingStep maps each reported step to about
 * 25 percent per step with random jitter, and never moves the bar backwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class Matching_InGameHunt : UIBaseWindow {
    public static Matching_InGameHunt instance;

    Image fillAmmount;
    private int changSteps=0;
    private int loadingStep;
    Text LoadingNum;
    Image Image_BG;  //背景图
    
	void Awake ()
    {
        instance = this;
        fillAmmount = GameUtility.FindDeepChild<Image>(gameObject, "FillAmmount");
        LoadingNum = GameUtility.FindDeepChild<Text>(gameObject, "LoadingNum");
        Image_BG = GameUtility.FindDeepChild<Image>(gameObject, "Image_BG");
       
        Image_BG.sprite = UIResourceManager.GetInstance().GetAllBG()[GamePlayData.GetInstance().mainScenceIndex];

        int steps = UnityEngine.Random.Range(5,13);
        changSteps += steps;

        fillAmmount.fillAmount = changSteps / 100.0f;
        LoadingNum.text = (int)(fillAmmount.fillAmount * 100.0f) + " %";

        GameUtility.GetInstance().DelayTime(0.8f,()=> {

            LoadingSlider();

            GameUtility.GetInstance().DelayTime(0.8f, () => {

                LoadingSlider();
               
            });
        });
    }

    void LoadingSlider()
    {
        int steps = UnityEngine.Random.Range(10, 22);
        changSteps += steps;

        fillAmmount.fillAmount = changSteps / 100.0f;
        LoadingNum.text = (int)(fillAmmount.fillAmount * 100.0f) + " %";
    }

    public void UpdateLoadingStep(int step)
    {
        //原地
        if (step < loadingStep)
        {
            return;
        }
        Debug.LogError("加载进度\t"+step);
        // For step 2 num is 40 to 59, step 3 gives 65 to 84, and step 4 gives 90 to 109, which
        // always passes 88 and snaps the bar to 100 percent.
        int num = step * 25 + UnityEngine.Random.Range(-10, 10);
       
        // A target below the current percentage is ignored, so the random jumps from Awake are
        // never undone.
        if (changSteps > num)
        {
            return;
        }

        {
            // The full-bar branch records the step but leaves changSteps unchanged.
            if (num > 88)
            {
                num = 100;
                loadingStep = step;
                fillAmmount.fillAmount = 1;
                LoadingNum.text = (int)(fillAmmount.fillAmount * 100.0f) + " %";
                return;
            }
        }

        fillAmmount.fillAmount = num / 100.0f;
        LoadingNum.text = (int)(fillAmmount.fillAmount * 100.0f) + " %";

        loadingStep = step;
        changSteps = num;
    }
    
}
