/*
 * Covers the UI with a shield window while HTTP requests run. GlobalHttpUIShield is a lazily
 * created singleton that holds the shielding flag. ShieldStart pushes the Http window through
 * whichever controller exists, main first and game otherwise, and the window's OnShieldStart sets
 * the flag. The end calls do nothing unless the flag is set. OnShieldEnd either pops the shield or
 * keeps it up with an error panel, and the button on that panel either pops the shield or tears
 * down the session.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

public class GlobalHttpUIShield
{
    private bool isShielding;
    private static GlobalHttpUIShield gusIst = null;
    public static GlobalHttpUIShield GetInstance()
    {
        if (gusIst == null)
        {
            gusIst = new GlobalHttpUIShield();
            gusIst.isShielding = false;
        }
        return gusIst;
    }

    public bool Shielding
    {
        get { return isShielding; }
        set { isShielding = value; }
    }

    /// <summary>
    /// A second start while shielding returns early, so overlapping requests push only one shield.
    /// needLoadingImage arrives in OnShieldStart as its localRotate argument.
    /// </summary>
    public void ShieldStart(bool needLoadingImage = false)
    {
        if (isShielding)
        {
            return;
        }
        if (UIMainController.GetInstance() == null)
        {
            Debug.Log("KF__ Shield Start");
            UIGameController.GetInstance().PushHttp();
        }
        else
        {
            Debug.Log("KF__ Shield Start");
            UIMainController.GetInstance().PushHttp();
        }        
        UIBaseWindow httpWindow = UIWindowManager.GetInstance().GetWindow(UIType.Http);
        httpWindow.GetComponent<UIHttpShield>().OnShieldStart(needLoadingImage);
    }

    /// <summary>
    /// Pops the shield whatever the response was, through OnShieldEndNow.
    /// </summary>
    public void ShieldEndWithOutStatusCode()
    {
        if (!isShielding)
        {
            return;
        }
        UIBaseWindow httpWindow = UIWindowManager.GetInstance().GetWindow(UIType.Http);
        httpWindow.GetComponent<UIHttpShield>().OnShieldEndNow();
    }

    /// <summary>
    /// Hands the response to OnShieldEnd, which uses its status code to choose between popping the
    /// shield and showing the error.
    /// </summary>
    public void ShieldEndWithStatusCode(ResponseData data)
    {
        if (!isShielding)
        {
            return;
        }
        Debug.Log("KF__ Shield End  22");
        UIBaseWindow httpWindow = UIWindowManager.GetInstance().GetWindow(UIType.Http);
        httpWindow.GetComponent<UIHttpShield>().OnShieldEnd(data);
    }
}

public class UIHttpShield : UIBaseWindow
{
    private Text tipText;
    private GameObject errorPanelGo;
    private GameObject sureBtnGo;
    private Image loadingImage;
    private bl_LoadingEffect loadingGo;
    /// <summary>
    /// Set by OnShieldEnd and read later by OnSureClick to pick the path the button takes.
    /// </summary>
    private StatusCode endCode;
    private bool localRotate;
    void Awake()
    {
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        errorPanelGo = GameUtility.FindDeepChild(gameObject, "ErrorPanel").gameObject;
        sureBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        // loadingGo may be null, and every later use checks for that.
        loadingGo = bl_LoadingUtils.GetLoading(1001); 
        EventTriggerListener.OnClickAddListener(sureBtnGo, OnSureClick);
    }
    public void OnSureClick()
    { 
        // For LOGIN_INVALID, the shield is popped and the UI cleared, then audio is paused, the
        // socket closed and the game data cleared. Only after all that is the loading scene
        // loaded. Any other code only pops the shield.
        if (endCode == StatusCode.LOGIN_INVALID)
        {
            if (UIMainController.GetInstance() != null)
            {
                UIMainController.GetInstance().PopHttp();
                UIMainController.GetInstance().Clear();
            }
            else
            {
                UIGameController.GetInstance().PopHttp();
                UIGameController.GetInstance().Clear();
            }
            AudioManager.instance.PlayEffect(SoundType.Button);
            AudioManager.instance.PauseBackgroundMusic();
            KFSocketIOManager.getInstance().Close();
            if (UIMainController.GetInstance() != null)
            {
                UIMainController.GetInstance().Clear();
            }
            GamePlayData.GetInstance().ClearGameData();
            LoadingScenesManager.GetInstance.LoadLoadingScene();
        }
        else
        {
            if(UIMainController.GetInstance()!=null)
            {
                UIMainController.GetInstance().PopHttp();
            }
            else
            {
            
                UIGameController.GetInstance().PopHttp();
            }
        }
    }

    /// <summary>
    /// Turns on the loading effect, hides any leftover error panel and sets the global flag, which
    /// ShieldStart relies on to ignore repeated starts.
    /// </summary>
    public void OnShieldStart(bool localRotate = false)
    {
        if(loadingGo != null)
        {
            loadingGo.isLoading = true;
        }
        
        this.localRotate = localRotate;
        errorPanelGo.SetActive(false);
        GlobalHttpUIShield.GetInstance().Shielding = true;
    }
    /// <summary>
    /// When CanShieldRemove accepts the code, the shield is popped. Otherwise it stays pushed and
    /// shows the error text until the button is clicked. The flag is cleared in both cases, so a
    /// later ShieldStart pushes again even while the error panel is up.
    /// </summary>
    public void OnShieldEnd(ResponseData data)
    {
        endCode = (StatusCode)data.code;
        localRotate = false;
        if (HttpHelper.CanShieldRemove(endCode))
        {
            if (UIMainController.GetInstance() != null)
            {
                UIMainController.GetInstance().PopHttp();
            }
            else
            {
                UIGameController.GetInstance().PopHttp();
            }
        }
        else
        {
            Debug.Log("         Closed   ");
            UIType u;
            if (UIMainController.GetInstance() != null)
            {
                u = UIMainController.GetInstance().GetCurrentUIType();
            }
            else
            {
                u = UIGameController.GetInstance().GetCurrentUIType();
            }
            // Only the MainInterface and Role screens get their sorting order set to 0; for any
            // other UI type this step does nothing.
            switch (u)
            {
                case UIType.MainInterface:
                    MainInterface.instance.Player_SelfSortingOrder(0);
                    break;
                case UIType.Role:
                    Role.instacne.Player_SelfSortingOrder(0);
                    break;
            }
            errorPanelGo.SetActive(true);
            tipText.text = HttpHelper.LogError(data);
        }
        if (loadingGo != null)
        {
            loadingGo.isLoading = false;
        }
        GlobalHttpUIShield.GetInstance().Shielding = false;
    }
    /// <summary>
    /// Pops the shield without looking at any status code, and also switches off the loading effect
    /// and clears the flag.
    /// </summary>
    public void OnShieldEndNow()
    {
        if (UIMainController.GetInstance() != null)
        {
            UIMainController.GetInstance().PopHttp();
        }
        else
        {
            UIGameController.GetInstance().PopHttp();
        }
        if(loadingGo != null)
        {
            loadingGo.isLoading = false;
        }
       
        GlobalHttpUIShield.GetInstance().Shielding = false;
    }
    public override void OnWindowEnable()
    {
       
    }
    void Update()
    {
    }
}
