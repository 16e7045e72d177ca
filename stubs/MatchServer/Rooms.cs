// Stand-in for the Photon LoadBalancing server's room logic (not available): create, join random with the lobby property filter, rejoin, leave, PlayerTtl, properties, master client, RaiseEvent fan-out and the event cache.
using System;
using System.Collections.Generic;
using System.Linq;
using PhotonStub;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace PhotonStub.Server
{
    internal sealed class Actor
    {
        public int Nr;
        public string UserId;
        public Hashtable Props = new Hashtable();
        public Peer Peer;
        public bool Inactive { get { return Peer == null; } }
        public float InactiveSince;

        public object[] ToWire()
        {
            return new object[] { Nr, UserId, Props, Inactive };
        }
    }

    internal sealed class CachedEvent
    {
        public int Sender;
        public byte Code;
        public object Content;
        public int ViewId;
        public bool Global;
    }

    internal sealed partial class Room
    {
        public readonly ServerCore Core;
        public string Name;
        public bool IsOpen = true, IsVisible = true;
        public byte MaxPlayers;
        public int PlayerTtl;
        public bool PublishUserId;
        public Hashtable Props = new Hashtable();
        public string[] LobbyProps = new string[0];
        public readonly List<Actor> Actors = new List<Actor>();
        public readonly List<CachedEvent> Cache = new List<CachedEvent>();
        public int MasterNr;
        int nextActorNr;
        public float EmptySince = -1;
        public MatchPlugin Plugin;

        public Room(ServerCore core)
        {
            Core = core;
        }

        public IEnumerable<Actor> Active { get { return Actors.Where(a => !a.Inactive); } }

        public Actor Get(int nr) { return Actors.FirstOrDefault(a => a.Nr == nr); }

        public Actor AddActor(Peer p, Hashtable props)
        {
            Actor a = new Actor { Nr = ++nextActorNr, UserId = p.UserId, Peer = p };
            if (props != null) Merge(a.Props, props);
            Actors.Add(a);
            p.Room = this;
            p.Actor = a;
            return a;
        }

        public static void Merge(Hashtable target, Hashtable add)
        {
            foreach (KeyValuePair<object, object> kv in add)
            {
                if (kv.Value == null) target.Remove(kv.Key);
                else target[kv.Key] = kv.Value;
            }
        }

        public Message JoinedMessage(bool created, Actor me)
        {
            return new Message(Op.JoinedRoom, created, Name, IsOpen, IsVisible, MaxPlayers, PlayerTtl, Props, LobbyProps, me.Nr, MasterNr,
                Actors.Select(a => (object)a.ToWire()).ToArray());
        }

        public void SendTo(Actor a, Message msg)
        {
            if (a != null && a.Peer != null) a.Peer.Send(msg);
        }

        public void SendToOthers(Actor except, Message msg)
        {
            foreach (Actor a in Active.ToList()) if (a != except) a.Peer.Send(msg);
        }

        public void SendToAll(Message msg)
        {
            foreach (Actor a in Active.ToList()) a.Peer.Send(msg);
        }

        /// <summary>An event raised by the server (sender 0), payload in key 1 as the game's OnEvent reads it.</summary>
        public void ServerEvent(byte code, object payload, IEnumerable<Actor> targets = null)
        {
            Dictionary<byte, object> content = new Dictionary<byte, object>();
            content[1] = payload;
            Message msg = new Message(Op.Event, code, content, 0);
            foreach (Actor a in (targets ?? Active).ToList()) SendTo(a, msg);
        }

        /// <summary>Photon picks the lowest active actor number as the new master; the active actors (but the one named) hear of it.</summary>
        public void CheckMaster(Actor except = null)
        {
            Actor m = Get(MasterNr);
            if (m != null && !m.Inactive) return;
            Actor next = Active.OrderBy(a => a.Nr).FirstOrDefault();
            int nr = next == null ? 0 : next.Nr;
            if (nr == MasterNr) return;
            MasterNr = nr;
            if (nr != 0) SendToOthers(except, new Message(Op.Master, nr));
        }

        public string Describe()
        {
            return Name + " [" + (IsOpen ? "open" : "closed") + (IsVisible ? "" : ",hidden") + "] " + Active.Count() + "/" + MaxPlayers
                + " actors " + string.Join(",", Actors.Select(a => a.Nr + (a.Inactive ? "(inactive)" : "") + (a.Nr == MasterNr ? "(master)" : "")))
                + " props " + Props + (Plugin != null ? " " + Plugin.Describe() : "");
        }

        public void Tick(float now)
        {
            // inactive actors whose PlayerTtl ran out leave for good
            foreach (Actor a in Actors.Where(a => a.Inactive).ToList())
            {
                if (PlayerTtl >= 0 && now - a.InactiveSince >= PlayerTtl / 1000f) RemoveActor(a);
            }
            if (!Active.Any())
            {
                if (EmptySince < 0) EmptySince = now;
                if (!Actors.Any() || now - EmptySince > 600f)
                {
                    Core.Rooms.Remove(Name);
                    if (Plugin != null) Plugin.OnRoomClosed();
                    return;
                }
            }
            else
            {
                EmptySince = -1;
            }
            if (Plugin != null) Plugin.Tick(now);
        }

        /// <summary>Removes an actor for good: its cached events go, the others hear of it, the master moves on.</summary>
        public void RemoveActor(Actor a)
        {
            Actors.Remove(a);
            Cache.RemoveAll(c => c.Sender == a.Nr && !c.Global);
            SendToAll(new Message(Op.PlayerLeft, a.Nr, false));
            CheckMaster();
            if (Plugin != null) Plugin.OnActorRemoved(a);
        }
    }

    internal sealed partial class ServerCore
    {
        void Handle(Peer p, Message m)
        {
            switch (m.Code)
            {
                case Op.Auth:
                    p.UserId = (string)m[0] ?? Guid.NewGuid().ToString();
                    p.Send(new Message(Op.Connected, MatchServer.GameSpeed));
                    break;
                case Op.JoinRandom:
                    JoinRandom(p, (Hashtable)m[0], (byte)m[1], (Hashtable)m[2]);
                    break;
                case Op.CreateRoom:
                    CreateRoom(p, m);
                    break;
                case Op.ReJoinRoom:
                    ReJoin(p, (string)m[0]);
                    break;
                case Op.Leave:
                    if (p.Room != null) LeaveRoom(p, (bool)m[0], true);
                    else p.Send(new Message(Op.LeftRoom));
                    break;
                case Op.SetPlayerProps:
                    SetPlayerProps(p, (int)m[0], (Hashtable)m[1], (Hashtable)m[2]);
                    break;
                case Op.SetRoomProps:
                    SetRoomProps(p, (Hashtable)m[0], (Hashtable)m[1]);
                    break;
                case Op.RaiseEvent:
                    RaiseEvent(p, (byte)m[0], m[1], (bool)m[2]);
                    break;
                case Op.SetMaster:
                    SetMaster(p, (int)m[0], (int)m[1]);
                    break;
                case Op.Ping:
                    p.Send(new Message(Op.Pong, m[0], CountPeers(false), CountPeers(true)));
                    break;
            }
        }

        void Fail(Peer p, byte op, short code, string text)
        {
            p.Send(new Message(Op.OpFailed, op, code, text));
        }

        void JoinRandom(Peer p, Hashtable expected, byte maxPlayers, Hashtable playerProps)
        {
            if (p.Room != null) { Fail(p, Op.JoinRandom, -3, "already in a room"); return; }
            foreach (Room r in Rooms.Values)
            {
                if (!r.IsOpen || !r.IsVisible) continue;
                if (maxPlayers != 0 && r.MaxPlayers != maxPlayers) continue;
                if (r.MaxPlayers != 0 && r.Actors.Count >= r.MaxPlayers) continue;
                if (!MatchesLobbyFilter(r, expected)) continue;
                if (r.Plugin != null && !r.Plugin.AcceptsJoin()) continue;
                JoinExisting(p, r, playerProps);
                return;
            }
            Fail(p, Op.JoinRandom, ErrorCodes.NoRandomMatchFound, "No match found");
        }

        /// <summary>Photon's default lobby filter: every expected property is listed for the lobby and equal.</summary>
        static bool MatchesLobbyFilter(Room r, Hashtable expected)
        {
            if (expected == null) return true;
            foreach (KeyValuePair<object, object> kv in expected)
            {
                if (!(kv.Key is string) || !r.LobbyProps.Contains((string)kv.Key)) return false;
                object have = r.Props[kv.Key];
                if (!SameValue(have, kv.Value)) return false;
            }
            return true;
        }

        static bool SameValue(object a, object b)
        {
            if (a == null || b == null) return a == b;
            if (a.Equals(b)) return true;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToInt64(a) == Convert.ToInt64(b);
            return false;
        }

        static bool IsNumber(object o)
        {
            return o is byte || o is short || o is int || o is long;
        }

        void JoinExisting(Peer p, Room r, Hashtable playerProps)
        {
            Actor a = r.AddActor(p, playerProps);
            r.CheckMaster(a);
            p.Send(r.JoinedMessage(false, a));
            r.SendToOthers(a, new Message(Op.PlayerJoined, (object)a.ToWire()));
            SendCache(r, a);
            if (r.Plugin != null) r.Plugin.OnJoined(a, false);
        }

        void CreateRoom(Peer p, Message m)
        {
            if (p.Room != null) { Fail(p, Op.CreateRoom, -3, "already in a room"); return; }
            string name = (string)m[0];
            if (string.IsNullOrEmpty(name)) name = Guid.NewGuid().ToString();
            if (Rooms.ContainsKey(name)) { Fail(p, Op.CreateRoom, ErrorCodes.GameIdAlreadyExists, "A game with the specified id already exist."); return; }
            Room r = new Room(this)
            {
                Name = name,
                MaxPlayers = (byte)m[1],
                PlayerTtl = (int)m[2],
                PublishUserId = (bool)m[3],
                IsOpen = (bool)m[4],
                IsVisible = (bool)m[5],
                LobbyProps = (string[])m[7] ?? new string[0]
            };
            if (m[6] != null) Room.Merge(r.Props, (Hashtable)m[6]);
            Rooms[name] = r;
            r.Plugin = new MatchPlugin(r);
            Actor a = r.AddActor(p, (Hashtable)m[8]);
            r.MasterNr = a.Nr;
            p.Send(r.JoinedMessage(true, a));
            r.Plugin.OnJoined(a, false);
        }

        void ReJoin(Peer p, string name)
        {
            if (p.Room != null) { Fail(p, Op.ReJoinRoom, -3, "already in a room"); return; }
            Room r;
            if (name == null || !Rooms.TryGetValue(name, out r)) { Fail(p, Op.ReJoinRoom, ErrorCodes.GameDoesNotExist, "Game does not exist"); return; }
            Actor a = r.Actors.FirstOrDefault(x => x.UserId == p.UserId);
            if (a == null) { Fail(p, Op.ReJoinRoom, ErrorCodes.JoinFailedWithRejoinerNotFound, "Rejoining failed: user not found in the room"); return; }
            if (!a.Inactive) { Fail(p, Op.ReJoinRoom, ErrorCodes.JoinFailedFoundActiveJoiner, "Rejoining failed: the user is still active in the room"); return; }
            a.Peer = p;
            p.Room = r;
            p.Actor = a;
            r.CheckMaster(a);
            p.Send(r.JoinedMessage(false, a));
            r.SendToOthers(a, new Message(Op.PlayerJoined, (object)a.ToWire()));
            SendCache(r, a);
            if (r.Plugin != null) r.Plugin.OnJoined(a, true);
        }

        static void SendCache(Room r, Actor a)
        {
            foreach (CachedEvent c in r.Cache.ToList()) r.SendTo(a, new Message(Op.Event, c.Code, c.Content, c.Sender));
        }

        void LeaveRoom(Peer p, bool becomeInactive, bool answer)
        {
            Room r = p.Room;
            Actor a = p.Actor;
            p.Room = null;
            p.Actor = null;
            if (answer) p.Send(new Message(Op.LeftRoom));
            if (r == null || a == null) return;
            if (becomeInactive && r.PlayerTtl != 0)
            {
                a.Peer = null;
                a.InactiveSince = Now;
                r.SendToAll(new Message(Op.PlayerLeft, a.Nr, true));
                r.CheckMaster();
                if (r.Plugin != null) r.Plugin.OnInactive(a);
            }
            else
            {
                a.Peer = null;
                r.RemoveActor(a);
            }
        }

        void SetPlayerProps(Peer p, int actorNr, Hashtable props, Hashtable expected)
        {
            Room r = p.Room;
            if (r == null || props == null) return;
            Actor target = r.Get(actorNr);
            if (target == null) return;
            bool cas = expected != null && expected.Count > 0;
            if (cas)
            {
                foreach (KeyValuePair<object, object> kv in expected) if (!SameValue(target.Props[kv.Key], kv.Value)) return;
            }
            Room.Merge(target.Props, props);
            Message msg = new Message(Op.PlayerProps, actorNr, props);
            if (cas) r.SendToAll(msg);
            else r.SendToOthers(p.Actor, msg);
            if (r.Plugin != null) r.Plugin.OnPlayerProps(target, props);
        }

        void SetRoomProps(Peer p, Hashtable props, Hashtable expected)
        {
            Room r = p.Room;
            if (r == null || props == null) return;
            bool cas = expected != null && expected.Count > 0;
            if (cas)
            {
                foreach (KeyValuePair<object, object> kv in expected) if (!SameValue(r.Props[kv.Key], kv.Value)) return;
            }
            foreach (KeyValuePair<object, object> kv in props)
            {
                // Of Photon's byte-keyed room properties only 253 (open), 254 (visible) and 255
                // (max players) take effect here; any other byte key is passed on in the broadcast
                // below but not stored.
                if (kv.Key is byte)
                {
                    byte key = (byte)kv.Key;
                    if (key == 253) r.IsOpen = (bool)kv.Value;
                    else if (key == 254) r.IsVisible = (bool)kv.Value;
                    else if (key == 255) r.MaxPlayers = (byte)kv.Value;
                }
                else if (kv.Key is string)
                {
                    if (kv.Value == null) r.Props.Remove(kv.Key);
                    else r.Props[kv.Key] = kv.Value;
                }
            }
            Message msg = new Message(Op.RoomProps, props);
            if (cas) r.SendToAll(msg);
            else r.SendToOthers(p.Actor, msg);
        }

        /// <summary>
        /// The cache flag is never read: only PUN instantiation events enter the room cache, and a
        /// PUN destroy event drops them by view id, whereas Photon adds any event raised with a
        /// caching option.
        /// </summary>
        void RaiseEvent(Peer p, byte code, object content, bool cache)
        {
            Room r = p.Room;
            if (r == null) return;
            Actor sender = p.Actor;
            if (code == PunEvent.Instantiation)
            {
                object[] ev = (object[])content;
                r.Cache.Add(new CachedEvent { Sender = sender.Nr, Code = code, Content = content, ViewId = (int)ev[4], Global = (bool)ev[6] });
            }
            else if (code == PunEvent.Destroy)
            {
                int viewId = (int)((object[])content)[0];
                r.Cache.RemoveAll(c => c.Code == PunEvent.Instantiation && c.ViewId == viewId);
            }
            else if (code < 200 && r.Plugin != null && r.Plugin.OnRaiseEvent(sender, code, content))
            {
                return;
            }
            r.SendToOthers(sender, new Message(Op.Event, code, content, sender.Nr));
        }

        void SetMaster(Peer p, int actorNr, int expectedOld)
        {
            Room r = p.Room;
            if (r == null) return;
            Actor a = r.Get(actorNr);
            if (a == null || a.Inactive) return;
            if (expectedOld != 0 && expectedOld != r.MasterNr) return;
            r.MasterNr = actorNr;
            r.SendToAll(new Message(Op.Master, actorNr));
        }
    }
}
