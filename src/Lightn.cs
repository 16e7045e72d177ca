/*
 * Runs a light pickup on the map. Contact is reported over the network, and the reply starts a
 * timed opening shown on a slider. Once eaten, the pickup disables its collider and hides its
 * sprite until a respawn countdown and CreateAnimation bring it back. openLightn reports only from
 * the client owning the touching player, and only while LightnSprite is visible and no opening
 * runs. CanEatLight records the opener, picks its fill sprite and starts openLightnCountTime.
 * showCountTime starts createLightnCountTime, which fills countTimeImage against the mode's
 * RenewalofLighting value.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class Lightn : MonoBehaviour {

    public int index;


    private float currentCountTime;
    private float createCountTime;//道具生成倒计时
    private GameObject canvas;
    private string propName;
    public bool isOpening = false;
    public int photonId = 0;//开启此光芒的id
    private Slider slider;
    public Image countTimeImage;//倒计时图片

    private List<Sprite> allSprite;
    private List<Image> countTimeImages;
    private GameObject NumGo;
    public GameObject CoutTimeCanvas;
    public bool isCreateCountTime;
    private float currentTime;
    private EdgeCollider2D edgeCollider2D;
    public bool isSelfAITarget;//是否是追逐自己的AI惩罚
    // Use this for initialization
    void Start()
    {
        CoutTimeCanvas = GameUtility.FindDeepChild(gameObject, "CoutTimeCanvas").gameObject;
        edgeCollider2D = GetComponent<EdgeCollider2D>();
        // FindChild returns null for a missing path, so a renamed child makes Start fail with a
        // null reference.
        canvas = transform.FindChild("Canvas").gameObject;
        countTimeImage = transform.FindChild("CoutTimeCanvas/CountTimeImage").GetComponent<Image>();
        slider = transform.FindChild("Canvas/HPBar/Slider").GetComponent<Slider>();
        NumGo = GameUtility.FindDeepChild(gameObject, "Num").gameObject;
        canvas.SetActive(false);
        countTimeImage.gameObject.SetActive(false);
        allSprite = UIResourceManager.GetInstance().GetMatchingNumberSprite();
        // Digit images are collected in hierarchy order under Num, so the first is the tens digit
        // and the second the ones digit for TurnNumnerToImage.
        countTimeImages = new List<Image>(NumGo.transform.GetComponentsInChildren<Image>());
        NumGo.SetActive(false);
        CoutTimeCanvas.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {


    }

    /// <summary>
    /// Disabling the collider stops further contacts; the sprite is then hidden on the object
    /// stored for mapPos, and the indexer throws when mapPos is missing.
    /// </summary>
    public void eatLightn(MapUtils.MapPos mapPos)
    {
        OpenLightnSuccess();
        MapUtils.lightnGoDict[mapPos].transform.FindChild("LightnSprite").gameObject.SetActive(false);
    }
    void HideLightn()
    {
        Debug.Log("HideLightnHideLightnHideLightnHideLightn");
    }
    //光芒生成动画
    public void CreateAnimation()
    {
        // Re-enabling the collider lets players touch the respawned light again.
        GetComponent<EdgeCollider2D>().enabled = true;
        var seq = gameObject.transform.GetChild(0).transform.DOScale(new Vector3(0.85f,1.15f,1), 0.25f).SetLoops(1, LoopType.Yoyo).SetEase(Ease.Linear).ChangeStartValue(new Vector3(1.05f,0.9f,1),-1);
        seq.OnComplete(()=>
        {
            gameObject.transform.GetChild(0).transform.localScale = new Vector3(1,1,1);
        } );
        isOpening = false;


    }
    /// <summary>
    /// 显示生成光芒的倒计时
    /// </summary>
    public void showCountTime(int time)
    {
        Debug.Log(time + "timetimetimetimetimetimetimetimetimetimetimetime");
        currentTime = time;
        CoutTimeCanvas.SetActive(true);
        NumGo.SetActive(true);
        // With time = 5 the timer runs about 6 s while the digits show 0 and 5, and the fill
        // starts at 1 - 6 / RenewalofLighting.
        createCountTime = time + 1;
        countTimeImage.gameObject.SetActive(true);
        // The digits are set only here; the timer ticks don't update them.
        TurnNumnerToImage(time, countTimeImages);
        if (isCreateCountTime == false)
        {
            InvokeRepeating("createLightnCountTime", 0.1f, 0.1f);
            isCreateCountTime = true;
        }
        if (time <= 0)
        {
            CoutTimeCanvas.SetActive(false);
            NumGo.SetActive(false);
        }
    }

    private void createLightnCountTime()
    {
        createCountTime -= 0.1f;
        countTimeImage.fillAmount =1- createCountTime / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].RenewalofLighting;
        if (createCountTime <= 0)
        {
            CancelInvoke("createLightnCountTime");
            isCreateCountTime = false;
        }
        if (createCountTime <= 0)
        {
            CancelInvoke("createLightnCountTime");
            CoutTimeCanvas.SetActive(false);
            NumGo.SetActive(false);
            isCreateCountTime = false;
            // Resetting the fill leaves the image empty for the next countdown.
            countTimeImage.fillAmount = 0;
        }
    }
    //打开光芒
    public void openLightn(int photonId, Collider2D other, GameObject playerGo)
    {
        // Nothing is reported while an opening runs or after eatLightn hid the sprite.
        if (false == isOpening && this.transform.FindChild("LightnSprite").gameObject.activeSelf)
        {
            if (playerGo.transform.GetComponent<PhotonView>().photonView.isMine)
            {
                PhotonNetworkManager.contactLightn(photonId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position), other.GetComponent<Lightn>().index);
            }
        }
    }

    public void CanEatLight(int photonId)
    {
        Debug.LogError("isOpening\t"+isOpening);
        isOpening = true;
        this.photonId = photonId;
        canvas.SetActive(true);
        // The local player's own openings and opponents' openings get different slider fill
        // sprites.
        if (photonId == PlayerManager.getInstance().GetSelfPlayer().GetPhotonPlayerId())
        {
            transform.FindChild("Canvas/HPBar/Slider/Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.selfOpenBoxFill;
        }
        else
        {
            transform.FindChild("Canvas/HPBar/Slider/Fill Area/Fill").GetComponent<Image>().sprite = LoadResourceUtils.oppositeOpenBoxFill;
        }
        // Duration comes from the current game mode; openLightnCountTime divides by the same value
        // to fill the slider.
        currentCountTime = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].OpenLightingTime;
        InvokeRepeating("openLightnCountTime", 0.1f, 0.1f);
        this.photonId = photonId;
    }

    private void openLightnCountTime()
    {
        // The first opening tick hides the respawn digits.
        NumGo.SetActive(false);
        currentCountTime -= 0.1f;
        slider.value = 1 - currentCountTime / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].OpenLightingTime;
        if (currentCountTime <= 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            // CancelInvoke() also stops a respawn countdown that is still running.
            CancelInvoke();
            isOpening = false;
            isSelfAITarget = false;
        }
    }

    /// <summary>
    /// 光芒开启成功
    /// </summary>
    private void OpenLightnSuccess()
    {
        GetComponent<EdgeCollider2D>().enabled = false;
    }

    public void levealLightnBox(int photonId)
    {
        // Only the opener recorded by CanEatLight cancels the opening by leaving.
        if (photonId == this.photonId)
        {
            canvas.SetActive(false);
            slider.value = 0;
            CancelInvoke();
            isOpening = false;
        }
    }

    /// <summary>
    /// Same two-digit display as the ghost: only the last two digits show, so 7 shows as 0 and 7.
    /// </summary>
    public void TurnNumnerToImage(int number, List<Image> listImage)
    {

        if (number >= 0)
        {
            listImage[0].sprite = allSprite[(number % 100) / 10];
            if (listImage.Count > 1)
            {
                listImage[1].sprite = allSprite[number % 10];
            }

        }
    }
}
