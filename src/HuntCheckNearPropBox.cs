/*
 * Sets the bool to whether a usable prop box is near this player.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围道具
[TaskName("狩猎检测附近范围道具")]
public class HuntCheckNearPropBox : BoolDecorator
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


        var target = player.getPlayerAI().getPropBox();

        if (target != null && target.gameObject.activeSelf)
        {
            // Assumes the box object carries a Prop component; the opening state and owner are
            // read from that component.
            var prop = target.gameObject.GetComponent<Prop>();
            // A box that is being opened counts only when its photonId is this player's, so a box
            // someone else is opening yields false. An idle box always counts.
            if (prop.isOpening)
            {
                if (prop.photonId == player.GetPhotonPlayerId())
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
