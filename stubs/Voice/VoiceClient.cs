// Stand-in for the voice chat SDK behind the game's VoiceChat (SDK not available): voice rooms with a global channel and
// one channel per team, push-to-talk transmission for a number of seconds, muting. The rooms are kept by the voice
// service in the game server stand-in (PEEKABOO_SERVER + /voice), so the members of one room on several hosts hear each
// other (start / stop speaking events, polled in the background). No audio is captured or played.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using GameServerStandIn;

namespace Voice
{
    public class VoiceClient : IDisposable
    {
        /// <summary>Channel that every member of the room hears.</summary>
        public const int GlobalChannel = 0;

        const float PollSeconds = 0.2f;
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly object gate = new object();
        readonly string url;
        readonly Queue<string> received = new Queue<string>();
        readonly HashSet<string> heard = new HashSet<string>();
        Task sending = Task.CompletedTask;
        bool pollPending;
        float pollLeft;
        float transmitLeft;
        int team;

        /// <summary>Joins the voice room; team is the channel this member listens to besides the global one.</summary>
        public VoiceClient(string userId, string room, int team)
        {
            UserId = userId;
            Room = room ?? string.Empty;
            this.team = team;
            url = (Environment.GetEnvironmentVariable("PEEKABOO_SERVER") ?? string.Empty).TrimEnd('/') + "/voice";
            Send("join", team);
        }

        public string UserId { get; private set; }
        public string Room { get; private set; }
        public int Team
        {
            get { return team; }
            set { team = value; Send("team", value); }
        }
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
            Send("talk", channel);
        }

        public void StopTransmit()
        {
            if (!IsTransmitting) return;
            TransmitChannel = -1;
            Send("stop", 0);
        }

        /// <summary>Advances the transmission timer, asks the service for news now and then, and raises the events
        /// received since the last call.</summary>
        public void Update(float deltaTime)
        {
            if (IsTransmitting)
            {
                transmitLeft -= deltaTime;
                if (transmitLeft <= 0f) StopTransmit();
            }
            pollLeft -= deltaTime;
            lock (gate)
            {
                if (pollLeft <= 0f && !pollPending)
                {
                    pollPending = true;
                    pollLeft = PollSeconds;
                    Send("poll", 0);
                }
            }
            while (true)
            {
                string e;
                lock (gate)
                {
                    if (received.Count == 0) break;
                    e = received.Dequeue();
                }
                string speaker = e.Substring(e.IndexOf(':') + 1);
                if (e.StartsWith("start:")) OnRemoteStart(speaker);
                else OnRemoteStop(speaker);
            }
        }

        public void Dispose()
        {
            StopTransmit();
            Send("leave", 0);
        }

        // the requests of one client go out one after another, in order
        void Send(string op, int value)
        {
            Dictionary<string, object> body = new Dictionary<string, object>
            {
                { "op", op }, { "room", Room }, { "user", UserId }, { "team", op == "talk" ? 0 : value }, { "channel", value }
            };
            lock (gate) sending = sending.ContinueWith(_ => Post(body), TaskScheduler.Default);
        }

        void Post(Dictionary<string, object> body)
        {
            try
            {
                StringContent content = new StringContent(Crypto.Encrypt(JsonSerializer.Serialize(body)));
                using (HttpResponseMessage resp = http.PostAsync(url, content).Result)
                {
                    string text = resp.Content.ReadAsStringAsync().Result;
                    if ((string)body["op"] != "poll" || !resp.IsSuccessStatusCode) return;
                    using (JsonDocument doc = JsonDocument.Parse(Crypto.Decrypt(text)))
                    {
                        JsonElement events;
                        if (!doc.RootElement.GetProperty("data").TryGetProperty("events", out events)) return;
                        lock (gate)
                            foreach (JsonElement e in events.EnumerateArray()) received.Enqueue(e.GetString());
                    }
                }
            }
            catch (Exception)
            {
                // the voice service cannot be reached: nothing is heard
            }
            finally
            {
                if ((string)body["op"] == "poll") lock (gate) pollPending = false;
            }
        }

        void OnRemoteStart(string speaker)
        {
            if (Muted || !heard.Add(speaker)) return;
            if (RemoteStartedSpeaking != null) RemoteStartedSpeaking(speaker);
        }

        void OnRemoteStop(string speaker)
        {
            if (!heard.Remove(speaker)) return;
            if (RemoteStoppedSpeaking != null) RemoteStoppedSpeaking(speaker);
        }
    }
}
