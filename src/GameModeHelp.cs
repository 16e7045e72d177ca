/*
 * Drives a rules-help window that shows one of three game-mode rule panels (hunt, team, single),
 * lets the player page between them or start a game, and opens a mode-specific page in an embedded
 * UniWebView. The JustShow methods and CommonShowGameRule pick the visible panel and record
 * ruleMode, which later chooses the URL that LoadQuestionnaireFromHttp loads. A video tap goes
 * through a Wi-Fi warning panel when the device reports no Wi-Fi. OnShowWebAndroid then either
 * reshows the page already loaded for the same mode or builds a new web view. The load callback
 * reveals the page and, after a delay, the close and navigation controls, whose enabled state
 * Update refreshes each frame. A guidance flag set by OnAndroidPlayerGuidance makes the first
 * start or video tap send guidance events once.
 */
using System;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class GameModeHelp : UIBaseWindow {
    private GameObject clostBtn;

    private GameObject goLeftBtn;

    private GameObject goRightBtn;

    private GameObject huntRule;

    private GameObject teamRule;

    private GameObject singleRule;

    private GameObject playerVideo;

    private GameObject startGame;

    private Action<bool> callBack;

    private MediaPlayer mediePlayer;

    private GameObject BG;

    private RuleMode ruleMode;

    private GameObject close;
    private DisplayUGUI disPlay;

    public float needWaitingTime = 5f;

    private Image loading;

    private UniWebView webview;

    /// <summary>
    /// True once a load has been started for the current web view, even before it completes;
    /// OnShowWebAndroid reuses the page only when this is set and ruleMode2 equals ruleMode.
    /// </summary>
    private bool isLoad;
    private GameObject androidCloseWebBtn;
    private GameObject AndroidWifiCheckPanel;
    private GameObject button_quitWatch;
    private GameObject button_sureWatch;
    private GameObject Image_WebBG;
    /// <summary>
    /// Set by OnAndroidPlayerGuidance. While true, closing the web page or the Wi-Fi panel re-shows
    /// the start button, and the first start or video tap sends the guidance calls and clears it.
    /// </summary>
    private bool isAndroidGuidance = false;

    private string huntVideoUrl;
    private string teamVideoUrl;
    /// <summary>
    /// Resolves every control by child name under this window. Each lookup assumes the named child
    /// exists, because .gameObject is read straight off the result.
    /// </summary>
    private void Awake() {
        clostBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        goLeftBtn = GameUtility.FindDeepChild(gameObject, "Button_GoLeft").gameObject;
        goRightBtn = GameUtility.FindDeepChild(gameObject, "Button_GoRight").gameObject;
        huntRule = GameUtility.FindDeepChild(gameObject, "Image_HuntMode").gameObject;
        teamRule = GameUtility.FindDeepChild(gameObject, "Image_TeamMode").gameObject;
        singleRule = GameUtility.FindDeepChild(gameObject, "Image_SingleMode").gameObject;
        playerVideo = GameUtility.FindDeepChild(gameObject, "Button-Video").gameObject;
        mediePlayer = GameUtility.FindDeepChild(gameObject, "FullscreenVideo").gameObject.GetComponent<MediaPlayer>();
        disPlay = mediePlayer.GetComponent<DisplayUGUI>();
        startGame = GameUtility.FindDeepChild(gameObject, "Button-StartGame").gameObject;
        loading = GameUtility.FindDeepChild<Image>(gameObject, "Image_loading");
        close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        BG = GameUtility.FindDeepChild(gameObject, "BG").gameObject;
        androidCloseWebBtn=GameUtility.FindDeepChild(gameObject, "Button-CloseWebBtn").gameObject;
        // Defaults to HUNT, so a video tap before any Show call loads the hunt URL.
        ruleMode = RuleMode.HUNT;

        AndroidWifiCheckPanel = GameUtility.FindDeepChild(gameObject, "AndroidWifiCheckPanel").gameObject;
        button_quitWatch = GameUtility.FindDeepChild(gameObject, "Button-QuitWatch").gameObject;
        button_sureWatch = GameUtility.FindDeepChild(gameObject, "Button_SureWatch").gameObject;
        Image_WebBG = GameUtility.FindDeepChild(gameObject, "Image_WebBG").gameObject;
        AndroidWifiCheckPanel.gameObject.SetActive(false);
        EventTriggerListener.Get(clostBtn).onClick = delegate
        {
            OnClickCloseBtn();
        };

        androidNavigationBar = GameUtility.FindDeepChild(gameObject, "AndroidNavigationBar").gameObject;

        gobackBtn = GameUtility.FindDeepChild(androidNavigationBar, "gobackBtn").gameObject;
        goForWardBtn = GameUtility.FindDeepChild(androidNavigationBar, "goForWardBtn").gameObject;
        reloardBtn = GameUtility.FindDeepChild(androidNavigationBar, "reloardBtn").gameObject;

        androidNavigationBar.gameObject.SetActive(false);


        // Back and forward only act when Update last found the web view able to navigate. Reload
        // checks for null because the web view is created only on the first load.
        EventTriggerListener.OnClickAddListener(gobackBtn, delegate
        {
            if(canGoback)
                webview.GoBack();
        });
        EventTriggerListener.OnClickAddListener(goForWardBtn, delegate
        {
            if (canGoForward)
                webview.GoForward();
        });
        EventTriggerListener.OnClickAddListener(reloardBtn, delegate
        {   
            if(webview!=null)
            {
                webview.Reload();

            }
        });

        // Both URLs are read once here, so the web view uses the values GamePlayData holds at
        // Awake.
        teamVideoUrl = GamePlayData.GetInstance().TeamVideoUrl;
        huntVideoUrl = GamePlayData.GetInstance().HuntVideoUrl;
        EventTriggerListener.OnClickAddListener(goLeftBtn, OnClickGoLeft);
        EventTriggerListener.OnClickAddListener(goRightBtn, OnClickGoRight);
        EventTriggerListener.OnClickAddListener(playerVideo, OnClickplayerVideo);
        EventTriggerListener.OnClickAddListener(close, OnClickCloserVideo);
        EventTriggerListener.OnClickAddListener(startGame, OnClickStartBtn);
        // Closes the web page but keeps the UniWebView component and isLoad, so a later tap for
        // the same mode can reshow it without reloading. It also restores volume and, during
        // guidance, brings back the start button.
        EventTriggerListener.OnClickAddListener(androidCloseWebBtn, delegate
        {
            if (isLoad)
            {
                webview.Hide();
            }

            AudioManager.instance.ResumeVolume();
            if (isAndroidGuidance)
            {
                startGame.gameObject.SetActive(true);
            }



            androidNavigationBar.gameObject.SetActive(false);
            if (isLoad)
            {
                webview.Hide();
            }
            Image_WebBG.gameObject.SetActive(false);
        });


        // Dismisses the Wi-Fi warning without loading anything.
        EventTriggerListener.OnClickAddListener(button_quitWatch, delegate {

            if (isAndroidGuidance)
            {
                startGame.gameObject.SetActive(true);
            }
            AndroidWifiCheckPanel.gameObject.SetActive(false);
        });
        // Proceeds with the web page despite the device reporting no Wi-Fi.
        EventTriggerListener.OnClickAddListener(button_sureWatch, delegate {
            OnShowWebAndroid();
            AndroidWifiCheckPanel.gameObject.SetActive(false);

        });
        // Start button, background, video close button, spinner and web backdrop stay hidden until
        // a Show method or the load flow turns them on.
        startGame.SetActive(false);
        BG.SetActive(false);
        close.SetActive(false);
        loading.gameObject.SetActive(false);
        Image_WebBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the spinner and reuses a scene object named WebView, or creates one under this window.
    /// Any previous UniWebView has its completion handler removed before it is destroyed, so only
    /// the new view reports back. Cache and cookies are cleared on every load.
    /// </summary>
    private void LoadQuestionnaireFromHttp()
    {
        loading.gameObject.SetActive(true);


        GameObject webObj = GameObject.Find("WebView");
        if (webObj == null)
        {
            webObj = new GameObject("WebView");
            webObj.transform.parent = transform;
        }
        if (webview != null)
        {
            webview.OnLoadComplete -= OnLoadQuestionCompelete;
            Destroy(webview);
        }
        webview = webObj.AddComponent<UniWebView>();

        webview.CleanCache();
        webview.CleanCookie();
        RectTransform rectTf = webObj.GetComponent<RectTransform>();
        // HUNT loads the hunt URL and every other mode loads the team URL. SINGLE does not reach
        // here through the shown flow, because OnClickplayerVideo returns early for it.
        string url = teamVideoUrl;
        if(ruleMode==RuleMode.HUNT)
        {
            url = huntVideoUrl;
        }
        webview.url = url;

        webview.SetBackgroundColor(new Color(0, 0, 0, 0));

        webview.OnLoadComplete += OnLoadQuestionCompelete;
        var temp = UIAdaptation.ScaleFactor;
        // The bottom inset is the shorter screen side divided by 7.5, truncated to int; for
        // example, 1080x1920 gives 1080 / 7.5 = 144 pixels.
        int vec2 = (Screen.height > Screen.width) ? (Screen.width) : (Screen.height);
       
        webview.insets = new UniWebViewEdgeInsets(0, 0, (int)(vec2 / 7.5), 0);

        
        webview.backButtonEnable = false;
        webview.toolBarShow = false;
        webview.Load();
        // Turns off the fullscreen video layer and its close button while the page loads.
        disPlay.enabled = false;
        close.SetActive(false);
    }
    /// <summary>
    /// The webview parameter shadows the field with the same name. On failure it logs the message
    /// and pushes a Tip whose confirm action pops the UI controller twice. In both cases, after 2
    /// seconds it shows the close button and navigation bar, but only if the window is still
    /// active.
    /// </summary>
    private void OnLoadQuestionCompelete(UniWebView webview,bool success, string message)
    {
        if (success)
        {
            AudioManager.instance.RefusedVolume();

            loading.gameObject.SetActive(false);
            Image_WebBG.gameObject.SetActive(true);
            webview.Show();
        }
        else
        {
            loading.gameObject.SetActive(false);
            Debug.LogError("LoadFailed\t" + message);

            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("加载错误", () =>
            {
                UIMainController.GetInstance().Pop();
                UIMainController.GetInstance().Pop();
            });
        }
        GameUtility.GetInstance().DelayTime(2, () =>{
            if(gameObject.activeSelf)
            {
                clostBtn.gameObject.SetActive(true);
                androidNavigationBar.gameObject.SetActive(true);

            }

        });
    }

    /// <summary>
    /// Shows only the hunt panel with paging arrows hidden. Unlike the team and single variants it
    /// never turns on startGame; OnAndroidPlayerGuidance does that itself.
    /// </summary>
    public void JustShowHuntModeRule(Action<bool> callBack,bool isHelp = false)
    {
        this.callBack = callBack;
        huntRule.SetActive(true);
        teamRule.SetActive(false);
        goLeftBtn.SetActive(false);
        goRightBtn.SetActive(false);
        clostBtn.SetActive(false);
        singleRule.SetActive(false);
        if (isHelp)
        {
            clostBtn.SetActive(true);
        }
        // A null material keeps the video button in normal colours. Single mode uses the grayscale
        // material instead, and OnClickplayerVideo ignores taps in SINGLE.
        playerVideo.GetComponent<Image>().material = null;
        ruleMode = RuleMode.HUNT;
    }

    /// <summary>
    /// Closes the AVPro media and hides its display layer and close button.
    /// </summary>
    public void OnClickCloserVideo()
    {
        mediePlayer.Control.CloseVideo();
        disPlay.enabled = false;
        close.SetActive(false);
    }
    /// <summary>
    /// Non-help calls also show the start button, whose click later passes true to the stored
    /// callback.
    /// </summary>
    public void JustShowTeamModeRule(Action<bool> callBack, bool isHelp = false)
    {
        this.callBack = callBack;
        teamRule.SetActive(true);
        huntRule.SetActive(false);
        goLeftBtn.SetActive(false);
        goRightBtn.SetActive(false);
        clostBtn.SetActive(false);
        singleRule.SetActive(false);
        if (isHelp)
        {
            clostBtn.SetActive(true);
        }
        else
        {
            startGame.SetActive(true);
        }
        playerVideo.GetComponent<Image>().material = null;
        ruleMode = RuleMode.TEAM;
    }

    public void JustShowSingleModeRule(Action<bool> callBack, bool isHelp = false)
    {
        this.callBack = callBack;
        teamRule.SetActive(false);
        huntRule.SetActive(false);
        goLeftBtn.SetActive(false);
        goRightBtn.SetActive(false);
        clostBtn.SetActive(false);
        singleRule.SetActive(true);
        if (!isHelp)
        {
            startGame.SetActive(true);

        }
        else
        {
            clostBtn.SetActive(true);
        }
        playerVideo.GetComponent<Image>().material = UIResourceManager.GrayscaleMaterial;
        ruleMode = RuleMode.SINGLE;
    }

    /// <summary>
    /// Pops the window before invoking the callback. The guidance calls run at most once because
    /// isAddGuidance is never reset. PlayerGuideID becomes 5 only when resetStep invokes its
    /// callback.
    /// </summary>
    private void OnClickStartBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
        if (callBack != null)
        {
            if(isAndroidGuidance && !isAddGuidance)
            {
                isAddGuidance = true;

                DataAnalysisHelper.GuidanceBegin(5);
                DataAnalysisHelper.guidanceSuccess(5);
                DataAnalysisHelper.ClickStartGame();


                BrareRa.HttpHelper.resetStep(5, (r_Dara) =>
                {
                    GamePlayData.GetInstance().PlayerGuideID = 5;
                });


                isAndroidGuidance = false;
            }
            callBack(true);
        }

    }

    /// <summary>
    /// Pops the window without invoking callBack.
    /// </summary>
    private void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Page index for the paged help: 1 is hunt, 2 is team, 3 is single.
    /// </summary>
    int showIndex = 1;
    #region 通用查看规则
    /// <summary>
    /// Clears callBack and starts the paged view on the hunt page; this path never turns the start
    /// button on.
    /// </summary>
    public void CommonShowGameRule()
    {
        callBack = null;
        showIndex = 1;
        ShowModeRuleHelp();
    }
    #endregion
    /// <summary>
    /// Index is clamped at 1, so pressing left on the hunt page just redraws it.
    /// </summary>
    private void OnClickGoLeft()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        showIndex--;
        if (showIndex < 1)
        {
            showIndex = 1;
        }
        ShowModeRuleHelp();
    }

    /// <summary>
    /// Index is clamped at 3; for example, from 2 it becomes 3 and ShowModeRuleHelp shows single
    /// with the right arrow hidden.
    /// </summary>
    private void OnClickGoRight()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        huntRule.SetActive(false);
        teamRule.SetActive(true);
        goLeftBtn.SetActive(true);
        goRightBtn.SetActive(false);
        showIndex++;
        if (showIndex > 3)
        {
            showIndex = 3;
        }
        ShowModeRuleHelp();
    }

    /// <summary>
    /// Sets the visible panel, arrows, close button, video button material and ruleMode from
    /// showIndex. The left arrow is hidden on page 1 and the right arrow on page 3, and any index
    /// outside 1 to 3 leaves the UI unchanged.
    /// </summary>
    private void ShowModeRuleHelp()
    {
        switch (showIndex)
        {
            case 1:
                huntRule.SetActive(true);
                teamRule.SetActive(false);
                goLeftBtn.SetActive(false);
                goRightBtn.SetActive(true);
                singleRule.SetActive(false);
                clostBtn.SetActive(true);
                playerVideo.GetComponent<Image>().material = null;
                ruleMode = RuleMode.HUNT;
                break;

            case 2:
                huntRule.SetActive(false);
                teamRule.SetActive(true);
                goLeftBtn.SetActive(true);
                goRightBtn.SetActive(true);
                singleRule.SetActive(false);
                clostBtn.SetActive(true);
                playerVideo.GetComponent<Image>().material = null;
                ruleMode = RuleMode.TEAM;
                break;

            case 3:
                huntRule.SetActive(false);
                teamRule.SetActive(false);
                goLeftBtn.SetActive(true);
                goRightBtn.SetActive(false);
                singleRule.SetActive(true);
                clostBtn.SetActive(true);
                playerVideo.GetComponent<Image>().material = UIResourceManager.GrayscaleMaterial;
                ruleMode = RuleMode.SINGLE;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// SINGLE has no page, so taps are ignored. When CheckIsWifiState returns "no", the warning
    /// panel decides whether to load; otherwise the page opens directly.
    /// </summary>
    private void OnClickplayerVideo()
    {

        if (ruleMode == RuleMode.SINGLE)
        {
            return;
        }
        if (isAndroidGuidance && !isAddGuidance)
        {
            isAddGuidance = true;
            DataAnalysisHelper.GuidanceBegin(5);
            DataAnalysisHelper.guidanceSuccess(5);
            DataAnalysisHelper.ClickStartGame();


            BrareRa.HttpHelper.resetStep(5, (r_Dara) =>
            {
                GamePlayData.GetInstance().PlayerGuideID = 5;
            });


            isAndroidGuidance = false;
        }
        if (MessageReceiver.instance.CheckIsWifiState() == "no")
        {
            AndroidWifiCheckPanel.gameObject.SetActive(true);
        }
        else
        {
            OnShowWebAndroid();
        }
    }


    /// <summary>
    /// Mode of the most recently requested page; it is compared with ruleMode to decide whether the
    /// loaded page can be reused.
    /// </summary>
    private RuleMode ruleMode2;
    /// <summary>
    /// First tap in HUNT: isLoad is false, so it loads and sets ruleMode2 to HUNT. A second HUNT
    /// tap reshows the page and re-enables the controls after 5 seconds. A tap in TEAM clears
    /// isLoad and reloads. The navigation bar is hidden at the end either way, and the delayed
    /// callbacks turn it back on.
    /// </summary>
    void OnShowWebAndroid()
    {
        close.SetActive(false);
        if (isLoad && ruleMode2 == ruleMode)
        {
            webview.Show();
            Image_WebBG.gameObject.SetActive(true);
            AudioManager.instance.RefusedVolume();

            GameUtility.GetInstance().DelayTime(5, () =>
            {
                if (gameObject.activeSelf)
                {
                    clostBtn.gameObject.SetActive(true);
                    androidNavigationBar.gameObject.SetActive(true);
                }

            });
        }
        else
        {
            isLoad = false;
        }
        if (!isLoad)
        {
            LoadQuestionnaireFromHttp();
            isLoad = true;
        }
        close.gameObject.SetActive(false);
        androidNavigationBar.gameObject.SetActive(false);
        ruleMode2 = ruleMode;
    }
    /// <summary>
    /// Clears the web view cache when the window is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (webview != null)
        {
            webview.CleanCache();
        }
    }
    /// <summary>
    /// Hides the web page when the window is disabled, so it does not stay over other UI.
    /// </summary>
    public override void OnWindwoDisable()
    {
        if (webview != null)
        {
            webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
    }
    /// <summary>
    /// Hides the web page the same way when the window exits.
    /// </summary>
    public override void OnWindowExit()
    {
        if (webview != null)
            webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }

    /// <summary>
    /// Guidance entry point: shows the hunt rules with the start button on and the close button
    /// off, and sets isAndroidGuidance so the first start or video tap sends the guidance calls.
    /// </summary>
    public void OnAndroidPlayerGuidance(System.Action<bool> callback)
    {
        clostBtn.gameObject.SetActive(false);
        isAndroidGuidance = true;
        JustShowHuntModeRule(callBack: callback, isHelp: false);
        close.SetActive(false);
        startGame.SetActive(true);
    }

    private bool canGoback;
    private GameObject gobackBtn;
    private bool canGoForward;
    private GameObject goForWardBtn;
    private GameObject reloardBtn;
    private GameObject androidNavigationBar;
    private bool isAddGuidance=false;

    /// <summary>
    /// Each frame, only while a web view exists, copies its back and forward availability into
    /// flags used by the navigation handlers. Each button is greyed and its Button disabled when
    /// that direction is unavailable.
    /// </summary>
    void Update()
    {
        if (webview != null)
        {
            if (webview.CanGoBack())
            {
                canGoback = true;
                gobackBtn.GetComponent<Image>().color = Color.white;
                gobackBtn.GetComponent<Button>().enabled = true;
            }
            else
            {
                canGoback = false;
                gobackBtn.GetComponent<Image>().color = Color.grey;
                gobackBtn.GetComponent<Button>().enabled = false;
            }

            if (webview.CanGoForward())
            {
                canGoForward = true;
                goForWardBtn.GetComponent<Image>().color = Color.white;
                goForWardBtn.GetComponent<Button>().enabled = true;
            }
            else
            {
                canGoForward = false;
                goForWardBtn.GetComponent<Image>().color = Color.grey;
                goForWardBtn.GetComponent<Button>().enabled = false;
            }
        }
    }




}
