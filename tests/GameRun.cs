// Starts the game the way a player does: the host program (host/Program.cs) in its own process, fed the typed commands,
// against the game-server stand-ins that this test process runs on loopback (PEEKABOO_SERVER points the host at them).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

public static class GameRun
{
    /// <summary>
    /// xUnit runs test classes in parallel; the lock makes the servers start only once for all of
    /// them.
    /// </summary>
    static readonly object gate = new object();
    static string server;

    /// <summary>The project's folder (the tests' sources sit in its tests/ folder).</summary>
    public static string Root { get { return Path.GetDirectoryName(Path.GetDirectoryName(Source())); } }

    /// <summary>
    /// The compiler fills in this file's path at build time. For example,
    /// ".../proj/tests/GameRun.cs" gives a Root of ".../proj".
    /// </summary>
    static string Source([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return file; }

    /// <summary>The game server stand-in shared by every host the tests start.</summary>
    public static string Server
    {
        get
        {
            lock (gate)
            {
                if (server == null)
                {
                    // The match server starts first because the game server is given its address.
                    MatchServer.MapFolder = Path.Combine(Root, "data", "maps");
                    MatchServer.Start();
                    GameServer.DataFolder = Path.Combine(Root, "data");
                    GameServer.StateFile = ""; // accounts in memory: each test run starts with none
                    GameServer.PhotonAddress = MatchServer.Address;
                    // A non-null server marks the start as done. If a start throws, server stays
                    // null and the next access runs the whole start again.
                    server = GameServer.Start();
                }
                return server;
            }
        }
    }

    /// <summary>A new player's device: an empty data folder (PlayerPrefs, PK.db).</summary>
    public static string NewDevice()
    {
        string dir = Path.Combine(Path.GetTempPath(), "peekaboo-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Commands joined in order: each part is a command or an array of them.</summary>
    public static string[] Cmds(params object[] parts)
    {
        // For example, Cmds(Relogin, "wait 1") gives Relogin's three commands, then "wait 1". A
        // part of any other type throws InvalidCastException at the cast.
        return parts.SelectMany(p => p is string[] ? (string[])p : new[] { (string)p }).ToArray();
    }

    /// <summary>A new guest from the start through the nickname window into the lobby, under the tutorial's first dialog.</summary>
    public static string[] Guest(string nick)
    {
        return new[] { "wait 20", "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist", "wait 5",
            "type UI/UIRootFront/NickNamePanel/NickName/InputField-NickName " + nick, "click UI/UIRootFront/NickNamePanel/NickName/Button-Sure", "wait 5" };
    }

    /// <summary>A new guest into the lobby, past the tutorial's first dialog.</summary>
    public static string[] ToLobby(string nick)
    {
        return Cmds(Guest(nick), "click UI/UIRootFront/Guidancedialog1Panel/Guidancedialog1", "wait 1");
    }

    /// <summary>The next start of the game on the player's device: automatic login into the lobby.</summary>
    public static readonly string[] Relogin = { "wait 20", "click UI/UIRootFront/LoginAutoPanel/LoginAuto/Button-Login", "wait 5" };

    /// <summary>A returning player's login, then a team match from the lobby (the first click shows the team rules, whose
    /// start button matches).</summary>
    public static readonly string[] ReloginTeamMatch = Cmds(Relogin, "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Team", "wait 3",
        "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 25");

    /// <summary>A returning player's login, then a single match from the lobby (the announcement still above it).</summary>
    public static readonly string[] ReloginSingleMatch = Cmds(Relogin, "click UI/UIRootBack/MainInterfacePanel/MainInterface/Button-Single", "wait 1",
        "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 20");

    /// <summary>A new guest's device, the player then raised on the server to the level (exp into it) with the tutorial
    /// done; the next run on the device logs in with Relogin.</summary>
    public static string Seasoned(string nick, int level, int exp = 0)
    {
        string device = NewDevice();
        Play(device, Guest(nick));
        // SetLevel comes after Guest, once the player exists on the server; false means there is
        // no player with that nickname.
        if (!GameServer.SetLevel(nick, level, 9, exp)) throw new InvalidOperationException("no player " + nick);
        return device;
    }

    /// <summary>The match server address the hosts are given (null: the test process's match server).</summary>
    public static string PhotonAddress;

    /// <summary>Runs the host on the device with the commands (then quit) and returns what it printed.</summary>
    public static string Play(string device, params string[] commands)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        psi.WorkingDirectory = Root;
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.RedirectStandardError = true;
        psi.Environment["PEEKABOO_SERVER"] = Server;
        psi.Environment["PEEKABOO_PHOTON"] = PhotonAddress ?? MatchServer.Address;
        psi.Environment["PEEKABOO_DATA"] = device;
        using (Process p = Process.Start(psi))
        {
            // Both streams are drained before any input is written; otherwise a full pipe could
            // stall the host while the test waits on it.
            Task<string> err = p.StandardError.ReadToEndAsync();
            Task<string> output = p.StandardOutput.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            // Closing input after "quit" gives the host end of input.
            p.StandardInput.Close();
            // 180000 ms is three minutes; on timeout the host and its child processes are killed.
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException(string.Join("; ", commands)); }
            // Standard output comes first, then standard error; the two are not interleaved in
            // time.
            return output.Result + err.Result;
        }
    }

    /// <summary>Starts the host on the device and keeps it running (for two players at once); see LiveHost. stillAi: the AI
    /// players have no behavior trees (an empty aitrees folder) and stand still, for the walks to items or players that a
    /// moving AI player would take first.</summary>
    public static LiveHost Start(string device, bool stillAi = false)
    {
        return new LiveHost(device, stillAi);
    }
}

/// <summary>A host process that stays up: commands are sent a batch at a time, the frame loop runs in real time between.</summary>
public sealed class LiveHost : IDisposable
{
    readonly Process p;
    readonly System.Text.StringBuilder output = new System.Text.StringBuilder();
    int read, marks;

