/*
 * Reconnect tip window with two modes, chosen by isInit. When pushed without Init, OnWindowEnable
 * fills in the lobby question; confirm rejoins the dropped hunt game through the matching window,
 * and cancel clears DcGame. After Init or OnConnect, confirm runs the stored callback. Without a
 * callback, it leaves the room in a game scene or just pops the window elsewhere. OnConnect hides
 * both buttons and rejoins DcGame after a one-second wait. OnWindwoDisable resets the mode,
 * callback and coroutine, so the next plain push shows the lobby question again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 断线重连提示（tip/ReConnecgtTips）。
/// 大厅里直接入栈（不调用Init）：有未结束的对局（GamePlayData.DcGame），确定重新连接（狩猎模式重连），取消放弃。
/// 游戏场景里用Init显示重连结果，确定（没有回调时）离开房间回大厅；OnConnect重新加入掉线的房间。
/// </summary>
public class ReConnectTips : UIBaseWindow
{
    private Text tipText;
    private GameObject sureBtn;
    private GameObject cancelBtn;
    private Action sureCallBack;
    //是否由Init设置了提示内容（否则是大厅里的重连询问）
    private bool isInit;

    void Awake()
    {
        tipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Tip");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        cancelBtn = GameUtility.FindDeepChild(gameObject, "Button-Cancel").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnClickSureBtn);
        EventTriggerListener.OnClickAddListener(cancelBtn, OnClickCancelBtn);
    }

    /// <summary>
    /// Fills in the lobby question only when neither Init nor OnConnect has set the window up.
    /// </summary>
    public override void OnWindowEnable()
    {
        if (!isInit)
        {
            tipText.text = "您有一局未结束的游戏，是否重新连接？";
            sureBtn.SetActive(true);
            cancelBtn.SetActive(true);
        }
    }

    public override void OnWindwoDisable()
    {
        // Reset on hide so a later plain push goes back to the lobby question, and an old callback
        // or pending rejoin cannot fire.
        isInit = false;
        sureCallBack = null;
        StopAllCoroutines();
    }

    /// <summary>
    /// 提示内容
    /// </summary>
    /// <param name="content">提示文字</param>
    /// <param name="showSure">是否显示确定按钮</param>
    /// <param name="onSure">确定回调（没有时离开房间回大厅）</param>
    /// <param name="showCancel">是否显示取消按钮</param>
    public void Init(string content, bool showSure, Action onSure, bool showCancel)
    {
        isInit = true;
        tipText.text = content;
        sureCallBack = onSure;
        sureBtn.SetActive(showSure);
        cancelBtn.SetActive(showCancel);
    }

    /// <summary>
    /// 重新加入掉线的房间（加入失败时PhotonNetworkManagerPunBehaviour再次调用）
    /// </summary>
    public void OnConnect()
    {
        isInit = true;
        tipText.text = "正在重新连接...";
        sureBtn.SetActive(false);
        cancelBtn.SetActive(false);
        // Stops any earlier wait, so repeated calls after failed joins schedule only one rejoin.
        StopAllCoroutines();
        StartCoroutine(ReJoinRoom());
    }

    IEnumerator ReJoinRoom()
    {
        //服务器上的旧连接还没有断开，稍后再加入
        yield return new WaitForSeconds(1f);
        // Raised just before the rejoin; LeaveRoomToUI lowers it again.
        PhotonNetworkManager.isReConn = true;
        PhotonNetwork.ReJoinRoom(GamePlayData.GetInstance().DcGame);
    }

    void OnClickSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        if (!isInit)
        {
            ReConnectGame();
            return;
        }
        // The callback is cleared before it runs, so a second click cannot run it twice.
        Action callBack = sureCallBack;
        if (callBack != null)
        {
            sureCallBack = null;
            callBack();
            return;
        }
        // With no callback, the presence of a game controller means a game scene, so the room is
        // left; anywhere else the tip just closes.
        if (UIGameController.GetInstance() != null)
        {
            LeaveRoomToUI();
        }
        else
        {
            UIRoot.current.Pop(true);
        }
    }

    void OnClickCancelBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Cancelling the lobby question clears DcGame, giving up the dropped game; in Init mode,
        // cancel only closes the window.
        if (!isInit)
        {
            //放弃重连
            GamePlayData.GetInstance().DcGame = string.Empty;
        }
        UIRoot.current.Pop(true);
    }

    //大厅里重连掉线的狩猎对局（同GameManager.reConnGame）
    void ReConnectGame()
    {
        // Pops this tip first, then resets matching data, raises the reconnect flag, and opens the
        // matching window in hunt mode with the hunt match settings.
        UIMainController.GetInstance().Pop();
        GamePlayData.GetInstance().ClearmatchingPlayersInfo();
        PhotonNetworkManager.isReConn = true;
        GamePlayData.GetInstance().SetGameMode(GameMode.hunt);
        UIMainController.GetInstance().Push(UIType.Matching);
        UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().Init(GamePlayData.GetInstance().gameMatchData[GameMode.hunt], GameMode.hunt);
    }

    //离开房间回大厅（同PhotonNetworkManager.leaveRoomToUI）
    void LeaveRoomToUI()
    {
        // Starts loading the lobby scene before tearing down room state; a running game is marked
        // settled and its in-game data cleared.
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        if (GameManager.getInstance() != null)
        {
            GameManager.getInstance().isSettment = true;
            GamePlayData.GetInstance().ClearInGameData();
        }
        PhotonNetworkManager.isReConn = false;
        PhotonNetwork.LeaveRoom();
        LoadingOnce.pnmpbInstance.enabled = false;
        PlayerManager.getInstance().Clear();
    }
}
