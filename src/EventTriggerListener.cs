/*
 * Pointer handling for UI objects. Get keeps at most one listener component per GameObject, and
 * the static helpers append callbacks to its onClick delegate. Unity's event system then calls the
 * handlers, which pass the object and its current sibling index.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 点击事件监听：挂在UI物体上，收到点击、按下、抬起时回调（物体、物体在父节点下的序号）
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void VoidDelegate(GameObject go, int index);

    public VoidDelegate onClick;
    public VoidDelegate onPointDown;
    public VoidDelegate onUp;

    /// <summary>
    /// 获取物体上的监听（没有就添加）
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    /// <summary>
    /// 添加点击回调
    /// </summary>
    public static void OnClickAddListener(GameObject go, Action callBack)
    {
        // Each call appends another closure, so registering twice runs the callback twice per
        // click. The object and index are dropped.
        Get(go).onClick += delegate (GameObject g, int index)
        {
            callBack();
        };
    }

    /// <summary>
    /// 添加带参数的点击回调
    /// </summary>
    public static void OnClickAddListener<T>(GameObject go, Action<T> callBack, T arg)
    {
        // The argument is fixed at registration, so later changes to the caller's variable are not
        // seen.
        Get(go).onClick += delegate (GameObject g, int index)
        {
            callBack(arg);
        };
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // 物体上的按钮被禁用（enabled = false）时不响应点击
        if (onClick != null && Array.TrueForAll(GetComponents<UnityEngine.UI.Button>(), b => b.enabled))
        {
            // With no Button component the check passes, because TrueForAll on an empty array is
            // true.
            onClick(gameObject, transform.GetSiblingIndex());
        }
    }

    /// <summary>
    /// Down and up events are not gated by Button state, unlike clicks.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (onPointDown != null)
        {
            onPointDown(gameObject, transform.GetSiblingIndex());
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject, transform.GetSiblingIndex());
        }
    }
}
