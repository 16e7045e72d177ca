/*
 * Maps string event codes to one multicast delegate each, so listeners taking zero to three
 * parameters can be added, removed and fired by code. Every add goes through
 * CheckAnd_AddNewListener, which makes a null slot on first use and rejects a listener whose
 * delegate type differs from the one already stored. Every remove goes through
 * CheckIsCanRemoveListener, which applies the same type check. TriggerEvent splits the stored
 * delegate into its invocation list and calls each entry in turn, logging any exception a listener
 * throws to the Unity console so later listeners still run. A delegate type mismatch at trigger
 * time throws instead of being logged.
 */
using System.Collections.Generic;
using System;

public class EventManager
{
    /// <summary>
    /// Each value is null or a combined delegate of one Action type. Removing the last listener
    /// leaves the key in place with a null value; it does not delete the entry.
    /// </summary>
    private Dictionary<string, Delegate> eventDict = new Dictionary<string, Delegate>();

    /// <summary>
    /// Hands out the live dictionary, so callers can change entries without the type checks the add
    /// methods apply. The setter does nothing.
    /// </summary>
    public Dictionary<string, Delegate> EventDict
    {
        get { return eventDict; }
        private set { }
    }


    /// <summary>
    /// Still true after every listener for the code has been removed, because removal keeps the key
    /// with a null value. Only Clear drops keys.
    /// </summary>
    public bool IsContainsEvent(string eventCode)
    {
        return eventDict.ContainsKey(eventCode);
    }

    public void Clear()
    {
        eventDict.Clear();
    }
    ///<summary>
    /// 是否有新监听事件
    /// </summary>
    /// <param name="eventCode"></param>
    /// <param name="listener"></param>
    private void CheckAnd_AddNewListener(string eventCode, Delegate listener)
    {
        // A first registration stores a null placeholder, so the caller's indexer read works and
        // Delegate.Combine(null, listener) simply returns the listener.
        if (!eventDict.ContainsKey(eventCode))
        {
            eventDict.Add(eventCode, null);
        }

        Delegate d = eventDict[eventCode];
        // The first listener fixes the type for the code. For example, adding an Action<int> after
        // an Action throws, which keeps the casts in the add and trigger methods valid. Once the
        // slot is back to null, a listener of any type may be added.
        if (d != null && d.GetType() != listener.GetType())
        {
            throw new System.Exception(string.Format("trying to add incorrect eventCode Is {0}  need Listener eventCode Is {1} , given listener eventCode Is {2}.", eventCode, d.GetType(), listener.GetType()));
        }
    }

    /// <summary>
    /// Returns false only for an unknown code, so removing from one is a silent no-op. A known code
    /// with a mismatched listener type throws instead of returning false.
    /// </summary>
    private bool CheckIsCanRemoveListener(string eventCode, Delegate listener)
    {
        bool result = false;
        if (!eventDict.ContainsKey(eventCode))
        {
            result = false;
        }
        else
        {
            result = true;
            Delegate d = eventDict[eventCode];
            if (d != null && d.GetType() != listener.GetType())
            {
                throw new System.Exception(string.Format("trying to remove incorrect eventCode Is {0}  need Listener eventCode Is {1} , given listener eventCode Is {2}.", eventCode, d.GetType(), listener.GetType()));
            }
        }
        return result;
    }

