/*
 * Picks a random background sprite for the main scene and avoids repeating the previous pick. The
 * sprite list is loaded once in Awake, and ChangeMainSceneBg stores the chosen index and a
 * first-change flag on GamePlayData so the choice carries across calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainBG : MonoBehaviour {
    private Image bg;///<背景图片
    private List<Sprite> spriteList=new List<Sprite>();///<背景图片列表
	void Awake ()
    {
        bg = this.gameObject.GetComponent<Image>();
        spriteList = UIResourceManager.GetInstance().GetAllBG();
    }
    /// <summary>
    /// 换场景
    /// </summary>
    public void ChangeMainSceneBg()
    {
        int value = 0;///<随机数
        ///.<判断是否是第一次换场景
        if (!GamePlayData.GetInstance().isChangedBG)
        {
            ///<随机一个随机数
            value = Random.Range(0, spriteList.Count);
            GamePlayData.GetInstance().mainScenceIndex = value;
            bg.sprite = spriteList[value];
            GamePlayData.GetInstance().isChangedBG = true;
        }
        else
        {
            ///<随机一个随机数
            value = Random.Range(0, spriteList.Count);
            ///.<如果等于上次场景，则再加1
            if (value == GamePlayData.GetInstance().mainScenceIndex)
            {
                // A repeat moves on to the next index and wraps to 0: with four sprites and a last
                // index of 3, a draw of 3 becomes 4 and then 0.
                value++;
                ///.<超出场景数量则从第一个开始
                if (value >= spriteList.Count)
                {
                    value = 0;
                }
                GamePlayData.GetInstance().mainScenceIndex = value;
            }
            else
            {
                GamePlayData.GetInstance().mainScenceIndex = value;
            }
            if (value < spriteList.Count)
            {
                bg.sprite = spriteList[value];
            }
        }
    }
	void Update ()
    {
	
	}
}
