/*
 * Keeps an ordered list of window types, with the last one on top. Each window's parent panel
 * moves between UIRootFront for the top window, UIRootBack for covered windows, and the root
 * itself for hidden ones. Windows come from UIWindowManager and are told about each change through
 * OnWindowEnable, OnWindowExit, OnWindowEnter and OnWindwoDisable. Each panel gets its own
 * override-sorting canvas whose order grows with stack index, while the Http blocker uses a fixed
 * order. After every push or pop, an event reports where the Role panel now sits.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口栈，挂在场景的UI根物体上（加载场景直接用UIRoot，大厅UIMainController，游戏场景UIGameController）。
/// 最上面的窗口面板放在UIRootFront下，被盖住的窗口面板按栈的顺序放在UIRootBack下（仍然显示）；
/// 出栈的窗口隐藏，留在根物体下等下次入栈。Http请求屏蔽窗口（UIType.Http）不入栈，盖在所有窗口上面。
/// </summary>
public class UIRoot : MonoBehaviour
{
    //当前场景的窗口栈（窗口管理器在它下面创建窗口）
    public static UIRoot current;

    //每层窗口的画布排序间隔：被盖住的大厅人物模型排在自己面板之上、上层窗口之下（MainInterface.Update）
    private const int SortingOrderStep = 2;
    /// <summary>
    /// This fixed order stays above stacked windows while their stack index is below 50. Index 50
    /// already gives 50 * 2 = 100.
    /// </summary>
    private const int HttpSortingOrder = 100;

    protected Transform uiRootBack;
    protected Transform uiRootFront;

    /// <summary>
    /// The last element is the top window. Each type appears at most once, because ShowOnTop
    /// removes it before adding it again.
    /// </summary>
    protected List<UIType> windowStack = new List<UIType>();

    /// <summary>
    /// The blocker is tracked apart from the stack. PopHttp does nothing while this is false, and
    /// ShowOnTop uses it to keep the blocker last in UIRootFront.
    /// </summary>
    private bool isHttpShow;

    protected virtual void Awake()
    {
        // The latest awakened root becomes current, so UIWindowManager creates new panels under
        // it.
        current = this;
        uiRootBack = GetOrCreateChild("UIRootBack");
        uiRootFront = GetOrCreateChild("UIRootFront");
    }

    protected virtual void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

    private Transform GetOrCreateChild(string childName)
    {
        // Existing children with these names in the scene are reused instead of being added again.
        Transform child = transform.Find(childName);
        if (child == null)
        {
            child = new GameObject(childName).transform;
            child.SetParent(transform, false);
        }
        return child;
    }

    /// <summary>
    /// 入栈显示窗口
    /// </summary>
    /// <param name="uiType">窗口类型</param>
    /// <param name="keepBackActive">被盖住的窗口是否继续显示（否则隐藏到重新回到最上面）</param>
    public void Push(UIType uiType, bool keepBackActive)
    {
        // Pushing the type that is already on top skips OnWindowExit and the move to the back, and
        // only reruns ShowOnTop. OnWindowEnable is therefore called on it again.
        if (windowStack.Count > 0 && windowStack[windowStack.Count - 1] != uiType)
        {
            UIBaseWindow backWindow = UIWindowManager.GetInstance().GetWindow(windowStack[windowStack.Count - 1]);
            backWindow.OnWindowExit();
            // The panel is appended as the last child of UIRootBack, so back children follow stack
            // order from the bottom up. It keeps the sorting order it got while on top. If uiType
            // is already lower in the stack, ShowOnTop lifts it out of that place instead of
            // adding a second entry.
            MoveToBack(backWindow, keepBackActive);
        }
        ShowOnTop(uiType);
    }

    /// <summary>
    /// 最上面的窗口出栈
    /// </summary>
    /// <param name="enterBack">下面露出来的窗口是否调用OnWindowEnter（连续出栈时只有最后一个调用）</param>
    public void Pop(bool enterBack)
    {
        if (windowStack.Count == 0)
        {
            Debug.LogWarning("UIRoot Pop: no window");
            return;
        }
        UIType topType = windowStack[windowStack.Count - 1];
        // The entry is removed from the list before its window is disabled and hidden.
        windowStack.RemoveAt(windowStack.Count - 1);
        UIBaseWindow topWindow = UIWindowManager.GetInstance().GetWindow(topType);
        topWindow.OnWindwoDisable();
        HideWindow(topWindow);

        if (windowStack.Count > 0)
        {
            UIBaseWindow newTopWindow = UIWindowManager.GetInstance().GetWindow(windowStack[windowStack.Count - 1]);
            // The uncovered window moves to UIRootFront and gets sorting order (Count - 1) * 2.
            // For example, after popping the top of three windows, the one at index 1 gets 2.
            MoveToFront(newTopWindow, windowStack.Count - 1);
            // Clear and PopTo pass false, so windows passed through on the way down are never
            // entered; PopTo enters only its target.
            if (enterBack)
            {
                newTopWindow.OnWindowEnter();
            }
        }
        OnWindowStackChanged();
    }

    /// <summary>
    /// 出栈到uiType在最上面（uiType不在栈里时不变）
    /// </summary>
    public void PopTo(UIType uiType)
    {
        // This check also keeps the loop below from popping the whole stack and then indexing an
        // empty list.
        if (!windowStack.Contains(uiType))
        {
            Debug.LogWarning("UIRoot PopTo: " + uiType + " is not in the stack");
            return;
        }
        if (windowStack[windowStack.Count - 1] == uiType)
        {
            return;
        }
        while (windowStack[windowStack.Count - 1] != uiType)
        {
            Pop(false);
        }
        // Called once after the loop, because each Pop(false) skipped OnWindowEnter.
        UIWindowManager.GetInstance().GetWindow(uiType).OnWindowEnter();
    }

    /// <summary>
    /// 用uiType替换最上面的窗口（下面的窗口保持被盖住）
    /// </summary>
    public void Replace(UIType uiType)
    {
        // Unlike Push, the window below gets no OnWindowExit and is not moved, so it stays
        // wherever it already is. With an empty stack, Replace acts like a push.
        if (windowStack.Count > 0 && windowStack[windowStack.Count - 1] != uiType)
        {
            UIType topType = windowStack[windowStack.Count - 1];
            windowStack.RemoveAt(windowStack.Count - 1);
            UIBaseWindow topWindow = UIWindowManager.GetInstance().GetWindow(topType);
            topWindow.OnWindwoDisable();
            HideWindow(topWindow);
        }
        ShowOnTop(uiType);
    }

    /// <summary>
    /// 所有窗口出栈
    /// </summary>
    public void Clear()
    {
        // Windows are disabled from the top down, and none of them gets OnWindowEnter. The Role
        // event fires after each pop.
        while (windowStack.Count > 0)
        {
            Pop(false);
        }
    }

    /// <summary>
    /// 最上面的窗口类型（栈为空时为EmptyUIType）
    /// </summary>
    public UIType GetCurrentUIType()
    {
        if (windowStack.Count == 0)
        {
            // The lobby overrides this with MainInterface and the game scene with GameUI. The base
            // value, default(UIType), is the first member, which is also MainInterface.
            return EmptyUIType;
        }
        return windowStack[windowStack.Count - 1];
    }

    //栈里没有窗口时显示的界面
    protected virtual UIType EmptyUIType
    {
        get { return default(UIType); }
    }

    /// <summary>
    /// 显示Http请求屏蔽窗口
    /// </summary>
    public void PushHttp()
    {
        // The blocker is never added to windowStack, so Pop, PopTo and Clear never touch it.
        UIBaseWindow httpWindow = UIWindowManager.GetInstance().GetWindow(UIType.Http);
        Transform panel = httpWindow.transform.parent;
        panel.SetParent(uiRootFront, false);
        panel.SetAsLastSibling();
        SetSortingOrder(panel, HttpSortingOrder);
        panel.gameObject.SetActive(true);
        httpWindow.gameObject.SetActive(true);
        isHttpShow = true;
        // OnWindowEnable runs on every call, even while the blocker is already shown.
        httpWindow.OnWindowEnable();
    }

    /// <summary>
    /// 隐藏Http请求屏蔽窗口
    /// </summary>
    public void PopHttp()
    {
        if (!isHttpShow)
        {
            return;
        }
        isHttpShow = false;
        UIBaseWindow httpWindow = UIWindowManager.GetInstance().GetWindow(UIType.Http);
        httpWindow.OnWindwoDisable();
        HideWindow(httpWindow);
    }

    //窗口放到最上面并调用OnWindowEnable（已经在栈里的先移出来）
    private void ShowOnTop(UIType uiType)
    {
        // Remove then Add keeps each type once in the list and makes it the top.
        windowStack.Remove(uiType);
        windowStack.Add(uiType);
        UIBaseWindow window = UIWindowManager.GetInstance().GetWindow(uiType);
        MoveToFront(window, windowStack.Count - 1);
        if (isHttpShow)
        {
            // The new panel was just appended to UIRootFront, so the blocker is moved after it
            // again to stay the last child.
            UIWindowManager.GetInstance().GetWindow(UIType.Http).transform.parent.SetAsLastSibling();
        }
        window.OnWindowEnable();
        OnWindowStackChanged();
    }

    private void MoveToFront(UIBaseWindow window, int stackIndex)
    {
        Transform panel = window.transform.parent;
        panel.SetParent(uiRootFront, false);
        panel.SetAsLastSibling();
        // Example: the window at index 2 gets order 4, which leaves 5 free below the order 6 of
        // index 3.
        SetSortingOrder(panel, stackIndex * SortingOrderStep);
        panel.gameObject.SetActive(true);
        window.gameObject.SetActive(true);
    }

    private void MoveToBack(UIBaseWindow window, bool keepActive)
    {
        Transform panel = window.transform.parent;
        panel.SetParent(uiRootBack, false);
        panel.SetAsLastSibling();
        // With keepActive false only the window object is turned off; its panel stays active under
        // UIRootBack.
        if (!keepActive)
        {
            window.gameObject.SetActive(false);
        }
    }

    private void HideWindow(UIBaseWindow window)
    {
        Transform panel = window.transform.parent;
        window.gameObject.SetActive(false);
        panel.gameObject.SetActive(false);
        // Hidden panels go back under the root, outside both UIRootFront and UIRootBack.
        panel.SetParent(transform, false);
    }

    private void SetSortingOrder(Transform panel, int sortingOrder)
    {
        Canvas canvas = panel.GetComponent<Canvas>();
        if (canvas == null)
        {
            // A panel without a Canvas gets one, so that override sorting can take effect.
            canvas = panel.gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = sortingOrder;
    }

    //角色界面在栈里时，通知它所在的层（Role.OnRoleChangeParent调整角色相机）
    private void OnWindowStackChanged()
    {
        // Nothing is sent unless Role is somewhere in the stack.
        if (!windowStack.Contains(UIType.Role))
        {
            return;
        }
        Transform rolePanel = UIWindowManager.GetInstance().GetWindow(UIType.Role).transform.parent;
        // Sends whether the Role panel is covered, and its sibling index under its current parent.
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<bool, int>(EventSystemDefine.RolePanelChangeParent,
            rolePanel.parent == uiRootBack, rolePanel.GetSiblingIndex());
    }
}
