/*
 * Bool check that sets value true when GameManager reports the current phase as DayOrNight.Day and
 * false for any other phase.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskName("检测白天黑夜(true白天)")]
public class CheckDayAndnight : BoolDecorator
{
    public override void OnStart()
    {
        base.OnStart();
    }

    public override void DoExecute()
    {
        if (GameManager.getInstance().getCurrentDayNight() == DayOrNight.Day)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
