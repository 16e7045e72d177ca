/*
 * Bridges SMS verification to the Android activity. Get and Post call the activity, store the
 * callback and start the HTTP UI shield. The activity then calls the matching response method with
 * a string, which ends the shield and hands an int result to the stored callback.
 * GetDescriptionWithSMSCode turns error codes into messages.
 */
using System;
using UnityEngine;

public class SMS
{
    /// <summary>
    /// Known codes map to fixed messages; any other code returns the unknown-error text followed by
    /// the code.
    /// </summary>
    public static string GetDescriptionWithSMSCode(int smsCode)
    {
        switch (smsCode)
        {
            case 457:
                return "手机号码格式错误";

            case 458:
                return "手机号码在黑名单中";

            case 460:
                return "无权限发送短信";

            case 461:
                return "不支持该地区发送短信";

            case 462:
                return "每分钟发送次数超限";

            case 463:
                return "手机号码每天发送次数超限";

            case 464:
                return "每台手机每天发送次数超限";

            case 466:
                return "校验的验证码为空";

            case 467:
                return "5分钟内校验错误超过3次，验证码失效";

            case 468:
                return "提交的验证码错误";

            case 470:
                return "账号短信余额不足";

            case 477:
                return "当前手机号发送短信的数量超过当天限额";
        }
        return ("未知错误" + smsCode);
    }

    public static void GetSMSVerificationCode(string phoneNum, Action<int> cb)
    {
        UnityEngine.Debug.Log("点击获取");
        AndroidJavaObject object3 = new AndroidJavaClass("com.dallero.game.peekaboo.UnityPlayerActivity").GetStatic<AndroidJavaObject>("currentActivity");
        object3.Call("GetSMSVerificationCode", new object[] { phoneNum });
        // One static callback serves both requests, so a second request made before a reply
        // replaces the first callback.
        callback = cb;
        GlobalHttpUIShield.GetInstance().ShieldStart(false);
    }

    public static void OnSMSCodeGetResponse(string retStr)
    {
        UnityEngine.Debug.Log("SMSCodeGet:" + retStr);
        // A "true" reply becomes 1 here and 2 in the post handler. Anything else is parsed as an
        // error code, so "468" gives 468, and a non-numeric string makes int.Parse throw.
        int obj2 = (retStr == "true") ? 1 : int.Parse(retStr);
        BrareRa.ResponseData data1 = new BrareRa.ResponseData(new System.Collections.Hashtable());
        // The shield started by the request is ended with a response whose code is 500.
        data1.code = 500;
        GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(data1);
        callback(obj2);
    }

    public static void PostSMSVerificationCode(string code, string phoneNum, Action<int> cb)
    {
        UnityEngine.Debug.Log("点击提交");
        AndroidJavaObject object3 = new AndroidJavaClass("com.dallero.game.peekaboo.UnityPlayerActivity").GetStatic<AndroidJavaObject>("currentActivity");
        object3.Call("PostSMSVerificationCode", new object[] { code, phoneNum });
        callback = cb;
        GlobalHttpUIShield.GetInstance().ShieldStart(false);
    }

    public static void OnSMSCodePostResponse(string retStr)
    {
        UnityEngine.Debug.Log("SMSCodePost:" + retStr);
        int obj2 = (retStr == "true") ? 2 : int.Parse(retStr);
        BrareRa.ResponseData data1 = new BrareRa.ResponseData(new System.Collections.Hashtable());
        data1.code = 500;
        GlobalHttpUIShield.GetInstance().ShieldEndWithStatusCode(data1);
        callback(obj2);
    }

    private static Action<int> callback;
}
