/*
 * Classifies this AI player's state as a switch value: 3 when dead or downed, 2 for angel, 1 for
 * pursuer, and 0 for lamster or any other faction. SwitchDecorator.CanExecute calls DoExecute once
 * per start and stores the result in the global "intTmp".
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围天使玩家
[TaskName("狩猎检测附近范围天使玩家(0人,1鬼,2天使,3死亡)")]
public class HuntCheckFaction : SwitchDecorator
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
        // Runs findNearObj with the current visibility before classifying and discards its return
        // value.
        FindTargerManager.findNearObj(player, player.getPlayerLevel().getCurrentVisibility());
        // Death and downed states are checked first, so they win over any faction.
        if (player.isDie || player.isDownZero)
        {
            value = 3;
        }
        else if (player.GetFaction() == Faction.angel)
        {
            value = 2;
        }
        else if (player.GetFaction() == Faction.pursuer)
        {
            value = 1;
        }
        else if (player.GetFaction() == Faction.lamster)
        {
            value = 0;
        }
        else
        {
            value = 0;
        }
    }
}
