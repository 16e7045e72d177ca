/*
 * Sets a bool from whether a pursuer is found near this AI player. OnStart picks the search radius
 * by game mode, and DoExecute runs the search.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using BehaviorDesigner.Runtime;

//检测附近范围鬼玩家
[TaskName("检测附近范围鬼玩家")]
public class CheckPursuer : BoolDecorator
{
    [HideInInspector]
    public int around;
    Player player;

    public override void OnStart()
    {
        base.OnStart();
        player = GetComponent<Player>();


        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            // In hunt and huntFriend modes the radius is the current visibility of the player's
            // level.
            around = player.getPlayerLevel().getCurrentVisibility();
        }
        else
        {
            // In other modes the radius is the flee round that CreateAICharacter.OnStart rolls
            // onto the player.
            around = player.LamsterFleeRound;
        }
    }

    public override void DoExecute()
    {
        // Searches again on every execution using the radius fixed in OnStart.
        value = FindTargerManager.checkPursuerAround(player, around);
    }
}
