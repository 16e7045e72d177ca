// Stand-in for the game's HTTP server (not available): an HttpListener on 127.0.0.1 answering the routes that
// BrareRa.HttpHelper, LoginManager, FriendsManager and KFSocketIOManager call, from the accounts it holds and the game
// data of data/*.sql (from which it also builds the PK.db that the game downloads). Requests and answers are AES
// encrypted as the game's BrareRa.AesEncryptor does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GameServerStandIn;

/// <summary>The game server stand-in. The host starts it unless PEEKABOO_SERVER names a running one.</summary>
public static class GameServer
{
    static readonly object startLock = new object();
    static ServerCore core;

    /// <summary>Folder of the game data SQL files (default: PEEKABOO_GAME_DATA, else the data folder found upward from
    /// the working directory, the program's folder or the folder this server was compiled from).</summary>
    public static string DataFolder;

    /// <summary>File where the accounts and the message board are kept between runs (default: PEEKABOO_SERVER_STATE,
    /// else GameServer/state.json under Application.persistentDataPath). Empty string: kept in memory only.</summary>
    public static string StateFile;

    /// <summary>Photon address handed out by /api/server/address (default: PEEKABOO_PHOTON).</summary>
    public static string PhotonAddress;

    /// <summary>Maintenance notice; when set the server reports maintenance (address route) and closed (910, version check).
    /// Default: PEEKABOO_MAINTENANCE.</summary>
    public static string Maintenance = Environment.GetEnvironmentVariable("PEEKABOO_MAINTENANCE");

    /// <summary>Lowest client version that may play (default: PEEKABOO_MIN_VERSION, else 1.0.0); older ones get 506 with
    /// DownloadUrl (default: PEEKABOO_DOWNLOAD_URL, else the new version's package that this server serves at /peekaboo.apk).</summary>
    public static string MinVersion = Environment.GetEnvironmentVariable("PEEKABOO_MIN_VERSION") ?? "1.0.0";
    public static string DownloadUrl = Environment.GetEnvironmentVariable("PEEKABOO_DOWNLOAD_URL");

    /// <summary>The SMS code last sent to a phone (what the player reads on the phone).</summary>
    public static string SmsCode(string phone)
    {
        lock (startLock) return core == null ? null : core.SmsCode(phone);
    }

    /// <summary>Makes the player with the nickname a seasoned one: account level, exp into it and tutorial step (e.g. for the
    /// level-locked friend mode); false when no player has that nickname.</summary>
    public static bool SetLevel(string nickname, int level, int guideStep, int exp = 0)
    {
        return Change(nickname, a => { a.lv = level; a.exp = exp; a.guide = guideStep; });
    }

    /// <summary>Binds the phone to the player with the nickname, as a checked SMS code and /api/player/phone leave it (the
    /// SMS service sends a phone one code a minute: a test that binds in the game first would wait); false when no player
    /// has that nickname.</summary>
    public static bool BindPhone(string nickname, string phone)
    {
        return Change(nickname, a => a.phone = phone);
    }

    /// <summary>Makes the player with the nickname an inside (internal test) account, as the operators flag one (login
    /// answer "inside" 1); false when no player has that nickname.</summary>
    public static bool SetInside(string nickname)
    {
        return Change(nickname, a => a.inside = 1);
    }

    /// <summary>Ends the ladder season for the player with the nickname at the given rank and stars: the next login answer
    /// carries that last-season rank (lldid/lldst) until its reward is claimed, and the new season starts at the first
    /// rank; false when no player has that nickname.</summary>
    public static bool EndSeason(string nickname, int ladderId, int stars)
    {
        return Change(nickname, a => { a.lldid = ladderId; a.lldst = stars; a.ldid = 1; a.ldst = 0; });
    }

    /// <summary>What a paid top-up leaves for the player with the nickname (the pay stand-ins never pay): the top-up count,
    /// the gift role and gift items owned, and shown by the next login's player data; false when no player has that nickname.</summary>
    public static bool TopUp(string nickname, int giftRole, params int[] giftItems)
    {
        return Change(nickname, a =>
        {
            a.pts++;
            if (giftRole > 0) { a.roles[giftRole] = new RoleState(); a.gr.Add(giftRole); }
            foreach (int item in giftItems)
            {
                int n;
                a.knapsack[item] = (a.knapsack.TryGetValue(item, out n) ? n : 0) + 1;
                a.gp.Add(item);
            }
        });
    }

    /// <summary>Makes the server's draws (box contents, lucky wheel, sign-in coins) follow the seed from now on, so that a
    /// test gets the same contents from the same rules each run.</summary>
    public static void Seed(int seed)
    {
        lock (startLock) ServerCore.rng = new Random(seed);
    }

