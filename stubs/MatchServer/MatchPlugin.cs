// Stand-in for the game's Photon server plugin ("Photon_Event_autoHost", C++, not available): answers the GameAction events of PhotonNetworkManager with the event codes PhotonNetworkManagerPunBehaviour.OnEvent handles, from the map data and what the clients sent.
using System;
using System.Collections.Generic;
using System.Linq;
using PhotonStub;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace PhotonStub.Server
{
    /// <summary>The GameAction codes (src/GameAction.cs) the clients raise.</summary>
    internal static class GA
    {
        public const byte PursuerCantchLamster = 60, AngelCatchLamster = 61, TriggerProp = 62, PursuerCatchPursuer = 63, JoinRoom = 64, EatPower = 65,
            ContactProp = 66, LeaveProp = 67, ContactLightn = 68, LeaveLightn = 69, ContactGhost = 70, ContactAngel = 71, LeavetAngel = 72, LeavetGhost = 73,
            ContactEmpir = 74, LeavetEmpir = 75, InHidePlayer = 76, OutHidePlayer = 77, UseProp = 78, TrampleProp = 79, LoadingFinish = 80, OnGame = 81,
            FriendsSingleStart = 82, FriendsTeamStart = 83, FriendsHuntStart = 84, ChangePlayerTeam = 85, TriggerDeathTombstone = 86, LeaveDeathTombstone = 87,
            PauseArtifact = 88, ResetArtifact = 89, HuntResume = 90, HuntSettle = 91, UseResurrectionCard = 92, RemoveAISuccess = 93, PlayerStartSpeak = 94,
            SpeedUp = 95, PlayerStopSpeedUp = 96, UpdateProp = 97, HEARTBEATEVENT = 98, MasterChangeCheckAI = 99, PlayerDataReceiver = 100;
        public const byte First = 60, Last = 100;
    }

    /// <summary>The event codes PhotonNetworkManagerPunBehaviour.OnEvent handles.</summary>
    internal static class EV
    {
        public const byte Players = 10, HpUpdate = 102, PowerEaten = 103, PropEaten = 104, Caught = 105, CreatePower = 106, CreateProp = 107, MapData = 101,
            AIList = 110, Start = 111, PropUsed = 112, SingleResult = 113, Factions = 114, GameOver = 115, Revived = 116, LightnEaten = 117, CreateLightn = 118,
            LightnCountdown = 119, TeamResult = 120, GhostBumped = 121, HuntRanking = 131, RemoveAI = 133, MatchingList = 135, HuntTime = 138,
            CreateGhost = 139, GhostEaten = 141, FactionChange = 143, HuntLevel = 144, HuntKill = 145, HuntResult = 146, TrapTriggered = 154,
            Speaker = 155, SpeedUpOn = 157, SpeedUpOff = 158, ReconnectOver = 159, OpenBoxFailed = 160, CanOpenProp = 162, CanOpenLightn = 163,
            CanOpenAngel = 164, CanOpenGhost = 165, LeftProp = 167, LeftLightn = 168, LeftAngel = 169, LeftGhost = 170;
    }

    internal enum MatchState { Waiting, Loading, Playing, Over }

    internal sealed class MatchPlayer
    {
        public int PhotonId;
        public bool IsAI;
        public Actor Actor;
        public int PlayerId, RoleId, Level, RoleLevel, LadderId, LadderStars, Team;
        public int[] Skills = new int[3];
        public string Country = string.Empty, Region = string.Empty, Name = string.Empty;
        public int Faction = 1;
        public float Hp;
        public bool Alive = true;
        public int Rank;
        public float DiedAt;
        public int LoadingStep;
        public bool Sent101, Sent10, Sent110, Finished, Started;
        // statistics of the results
        public int Reviver;
        public int Coins, PropsEaten, PropsUsed, FlashEaten, PowerNum, Revives, Deaths, BeGhostTimes, Kills, GhostMarks;
        public float ImmuneUntil;
        public int HuntLevel = 1, HuntExp;  // the level and exp inside a hunt match
        public int GuideStep;               // the tutorial's step (9 and on: the guide is done)
        public bool Credited;               // the match exp has reached the account
    }

    /// <summary>A map item the server keeps: a prop box, a power, a lightning, a ghost or angel mark.</summary>
    internal sealed class Item
    {
        public Cell Cell;
        public int Value;          // prop type, 1 = present for the others
        public bool Present;
        public int Opener;         // photon id opening it, 0 = none
        public float OpenDoneAt;
        public float RespawnAt = -1;
    }

    internal sealed partial class MatchPlugin
    {
        readonly Room room;
        ServerCore Core { get { return room.Core; } }
        public MatchState State = MatchState.Waiting;
        public int Mode;
        Rules rules;
        MapInfo map;
        string mapName;
        readonly List<MatchPlayer> players = new List<MatchPlayer>();
        float createdAt, loadingSince = -1, playingSince = -1, lastSecond;
        int nextAiNr;
        readonly Dictionary<Cell, Item> props = new Dictionary<Cell, Item>();
        readonly Dictionary<Cell, Item> powers = new Dictionary<Cell, Item>();
        readonly Dictionary<Cell, Item> lightns = new Dictionary<Cell, Item>();
        readonly Dictionary<Cell, Item> ghosts = new Dictionary<Cell, Item>();
        readonly Dictionary<Cell, Item> angels = new Dictionary<Cell, Item>();
        readonly Dictionary<Cell, Item> empirs = new Dictionary<Cell, Item>();

        // the items whose opening bar ran its time, taken (gone until respawnSeconds later), each with its opener
        static List<(Item item, int who)> Taken(Dictionary<Cell, Item> items, float now, float respawnSeconds)
        {
            List<(Item item, int who)> done = items.Values.Where(i => i.Opener != 0 && now >= i.OpenDoneAt).Select(i => (i, i.Opener)).ToList();
            foreach ((Item i, int who) in done)
            {
                i.Opener = 0;
                i.Present = false;
                i.RespawnAt = now + Math.Max(1f, respawnSeconds);
            }
            return done;
        }

        // the items whose respawn time has come, present again
        static List<Item> Respawn(Dictionary<Cell, Item> items, float now)
        {
            List<Item> due = items.Values.Where(i => !i.Present && i.RespawnAt >= 0 && now >= i.RespawnAt).ToList();
            foreach (Item i in due)
            {
                i.RespawnAt = -1;
                i.Present = true;
            }
            return due;
        }
        readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        readonly int[] teamFlash = new int[3];
        int deadCount;
        readonly Stack<MatchPlayer> removedAIs = new Stack<MatchPlayer>();
        bool firstBlood;

        static readonly string[] AiNames = { "小明", "阿狸", "Tom", "豆豆", "Lucky", "小鱼", "Mia", "胖虎", "Kiko", "阿飞", "Leo", "糖糖", "Nana", "大熊", "Coco" };
        static readonly string[] AiRegions = { "北京", "上海", "广东", "四川", "浙江", "江苏", "湖北" };

        public MatchPlugin(Room room)
        {
            this.room = room;
            createdAt = Now;
        }

        float Now { get { return Core.Now * Math.Max(0.01f, MatchServer.GameSpeed); } }

        bool IsTeam { get { return Mode == 2 || Mode == 7; } }
        bool IsHunt { get { return Mode == 5 || Mode == 8; } }
        bool IsFriend { get { return Mode == 6 || Mode == 7 || Mode == 8; } }
        bool IsSingle { get { return Mode == 1 || Mode == 6 || Mode == 4; } }

        public string Describe()
        {
            return "match[mode " + Mode + ", " + State + ", map " + (mapName ?? "-") + ", players " + string.Join(",", players.Select(p => p.PhotonId + (p.IsAI ? "ai" : "") + "/f" + p.Faction + "/hp" + (int)p.Hp + (p.Alive ? "" : "/dead"))) + "]";
        }

        MatchPlayer Find(int photonId) { return players.FirstOrDefault(p => p.PhotonId == photonId); }
        IEnumerable<MatchPlayer> Humans { get { return players.Where(p => !p.IsAI); } }
        IEnumerable<MatchPlayer> ActiveHumans { get { return Humans.Where(p => p.Actor != null && !p.Actor.Inactive); } }
        IEnumerable<Actor> StartedActors { get { return ActiveHumans.Where(p => p.Started).Select(p => p.Actor); } }

        void Send(byte code, object payload, IEnumerable<Actor> targets = null) { room.ServerEvent(code, payload, targets); }
        void SendTo(MatchPlayer p, byte code, object payload) { if (p != null && p.Actor != null && !p.Actor.Inactive) room.ServerEvent(code, payload, new[] { p.Actor }); }
        void After(float seconds, Action a) { timers.Add(new KeyValuePair<float, Action>(Now + seconds, a)); }

        // ---------------------------------------------------------------- room hooks

        public bool AcceptsJoin()
        {
            return State == MatchState.Waiting || (IsHunt && State != MatchState.Over);
        }

        public void OnJoined(Actor a, bool rejoin)
        {
            MatchPlayer p = Humans.FirstOrDefault(x => x.Actor == a || (x.Actor != null && x.Actor.Nr == a.Nr));
            if (p != null) { p.Actor = a; p.Started = false; p.Sent101 = p.Sent10 = p.Sent110 = p.Finished = false; p.LoadingStep = 0; }
        }

        public void OnInactive(Actor a)
        {
        }

        public void OnActorRemoved(Actor a)
        {
            MatchPlayer p = Humans.FirstOrDefault(x => x.Actor == a);
            if (p == null) return;
            if (State == MatchState.Waiting)
            {
                players.Remove(p);
                if (!IsFriend) SendMatchingList(room.Active); // a friend room has no matching list (its seats follow the room)
                return;
            }
            p.Actor = null;
            if (State == MatchState.Playing && p.Alive && IsSingle) Die(p);
            if (State == MatchState.Playing && IsHunt && removedAIs.Count > 0)
            {
                // a human left the hunt: the AI it replaced comes back (event 134: the master re-adds the AIs of its list)
                players.Add(removedAIs.Pop());
                Send(134, new object[] { p.PhotonId }, StartedActors);
            }
            if (!ActiveHumans.Any() && State != MatchState.Over) State = MatchState.Over;
        }

        public void OnRoomClosed() { }

        /// <summary>Loading steps come as the player property "playerInGameLoadingStep": each step gets its answer.</summary>
        public void OnPlayerProps(Actor a, Hashtable props)
        {
            object step;
            if (!props.TryGetValue("playerInGameLoadingStep", out step) || !(step is int)) return;
            MatchPlayer p = Humans.FirstOrDefault(x => x.Actor == a);
            if (p == null) return;
            p.LoadingStep = Math.Max(p.LoadingStep, (int)step);
            AnswerLoading(p);
        }

        void AnswerLoading(MatchPlayer p)
        {
            if (State == MatchState.Waiting || State == MatchState.Over || map == null) return;
            if (p.LoadingStep >= 1 && !p.Sent101) { p.Sent101 = true; SendTo(p, EV.MapData, MapPayload()); }
            if (p.LoadingStep >= 2 && !p.Sent10) { p.Sent10 = true; SendTo(p, EV.Players, PlayersPayload(false)); }
            if (p.LoadingStep >= 3 && !p.Sent110) { p.Sent110 = true; SendTo(p, EV.AIList, AIPayload()); }
        }

        /// <summary>GameAction events: answered here and not passed on to the other clients.</summary>
        public bool OnRaiseEvent(Actor sender, byte code, object content)
        {
            if (code < GA.First || code > GA.Last) return false;
            object[] c = content as object[] ?? new object[0];
            if (code != GA.JoinRoom) EnsureMode(0);
            MatchPlayer self = Humans.FirstOrDefault(x => x.Actor == sender);
            switch (code)
            {
                case GA.JoinRoom: OnJoinRoom(sender, c); break;
                case GA.LoadingFinish: OnLoadingFinish(self); break;
                case GA.OnGame: OnGame(self, c); break;
                case GA.FriendsSingleStart:
                case GA.FriendsTeamStart:
                case GA.FriendsHuntStart:
                    if (sender.Nr == room.MasterNr && State == MatchState.Waiting) StartMatch(c.Length > 0 ? c[0] as string : null);
                    break;
                case GA.EatPower: OnEatPower(Int(c, 0), Int(c, 1), Int(c, 3)); break;
                case GA.ContactProp: OnContact(props, Int(c, 0), Int(c, 1), Int(c, 3), EV.CanOpenProp, rules["OpenBoxTime"]); break;
                case GA.LeaveProp: OnLeave(props, Int(c, 1), Int(c, 2), Int(c, 0), EV.LeftProp); break;
                case GA.ContactLightn: OnContact(lightns, Int(c, 0), Int(c, 1), Int(c, 3), EV.CanOpenLightn, rules["OpenLightingTime"]); break;
                case GA.LeaveLightn: OnLeave(lightns, Int(c, 1), Int(c, 2), Int(c, 0), EV.LeftLightn); break;
                case GA.ContactGhost: OnContact(ghosts, Int(c, 0), Int(c, 1), Int(c, 3), EV.CanOpenGhost, rules["GetDemonMarkTime"]); break;
                case GA.LeavetGhost: OnLeave(ghosts, Int(c, 1), Int(c, 2), Int(c, 0), EV.LeftGhost); break;
                case GA.ContactAngel: OnContact(angels, Int(c, 0), Int(c, 1), Int(c, 3), EV.CanOpenAngel, rules["GetDemonMarkTime"]); break;
                case GA.LeavetAngel: OnLeave(angels, Int(c, 1), Int(c, 2), Int(c, 0), EV.LeftAngel); break;
                // exp potions: the opening bar is local on every client (no answer), leaving sends only [player]
                case GA.ContactEmpir: OnContact(empirs, Int(c, 0), Int(c, 1), Int(c, 3), 0, rules["GetExpPotionTime"]); break;
                case GA.LeavetEmpir: foreach (Item i in empirs.Values.Where(i => i.Opener == Int(c, 0))) i.Opener = 0; break;
                case GA.PursuerCantchLamster: OnCatch(Int(c, 1), Int(c, 0)); break;
                case GA.AngelCatchLamster: OnAngelCatch(Int(c, 1), Int(c, 0)); break;
                case GA.PursuerCatchPursuer: Send(EV.GhostBumped, new object[] { Int(c, 0), Int(c, 1) }, StartedActors); break;
                case GA.UseProp: OnUseProp(Int(c, 0), Int(c, 1)); break;
                case GA.TriggerProp: Send(EV.TrapTriggered, new object[] { Int(c, 0), Int(c, 1) }, StartedActors); break;
                case GA.TrampleProp: OnTrample(Int(c, 0), Int(c, 1)); break;
                case GA.SpeedUp: Send(EV.SpeedUpOn, new object[] { Int(c, 0) }, StartedActors.Where(a => a != sender)); break;
                case GA.PlayerStopSpeedUp: Send(EV.SpeedUpOff, new object[] { Int(c, 0) }, StartedActors.Where(a => a != sender)); break;
                case GA.PlayerStartSpeak: Send(EV.Speaker, new object[] { c.Length > 0 ? c[0] as string ?? string.Empty : string.Empty }, room.Active.Where(a => a != sender)); break;
                case GA.TriggerDeathTombstone: OnTombstone(Int(c, 0), Int(c, 1), true); break;
                case GA.LeaveDeathTombstone: OnTombstone(Int(c, 0), Int(c, 1), false); break;
                case GA.HuntResume: OnRevive(Int(c, 0), false); break;
                case GA.UseResurrectionCard: OnRevive(Int(c, 0), true); break;
                case GA.RemoveAISuccess: break;
                case GA.UpdateProp: if (IsHunt && State == MatchState.Playing) SendTo(self, 148, MapPayload()); break;
                case GA.ChangePlayerTeam: OnChangeTeam(Int(c, 0), Int(c, 1)); break;
                case GA.HuntSettle: if (IsHunt && self != null) SendTo(self, 147, new object[] { ResultRowHunt(self) }); break;
                // heartbeat, hide, artifact, AI check and debug data need no answer
            }
            return true;
        }

        static int Int(object[] c, int i)
        {
            if (i >= c.Length || c[i] == null) return 0;
            return Convert.ToInt32(c[i]);
        }

        // ---------------------------------------------------------------- matching

        void OnJoinRoom(Actor a, object[] c)
        {
            EnsureMode(Int(c, 1));
            MatchPlayer p = Humans.FirstOrDefault(x => x.Actor == a || (x.Actor == null && x.PlayerId == Int(c, 0)));
            bool rejoin = p != null;
            if (p == null)
            {
                p = new MatchPlayer { PhotonId = a.Nr };
                players.Add(p);
            }
            p.Actor = a;
            p.PlayerId = Int(c, 0);
            p.Country = c.Length > 2 ? c[2] as string ?? string.Empty : string.Empty;
            p.Region = c.Length > 3 ? c[3] as string ?? string.Empty : string.Empty;
            p.Name = c.Length > 4 ? c[4] as string ?? string.Empty : string.Empty;
            p.RoleId = Int(c, 5);
            if (State == MatchState.Waiting) p.Team = Int(c, 6);
            p.Level = Int(c, 7);
            p.Skills = new[] { Int(c, 10), Int(c, 11), Int(c, 12) };
            p.RoleLevel = Int(c, 13);
            p.LadderId = Int(c, 14);
            p.LadderStars = Int(c, 15);
            p.GuideStep = Int(c, 16);
            if (!rejoin) p.Hp = rules["MaxHp"];

            // the hunt friend room waits for its host's start (FriendsHuntStart)
            if (IsHunt && !(IsFriend && State == MatchState.Waiting))
            {
                if (State == MatchState.Waiting) StartMatch(null);
                else if (!rejoin && State != MatchState.Over)
                {
                    // a human takes the place of an AI
                    MatchPlayer ai = players.LastOrDefault(x => x.IsAI);
                    if (ai != null) { players.Remove(ai); removedAIs.Push(ai); Send(EV.RemoveAI, new object[] { ai.PhotonId }, StartedActors); }
                }
                SendMatchingList(new[] { a });
            }
            else if (State == MatchState.Waiting)
            {
                if (!IsFriend) SendMatchingList(room.Active);
                if (Mode == 4) StartMatch(null);
            }
            else
            {
                AnswerLoading(p);
            }
        }

        /// <summary>The mode: the room's lobby property "kgmode", else the one the JoinRoom event names (the tutorial's room has none).</summary>
        void EnsureMode(int joinMode)
        {
            if (Mode == 0)
            {
                object kg = room.Props["kgmode"];
                Mode = kg != null ? Convert.ToInt32(kg) : joinMode;
            }
            if (rules == null) rules = Rules.For(Mode, MatchServer.DataFolderResolved(Core.Maps));
        }

        void SendMatchingList(IEnumerable<Actor> to)
        {
            Send(EV.MatchingList, new object[] { FactionDict(), MatchingInfoDict(), TeamDict() }, to);
        }

        Dictionary<int, int> FactionDict() { return players.ToDictionary(p => p.PhotonId, p => p.Faction); }
        Dictionary<int, int> TeamDict() { return players.ToDictionary(p => p.PhotonId, p => p.Team); }

        /// <summary>Event 135's player rows (AddMatchingPlayerMessage: 6 level, 7-9 skills, 11 ladder id, 12 stars).</summary>
        Dictionary<int, object[]> MatchingInfoDict()
        {
            Dictionary<int, object[]> d = new Dictionary<int, object[]>();
            foreach (MatchPlayer p in players)
                d[p.PhotonId] = new object[] { p.Country, p.Region, p.Name, S(p.PlayerId), S(p.RoleId), S(p.PhotonId), S(p.Level), S(p.Skills[0]), S(p.Skills[1]), S(p.Skills[2]), S(p.RoleLevel), S(p.LadderId), S(p.LadderStars) };
            return d;
        }

        /// <summary>Event 10's player rows (loadPlayer: 6-8 skills, 9 role level, 10 ladder id, 11 stars, 12-14 outfit).</summary>
        Dictionary<int, object[]> PlayerInfoDict()
        {
            Dictionary<int, object[]> d = new Dictionary<int, object[]>();
            foreach (MatchPlayer p in players)
                d[p.PhotonId] = new object[] { p.Country, p.Region, p.Name, S(p.PlayerId), S(p.RoleId), S(p.PhotonId), S(p.Skills[0]), S(p.Skills[1]), S(p.Skills[2]), S(p.RoleLevel), S(p.LadderId), S(p.LadderStars), "0", "0", "0" };
            return d;
        }

        static string S(int v) { return v.ToString(System.Globalization.CultureInfo.InvariantCulture); }

        public void Tick(float realNow)
        {
            float now = Now;
            foreach (KeyValuePair<float, Action> t in timers.Where(t => t.Key <= now).ToList())
            {
                timers.Remove(t);
                if (State != MatchState.Over) t.Value();
            }
            switch (State)
            {
                case MatchState.Waiting:
                    if (!IsFriend && Mode != 0 && !IsHunt && Humans.Any())
                    {
                        int max = room.MaxPlayers > 0 ? room.MaxPlayers : (int)rules["PlayerNum"];
                        float wait = MatchServer.MatchWaitSeconds >= 0 ? MatchServer.MatchWaitSeconds : rules["WaitngTime"];
                        if (Humans.Count() >= max || now - createdAt >= wait) StartMatch(null);
                    }
                    break;
                case MatchState.Loading:
                    if (loadingSince >= 0 && Humans.Any(p => p.Finished) && now - loadingSince > 30f) StartPlaying();
                    break;
                case MatchState.Playing:
                    if (now - lastSecond >= 1f)
                    {
                        lastSecond = now;
                        EverySecond(now);
                    }
                    CheckItems(now);
                    CheckEmpirs(now);
                    break;
            }
        }

        /// <summary>The match begins loading: map, AI players up to the room's size, teams and factions; the room closes (hunt stays open).</summary>
        void StartMatch(string wantedMap)
        {
            if (State != MatchState.Waiting) return;
            EnsureMode(0);
            List<string> names = MapsOfMode();
            mapName = !string.IsNullOrEmpty(wantedMap) && wantedMap != "随机" ? wantedMap : names.Count > 0 ? names[Core.Rng.Next(names.Count)] : (wantedMap ?? "map1");
            map = Core.Maps.Get(mapName);
            int max = room.MaxPlayers > 0 ? room.MaxPlayers : (int)rules["PlayerNum"];
            int aiCount = Mode == 6 ? 0 : Math.Max(0, max - Humans.Count());
            if (IsHunt) aiCount = Math.Max(aiCount, (int)rules["MinAINum"]);
            AddAIs(aiCount);
            AssignTeamsAndFactions();
            SetupItems();
            State = MatchState.Loading;
            loadingSince = Now;
            if (!IsHunt)
            {
                room.IsOpen = false;
                room.SendToAll(new Message(Op.RoomProps, new Hashtable() { { (byte)253, false } }));
            }
            if (Mode == 7)
            {
                // the team friend room's start: event 122 tells MatchingTeamRoom that the host started
                Send(122, new object[] { true }, room.Active);
                After(3f, () => { if (State == MatchState.Loading) SendMatchingList(room.Active); });
            }
            else if (IsFriend)
            {
                // the friend room's start: event 101 takes every member to the Game scene
                foreach (MatchPlayer p in ActiveHumans) { p.Sent101 = true; SendTo(p, EV.MapData, MapPayload()); }
                if (Mode == 8) After(3f, () => { if (State == MatchState.Loading) SendMatchingList(room.Active); });
            }
            else if (!IsHunt)
            {
                SendMatchingList(room.Active);
            }
            foreach (MatchPlayer p in ActiveHumans) AnswerLoading(p);
        }

        /// <summary>The maps of this mode: the Map table's rows whose game_mode lists the mode (1 single, 2 team, 5 hunt), that have a map file; else every map file.</summary>
        List<string> MapsOfMode()
        {
            List<string> files = Core.Maps.Names();
            string folder = MatchServer.DataFolderResolved(Core.Maps);
            if (folder == null) return files;
            string mode = IsTeam ? "2" : IsHunt ? "5" : "1";
            List<string> names = new List<string>();
            foreach (Dictionary<string, string> row in SqlTables.Load(folder).Rows("Map"))
            {
                string name, modes;
                if (!row.TryGetValue("name", out name) || !row.TryGetValue("game_mode", out modes) || name == null || modes == null) continue;
                if (modes.Split(',').Select(m => m.Trim()).Contains(mode) && (files.Count == 0 || files.Contains(name))) names.Add(name);
            }
            return names.Count > 0 ? names : files;
        }

        void AddAIs(int count)
        {
            List<int> roles = Humans.Select(h => h.RoleId).Where(r => r > 0).Distinct().ToList();
            if (roles.Count == 0) roles.Add(1);
            for (int i = 0; i < count; i++)
            {
                int nr = 1000 + (nextAiNr++);
                MatchPlayer template = Humans.FirstOrDefault();
                players.Add(new MatchPlayer
                {
                    PhotonId = nr,
                    IsAI = true,
                    PlayerId = 900000 + nr,
                    Name = AiNames[(nr - 1000) % AiNames.Length],
                    Country = "中国",
                    Region = AiRegions[Core.Rng.Next(AiRegions.Length)],
                    RoleId = roles[Core.Rng.Next(roles.Count)],
                    Level = template != null ? Math.Max(1, template.Level + Core.Rng.Next(-2, 3)) : 1,
                    RoleLevel = 0,
                    LadderId = template != null ? template.LadderId : 0,
                    Skills = template != null ? (int[])template.Skills.Clone() : new int[3],
                    Hp = rules["MaxHp"],
                    Faction = 1,
                    Started = true
                });
            }
        }

        void AssignTeamsAndFactions()
        {
            if (IsTeam)
            {
                foreach (MatchPlayer p in players.Where(p => p.Team != 1 && p.Team != 2))
                    p.Team = players.Count(x => x.Team == 1) <= players.Count(x => x.Team == 2) ? 1 : 2;
                foreach (int team in new[] { 1, 2 })
                {
                    int ghosts = Math.Max(1, (int)rules[team == 1 ? "Team1GhostNum" : "Team2GhostNum"]);
                    foreach (MatchPlayer p in players.Where(p => p.Team == team).OrderBy(_ => Core.Rng.Next()).Take(ghosts)) p.Faction = 2;
                }
            }
            else if (IsHunt)
            {
                // everyone starts human: a ghost is who takes a ghost mark (DemonMarkNum, BasicGhostTime)
                foreach (MatchPlayer p in players) p.Team = 0;
            }
            else
            {
                foreach (MatchPlayer p in players) p.Team = 0;
                MatchPlayer ghost = players[Core.Rng.Next(players.Count)];
                ghost.Faction = 2;
                ghost.BeGhostTimes++;
            }
        }

        void SetupItems()
        {
            List<PropPick> table = PropTable();
            foreach (Cell c in map.OfType("propBox")) props[c] = new Item { Cell = c, Present = true, Value = table.Count > 0 ? Pick(table) : 1 };
            foreach (Cell c in map.OfType("power")) powers[c] = new Item { Cell = c, Present = true };
            if (IsTeam) foreach (Cell c in map.OfType("Lightn")) lightns[c] = new Item { Cell = c, Present = true, Value = 1 };
            if (IsHunt)
            {
                List<Cell> roads = map.OfType("road").OrderBy(_ => Core.Rng.Next()).ToList();
                int i = 0;
                for (int k = 0; k < (int)rules["DemonMarkNum"] && i < roads.Count; k++, i++) ghosts[roads[i]] = new Item { Cell = roads[i], Present = true, Value = 1 };
                for (int k = 0; k < Math.Max(1, (int)rules["AngelMarkNum"]) && i < roads.Count; k++, i++) angels[roads[i]] = new Item { Cell = roads[i], Present = true, Value = 1 };
                for (int k = 0; k < (int)rules["ExpPotionMaxNum"] && i < roads.Count; k++, i++) empirs[roads[i]] = new Item { Cell = roads[i], Present = true, Value = 1 };
            }
        }

        struct PropPick { public int Type; public int Weight; }

        /// <summary>The prop types a box may hold (the mode's Props_* table rows, as GamePlayData numbers them from 1).</summary>
        List<PropPick> PropTable()
        {
            List<PropPick> list = new List<PropPick>();
            string folder = MatchServer.DataFolderResolved(Core.Maps);
            if (folder != null)
            {
                string table = IsTeam ? "Props_TeamMode" : IsHunt ? "Props_HuntingMode" : "Props_PersonalMode";
                List<Dictionary<string, string>> rows = SqlTables.Load(folder).Rows(table);
                for (int i = 0; i < rows.Count; i++)
                {
                    string w;
                    int weight = 1;
                    if ((rows[i].TryGetValue("probability", out w) || rows[i].TryGetValue("weight", out w)) && w != null)
                    {
                        double d;
                        if (double.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d)) weight = Math.Max(0, (int)Math.Round(d * 100));
                    }
                    if (weight > 0) list.Add(new PropPick { Type = i + 1, Weight = weight });
                }
            }
            if (list.Count == 0)
            {
                // PropType: SpeedUp, potions, Polymorph, banana, Bomb, Cobweb ... (src/PropType.cs)
                foreach (int t in new[] { 1, 2, 3, 6, 8, 9, 10 }) list.Add(new PropPick { Type = t, Weight = 1 });
            }
            return list;
        }

        int Pick(List<PropPick> table)
        {
            int total = table.Sum(t => t.Weight);
            int r = Core.Rng.Next(total);
            foreach (PropPick t in table) { if (r < t.Weight) return t.Type; r -= t.Weight; }
            return table[0].Type;
        }

        // ---------------------------------------------------------------- payloads

        object[] MapPayload()
        {
            Dictionary<string, int> boxes = new Dictionary<string, int>();
            foreach (Item i in props.Values) boxes[map.Key(i.Cell)] = i.Present ? i.Value : 0;
            object[] flash = lightns.Values.Where(i => i.Present).Select(i => (object)map.Key(i.Cell)).ToArray();
            Dictionary<string, int> g = new Dictionary<string, int>();
            foreach (Item i in ghosts.Values) g[map.Key(i.Cell)] = i.Present ? 1 : 0;
            Dictionary<string, int> a = new Dictionary<string, int>();
            foreach (Item i in angels.Values) a[map.Key(i.Cell)] = i.Present ? 1 : 0;
            Dictionary<string, int> e = new Dictionary<string, int>();
            foreach (Item i in empirs.Values) e[map.Key(i.Cell)] = i.Present ? i.Value : 0;
            return new object[] { new object[0], boxes, new object[0], mapName, flash, g, e, a };
        }

        object[] PlayersPayload(bool unused)
        {
            int joinTime = (int)Math.Max(0, Now - (playingSince >= 0 ? playingSince : Now));
            return new object[] { FactionDict(), PlayerInfoDict(), TeamDict(), joinTime };
        }

        /// <summary>Event 110 as addAI reads it; slots 9-11 carry role level, ladder id and stars (PlayerPhotonViewObserver reads them so).</summary>
        object[] AIPayload()
        {
            List<MatchPlayer> ais = players.Where(p => p.IsAI).ToList();
            Dictionary<int, int> factions = new Dictionary<int, int>();
            foreach (MatchPlayer ai in ais) factions[ai.PhotonId] = ai.Faction;
            return new object[]
            {
                ais.Count, factions,
                ais.Select(p => (object)p.Name).ToArray(),
                ais.Select(p => (object)p.Country).ToArray(),
                ais.Select(p => (object)p.Region).ToArray(),
                ais.Select(p => (object)p.PlayerId).ToArray(),
                ais.Select(p => (object)p.RoleId).ToArray(),
                ais.Select(p => (object)p.Team).ToArray(),
                ais.SelectMany(p => p.Skills.Select(s => (object)s)).ToArray(),
                ais.Select(p => (object)p.RoleLevel).ToArray(),
                ais.Select(p => (object)p.LadderId).ToArray(),
                ais.Select(p => (object)p.LadderStars).ToArray()
            };
        }

        // ---------------------------------------------------------------- loading and start

        void OnLoadingFinish(MatchPlayer p)
        {
            if (p == null) return;
            p.Finished = true;
            if (State == MatchState.Loading)
            {
                if (IsHunt || ActiveHumans.All(h => h.Finished)) StartPlaying();
            }
            else if (State == MatchState.Playing && !p.Started)
            {
                p.Started = true;
                SendTo(p, EV.Start, new object[0]);
            }
        }

        void StartPlaying()
        {
            if (State != MatchState.Loading) return;
            State = MatchState.Playing;
            playingSince = Now;
            lastSecond = Now;
            List<MatchPlayer> starting = ActiveHumans.Where(h => h.Finished || !IsHunt).ToList();
            foreach (MatchPlayer h in starting) h.Started = true;
            Send(EV.Start, new object[0], starting.Select(h => h.Actor));
            if (!IsHunt)
            {
                // every player's side (the AIs, spawned after the loading's faction list, learn theirs here)
                Dictionary<int, int> f = players.ToDictionary(p => p.PhotonId, p => p.Faction);
                Send(EV.Factions, new object[] { f }, StartedActors);
            }
            foreach (Item i in powers.Values) Send(EV.CreatePower, new object[] { map.Key(i.Cell) }, StartedActors);
        }

        /// <summary>OnGame [photonId, reJoin]: a player back after a reconnect learns that the match ended (159), or gets the hunt map's items (148).</summary>
        void OnGame(MatchPlayer p, object[] c)
        {
            if (p == null) return;
            bool rejoin = c.Length > 1 && c[1] is bool && (bool)c[1];
            if (!rejoin) return;
            if (State == MatchState.Over) SendTo(p, EV.ReconnectOver, new object[0]);
            else if (State == MatchState.Playing && IsHunt) SendTo(p, 148, MapPayload());
        }

        // ---------------------------------------------------------------- items

        void OnEatPower(int x, int y, int photonId)
        {
            Item i;
            if (State != MatchState.Playing || !powers.TryGetValue(new Cell(x, y), out i) || !i.Present) return;
            i.Present = false;
            i.RespawnAt = Now + Math.Max(1f, rules["RenewaloBean"]);
            MatchPlayer p = Find(photonId);
            if (p != null) p.PowerNum++;
            Send(EV.PowerEaten, new object[] { x, y, photonId }, StartedActors);
        }

        void OnContact(Dictionary<Cell, Item> items, int x, int y, int photonId, byte canOpen, float openTime)
        {
            Item i;
            if (State != MatchState.Playing || !items.TryGetValue(new Cell(x, y), out i)) return;
            if (!i.Present || (i.Opener != 0 && i.Opener != photonId))
            {
                if (items == props) SendToPlayerOrMaster(photonId, EV.OpenBoxFailed, new object[] { photonId });
                return;
            }
            i.Opener = photonId;
            i.OpenDoneAt = Now + Math.Max(0.2f, openTime);
            if (canOpen != 0) Send(canOpen, new object[] { x + "A" + y, photonId }, StartedActors);
        }

        void SendToPlayerOrMaster(int photonId, byte code, object payload)
        {
            MatchPlayer p = Find(photonId);
            if (p != null && !p.IsAI) SendTo(p, code, payload);
            else Send(code, payload, room.Active.Where(a => a.Nr == room.MasterNr));
        }

        void OnLeave(Dictionary<Cell, Item> items, int x, int y, int photonId, byte left)
        {
            Item i;
            if (!items.TryGetValue(new Cell(x, y), out i) || i.Opener != photonId) return;
            i.Opener = 0;
            Send(left, new object[] { x + "A" + y, photonId }, StartedActors);
        }

        /// <summary>Opening bars that ran their time, items whose respawn time came.</summary>
        void CheckItems(float now)
        {
            foreach ((Item i, int who) in Taken(props, now, rules["RenewalofTools"]))
            {
                MatchPlayer p = Find(who);
                if (p != null) p.PropsEaten++;
                Send(EV.PropEaten, new object[] { map.Key(i.Cell), i.Value, who }, StartedActors);
            }
            foreach (Item i in Respawn(props, now))
            {
                i.Value = Pick(PropTable());
                Send(EV.CreateProp, new object[] { map.Key(i.Cell), i.Value }, StartedActors);
            }
            foreach (Item i in Respawn(powers, now))
            {
                Send(EV.CreatePower, new object[] { map.Key(i.Cell) }, StartedActors);
            }
            foreach ((Item i, int who) in Taken(lightns, now, rules["RenewalofLighting"]))
            {
                MatchPlayer p = Find(who);
                if (p != null)
                {
                    p.FlashEaten++;
                    if (p.Team == 1 || p.Team == 2) teamFlash[p.Team]++;
                }
                Send(EV.LightnEaten, new object[] { map.Key(i.Cell), who }, StartedActors);
                Send(EV.LightnCountdown, new object[] { map.Key(i.Cell), (int)Math.Max(1f, rules["RenewalofLighting"]) }, StartedActors);
                // a full set (TeamLightingNum) strikes: the client clears the team's flashes and plays the cut-in, the other team loses LightingDamage
                if (p != null && (p.Team == 1 || p.Team == 2) && teamFlash[p.Team] % Math.Max(1, (int)rules["TeamLightingNum"]) == 0)
                    foreach (MatchPlayer e in players.Where(x => x.Team == 3 - p.Team && x.Alive).ToList()) ChangeHp(e, -rules["LightingDamage"]);
            }
            foreach (Item i in Respawn(lightns, now))
            {
                Send(EV.CreateLightn, new object[] { map.Key(i.Cell) }, StartedActors);
            }
            foreach ((Item i, int who) in Taken(ghosts, now, rules["DemonMarkRebornTime"]))
            {
                MatchPlayer p = Find(who);
                Send(EV.GhostEaten, new object[] { map.Key(i.Cell), who }, StartedActors);
                if (p != null && p.Alive && p.Faction != 2)
                {
                    // a ghost mark makes its taker a ghost for a while
                    p.GhostMarks++;
                    SetFaction(p, 2);
                    // a ghost in the map: night falls (149 [photonId, isDay]); day comes back when no ghost is left
                    Send(149, new object[] { p.PhotonId, false }, StartedActors);
                    After(Math.Max(5f, rules["BasicGhostTime"]), () =>
                    {
                        if (p.Faction == 2 && p.Alive) SetFaction(p, 1);
                        if (!players.Any(x => x.Alive && x.Faction == 2)) Send(149, new object[] { p.PhotonId, true }, StartedActors);
                    });
                }
            }
            foreach (Item i in Respawn(ghosts, now))
            {
                Send(EV.CreateGhost, new object[] { map.Key(i.Cell), 1 }, StartedActors);
            }
            foreach (Item i in angels.Values.Where(i => i.Opener != 0 && now >= i.OpenDoneAt).ToList())
            {
                int who = i.Opener;
                i.Opener = 0;
                i.Present = false;
                MatchPlayer p = Find(who);
                Send(151, new object[] { map.Key(i.Cell), who }, StartedActors);
                if (p != null && p.Alive) SetFaction(p, 3);
                Item next = i;
                After(Math.Max(5f, rules["DemonMarkRebornTime"]), () =>
                {
                    List<Cell> roads = map.OfType("road").Where(c => !angels.ContainsKey(c) && !ghosts.ContainsKey(c)).ToList();
                    if (roads.Count == 0) return;
                    Cell c = roads[Core.Rng.Next(roads.Count)];
                    angels.Remove(next.Cell);
                    angels[c] = new Item { Cell = c, Present = true, Value = 1 };
                    Send(150, new object[] { map.Key(c), 1 }, StartedActors);
                });
            }
        }

        /// <summary>Exp potions (hunt): taken after GetExpPotionTime, 142 [key, taker], the taker gains a turn's exp (no
        /// potion exp in the tables); back after RenewalofExpPotion with 140 [key, level].</summary>
        void CheckEmpirs(float now)
        {
            foreach ((Item i, int who) in Taken(empirs, now, rules["RenewalofExpPotion"]))
            {
                Send(142, new object[] { map.Key(i.Cell), who }, StartedActors);
                MatchPlayer p = Find(who);
                if (p != null && p.Alive) GainExp(p, (int)rules["AddExpPerTurn"], true);
            }
            foreach (Item i in Respawn(empirs, now)) Send(140, new object[] { map.Key(i.Cell), i.Value }, StartedActors);
        }

        void OnUseProp(int propType, int photonId)
        {
            MatchPlayer p = Find(photonId);
            if (p != null) p.PropsUsed++;
            // the parameter picks the shape of a Polymorph (index into the map's list); other props ignore it
            Send(EV.PropUsed, new object[] { propType, photonId, 0 }, StartedActors);
        }

        void OnTrample(int propType, int photonId)
        {
            MatchPlayer p = Find(photonId);
            if (p == null || !p.Alive || propType != 9) return;
            // a bomb hurts whoever stepped on it
            ChangeHp(p, -Math.Max(1f, rules["GhostDamage"] > 0 ? rules["GhostDamage"] / 2 : 10f));
        }

        // ---------------------------------------------------------------- catches, hp, deaths

        void SetFaction(MatchPlayer p, int faction)
        {
            p.Faction = faction;
            if (faction == 2) p.BeGhostTimes++;
            if (IsHunt) Send(EV.FactionChange, new object[] { p.PhotonId, faction }, StartedActors);
            else
            {
                Dictionary<int, int> f = new Dictionary<int, int>();
                f[p.PhotonId] = faction;
                Send(EV.Factions, new object[] { f }, StartedActors);
            }
        }

        void ChangeHp(MatchPlayer p, float delta)
        {
            if (!p.Alive) return;
            p.Hp = Math.Max(0f, p.Hp + delta);
            Send(EV.HpUpdate, new object[] { p.Hp, p.PhotonId }, StartedActors);
            if (p.Hp <= 0f) Die(p);
        }

        public bool Hurt(string name, float hp)
        {
            MatchPlayer p = players.FirstOrDefault(x => x.Name == name && x.Alive);
            if (State != MatchState.Playing || p == null) return false;
            ChangeHp(p, -hp);
            return true;
        }

        void OnCatch(int pursuerId, int lamsterId)
        {
            if (State != MatchState.Playing) return;
            MatchPlayer ghost = Find(pursuerId), victim = Find(lamsterId);
            if (ghost == null || victim == null || !ghost.Alive || !victim.Alive || ghost.Faction != 2 || victim.Faction == 2) return;
            if (IsTeam && ghost.Team == victim.Team) return;
            if (Now < victim.ImmuneUntil) return;
            if (IsHunt)
            {
                ghost.Kills++;
                Send(EV.HuntKill, new object[] { ghost.PhotonId, ghost.Name, ghost.RoleId, ghost.Kills, victim.PhotonId, victim.Name, victim.RoleId, !firstBlood, 2 }, StartedActors);
                firstBlood = true;
                // the killer takes the victim's exp above its safe exp
                int taken = Math.Max(0, victim.HuntExp - (int)HuntLevelRow(victim.HuntLevel, "safe_exp", 50f * victim.HuntLevel));
                GainExp(ghost, (int)rules["AddExpPerTurn"] + taken, true);
                ChangeHp(victim, -Math.Max(1f, rules["GhostDamage"]));
                if (victim.Alive) SetFaction(victim, 2);
                return;
            }
            // single and team: the two swap, the new ghost pays for it
            victim.Faction = 2;
            victim.BeGhostTimes++;
            ghost.Faction = 1;
            ghost.ImmuneUntil = Now + 3f;
            Send(EV.Caught, new object[] { victim.PhotonId, ghost.PhotonId, ghost.PhotonId }, StartedActors);
            ChangeHp(victim, -rules["TurnToGhostHealthLost"]);
        }

        void OnAngelCatch(int angelId, int ghostId)
        {
            MatchPlayer angel = Find(angelId), ghost = Find(ghostId);
            if (State != MatchState.Playing || angel == null || ghost == null || angel.Faction != 3 || ghost.Faction != 2 || !ghost.Alive) return;
            angel.Kills++;
            Send(EV.HuntKill, new object[] { angel.PhotonId, angel.Name, angel.RoleId, angel.Kills, ghost.PhotonId, ghost.Name, ghost.RoleId, false, 3 }, StartedActors);
            SetFaction(ghost, 1);
            SetFaction(angel, 1);
        }

        void OnTombstone(int deadId, int liveId, bool enter)
        {
            MatchPlayer dead = Find(deadId), live = Find(liveId);
            if (State != MatchState.Playing || dead == null || live == null || dead.Alive || dead.Team != live.Team) return;
            // leaving the tombstone before RebornTime (the client's bar) stops the revive
            if (!enter) { if (dead.Reviver == live.PhotonId) dead.Reviver = 0; return; }
            dead.Reviver = live.PhotonId;
            After(Math.Max(0.5f, rules["RebornTime"]), () =>
            {
                if (dead.Alive || dead.Reviver != live.PhotonId || !live.Alive) return;
                dead.Alive = true;
                dead.Hp = Math.Max(1f, rules["ReviveHP"]);
                live.Revives++;
                live.Hp = Math.Max(1f, live.Hp - rules["ReviveHPReduce"]);
                Send(EV.Revived, new object[] { dead.PhotonId, live.PhotonId, dead.Hp, live.Hp }, StartedActors);
            });
        }

        void OnRevive(int deadId, bool lossless)
        {
            MatchPlayer dead = Find(deadId);
            if (State != MatchState.Playing || dead == null || dead.Alive) return;
            dead.Alive = true;
            dead.Hp = lossless ? rules["MaxHp"] : Math.Max(1f, rules["MaxHp"] / 2);
            Send(EV.Revived, new object[] { dead.PhotonId, dead.PhotonId, dead.Hp, dead.Hp, true }, StartedActors);
            if (!IsHunt) return;
            // a common revive falls back to the level's safe exp; a lossless one (card) keeps it, and the client then uses the card (144 with false)
            if (!lossless) dead.HuntExp = Math.Min(dead.HuntExp, (int)HuntLevelRow(dead.HuntLevel, "safe_exp", 50f * dead.HuntLevel));
            Send(EV.HuntLevel, new object[] { dead.HuntLevel, dead.HuntExp, dead.PhotonId, 0, !lossless }, StartedActors);
        }

        /// <summary>A column of the HuntingLevel table of the game data for the level (the default when absent).</summary>
        float HuntLevelRow(int level, string column, float fallback) { return DataValue("HuntingLevel", "level", level, column, fallback); }

        /// <summary>A column of a game data table's row whose key column holds the id (the default when absent).</summary>
        float DataValue(string table, string key, int id, string column, float fallback)
        {
            string folder = MatchServer.DataFolderResolved(Core.Maps);
            if (folder == null) return fallback;
            foreach (Dictionary<string, string> row in SqlTables.Load(folder).Rows(table))
            {
                string l, v;
                float f;
                if (row.TryGetValue(key, out l) && l == id.ToString() && row.TryGetValue(column, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f)) return f;
            }
            return fallback;
        }

        /// <summary>Hunt exp gained: levels up by the HuntingLevel table, then 144 [level, exp, photonId, added, normal].</summary>
        void GainExp(MatchPlayer p, int add, bool normal)
        {
            if (!IsHunt || add <= 0) return;
            p.HuntExp += add;
            float need;
            while (p.HuntLevel < 10 && p.HuntExp >= (need = HuntLevelRow(p.HuntLevel, "exp", 100f * p.HuntLevel * p.HuntLevel)))
            {
                p.HuntExp -= (int)need;
                p.HuntLevel++;
            }
            Send(EV.HuntLevel, new object[] { p.HuntLevel, p.HuntExp, p.PhotonId, add, normal }, StartedActors);
        }

        void OnChangeTeam(int photonId, int team)
        {
            MatchPlayer p = Find(photonId);
            if (State != MatchState.Waiting || p == null || (team != 1 && team != 2)) return;
            int max = room.MaxPlayers > 0 ? room.MaxPlayers : (int)rules["PlayerNum"];
            if (players.Count(x => x.Team == team) >= Math.Max(1, max / 2)) { SendTo(p, 124, new object[0]); return; }
            p.Team = team;
            Dictionary<int, int> index = new Dictionary<int, int>(), teams = new Dictionary<int, int>();
            foreach (int t in new[] { 1, 2 })
            {
                int k = 0;
                foreach (MatchPlayer x in players.Where(x => x.Team == t).OrderBy(x => x.PhotonId)) { index[x.PhotonId] = k++; teams[x.PhotonId] = t; }
            }
            foreach (Actor a in room.Active) room.ServerEvent(123, new object[] { index, a.Nr == room.MasterNr, teams }, new[] { a });
        }

        void Die(MatchPlayer p)
        {
            if (!p.Alive) return;
            p.Alive = false;
            p.Deaths++;
            p.DiedAt = Now;
            deadCount++;
            if (IsSingle)
            {
                List<MatchPlayer> alive = players.Where(x => x.Alive).ToList();
                p.Rank = alive.Count + 1;
                SendSingleResult(p);
                if (alive.Count <= 1 || !ActiveHumans.Any())
                {
                    // the last ones standing, or no human left to watch (the dead watch on till then): best hp first
                    foreach (MatchPlayer w in alive.OrderBy(x => x.Hp).ToList())
                    {
                        w.Alive = false;
                        w.Rank = players.Count(x => x.Alive) + 1;
                        SendSingleResult(w);
                    }
                    Finish();
                    return;
                }
                if (p.Faction == 2 && !alive.Any(x => x.Faction == 2))
                {
                    MatchPlayer next = alive[Core.Rng.Next(alive.Count)];
                    SetFaction(next, 2);
                }
            }
            else if (IsTeam)
            {
                foreach (int team in new[] { 1, 2 })
                {
                    if (!players.Any(x => x.Team == team && x.Alive)) { EndTeam(3 - team); return; }
                }
            }
        }

        void EverySecond(float now)
        {
            float elapsed = now - playingSince;
            if (IsSingle)
            {
                foreach (MatchPlayer g in players.Where(x => x.Alive && x.Faction == 2).ToList()) ChangeHp(g, -Math.Max(0.1f, rules["GhostHealthLostPerSec"]));
            }
            else if (IsTeam)
            {
                float limit = rules["GameTime"] > 0 ? rules["GameTime"] : 300f;
                // on time the side with more lightning wins, on a tie the side with more life left (the HUD's team bars), else the left side: the settlement shows a winning side
                if (elapsed >= limit) EndTeam(teamFlash[1] != teamFlash[2] ? (teamFlash[1] > teamFlash[2] ? 1 : 2) : players.Where(x => x.Team == 1 && x.Alive).Sum(x => x.Hp) >= players.Where(x => x.Team == 2 && x.Alive).Sum(x => x.Hp) ? 1 : 2);
            }
            else if (IsHunt)
            {
                float limit = rules["GameTime"] > 0 ? rules["GameTime"] : 300f;
                // a hunt that a player in the guide plays runs for its Beginning row's time (battle 1 to step 6, then battle 2), as the client's clock starts
                MatchPlayer guided = Humans.FirstOrDefault(x => x.GuideStep < 9);
                if (guided != null) limit = DataValue("Beginning", "battle_num", guided.GuideStep <= 6 ? 1 : 2, "game_time", limit);
                float remaining = Math.Max(0f, limit - elapsed);
                Send(EV.HuntTime, new object[] { remaining }, StartedActors);
                // every 10 s (a turn) the living earn AddExpPerTurn
                if (((int)elapsed) % 10 == 0 && elapsed >= 1f) foreach (MatchPlayer p in players.Where(x => x.Alive).ToList()) GainExp(p, (int)rules["AddExpPerTurn"], true);
                if (((int)elapsed) % 3 == 0) Send(EV.HuntRanking, HuntRanking(), StartedActors);
                if (remaining <= 0f) EndHunt();
            }
        }

        // ---------------------------------------------------------------- results

        object[] EndRank()
        {
            return players.OrderBy(p => p.Rank == 0 ? int.MaxValue : p.Rank).Select(p => (object)p.PhotonId).ToArray();
        }

        int AddedExp(MatchPlayer p, bool win)
        {
            int n = Math.Max(1, players.Count);
            return p.Rank > 0 ? 10 + (n - p.Rank) * 5 : win ? 30 : 15;
        }

        /// <summary>The account level after the match: a human's exp and result reach the account once (MatchServer.AccountExp).</summary>
        int LevelAfter(MatchPlayer p, int ae)
        {
            if (!p.IsAI && !p.Credited && MatchServer.AccountExp != null)
            {
                p.Credited = true;
                int[] account = MatchServer.AccountExp(p.PlayerId, ae, IsHunt ? "hunt" : IsTeam ? "team" : "single", p.Rank, p.Kills);
                p.Level = Math.Max(p.Level, account[0]);
                p.Coins = account[1];
            }
            return p.Level;
        }

        /// <summary>The result's cc: the account's coins after the match (its ac, the coins the match adds, is 0: no table gives any).</summary>
        int CoinsAfter(MatchPlayer p, int ae)
        {
            LevelAfter(p, ae);
            return p.Coins;
        }

        void SendSingleResult(MatchPlayer p)
        {
            int ae = AddedExp(p, p.Rank == 1);
            int stars = p.Rank == 1 ? 1 : 0;
            object[] row = new object[]
            {
                p.PlayerId, CoinsAfter(p, ae), 0, p.PropsEaten, p.PropsUsed, p.FlashEaten, 0, p.PropsEaten, p.PowerNum, p.FlashEaten, p.Revives, p.Deaths, p.Rank,
                playingSince >= 0 ? Now - playingSince : 0f, p.Hp, p.Rank == 1, p.BeGhostTimes, EndRank(), p.Country, p.Region, p.Name, p.RoleId, players.Count,
                p.Team, ae, LevelAfter(p, ae), p.BeGhostTimes, p.LadderId, p.LadderStars, stars, p.LadderId, p.LadderStars + stars,
                p.Skills[0], p.Skills[1], p.Skills[2], 0, 0
            };
            Send(EV.SingleResult, row, StartedActors);
        }

        void Finish()
        {
            if (State == MatchState.Over) return;
            State = MatchState.Over;
            Send(EV.GameOver, new object[0], StartedActors);
        }

        void EndTeam(int winner)
        {
            if (State != MatchState.Playing) return;
            List<object> rows = new List<object>();
            float time = Now - playingSince;
            foreach (MatchPlayer p in players)
            {
                bool win = winner != 0 && p.Team == winner;
                int stars = win ? 1 : 0;
                p.Rank = win ? 1 : 2;
                int ae = AddedExp(p, win);
                rows.Add(new object[]
                {
                    p.PlayerId, CoinsAfter(p, ae), 0, p.PropsEaten, p.PropsUsed, p.FlashEaten, 0, p.PropsEaten, p.PowerNum, p.FlashEaten, p.Revives, p.Deaths, p.Rank,
                    time, p.Hp, win, p.BeGhostTimes, EndRank(), p.Country, p.Region, p.Name, p.RoleId, players.Count, p.Team, ae, LevelAfter(p, ae), p.BeGhostTimes,
                    p.PhotonId, p.Skills[0], p.Skills[1], p.Skills[2], 0, 0, p.LadderId, p.LadderStars, stars, p.LadderId, p.LadderStars + stars
                });
            }
            Send(EV.TeamResult, rows.ToArray(), StartedActors);
            State = MatchState.Over;
        }

        object[] HuntRanking()
        {
            List<MatchPlayer> order = players.OrderByDescending(p => p.Kills).ThenByDescending(p => p.Hp).ToList();
            return order.Select((p, i) => (object)new object[] { i + 1, p.Name, p.Kills, p.Level, p.PhotonId, 0, !p.Alive, p.GhostMarks, (float)(p.Kills * 10 + p.PropsEaten), p.Deaths, p.Skills[0], p.Skills[1], p.Skills[2], p.RoleId }).ToArray();
        }

        object[] ResultRowHunt(MatchPlayer p)
        {
            int rank = players.OrderByDescending(x => x.Kills).ThenByDescending(x => x.Hp).ToList().IndexOf(p) + 1;
            bool win = rank <= Math.Max(1, players.Count / 3);
            int stars = win ? 1 : 0;
            int ae = AddedExp(p, win);
            return new object[]
            {
                p.PlayerId, CoinsAfter(p, ae), 0, p.PropsEaten, p.PropsUsed, p.FlashEaten, 0, p.PropsEaten, p.PowerNum, p.FlashEaten, p.Revives, p.Deaths, rank,
                playingSince >= 0 ? Now - playingSince : 0f, p.Hp, win, p.BeGhostTimes, EndRank(), p.Country, p.Region, p.Name, p.RoleId, players.Count, p.Team,
                ae, LevelAfter(p, ae), p.BeGhostTimes, p.PhotonId, p.Kills, players.Sum(x => x.Kills), p.HuntLevel, p.Skills[0], p.Skills[1], p.Skills[2], 0, 0,
                (float)(p.Kills * 10 + p.PropsEaten), p.LadderId, p.LadderStars, stars, p.LadderId, p.LadderStars + stars, p.GhostMarks
            };
        }

        void EndHunt()
        {
            if (State != MatchState.Playing) return;
            Send(EV.HuntResult, players.Select(p => (object)ResultRowHunt(p)).ToArray(), StartedActors);
            State = MatchState.Over;
        }
    }
}
