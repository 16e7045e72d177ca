/*
 * Sets the bool to whether a usable nearby ghost exists for this player.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围鬼头
[TaskName("狩猎检测附近范围鬼头")]
public class HuntCheckNearGhostProp : BoolDecorator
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


        var target = player.getPlayerAI().getNearGhost();

        // A ghost that is null or whose object is inactive counts as none.
        if (target != null && target.gameObject.activeSelf)
        {
            // A ghost that is being opened counts only when its photonId matches this player's id,
            // so a ghost another player is opening yields false.
            if (target.isOpening)
            {
                if (target.photonId == player.GetPhotonPlayerId())
                {
                    value = true;
                }
                else
                {
                    value = false;
                }
            }
            else
            {
                value = true;
            }
        }
        else
        {
            value = false;
        }
    }
}
