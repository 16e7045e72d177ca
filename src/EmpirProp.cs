/*
 * Runs a timed opening of a prop box: a touch starts a countdown shown on a slider, and the
 * countdown's end or the opener leaving closes it again. openPropBox arms the timer only while no
 * opening runs and the box sprite is still visible. openBoxCountTime then ticks every 0.1 s
 * through InvokeRepeating. eatEmpir hides the box sprite, which blocks any later opening.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using Peekaboo;
using UnityEngine.UI;

public class EmpirProp : MonoBehaviour {

    public int index;
    public EmpirType propType;
    private EmpirPotionData prop;
    private int propCount;
    private Text CountTime;
    private float currentCountTime;
    private GameObject canvas;
    private Slider slider;
    private string propName;
    public bool isOpening = false;
    /// <summary>
    /// Zero means no opener is recorded, and levealPropBox then accepts any id.
    /// </summary>
    public int photonId = 0;//开启道具的id
    private bool isActiviteDeathStone;
    private GameObject PropBoxSprite;
    List<Peekaboo.Player> targetPlayer = new List<Player>();
    // Use this for initialization
    void Start()
    {
        CountTime = transform.FindChild("Canvas/CountTime").GetComponent<Text>();

        canvas = transform.FindChild("Canvas").gameObject;

        slider = transform.FindChild("Canvas/HPBar/Slider").GetComponent<Slider>();
        PropBoxSprite = transform.FindChild("PropBoxSprite").gameObject;
        // Starts hidden; openPropBox shows the progress canvas when an opening begins.
        canvas.SetActive(false);
    }
    public void eatEmpir()
    {
        PropBoxSprite.SetActive(false);
    }

    //打开道具盒
    public void openPropBox(int photonId, Collider2D other, GameObject playerGo)
    {
        if (false == isOpening && PropBoxSprite.activeSelf)
        {
            isOpening = true;
            canvas.SetActive(true);
            currentCountTime = GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GetExpPotionTime;
            CountTime.text = currentCountTime + "";
            InvokeRepeating("openBoxCountTime", 0.1f, 0.1f);
            this.photonId = photonId;
            // Every client runs the local countdown, but only the client that owns the touching
            // player sends contactEmpir, so other clients don't report the same touch.
            if (playerGo.transform.GetComponent<PhotonView>().photonView.isMine)
            {
                PhotonNetworkManager.contactEmpir(photonId, MapUtils.convertWorldPos2TiledPos(other.gameObject.transform.position), other.GetComponent<EmpirProp>().index);
            }



        }
    }


    private void openBoxCountTime()
    {

        CountTime.enabled = false;
        currentCountTime -= 0.1f;
        // The slider fills from 0 to 1; with a 3 s duration, after ten ticks currentCountTime is 2
        // and the value is 1 - 2/3 ≈ 0.33.
        slider.value = 1 - currentCountTime / GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].GetExpPotionTime;

        if (currentCountTime <= 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            // CancelInvoke with no argument stops every Invoke pending on this component, not only
            // this timer.
            CancelInvoke();

            isOpening = false;
        }
    }

    public void levealPropBox(int photonId)
    {
        // Only the recorded opener leaving, or anyone when no opener is recorded, stops the
        // opening.
        if (photonId == this.photonId || this.photonId == 0)
        {
            canvas.SetActive(false);
            slider.value = 0;
            CancelInvoke();
            isOpening = false;
        }
    }
}
