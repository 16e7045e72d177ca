// Stand-in for the game server's HTTP routes (not available): one handler per route that the game's HttpHelper,
// LoginManager, FriendsManager and KFSocketIOManager call, answering with the codes the game's callers handle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServerStandIn
{
    internal sealed partial class ServerCore
    {
        internal static Random rng = new Random();    // GameServer.Seed replaces it (tests)
        const int LoginInvalid = 909;
        const int MaxFailedLogins = 5;
        const int LockSeconds = 600;
        const int FriendLimit = 30;

        Res Dispatch(string path, Req req)
        {
            if (path == "/socket.io/poll") return Poll(req);
            if (path == "/voice") lock (Sync) return Voice(req);
            lock (Sync)
            {
                req.Token = req.Str("tk");
                Session session;
                if (!string.IsNullOrEmpty(req.Token) && State.Sessions.TryGetValue(req.Token, out session))
                {
                    req.Account = State.ById(session.AccountId);
                    session.LastSeen = DateTime.UtcNow;
                }
                Res res = Route(path, req);
                if (res != null && res.Code != LoginInvalid) State.Save();
                return res;
            }
        }

        Res Route(string path, Req req)
        {
            switch (path)
            {
                case "/api/server/address":
                    return new Res(500).Set("mt", GameServer.Maintenance != null).Set("mta", GameServer.Maintenance ?? string.Empty)
                        .Set("sa", BaseUrl).Set("sb", GameServer.PhotonAddress ?? Environment.GetEnvironmentVariable("PEEKABOO_PHOTON") ?? string.Empty);
                case "/api/version/check": return VersionCheck(req);
                case "/api/gameplay/sqlite/md5":
                    if (req.Bool("login") && req.Account == null) return new Res(LoginInvalid);
                    return new Res(req.Str("md5") == Tables.Md5 ? 502 : 503);
                case "/api/network/check": return new Res(200);
                case "/api/sms/get": return SmsGet(req.Str("phone"));
                case "/api/sms/post": return SmsPost(req.Str("phone"), req.Str("code"));
                case "/api/account/register": return Register(req);
                case "/api/account/login": return Login(req);
                case "/api/account/guest": return GuestLogin(req);
                case "/api/account/password": return ResetPassword(req.Str("phone"), req.Str("pwd"));
            }
            if (req.Account == null) return new Res(LoginInvalid);
            Account a = req.Account;
            switch (path)
            {
                case "/api/player/data": return new Res(500).Merge(PlayerData(a));
                case "/api/player/gamedata": return GameData(a);
                case "/api/player/info": ClaimSeasonReward(a); return new Res(500).Merge(Wallet(a)).Set("lv", a.lv).Set("exp", a.exp);
                case "/api/player/nickname": return Nickname(a, req.Str("nn"));
                case "/api/player/sign": return Sign(a);
                case "/api/player/guide": a.guide = req.Int("step"); return new Res(500);
                case "/api/player/phone": return BindPhone(a, req.Str("phone"));
                case "/api/player/account": return BindAccount(a, req.Str("name"), req.Str("pwd"));
                case "/api/player/role/select": return SelectRole(a, req.Int("role"));
                case "/api/player/role/skill": return EquipSkill(a, req.Int("role"), req.Int("skill"), req.Int("slot"));
                case "/api/player/role/levelup": return LevelUpRole(a, req.Int("role"));
                case "/api/player/role/buy": return BuyRole(a, req.Int("role"));
                case "/api/player/position": return new Res(500);
                case "/api/store/buy": return Buy(a, req.Int("id"));
                case "/api/knapsack/expcard": return UseExpCard(a, req.Int("item"));
                case "/api/knapsack/resurrection":
                    if (Count(a, 103) < 1) return Res.Msg(302, "无损复活卡不足");
                    Add(a, 103, -1);
                    return new Res(301).Set("knapsack", KnapsackJson(a));
                case "/api/knapsack/box": return OpenBox(a, req.Int("item"));
                case "/api/rune": return Rune(a, req.Int("rune"), req.Int("num"), req.Int("type"));
                case "/api/lottery": return Lottery(a, req.Str("type"));
                case "/api/mission": return Missions(a);
                case "/api/mission/test":
                    if (a.inside != 1) return Res.Msg(302, "只有内测账号可以使用");
                    TodayMissions(a);
                    a.missions[req.Int("id")] = (a.missions.ContainsKey(req.Int("id")) ? a.missions[req.Int("id")] : 0) + req.Int("num");
                    return new Res(500).Set("missions", ToJson(a.missions));
                case "/api/rank": return Rank(a);
                case "/api/friend/list": return new Res(500).Set("friends", FriendsJson(a));
                case "/api/friend/search":
                    {
                        Account f = State.ByNickname(req.Str("nn"));
                        return f == null || f.id == a.id ? new Res(509) : new Res(508).Set("id", f.id);
                    }
                case "/api/friend/info":
                    {
                        Account f = State.ById(req.Int("id"));
                        if (f == null) return new Res(509);
                        return new Res(500).Set("pg", f.pg).Set("pw", f.pw).Set("pr", RankOf(f, x => x.ps)).Set("tg", f.tg).Set("tw", f.tw)
                            .Set("tr", RankOf(f, x => x.ts)).Set("ps", f.ps).Set("ts", f.ts).Set("level", f.lv).Set("hg", f.hg).Set("hw", f.hw)
                            .Set("hk", f.hk).Set("hr", RankOf(f, x => x.hk));
                    }
                case "/api/invite/install":
                    if (a.inviter == 0 && State.ById(req.Int("inviter")) != null && req.Int("inviter") != a.id) a.inviter = req.Int("inviter");
                    return new Res(500);
                case "/api/invite/replacement": return InviteReplacement(a, req.Str("name"), req.Str("phone"));
                case "/api/share": a.shares++; return new Res(500);
                case "/api/ios/rate": if (a.rated) return Res.Msg(302, "已评分"); a.rated = true; return new Res(500);   // reported once (the reward has no data here)
                case "/api/ios/verify": return Res.Msg(302, "支付凭证无效");
                case "/socket.io/open": return SocketOpen(req);
                case "/socket.io/close": return SocketClose(req);
                case "/socket.io/emit": return Emit(a, req);
            }
            return null;
        }

        #region accounts
        static bool Newer(string a, string b)
        {
            Version va, vb;
            if (!Version.TryParse(a ?? "0", out va) || !Version.TryParse(b ?? "0", out vb)) return false;
            return va > vb;
        }

        Res VersionCheck(Req req)
        {
            if (GameServer.Maintenance != null) return Res.Msg(910, GameServer.Maintenance);
            if (Newer(GameServer.MinVersion, req.Str("version"))) return new Res(506).Set("url", GameServer.DownloadUrl ?? BaseUrl + "/peekaboo.apk");
            return new Res(507);
        }

        // SMS codes (MobTech SMSSDK codes: 457 bad number, 462 too many per minute, 466 empty code, 467 three wrong
        // codes, code void, 468 wrong code); the code goes to the phone, here the server log
        readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        readonly Dictionary<string, long> smsSent = new Dictionary<string, long>();
        readonly Dictionary<string, int> smsWrong = new Dictionary<string, int>();
        readonly HashSet<string> smsVerified = new HashSet<string>(); // phones whose code was checked, not yet used (bind, password reset)

        internal string SmsCode(string phone)
        {
            lock (Sync) { string c; return smsCodes.TryGetValue(phone ?? "", out c) ? c : null; }
        }

        Res SmsGet(string phone)
        {
            if (phone == null || !Regex.IsMatch(phone, "^1[0-9]{10}$")) return new Res(457);
            long sent;
            if (smsSent.TryGetValue(phone, out sent) && Now - sent < 60) return new Res(462);
            smsSent[phone] = Now;
            smsCodes[phone] = rng.Next(1000, 10000).ToString();
            smsWrong[phone] = 0;
            Log("SMS to " + phone + ": " + smsCodes[phone]);
            return new Res(500);
        }

        Res SmsPost(string phone, string code)
        {
            if (string.IsNullOrEmpty(code)) return new Res(466);
            string expected;
            if (phone == null || !smsCodes.TryGetValue(phone, out expected)) return new Res(468);
            if (code != expected)
            {
                smsWrong[phone] = smsWrong[phone] + 1;
                if (smsWrong[phone] < 3) return new Res(468);
                smsCodes.Remove(phone);
                return new Res(467);
            }
            smsCodes.Remove(phone);
            smsVerified.Add(phone);
            return new Res(500);
        }

        // binding a phone needs its SMS code checked first (468 otherwise); 911 bad number
        Res BindPhone(Account a, string phone)
        {
            if (phone == null || !Regex.IsMatch(phone, "^1[0-9]{10}$")) return new Res(911);
            if (!smsVerified.Remove(phone)) return new Res(468);
            a.phone = phone;
            return new Res(500);
        }

        // a guest account gets a user name and password (then logs in with them, no longer as a guest); 205 name taken
        Res BindAccount(Account a, string name, string pwd)
        {
            if (!a.guest) return Res.Msg(302, "账号已绑定");
            if (name == null || !Regex.IsMatch(name, @"^[A-Za-z0-9_]{6,16}$")) return new Res(904);
            if (pwd == null || !Regex.IsMatch(pwd, @"^[A-Za-z0-9]{6,16}$")) return new Res(903);
            if (State.ByName(name) != null) return Res.Msg(205, "该用户名已被注册");
            a.name = name;
            a.pwd = pwd;
            a.guest = false;
            return new Res(500);
        }

        // forgotten password: the account that bound the phone gets the new one, once the phone's SMS code was checked
        // (468 otherwise); 202 no account bound that phone; 301 with the account's name
        Res ResetPassword(string phone, string pwd)
        {
            if (phone == null || !Regex.IsMatch(phone, "^1[0-9]{10}$")) return new Res(911);
            if (pwd == null || !Regex.IsMatch(pwd, @"^[A-Za-z0-9]{6,16}$")) return new Res(903);
            if (!smsVerified.Remove(phone)) return new Res(468);
            Account a = State.accounts.Find(x => x.phone == phone);
            if (a == null) return Res.Msg(202, "该手机号没有绑定账号");
            a.pwd = pwd;
            return new Res(301).Set("name", a.name);
        }

        Account NewAccount(string name, string pwd, bool guest)
        {
            Account a = new Account { id = State.nextId++, name = name, pwd = pwd, guest = guest };
            if (a.name == null) a.name = a.pwd = "guest" + a.id;
            a.nn = "玩家" + a.id;
            foreach (int r in Tables.DefaultRoles()) a.roles[r] = new RoleState();
            a.rid = a.roles.Keys.Min();
            a.knapsack[102] = 1;
            a.knapsack[103] = 1;
            State.accounts.Add(a);
            return a;
        }

        string NewSession(Account a)
        {
            foreach (string old in State.Sessions.Where(kv => kv.Value.AccountId == a.id).Select(kv => kv.Key).ToList())
            {
                State.Sessions[old].Wake();
                State.Sessions.Remove(old);
            }
            string tk = Guid.NewGuid().ToString("N");
            State.Sessions[tk] = new Session { Token = tk, AccountId = a.id };
            return tk;
        }

        static string LockText(Account a)
        {
            return DateTimeOffset.FromUnixTimeSeconds(a.lockUntil).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        Res Register(Req req)
        {
            string name = req.Str("name"), pwd = req.Str("pwd");
            if (name == null || !Regex.IsMatch(name, @"^[A-Za-z0-9_]{6,16}$")) return new Res(904);
            if (pwd == null || !Regex.IsMatch(pwd, @"^[A-Za-z0-9]{6,16}$")) return new Res(903);
            if (State.ByName(name) != null) return Res.Msg(205, "该用户名已被注册");
            Account a = NewAccount(name, pwd, false);
            return new Res(101).Set("tk", NewSession(a)).Set("name", a.name).Set("new", true);
        }

        Res Login(Req req)
        {
            Account a = State.ByName(req.Str("name"));
            if (a == null) return Res.Msg(202, "该用户不存在");
            if (a.lockUntil > Now) return new Res(204).Set("time", LockText(a));
            if (a.pwd != req.Str("pwd"))
            {
                a.failCount++;
                if (a.failCount >= MaxFailedLogins)
                {
                    a.failCount = 0;
                    a.lockUntil = Now + LockSeconds;
                    return new Res(204).Set("time", LockText(a));
                }
                return Res.Msg(203, "密码错误，还可以尝试" + (MaxFailedLogins - a.failCount) + "次");
            }
            a.failCount = 0;
            return new Res(201).Set("tk", NewSession(a)).Set("name", a.name).Set("new", !a.nnSet);
        }

        Res GuestLogin(Req req)
        {
            Account a = State.ByName(req.Str("name"));
            if (a == null || !a.guest)
            {
                a = NewAccount(null, null, true);
                return new Res(101).Set("tk", NewSession(a)).Set("name", a.name).Set("new", true);
            }
            if (a.lockUntil > Now) return new Res(204).Set("time", LockText(a));
            return new Res(201).Set("tk", NewSession(a)).Set("name", a.name).Set("new", !a.nnSet);
        }

        Res Nickname(Account a, string nn)
        {
            if (nn == null || !Regex.IsMatch(nn, @"^[\u4e00-\u9fa5A-Za-z0-9_]{1,12}$")) return new Res(907);
            Account other = State.ByNickname(nn);
            if (other != null && other.id != a.id) return Res.Msg(907, "该昵称已被使用");
            if (!a.nnSet)
            {
                a.nn = nn;
                a.nnSet = true;
                return new Res(301);
            }
            if (Count(a, 101) < 1) return new Res(705);
            Add(a, 101, -1);
            a.nn = nn;
            return new Res(301).Set("knapsack", KnapsackJson(a));
        }
        #endregion

        #region player data
        Dictionary<string, object> Wallet(Account a)
        {
            return new Dictionary<string, object> { { "coin", a.coin }, { "diamond", a.diamond }, { "knapsack", KnapsackJson(a) } };
        }

        Dictionary<string, object> PlayerData(Account a)
        {
            string month = DateTime.Now.ToString("yyyy-M");
            if (a.signMonth != month) { a.signMonth = month; a.signDays.Clear(); }
            RoleState sel;
            a.roles.TryGetValue(a.rid, out sel);
            Dictionary<string, object> d = new Dictionary<string, object>
            {
                { "time", Now }, { "id", a.id }, { "nn", a.nn }, { "lv", a.lv }, { "exp", a.exp }, { "coin", a.coin }, { "diamond", a.diamond },
                { "rid", a.rid }, { "rlv", sel == null ? 0 : sel.lv }, { "sk", UnlockedSkills(a) },
                { "country", a.country }, { "region", a.region }, { "inside", a.inside }, { "ct", 1 }, { "guide", a.guide }, { "dc", MatchServer.RoomToRejoin(a.id.ToString()) },
                { "fl", FriendLimit },
                { "pg", a.pg }, { "pwin", a.pwin }, { "pw", a.pw }, { "ps", a.ps }, { "pr", RankOf(a, x => x.ps) },
                { "tg", a.tg }, { "tw", a.tw }, { "ts", a.ts }, { "tr", RankOf(a, x => x.ts) },
                { "hg", a.hg }, { "hw", a.hw }, { "hk", a.hk }, { "hr", RankOf(a, x => x.hk) },
                { "ldid", a.ldid }, { "ldst", a.ldst }, { "ldr", RankOf(a, x => x.ldid * 100 + x.ldst) },
                { "pts", a.pts }, { "fbc", a.pts == 0 }, { "cbc", false },
                { "f600", true }, { "f3000", true }, { "f9800", true }, { "f19800", true }, { "f32800", true }, { "f64800", true },
                { "gr", a.gr.ToArray() }, { "gp", a.gp.ToArray() },
                { "lts", Lotterys(a) }, { "nlt", a.nlt }, { "slt", SuperTimesToday(a) + 1 },
                { "il", BaseUrl + "/invite?uid=" + a.id }, { "ipn", a.ipn }, { "rci", a.rci }, { "iiqr", string.Empty },
                { "be", false }, { "bp", a.phone != null }, { "ba", !a.guest },
                { "hv", BaseUrl + "/video/hunt" }, { "tv", BaseUrl + "/video/team" }, { "lcv", string.Empty }, { "ios", false },
                { "exp2r", a.exp2r }, { "exp2t", a.exp2t }, { "liv", Liveness(a) },
                { "sd", a.signDays }, { "knapsack", KnapsackJson(a, true) }
            };
            // last season's rank: only while a finished season's reward waits to be claimed
            if (a.lldid > 0) { d["lldid"] = a.lldid; d["lldst"] = a.lldst; }
            a.gr.Clear();
            return d;
        }

        // today's sign-in: the day's reward (Sighin show_num < 0, by the number of days signed this month) and the
        // cumulative one reached today (show_num > 0: 1 coins, 2 diamonds, 3 resurrection cards, 4 the month's role)
        Res Sign(Account a)
        {
            string month = DateTime.Now.ToString("yyyy-M");
            if (a.signMonth != month) { a.signMonth = month; a.signDays.Clear(); }
            if (a.signDays.Contains(DateTime.Now.Day)) return Res.Msg(302, "今天已经签到过了");
            a.signDays.Add(DateTime.Now.Day);
            int days = a.signDays.Count, role = 0;
            foreach (SignRow row in Tables.Sign.Where(r => r.Day == days && r.ShowNum != 0))
            {
                int n = row.ShowNum > 0 ? row.ShowNum : rng.Next(row.Min, row.Max + 1);
                if (row.Type == 1) a.coin += n;
                else if (row.Type == 2) a.diamond += n;
                else if (row.Type == 3) Add(a, 103, n);
                else if (row.Type == 4)
                {
                    RoleRow r = Tables.Roles.Values.FirstOrDefault(x => x.CostType == 8 && x.Price == month);
                    if (r != null && !a.roles.ContainsKey(r.Id)) { a.roles[r.Id] = new RoleState(); role = r.Id; }
                }
            }
            Res res = new Res(301).Merge(Wallet(a)).Set("sd", a.signDays);
            return role > 0 ? res.Set("role", role) : res;
        }

        Res GameData(Account a)
        {
            List<Dictionary<string, object>> board = State.board.Select(BoardEvent).ToList();
            string knapsack = KnapsackJson(a, true);
            a.gp.Clear(); // the gifts the player data announced are counted by the lobby from here on
            return Missions(a).Set("knapsack", knapsack).Set("roles", RolesJson(a))
                .Set("board", board).Set("anv", Tables.AnnouncementVersion).Set("announcement", Tables.Announcements);
        }

        /// <summary>Today's tasks, liveness rewards and liveness.</summary>
        Res Missions(Account a)
        {
            int liv = Liveness(a);
            return new Res(500).Set("missions", ToJson(a.missions)).Set("liveness", ToJson(a.liveness)).Set("liv", liv);
        }

        void TodayMissions(Account a)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (a.missionDay == today) return;
            a.missionDay = today;
            a.missions.Clear();
            a.liveness.Clear();
            foreach (MissionRow m in Tables.Missions) a.missions[m.Id] = 0;
            for (int i = 1; i <= 4; i++) a.liveness[i] = 0;
        }

        /// <summary>Today's liveness: the activity of today's completed tasks (reward taken: -1).</summary>
        int Liveness(Account a)
        {
            TodayMissions(a);
            return Tables.Missions.Where(m => a.missions[m.Id] >= m.Target || a.missions[m.Id] == -1).Sum(m => m.Activity);
        }

        /// <summary>An action the server sees counts n for each of today's tasks whose icon names it (Mission table).</summary>
        internal void Mission(Account a, string icon, int n)
        {
            TodayMissions(a);
            foreach (MissionRow m in Tables.Missions.Where(m => m.Icon == icon && a.missions[m.Id] >= 0)) a.missions[m.Id] += n;
        }

        int SuperTimesToday(Account a)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (a.sltDay != today) { a.sltDay = today; a.slt = 0; }
            return a.slt;
        }

        /// <summary>The item of each lucky wheel slot: role slots show roles the player has not got yet.</summary>
        List<int> Lotterys(Account a)
        {
            List<int> candidates = Tables.Roles.Values.Where(r => (r.CostType == 1 || r.CostType == 2) && !a.roles.ContainsKey(r.Id)).Select(r => r.Id).OrderBy(i => i).ToList();
            if (candidates.Count == 0) candidates = Tables.Roles.Keys.OrderBy(i => i).ToList();
            List<int> lts = new List<int>();
            int n = 0;
            foreach (LotteryRow row in Tables.Lottery)
            {
                if (row.Item == 2) lts.Add(candidates.Count == 0 ? 0 : candidates[(n++ + a.id) % candidates.Count]);
                else lts.Add(row.Item);
            }
            a.lts = lts;
            return lts;
        }

        int RankOf(Account a, Func<Account, int> score)
        {
            int s = score(a);
            return 1 + State.accounts.Count(x => score(x) > s);
        }

        static int Count(Account a, int item) { int n; return a.knapsack.TryGetValue(item, out n) ? n : 0; }
        static void Add(Account a, int item, int n) { a.knapsack[item] = Count(a, item) + n; if (a.knapsack[item] <= 0) a.knapsack.Remove(item); }

        // the knapsack as the login answers show it: without the top-up gifts they announce (the lobby counts those itself)
        static string KnapsackJson(Account a, bool lessGifts = false)
        {
            Func<KeyValuePair<int, int>, int> count = kv => kv.Value - (lessGifts ? a.gp.Count(g => g == kv.Key) : 0);
            return ToJson(a.knapsack.Where(kv => count(kv) > 0).ToDictionary(kv => kv.Key.ToString(), count));
        }

        static string RolesJson(Account a)
        {
            return ToJson(a.roles.ToDictionary(kv => kv.Key.ToString(), kv => new Dictionary<string, object> { { "lv", kv.Value.lv }, { "sk", kv.Value.sk } }));
        }

        // the skills whose three roles' levels add up to 9 (skill table: unlock_role1..3)
        int[] UnlockedSkills(Account a)
        {
            return Tables.Skills.Values.Where(s => s.Roles.Sum(r => a.roles.ContainsKey(r) ? a.roles[r].lv : 0) >= 9).Select(s => s.Id).ToArray();
        }

        Res SelectRole(Account a, int role)
        {
            RoleState rs;
            if (!a.roles.TryGetValue(role, out rs)) return Res.Msg(302, "未拥有该角色");
            a.rid = role;
            return new Res(301).Set("rlv", rs.lv).Set("sk", rs.sk);
        }

        // a role's next level costs runes of its quality (rune_one..three) and opens its next skill slot
        Res LevelUpRole(Account a, int role)
        {
            RoleState rs;
            RoleRow row;
            if (!a.roles.TryGetValue(role, out rs) || !Tables.Roles.TryGetValue(role, out row)) return Res.Msg(302, "未拥有该角色");
            if (rs.lv >= 3) return Res.Msg(302, "角色已满级");
            int rune = RuneOfQuality(row.Quality), need = row.Runes[rs.lv];
            if (Count(a, rune) < need) return Res.Msg(302, "符文不足");
            Add(a, rune, -need);
            rs.lv++;
            if (rs.sk[rs.lv - 1] < 0) rs.sk[rs.lv - 1] = 0;
            return new Res(301).Set("roles", RolesJson(a)).Set("knapsack", KnapsackJson(a)).Set("sk", UnlockedSkills(a));
        }

        // a coin (1) or diamond (2) role whose unlock level the player has reached, for the Role row's price
        Res BuyRole(Account a, int role)
        {
            RoleRow row;
            if (!Tables.Roles.TryGetValue(role, out row) || (row.CostType != 1 && row.CostType != 2) || a.lv < row.UnlockLevel) return Res.Msg(302, "该角色不能购买");
            if (a.roles.ContainsKey(role)) return Res.Msg(302, "已拥有该角色");
            Res refused = Pay(a, row.CostType, int.Parse(row.Price));
            if (refused != null) return refused;
            a.roles[role] = new RoleState();
            return new Res(700).Merge(Wallet(a));
        }

        Res EquipSkill(Account a, int role, int skill, int slot)
        {
            RoleState rs;
            if (!a.roles.TryGetValue(role, out rs) || slot < 0 || slot >= rs.sk.Length || rs.sk[slot] < 0) return Res.Msg(302, "技能槽未解锁");
            SkillRow row;
            if (skill != 0)
            {
                if (!Tables.Skills.TryGetValue(skill, out row)) return Res.Msg(302, "没有该技能");
                int levels = row.Roles.Sum(r => a.roles.ContainsKey(r) ? a.roles[r].lv : 0);
                if (levels < 9) return Res.Msg(302, "技能未解锁");
                for (int i = 0; i < rs.sk.Length; i++) if (rs.sk[i] == skill) rs.sk[i] = 0;
            }
            rs.sk[slot] = skill;
            return new Res(301).Set("roles", RolesJson(a));
        }
        #endregion

        #region store, knapsack, lottery
        /// <summary>Takes the price; null when paid, else the answer 701 / 702.</summary>
        static Res Pay(Account a, int currency, int price)
        {
            if (currency == 1)
            {
                if (a.coin < price) return new Res(701);
                a.coin -= price;
            }
            else if (currency == 2)
            {
                if (a.diamond < price) return new Res(702);
                a.diamond -= price;
            }
            else return Res.Msg(302, "该商品需要充值购买");
            return null;
        }

        Res Buy(Account a, int id)
        {
            StoreRow row;
            if (!Tables.Store.TryGetValue(id, out row) || row.ForSale != 1) return Res.Msg(302, "该商品不在售");
            Res refused = Pay(a, row.Currency, row.Price);
            if (refused != null) return refused;
            if (row.GetItem == 1) a.coin += row.GetNum;
            else Add(a, row.GetItem, row.GetNum);
            return new Res(700).Merge(Wallet(a));
        }

        Res UseExpCard(Account a, int item)
        {
            if (Count(a, item) < 1) return Res.Msg(302, "没有该双倍经验卡");
            Add(a, item, -1);
            if (item == 106) a.exp2r += 10;
            else a.exp2t = Math.Max(a.exp2t, Now) + (item == 105 ? 7 : 3) * 86400;
            return new Res(301).Set("exp2r", a.exp2r).Set("exp2t", a.exp2t).Set("knapsack", KnapsackJson(a));
        }

        // a role of the shop's roles (owned ones too: the box then gives its runes); -1 when there is none
        int RandomBoxRole()
        {
            List<int> ids = Tables.Roles.Values.Where(r => r.CostType == 1 || r.CostType == 2).Select(r => r.Id).ToList();
            return ids.Count == 0 ? -1 : ids[rng.Next(ids.Count)];
        }

        Res OpenBox(Account a, int item)
        {
            if (item < 121 || item > 124 || Count(a, item) < 1) return Res.Msg(302, "没有该宝箱");
            Add(a, item, -1);
            Mission(a, "Mission_Box", 1);
            int[] r = new int[6];    // A B C D R S
            int role = -1;
            switch (item)
            {
                case 121: r[0] = rng.Next(2, 5); r[1] = rng.Next(1, 3); break;
                case 122: r[0] = rng.Next(3, 6); r[1] = rng.Next(2, 4); r[2] = rng.Next(1, 3); r[3] = 1; break;
                case 123: r[0] = rng.Next(4, 8); r[1] = rng.Next(3, 6); r[2] = rng.Next(2, 4); r[3] = rng.Next(1, 3); r[4] = rng.Next(0, 2); if (rng.Next(10) == 0) role = RandomBoxRole(); break;
                case 124: r[2] = rng.Next(2, 4); r[3] = rng.Next(2, 4); r[4] = 1; r[5] = rng.Next(1, 3); if (rng.Next(5) == 0) role = RandomBoxRole(); break;
            }
            for (int i = 0; i < 6; i++) if (r[i] > 0) Add(a, 111 + i, r[i]);
            RoleRow boxRole;
            if (a.roles.ContainsKey(role) && Tables.Roles.TryGetValue(role, out boxRole)) Add(a, RuneOfQuality(boxRole.Quality), boxRole.RuneReturn);
            else if (role > 0) a.roles[role] = new RoleState();
            Dictionary<string, object> contents = new Dictionary<string, object>
            { { "ra", r[0] }, { "rb", r[1] }, { "rc", r[2] }, { "rd", r[3] }, { "rr", r[4] }, { "rs", r[5] }, { "role", role } };
            return new Res(500).Set("contents", ToJson(contents)).Set("knapsack", KnapsackJson(a));
        }

        Res Rune(Account a, int rune, int num, int type)
        {
            int[] data;
            if (!Tables.Runes.TryGetValue(rune, out data) || num < 1) return Res.Msg(302, "没有该符文");
            if (type == 0)
            {
                if (Count(a, rune) < num) return Res.Msg(302, "符文不足");
                Add(a, rune, -num);
                Add(a, 117, num * data[0]);
            }
            else
            {
                if (Count(a, 117) < num * data[1]) return Res.Msg(302, "印记碎片不足");
                Add(a, 117, -num * data[1]);
                Add(a, rune, num);
            }
            return new Res(301).Set("knapsack", KnapsackJson(a));
        }

        static int RuneOfQuality(string q)
        {
            switch (q) { case "A": return 111; case "B": return 112; case "C": return 113; case "D": return 114; case "R": return 115; case "S": return 116; }
            return 111;
        }

        Res Lottery(Account a, string type)
        {
            bool super = type == "super";
            int draws = super ? 3 : 1;
            if (!super)
            {
                if (Count(a, 131) > 0) Add(a, 131, -1);
                else
                {
                    StoreRow price;
                    Tables.Store.TryGetValue(24, out price);
                    Res refused = Pay(a, price == null ? 1 : price.Currency, price == null ? 1000 : price.Price);
                    if (refused != null) return refused;
                }
                a.nlt++;
            }
            else
            {
                if (Count(a, 132) > 0) Add(a, 132, -1);
                else
                {
                    int times = SuperTimesToday(a) + 1;
                    int cost = 0;
                    foreach (KeyValuePair<int, int> kv in Tables.SuperLotteryCost) if (kv.Key <= times) cost = kv.Value;
                    Res refused = Pay(a, 2, cost);
                    if (refused != null) return refused;
                    a.slt = times;
                }
            }
            List<int> lts = a.lts.Count == Tables.Lottery.Count ? a.lts : Lotterys(a);   // the wheel the player was shown
            List<int> rewards = new List<int>();
            List<int> extra = new List<int>();
            int total = Tables.Lottery.Sum(r => Math.Max(0, r.Chance));
            for (int n = 0; n < draws && total > 0; n++)
            {
                int pick = rng.Next(total);
                LotteryRow row = Tables.Lottery.First(r => (pick -= Math.Max(0, r.Chance)) < 0);
                // the 10th normal draw gives the A~C role slot ("再抽N次,必送A~C级人物")
                LotteryRow sure = Tables.Lottery.FirstOrDefault(r => r.Item == 2 && "ABC".Contains(r.Quality));
                if (!super && a.nlt >= 10 && sure != null) row = sure;
                if (!super && (a.nlt >= 10 || row.Item == 2)) a.nlt = 0;
                rewards.Add(row.Id);
                if (row.Item == 2)
                {
                    int role = lts[Tables.Lottery.IndexOf(row)];
                    if (a.roles.ContainsKey(role))
                    {
                        extra.Add(role);
                        RoleRow rr;
                        if (Tables.Roles.TryGetValue(role, out rr)) Add(a, RuneOfQuality(rr.Quality), rr.RuneReturn);
                    }
                    else a.roles[role] = new RoleState();
                }
                else Add(a, row.Item, row.Num);
            }
            return new Res(500).Set("rewards", ToJson(rewards)).Set("extra_roles", extra).Merge(Wallet(a)).Set("nlt", a.nlt).Set("slt", a.slt + 1);
        }
        #endregion

        #region rank, invite
        Res Rank(Account a)
        {
            Func<Func<Account, int>, string> list = score =>
                "[" + string.Join(", ", State.accounts.Where(x => x.nnSet).OrderByDescending(score).Take(50)
                    .Select(x => "[\"" + x.nn + "\", \"" + x.country + "\", \"" + x.region + "\", " + score(x) + "]")) + "]";
            string ladder = "[" + string.Join(", ", State.accounts.Where(x => x.nnSet).OrderByDescending(x => x.ldid * 100 + x.ldst).Take(50)
                .Select(x => "[\"" + x.nn + "\", \"" + x.country + "\", \"" + x.region + "\", " + x.ldid + ", " + x.ldst + "]")) + "]";
            Dictionary<string, object> rank = new Dictionary<string, object>
            {
                { "p", RankOf(a, x => x.ps) }, { "t", RankOf(a, x => x.ts) }, { "h", RankOf(a, x => x.hk) }, { "l", RankOf(a, x => x.ldid * 100 + x.ldst) },
                { "time", 60 }, { "title", "排行榜" },
                { "pmr", list(x => x.ps) }, { "tmr", list(x => x.ts) }, { "hmr", list(x => x.hk) }, { "ldr", ladder }
            };
            return new Res(500).Set("rank", ToJson(rank));
        }

        // the season reward of the rank the last season ended at (Ladder: type 1 coins, 3 diamonds, else a knapsack item)
        void ClaimSeasonReward(Account a)
        {
            int[] r;
            if (a.lldid <= 0 || !Tables.LadderRewards.TryGetValue(a.lldid, out r)) return;
            for (int i = 0; i < r.Length; i += 2)
            {
                if (r[i] == 1) a.coin += r[i + 1];
                else if (r[i] == 3) a.diamond += r[i + 1];
                else Add(a, r[i], r[i + 1]);
            }
            a.lldid = 0;
            a.lldst = 0;
        }

        Res InviteReplacement(Account a, string name, string phone)
        {
            Account inviter = State.ByName(name);
            if (inviter == null || inviter.id == a.id || (inviter.phone != null && inviter.phone != phone)) return new Res(1101);
            if (a.invited) return new Res(1102);
            const int reward = 500;
            a.invited = true;
            a.inviter = inviter.id;
            a.coin += reward;
            a.rci += reward;
            inviter.ipn++;
            return new Res(1100).Set("coin", a.coin).Set("rewards", a.rci).Set("msg", "领取成功，获得" + reward + "金币");
        }
        #endregion
    }

    internal static class ResExtensions
    {
        public static Res Merge(this Res r, Dictionary<string, object> d)
        {
            foreach (KeyValuePair<string, object> kv in d) r.Data[kv.Key] = kv.Value;
            return r;
        }
    }
}
