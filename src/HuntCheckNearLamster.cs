/*
 * Sets the bool to whether a lamster is found within the player's visibility radius.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围人类玩家
[TaskName("狩猎检测附近范围人类玩家")]
public class HuntCheckNearLamster : BoolDecorator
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
        // Uses the around radius captured in OnStart, so visibility changes after start are not
        // picked up here.
        object target = FindTargerManager.checkLamster(player, around);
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