    ///<summary>
    /// 添加监听事件
    /// </summary>
    /// <param name="eventCode">事件code</param>
    /// <param name="listener">回调</param>
    public void AddEventListener(string eventCode, System.Action listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);
        // Delegate.Combine returns a new delegate, so the result must be written back. Adding the
        // same listener twice gives two entries, and it then fires twice per trigger.
        eventDict[eventCode] = (System.Action)Delegate.Combine((System.Action)eventDict[eventCode], listener);
    }

    public void AddEventListener<T>(string eventCode, System.Action<T> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);
        // T is part of the stored type, so Action<int> and Action<string> under one code conflict
        // in the check above.
        eventDict[eventCode] = (System.Action<T>)Delegate.Combine((System.Action<T>)eventDict[eventCode], listener);
    }

    public void AddEventListener<T, U>(string eventCode, System.Action<T, U> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);
        eventDict[eventCode] = (System.Action<T, U>)Delegate.Combine((System.Action<T, U>)eventDict[eventCode], listener);
    }

    public void AddEventListener<T, U, K>(string eventCode, System.Action<T, U, K> listener)
    {
        CheckAnd_AddNewListener(eventCode, listener);
        eventDict[eventCode] = (System.Action<T, U, K>)Delegate.Combine((System.Action<T, U, K>)eventDict[eventCode], listener);
    }

    ///<summary>
    /// 移除监听事件
    /// </summary>
    /// <param name="eventCode">事件code</param>
    /// <param name="listener">回调</param>
    public void RemoveEventListener(string eventCode, System.Action listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            // Delegate.Remove drops the last matching occurrence. It returns null when that was
            // the only listener, leaving the null placeholder. A listener that was never added
            // leaves the list unchanged.
            eventDict[eventCode] = (System.Action)System.Delegate.Remove((System.Action)eventDict[eventCode], listener);
        }
    }


    public void RemoveEventListener<T>(string eventCode, System.Action<T> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            // Action<T>.Remove is the static Delegate.Remove reached through the derived type, so
            // this behaves like the other overloads.
            Delegate d = (System.Action<T>)System.Action<T>.Remove((System.Action<T>)eventDict[eventCode], listener);
            eventDict[eventCode] = d;
        }
    }

    public void RemoveEventListener<T, U>(string eventCode, System.Action<T, U> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            eventDict[eventCode] = (System.Action<T, U>)System.Action<T, U>.Remove((System.Action<T, U>)eventDict[eventCode], listener);
        }
    }

    public void RemoveEventListener<T, U, K>(string eventCode, System.Action<T, U, K> listener)
    {
        if (CheckIsCanRemoveListener(eventCode, listener))
        {
            eventDict[eventCode] = (System.Action<T, U, K>)System.Action<T, U, K>.Remove((System.Action<T, U, K>)eventDict[eventCode], listener);
        }
    }



    ///<summary>
    /// 触发监听事件
    /// </summary>
    /// <param name="eventCode">事件code</param>
    public void TriggerEvent(string eventCode)
    {
        Delegate d = null;
        // An unknown code and a code whose listeners were all removed both return without calling
        // anything.
        if (eventDict.TryGetValue(eventCode, out d))
        {
            if (d == null)
            {
                return;
            }
            // Walking the invocation list, instead of calling d once, lets each listener run in
            // its own try block, so one that throws does not stop the rest.
            Delegate[] delegateList = d.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {

                // This is an exact type comparison outside the try block. A mismatch throws to the
                // caller and ends the loop, so earlier listeners have already run and later ones
                // do not.
                if (delegateList[i].GetType() != typeof(Action))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match.", eventCode));
                }

                Action callBack = (Action)delegateList[i];
                try
                {
                    callBack();
                }
                catch (System.Exception e)
                {
                    // The full exception text, including its stack trace, goes to the Unity
                    // console, and the trigger call then continues with the next listener.
                    string error = e.ToString();
                    UnityEngine.Debug.LogError(error);
                }
            }
        }
    }
    public void TriggerEvent<T>(string eventCode, T params01)
    {
        Delegate d = null;
        if (eventDict.TryGetValue(eventCode, out d))
        {
            if (d == null)
            {
                return;
            }
            Delegate[] delegateList = d.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                // T is inferred at the call site, so TriggerEvent(code, 5) expects Action<int>. A
                // listener registered as Action<object> under that code does not match and throws
                // here.
                if (delegateList[i].GetType() != typeof(Action<T>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type {1}, given p1 type {2}.", eventCode, delegateList[i].GetType(), params01.GetType()));
                }

                Action<T> callBack = (Action<T>)delegateList[i];
                try
                {
                    callBack(params01);
                }
                catch (System.Exception e)
                {
                    string error = e.ToString();
                    UnityEngine.Debug.LogError(error);
                }
            }
        }
    }

    ///<summary>
    /// 触发监听事件
    /// </summary>
    /// <param name="eventCode">事件code</param>
    public void TriggerEvent<T, U>(string eventCode, T params01, U params02)
    {

        Delegate d = null;
        if (eventDict.TryGetValue(eventCode, out d))
        {
            if (d == null)
            {
                return;
            }
            Delegate[] delegateList = d.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                // Both type arguments and their order must match: Action<int, string> and
                // Action<string, int> are different types.
                if (delegateList[i].GetType() != typeof(Action<T, U>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type{1}, given p1 p2 type [{2}], [type{3}].", eventCode, delegateList[i].GetType(), params01.GetType(), params02.GetType()));
                }
                Action<T, U> callBack = (Action<T, U>)delegateList[i];
                try
                {
                    callBack(params01, params02);
                }
                catch (System.Exception e)
                {
                    string error = e.ToString();
                    UnityEngine.Debug.LogError(error);
                }
            }
        }
    }

    ///<summary>
    /// 触发监听事件
    /// </summary>
    /// <param name="eventCode">Event code.</param>
    public void TriggerEvent<T, U, K>(string eventCode, T params01, U params02, K params03)
    {
        Delegate d = null;
        if (eventDict.TryGetValue(eventCode, out d))
        {
            if (d == null)
            {
                return;
            }
            Delegate[] delegateList = d.GetInvocationList();

            for (int i = 0; i < delegateList.Length; i++)
            {
                if (delegateList[i].GetType() != typeof(Action<T, U, K>))
                {
                    throw new System.Exception(string.Format("triggerEvnet {0} error : eventCode of parameters are not match. Needed type{1}, given p1 p2 p3 type [{2}], [type{3}],[4].", eventCode, delegateList[i].GetType(), params01.GetType(), params02.GetType(), params03.GetType()));
                }
                Action<T, U, K> callBack = (Action<T, U, K>)delegateList[i];
                try
                {
                    callBack(params01, params02, params03);
                }
                catch (System.Exception e)
                {
                    // Here only the message is logged, without the stack trace the other overloads
                    // print.
                    UnityEngine.Debug.LogError(e.Message);
                }
            }
        }
    }


}
