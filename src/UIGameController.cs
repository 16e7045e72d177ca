/*
 * Window stack for the game scene. The most recently awakened instance is exposed statically. On
 * Start it pushes the loading window that fits the current game mode, and hunt modes get their own
 * window; a mode not listed pushes nothing. Once the stack is empty, the current type reports
 * GameUI. The parameterless Push and Pop keep the covered window visible and call OnWindowEnter on
 * the window that is uncovered.
 */
using UnityEngine;

/// <summary>
/// 游戏场景（Game）的窗口栈，挂在场景根物体"UI"上；不在游戏场景时GetInstance为null。
/// 进入场景时显示加载进度窗口（PhotonNetworkManagerPunBehaviour更新进度，开始游戏时Clear）：
/// 个人、团队模式Matching_InGame，狩猎模式Matching_InGameHunt；新手引导局用场景里的LoadingGuidance。
/// </summary>
public class UIGameController : UIRoot
{
    private static UIGameController instance;

    public static UIGameController GetInstance()
    {
        return instance;
    }

    protected override void Awake()
    {
        base.Awake();
        instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static reference only if no newer controller has replaced it since.
        if (instance == this)
        {
            instance = null;
        }
    }

    void Start()
    {
        // A window pushed between Awake and Start is left on top instead of being covered by the
        // loading window.
        if (windowStack.Count > 0)
        {
            return;
        }
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
            case GameMode.team:
            case GameMode.teamFriend:
                Push(UIType.Matching_InGame);
                break;
            case GameMode.hunt:
            case GameMode.huntFriend:
                Push(UIType.Matching_InGameHunt);
                break;
        }
    }

    //游戏开始后栈里没有窗口，显示的是战斗界面（GameManager创建的GameUI）
    protected override UIType EmptyUIType
    {
        get { return UIType.GameUI; }
    }

    /// <summary>
    /// 入栈显示窗口，被盖住的窗口继续显示
    /// </summary>
    public void Push(UIType uiType)
    {
        Push(uiType, true);
    }

    /// <summary>
    /// 最上面的窗口出栈，下面的窗口回到最上面
    /// </summary>
    public void Pop()
    {
        Pop(true);
    }
}
