// Stand-in for the game server's configuration database (not available): PK.db built from data/*.sql with
// Microsoft.Data.Sqlite, and the rows the server's rules read from it (store, roles, lottery, levels, runes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Data.Sqlite;

namespace GameServerStandIn
{
    internal sealed class StoreRow { public int Id, GetItem, GetNum, Currency, Price, ForSale; public string Name, StoreType; }
    internal sealed class RoleRow { public int Id, CostType, RuneReturn, UnlockLevel; public int[] Runes; public string Name, Price, Quality; }
    internal sealed class LotteryRow { public int Id, Item, Num, Chance; public string Quality; }
    internal sealed class SkillRow { public int Id; public int[] Roles; }
    internal sealed class SignRow { public int Id, Type, ShowNum, Min, Max, Day; }
    internal sealed class MissionRow { public int Id, Target, Activity; public string Icon; }

    internal sealed class GameTables
    {
        public string DbFile;
        public string Md5;
        public readonly Dictionary<int, StoreRow> Store = new Dictionary<int, StoreRow>();
        public readonly Dictionary<int, RoleRow> Roles = new Dictionary<int, RoleRow>();
        public readonly List<LotteryRow> Lottery = new List<LotteryRow>();
        public readonly SortedDictionary<int, int> SuperLotteryCost = new SortedDictionary<int, int>();
        public readonly SortedDictionary<int, int> LevelExp = new SortedDictionary<int, int>();
        public readonly Dictionary<int, int[]> LevelRewards = new Dictionary<int, int[]>();   // level -> {coin, diamond} paid on passing it
        public readonly Dictionary<int, int[]> Runes = new Dictionary<int, int[]>();   // id -> {disenchant, enchant}
        public readonly Dictionary<int, SkillRow> Skills = new Dictionary<int, SkillRow>();
        public readonly List<int> LadderIds = new List<int>();
        public readonly Dictionary<int, int[]> LadderRewards = new Dictionary<int, int[]>();   // id -> {type1, num1, type2, num2, type3, num3}
        public readonly List<SignRow> Sign = new List<SignRow>();   // Sighin: show_num < 0 the day's reward, > 0 cumulative
        public readonly List<MissionRow> Missions = new List<MissionRow>();   // the daily tasks; icon names the action counted
        public string Announcements = "[]";                 // data/announcements.json: the announcement list (prt, type, tab, title, ctx)
        public int AnnouncementVersion;

        public static GameTables Build(string folder)
        {
            GameTables t = new GameTables();
            string dir = Path.Combine(Path.GetTempPath(), "peekaboo-gameserver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            t.DbFile = Path.Combine(dir, "PK.db");
            SqliteConnectionStringBuilder b = new SqliteConnectionStringBuilder { DataSource = t.DbFile, Pooling = false };
            using (SqliteConnection c = new SqliteConnection(b.ToString()))
            {
                c.Open();
                if (folder != null && Directory.Exists(folder))
                {
                    string[] files = Directory.GetFiles(folder, "*.sql");
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string f in files)
                    {
                        using (SqliteCommand cmd = c.CreateCommand())
                        {
                            cmd.CommandText = File.ReadAllText(f);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    ServerCore.Log("no game data folder: PK.db is empty");
                }
                t.Read(c);
            }
            string notes = folder == null ? null : Path.Combine(folder, "announcements.json");
            if (notes != null && File.Exists(notes)) t.Announcements = File.ReadAllText(notes);
            using (MD5 md5 = MD5.Create())
                t.AnnouncementVersion = BitConverter.ToInt32(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(t.Announcements)), 0) & int.MaxValue;
            using (MD5 md5 = MD5.Create())
                t.Md5 = BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(t.DbFile))).Replace("-", string.Empty).ToLowerInvariant();
            return t;
        }

