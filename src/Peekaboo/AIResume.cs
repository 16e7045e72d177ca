/*
 * Revives a dead AI player after a delay. At task start it picks, at random, one of two network
 * revive requests to send. The task fails at once if the player is alive.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Peekaboo
{
    [TaskName("复活")]
    public class AIResume : BaseAction
    {
        private Player player;

        private int rdNum;

        public override void OnAwake()
        {
            base.OnAwake();
        }

        public override void OnStart()
        {
            startTime = Time.time;
            player = this.gameObject.GetComponent<Player>();

            System.Random oRandom = new System.Random();
            // Next(0, 2) excludes the upper bound, so rdNum is 0 or 1, each with even odds.
            rdNum = oRandom.Next(0,2);
            
        }

        public override TaskStatus OnUpdate()
        {
            if (!player.isDie)
            {
                return TaskStatus.Failure;
            }

            // Waits until waitDurationBefore plus waitDurationAfter seconds have passed since
            // OnStart, then sends the request once and succeeds.
            if (Time.time < startTime + waitDurationBefore + waitDurationAfter)
            {
                return TaskStatus.Running;
            }

            if(rdNum == 0)
            {
                PhotonNetworkManager.requstResumeHunt(player.GetPhotonPlayerId());
            }else
            {
                PhotonNetworkManager.RequstUseResurrectionCard(player.GetPhotonPlayerId());
            }


            return TaskStatus.Success;
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }
    }
}
