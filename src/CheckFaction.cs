/*
 * Bool check that caches the Player component in OnStart and sets value true only when that
 * player's faction is pursuer.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Peekaboo;


[TaskName("检测玩家是人是鬼(true是鬼)")]
public class CheckFaction : BoolDecorator
{
    private Player player;
    public override void OnStart()
    {
        base.OnStart();
        player = gameObject.GetComponent<Player>(); 
    }

    public override void DoExecute()
    {
        if (player.GetFaction() == Faction.pursuer)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
