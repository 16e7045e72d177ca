// Stand-in for the game server's account store (not available): accounts, login sessions, friends, message board,
// kept in a JSON file between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace GameServerStandIn
{
    internal sealed class RoleState
    {
        public int lv { get; set; }
        public int[] sk { get; set; } = new[] { 0, -1, -1 };
    }

    internal sealed class Account
    {
        public int id { get; set; }
        public string name { get; set; }            // login name
        public string pwd { get; set; }
        public bool guest { get; set; }
        public string nn { get; set; }              // nickname
        public bool nnSet { get; set; }             // nickname chosen (first one is free)
        public int lv { get; set; } = 1;
        public int exp { get; set; }
        public int coin { get; set; } = 2000;
        public int diamond { get; set; } = 100;
        public int rid { get; set; }                // selected role
        public Dictionary<int, RoleState> roles { get; set; } = new Dictionary<int, RoleState>();
        public Dictionary<int, int> knapsack { get; set; } = new Dictionary<int, int>();
        public string country { get; set; } = "中国";
        public string region { get; set; } = "北京";
        public int guide { get; set; }
        public int inside { get; set; }
        public bool rated { get; set; }   // the App Store rating was reported (once)
        public int pg { get; set; }
        public int pwin { get; set; }
        public int pw { get; set; }
        public int ps { get; set; }
        public int tg { get; set; }
        public int tw { get; set; }
        public int ts { get; set; }
        public int hg { get; set; }
        public int hw { get; set; }
        public int hk { get; set; }
        public int ldid { get; set; } = 1;
        public int ldst { get; set; }
        public int lldid { get; set; }              // the rank a finished season ended at, until its reward is claimed (0: none)
        public int lldst { get; set; }
        public int pts { get; set; }
        // the gift roles and items of a paid top-up (already owned), shown once by the next player data
        public List<int> gr { get; set; } = new List<int>();
        public List<int> gp { get; set; } = new List<int>();
        public int nlt { get; set; }                // normal lucky wheel draws since the last role (the 10th gives one)
        // slt: super draws today; the player data's "slt" is the number of the next one (its price tier)
        public int slt { get; set; }
        public string sltDay { get; set; }
        public List<int> lts { get; set; } = new List<int>();
        public List<int> signDays { get; set; } = new List<int>();
        public string signMonth { get; set; }
        public Dictionary<int, int> missions { get; set; } = new Dictionary<int, int>();
        public string missionDay { get; set; }
        public Dictionary<int, int> liveness { get; set; } = new Dictionary<int, int>();
        public int exp2r { get; set; }
        public long exp2t { get; set; }
        public List<int> friends { get; set; } = new List<int>();
        public List<int> requests { get; set; } = new List<int>();   // players asking this one to be friends
        public int failCount { get; set; }
        public long lockUntil { get; set; }
        public bool invited { get; set; }
        public int inviter { get; set; }
        public int ipn { get; set; }
        public int rci { get; set; }
        public string phone { get; set; }
        public int shares { get; set; }
    }

    internal sealed class BoardMessage
    {
        public string nn { get; set; }
        public string msg { get; set; }
        public long time { get; set; }
        public string country { get; set; }
        public string region { get; set; }
    }

    /// <summary>A login: token and, once the chat socket is open, its event queue.</summary>
    internal sealed class Session
    {
        public string Token;
        public int AccountId;
        public bool SocketOpen;
        public DateTime LastSeen = DateTime.UtcNow;
        public bool Polling;
        public readonly List<Dictionary<string, object>> Events = new List<Dictionary<string, object>>();
        public readonly HashSet<string> ChatRooms = new HashSet<string>();
        readonly SemaphoreSlim signal = new SemaphoreSlim(0);

        public void Wake() { signal.Release(); }
        public bool Wait(int ms) { return signal.Wait(ms); }
    }

    internal sealed class State
    {
        public int nextId { get; set; } = 100001;
        public List<Account> accounts { get; set; } = new List<Account>();
        public List<BoardMessage> board { get; set; } = new List<BoardMessage>();

        [JsonIgnore] public string File;
        [JsonIgnore] public readonly Dictionary<string, Session> Sessions = new Dictionary<string, Session>();

        public static State Load(string file)
        {
            State s = null;
            if (!string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
            {
                try { s = JsonSerializer.Deserialize<State>(System.IO.File.ReadAllText(file)); }
                catch (Exception e) { ServerCore.Log("cannot read " + file + ": " + e.Message); }
            }
            if (s == null) s = new State();
            s.File = file;
            return s;
        }

        public void Save()
        {
            if (string.IsNullOrEmpty(File)) return;
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(File)));
                string tmp = File + ".tmp";
                System.IO.File.WriteAllText(tmp, JsonSerializer.Serialize(this));
                System.IO.File.Copy(tmp, File, true);
                System.IO.File.Delete(tmp);
            }
            catch (Exception e) { ServerCore.Log("cannot write " + File + ": " + e.Message); }
        }

        public Account ById(int id) { return accounts.Find(a => a.id == id); }
        public Account ByName(string name) { return accounts.Find(a => a.name == name); }
        public Account ByNickname(string nn) { return accounts.Find(a => a.nn == nn); }

        /// <summary>The session of an account whose chat socket is open (null when offline).</summary>
        public Session Online(int accountId)
        {
            foreach (Session s in Sessions.Values)
                if (s.AccountId == accountId && s.SocketOpen && (s.Polling || (DateTime.UtcNow - s.LastSeen).TotalSeconds < 45)) return s;
            return null;
        }

        /// <summary>Queues an event for the account's open socket (dropped when offline).</summary>
        public void Push(int accountId, Dictionary<string, object> e)
        {
            Session s = Online(accountId);
            if (s == null) return;
            s.Events.Add(e);
            s.Wake();
        }
    }
}
