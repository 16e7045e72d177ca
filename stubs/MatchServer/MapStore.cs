// Stand-in for the match server plugin's map data (the C++ plugin is not available): reads the Tiled map files of data/maps the way the game's MapUtils does (tile property "Type", else layer property "Type").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace PhotonStub.Server
{
    internal struct Cell : IEquatable<Cell>
    {
        public int X, Y;
        public Cell(int x, int y) { X = x; Y = y; }
        public bool Equals(Cell o) { return X == o.X && Y == o.Y; }
        public override bool Equals(object o) { return o is Cell && Equals((Cell)o); }
        public override int GetHashCode() { return X * 7919 + Y; }
        public override string ToString() { return X + "A" + Y; }
    }

    /// <summary>One map: its size and the cells of each tile type.</summary>
    internal sealed class MapInfo
    {
        public string Name;
        public int Width, Height;
        public readonly Dictionary<Cell, string> Types = new Dictionary<Cell, string>();

        public IEnumerable<Cell> OfType(string type) { return Types.Where(kv => kv.Value == type).Select(kv => kv.Key).OrderBy(c => c.Y * Width + c.X); }

        /// <summary>The index the game's items carry (map index x + y * width, also their sorting order).</summary>
        public int Index(Cell c) { return c.X + c.Y * Width; }

        /// <summary>"xAyAindex", the key format of the game's map events.</summary>
        public string Key(Cell c) { return c.X + "A" + c.Y + "A" + Index(c); }
    }

    internal sealed class MapStore
    {
        readonly Dictionary<string, MapInfo> cache = new Dictionary<string, MapInfo>();

        public string Folder
        {
            get
            {
                if (!string.IsNullOrEmpty(MatchServer.MapFolder)) return MatchServer.MapFolder;
                string env = Environment.GetEnvironmentVariable("PEEKABOO_MAPS");
                if (!string.IsNullOrEmpty(env)) return env;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string p = Path.Combine(d.FullName, "data", "maps");
                        if (Directory.Exists(p)) return p;
                    }
                }
                return null;
            }
        }

        /// <summary>The map names (file names of the .json maps).</summary>
        public List<string> Names()
        {
            string folder = Folder;
            if (folder == null || !Directory.Exists(folder)) return new List<string>();
            return Directory.GetFiles(folder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToList();
        }

        /// <summary>The map's data, or an empty map of that name when its file is missing.</summary>
        public MapInfo Get(string name)
        {
            lock (cache)
            {
                MapInfo m;
                if (cache.TryGetValue(name ?? string.Empty, out m)) return m;
                m = Load(name);
                cache[name ?? string.Empty] = m;
                return m;
            }
        }

        MapInfo Load(string name)
        {
            MapInfo info = new MapInfo { Name = name };
            string folder = Folder;
            string path = folder == null ? null : Path.Combine(folder, name + ".json");
            if (path == null || !File.Exists(path))
            {
                ServerCore.Log("map file not found for '" + name + "' in " + (folder ?? "<no data/maps folder>"));
                return info;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = doc.RootElement;
                info.Width = (int)Num(root, "width");
                info.Height = (int)Num(root, "height");
                List<KeyValuePair<int, Dictionary<int, string>>> sets = new List<KeyValuePair<int, Dictionary<int, string>>>();
                JsonElement tilesets;
                if (root.TryGetProperty("tilesets", out tilesets))
                {
                    foreach (JsonElement ts in tilesets.EnumerateArray())
                    {
                        Dictionary<int, string> types = new Dictionary<int, string>();
                        JsonElement tp;
                        if (ts.TryGetProperty("tileproperties", out tp) && tp.ValueKind == JsonValueKind.Object)
                        {
                            foreach (JsonProperty tile in tp.EnumerateObject())
                            {
                                string t = PropertyType(tile.Value);
                                if (t != null) types[int.Parse(tile.Name)] = t;
                            }
                        }
                        JsonElement tiles;
                        if (ts.TryGetProperty("tiles", out tiles) && tiles.ValueKind == JsonValueKind.Array)
                        {
                            foreach (JsonElement tile in tiles.EnumerateArray())
                            {
                                JsonElement props, id;
                                if (tile.TryGetProperty("id", out id) && tile.TryGetProperty("properties", out props))
                                {
                                    string t = PropertyType(props);
                                    if (t != null) types[id.GetInt32()] = t;
                                }
                            }
                        }
                        sets.Add(new KeyValuePair<int, Dictionary<int, string>>((int)Num(ts, "firstgid"), types));
                    }
                }
                List<KeyValuePair<int[], string>> layers = new List<KeyValuePair<int[], string>>();
                JsonElement jl;
                if (root.TryGetProperty("layers", out jl))
                {
                    foreach (JsonElement layer in jl.EnumerateArray())
                    {
                        JsonElement data, props;
                        int[] cells = new int[0];
                        if (layer.TryGetProperty("data", out data) && data.ValueKind == JsonValueKind.Array)
                            cells = data.EnumerateArray().Select(e => (int)e.GetDouble()).ToArray();
                        string layerType = layer.TryGetProperty("properties", out props) ? PropertyType(props) : null;
                        layers.Add(new KeyValuePair<int[], string>(cells, layerType));
                    }
                }
                for (int i = 0; i < info.Width * info.Height; i++)
                {
                    string type = null;
                    for (int l = layers.Count - 1; l >= 0 && type == null; l--)
                    {
                        int[] cells = layers[l].Key;
                        if (i >= cells.Length || cells[i] == 0) continue;
                        int gid = cells[i];
                        KeyValuePair<int, Dictionary<int, string>> owner = sets.Where(s => s.Key <= gid).OrderByDescending(s => s.Key).FirstOrDefault();
                        if (owner.Value != null) owner.Value.TryGetValue(gid - owner.Key, out type);
                        if (type == null) type = layers[l].Value;
                    }
                    info.Types[new Cell(i % info.Width, i / info.Width)] = type;
                }
            }
            return info;
        }

        static double Num(JsonElement e, string name)
        {
            JsonElement v;
            if (!e.TryGetProperty(name, out v)) return 0;
            return v.ValueKind == JsonValueKind.Number ? v.GetDouble() : double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The "Type" property in either Tiled layout: {"Type": "road"} or [{"name":"Type","value":"road"}].</summary>
        static string PropertyType(JsonElement props)
        {
            if (props.ValueKind == JsonValueKind.Object)
            {
                JsonElement t;
                if (props.TryGetProperty("Type", out t)) return t.ToString();
            }
            else if (props.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement p in props.EnumerateArray())
                {
                    JsonElement n, v;
                    if (p.TryGetProperty("name", out n) && n.GetString() == "Type" && p.TryGetProperty("value", out v)) return v.ToString();
                }
            }
            return null;
        }
    }
}
