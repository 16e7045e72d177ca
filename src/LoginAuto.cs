/*
 * Drives the quick-login window, where the player picks a saved account from a dropdown instead of
 * typing credentials. Each time the window is enabled, Init rebuilds the dropdown from the saved
 * user names plus a trailing add-new-user entry and preselects the archived default account.
 * Choosing that trailing entry, or logging in with no saved accounts, switches to the manual Login
 * window after a short delay. Logging in sends the chosen name with the password stored in the
 * archive, and the callback either loads player data or shows the wrong-password panel and an
 * error text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

public class LoginAuto : UIBaseWindow
{
    private GameObject loginBtn;                /**< 登录按钮 */
    private GameObject signUpBtn;               /**< 注册按钮 */
    private GameObject forgetPasswordBtn;       /**< 忘记密码按钮 */

    private Text wrongTipsTxt;                  /**< 错误提示内容 */

    private Text defaultNameTxt;
    private Dropdown userListDropDown;          /**< 用户Dropdown */

    /// <summary>
    /// Holds the raw option text of the selection, or the guest label when Init picks the guest
    /// default; OnClickLoginBtn reads it to choose credentials.
    /// </summary>
    private string selectPlayername;            /**< 选择用户的用户名 */


    /// <summary>
    /// Shown by Init on every enable and swapped with passWordWrong when the login response code is
    /// 203.
    /// </summary>
    private GameObject loginAuo_Init;
    private GameObject passWordWrong;
    private GameObject surePasswordWrong;

    /**************************************************************
     *  函数名称： Awake
     *  参数：
     *  返回值：
     *  描述：   Awake里引用了全部的UI组件，并给一些控件添加了点击监听函数。
     ***************************************************************/
    private void Awake()
    {
        loginBtn = GameUtility.FindDeepChild(gameObject, "Button-Login").gameObject;
        signUpBtn = GameUtility.FindDeepChild(gameObject, "Button-SignUp").gameObject;
        forgetPasswordBtn = GameUtility.FindDeepChild(gameObject, "forgetPasswordTxt_Btn").gameObject;
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-WrongTips");
        userListDropDown = GameUtility.FindDeepChild<Dropdown>(gameObject, "DropDownList");
        defaultNameTxt = GameUtility.FindDeepChild<Text>(gameObject, "DefaultNameText");
        loginAuo_Init= GameUtility.FindDeepChild(gameObject, "LoginAuto_Init").gameObject;
        passWordWrong= GameUtility.FindDeepChild(gameObject, "PasswordWrong").gameObject;
        surePasswordWrong = GameUtility.FindDeepChild(gameObject, "Button-PasswordWrong").gameObject;

        EventTriggerListener.OnClickAddListener(loginBtn, OnClickLoginBtn);
        EventTriggerListener.OnClickAddListener(signUpBtn, OnClickSignUpBtn);
        EventTriggerListener.OnClickAddListener(forgetPasswordBtn, OnClickforgetPasswordBtn);
        EventTriggerListener.OnClickAddListener(surePasswordWrong, OnClickForgetPasswordWrongBtn);

        userListDropDown.onValueChanged.AddListener(OnListValueChange);
    }
    /**************************************************************
     *  函数名称： Init
     *  参数：
     *  返回值：
     *  描述：   设置一些UI组件的初始化状态。
     ***************************************************************/
    private void Init()
    {
        selectPlayername = string.Empty;
        wrongTipsTxt.text = string.Empty;

        List<string> optionsNameList = LoginManager.GetInstance().GetAllUserName();
        Debug.Log(optionsNameList.ToString() + "    " + optionsNameList.Count); ;
        // The appended entry is always last, which OnListValueChange relies on to detect it, and
        // it makes a count of 1 mean no saved accounts in OnClickLoginBtn.
        optionsNameList.Add("添加新用户");
        passWordWrong.gameObject.SetActive(false);
        loginAuo_Init.gameObject.SetActive(true);
        userListDropDown.ClearOptions();
        userListDropDown.AddOptions(optionsNameList);
        userListDropDown.RefreshShownValue();


        string defaultName = ArchiveData.GetInstance().GetDefaultplayerName();

        selectPlayername = defaultName;

        // A guest default is displayed and stored as the guest label instead of its archived name.
        if (defaultName == ArchiveData.GetInstance().GetTouristPlayerName()) {
            defaultName = "游客账号";
            selectPlayername = "游客账号";
        }
        userListDropDown.captionText.text = defaultName;
        defaultNameTxt.text = userListDropDown.captionText.text;

        // Selects the option whose text equals selectPlayername; if none matches, the dropdown
        // value is left unchanged.
        for (int i = 0; i < userListDropDown.options.Count; i++)
        {
            if (selectPlayername == userListDropDown.options[i].text)
            {
                userListDropDown.value = i;
                break;
            }
        }
    }
    /**************************************************************
     *  函数名称： LogErrorInUI
     *  参数：
     *  返回值：
     *  描述：   显示输错信息的UI提示。
     ***************************************************************/
    private void LogErrorInUI(ResponseData responseData)
    {
        // Every failure code except 204 writes the text from HttpHelper.LogError into the tips
        // label.
        if (responseData.code != 204)
            wrongTipsTxt.text = HttpHelper.LogError(responseData);
    }
    /**************************************************************
     *  函数名称： OnClickLoginBtn
     *  参数：
     *  返回值：
     *  描述：   登录按钮监听函数
     ***************************************************************/
    public void OnClickLoginBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Only the add-new-user entry exists, so there is no saved account to log in with.
        if (userListDropDown.options.Count == 1)
        {
            StartCoroutine(ReplaceToLoginManual());
            return;
        }

        string userName = string.Empty;
        string userPassword = string.Empty;
        userName = selectPlayername;
        // The guest account logs in with its archived name as both user name and password; other
        // accounts use the password saved for that name.
        if (userName == "游客账号")
        {
            userName = ArchiveData.GetInstance().GetTouristPlayerName();
            userPassword = userName;
        }
        else
        {
            userPassword = ArchiveData.GetInstance().GetPlayerPassword(userName);
        }
        LoginManager.GetInstance().Login(userName, userPassword, OnLoginCallBack);
      
       
    }
    /**************************************************************
     *  函数名称： OnLoginCallBack
     *  参数：
     *  返回值：
     *  描述：   登录回调函数，登录成功后加载界面到主界面。
     ***************************************************************/
    public void OnLoginCallBack(ResponseData responseData)
    {
        if (responseData.code == 201)
        {
            LoginManager.GetInstance().LoadPlayerData((ResponseData r_data) =>
            {
                // The game-data load and guidance check follow only when the player-data response
                // code is 500; any other code ends here.
                if (r_data.code == 500)
                {
                    HttpHelper.LoadGameData((isLoad) => {

                        if (isLoad)
                            GuidanceManager.checkGuidance();
                    });
                }
                else {

                }
            });
        }
        else
        {
            if (responseData.code == 203)
            {

                // Swaps the default panel for the wrong-password panel, whose button calls
                // OnClickForgetPasswordWrongBtn; Init restores both panels on the next enable. The
                // error text is still set below.
                passWordWrong.gameObject.SetActive(true);
                loginAuo_Init.gameObject.SetActive(false);

            }
            LogErrorInUI(responseData);
        }
    }
    /**************************************************************
     *  函数名称： OnClickSignUpBtn
     *  参数：
     *  返回值：
     *  描述：   注册按钮监听函数
     ***************************************************************/
    public void OnClickSignUpBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Replace swaps out this window, while the forgot-password button below pushes its window
        // on top.
        UIMainController.GetInstance().Replace(UIType.SignUp);
    }
    /**************************************************************
     *  函数名称：OnClickforgetPasswordBtn
     *  参数：   
     *  返回值： 
     *  描述：   忘记密码按钮监听函数
     ***************************************************************/
    public void OnClickforgetPasswordBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Push(UIType.RetrievePassword);
    }

    public void OnListValueChange(int value)
    {
        // The last option is the add-new-user entry appended by Init.
        if (value == userListDropDown.options.Count - 1)
        {
            StartCoroutine(ReplaceToLoginManual());
            return;
        }
        // selectPlayername keeps the raw option text even for the guest account; only the caption
        // and defaultNameTxt show the guest label.
        string playerName = selectPlayername = userListDropDown.options[value].text;
        if (ArchiveData.GetInstance().GetTouristPlayerName() == playerName)
        {
            playerName = "游客账号";
        }
        userListDropDown.captionText.text = playerName;
        defaultNameTxt.text = userListDropDown.captionText.text;
    }

    void OnClickForgetPasswordWrongBtn()
    {
        UIMainController.GetInstance().Replace(UIType.Login);
    }

    public IEnumerator ReplaceToLoginManual()
    {
        // The switch to the Login window happens 0.2 seconds after the request, counted in scaled
        // game time.
        yield return new WaitForSeconds(0.2f);
        UIMainController.GetInstance().Replace(UIType.Login);
    }

    /**************************************************************
	*  函数名称： OnWindowEnable
	*  参数：
	*  返回值：
	*  描述：   界面激活时调用。
	***************************************************************/
    public override void OnWindowEnable()
    {
        // Init runs on every enable, so the dropdown, panels and tips text are rebuilt each time
        // the window is shown.
        Init();
        AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface, true);
    }
}
