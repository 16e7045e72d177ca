// Stand-in for the game's self-hosted Photon LoadBalancing server (not available): a loopback TCP server holding the rooms, started by the host.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PhotonStub;
using PhotonStub.Server;

/// <summary>The match server stand-in. Start it once per process (the host does); two hosts meet when they point at the same port.</summary>
public static class MatchServer
{
    static readonly object startLock = new object();
    static ServerCore core;

    /// <summary>Starts listening on 127.0.0.1 (port 0 = a free port) and returns the port. A second call returns the running server's port.</summary>
    public static int Start(int port = 0)
    {
        lock (startLock)
        {
            if (core != null) return core.Port;
            core = new ServerCore();
            core.Start(port);
            return core.Port;
        }
    }

    /// <summary>Closes every connection and stops listening.</summary>
    public static void Stop()
    {
        lock (startLock)
        {
            if (core == null) return;
            core.Stop();
            core = null;
        }
    }

    /// <summary>The port listened on, 0 when stopped.</summary>
    public static int Port
    {
        get { lock (startLock) { return core == null ? 0 : core.Port; } }
    }

    /// <summary>The address to give the game (Utils.PHOTON_ADRESS): "127.0.0.1:port".</summary>
    public static string Address
    {
        get { return "127.0.0.1:" + Port; }
    }

    /// <summary>Seconds a random room waits for more humans before AI players fill it; below 0 (default) the mode's WaitngTime of the game data.</summary>
    public static float MatchWaitSeconds = -1f;

    /// <summary>Speed of the match clocks (ghost hp loss, respawns, game time); 1 = real time. For tests.</summary>
    public static float GameSpeed = 1f;

    /// <summary>Passes a human's match result to the account (player id, exp, mode "single" / "team" / "hunt", place, kills)
    /// and returns the account's level and coins after it; set by the game server stand-in when it runs in this process (null:
    /// the results carry the level the player joined with).</summary>
    public static Func<int, int, string, int, int, int[]> AccountExp;

    /// <summary>Folder of the map files (default: PEEKABOO_MAPS, else data/maps found upward from the working directory).</summary>
    public static string MapFolder;

    /// <summary>Folder of the game data SQL files (default: the parent of the map folder).</summary>
    public static string DataFolder;

    internal static string DataFolderResolved(MapStore maps)
    {
        if (!string.IsNullOrEmpty(DataFolder)) return DataFolder;
        string m = maps.Folder;
        return m == null ? null : System.IO.Path.GetDirectoryName(m.TrimEnd('/', '\\'));
    }

    /// <summary>The room of a match in progress that the player (Photon user id = player id) dropped out of and may still
    /// rejoin (PlayerTtl not run out), else "" (the game server's "dc" of the player data).</summary>
    public static string RoomToRejoin(string userId)
    {
        ServerCore c;
        lock (startLock) { c = core; }
        return c == null ? string.Empty : c.RoomToRejoin(userId);
    }

    /// <summary>Closes the player's connections from the server side (a network failure, the server dropping the client).</summary>
    public static void Drop(string userId)
    {
        ServerCore c;
        lock (startLock) { c = core; }
        if (c != null) c.Drop(userId);
    }

    /// <summary>Takes hp from the named player in a match in progress, as a hit would (for tests: knock down, die); false if not found.</summary>
    public static bool Hurt(string nickname, float hp)
    {
        ServerCore c;
        lock (startLock) { c = core; }
        return c != null && c.Hurt(nickname, hp);
    }

    /// <summary>The names of the open rooms with their player counts (for the host's show and for tests).</summary>
    public static List<string> DescribeRooms()
    {
        ServerCore c;
        lock (startLock) { c = core; }
        return c == null ? new List<string>() : c.DescribeRooms();
    }
}

namespace PhotonStub.Server
{
    /// <summary>One client connection.</summary>
    internal sealed class Peer
    {
        public int Id;
        public string UserId = string.Empty;
        public TcpClient Client;
        public NetworkStream Stream;
        public Room Room;
        public Actor Actor;
        public volatile bool Closed;

