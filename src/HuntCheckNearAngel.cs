/*
 * Sets the bool to whether the player's AI currently reports a nearby angel player.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围天使玩家
[TaskName("狩猎检测附近范围天使玩家")]
public class HuntCheckNearAngel : BoolDecorator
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
        // Only a null check is made here; the around radius from OnStart is not used by this
        // query.
        var target = player.getPlayerAI().getNearAngelPlayer();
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
