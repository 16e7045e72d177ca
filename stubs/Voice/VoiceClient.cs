// Stand-in for the voice chat SDK behind the game's VoiceChat (SDK not available): voice rooms with a global channel and
// one channel per team, push-to-talk transmission for a number of seconds, muting; members of one room in the same
// process hear each other (start / stop speaking events). No audio is captured or played.
using System;
using System.Collections.Generic;

namespace Voice
{
    public class VoiceClient : IDisposable
    {
        /// <summary>Channel that every member of the room hears.</summary>
        public const int GlobalChannel = 0;

        static readonly object gate = new object();
        static readonly Dictionary<string, List<VoiceClient>> rooms = new Dictionary<string, List<VoiceClient>>();

        readonly Queue<Action> pending = new Queue<Action>();
        readonly HashSet<VoiceClient> heard = new HashSet<VoiceClient>();
        float transmitLeft;

        /// <summary>Joins the voice room; team is the channel this member listens to besides the global one.</summary>
        public VoiceClient(string userId, string room, int team)
        {
            UserId = userId;
            Room = room ?? string.Empty;
            Team = team;
            lock (gate)
            {
                List<VoiceClient> members;
                if (!rooms.TryGetValue(Room, out members)) rooms[Room] = members = new List<VoiceClient>();
                members.Add(this);
            }
        }

        public string UserId { get; private set; }
        public string Room { get; private set; }
        public int Team { get; set; }
        /// <summary>Channel a transmission goes to when none is given: GlobalChannel or the team's.</summary>
        public int BroadcastChannel { get; set; }
        /// <summary>When muted nothing is sent and nothing is heard.</summary>
        public bool Muted { get; set; }
        /// <summary>Channel of the current transmission, -1 when not transmitting.</summary>
        public int TransmitChannel { get; private set; } = -1;
        public bool IsTransmitting { get { return TransmitChannel >= 0; } }

        /// <summary>A member this client hears starts / stops speaking (raised from Update, on the caller's thread).</summary>
        public event Action<string> RemoteStartedSpeaking;
        public event Action<string> RemoteStoppedSpeaking;

        /// <summary>Push-to-talk: transmits on the channel for the given seconds (nothing while muted).</summary>
        public void Transmit(int channel, float seconds)
        {
            if (Muted) return;
            StopTransmit();
            TransmitChannel = channel;
            transmitLeft = seconds;
            foreach (VoiceClient c in Listeners(channel)) c.Enqueue(() => c.OnRemoteStart(this));
        }

        public void StopTransmit()
        {
            if (!IsTransmitting) return;
            int channel = TransmitChannel;
            TransmitChannel = -1;
            foreach (VoiceClient c in Listeners(channel)) c.Enqueue(() => c.OnRemoteStop(this));
        }

        /// <summary>Advances the transmission timer and raises the events received since the last call.</summary>
        public void Update(float deltaTime)
        {
            if (IsTransmitting)
            {
                transmitLeft -= deltaTime;
                if (transmitLeft <= 0f) StopTransmit();
            }
            while (true)
            {
                Action a;
                lock (gate)
                {
                    if (pending.Count == 0) break;
                    a = pending.Dequeue();
                }
                a();
            }
        }

        public void Dispose()
        {
            StopTransmit();
            lock (gate)
            {
                List<VoiceClient> members;
                if (rooms.TryGetValue(Room, out members))
                {
                    members.Remove(this);
                    if (members.Count == 0) rooms.Remove(Room);
                }
            }
        }

        List<VoiceClient> Listeners(int channel)
        {
            List<VoiceClient> result = new List<VoiceClient>();
            lock (gate)
            {
                List<VoiceClient> members;
                if (!rooms.TryGetValue(Room, out members)) return result;
                foreach (VoiceClient c in members)
                    if (c != this && (channel == GlobalChannel || c.Team == channel)) result.Add(c);
            }
            return result;
        }

        void Enqueue(Action a)
        {
            lock (gate) pending.Enqueue(a);
        }

        void OnRemoteStart(VoiceClient speaker)
        {
            if (Muted || !heard.Add(speaker)) return;
            if (RemoteStartedSpeaking != null) RemoteStartedSpeaking(speaker.UserId);
        }

        void OnRemoteStop(VoiceClient speaker)
        {
            if (!heard.Remove(speaker)) return;
            if (RemoteStoppedSpeaking != null) RemoteStoppedSpeaking(speaker.UserId);
        }
    }
}
