/*
 * Settings window. Awake finds its toggles, buttons and labels by name and binds each button to a
 * handler, and each time the window is enabled, Init resets the labels and toggles. Most buttons
 * play the button sound and push another window onto the main UI stack. Close pops the stack
 * instead, and change-account runs the network, role and account logout steps in sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Set : UIBaseWindow
{
    #region 字段
    private KFToggle musicTog;
    private KFToggle soundTog;
    private GameObject closeBtn;
    private GameObject heltBtn;
    private GameObject customerServiceBtn;
    private GameObject changeAccountBtn;
    private GameObject quitBtn;
    private Text versionTxt;
    private Text plantformTxt;
    public Vector2 customerServicePos = new Vector2(-200, -104);
    public Vector2 changeAccountPos = new Vector2(0, -104);
    #endregion

    private void Awake()
    {
        musicTog = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Music");
        soundTog = GameUtility.FindDeepChild<KFToggle>(gameObject, "Toggle-Sound");
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        changeAccountBtn = GameUtility.FindDeepChild(gameObject, "Button-ChangeAccoument").gameObject;
        quitBtn = GameUtility.FindDeepChild(gameObject, "Button-QuitGame").gameObject;
        heltBtn = GameUtility.FindDeepChild(gameObject, "Button-Help").gameObject;
        customerServiceBtn= GameUtility.FindDeepChild(gameObject, "Button-CustomerDervice").gameObject;
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
        EventTriggerListener.OnClickAddListener(quitBtn, OnClickQuitBtn);
        EventTriggerListener.OnClickAddListener(changeAccountBtn, OnClickChangeAccount);
        EventTriggerListener.OnClickAddListener(heltBtn, OnClickHelpBtn);
        EventTriggerListener.OnClickAddListener(customerServiceBtn, OnClickCustomServerBtn);
        versionTxt= GameUtility.FindDeepChild<Text>(gameObject, "Text-Version");
        plantformTxt= GameUtility.FindDeepChild<Text>(gameObject, "Text-Plantform");
    }
    /// <summary>
    /// Called from OnWindowEnable on every showing, so the toggles are re-initialised with their
    /// key strings and the version and channel labels are rewritten each time.
    /// </summary>
    private void Init()
    {
        versionTxt.text = string.Empty;
        plantformTxt.text = string.Empty;
        musicTog.Init("MuSicTypeIsOn");
        soundTog.Init("SoundTypeIsOn");

        quitBtn.gameObject.SetActive(true);
 
        versionTxt.text = GameUtility.GetVersionCode();
        plantformTxt.text = GameUtility.GetPlatformChannelID();
    }

    /// <summary>
    /// Pops the top of the main UI stack, which is this window when it was the last one pushed.
    /// </summary>
    public void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    /// <summary>
    /// Unlike the other buttons, it plays no sound. The network change runs first, then role
    /// objects are recovered, then the account is logged out.
    /// </summary>
    public void OnClickChangeAccount()                      //切换账号
    {
        PhotonNetworkManager.ChangeAccount();
        RoleManager.GetInstance().RecoveryAllRole();
        KTAccountManager.Logout();
    }

    public void OnClickQuitBtn()                            //退出游戏
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.QuitGame);
    }

    public void OnClickCustomServerBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.CustomerService);
    }

    public void OnClickHelpBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.Help);
    }

    public override void OnWindowEnable()
    {
        Init();
    }

    /// <summary>
    /// Nothing is undone on disable, because the next enable runs Init again.
    /// </summary>
    public override void OnWindwoDisable()
    {
    }
}
