/*
 * Keeps a long-poll session with the game server for friend and chat events. Open posts a
 * handshake, then loads the friend list and starts a loop. In that loop Poll fetches queued
 * events, hands each to OnEvent and schedules the next poll one second later. Failures go through
 * Reconnect, which reopens after two seconds. Every Open and Close bumps a connection counter that
 * each callback and coroutine captures, so responses from an older session are dropped. Outgoing
 * actions go to the emit endpoint through Emit, and incoming events update friends, invites, the
 * message board or room chat.
 */
using System.Collections;
using BrareRa;
using UnityEngine;

/// <summary>
/// 好友与聊天的连接（socket.io 的HTTP轮询方式，地址为游戏服务器的 /socket.io/）：
/// 发送好友请求、同意、拒绝、删除，好友约战邀请与回复，世界留言，房间聊天；
/// 收到的事件在主线程里处理：刷新好友列表（event_FriendList_Update）、弹出约战邀请、加入留言板、房间聊天
/// </summary>
public class KFSocketIOManager
{
    private static KFSocketIOManager instance;

    public static KFSocketIOManager getInstance()
    {
        if (instance == null)
        {
            instance = new KFSocketIOManager();
        }
        return instance;
    }

    /// <summary>
    /// 连接序号：Close或重新Open后，旧连接的轮询不再继续
    /// </summary>
    private int connection;
    /// <summary>
    /// Set false by Close or a 909 response. The delayed coroutines check it before polling or
    /// reopening.
    /// </summary>
    private bool isOpen;

    /// <summary>
    /// 登录后打开连接：服务器标记在线并通知好友，然后取好友列表（大厅的好友请求数）并开始轮询事件
    /// </summary>
    public void Open()
    {
        // Calling Open while already open also invalidates the old loop, since its captured number
        // no longer matches.
        connection++;
        isOpen = true;
        int current = connection;
        HttpHelper.Post("/socket.io/open", null, r_data =>
        {
            if (current != connection)
            {
                return;
            }
            // Any code other than 500 schedules a retry of the whole handshake.
            if (r_data.code == 500)
            {
                FriendsManager.defaultManager.GetFriends(null, false);
                Poll(current);
            }
            else
            {
                Reconnect(current);
            }
        });
    }

    /// <summary>
    /// 关闭连接（退出登录、切换账号），清空好友数据
    /// </summary>
    public void Close()
    {
        // The server is told only if a session was open. The counter bump and friend clearing
        // happen either way.
        if (isOpen)
        {
            HttpHelper.Post("/socket.io/close", null, null);
        }
        connection++;
        isOpen = false;
        // Friend data is cleared without raising event_FriendList_Update.
        FriendsManager.defaultManager.Clear();
    }

    /// <summary>
    /// 轮询间隔（秒）：服务器有事件就返回，没有就立即返回空列表，隔一会再问
    /// </summary>
    private const float PollInterval = 1f;

    private void Poll(int current)
    {
        HttpHelper.Post("/socket.io/poll", null, r_data =>
        {
            if (current != connection)
            {
                return;
            }
            if (r_data.code == 500)
            {
                // Events are handled in the order the server lists them. A missing or non-list
                // events field means there is nothing to handle.
                ArrayList events = r_data.data["events"] as ArrayList;
                if (events != null)
                {
                    foreach (object item in events)
                    {
                        OnEvent(item as Hashtable);
                    }
                }
                // The next poll is scheduled only after this batch is handled, so polls never
                // overlap within one session.
                HttpHelper.StartCoroutine(PollLater(current));
            }
            else if (r_data.code == 909)
            {
                //登录失效，不再轮询
                isOpen = false;
            }
            else
            {
                // Other failures, including network errors, reopen after a delay instead of
                // polling again.
                Reconnect(current);
            }
        });
    }

    /// <summary>
    /// 连接断开后2秒重连
    /// </summary>
    private void Reconnect(int current)
    {
        HttpHelper.StartCoroutine(ReconnectLater(current));
    }

    private IEnumerator PollLater(int current)
    {
        // Realtime waits are not slowed or stopped by Time.timeScale, so polling continues while
        // the game is paused.
        yield return new WaitForSecondsRealtime(PollInterval);
        if (current == connection && isOpen)
        {
            Poll(current);
        }
    }

    private IEnumerator ReconnectLater(int current)
    {
        // Waits two seconds, then reopens only if no Open or Close has happened meanwhile and the
        // session is still marked open.
        yield return new WaitForSecondsRealtime(2f);
        if (current == connection && isOpen)
        {
            // Open bumps the counter again, so any late callbacks still carrying this number are
            // discarded as well.
            Open();
        }
    }

