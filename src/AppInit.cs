/*
 * Persistent app bootstrap object that caps the frame rate, survives scene loads and measures FPS.
 * It also registers a MobLink scene-restore handler that forwards invite parameters to the Android
 * activity. When IsInsideAccount is 1, it draws an IMGUI debug panel with server, Photon room and
 * FPS details, and in hunt modes a button that forces the exit-hunt panel.
 */
using com.moblink.unity3d;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppInit : MonoBehaviour
{
    private float f_Fps_new;
    public float fpsMeasuringDelta = 0.5f;
    private int m_FrameCount;
    private bool m_showInternalInfo = false;
    private float timePassed;

    private void Awake()
    {
        // Caps rendering at 30 frames per second for the whole app.
        Application.targetFrameRate = 30;
        // Kept across scene loads so the MobLink listener and the FPS counter stay alive.
        UnityEngine.Object.DontDestroyOnLoad(this);
    }

    protected static void OnRestoreScene(MobLinkScene scene)
    {
        UnityEngine.Debug.LogError("----------MobLink----------");
        UnityEngine.Debug.LogError("MobLink-path:" + scene.path);
        UnityEngine.Debug.LogError("MobLink-source:" + scene.source);
        UnityEngine.Debug.LogError("MobLink-params:" + MiniJSON.jsonEncode(scene.customParams));
        Hashtable customParams = scene.customParams;
        // Both keys are required. They are joined as type@pid, so type 2 and pid 15 give "2@15",
        // which the Android activity's SaveInviteData receives.
        if (customParams.ContainsKey("type") && customParams.ContainsKey("pid"))
        {
            object[] args = new object[] { customParams["type"], customParams["pid"] };
            string str = string.Format("{0}@{1}", args);
            AndroidJavaObject obj2 = new AndroidJavaClass("com.dallero.game.peekaboo.UnityPlayerActivity").GetStatic<AndroidJavaObject>("currentActivity");
            obj2.Call("SaveInviteData", new object[] { str });
        }
        else
        {
            UnityEngine.Debug.LogError("MobLink-参数错误:" + MiniJSON.jsonEncode(scene.customParams) + " 缺少key：type或pid");
        }
        UnityEngine.Debug.LogError("----------MobLink----------");
    }

    private void OnGUI()
    {
        // The debug panel is drawn only when play data exists and IsInsideAccount equals 1.
        if ((GamePlayData.GetInstance() != null) && (GamePlayData.GetInstance().IsInsideAccount == 1))
        {
            GUI.skin.button.fontSize = 0x17;
            GUI.skin.box.normal.textColor = Color.white;
            GUI.skin.box.fontSize = 0x17;
            GUI.skin.box.alignment = TextAnchor.MiddleLeft;
            // Toggles the detail box; the button stays visible even while the box is hidden.
            if (GUILayout.Button("显示/隐藏", new GUILayoutOption[] { GUILayout.Width(120f), GUILayout.Height(60f) }))
            {
                this.m_showInternalInfo = !this.m_showInternalInfo;
            }
            if (this.m_showInternalInfo)
            {
                object[] objArray1 = new object[] { BrareRa.Utils.GenFullUrl(string.Empty), PhotonNetwork.PhotonServerSettings.Protocol, PhotonNetwork.countOfPlayers };
                string message = string.Format("登录服务器地址：{0}\n协议：{1}\n游戏中人数：{2}\n", objArray1);
                // Room state, server, room details, host role, open state, player ID and ping are
                // appended only while in a Photon room.
                if (PhotonNetwork.inRoom)
                {
                    object[] objArray2 = new object[] { PhotonNetwork.connectionStateDetailed.ToString(), PhotonNetwork.ServerAddress, PhotonNetwork.room.ToStringFull(), PhotonNetwork.isMasterClient ? "主机" : "非主机", PhotonNetwork.room.IsOpen ? "等待其他玩家加入..." : "房间已关闭", PhotonNetwork.player.ID, PhotonNetwork.GetPing() };
                    message = message + string.Format("State:{0}  Server:{1}\n{2}\n{3} {4}\nPlayer ID：{5}  Ping: {6}", objArray2);
                }
                message = message + string.Format("FPS：{0}", this.f_Fps_new.ToString("f2"));
                GUILayout.Box(message, new GUILayoutOption[0]);
                if (PhotonNetwork.inRoom)
                {
                    GameMode gameMode = GamePlayData.GetInstance().GetGameMode();
                    // The return-to-lobby button appears only in hunt or huntFriend modes while in
                    // a room.
                    if ((gameMode == GameMode.hunt) || (gameMode == GameMode.huntFriend))
                    {
                        if (GUILayout.Button("返回大厅", new GUILayoutOption[] { GUILayout.Width(120f), GUILayout.Height(60f) }))
                        {
                            GameUIManager.instance.ForceOpenExitHuntGamePannel();
                        }
                    }
                }
            }
        }
    }

    private void Start()
    {
        // Registered in Start so restored MobLink scenes reach OnRestoreScene.
        MobLink.setRestoreSceneListener(new MobLink.RestoreSceneHandler(AppInit.OnRestoreScene));
    }

    private void Update()
    {
        // Counts frames until more than fpsMeasuringDelta seconds pass, then stores frames divided
        // by elapsed time and restarts the window. For example, 16 frames over 0.52 s give about
        // 30.77.
        this.m_FrameCount++;
        this.timePassed += Time.deltaTime;
        if (this.timePassed > this.fpsMeasuringDelta)
        {
            this.f_Fps_new = ((float) this.m_FrameCount) / this.timePassed;
            this.timePassed = 0f;
            this.m_FrameCount = 0;
        }
    }
}
