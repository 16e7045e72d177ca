/*
 * Shows a random tip sprite from UIResourceManager. Once InitTipsAnimation is called, it scrolls
 * the tip upward every five seconds, after a two-second start, and swaps in a new tip every other
 * cycle. tipIndexs is a pool of unused sprite indexes: each pick removes one, and the pool is
 * refilled once it is empty, so no tip repeats until all have been shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Tips : MonoBehaviour {

    public int index;
    Image TipsImage;
    int spriteIndex;
    List<Sprite> tipsSprite = new List<Sprite>();
    List<int> tipIndexs = new List<int>();

    private void Awake()
    {
        TipsImage = GetComponent<Image>();
        tipsSprite = UIResourceManager.GetInstance().GetTips();
        initTipsIndex();

        print(tipsSprite.Count+"tipsSprite.Count");

        // Random.Range with int arguments excludes the maximum, so any pooled index can be picked;
        // this throws if GetTips returned no sprites.
        int tipsSpriteIndex = tipIndexs[Random.Range(0, tipIndexs.Count)];
        tipIndexs.Remove(tipsSpriteIndex);
        TipsImage.gameObject.GetComponent<Image>().sprite = tipsSprite[tipsSpriteIndex];
    }
    #region 提示图动画播放
    public void InitTipsAnimation()
    {
        InvokeRepeating("MoveTips", 2f, 5f);
    }
    IEnumerator StartDo() {
        yield return new WaitForSeconds(2);
        while (gameObject.activeSelf)
        {
            MoveTips();
            yield return new WaitForSeconds(3);
        }
    }
    #endregion
    #region 提示图动画
    void Update()
    {

    }
    #endregion
    void MoveTips()
    {
        // Moves 80 units up from the current spot over one second.
        Tweener t = transform.DOBlendableLocalMoveBy(new Vector3(0, 80, 0), 1, false);
        t.OnComplete(() =>
        {
            // At index 0 the tip has scrolled out, so it snaps to y -80 with a new sprite. At
            // index 1 the new tip has scrolled from -80 up to 0 and is set exactly there, which
            // removes tween drift.
            switch (index)
            {
                case 0:
                    this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -80);
                    int tipsSpriteIndex = tipIndexs[Random.Range(0,tipIndexs.Count)];
                    tipIndexs.Remove(tipsSpriteIndex);
                    TipsImage.gameObject.GetComponent<Image>().sprite = tipsSprite[tipsSpriteIndex];
                    index =1;
                    break;
                case 1:
                    this.transform.GetComponent<RectTransform>().anchoredPosition= new Vector2(0,0);
                    index = 0;
                    break;
            }
            if (tipIndexs.Count == 0)
            {
                initTipsIndex();
            }
        });
    }

    void initTipsIndex()
    {
        for (int i = 0; i < tipsSprite.Count;i++)
        {
            tipIndexs.Add(i);
        }
    }
}
