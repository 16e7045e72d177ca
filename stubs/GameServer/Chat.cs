// Stand-in for the game server's socket.io chat and friends service (not available): HTTP long-polling at /socket.io/
// (open, poll, emit, close) carrying friend requests, friend battle invitations, the world message board and room chat.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    internal sealed partial class ServerCore
    {
        const int PollMilliseconds = 20000;
        const int BoardSize = 40;

        Res SocketOpen(Req req)
        {
            Session s = State.Sessions[req.Token];
            bool wasOnline = State.Online(s.AccountId) != null;
            s.SocketOpen = true;
            s.LastSeen = DateTime.UtcNow;
            if (!wasOnline) NotifyFriends(req.Account, "friend_online");
            return new Res(500);
        }

        Res SocketClose(Req req)
        {
            Session s = State.Sessions[req.Token];
            s.SocketOpen = false;
            s.ChatRooms.Clear();
            s.Wake();
            if (State.Online(s.AccountId) == null) NotifyFriends(req.Account, "friend_offline");
            return new Res(500);
        }

        void NotifyFriends(Account a, string name)
        {
            foreach (int f in a.friends) State.Push(f, Event(name).With("id", a.id));
        }

        /// <summary>Answers the queued events; with none queued, waits (outside the lock) up to "wait" ms (long polling,
        /// at most PollMilliseconds) for one.</summary>
        Res Poll(Req req)
        {
            Session s;
            lock (Sync)
            {
                string tk = req.Str("tk");
                if (string.IsNullOrEmpty(tk) || !State.Sessions.TryGetValue(tk, out s)) return new Res(LoginInvalid);
                s.SocketOpen = true;
                s.Polling = true;
                s.LastSeen = DateTime.UtcNow;
                if (s.Events.Count > 0) return TakeEvents(s);
            }
            s.Wait(Math.Max(0, Math.Min(PollMilliseconds, req.Int("wait", 0))));
            lock (Sync)
            {
                s.Polling = false;
                s.LastSeen = DateTime.UtcNow;
                if (stopping || !State.Sessions.ContainsKey(s.Token)) return new Res(LoginInvalid);
                return TakeEvents(s);
            }
        }

        static Res TakeEvents(Session s)
        {
            List<Dictionary<string, object>> events = new List<Dictionary<string, object>>(s.Events);
            s.Events.Clear();
            return new Res(500).Set("events", events);
        }

        static Dictionary<string, object> Event(string name)
        {
            return new Dictionary<string, object> { { "event", name } };
        }

        static Dictionary<string, object> BoardEvent(BoardMessage m)
        {
            return Event("world_board").With("nn", m.nn).With("msg", m.msg).With("time", m.time).With("country", m.country).With("region", m.region);
        }

        string FriendsJson(Account a)
        {
            Func<int, Dictionary<string, object>> item = id =>
            {
                Account f = State.ById(id);
                if (f == null) return null;
                return new Dictionary<string, object>
                {
                    { "id", f.id }, { "nn", f.nn }, { "state", State.Online(f.id) != null ? 1 : 0 }, { "country", f.country }, { "region", f.region },
                    { "rid", f.rid }, { "level", f.lv }, { "ldid", f.ldid }, { "ldst", f.ldst }
                };
            };
            Dictionary<string, object> d = new Dictionary<string, object>
            {
                { "fls", a.friends.Select(item).Where(x => x != null).ToList() },
                { "sls", a.requests.Select(item).Where(x => x != null).ToList() }
            };
            return ToJson(d);
        }

        Res Emit(Account a, Req req)
        {
            string name = req.Str("event");
            Account target = State.ById(req.Int("target"));
            switch (name)
            {
                case "add_friend":
                    if (target == null || target.id == a.id) return new Res(509);
                    if (a.friends.Contains(target.id)) return Res.Msg(302, "该玩家已在您的好友列表");
                    if (a.requests.Contains(target.id)) return AgreeFriend(a, target);
                    if (!target.requests.Contains(a.id)) target.requests.Add(a.id);
                    State.Push(target.id, Event("friend_request").With("id", a.id).With("nn", a.nn));
                    return new Res(500);
                case "agree_friend":
                    if (target == null || !a.requests.Contains(target.id)) return Res.Msg(302, "好友请求已失效");
                    return AgreeFriend(a, target);
                case "refuse_friend":
                    if (target == null) return new Res(509);
                    a.requests.Remove(target.id);
                    State.Push(target.id, Event("friend_refuse").With("id", a.id).With("nn", a.nn));
                    return new Res(500);
                case "remove_friend":
                    if (target == null) return new Res(509);
                    a.friends.Remove(target.id);
                    target.friends.Remove(a.id);
                    State.Push(target.id, Event("friend_remove").With("id", a.id));
                    return new Res(500);
                case "promise_fight":
                    if (target == null || !a.friends.Contains(target.id)) return Res.Msg(302, "对方不是您的好友");
                    if (State.Online(target.id) == null) return Res.Msg(302, "好友不在线");
                    State.Push(target.id, Event("promise_fight").With("id", a.id).With("nn", a.nn).With("room", req.Str("room") ?? string.Empty));
                    return new Res(500);
                case "promise_fight_agree":
                    if (target == null) return new Res(509);
                    State.Push(target.id, Event("promise_fight_agree").With("id", a.id).With("nn", a.nn));
                    return new Res(500);
                case "promise_fight_refuse":
                    if (target == null) return new Res(509);
                    State.Push(target.id, Event("promise_fight_refuse").With("id", a.id).With("nn", a.nn).With("reason", req.Int("reason")));
                    return new Res(500);
                case "world_board":
                    {
                        string msg = req.Str("msg");
                        if (string.IsNullOrEmpty(msg) || msg.Length > 50) return Res.Msg(302, "留言内容不合法");
                        if (Count(a, 102) < 1) return Res.Msg(302, "小喇叭不足");
                        Add(a, 102, -1);
                        BoardMessage m = new BoardMessage { nn = a.nn, msg = msg, time = Now, country = a.country, region = a.region };
                        State.board.Add(m);
                        if (State.board.Count > BoardSize) State.board.RemoveAt(0);
                        foreach (int id in State.Sessions.Values.Where(s => s.SocketOpen).Select(s => s.AccountId).Distinct().ToList())
                            State.Push(id, BoardEvent(m));
                        return new Res(500).Set("knapsack", KnapsackJson(a));
                    }
                case "join_chat":
                case "leave_chat":
                case "chat":
                    {
                        string room = req.Str("room");
                        if (string.IsNullOrEmpty(room)) return Res.Msg(302, "没有房间");
                        Session self = State.Sessions[req.Token];
                        if (name == "join_chat") self.ChatRooms.Add(room);
                        else if (name == "leave_chat") self.ChatRooms.Remove(room);
                        else
                        {
                            foreach (Session s in State.Sessions.Values.Where(s => s.SocketOpen && s.ChatRooms.Contains(room)).ToList())
                            {
                                s.Events.Add(Event("chat").With("room", room).With("msg", req.Str("msg") ?? string.Empty).With("id", a.id));
                                s.Wake();
                            }
                        }
                        return new Res(500);
                    }
            }
            return Res.Msg(302, "未知事件 " + name);
        }

        Res AgreeFriend(Account a, Account target)
        {
            if (a.friends.Count >= FriendLimit || target.friends.Count >= FriendLimit) return Res.Msg(302, "好友位已满");
            a.requests.Remove(target.id);
            target.requests.Remove(a.id);
            if (!a.friends.Contains(target.id)) a.friends.Add(target.id);
            if (!target.friends.Contains(a.id)) target.friends.Add(a.id);
            State.Push(target.id, Event("friend_agree").With("id", a.id).With("nn", a.nn));
            return new Res(500);
        }
    }

    internal static class EventExtensions
    {
        public static Dictionary<string, object> With(this Dictionary<string, object> e, string key, object value)
        {
            e[key] = value;
            return e;
        }
    }
}
