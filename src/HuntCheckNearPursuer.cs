/*
 * Sets the bool to whether a nearest pursuer exists within the visibility radius fixed at start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//检测附近范围鬼玩家
[TaskName("检测附近范围鬼玩家")]
public class HuntCheckNearPursuer : BoolDecorator
{
    [HideInInspector]
    public int around;
    Player player;

    public override void OnStart()
    {
        base.OnStart();
        player = GetComponent<Player>();
        around = player.getPlayerLevel().getCurrentVisibility();
    }

    public override void DoExecute()
    {
        // Uses the around value from OnStart, not a fresh visibility reading.
        var target = FindTargerManager.findNearestPursuer(player, around);
        if (target == null)
        {
            value = false;
        }
        else
        {
            value = true;
        }
    }
}
