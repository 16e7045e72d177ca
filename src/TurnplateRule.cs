/*
 * Rule window for the wheel: Start finds the Close child and pops the current window from
 * UIMainController when Close is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnplateRule : UIBaseWindow
{
    private GameObject Close;

    void Start()
    {
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        EventTriggerListener.OnClickAddListener(Close, () =>
        {
            UIMainController.GetInstance().Pop();
        });
    }

    void Update()
    {

    }
}
