/*
 * Resets a password by SMS in two round trips. The get-code button checks the phone format and
 * requests a code, and on success starts a countdown that hides the button. The sure button checks
 * phone and password, posts the code, and sends the new password to HttpHelper.RetrievePassword
 * only when that post returns 2. Every step writes its errors into one shared tip text, which each
 * click empties first. OnWindowEnable clears the inputs and stops a running countdown, so a
 * reopened window shows the get-code button again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BrareRa;

/// <summary>
/// 忘记密码（登录界面的"忘记密码"打开）：给账号绑定的手机号发短信验证码，验证码通过后告诉服务器新密码
/// </summary>
public class RetrievePassword : UIBaseWindow
{
    /// <summary>
    /// ReGetCountDown shows this with two digit images, so a value above 99 would lose its hundreds
    /// digit.
    /// </summary>
    const int ReGetSeconds = 60;    //多少秒后可以重新获取验证码

    InputField phoneInput;
    InputField codeInput;
    InputField passwordInput;
    GameObject getCodeBtn;
    GameObject reGetTime;           //重新获取的倒计时（两位数字图片）
    List<Image> reGetTimeImages;
    /// <summary>
    /// ReGetCountDown indexes this list by digit value, so it must hold at least ten sprites in
    /// digit order.
    /// </summary>
    List<Sprite> numberSprites;
    GameObject sureBtn;
    GameObject closeBtn;
    Text wrongTipsTxt;

    void Awake()
    {
        phoneInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Phone");
        codeInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Code");
        passwordInput = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-Password");
        getCodeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-GetCode").gameObject;
        reGetTime = GameUtility.FindDeepChild(this.gameObject, "ReGetTime").gameObject;
        reGetTimeImages = new List<Image>();
        reGetTimeImages.Add(GameUtility.FindDeepChild<Image>(reGetTime, "Num1"));
        reGetTimeImages.Add(GameUtility.FindDeepChild<Image>(reGetTime, "Num2"));
        numberSprites = UIResourceManager.GetInstance().GetReGetPasswordSprite();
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
        passwordInput.text = string.Empty;
        passwordInput.asteriskChar = '●';
        wrongTipsTxt.text = string.Empty;
        // This stops a countdown left over from the last opening; without it the button would stay
        // hidden until the old coroutine finished.
        StopAllCoroutines();
        getCodeBtn.SetActive(true);
        reGetTime.SetActive(false);
    }

    //手机号格式不对时提示911
    bool CheckPhone()
    {
        if (ConvertManager.IsTypeOfPhoneNum(phoneInput.text))
        {
            return true;
        }
        // Returning false makes both callers stop before they send any request.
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
        // The callback reports 1 when a code was sent; any other value is turned into a message by
        // SMS.GetDescriptionWithSMSCode, and no countdown starts.
        SMS.GetSMSVerificationCode(phoneInput.text, (int code) =>
        {
            if (code == 1)
            {
                wrongTipsTxt.text = "验证码已发送";
                StartCoroutine(ReGetCountDown());
            }
            else
            {
                wrongTipsTxt.text = SMS.GetDescriptionWithSMSCode(code);
            }
        });
    }

    //倒计时期间不能重新获取验证码
    IEnumerator ReGetCountDown()
    {
        getCodeBtn.SetActive(false);
        reGetTime.SetActive(true);
        // Counts from 60 down to 1, one second per step. At 60 the images show 6 and 0, and at 7
        // they show 0 and 7; 0 is never shown before the button comes back.
        for (int time = ReGetSeconds; time > 0; time--)
        {
            reGetTimeImages[0].sprite = numberSprites[(time % 100) / 10];
            reGetTimeImages[1].sprite = numberSprites[time % 10];
            yield return new WaitForSeconds(1);
        }
        reGetTime.SetActive(false);
        getCodeBtn.SetActive(true);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        wrongTipsTxt.text = string.Empty;
        if (!CheckPhone())
        {
            return;
        }
        if (!ConvertManager.IsTypeOfPassword(passwordInput.text))
        {
            wrongTipsTxt.text = HttpHelper.LogError(903);
            return;
        }
        // Phone and password are copied before the requests, so the callbacks use the values that
        // passed validation even if the fields change meanwhile.
        string phone = phoneInput.text;
        string password = passwordInput.text;
        SMS.PostSMSVerificationCode(codeInput.text, phone, (int code) =>
        {
            // 2 means the SMS code was accepted, and only then is the reset request sent.
            if (code != 2)
            {
                wrongTipsTxt.text = SMS.GetDescriptionWithSMSCode(code);
                return;
            }
            HttpHelper.RetrievePassword(phone, password, (ResponseData r_data) =>
            {
                // 301 is success; the response data carries the account name under "name".
                if (r_data.code == 301)
                {
                    //本机保存过这个账号时，自动登录也换成新密码
                    string userName = (string)r_data.data["name"];
                    if (LoginManager.GetInstance().GetAllUserName().Contains(userName))
                    {
                        ArchiveData.GetInstance().SetPlayerPassword(userName, password);
                    }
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
