/*
 * Bool check that sets value true when FindTargerManager.checkLamster returns a non-null result
 * for the cached Player within around tiles.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using Peekaboo;

/// <summary>
/// 检查附近是否有玩家角色
/// </summary>
[TaskName("检测附近范围人类玩家")]
public class CheckLamster : BoolDecorator
{
    [HideInInspector]
    public int around;                 //玩家活动范围大小

    private Player player;


    public override void OnStart()
    {
        base.OnStart();
        player = gameObject.GetComponent<Player>();
        // The radius is fixed for each activation: hunt and huntFriend modes use the level's
        // current visibility, and any other mode uses PursuerStrollRound.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
        {
            around = player.getPlayerLevel().getCurrentVisibility();
        }
        else
        {
            around = player.PursuerStrollRound;
        }
    }

    public override void DoExecute()
    {
        if (FindTargerManager.checkLamster(player, around) != null)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
