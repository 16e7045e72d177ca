/*
 * Shows the night banner in survival mode, using a single full sprite for the last three nights
 * and digit images for earlier nights. Awake records the starting positions, hides the digit
 * images, loads the night sprite list and copies the current night count from SurvivalPanel.
 * TotalNightNum must be set before DealNightAni, which advances the night count by one and picks
 * the banner from how many nights remain. CleanOldThing restores the single-sprite layout and runs
 * first in each of the last-nights cases.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class NightComingControl : MonoBehaviour {

    public static NightComingControl instance;

    Image image_First;
    Image image_Number1;
    Image image_Number2;
    Image image_Second;
    Vector2 sizeOfLastNightTwoOrThree = new Vector2(495.0f, 134.0f);
    Vector2 sizeOfNormal = new Vector2(125.0f, 135.0f);
    Vector2 sizeOfLastNight = new Vector2(495.0f, 134.0f);

    /// <summary>
    /// Indices 0 to 9 are used as digit sprites, and the last three entries as the banners for the
    /// third-last, second-last and last nights.
    /// </summary>
    List<Sprite> allSprite;
    private int totalNightNum;
    /// <summary>
    /// Set in the Inspector; a lone digit is moved here to sit centred when the second digit is
    /// hidden.
    /// </summary>
    public Vector3 middleNumPosition_OneNumber;
    Vector3 oldPosition_oneNumber;
    Vector3 oldPosition_Transfrom;

    public int TotalNightNum
    {
        private get { return totalNightNum; }
        set { totalNightNum = value; }
    }

    int nightNumNow;

    public int NightNumNow
    {
        private get
        {
            return nightNumNow;
        }
        set
        {
            nightNumNow = value;
            Debug.LogError("NightNumNowNightNumNowNightNumNow\t\t"+NightNumNow);
        }
    }
    void Awake()
    {
        instance = this;
        image_First = GameUtility.FindDeepChild<Image>(gameObject, "Image_First");
        image_Number1 = GameUtility.FindDeepChild<Image>(gameObject, "Image_Number1");
        image_Number2 = GameUtility.FindDeepChild<Image>(gameObject, "Image_Number2");
        image_Second = GameUtility.FindDeepChild<Image>(gameObject, "Image_Second");
        oldPosition_oneNumber = image_Number1.rectTransform.anchoredPosition;
        // Saved so every layout change can put the frame back at its starting position.
        oldPosition_Transfrom = this.transform.GetComponent<Image>().rectTransform.anchoredPosition;
        CleanOldThing();
        allSprite = UIResourceManager.GetInstance().GetGameNight();
        // Starting from the panel's count means the first DealNightAni shows the night after it.
        NightNumNow = SurvivalPanel.instance.NightTimes;
    }
    

    public void DealNightAni()
    {
        NightNumNow++;
        // Example: with TotalNightNum 10, night 8 leaves 2 and shows the third-from-last sprite,
        // night 10 leaves 0 and shows the last one, and nights 1 to 7 go to default.
        switch (TotalNightNum-NightNumNow)
        {
            case 2:
                CleanOldThing();
                this.gameObject.GetComponent<Image>().sprite = allSprite[allSprite.Count - 3];
                this.gameObject.GetComponent<Image>().rectTransform.sizeDelta = sizeOfLastNightTwoOrThree;
                this.gameObject.GetComponent<Image>().rectTransform.anchoredPosition = oldPosition_Transfrom;

                break;

            case 1:
                CleanOldThing();
                this.gameObject.GetComponent<Image>().sprite = allSprite[allSprite.Count - 2];
                this.gameObject.GetComponent<Image>().rectTransform.sizeDelta = sizeOfLastNightTwoOrThree;
                this.gameObject.GetComponent<Image>().rectTransform.anchoredPosition = oldPosition_Transfrom;


                break;

            case 0:
                CleanOldThing();
                this.gameObject.GetComponent<Image>().sprite = allSprite[allSprite.Count - 1];
                this.gameObject.GetComponent<Image>().rectTransform.sizeDelta = sizeOfLastNight;
                this.gameObject.GetComponent<Image>().rectTransform.anchoredPosition = oldPosition_Transfrom;

                break;


            // Any other remainder, including negative ones once the count passes the total, hides
            // the frame sprite and spells the night number with the digit images.
            default:
                this.gameObject.GetComponent<Image>().rectTransform.sizeDelta = sizeOfLastNight;
                this.gameObject.GetComponent<Image>().rectTransform.anchoredPosition = oldPosition_Transfrom;

                image_First.gameObject.SetActive(true);
                image_Number1.gameObject.SetActive(true);
                image_Number2.gameObject.SetActive(true);
                image_Second.gameObject.SetActive(true);

                this.gameObject.GetComponent<Image>().enabled = false;

                // Night 7 uses sprite 7 in the centred position; night 12 uses sprites 1 and 2,
                // with the first digit back at its original position.
                if (NightNumNow < 10)
                {
                    image_Number1.sprite = allSprite[NightNumNow];
                    image_Number2.gameObject.SetActive(false);
                    image_Number1.rectTransform.anchoredPosition = middleNumPosition_OneNumber;
                }
                else
                {
                    image_Number1.rectTransform.anchoredPosition = oldPosition_oneNumber;
                    image_Number1.sprite = allSprite[NightNumNow / 10];
                    image_Number2.sprite = allSprite[NightNumNow % 10];
                }

                break;

        }

    }

    public void CleanOldThing()
    {
        image_First.gameObject.SetActive(false);
        image_Number1.gameObject.SetActive(false);
        image_Number2.gameObject.SetActive(false);
        image_Second.gameObject.SetActive(false);
        this.gameObject.GetComponent<Image>().enabled = true;
        this.gameObject.GetComponent<Image>().rectTransform.sizeDelta = sizeOfLastNight;
        this.gameObject.GetComponent<Image>().rectTransform.anchoredPosition = oldPosition_Transfrom;

    }

	// Update is called once per frame
	void Update () {
	
	}
}
