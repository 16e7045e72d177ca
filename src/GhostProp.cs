/*
 * Drives a ghost pickup through a timed opening: a touch reports contact, a networked reply starts
 * the opening, and a 0.1 s repeating timer fills a slider. openGhost sends contactGhost only from
 * the client owning the touching player. CanOpenGhost then records the opener, picks the fill
 * sprite by whether that opener is the local player, and starts openGhostCountTime. A separate
 * respawn countdown runs through showCountTime. CreateAnimation re-enables the collider and plays
 * a squash tween.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class GhostProp : MonoBehaviour
{

    public int index;
    private string key;
    private float currentCountTime;
    private float createCountTime;//道具生成倒计时
    private GameObject canvas;
    private string propName;
    public bool isOpening = false;
    public int photonId = 0;//开启此光芒的id
    private Slider slider;
    private List<Sprite> allSprite;
    public GameObject CoutTimeCanvas;
    /// <summary>
    /// Keeps showCountTime from starting a second createLightnCountTime repeat while one is
    /// running.
    /// </summary>
    public bool isCreateCountTime;
    private float currentTime;
    private EdgeCollider2D edgeCollider2D;
    private GameObject PropBoxSprite;
    /// <summary>
    /// Cleared when the opening countdown ends.
    /// </summary>
    public bool isSelfAITarget;//是否是追逐自己的AI惩罚
    // Use this for initialization
    void Start()
    {
        // The countdown display is found by name anywhere in the hierarchy, while the other parts
        // use fixed child paths, so renaming those children breaks Start.
        CoutTimeCanvas = GameUtility.FindDeepChild(gameObject, "CountTime").gameObject;
        edgeCollider2D = GetComponent<EdgeCollider2D>();
        canvas = transform.FindChild("Canvas").gameObject;
        slider = transform.FindChild("Canvas/HPBar/Slider").GetComponent<Slider>();
        canvas.SetActive(false);
        allSprite = UIResourceManager.GetInstance().GetMatchingNumberSprite();
        PropBoxSprite = transform.FindChild("PropBoxSprite").gameObject;
        CoutTimeCanvas.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {
    }

    public void eatGhost(MapUtils.MapPos mapPos)
    {
        key = key;
        bool shadowOpen = true;
        // The dictionary indexer throws when mapPos has no entry.
        GameObject tmpGo = MapUtils.ghostGoDict[mapPos];
        if (tmpGo != null)
        {
            // An inactive stored object is switched on before the box sprite is hidden and
            // switched off again afterwards, so its active state ends as it began.
            if (!tmpGo.activeSelf)
            {
                tmpGo.SetActive(true);
                shadowOpen = false;
            }
            PropBoxSprite.SetActive(false);
            if (!shadowOpen)
            {
                tmpGo.SetActive(false);
            }

        }
    }
    void HideLightn()
    {
    }
    //光芒生成动画
    public void CreateAnimation()
    {
        edgeCollider2D.enabled = true;


        // Squash and stretch: the first child starts at (1.05, 0.9) and scales to (0.85, 1.15)
        // over 0.25 s, and the completion callback restores unit scale.
        var seq = gameObject.transform.GetChild(0).transform.DOScale(new Vector3(0.85f, 1.15f, 1), 0.25f).SetLoops(1, LoopType.Yoyo).SetEase(Ease.Linear).ChangeStartValue(new Vector3(1.05f, 0.9f, 1), -1);
        seq.OnComplete(() =>
        {
            gameObject.transform.GetChild(0).transform.localScale = new Vector3(1, 1, 1);
        });
        // Clearing isOpening lets the respawned ghost be opened again.
        isOpening = false;


    }
    /// <summary>
    /// 显示生成光芒的倒计时
    /// </summary>
    public void showCountTime(int time)
    {
        currentTime = time;
        CoutTimeCanvas.SetActive(true);
        // One extra second is added, so showCountTime(5) runs the timer for about 6 s, roughly 60
        // ticks.
        createCountTime = time + 1;
        // A repeat that is already running keeps going and picks up the new createCountTime.
        if (isCreateCountTime == false)
        {
            InvokeRepeating("createLightnCountTime", 0.1f, 0.1f);
            isCreateCountTime = true;
        }
        // A zero or negative time hides the display at once; a timer that is running still stops
        // itself once createCountTime reaches 0.
        if (time <= 0)
        {
            CoutTimeCanvas.SetActive(false);
        }
    }

    private void createLightnCountTime()
    {
        createCountTime -= 0.1f;
        if (createCountTime <= 0)
        {
            CancelInvoke("createLightnCountTime");
            isCreateCountTime = false;
        }
        if (createCountTime <= 0)
        {
            CancelInvoke("createLightnCountTime");
            CoutTimeCanvas.SetActive(false);
            isCreateCountTime = false;
        }
    }
    //打开幽灵
    public void openGhost(int photonId, Collider2D other, GameObject playerGo)
    {
        // Nothing is reported while an opening runs or once the box sprite is hidden.
        if (false == isOpening && PropBoxSprite.activeSelf)
        {
            if (playerGo.transform.GetComponent<PhotonView>().photonView.isMine)
            {
                PhotonNetworkManager.contactGhost(photonId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position), other.GetComponent<GhostProp>().index);
            }
        }
    }

    public void CanOpenGhost(int photonId)
    {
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
        currentCountTime = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GetDemonMarkTime;
        InvokeRepeating("openGhostCountTime", 0.1f, 0.1f);
    }

    private void openGhostCountTime()
    {
        currentCountTime -= 0.1f;
        // Same fill rule as the box: with a 4 s mark time, 1 s in gives 1 - 3/4 = 0.25.
        slider.value = 1 - currentCountTime / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GetDemonMarkTime;
        if (currentCountTime <= 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            // CancelInvoke() stops every invoke here, including a respawn countdown that is still
            // running.
            CancelInvoke();
            isOpening = false;
            isSelfAITarget = false;
        }
    }

    public void levealLightnBox(int photonId)
    {
        // Only the recorded opener leaving, or anyone while no opener is recorded, cancels the
        // opening.
        if (photonId == this.photonId || this.photonId == 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            CancelInvoke();
            isOpening = false;
        }
    }

    /// <summary>
    /// Shows a number as two digit sprites, tens then ones, indexed straight into allSprite; only
    /// the last two digits appear, so 123 shows as 2 and 3. Negative numbers change nothing, and
    /// allSprite needs at least ten entries.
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
