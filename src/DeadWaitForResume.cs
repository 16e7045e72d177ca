using UnityEngine;

public class DeadWaitForResume : MonoBehaviour {

    /// <summary>
    /// 死亡墓碑队伍
    /// </summary>
    public Team deathStoneTeam;
    /// <summary>
    /// 玩家局内id
    /// </summary>
    public int playerPhotonId;
}
