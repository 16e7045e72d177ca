/*
 * Handles a prop box being eaten. eatPropBox shows the open sprite and schedules HideProp 0.2
 * seconds later. HideProp deactivates the box and puts the normal sprite back, so the box is ready
 * to be shown again. CreateAnimation plays a short squash on the first child, then resets that
 * child's scale.
 */
using Peekaboo;
using UnityEngine;
using DG.Tweening;

public class PropBox : MonoBehaviour
{
    /// <summary>
    /// 0 不可以吃、1可以吃
    /// </summary>
    public bool isEat = false;
    void Start()
    {
    }

    public void eatPropBox()
    {
        bool isShow = true;
		// Switches an inactive box on only long enough to change its sprite, then switches it off
		// again, so the call does not change its visibility.
		if(this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
			isShow = false;
		}
        this.gameObject.transform.FindChild("PropBoxSprite").GetComponent<SpriteRenderer>().sprite = LoadResourceUtils.boxOpenSprite;
        if(isShow == false)
		{
			this.gameObject.SetActive(false);
		}
        Invoke("HideProp", 0.2f);
    }

    public void HideProp()
    {
        this.gameObject.SetActive(false);
        this.gameObject.transform.FindChild("PropBoxSprite").GetComponent<SpriteRenderer>().sprite = LoadResourceUtils.PropBoxNomal;
    }

    public void CreateAnimation()
    {
		// Plays a single 0.25 second tween from (0.53, 0.45, 0.5) to (0.42, 0.58, 1). When it
		// finishes, the child's scale is reset to (1, 1, 1).
		var tween1 = this.gameObject.transform.GetChild(0).transform.DOScale(new Vector3(0.42f, 0.58f, 1), 0.25f).SetLoops(1, LoopType.Yoyo).
			SetEase(Ease.InOutQuad).ChangeStartValue(new Vector3(0.53f, 0.45f, 0.5f));
		tween1.OnComplete (()=> {
			this.gameObject.transform.GetChild(0).transform.localScale = new Vector3(1f, 1f, 1f);
		});

    }

    void Update()
    {
    }
}