        void Read(SqliteConnection c)
        {
            Each(c, "Store", r => Store[I(r, "id")] = new StoreRow
            {
                Id = I(r, "id"), GetItem = I(r, "get_item"), GetNum = I(r, "get_num"), Currency = I(r, "currency"),
                Price = I(r, "price"), ForSale = I(r, "for_sale"), Name = S(r, "name"), StoreType = S(r, "store_type")
            });
            Each(c, "Role", r => Roles[I(r, "id")] = new RoleRow
            {
                Id = I(r, "id"), CostType = I(r, "cost_type"), RuneReturn = I(r, "rune_return"), UnlockLevel = I(r, "unlock_level"), Name = S(r, "name"),
                Price = S(r, "price"), Quality = S(r, "quality"), Runes = new[] { I(r, "rune_one"), I(r, "rune_two"), I(r, "rune_three") }
            });
            Each(c, "lottery", r => Lottery.Add(new LotteryRow { Id = I(r, "id"), Item = I(r, "item"), Num = I(r, "num"), Chance = I(r, "chance"), Quality = S(r, "quality") }));
            Lottery.Sort((a, b) => a.Id.CompareTo(b.Id));
            Each(c, "SuperLotteryCost", r => SuperLotteryCost[I(r, "times")] = I(r, "cost"));
            Each(c, "Level", r => { LevelExp[I(r, "level")] = I(r, "exp"); LevelRewards[I(r, "level")] = new[] { I(r, "coin"), I(r, "diamond") }; });
            Each(c, "Rune", r => Runes[I(r, "id")] = new[] { I(r, "disenchant"), I(r, "enchant") });
            Each(c, "skill", r => Skills[I(r, "id")] = new SkillRow { Id = I(r, "id"), Roles = new[] { I(r, "unlock_role1"), I(r, "unlock_role2"), I(r, "unlock_role3") } });
            Each(c, "Ladder", r =>
            {
                LadderIds.Add(I(r, "id"));
                LadderRewards[I(r, "id")] = new[] { I(r, "reward_type1"), I(r, "reward_num1"), I(r, "reward_type2"), I(r, "reward_num2"), I(r, "reward_type3"), I(r, "reward_num3") };
            });
            LadderIds.Sort();
            Each(c, "Sighin", r => Sign.Add(new SignRow { Id = I(r, "reward_id"), Type = I(r, "reward_type"), ShowNum = I(r, "show_num"), Min = I(r, "min_num"), Max = I(r, "max_num"), Day = I(r, "day") }));
            Each(c, "Mission", r => Missions.Add(new MissionRow { Id = I(r, "id"), Target = I(r, "target_num"), Activity = I(r, "activity"), Icon = S(r, "icon") }));
        }

        static void Each(SqliteConnection c, string table, Action<SqliteDataReader> row)
        {
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table' AND name=$n";
                cmd.Parameters.AddWithValue("$n", table);
                if (cmd.ExecuteScalar() == null) return;
            }
            using (SqliteCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "SELECT * FROM \"" + table + "\"";
                using (SqliteDataReader r = cmd.ExecuteReader())
                    while (r.Read()) row(r);
            }
        }

        static int I(SqliteDataReader r, string col)
        {
            object v = r[col];
            if (v == null || v is DBNull) return 0;
            double d;
            return double.TryParse(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        static string S(SqliteDataReader r, string col)
        {
            object v = r[col];
            return v == null || v is DBNull ? string.Empty : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Roles every new player owns: those priced 0 in coins or diamonds.</summary>
        public List<int> DefaultRoles()
        {
            List<int> ids = new List<int>();
            foreach (RoleRow r in Roles.Values)
                if ((r.CostType == 1 || r.CostType == 2) && r.Price == "0") ids.Add(r.Id);
            ids.Sort();
            if (ids.Count == 0 && Roles.Count > 0) { List<int> all = new List<int>(Roles.Keys); all.Sort(); ids.Add(all[0]); }
            return ids;
        }
    }
}