    /// <summary>Puts items into the knapsack of the player with the nickname (e.g. runes, a rename card, small horns: what
    /// a purchase or a box would give); false when no player has that nickname.</summary>
    public static bool Give(string nickname, int item, int count)
    {
        return Change(nickname, a =>
        {
            int n;
            a.knapsack[item] = (a.knapsack.TryGetValue(item, out n) ? n : 0) + count;
        });
    }

    /// <summary>Sets the coins and diamonds of the player with the nickname (what matches, sign-ins or top-ups would have
    /// brought); false when no player has that nickname.</summary>
    public static bool SetWallet(string nickname, int coin, int diamond)
    {
        return Change(nickname, a => { a.coin = coin; a.diamond = diamond; });
    }

    // the test hooks' change of one account, saved; false when no player has that nickname
    static bool Change(string nickname, Action<Account> change)
    {
        lock (startLock)
        {
            if (core == null) return false;
            lock (core.Sync)
            {
                Account a = core.State.ByNickname(nickname);
                if (a == null) return false;
                change(a);
                core.State.Save();
                return true;
            }
        }
    }

    /// <summary>Starts listening on 127.0.0.1 (port 0 = a free port) and returns the base URL ("http://127.0.0.1:port").
    /// A second call returns the running server's URL.</summary>
    public static string Start(int port = 0)
    {
        lock (startLock)
        {
            if (core != null) return core.BaseUrl;
            ServerCore c = new ServerCore();
            c.Start(port);
            core = c;
            // the match results reach the accounts as the game's servers pass them on
            MatchServer.AccountExp = (id, exp, mode, place, kills) => { lock (c.Sync) return c.AddExp(id, exp, mode, place, kills); };
            return core.BaseUrl;
        }
    }

    public static void Stop()
    {
        lock (startLock)
        {
            if (core == null) return;
            core.Stop();
            core = null;
        }
    }

    /// <summary>The base URL, null when stopped.</summary>
    public static string BaseUrl
    {
        get { lock (startLock) return core == null ? null : core.BaseUrl; }
    }

    internal static string ResolveDataFolder()
    {
        if (!string.IsNullOrEmpty(DataFolder)) return DataFolder;
        string env = Environment.GetEnvironmentVariable("PEEKABOO_GAME_DATA");
        if (!string.IsNullOrEmpty(env)) return env;
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, SourceFolder() })
        {
            DirectoryInfo d = new DirectoryInfo(start);
            while (d != null)
            {
                string candidate = Path.Combine(d.FullName, "data");
                if (Directory.Exists(candidate) && Directory.GetFiles(candidate, "*.sql").Length > 0) return candidate;
                d = d.Parent;
            }
        }
        return null;
    }

    // the folder of this file when it was compiled: the data folder of the checkout that built the server
    static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string file = "")
    {
        return string.IsNullOrEmpty(file) ? Directory.GetCurrentDirectory() : Path.GetDirectoryName(file);
    }

    internal static string ResolveStateFile()
    {
        if (StateFile != null) return StateFile;
        string env = Environment.GetEnvironmentVariable("PEEKABOO_SERVER_STATE");
        if (!string.IsNullOrEmpty(env)) return env;
        return Path.Combine(UnityEngine.Application.persistentDataPath, "GameServer", "state.json");
    }
}

namespace GameServerStandIn
{
    /// <summary>The AES of the game's BrareRa.AesEncryptor: AES-128-CBC, PKCS7, UTF-8 key and IV, Base64 text.</summary>
    internal static class Crypto
    {
        const string KeyString = "YOUR_AES_KEY_16B";
        const string IvString = "YOUR_AES_IV_16B_";

        static Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(KeyString);
            aes.IV = Encoding.UTF8.GetBytes(IvString);
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        public static string Encrypt(string text)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                byte[] b = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(t.TransformFinalBlock(b, 0, b.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (Aes aes = Create())
            using (ICryptoTransform t = aes.CreateDecryptor())
            {
                byte[] b = Convert.FromBase64String(text.Trim());
                return Encoding.UTF8.GetString(t.TransformFinalBlock(b, 0, b.Length));
            }
        }
    }

    /// <summary>The parameters of a request (the decrypted JSON object).</summary>
    internal sealed class Req
    {
        readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        public Account Account;     // set when the token is valid
        public string Token;

        public Req(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
                foreach (JsonProperty p in doc.RootElement.EnumerateObject()) values[p.Name] = p.Value.Clone();
            }
        }

        public string Str(string key)
        {
            JsonElement e;
            if (!values.TryGetValue(key, out e)) return null;
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Null: return null;
                default: return e.GetRawText();
            }
        }

        public int Int(string key, int def = 0)
        {
            JsonElement e;
            if (!values.TryGetValue(key, out e)) return def;
            double d;
            if (e.ValueKind == JsonValueKind.Number && e.TryGetDouble(out d)) return (int)d;
            int i;
            if (e.ValueKind == JsonValueKind.String && int.TryParse(e.GetString(), out i)) return i;
            return def;
        }