    public LiveHost(string device, bool stillAi = false)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        psi.WorkingDirectory = GameRun.Root;
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.RedirectStandardError = true;
        psi.Environment["PEEKABOO_SERVER"] = GameRun.Server;
        psi.Environment["PEEKABOO_PHOTON"] = MatchServer.Address;
        psi.Environment["PEEKABOO_DATA"] = device;
        // Points the game data at device/game, with an empty aitrees folder in it; for example
        // "/tmp/peekaboo-test-x/game".
        if (stillAi) psi.Environment["PEEKABOO_GAME_DATA"] = Directory.CreateDirectory(Path.Combine(device, "game", "aitrees")).Parent.FullName;
        p = new Process { StartInfo = psi };
        // Handlers run on pool threads, so every append happens under the lock; null Data marks
        // the end of a stream.
        p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        p.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
        p.Start();
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
    }

    /// <summary>Everything the host printed so far.</summary>
    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>Runs the commands and returns what the host printed since the last Send, once it has run them all.</summary>
    public string Send(params string[] commands)
    {
        // Showing an object that doesn't exist makes the host print this text. The count rises
        // with each Send, so the third Send waits for "no object at 'sync-3'" and an older mark
        // can't match.
        string mark = "no object at 'sync-" + (++marks) + "'";
        foreach (string c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.WriteLine("show sync-" + marks);
        p.StandardInput.Flush();
        if (!WaitFor(mark, 180)) throw new TimeoutException(string.Join("; ", commands));
        lock (output)
        {
            string all = output.ToString();
            // read is where the last mark ended; the text from there up to the new mark is this
            // batch's output.
            string since = all.Substring(read, all.IndexOf(mark, read) - read);
            read = all.IndexOf(mark, read) + mark.Length;   // what came after the mark is for the next Send or WaitFor
            return since;
        }
    }

    /// <summary>Waits (real time) until the host has printed the text after the last Send.</summary>
    public bool WaitFor(string text, int seconds = 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            // Searches from read without moving it, so the text still turns up in the next Send's
            // return.
            lock (output) if (output.ToString().IndexOf(text, read, StringComparison.Ordinal) >= 0) return true;
            // A host that has exited can print nothing more, so the wait ends early.
            if (p.HasExited) return false;
            System.Threading.Thread.Sleep(50);
        }
        return false;
    }

    public void Dispose()
    {
        // Exceptions are swallowed because writing to a host that has already exited throws;
        // p.Dispose still runs afterwards.
        try
        {
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            if (!p.WaitForExit(10000)) p.Kill(true);
        }
        catch (Exception) { }
        p.Dispose();
    }
}
