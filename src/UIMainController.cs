/*
 * Window stack for the lobby scene. On Start it pushes LoginAuto or Login on the first entry while
 * the login flag is set, choosing LoginAuto whenever any username is saved. Otherwise it pushes
 * the window that GamePlayData names. An empty stack reports MainInterface. The parameterless Push
 * and Pop keep the covered window visible and call OnWindowEnter on the window that is uncovered.
 */
using UnityEngine;

/// <summary>
/// 大厅场景（UI）的窗口栈，挂在场景根物体"UI"上；不在大厅场景时GetInstance为null。
/// 进入场景时：从加载场景第一次进来显示登录（有保存的账号时自动登录界面），否则显示GamePlayData.GetUIJumpTo()（大厅）。
/// </summary>
public class UIMainController : UIRoot
{
    private static UIMainController instance;

    public static UIMainController GetInstance()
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
        if (instance == this)
        {
            // Clears the static reference only if it still points at this controller.
            instance = null;
        }
    }

    void Start()
    {
        // If a window was pushed before Start, no initial window is pushed.
        if (windowStack.Count > 0)
        {
            return;
        }
        //从加载场景进来（IsLogin：加载时置true，大厅里开始一局时置false）才显示登录
        if (LoadingOnce.isFirstIn && GamePlayData.GetInstance().IsLogin)
        {
            // Saved usernames decide between the automatic-login screen and the manual one.
            if (LoginManager.GetInstance().GetAllUserName().Count > 0)
            {
                Push(UIType.LoginAuto);
            }
            else
            {
                Push(UIType.Login);
            }
        }
        else
        {
            Push(GamePlayData.GetInstance().GetUIJumpTo());
        }
    }

    //栈里没有窗口时是大厅
    protected override UIType EmptyUIType
    {
        get { return UIType.MainInterface; }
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
