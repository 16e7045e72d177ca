/*
 * Wires the sure button in Awake; clicking it clears UIRoot, disconnects Photon, then calls
 * PhotonNetworkManager.ChangeAccount, in that order.
 */
using UnityEngine;

/// <summary>
/// 重新登录提示（Tip/ReLoginTip）：切到后台超过10分钟回来时弹出，确定后断开连接回到加载场景重新登录
/// </summary>
public class ReLoginTip : UIBaseWindow
{
    private GameObject sureBtn;

    void Awake()
    {
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
    }

    void OnClickSureBtn()
    {
        UIRoot.current.Clear();
        PhotonNetwork.Disconnect();
        PhotonNetworkManager.ChangeAccount();
    }
}
