// Stand-in for the voice chat SDK's service (not available): voice rooms kept by the game server stand-in at /voice, so
// that the VoiceClients of several hosts in one match hear each other (who starts and stops speaking on which channel).
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    internal sealed partial class ServerCore
    {
        sealed class VoiceMember
        {
            public int Team;
            public readonly List<string> Events = new List<string>();
            public readonly HashSet<string> Hearing = new HashSet<string>();   // listeners told this member is speaking
        }

        readonly Dictionary<string, Dictionary<string, VoiceMember>> voiceRooms = new Dictionary<string, Dictionary<string, VoiceMember>>();

        /// <summary>op: join (team), team (team), talk (channel: 0 everyone, else a team), stop, leave, poll → events
        /// "start:user" / "stop:user" for this member.</summary>
        Res Voice(Req req)
        {
            string roomName = req.Str("room") ?? string.Empty, user = req.Str("user") ?? string.Empty;
            Dictionary<string, VoiceMember> room;
            if (!voiceRooms.TryGetValue(roomName, out room)) voiceRooms[roomName] = room = new Dictionary<string, VoiceMember>();
            VoiceMember self;
            room.TryGetValue(user, out self);
            switch (req.Str("op"))
            {
                case "join":
                    if (self == null) room[user] = self = new VoiceMember();
                    self.Team = req.Int("team");
                    return new Res(500);
                case "team":
                    if (self != null) self.Team = req.Int("team");
                    return new Res(500);
                case "talk":
                    if (self == null) return new Res(404);
                    StopTalking(room, user, self);
                    int channel = req.Int("channel");
                    foreach (KeyValuePair<string, VoiceMember> m in room)
                    {
                        if (m.Key == user || (channel != 0 && m.Value.Team != channel)) continue;
                        m.Value.Events.Add("start:" + user);
                        self.Hearing.Add(m.Key);
                    }
                    return new Res(500);
                case "stop":
                    if (self != null) StopTalking(room, user, self);
                    return new Res(500);
                case "leave":
                    if (self != null)
                    {
                        StopTalking(room, user, self);
                        room.Remove(user);
                    }
                    if (room.Count == 0) voiceRooms.Remove(roomName);
                    return new Res(500);
                case "poll":
                    if (self == null) return new Res(404);
                    List<string> events = self.Events.ToList();
                    self.Events.Clear();
                    return new Res(500).Set("events", events);
            }
            return new Res(404);
        }

        static void StopTalking(Dictionary<string, VoiceMember> room, string user, VoiceMember self)
        {
            foreach (string listener in self.Hearing)
            {
                VoiceMember m;
                if (room.TryGetValue(listener, out m)) m.Events.Add("stop:" + user);
            }
            self.Hearing.Clear();
        }
    }
}
