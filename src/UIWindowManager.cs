/*
 * Builds one window per type on first request and caches it. A panel prefab is instantiated under
 * the current UIRoot, the type's window prefab goes inside that panel, and the UIBaseWindow on it
 * is stored. When the prefab has no window component, a plain UIBaseWindow is added, so every
 * entry supports the stack's calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 窗口管理：每种窗口的预设（UIResourceDefines.windowPrefabPathDic）只实例化一次并缓存，
/// 每个窗口放在自己的窗口面板（UIResourceManager.GetUIWindowPanelPrefab）里，面板由窗口栈放到UIRootFront / UIRootBack下。
/// 场景切换后窗口被销毁，再用到时重新创建。
/// </summary>
public class UIWindowManager
{
    private static UIWindowManager instance;

    private Dictionary<UIType, UIBaseWindow> windowDic = new Dictionary<UIType, UIBaseWindow>();

    public static UIWindowManager GetInstance()
    {
        if (instance == null)
        {
            instance = new UIWindowManager();
        }
        return instance;
    }

    /// <summary>
    /// 获取窗口（没有就创建）
    /// </summary>
    public UIBaseWindow GetWindow(UIType type)
    {
        UIBaseWindow window;
        // Unity's overloaded null check treats destroyed windows as null. Entries left from an
        // unloaded scene are therefore rebuilt and overwritten in the cache below.
        if (windowDic.TryGetValue(type, out window) && window != null)
        {
            return window;
        }

        //窗口面板：挂在当前窗口栈下，入栈时再放到前台
        Transform root = UIRoot.current != null ? UIRoot.current.transform : null;
        GameObject panel = (GameObject)Object.Instantiate(UIResourceManager.GetInstance().GetUIWindowPanelPrefab(), root, false);
        // The names put the type into both the panel and the window object, for example ShopPanel
        // holding Shop.
        panel.name = type + "Panel";

        GameObject windowGo = (GameObject)Object.Instantiate(UIResourceManager.GetInstance().GetWindowPrefab(type), panel.transform, false);
        windowGo.name = type.ToString();
        window = windowGo.GetComponent<UIBaseWindow>();
        if (window == null)
        {
            //预设上没有窗口脚本
            window = windowGo.AddComponent<UIBaseWindow>();
        }
        windowDic[type] = window;
        return window;
    }
}
