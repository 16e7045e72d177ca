// Stand-in for UniWebView 2 (UniWebView, UniWebViewEdgeInsets, UniWebViewTransitionEdge; plug-in not available): no web
// view is shown or fetched here; the component keeps its url, insets, visibility and history, and each Load / Reload /
// GoBack / GoForward answers OnLoadComplete(success) on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
    {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public event LoadCompleteDelegate OnLoadComplete;

    public string url;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    public bool backButtonEnable = true;
    public bool toolBarShow;

    [NonSerialized] public bool isShowing;
    [NonSerialized] public Color backgroundColor = Color.white;
    [NonSerialized] readonly List<string> history = new List<string>();
    [NonSerialized] int historyIndex = -1;

    public void Load()
    {
        Open(url);
    }

    public void Reload()
    {
        if (historyIndex >= 0) Answer(history[historyIndex]);
    }

    public bool CanGoBack() { return historyIndex > 0; }

    public bool CanGoForward() { return historyIndex >= 0 && historyIndex < history.Count - 1; }

    public void GoBack()
    {
        if (!CanGoBack()) return;
        historyIndex--;
        url = history[historyIndex];
        Answer(url);
    }

    public void GoForward()
    {
        if (!CanGoForward()) return;
        historyIndex++;
        url = history[historyIndex];
        Answer(url);
    }

    /// <summary>
    /// Does nothing in this stub; UniWebView clears the web view's cache.
    /// </summary>
    public void CleanCache() { }

    public void CleanCookie(string key = null) { }

    public void SetBackgroundColor(Color color) { backgroundColor = color; }

    /// <summary>
    /// The view is only flagged as showing, and finishAction runs at once with no fade or slide
    /// animation; fade, direction and duration are ignored.
    /// </summary>
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        isShowing = true;
        if (finishAction != null) finishAction();
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        isShowing = false;
        if (finishAction != null) finishAction();
    }

    void Open(string page)
    {
        if (historyIndex < history.Count - 1) history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
        history.Add(page);
        historyIndex = history.Count - 1;
        Answer(page);
    }

    void Answer(string page)
    {
        bool ok = !string.IsNullOrEmpty(page);
        StubEngine.Post(() =>
        {
            if (this == null) return;
            if (OnLoadComplete != null) OnLoadComplete(this, ok, ok ? null : "no url");
        });
    }
}
