// Starts the game the way a player does: the host program (host/Program.cs) in its own process, fed the typed commands,
// against the game-server stand-ins that this test process runs on loopback (PEEKABOO_SERVER points the host at them).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

public static class GameRun
{
    static readonly object gate = new object();
    static string server;

    /// <summary>The project's folder (the tests' sources sit in its tests/ folder).</summary>
    public static string Root { get { return Path.GetDirectoryName(Path.GetDirectoryName(Source())); } }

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
                    MatchServer.MapFolder = Path.Combine(Root, "data", "maps");
                    MatchServer.Start();
                    GameServer.DataFolder = Path.Combine(Root, "data");
                    GameServer.PhotonAddress = MatchServer.Address;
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

    /// <summary>Runs the host on the device with the commands (then quit) and returns what it printed.</summary>
    public static string Play(string device, params string[] commands)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        psi.WorkingDirectory = Root;
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.RedirectStandardError = true;
        psi.Environment["PEEKABOO_SERVER"] = Server;
        psi.Environment["PEEKABOO_DATA"] = device;
        using (Process p = Process.Start(psi))
        {
            Task<string> err = p.StandardError.ReadToEndAsync();
            Task<string> output = p.StandardOutput.ReadToEndAsync();
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException(string.Join("; ", commands)); }
            return output.Result + err.Result;
        }
    }
}