    private void Emit(string eventName, Hashtable param, ResponseCallback callback = null)
    {
        if (param == null)
        {
            param = new Hashtable();
        }
        // The event name is written into the caller's table, overwriting any existing event key.
        param["event"] = eventName;
        HttpHelper.Post("/socket.io/emit", param, callback);
    }

    #region 发送
    public void sendAddFriendEvent(int myId, string myName, int targetId)
    {
        Hashtable param = new Hashtable();
        param["id"] = myId;
        param["nn"] = myName;
        param["target"] = targetId;
        Emit("add_friend", param);
    }

    public void sendArgeeFriendEvent(int myId, string myName, int requesterId)
    {
        Hashtable param = new Hashtable();
        param["id"] = myId;
        param["nn"] = myName;
        param["target"] = requesterId;
        // Agree, refuse and remove refresh the friend list once the server accepts them.
        // add_friend is sent with no callback.
        Emit("agree_friend", param, RefreshFriendsOnSuccess);
    }

    public void sendRefuseFriendEvent(int myId, string myName, int requesterId)
    {
        Hashtable param = new Hashtable();
        param["id"] = myId;
        param["nn"] = myName;
        param["target"] = requesterId;
        Emit("refuse_friend", param, RefreshFriendsOnSuccess);
    }

    public void sendRemoveFriendEvent(int myId, int friendId)
    {
        Hashtable param = new Hashtable();
        param["id"] = myId;
        param["target"] = friendId;
        Emit("remove_friend", param, RefreshFriendsOnSuccess);
    }

    /// <summary>
    /// 邀请好友进入自己的好友房间
    /// </summary>
    public void sendPromiseFightEvent(int myId, string myName, int friendId, string roomId)
    {
        Hashtable param = new Hashtable();
        param["id"] = myId;
        param["nn"] = myName;
        param["target"] = friendId;
        param["room"] = roomId;
        Emit("promise_fight", param);
    }

    /// <summary>
    /// 接受约战：记下邀请的房间号，进入好友房间时加入这个房间
    /// </summary>
    public void sendArgeeRefusePromiseFightEvent(string myName, int friendId)
    {
        KFSocketData.PromiseFightData pfd = KFSocketData.getInstance().getPromiseFightData();
        // The room is stored only when the reply matches the stored inviter and a room was
        // recorded. The agreement is sent either way.
        if (pfd.getFriendId() == friendId && pfd.getRoomId() != null)
        {
            string roomId = pfd.getRoomId();
            // The room type is read from the id text, checking team first. For example, an id
            // containing hunt but not team sets friendHuntRoomId, and one with neither sets
            // friendSingleRoomId.
            if (roomId.Contains("team"))
            {
                PhotonNetworkManager.friendTeamRoomId = roomId;
            }
            else if (roomId.Contains("hunt"))
            {
                PhotonNetworkManager.friendHuntRoomId = roomId;
            }
            else
            {
                PhotonNetworkManager.friendSingleRoomId = roomId;
            }
        }
        Hashtable param = new Hashtable();
        param["nn"] = myName;
        param["target"] = friendId;
        Emit("promise_fight_agree", param);
    }

    public void sendRefuseRefusePromiseFightEvent(string myName, int friendId, RefusePromiseFightCode reason)
    {
        Hashtable param = new Hashtable();
        param["nn"] = myName;
        param["target"] = friendId;
        // The reason is sent as its integer value.
        param["reason"] = (int)reason;
        Emit("promise_fight_refuse", param);
    }

    /// <summary>
    /// 世界留言，消耗一个小喇叭
    /// </summary>
    public void sendWorldBoardMeaasge(string text)
    {
        Hashtable param = new Hashtable();
        param["msg"] = text;
        Emit("world_board", param, r_data =>
        {
            // On success the server's knapsack string is applied and the knapsack update event is
            // raised. A 302 shows a not-enough tip, and other codes do nothing.
            if (r_data.code == 500)
            {
                GamePlayData.GetInstance().DealKnapsackInfoMessage((string)r_data.data["knapsack"]);
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
            }
            else if (r_data.code == 302)
            {
                GameUtility.GetInstance().CreateDoMoveTips("小喇叭不足");
            }
        });
    }

    public void joinChatRoom(string roomId)
    {
        Hashtable param = new Hashtable();
        param["room"] = roomId;
        Emit("join_chat", param);
    }

    public void leaveChatRoom(string roomId)
    {
        Hashtable param = new Hashtable();
        param["room"] = roomId;
        Emit("leave_chat", param);
    }

