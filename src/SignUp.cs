/*
 * Registers a new account from the username and password fields, then chains three asynchronous
 * steps: the register request, loading player data, and loading game data. Local format checks run
 * first, so input that fails them sends no request. An error from any step is written into the tip
 * text and stops the chain. Only when every step succeeds is the sign-up window replaced by the
 * nickname window.
 */
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 注册（登录界面的"Button-SignUp"打开）：用户名与密码注册新账号，注册成功即登录，新账号先起昵称
/// </summary>
public class SignUp : UIBaseWindow
{
    InputField userNameInput;
    InputField passwordInput;
    GameObject signUpBtn;
    GameObject backBtn;
    Text wrongTipsTxt;

    void Awake()
    {
        userNameInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-UserName");
        passwordInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-UserPassword");
        signUpBtn = GameUtility.FindDeepChild(this.gameObject, "Button-SignUp").gameObject;
        backBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Back").gameObject;
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-WrongTips");
        EventTriggerListener.OnClickAddListener(signUpBtn, OnClickSignUpBtn);
        EventTriggerListener.OnClickAddListener(backBtn, OnClickBackBtn);
    }

    /// <summary>
    /// Runs each time the window is shown, so text and error messages from an earlier visit are
    /// cleared.
    /// </summary>
    public override void OnWindowEnable()
    {
        userNameInput.text = string.Empty;
        passwordInput.text = string.Empty;
        passwordInput.asteriskChar = '●';
        wrongTipsTxt.text = string.Empty;
    }

    void OnClickSignUpBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        wrongTipsTxt.text = string.Empty;
        if (!ConvertManager.IsTypeOfUsername(userNameInput.text))
        {
            wrongTipsTxt.text = HttpHelper.LogError(904);   //用户名不合法（同登录界面）
            return;
        }
        if (!ConvertManager.IsTypeOfPassword(passwordInput.text))
        {
            wrongTipsTxt.text = HttpHelper.LogError(903);   //密码不合法
            return;
        }
        // Register answers with code 101 (REGISTER_SUCCESS) on success; any other code is shown as
        // an error and player data is not loaded.
        LoginManager.GetInstance().Register(userNameInput.text, passwordInput.text, (ResponseData r_data) =>
        {
            if (r_data.code != 101)
            {
                wrongTipsTxt.text = HttpHelper.LogError(r_data);
                return;
            }
            // Set before player data is loaded, so later code can tell that this login came from a
            // registration.
            GamePlayData.GetInstance().ISRegisterLogin = true;
            LoginManager.GetInstance().LoadPlayerData((ResponseData r_data2) =>
            {
                // 500 is LOAD_DATA_SUCCESS; any other code stops the chain before game data is
                // loaded.
                if (r_data2.code != 500)
                {
                    wrongTipsTxt.text = HttpHelper.LogError(r_data2);
                    return;
                }
                HttpHelper.LoadGameData((isLoad) =>
                {
                    // If game data fails to load, nothing happens here and the sign-up window
                    // stays on screen.
                    if (isLoad)
                    {
                        UIMainController.GetInstance().Replace(UIType.NickName);
                    }
                });
            });
        });
    }

    void OnClickBackBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Replace takes this window off the top rather than pushing, so Login takes its place
        // instead of covering it.
        UIMainController.GetInstance().Replace(UIType.Login);
    }
}
