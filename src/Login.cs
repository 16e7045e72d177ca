/*
 * Drives the login screen: account login with client-side format checks, a guest login, and
 * buttons that switch to sign-up or password recovery. Awake finds the widgets and wires the four
 * click handlers. OnWindowEnable clears the fields and error text through Init and starts the main
 * menu music each time the window shows. Both login paths follow the same chain of callbacks: a
 * LoginManager login, then LoadPlayerData, then HttpHelper.LoadGameData, with each step started
 * from the previous step's result code. Errors are shown by building or passing a ResponseData to
 * LogErrorInUI.
 */
using System.Collections;
using System.Security.Cryptography;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Login : UIBaseWindow
{
    private GameObject loginBtn;           /**< 登录按钮 */
    private GameObject touristLoginBtn;      /**< 游客登录按钮 */
    private GameObject signUpBtn;           /**< 注册按钮 */
    private GameObject forgetPasswordBtn;   /**< 忘记密码按钮 */

    private Text wrongTipsTxt;              /**< 错误提示内容 */
    private InputField userNameInputField;  /**< 用户名输入框 */
    private InputField userPasswordInputField;/**< 用户密码输入框 */

    /**************************************************************
     *  函数名称： Awake
     *  参数：   
     *  返回值： 
     *  描述：   Awake里引用了全部的UI组件，并给一些控件添加了点击监听函数。
     ***************************************************************/
    private void Awake()
    {
        loginBtn = GameUtility.FindDeepChild(gameObject, "Button-Login").gameObject;
        touristLoginBtn = GameUtility.FindDeepChild(gameObject, "Button-LoginTourist").gameObject;
        signUpBtn = GameUtility.FindDeepChild(gameObject, "Button-SignUp").gameObject;
        forgetPasswordBtn = GameUtility.FindDeepChild(gameObject, "forgetPasswordTxt_Btn").gameObject;
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-WrongTips");
        userNameInputField = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-UserName");
        userPasswordInputField = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-UserPassword");

        EventTriggerListener.OnClickAddListener(loginBtn, OnClickLoginBtn);
        EventTriggerListener.OnClickAddListener(touristLoginBtn, OnClickTouristLoginBtn);
        EventTriggerListener.OnClickAddListener(signUpBtn, OnClickSignUpBtn);
        EventTriggerListener.OnClickAddListener(forgetPasswordBtn, OnClickforgetPasswordBtn);
      
    }
    /**************************************************************
     *  函数名称： Init
     *  参数：   
     *  返回值： 
     *  描述：   设置一些UI组件的初始化状态。
     ***************************************************************/
    private void Init()
    {
        wrongTipsTxt.text = string.Empty;

        userNameInputField.text = string.Empty;
        userPasswordInputField.text = string.Empty;
        // Sets the glyph shown in place of each typed password character.
        userPasswordInputField.asteriskChar = '●';

        // The guest button is hidden once any stored user name exists; nothing here shows it
        // again, so it stays hidden for the life of this window object.
        if (LoginManager.GetInstance().GetAllUserName().Count > 0)
        {
            touristLoginBtn.gameObject.SetActive(false);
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
        // Code 204 is skipped, so a response with that code leaves the tip text as it was, such as
        // the empty string set by the click handlers.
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
        wrongTipsTxt.text = string.Empty;
        // Validation stops at the first failure: a missing or badly formed user name reports 904
        // and the password is not checked. The request goes out only when both checks pass.
        if (string.IsNullOrEmpty(userNameInputField.text) || !ConvertManager.IsTypeOfUsername(userNameInputField.text))
        {
            // Local errors reuse the server error path: an empty ResponseData carrying a
            // client-chosen code is formatted by HttpHelper.LogError just like a server reply.
            ResponseData responseData = new ResponseData(new Hashtable());
            responseData.code = 904;
            LogErrorInUI(responseData);
            return;
        }
        if (string.IsNullOrEmpty(userPasswordInputField.text) || !ConvertManager.IsTypeOfPassword(userPasswordInputField.text))
        {
            ResponseData responseData = new ResponseData(new Hashtable());
            responseData.code = 903;
            LogErrorInUI(responseData);
            return;
        }

        Debug.Log(string.Format("UserName Is : {0}", userNameInputField.text));
        LoginManager.GetInstance().Login(userNameInputField.text, userPasswordInputField.text, OnLoginCallBack);
      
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
            // Only a 201 login reply goes on to fetch player data; the game data load and the
            // guidance check follow only when that fetch returns 500 and the load reports true.
            LoginManager.GetInstance().LoadPlayerData((ResponseData r_data) =>
            {
                if (r_data.code == 500)
                {
                    HttpHelper.LoadGameData((isLoad) =>
                    {
                        if (isLoad)
                        {
                            if (r_data.code == 500)
                            {
                                GuidanceManager.checkGuidance();
                            }
                            else
                            {
                                LogErrorInUI(r_data);
                            }
                        }
                    });

                }
                else {

                }
            });

        }
        else
        {
            // Any other login code is shown to the user through the shared error formatter.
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
        wrongTipsTxt.text = string.Empty;
        // Clears any earlier error, then swaps this window for the sign-up window through the
        // controller's Replace rather than stacking it with Push.
        UIMainController.GetInstance().Replace(UIType.SignUp);
    }
    /**************************************************************
     *  函数名称： OnClickTouristLoginBtn
     *  参数：   
     *  返回值： 
     *  描述：   游客登录按钮监听函数
     ***************************************************************/
    public void OnClickTouristLoginBtn()
    {
        wrongTipsTxt.text = string.Empty;
        Debug.Log("游客在登录点击了");
        LoginManager.GetInstance().Login_Tourist((ResponseData r_data) =>
        {
            // Guest login accepts two codes, 201 and 101, where account login accepts only 201;
            // the flag on GamePlayData is set before player data is requested.
            if (r_data.code == 201 || r_data.code == 101)
            {
                Debug.Log("游客登陆成功 = " + (StatusCode)r_data.code);
                GamePlayData.GetInstance().ISRegisterLogin = true;
                LoginManager.GetInstance().LoadPlayerData((ResponseData r_data2) =>
                {
                    if (r_data2.code == 500)
                    {
                        Debug.Log("游客获取数据成功");
                        HttpHelper.LoadGameData((isLoad) =>
                        {
                            if (isLoad)
                            {
                                Debug.Log("登录上了");
                                // Invite data holding an '@' sends the segment after the first
                                // '@', parsed as an integer, as the inviter id: for example
                                // "ref@42" sends 42 to InviteInstall. Data without '@' skips this
                                // step.
                                string tempInviteData = MessageReceiver.instance.GetInviteData();
                                if (tempInviteData.Contains("@"))
                                {

                                    string[] Datas = tempInviteData.Split(new char[] { '@' });
                                    int _inviterUid = int.Parse(Datas[1]);
                                    Debug.Log("安装完成以后向服务器发送" + tempInviteData);
                                    HttpHelper.InviteInstall(_inviterUid);
                                }

                                // The "new" flag is read from the guest login reply (r_data), not
                                // from the player data reply, and chooses the route: an existing
                                // guest closes this window and opens the main interface with the
                                // announcement on top, while a new one is sent to nickname entry.
                                bool isNew = (bool)r_data.data["new"];
                                if (!isNew)
                                {
                                    UIMainController.GetInstance().Pop();
                                    UIMainController.GetInstance().Push(UIType.MainInterface);
                                    //检查是否有公告
                                    UIMainController.GetInstance().Push(UIType.Announcement);
                                }
                                else
                                {
                                    Debug.Log("SignUp_tourist");
                                    UIMainController.GetInstance().Replace(UIType.NickName);
                                }
                            }
                        });
                    }
                    else
                    {
                        Debug.Log("游客获取数据失败");
                    }

                });

            }
            else
            {

            }
        });

    }
    /**************************************************************
     *  函数名称： OnClickforgetPasswordBtn
     *  参数：   
     *  返回值： 
     *  描述：   忘记密码按钮监听函数
     ***************************************************************/
    public void OnClickforgetPasswordBtn()
    {
        UIMainController.GetInstance().Push(UIType.RetrievePassword);
    }
    /**************************************************************
    *  函数名称： OnWindowEnable
    *  参数：   
    *  返回值： 
    *  描述：   界面激活时调用。
    ***************************************************************/
    public override void OnWindowEnable()
    {
        // Init runs on every enable, so the inputs and the error tip are cleared whenever the
        // window becomes visible again.
        Init();
        AudioManager.instance.PlayBackGroundMusic(MusicType.MainInterface, true);
    }
}
