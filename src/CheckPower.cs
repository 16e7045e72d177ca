/*
 * Bool check that sets value true when FindTargerManager.findpower returns a non-null result for
 * the cached Player within around; around is not assigned in OnStart, so it keeps the value set on
 * the task.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

/// <summary>
/// 检查附近是否有能量槽
/// </summary>

public class CheckPower : BoolDecorator
{
    private Player player;
    public int around;                 //能量槽扫描范围大小
    public override void OnStart()
    {
        base.OnStart();
        player = gameObject.GetComponent<Player>();
    }

    public override void DoExecute()
    {



        if (FindTargerManager.findpower(player, around) != null)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
