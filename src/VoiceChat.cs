/*
 * Owns a VoiceClient for the current room and player, ticks it every frame, and disposes it on
 * destroy. Remote start and stop events are forwarded to two public Action fields, without the
 * speaker id. Speaking to the team first recomputes the team channel, while global speaking uses
 * the client's global channel. Muting stops transmission and sets Muted until ResumeSpeaking
 * clears it. The static instance is the most recently awakened one.
 */
using System;
using UnityEngine;
using Voice;

/// <summary>
/// 局内语音（预制体 Game/VoiceChat/VoiceChat，GameManager开始游戏时创建）：按住说话发到队伍或所有人，
/// 别人说话时通知 VoiceChatControl 降低背景音乐
/// </summary>
public class VoiceChat : MonoBehaviour
{
    private static VoiceChat instance;

    public static VoiceChat GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// 听到别人开始、停止说话
    /// </summary>
    public Action OnPlayerStartedSpeaking;
    public Action OnPlayerStoppedSpeaking;

    private VoiceClient client;

    void Awake()
    {
        instance = this;
        // Outside a Photon room the client gets an empty room name.
        string room = PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty;
        client = new VoiceClient(GamePlayData.GetInstance().PlayerID.ToString(), room, TeamChannel());
        client.RemoteStartedSpeaking += OnRemoteStartedSpeaking;
        client.RemoteStoppedSpeaking += OnRemoteStoppedSpeaking;
    }

    /// <summary>
    /// 队伍频道：组队模式按自己所在的队伍，其他模式每人一个频道（只有全体频道能听到）
    /// </summary>
    private int TeamChannel()
    {
        GameMode mode = GamePlayData.GetInstance().GetGameMode();
        Peekaboo.Player self = PlayerManager.getInstance() != null ? PlayerManager.getInstance().GetSelfPlayer() : null;
        if ((mode == GameMode.team || mode == GameMode.teamFriend) && self != null)
        {
            // Example: in a team mode, a player whose team value is 0 gets channel 1, and team
            // value 1 gets channel 2. In other modes, player 42 gets channel 142, a channel tied
            // to that player's own id.
            return 1 + (int)self.getPlayerTeam();
        }
        return 100 + GamePlayData.GetInstance().PlayerID;
    }

    void Update()
    {
        client.Update(Time.deltaTime);
    }

    void OnDestroy()
    {
        client.Dispose();
        if (instance == this)
        {
            instance = null;
        }
    }

    private void OnRemoteStartedSpeaking(string userId)
    {
        if (OnPlayerStartedSpeaking != null)
        {
            OnPlayerStartedSpeaking();
        }
    }

    private void OnRemoteStoppedSpeaking(string userId)
    {
        if (OnPlayerStoppedSpeaking != null)
        {
            OnPlayerStoppedSpeaking();
        }
    }

    /// <summary>
    /// 对队友说话seconds秒
    /// </summary>
    public void SpeakTeam(int seconds)
    {
        // Recomputed on each call, so the channel follows the player's team at the moment of
        // speaking rather than at Awake, when no self player may have existed yet.
        client.Team = TeamChannel();
        client.Transmit(client.Team, seconds);
    }

    /// <summary>
    /// 对所有人说话seconds秒
    /// </summary>
    public void SpeakGlobal(int seconds)
    {
        client.Transmit(VoiceClient.GlobalChannel, seconds);
    }

    /// <summary>
    /// 切换话筒频道：0 队伍，1 所有人
    /// </summary>
    public void SwitchBroadcastTrigger(int target)
    {
        // Any value other than 1 picks the team channel last stored in client.Team.
        client.BroadcastChannel = target == 1 ? VoiceClient.GlobalChannel : client.Team;
    }

    /// <summary>
    /// 静音：不再发送也不再收听
    /// </summary>
    public void ProhibitSpeaking()
    {
        client.StopTransmit();
        client.Muted = true;
    }

    public void ResumeSpeaking()
    {
        // This only clears Muted; it does not start transmitting.
        client.Muted = false;
    }
}