        public bool Bool(string key)
        {
            JsonElement e;
            return values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.True;
        }
    }

    /// <summary>An answer: {"code": code, "data": {...}}.</summary>
    internal sealed class Res
    {
        public int Code;
        public Dictionary<string, object> Data = new Dictionary<string, object>();

        public Res(int code) { Code = code; }

        public Res Set(string key, object value) { Data[key] = value; return this; }

        public static Res Msg(int code, string msg) { return new Res(code).Set("msg", msg); }
    }

    internal sealed partial class ServerCore
    {
        HttpListener listener;
        volatile bool stopping;
        public string BaseUrl { get; private set; }
        public readonly object Sync = new object();
        public GameTables Tables;
        public State State;

        public void Start(int port)
        {
            Tables = GameTables.Build(GameServer.ResolveDataFolder());
            State = State.Load(GameServer.ResolveStateFile());
            for (int attempt = 0; ; attempt++)
            {
                int p = port == 0 ? FreePort() : port;
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException)
                {
                    l.Close();
                    if (port != 0 || attempt > 10) throw;
                    continue;
                }
                listener = l;
                BaseUrl = "http://127.0.0.1:" + p;
                break;
            }
            Thread t = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServerAccept" };
            t.Start();
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public void Stop()
        {
            stopping = true;
            lock (Sync)
            {
                foreach (Session s in State.Sessions.Values) s.Wake();
            }
            try { listener.Stop(); listener.Close(); } catch { }
        }

        void AcceptLoop()
        {
            while (!stopping)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { if (stopping) return; continue; }
                Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path == "/api/gameplay/sqlite/download")
                {
                    byte[] db = File.ReadAllBytes(Tables.DbFile);
                    ctx.Response.ContentType = "application/octet-stream";
                    ctx.Response.ContentLength64 = db.Length;
                    ctx.Response.OutputStream.Write(db, 0, db.Length);
                    ctx.Response.Close();
                    return;
                }
                if (path == "/peekaboo.apk")
                {
                    // the new version's package (its content does not matter here)
                    Reply(ctx, 200, "PK-apk " + GameServer.MinVersion);
                    return;
                }
                if (path == "/video/team" || path == "/video/hunt")
                {
                    // the rules window's teaching videos (player data "tv" / "hv"): blank placeholders
                    Reply(ctx, 200, "video " + path);
                    return;
                }
                if (path == "/20160715/tfgg.txt")
                {
                    // the maintenance notice the loader shows on 910 (the game's CDN file)
                    Reply(ctx, 200, GameServer.Maintenance ?? string.Empty);
                    return;
                }
                string body;
                using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                Req req;
                try { req = new Req(body.Length == 0 ? "{}" : Crypto.Decrypt(body)); }
                catch (Exception) { Reply(ctx, 400, "bad request"); return; }

                Res res = Dispatch(path, req);
                if (res == null) { Reply(ctx, 404, "no route " + path); return; }
                Dictionary<string, object> answer = new Dictionary<string, object> { { "code", res.Code }, { "data", res.Data } };
                string json = JsonSerializer.Serialize(answer, JsonOptions);
                Reply(ctx, 200, Crypto.Encrypt(json));
            }
            catch (Exception e)
            {
                Log("error: " + e);
                try { Reply(ctx, 500, e.Message); } catch { }
            }
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static string ToJson(object value) { return JsonSerializer.Serialize(value, JsonOptions); }

        static void Reply(HttpListenerContext ctx, int status, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = b.Length;
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }

        internal static void Log(string s)
        {
            if (Environment.GetEnvironmentVariable("PEEKABOO_SERVER_LOG") == "1") Console.Error.WriteLine("[GameServer] " + s);
        }

        internal static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

        /// <summary>Adds a match's exp to the account: each level passed (Level table) pays its coins and diamonds, as the
        /// client's level-up window shows them; the match counts for today's tasks (any match, a single top three, a team
        /// win, hunt kills). Returns the account level and coins (0: no such account).</summary>
        internal int[] AddExp(int id, int exp, string mode, int place, int kills)
        {
            Account a = State.ById(id);
            if (a == null) return new[] { 0, 0 };
            Mission(a, "Mission_Play", 1);
            if (mode == "single" && place <= 3) Mission(a, "Mission_Single", 1);
            if (mode == "team" && place == 1) Mission(a, "Mission_Team", 1);
            if (mode == "hunt") Mission(a, "Mission_Hunt", kills);
            a.exp += exp;
            int need;
            while (Tables.LevelExp.TryGetValue(a.lv, out need) && Tables.LevelExp.ContainsKey(a.lv + 1) && a.exp >= need)
            {
                a.exp -= need;
                a.coin += Tables.LevelRewards[a.lv][0];
                a.diamond += Tables.LevelRewards[a.lv][1];
                a.lv++;
            }
            State.Save();
            return new[] { a.lv, a.coin };
        }
    }
}
