/*
 * Bool check that sets value true when FindTargerManager.findPropBox returns a non-null result for
 * the cached Player within around; around keeps the value set on the task, since OnStart does not
 * assign it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

/// <summary>
/// 检查附近是否有宝箱
/// </summary>
public class CheckPropBox : BoolDecorator
{
    private Player player;
    public int around;                 //宝箱扫描范围大小
    public override void OnStart()
    {
        base.OnStart();
        player = gameObject.GetComponent<Player>();
    }

    public override void DoExecute()
    {
        if (FindTargerManager.findPropBox(player, around) != null)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
