/*
 * Shows a web questionnaire in a native web view with back, forward, reload and close buttons.
 * Awake wires up the buttons. The first OnWindowEnable schedules the page load after a short
 * delay, and the load-complete handler then hides the spinner and shows the view, or pushes an
 * error tip. Later enables, disables and exits only show or hide the same web view. Update polls
 * the view's history every frame, and the back and forward handlers act only on the flags it sets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Questionnaire : UIBaseWindow
{
    UniWebView webview;

    GameObject closeBtn;
    Image loading;

    /// <summary>
    /// Set when the load is scheduled, not when it finishes. It stops a second load and decides
    /// whether the view may be shown or hidden.
    /// </summary>
    bool isLoad;

    GameObject webViewOBJ;

    GameObject androidNavigationBar;
    bool canGoback;
    GameObject gobackBtn;
    bool canGoForward;
    GameObject goForWardBtn;
    GameObject reloardBtn;

    void Awake()
    {
        closeBtn = transform.FindChild("NavigationBar/Button_Close").gameObject;
        loading = transform.FindChild("Image_loading").gameObject.GetComponent<Image>();
        Debug.LogError(closeBtn.name);
        closeBtn.GetComponent<Button>().onClick.AddListener(OnClickClose);

        androidNavigationBar = GameUtility.FindDeepChild(gameObject, "NavigationBar").gameObject;
        gobackBtn = GameUtility.FindDeepChild(androidNavigationBar, "gobackBtn").gameObject;
        goForWardBtn = GameUtility.FindDeepChild(androidNavigationBar, "goForWardBtn").gameObject;
        reloardBtn = GameUtility.FindDeepChild(androidNavigationBar, "reloardBtn").gameObject;

        // Clicks are checked against the flags Update refreshes, so a click is ignored when the
        // history has no page in that direction.
        EventTriggerListener.OnClickAddListener(gobackBtn, () =>
        {
            if (canGoback)
            {
                webview.GoBack();
            }
        });

        EventTriggerListener.OnClickAddListener(goForWardBtn, () =>
        {
            if (canGoForward)
            {
                webview.GoForward();
            }
        });
        EventTriggerListener.OnClickAddListener(reloardBtn, () =>
        {
            // Needs a null check because webview is only assigned once the delayed load has run.
            if (webview != null)
                webview.Reload();

        });
    }


    void OnClickClose()
    {
        Debug.LogError("OnClickCloseOnClickCloseOnClickCloseOnClickClose");
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Hides the view only when a load was scheduled, since webview is null before that; the
        // window is popped either way.
        if (isLoad)
        {
            webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
        }
        UIMainController.GetInstance().Pop();
    }

    IEnumerator CeShi()
    {
        yield return new WaitForSeconds(3);
        webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    private void LoadQuestionnaireFromHttp()
    {
        loading.gameObject.SetActive(true);
        // Reuses any scene object named WebView, or else creates one under this window. A new
        // UniWebView component is added to that object on each call.
        GameObject webObj = GameObject.Find("WebView");
        if (webObj == null)
        {
            webObj = new GameObject("WebView");
            webObj.transform.parent = transform;
        }
        UniWebView tempWebview = webObj.AddComponent<UniWebView>();
        webview = tempWebview;
        RectTransform tempRtr = tempWebview.gameObject.GetComponent<RectTransform>();

        tempWebview.url = "https://www.wenjuan.com/s/FZFBje/";
        tempWebview.SetBackgroundColor(new Color(0, 0, 0, 0));
        tempWebview.OnLoadComplete += OnLoadQuestionCompelete;


        float scaleFactor = UIAdaptation.ScaleFactor;
        // The bottom inset is the shorter screen side divided by 7.5. For example, a 1080 by 1920
        // screen leaves a strip of 144 pixels below the page.
        int min = (Screen.height > Screen.width) ? Screen.width : Screen.height;
        tempWebview.insets = new UniWebViewEdgeInsets(0, 0, (int)(min / 7.5f), 0);     
        Debug.LogError(scaleFactor + "\t" + UIAdaptation.defaultManager.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight);

        tempWebview.backButtonEnable = false;
        tempWebview.toolBarShow = false;
        tempWebview.Load();
    }

    void OnLoadQuestionCompelete(UniWebView webview, bool success, string message)
    {
        if (success)
        {
            // Waits 0.2 seconds before hiding the spinner. The activeSelf check keeps the view
            // hidden if the window was closed during the wait.
            GameUtility.GetInstance().DelayTime(0.2f,()=> {
                loading.gameObject.SetActive(false);
                if (gameObject.activeSelf)
                    webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
            });
        }
        else
        {
            loading.gameObject.SetActive(false);
            Debug.LogError("LoadFailed\t" + message);
            UIMainController.GetInstance().Push(UIType.Tip);
            // On failure a tip window is pushed over this one. Its callback pops twice, closing
            // the tip and then this window.
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("加载错误", () =>
            {
                UIMainController.GetInstance().Pop();
                UIMainController.GetInstance().Pop();
            });
        }
    }

    private void OnDestroy()
    {
        webview.CleanCache();
    }

    public override void OnWindowEnable()
    {
        // On the first enable, isLoad is still false when it is checked again below, because only
        // the delayed callback sets it. The view is therefore shown by the load handler instead.
        if (!isLoad)
        {
            GameUtility.GetInstance().DelayTime(0.03f, () => {
                LoadQuestionnaireFromHttp();
                isLoad = true;
            });
        }
        if (isLoad)
        {
            Debug.LogError("Show");
            webview.Show(false, UniWebViewTransitionEdge.None, 0.4f);
        }
    }

    public override void OnWindowEnter()
    {

    }

    public override void OnWindwoDisable()
    {
        webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    public override void OnWindowExit()
    {
        webview.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
    }

    void Update()
    {
        if (webview != null)
        {
            // Runs every frame once a view exists. It greys out and disables each history button
            // while the view cannot move in that direction.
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