        public void Send(Message msg)
        {
            if (Closed) return;
            try
            {
                Wire.Send(Stream, msg);
            }
            catch (Exception)
            {
                Closed = true;
                try { Client.Close(); } catch { }
            }
        }
    }

    internal sealed partial class ServerCore
    {
        public readonly object Sync = new object();
        TcpListener listener;
        Thread acceptThread;
        Timer timer;
        int nextPeerId;
        volatile bool stopping;
        readonly List<Peer> peers = new List<Peer>();
        public readonly Dictionary<string, Room> Rooms = new Dictionary<string, Room>();
        public readonly MapStore Maps = new MapStore();
        public readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        public readonly Random Rng = new Random();

        public int Port { get; private set; }

        public float Now { get { return (float)Clock.Elapsed.TotalSeconds; } }

        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "MatchServerAccept" };
            acceptThread.Start();
            timer = new Timer(_ => Tick(), null, 100, 100);
        }

        public void Stop()
        {
            stopping = true;
            try { timer.Dispose(); } catch { }
            try { listener.Stop(); } catch { }
            lock (Sync)
            {
                foreach (Peer p in peers.ToArray())
                {
                    p.Closed = true;
                    try { p.Client.Close(); } catch { }
                }
                peers.Clear();
                Rooms.Clear();
            }
        }

        void AcceptLoop()
        {
            while (!stopping)
            {
                TcpClient c;
                try
                {
                    c = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    if (stopping) return;
                    continue;
                }
                c.NoDelay = true;
                Peer p = new Peer { Client = c, Stream = c.GetStream() };
                lock (Sync)
                {
                    p.Id = ++nextPeerId;
                    peers.Add(p);
                }
                Thread t = new Thread(() => ReadLoop(p)) { IsBackground = true, Name = "MatchServerPeer" + p.Id };
                t.Start();
            }
        }

        void ReadLoop(Peer p)
        {
            try
            {
                while (!p.Closed)
                {
                    Message msg = Wire.Receive(p.Stream);
                    if (msg == null) break;
                    lock (Sync)
                    {
                        try
                        {
                            Handle(p, msg);
                        }
                        catch (Exception e)
                        {
                            Log("error on op " + msg.Code + " from peer " + p.Id + ": " + e);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (Sync)
            {
                p.Closed = true;
                try { p.Client.Close(); } catch { }
                peers.Remove(p);
                if (p.Room != null) LeaveRoom(p, p.Room.PlayerTtl != 0, false);
            }
        }

        void Tick()
        {
            if (stopping) return;
            lock (Sync)
            {
                float now = Now;
                foreach (Room r in new List<Room>(Rooms.Values))
                {
                    try
                    {
                        r.Tick(now);
                    }
                    catch (Exception e)
                    {
                        Log("error in room " + r.Name + ": " + e);
                    }
                }
            }
        }

        public static void Log(string s)
        {
            Console.Error.WriteLine("[MatchServer] " + s);
        }

        public List<string> DescribeRooms()
        {
            lock (Sync)
            {
                List<string> list = new List<string>();
                foreach (Room r in Rooms.Values) list.Add(r.Describe());
                return list;
            }
        }

        public bool Hurt(string nickname, float hp)
        {
            lock (Sync)
            {
                foreach (Room r in Rooms.Values) if (r.Plugin != null && r.Plugin.Hurt(nickname, hp)) return true;
                return false;
            }
        }

        public string RoomToRejoin(string userId)
        {
            lock (Sync)
            {
                foreach (Room r in Rooms.Values)
                {
                    if (r.Plugin != null && r.Plugin.State != MatchState.Waiting && r.Plugin.State != MatchState.Over
                        && r.Actors.Exists(a => a.Inactive && a.UserId == userId)) return r.Name;
                }
                return string.Empty;
            }
        }

        public void Drop(string userId)
        {
            lock (Sync)
            {
                foreach (Peer p in peers.ToArray())
                {
                    if (p.UserId != userId) continue;
                    p.Closed = true;
                    try { p.Client.Close(); } catch { }
                }
            }
        }

        int CountPeers(bool inRooms)
        {
            int n = 0;
            foreach (Peer p in peers) if ((p.Room != null) == inRooms) n++;
            return n;
        }
    }
}
