/*
 * Sets the bool to whether the player's AI currently reports a nearby hide target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;

//狩猎检测附近范围隐藏
[TaskName("狩猎检测附近范围隐藏")]
public class HuntCheckNearHide : BoolDecorator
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


        // The result depends only on a null check of the AI's answer.
        var target = player.getPlayerAI().getNearHide();

        if (target != null)
        {
            value = true;
        }
        else
        {
            value = false;
        }
    }
}
