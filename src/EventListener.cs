/// <summary>
/// 事件监听者：在RegisterEvent里向EventDispatcher添加监听，在UnRegisterEvent里移除
/// </summary>
public interface EventListener
{
    void RegisterEvent();

    /// <summary>
    /// Call once for each RegisterEvent call so that listeners do not pile up.
    /// </summary>
    void UnRegisterEvent();
}
