using UnityEngine;

/// <summary>
/// 窗口基类，由窗口栈（UIRoot / UIMainController / UIGameController）调用：
/// OnWindowEnable  入栈显示（Push、Replace）
/// OnWindowExit    被新入栈的窗口盖住（留在UIRootBack里）
/// OnWindowEnter   上面的窗口出栈后，重新回到最上面
/// OnWindwoDisable 出栈隐藏（Pop、PopTo、Clear、Replace）
/// </summary>
public class UIBaseWindow : MonoBehaviour
{
    public virtual void OnWindowEnable()
    {
    }

    public virtual void OnWindowEnter()
    {
    }

    public virtual void OnWindowExit()
    {
    }

    public virtual void OnWindwoDisable()
    {
    }

    //窗口自己的Start，子类可以用new隐藏（MainInterface）
    protected void Start()
    {
    }
}
