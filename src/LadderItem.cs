/*
 * Displays a ladder rank badge in one of two layouts, chosen in Awake by whether the object's name
 * contains "legend". The legend layout shows a star count and a one- or two-digit tier built from
 * number sprites. The normal layout lights one sub-tier marker, parsed from the rank name, and a
 * row of stars, and can animate the newest star. Awake must run before Init because Init uses the
 * child references that Awake collects. The optional callback runs after the legend update or
 * after the star animation finishes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class LadderItem : MonoBehaviour {
    private Transform StarParent;
    private Image Image_RankName;
    private Transform Image_RankNameNum;
    private Text Text_legendNum;
    private bool isBiggestLadder = false;
    //传奇龙虎阶特有属性
    public float ladderToChineseImageLeftMove=20f; //根据rank不一样，调整右面“阶”字的左移动距离。该值是跟数字为99时的差
    private GameObject bigThanNine;
    private GameObject lessThanNime;
    private Image firstNumImage;
    private Image secondNumImage;
    private Image ladderToChineseImage;
    /// <summary>
    /// Captured once in Awake, so each Init restores or offsets from the original spot instead of
    /// adding up shifts across calls.
    /// </summary>
    private Vector2 ladderToChineseImageAnchorPosition;
    private List<Image> starList = new List<Image> ();
    private List<Image> littleLadder = new List<Image> ();
    void Awake () {
        if (!this.gameObject.name.Contains ("legend")) {
            //龙虎阶
            StarParent = GameUtility.FindDeepChild (this.gameObject, "StarParent");
            // Each star's first child is its lit image and starts hidden; Init turns it on per
            // star.
            foreach (Transform childImage in StarParent) {
                starList.Add (childImage.GetComponent<Image> ());
                childImage.transform.GetChild (0).gameObject.SetActive (false);
            }
            Image_RankNameNum = GameUtility.FindDeepChild (this.gameObject, "Image_RankNameNum");
            foreach (Transform childImage in Image_RankNameNum) {
                littleLadder.Add (childImage.gameObject.GetComponent<Image> ());
            }
        } else {
            //传奇龙虎阶
            Image_RankName = GameUtility.FindDeepChild<Image> (this.gameObject, "Image_RankName");
            Text_legendNum = GameUtility.FindDeepChild<Text> (this.gameObject, "Text_legendNum");
            bigThanNine = GameUtility.FindDeepChild (this.gameObject, "bigThanNine").gameObject;
            lessThanNime = GameUtility.FindDeepChild (this.gameObject, "lessThanNine").gameObject;
            firstNumImage = GameUtility.FindDeepChild<Image> (this.gameObject, "numFirst");
            secondNumImage = GameUtility.FindDeepChild<Image> (this.gameObject, "numSecond");
            ladderToChineseImage=GameUtility.FindDeepChild<Image>(this.gameObject,"ladderToChinese");
            ladderToChineseImageAnchorPosition=ladderToChineseImage.rectTransform.anchoredPosition;
            isBiggestLadder = true;
        }
    }
    /// <summary>
    /// The checks use Contains, so longer numerals come first: "IV" also contains "V" and "I", and
    /// "III" also contains "II". For example, "III" returns 3 rather than 2. A name with no numeral
    /// falls back to 1.
    /// </summary>
    private int CheckLittleLadderLvel (string rank_name) {
        if (rank_name.Contains ("IV"))
            return 4;
        if (rank_name.Contains ("V"))
            return 5;
        if (rank_name.Contains ("III"))
            return 3;
        if (rank_name.Contains ("II"))
            return 2;
        if (rank_name.Contains ("I"))
            return 1;
        return 1;
    }
    //初始化星星
    public void Init (int starNum, string rank_name, int starNums, bool playAnimation = false, bool isFirstIn = false, Action callBack = null,bool isSelfInfo=false) {
        if (isBiggestLadder) {
            //传奇对阶特有
            Text_legendNum.text = "x" + starNum;
            // The tier comes from the star count in hundreds: a remainder rounds up, an exact
            // hundred steps down one, and the result is never below 1. For example, 250 gives 2
            // then 3; 300 gives 3 then 2; 100 gives 1 then stays 1; 50 gives 0 then 1.
            int centerNum = starNum / 100;
            centerNum = centerNum < 1 ? 1 : (starNum % 100 > 0 ? centerNum + 1 : (centerNum - 1 > 0 ? centerNum - 1 : 1));
            if (centerNum > 9) {
                //两位数的阶
                centerNum = centerNum > 99 ? 99 : centerNum;
                int firstNum = centerNum / 10;
                int secondNum = centerNum % 10;
                // Moving the name image into the two-digit container and zeroing its local
                // position centres it there; the single-digit branch does the same with the other
                // container.
                Image_RankName.transform.SetParent (bigThanNine.transform);
                Image_RankName.transform.localPosition = Vector3.zero;
                secondNumImage.gameObject.SetActive (true);
                firstNumImage.sprite = UIResourceManager.GetInstance ().GetLegendLadderNumSprite (firstNum);
                secondNumImage.sprite = UIResourceManager.GetInstance ().GetLegendLadderNumSprite (secondNum);
                ladderToChineseImage.rectTransform.anchoredPosition=ladderToChineseImageAnchorPosition;
            } else {
                secondNumImage.gameObject.SetActive (false);
                Image_RankName.transform.SetParent (lessThanNime.transform);
                Image_RankName.transform.localPosition = Vector3.zero;
                firstNumImage.sprite = UIResourceManager.GetInstance ().GetLegendLadderNumSprite (centerNum);
                ladderToChineseImage.rectTransform.anchoredPosition=new Vector2(ladderToChineseImageAnchorPosition.x-ladderToChineseImageLeftMove,ladderToChineseImageAnchorPosition.y);
            }
            // SetParent keeps world scale by default, so local scale is reset to one after the
            // move.
            Image_RankName.transform.localScale = Vector2.one;
            if (callBack != null) {
                callBack ();
            }
        } else {
            // Only the marker at index level-1 is shown; for example, "II" shows index 1 and hides
            // the rest.
            int level = Mathf.Abs (CheckLittleLadderLvel (rank_name));
            //type num
            for (int i = 0; i < littleLadder.Count; i++) {
                if (i == level - 1) {
                    littleLadder [i].gameObject.SetActive (true);
                } else
                    littleLadder [i].gameObject.SetActive (false);
            }
            //星级显示
            //不是自己段位显示时减一，别人一打开从0开始
            //global星数参加段位，开启动画结束才会+1
            if (playAnimation&&!isSelfInfo)
                starNum--;
            //关闭对话框后，相应的加
            if (!playAnimation && !isFirstIn&&!isSelfInfo)
                starNum++;
            // With playAnimation, starNum was lowered by one, so indices below it show lit and
            // index starNum is the one animated in. For example, 3 stars becomes 2: indices 0 and
            // 1 are lit and index 2 animates.
            for (int j = 0; j < starList.Count; j++) {
                if (j < starNum) {
                    starList [j].transform.GetChild (0).gameObject.SetActive (true);
                    starList [j].transform.GetChild (0).GetChild (0).transform.localScale = Vector2.one;
                }
                else
                    starList [j].transform.GetChild (0).gameObject.SetActive (false);
            }
            if (playAnimation) {
                //越界检查
                if (starNum < starList.Count && starNum >= 0) {
                    starList [starNum].transform.GetChild (0).gameObject.SetActive (true);
                    starList [starNum].transform.GetChild (0).GetChild (0).GetComponent<DOTweenAnimation> ().enabled = true;
                    // The new star starts at triple size before its tween plays, and callBack
                    // waits for the tween's duration.
                    starList [starNum].transform.GetChild (0).GetChild (0).transform.localScale = Vector2.one * 3;
                    starList [starNum].transform.GetChild (0).GetChild (0).GetComponent<DOTweenAnimation> ().DOPlay ();
                    AudioManager.instance.PlayEffect (SoundType.Sound_LadderAddStar);
                    GameUtility.GetInstance ().DelayTime (starList [starNum].transform.GetChild (0).GetChild (0).GetComponent<DOTweenAnimation> ().duration, () => {
                        //动画后调用callback
                        if (callBack != null) {
                            callBack ();
                        }
                    });
                }
            } else {
                //退出对话框
                if (!isFirstIn && !isSelfInfo) {
                    // Here starNum was raised by one, so starNum-1 is the last lit star. For
                    // example, 3 becomes 4: indices 0 to 3 are lit, index 3 replays its animation,
                    // then shrinks to zero over 0.3 s before callBack. If isFirstIn or isSelfInfo
                    // is set, this branch is skipped and callBack is not invoked.
                    DOTweenAnimation animation = starList [starNum - 1].transform.GetChild (0).GetComponent<DOTweenAnimation> ();
                    animation.enabled = true;
                    animation.gameObject.transform.localEulerAngles = Vector3.zero;
                    animation.DORestart (false);
                    GameUtility.GetInstance ().DelayTime (animation.duration, () => {
                        DG.Tweening.Tweener tween = starList [starNum - 1].transform.GetChild (0).transform.DOScale (Vector3.zero, 0.3f).SetEase (Ease.Linear).Play ();
                        tween.OnComplete (() => {
                            if (callBack != null) {
                                callBack ();
                            }
                        });
                    });
                }
            }
        }
    }
    void Update () { }
}
