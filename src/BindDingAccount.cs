/*
 * Validates a username and password locally, then asks LoginManager to bind them to the current
 * account. A 500 reply closes the window; any other reply shows its error text in wrongTipsTxt.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

/// <summary>
/// 绑定账号（用户信息界面的"Button-BindAccount"打开，游客账号才有）：给游客账号设用户名与密码，之后可以用它登录
/// </summary>
public class BindDingAccount : UIBaseWindow
{
    InputField userNameInput;
    InputField passwordInput;
    GameObject sureBtn;
    GameObject closeBtn;
    Text wrongTipsTxt;

    void Awake()
    {
        userNameInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-UserName");
        passwordInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-UserPassword");
        sureBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-WrongTips");
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    public override void OnWindowEnable()
    {
        // The fields and the tip are cleared on every show so that text from a previous attempt
        // does not linger.
        userNameInput.text = string.Empty;
        passwordInput.text = string.Empty;
        passwordInput.asteriskChar = '●';
        wrongTipsTxt.text = string.Empty;
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        wrongTipsTxt.text = string.Empty;
        // The username is checked before the password, so only the first failing rule is reported
        // and no request is sent.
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
        LoginManager.GetInstance().BindAccount(userNameInput.text, passwordInput.text, (ResponseData r_data) =>
        {
            // Only code 500 counts as success. Any other code is turned into text by
            // HttpHelper.LogError, which prefers a server-supplied msg, and the window stays open.
            if (r_data.code == 500)
            {
                UIMainController.GetInstance().Pop();
            }
            else
            {
                wrongTipsTxt.text = HttpHelper.LogError(r_data);
            }
        });
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}