    public void sendChatRoomMessage(string roomId, string msg)
    {
        Hashtable param = new Hashtable();
        param["room"] = roomId;
        param["msg"] = msg;
        Emit("chat", param);
    }

    private void RefreshFriendsOnSuccess(ResponseData r_data)
    {
        if (r_data.code == 500)
        {
            FriendsManager.defaultManager.GetFriends(null, false);
        }
        else if (r_data.code != HttpHelper.NETWORK_ERROR)
        {
            // Reached only for codes that are neither 500 nor a network error, so network errors
            // stay silent.
            GameUtility.GetInstance().CreateDoMoveTips(HttpHelper.LogError(r_data));
        }
    }
    #endregion

    #region 接收
    private void OnEvent(Hashtable e)
    {
        if (e == null)
        {
            return;
        }
        // Unknown event names fall through the switch and are ignored.
        string name = (string)e["event"];
        Debug.Log("socket event " + name);
        switch (name)
        {
            case "friend_request":
                ShowTips(e["nn"] + " 请求添加您为好友");
                FriendsManager.defaultManager.GetFriends(null, false);
                break;
            case "friend_agree":
                ShowTips(e["nn"] + " 同意了您的好友请求");
                FriendsManager.defaultManager.GetFriends(null, false);
                break;
            // A refusal only shows a tip and does not reload the list. Removal and online changes
            // reload it without a tip.
            case "friend_refuse":
                ShowTips(e["nn"] + " 拒绝了您的好友请求");
                break;
            case "friend_remove":
            case "friend_online":
            case "friend_offline":
                FriendsManager.defaultManager.GetFriends(null, false);
                break;
            case "promise_fight":
                OnPromiseFight((int)e["id"], (string)e["nn"], (string)e["room"]);
                break;
            case "promise_fight_agree":
                ShowTips(e["nn"] + " 接受了您的邀请");
                break;
            case "promise_fight_refuse":
                ShowTips(e["nn"] + " 拒绝了您的邀请");
                break;
            case "world_board":
                MessageBoardData mbd = LoginManager.ToBoardMessage(e);
                // Duplicate board messages are skipped, so a message delivered twice is added only
                // once.
                if (!LoginManager.ContainsBoardMessage(mbd))
                {
                    GamePlayData.GetInstance().AddMessageBoardData(mbd);
                }
                break;
            case "chat":
                OnChat((string)e["room"], (string)e["msg"], (int)e["id"]);
                break;
        }
    }

    private void ShowTips(string text)
    {
        // No tip is shown when GameUtility has no instance.
        if (GameUtility.GetInstance() != null)
        {
            GameUtility.GetInstance().CreateDoMoveTips(text);
        }
    }

    /// <summary>
    /// 收到好友约战邀请：大厅里弹出邀请窗口，否则（对局中）回复拒绝
    /// </summary>
    private void OnPromiseFight(int friendId, string friendName, string roomId)
    {
        // With no main UI controller, the invite is refused automatically with INTIATIVEREFUSE and
        // nothing is stored.
        if (UIMainController.GetInstance() == null)
        {
            sendRefuseRefusePromiseFightEvent(GamePlayData.GetInstance().PlayerName, friendId, RefusePromiseFightCode.INTIATIVEREFUSE);
            return;
        }
        KFSocketData.PromiseFightData pfd = KFSocketData.getInstance().getPromiseFightData();
        // The friend and room are saved first so that a later agree reply can match them.
        pfd.setFriendId(friendId);
        pfd.setRoomId(roomId);
        // The window is pushed before it is fetched and initialised with the inviter's details.
        UIMainController.GetInstance().Push(UIType.FriendsFightInvite);
        UIWindowManager.GetInstance().GetWindow(UIType.FriendsFightInvite).GetComponent<FriendsFightInvite>().Init(friendId, friendName, roomId);
    }

    private void OnChat(string roomId, string msg, int playerId)
    {
        // A message reaches a room window only if its id matches the stored friend room of that
        // kind and that window's instance exists. Otherwise it is dropped.
        if (roomId == PhotonNetworkManager.friendSingleRoomId && MatchingSingleRoom.instance != null)
        {
            MatchingSingleRoom.instance.recevicerChat(msg, playerId);
        }
        else if (roomId == PhotonNetworkManager.friendTeamRoomId && MatchingTeamRoom.instance != null)
        {
            MatchingTeamRoom.instance.recevicerChat(msg, playerId);
        }
        else if (roomId == PhotonNetworkManager.friendHuntRoomId && MatchingHuntRoom.instance != null)
        {
            MatchingHuntRoom.instance.recevicerChat(msg, playerId);
        }
    }
    #endregion
}
