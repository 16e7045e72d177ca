/*
 * Plays a timed splash animation while the "Loading" scene loads in the background. The scene is
 * held back by allowSceneActivation = false until the screen has faded to black, then allowed to
 * activate. Start launches both coroutines in the same frame, loading first, so async is already
 * set when StartAnimation reads it about 3.9 s later (0.2 + 0.8 + 0.7 + 1.5 + 0.7).
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour
{

    /// <summary>
    /// 黑色图片
    /// </summary>
    private Image blackImage;
    /// <summary>
    /// Aio图片
    /// </summary>
    private Image fenmebexImage;
    /// <summary>
    /// 快乐图片
    /// </summary>
    private Image flyImage;

    private Image bgImage;

    private UMovie flyAni;

    private Sprite bgSprite;

    void Awake()
    {
        blackImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Black");
        fenmebexImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Fenmebex");
        flyImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Fly");
        bgImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Bg");

        flyAni = flyImage.transform.GetComponent<UMovie>();


        // The background sprite comes from the SpriteRenderer of a prefab loaded from Resources.
        bgSprite = Resources.Load<GameObject>("Splash/SplashWhite").GetComponent<SpriteRenderer>().sprite;

    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine(StartLoadingPrepare());

        StartCoroutine(StartAnimation());

        // Starts clearing the BestHTTP cache while the splash plays.
        BestHTTP.Caching.HTTPCacheService.BeginClear();

        bgImage.sprite = bgSprite;
    }

    IEnumerator StartAnimation()
    {
        yield return new WaitForSeconds(0.2f);

        bgImage.sprite = bgSprite;

        fenmebexImage.DOFade(1, 0.5f);

        yield return new WaitForSeconds(0.8f);

        TweenAnimation.ScaleTo(flyImage.transform, 1f, 0.4f, Ease.OutQuad);

        TweenAnimation.LocalMoveTo(fenmebexImage.transform, new Vector3(75, 0, 0), 0.5f, Ease.OutQuad);

        yield return new WaitForSeconds(0.7f);

        flyAni.StartPlay();

        yield return new WaitForSeconds(1.5f);

        blackImage.DOFade(1, 0.7f);

        yield return new WaitForSeconds(0.7f);

        // Activation is allowed only after the black image has fully faded in, so the scene switch
        // happens behind it.
        async.allowSceneActivation = true;

    }

    AsyncOperation async;
    IEnumerator StartLoadingPrepare()
    {
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Loading");
        // With activation off, the load stops short of finishing until StartAnimation sets the
        // flag to true.
        async.allowSceneActivation = false;

        yield return async;

    }
}
