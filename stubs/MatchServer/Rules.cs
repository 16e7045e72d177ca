// Stand-in for the match server plugin's game rules (the C++ plugin is not available): the mode tables of the game data (Game_*Mode, Matching_*Mode in data/*.sql), read the way GamePlayData reads them (row order), with defaults when absent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace PhotonStub.Server
{
    internal sealed class Rules
    {
        // Game_*Mode fields by row index, as GamePlayData maps them
        static readonly string[] PersonalFields = { "MaxHp", "MaxEnergy", "NormalSpeed", "InitialEnergy", "FastSpeed", "GhostHealthLostPerSec", "TurnToGhostHealthLost", "EnergyConsumptionPerSec", "EnergyRegenerationPerBean", "RenewalofTools", "RenewaloBean", "OpenBoxTime", "DizzyTime" };
        static readonly string[] TeamFields = { "MaxHp", "MaxEnergy", "NormalSpeed", "InitialEnergy", "FastSpeed", "GhostHealthLostPerSec", "TurnToGhostHealthLost", "EnergyConsumptionPerSec", "EnergyRegenerationPerBean", "RenewalofTools", "RenewaloBean", "OpenBoxTime", "DizzyTime", "SecondTransformTime", "RenewalofLighting", "TeamLightingNum", "EnergyRecoverPerSec", "OpenLightingTime", "LightingDamage", "LightingNumMax", "BornInvincibleTime", "RebornTime", "ReviveInvincibleTime", "Team1GhostNum", "Team2GhostNum", "", "GhostDizzyTime", "ReviveHPReduce", "ReviveHP", "GraveSpeed" };
        static readonly string[] HuntFields = { "MaxHp", "MaxEnergy", "NormalSpeed", "InitialEnergy", "FastSpeed", "GhostHealthLostPerSec", "TurnToGhostHealthLost", "EnergyConsumptionPerSec", "EnergyRegenerationPerBean", "RenewalofTools", "RenewaloBean", "OpenBoxTime", "DizzyTime", "", "", "", "", "basicRepowerPerSecond", "RebornTime", "BasicGhostTime", "DemonMarkNum", "DemonMarkRebornTime", "GetDemonMarkTime", "RenewalofExpPotion", "ExpPotionMaxNum", "GetExpPotionTime", "GhostDamage", "BoxNumMax", "ReviveInvincibleTime", "AddExpPerTurn", "AngelMarkNum" };
        static readonly string[] MatchingFields = { "PlayerNum", "WaitngTime", "ExitTime", "ShowTimeMin", "ShowTimeMax", "AdditiveTime", "GameTime", "MinAINum" };

        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public float this[string field]
        {
            get { float v; return values.TryGetValue(field, out v) ? v : 0f; }
        }

        /// <summary>The rules of a mode (GameMode numbers: 1 single, 2 team, 4 guidance, 5 hunt, 6 singleFriend, 7 teamFriend, 8 huntFriend).</summary>
        public static Rules For(int mode, string dataFolder)
        {
            Rules r = new Rules();
            bool team = mode == 2 || mode == 7;
            bool hunt = mode == 5 || mode == 8;
            // defaults, used when the data tables are not there
            r.Set("MaxHp", 100); r.Set("GhostHealthLostPerSec", 2); r.Set("TurnToGhostHealthLost", 10); r.Set("RenewalofTools", 15);
            r.Set("RenewaloBean", 10); r.Set("OpenBoxTime", 2); r.Set("DizzyTime", 2); r.Set("RenewalofLighting", 20); r.Set("TeamLightingNum", 5);
            r.Set("OpenLightingTime", 2); r.Set("LightingNumMax", 3); r.Set("RebornTime", 3); r.Set("ReviveHP", 50); r.Set("ReviveHPReduce", 20);
            r.Set("Team1GhostNum", 1); r.Set("Team2GhostNum", 1); r.Set("GhostDamage", 20); r.Set("DemonMarkNum", 3); r.Set("DemonMarkRebornTime", 20);
            r.Set("GetDemonMarkTime", 2); r.Set("ExpPotionMaxNum", 3); r.Set("RenewalofExpPotion", 20); r.Set("GetExpPotionTime", 2); r.Set("BoxNumMax", 6);
            r.Set("AngelMarkNum", 1); r.Set("AddExpPerTurn", 10); r.Set("BasicGhostTime", 30);
            r.Set("PlayerNum", team ? 6 : hunt ? 10 : 5); r.Set("WaitngTime", 5); r.Set("GameTime", hunt ? 300 : team ? 300 : 0); r.Set("AdditiveTime", 60); r.Set("MinAINum", 2);
            if (dataFolder != null)
            {
                SqlTables tables = SqlTables.Load(dataFolder);
                string game = team ? "Game_TeamMode" : hunt ? "Game_HuntingMode" : "Game_PersonalMode";
                string matching = team ? "Matching_TeamMode" : hunt ? "Matching_HuntingMode" : "Matching_PersonalMode";
                r.Apply(tables, game, team ? TeamFields : hunt ? HuntFields : PersonalFields);
                r.Apply(tables, matching, MatchingFields);
            }
            return r;
        }

        void Set(string f, float v) { values[f] = v; }

        void Apply(SqlTables tables, string table, string[] fields)
        {
            List<Dictionary<string, string>> rows = tables.Rows(table);
            for (int i = 0; i < rows.Count && i < fields.Length; i++)
            {
                string s;
                float v;
                if (fields[i].Length > 0 && rows[i].TryGetValue("value", out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) values[fields[i]] = v;
            }
        }
    }

    /// <summary>The rows of the INSERT statements in the data/*.sql files (column names from the INSERT or the CREATE TABLE).</summary>
    internal sealed class SqlTables
    {
        readonly Dictionary<string, List<string>> columns = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<Dictionary<string, string>>> rows = new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, SqlTables> cache = new Dictionary<string, SqlTables>();

        public static SqlTables Load(string folder)
        {
            lock (cache)
            {
                SqlTables t;
                if (cache.TryGetValue(folder, out t)) return t;
                t = new SqlTables();
                if (Directory.Exists(folder))
                {
                    foreach (string file in Directory.GetFiles(folder, "*.sql"))
                    {
                        try { t.Parse(File.ReadAllText(file)); }
                        catch (Exception e) { ServerCore.Log("cannot read " + file + ": " + e.Message); }
                    }
                }
                cache[folder] = t;
                return t;
            }
        }

        public List<Dictionary<string, string>> Rows(string table)
        {
            List<Dictionary<string, string>> r;
            return rows.TryGetValue(table, out r) ? r : new List<Dictionary<string, string>>();
        }

        void Parse(string sql)
        {
            int i = 0;
            while (i < sql.Length)
            {
                int create = IndexOfWord(sql, "CREATE TABLE", i);
                int insert = IndexOfWord(sql, "INSERT INTO", i);
                if (create < 0 && insert < 0) return;
                if (create >= 0 && (insert < 0 || create < insert))
                {
                    int p = create + 12;
                    string name = ReadName(sql, ref p);
                    int open = sql.IndexOf('(', p);
                    if (open < 0) return;
                    int close = MatchParen(sql, open);
                    List<string> cols = new List<string>();
                    foreach (string def in SplitTop(sql.Substring(open + 1, close - open - 1)))
                    {
                        string d = def.Trim();
                        if (d.Length == 0) continue;
                        string upper = d.ToUpperInvariant();
                        if (upper.StartsWith("PRIMARY") || upper.StartsWith("UNIQUE") || upper.StartsWith("FOREIGN") || upper.StartsWith("CONSTRAINT") || upper.StartsWith("CHECK")) continue;
                        int q = 0;
                        cols.Add(ReadName(d, ref q));
                    }
                    columns[name] = cols;
                    i = close + 1;
                }
                else
                {
                    int p = insert + 11;
                    string name = ReadName(sql, ref p);
                    while (p < sql.Length && char.IsWhiteSpace(sql[p])) p++;
                    List<string> cols = null;
                    if (p < sql.Length && sql[p] == '(')
                    {
                        int close = MatchParen(sql, p);
                        cols = new List<string>();
                        foreach (string c in SplitTop(sql.Substring(p + 1, close - p - 1))) { int q = 0; cols.Add(ReadName(c.Trim(), ref q)); }
                        p = close + 1;
                    }
                    if (cols == null) columns.TryGetValue(name, out cols);
                    int values = IndexOfWord(sql, "VALUES", p);
                    if (values < 0) return;
                    p = values + 6;
                    List<Dictionary<string, string>> list;
                    if (!rows.TryGetValue(name, out list)) rows[name] = list = new List<Dictionary<string, string>>();
                    while (true)
                    {
                        while (p < sql.Length && char.IsWhiteSpace(sql[p])) p++;
                        if (p >= sql.Length || sql[p] != '(') break;
                        int close = MatchParen(sql, p);
                        List<string> vals = SplitTop(sql.Substring(p + 1, close - p - 1));
                        Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        for (int k = 0; k < vals.Count; k++)
                        {
                            string key = cols != null && k < cols.Count ? cols[k] : "c" + k;
                            row[key] = Unquote(vals[k].Trim());
                        }
                        list.Add(row);
                        p = close + 1;
                        while (p < sql.Length && char.IsWhiteSpace(sql[p])) p++;
                        if (p < sql.Length && sql[p] == ',') { p++; continue; }
                        break;
                    }
                    i = p;
                }
            }
        }

        static int IndexOfWord(string s, string word, int from)
        {
            return s.IndexOf(word, from, StringComparison.OrdinalIgnoreCase);
        }

        static string ReadName(string s, ref int p)
        {
            while (p < s.Length && char.IsWhiteSpace(s[p])) p++;
            if (s.Substring(p).StartsWith("IF NOT EXISTS", StringComparison.OrdinalIgnoreCase)) { p += 13; while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }
            StringBuilder sb = new StringBuilder();
            if (p < s.Length && (s[p] == '"' || s[p] == '`' || s[p] == '['))
            {
                char end = s[p] == '[' ? ']' : s[p];
                p++;
                while (p < s.Length && s[p] != end) sb.Append(s[p++]);
                p++;
            }
            else
            {
                while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_')) sb.Append(s[p++]);
            }
            return sb.ToString();
        }

        static int MatchParen(string s, int open)
        {
            int depth = 0;
            bool inString = false;
            for (int i = open; i < s.Length; i++)
            {
                char c = s[i];
                if (inString) { if (c == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i++; else inString = false; } continue; }
                if (c == '\'') inString = true;
                else if (c == '(') depth++;
                else if (c == ')') { depth--; if (depth == 0) return i; }
            }
            return s.Length - 1;
        }

        static List<string> SplitTop(string s)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool inString = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (inString) { if (c == '\'') { if (i + 1 < s.Length && s[i + 1] == '\'') i++; else inString = false; } continue; }
                if (c == '\'') inString = true;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        static string Unquote(string v)
        {
            if (v.Length >= 2 && v[0] == '\'' && v[v.Length - 1] == '\'') return v.Substring(1, v.Length - 2).Replace("''", "'");
            if (v.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return null;
            return v;
        }
    }
}
