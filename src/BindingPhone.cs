/*
 * Binds a phone number in two steps. The get-code button sends an SMS code to a validated number.
 * Confirm verifies the entered code with SMS before calling HttpHelper.BindingPhone. Only a 500
 * server reply sets the local bound flag and closes the window; every failure is written to
 * wrongTipsTxt.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

/// <summary>
/// 绑定手机号（用户信息界面的"Button-BindPhone"打开）：获取短信验证码，提交验证码，通过后告诉服务器绑定
/// </summary>
public class BindingPhone : UIBaseWindow
{
    InputField phoneInput;
    InputField codeInput;
    GameObject getCodeBtn;
    GameObject sureBtn;
    GameObject closeBtn;
    Text wrongTipsTxt;

    void Awake()
    {
        phoneInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Phone");
        codeInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Code");
        getCodeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-GetCode").gameObject;
        sureBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-WrongTips");
        EventTriggerListener.OnClickAddListener(getCodeBtn, OnClickGetCodeBtn);
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    public override void OnWindowEnable()
    {
        phoneInput.text = string.Empty;
        codeInput.text = string.Empty;
        wrongTipsTxt.text = string.Empty;
    }

    //手机号格式不对时提示911
    bool CheckPhone()
    {
        // Both buttons use this check, so an invalid number blocks both sending and verifying a
        // code.
        if (ConvertManager.IsTypeOfPhoneNum(phoneInput.text))
        {
            return true;
        }
        wrongTipsTxt.text = HttpHelper.LogError(911);
        return false;
    }

    void OnClickGetCodeBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        wrongTipsTxt.text = string.Empty;
        if (!CheckPhone())
        {
            return;
        }
        SMS.GetSMSVerificationCode(phoneInput.text, (int code) =>
        {
            // SMS code 1 means the code was sent; any other code is described by
            // SMS.GetDescriptionWithSMSCode.
            wrongTipsTxt.text = code == 1 ? "验证码已发送" : SMS.GetDescriptionWithSMSCode(code);
        });
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        wrongTipsTxt.text = string.Empty;
        if (!CheckPhone())
        {
            return;
        }
        // The number is captured now so that the server call binds the number that was verified,
        // even if the field is edited while the requests are in flight.
        string phone = phoneInput.text;
        SMS.PostSMSVerificationCode(codeInput.text, phone, (int code) =>
        {
            // Only SMS code 2 counts as a verified code; anything else stops before the game
            // server is contacted.
            if (code != 2)
            {
                wrongTipsTxt.text = SMS.GetDescriptionWithSMSCode(code);
                return;
            }
            HttpHelper.BindingPhone(phone, (ResponseData r_data) =>
            {
                if (r_data.code == 500)
                {
                    // The local flag is set only after the server accepts the binding, so the flag
                    // matches the server's state.
                    GamePlayData.GetInstance().SetPlayerBindingPhone(true);
                    UIMainController.GetInstance().Pop();
                }
                else
                {
                    wrongTipsTxt.text = HttpHelper.LogError(r_data);
                }
            });
        });
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}
