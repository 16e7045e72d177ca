/*
 * Team version of the matching panel. The overrides switch the slot count to the team mode's
 * PlayerNum and mark the end animation as a team one. For a friend room, Init first marks every
 * slot as waiting, and then the leading slots are overwritten with the room's teammates and their
 * team info.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 团队模式匹配中的面板：同个人模式，另有好友组队的队伍显示
/// </summary>
public class Matching_Ing_Team_New : Matching_Ing_Single_New
{
    protected override GameMode itemsMode
    {
        get
        {
            return GameMode.team;
        }
    }

    protected override bool isTeam
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// 好友房间开始匹配：先显示房间里的队友，其余位置等待中
    /// </summary>
    public void InitFriendInvite(List<FriendData> friendDatas)
    {
        Init();
        // Stops at the shorter of the two lists, so extra friends are dropped and extra slots keep
        // their question marks.
        for (int i = 0; i < allWaitingEnemyItemSuccess.Count && i < friendDatas.Count; i++)
        {
            allWaitingEnemyItemSuccess[i].photondId = friendDatas[i].photonId;
            allWaitingEnemyItemSuccess[i].Init(friendDatas[i], true);
            allWaitingEnemyItemSuccess[i].InitTeamMessage(friendDatas[i].playerTeam);
        }
    }

    /// <summary>
    /// 进入游戏场景后（好友团队）：显示房间里的队友
    /// </summary>
    public void InitRoomMessage()
    {
        // A null list means there is no friend room, so every slot simply waits.
        List<FriendData> friendDatas = GamePlayData.GetInstance().FriendDataList_Team;
        if (friendDatas != null)
        {
            InitFriendInvite(friendDatas);
        }
        else
        {
            Init();
        }
    }
}
