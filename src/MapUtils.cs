/*
 * Loads a Tiled map and holds every static structure a match uses on it. loadMapData clears the
 * previous state, reads the JSON (unzipping the map archive if needed) and works out each tile's
 * type from its layers and tilesets. It records walkability per pathfinding index, applies server
 * blocks and doors, and builds two A* grid graphs. It then spawns grass patches, border colliders
 * and the server-listed items. Each item kind keeps one GameObject per tile in a dictionary, which
 * the eat and Create methods look up to hide, reuse or animate. Every coordinate helper reads
 * mapData, so loadMapData must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Pathfinding;
using LitJson;

/// <summary>
/// 地图工具：瓦片地图数据、坐标转换、寻路图和地图物品（能量、宝箱、光芒、鬼头、天使、经验瓶、草丛）
/// 坐标空间：瓦片坐标 MapPos(x 向右, y 向下)；地图索引 x + y * width；寻路索引（A* 网格，z 向上）(height - 1 - y) * width + x；
/// 第二张寻路图（贴墙走）的 NodeIndex 再加 width * height。
/// </summary>
public static class MapUtils
{
    /// <summary>
    /// 瓦片地图坐标
    /// </summary>
    public struct MapPos : IEquatable<MapPos>
    {
        public int x;
        public int y;

        public static MapPos zero = new MapPos();

        public MapPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// 两个瓦片之间的距离（以格为单位）
        /// </summary>
        public static float Distance(ref MapPos a, ref MapPos b)
        {
            // Euclidean distance in tiles; for example (0,0) to (3,4) is 5.
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }

        public bool Equals(MapPos other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            return obj is MapPos && Equals((MapPos)obj);
        }

        public override int GetHashCode()
        {
            // The 397 factor keeps swapped coordinates apart: (1,0) hashes to 397, while (0,1)
            // hashes to 1.
            return (x * 397) ^ y;
        }

        public static bool operator ==(MapPos a, MapPos b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(MapPos a, MapPos b)
        {
            return !a.Equals(b);
        }

        public override string ToString()
        {
            // Uses the same 'A' separator that parseKey splits on, so (3,5) prints as "3A5".
            return x + "A" + y;
        }
    }

    //地图预设体（Tiled2Unity）
    public static GameObject mapGo;
    //地图物品的父节点
    public static GameObject props;
    public static GameObject ghost;
    public static GameObject angel;
    private static GameObject powers;
    private static GameObject lightns;
    private static GameObject hides;
    private static GameObject empirs;

    /// <summary>
    /// Keyed by tile, one object per tile; the create methods reuse an existing entry instead of
    /// spawning a second object.
    /// </summary>
    public static Dictionary<MapPos, GameObject> propGoDict = new Dictionary<MapPos, GameObject>();
    public static Dictionary<MapPos, GameObject> powerGoDict = new Dictionary<MapPos, GameObject>();
    public static Dictionary<MapPos, GameObject> lightnGoDict = new Dictionary<MapPos, GameObject>();
    public static Dictionary<MapPos, GameObject> ghostGoDict = new Dictionary<MapPos, GameObject>();
    public static Dictionary<MapPos, GameObject> angelsGoDict = new Dictionary<MapPos, GameObject>();
    public static Dictionary<MapPos, GameObject> hideGoDic = new Dictionary<MapPos, GameObject>();
    private static Dictionary<MapPos, GameObject> empirGoDict = new Dictionary<MapPos, GameObject>();
    //白天被藏起来的天使
    private static List<MapPos> dayHiddenAngels = new List<MapPos>();

    //道路：瓦片 -> 出生点（一格 tilewidth/42 = 2 个单位，出生时的 1/0.7 偏移仍在同一格里）
    public static Dictionary<MapPos, MapPos> roads = new Dictionary<MapPos, MapPos>();
    public static List<MapPos> leftBorns = new List<MapPos>();
    public static List<MapPos> rightBorns = new List<MapPos>();

    //寻路索引对应的是否真地形（可行走）
    public static bool[] MapNodes = new bool[0];
    //最短路径图（第一张图），寻路遮罩 1
    public static GridGraph gridGraph;
    //贴墙走的图（第二张图），寻路遮罩 2
    private static GridGraph wallGraph;
    public static Seeker seeker;
    public static string currentMapName = string.Empty;

    /// <summary>
    /// Null until the first load; calculatePlayerTiledMapPosition checks this, while the other
    /// converters assume a loaded map.
    /// </summary>
    private static MapData mapData;

    //瓦片类型（地图 tileset 的 tileproperties.Type 或图层 properties.Type）
    private const string TYPE_ROAD = "road";
    private const string TYPE_OBSTACLE = "obstacle";
    private const string TYPE_BOUND = "bound";
    private const string TYPE_HIDE = "hide";
    private const string TYPE_PROPBOX = "propBox";
    private const string TYPE_POWER = "power";
    private const string TYPE_LIGHTN = "Lightn";
    private const string TYPE_LEFTBORN = "leftBorn";
    private const string TYPE_RIGHTBORN = "rightBorn";

    #region 地图加载
    /// <summary>
    /// 加载地图数据：地图文件、寻路图、草丛，以及服务器下发的宝箱、光芒、鬼头、经验瓶、天使
    /// 服务器格式 "xAyAindex"
    /// </summary>
    public static void loadMapData(object[] blocks, Dictionary<string, int> energies, object[] doors, string mapName, object[] flashlight, Dictionary<string, int> ghosts, Dictionary<string, int> empirs, Dictionary<string, int> angels)
    {
        // Replaces the dictionaries and lists with new ones rather than emptying them, so
        // references taken before this point keep the previous map's contents.
        clearMapData();
        currentMapName = mapName;
        // Must be set before the loop, because MapIndex2TiledMapPos, getTileType and the index
        // conversions all read it.
        mapData = readMapData(mapName);
        int width = (int)mapData.width;
        int height = (int)mapData.height;

        //真地形
        MapNodes = new bool[width * height];
        Dictionary<MapPos, string> types = new Dictionary<MapPos, string>();
        // Iteration follows layer 0's data, capped at width*height, but each tile's type is taken
        // from all layers by getTileType.
        int[] data = mapData.layers[0].data;
        for (int i = 0; i < data.Length && i < width * height; i++)
        {
            MapPos pos = MapIndex2TiledMapPos(i);
            string type = getTileType(i);
            types[pos] = type;
            // Same "xAy" form as MapPos.ToString, used as the mapData dictionary keys.
            string key = pos.x + "A" + pos.y;
            switch (type)
            {
                case TYPE_OBSTACLE:
                    mapData.obstacles[key] = pos;
                    break;
                case TYPE_BOUND:
                    mapData.bounds[key] = pos;
                    break;
                case TYPE_HIDE:
                    mapData.hide[key] = pos;
                    break;
                case TYPE_PROPBOX:
                    mapData.propBoxs[key] = pos;
                    break;
                case TYPE_POWER:
                    mapData.power[key] = pos;
                    break;
                case TYPE_LIGHTN:
                    mapData.Lightns[key] = pos;
                    break;
            }
            // A tile whose layers give no Type at all is unwalkable, just like obstacles and
            // borders. Every other typed tile, including grass and born points, is walkable.
            bool walkable = type != null && type != TYPE_OBSTACLE && type != TYPE_BOUND;
            MapNodes[currentMapIndexToFindIndex(i)] = walkable;
            // Grass is walkable but is not a road. Born tiles count as roads and are also listed
            // by side.
            if (walkable && type != TYPE_HIDE)
            {
                mapData.roads[key] = pos;
                roads[pos] = pos;
                if (type == TYPE_LEFTBORN)
                {
                    leftBorns.Add(pos);
                }
                else if (type == TYPE_RIGHTBORN)
                {
                    rightBorns.Add(pos);
                }
            }
        }
        //服务器下发的障碍和门
        if (blocks != null)
        {
            foreach (object b in blocks)
            {
                MapPos pos = parseKey((string)b);
                if (inMap(pos))
                {
                    MapNodes[currentMapIndexToFindIndex(tilePos2Index(pos))] = false;
                    roads.Remove(pos);
                }
            }
        }
        // Doors are applied after blocks, so a tile listed in both ends up walkable, yet it stays
        // out of roads.
        if (doors != null)
        {
            foreach (object d in doors)
            {
                MapPos pos = parseKey((string)d);
                if (inMap(pos))
                {
                    MapNodes[currentMapIndexToFindIndex(tilePos2Index(pos))] = true;
                }
            }
        }

        // Runs once MapNodes is final, because buildGraphs copies it into the graphs.
        buildGraphs(width, height);

        props = new GameObject("Props");
        ghost = new GameObject("Ghosts");
        angel = new GameObject("Angels");
        powers = new GameObject("Powers");
        lightns = new GameObject("Lightns");
        hides = new GameObject("Hides");
        // Qualified because the empirs parameter hides the static field of the same name.
        MapUtils.empirs = new GameObject("Empirs");

        createHides(types);
        //地图边界：实心碰撞体（Tiled2Unity 地图预设体的碰撞层），玩家（自己、别人、AI）走不出地图
        GameObject bounds = new GameObject("Bounds");
        foreach (MapPos pos in mapData.bounds.Values)
        {
            GameObject go = new GameObject("Bound");
            go.transform.position = convertTiledMapPos2WorldPos(pos);
            go.AddComponent<BoxCollider2D>().size = new Vector2(tileSize(), tileSize());
            go.transform.SetParent(bounds.transform);
        }

        if (energies != null)
        {
            foreach (KeyValuePair<string, int> kv in energies)
            {
                int index;
                MapPos pos = parseKey(kv.Key, out index);
                GameObject go = createPropGo(pos, kv.Value, index);
                // A value of 0 still creates the box, but it starts inactive; a non-zero value is
                // the prop type.
                go.SetActive(kv.Value != 0);
            }
        }
        if (flashlight != null)
        {
            foreach (object f in flashlight)
            {
                int index;
                MapPos pos = parseKey((string)f, out index);
                createLightnGo(pos, index);
            }
        }
        if (ghosts != null)
        {
            foreach (KeyValuePair<string, int> kv in ghosts)
            {
                int index;
                MapPos pos = parseKey(kv.Key, out index);
                GameObject go = createGhostGo(pos, index);
                // For ghosts, empirs and angels the value only shows or hides the sprite child;
                // the object itself stays active.
                go.transform.FindChild("PropBoxSprite").gameObject.SetActive(kv.Value != 0);
            }
        }
        if (empirs != null)
        {
            foreach (KeyValuePair<string, int> kv in empirs)
            {
                int index;
                MapPos pos = parseKey(kv.Key, out index);
                GameObject go = createEmpirGo(pos, kv.Value, index);
                go.transform.FindChild("PropBoxSprite").gameObject.SetActive(kv.Value != 0);
            }
        }
        if (angels != null)
        {
            foreach (KeyValuePair<string, int> kv in angels)
            {
                int index;
                MapPos pos = parseKey(kv.Key, out index);
                GameObject go = createAngelGo(pos, index);
                go.transform.FindChild("PropBoxSprite").gameObject.SetActive(kv.Value != 0);
                // Angels loaded during the day are deactivated and recorded so that ShowAngelProp
                // can bring them back at night.
                if (isDay())
                {
                    go.SetActive(false);
                    dayHiddenAngels.Add(pos);
                }
            }
        }
    }

    public static MapData getMapData()
    {
        return mapData;
    }

    private static void clearMapData()
    {
        propGoDict = new Dictionary<MapPos, GameObject>();
        powerGoDict = new Dictionary<MapPos, GameObject>();
        lightnGoDict = new Dictionary<MapPos, GameObject>();
        ghostGoDict = new Dictionary<MapPos, GameObject>();
        angelsGoDict = new Dictionary<MapPos, GameObject>();
        hideGoDic = new Dictionary<MapPos, GameObject>();
        empirGoDict = new Dictionary<MapPos, GameObject>();
        dayHiddenAngels.Clear();
        roads = new Dictionary<MapPos, MapPos>();
        leftBorns = new List<MapPos>();
        rightBorns = new List<MapPos>();
    }

    /// <summary>
    /// 读地图文件：MapDic/地图名.json（持久化目录），没有时先解压 Map.zip
    /// </summary>
    private static MapData readMapData(string mapName)
    {
        string path = GameDataBase.MapPath() + mapName + ".json";
        // The archive is unpacked only when this map's JSON is missing and the zip exists; the
        // whole archive is extracted into the map folder.
        if (!File.Exists(path) && File.Exists(GameDataBase.MapZipFile()))
        {
            if (!Directory.Exists(GameDataBase.MapPath()))
            {
                Directory.CreateDirectory(GameDataBase.MapPath());
            }
            ZipHelper.unZipFile(GameDataBase.MapZipFile(), GameDataBase.MapPath());
        }
        if (!File.Exists(path))
        {
            Debug.LogError("地图文件不存在: " + path);
        }
        // If the file is still missing after the error log, ReadAllText throws
        // FileNotFoundException.
        MapData data = parseMapData(File.ReadAllText(path));
        data.mapName = mapName;
        return data;
    }

    private static MapData parseMapData(string json)
    {
        JsonData jd = JsonMapper.ToObject(json);
        MapData data = new MapData();
        // Numbers are parsed from their text with the invariant culture, so "20" and "20.0" both
        // read as 20 on any device locale.
        data.width = toFloat(jd["width"]);
        data.height = toFloat(jd["height"]);
        data.tilewidth = toFloat(jd["tilewidth"]);
        data.tileheight = toFloat(jd["tileheight"]);
        if (hasKey(jd, "orientation"))
        {
            data.orientation = (string)jd["orientation"];
        }
        if (hasKey(jd, "renderorder"))
        {
            data.renderorder = (string)jd["renderorder"];
        }
        data.layers = new List<Layers>();
        JsonData jLayers = jd["layers"];
        for (int i = 0; i < jLayers.Count; i++)
        {
            JsonData jl = jLayers[i];
            Layers layer = new Layers();
            if (hasKey(jl, "name"))
            {
                layer.name = (string)jl["name"];
            }
            if (hasKey(jl, "type"))
            {
                layer.type = (string)jl["type"];
            }
            // A layer without its own size falls back to the map's size.
            layer.width = hasKey(jl, "width") ? toFloat(jl["width"]) : data.width;
            layer.height = hasKey(jl, "height") ? (int)toFloat(jl["height"]) : (int)data.height;
            layer.visible = true;
            // A layer Type is kept only when properties is a non-empty object that has a "Type"
            // key.
            if (hasKey(jl, "properties") && jl["properties"].Count > 0 && hasKey(jl["properties"], "Type"))
            {
                layer.properties = new LayerProperties();
                layer.properties.Type = (string)jl["properties"]["Type"];
            }
            if (hasKey(jl, "data"))
            {
                JsonData jData = jl["data"];
                layer.data = new int[jData.Count];
                for (int j = 0; j < jData.Count; j++)
                {
                    layer.data[j] = (int)toFloat(jData[j]);
                }
            }
            else
            {
                // Layers without tile data get an empty array, so getTileType skips them for every
                // index.
                layer.data = new int[0];
            }
            data.layers.Add(layer);
        }
        data.tilesets = new List<TitleSets>();
        if (hasKey(jd, "tilesets"))
        {
            JsonData jSets = jd["tilesets"];
            for (int i = 0; i < jSets.Count; i++)
            {
                JsonData js = jSets[i];
                TitleSets set = new TitleSets();
                set.firstgid = (int)toFloat(js["firstgid"]);
                if (hasKey(js, "name"))
                {
                    set.name = (string)js["name"];
                }
                // Keys are tile ids local to the tileset, as strings; values are kept as their
                // text.
                set.tileproperties = new Dictionary<string, Dictionary<string, string>>();
                if (hasKey(js, "tileproperties"))
                {
                    JsonData jProps = js["tileproperties"];
                    foreach (string tileId in jProps.Keys)
                    {
                        Dictionary<string, string> values = new Dictionary<string, string>();
                        foreach (string name in jProps[tileId].Keys)
                        {
                            values[name] = jProps[tileId][name].ToString();
                        }
                        set.tileproperties[tileId] = values;
                    }
                }
                data.tilesets.Add(set);
            }
        }
        return data;
    }

    //jd 是一个 JSON 对象
    private static bool hasKey(JsonData jd, string key)
    {
        return jd.Keys.Contains(key);
    }

    private static float toFloat(JsonData jd)
    {
        return float.Parse(jd.ToString(), System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 地图索引处的瓦片类型：各图层从上往下，瓦片属性 Type 优先，其次图层属性 Type
    /// </summary>
    private static string getTileType(int mapIndex)
    {
        // The last layer in the file is checked first, so upper layers override lower ones.
        for (int l = mapData.layers.Count - 1; l >= 0; l--)
        {
            Layers layer = mapData.layers[l];
            // Gid 0 means no tile on this layer at this index.
            if (layer.data == null || mapIndex >= layer.data.Length || layer.data[mapIndex] == 0)
            {
                continue;
            }
            int gid = layer.data[mapIndex];
            string type = null;
            TitleSets owner = null;
            // The owning tileset is the one with the largest firstgid not above gid. With
            // firstgids 1 and 65, gid 70 belongs to the second set as local tile "5".
            foreach (TitleSets set in mapData.tilesets)
            {
                if (set.firstgid <= gid && (owner == null || set.firstgid > owner.firstgid))
                {
                    owner = set;
                }
            }
            if (owner != null && owner.tileproperties != null)
            {
                Dictionary<string, string> values;
                if (owner.tileproperties.TryGetValue((gid - owner.firstgid).ToString(), out values))
                {
                    values.TryGetValue("Type", out type);
                }
            }
            // If neither the tile nor its layer gives a Type, the search moves on to the next
            // lower layer.
            if (type == null && layer.properties != null)
            {
                type = layer.properties.Type;
            }
            if (type != null)
            {
                return type;
            }
        }
        return null;
    }

    /// <summary>
    /// 两张网格寻路图：0 最短路径（朝圣者），1 贴墙走（迷失者、天使、巡逻）
    /// 节点 (x, z) 的位置为 (x, 0, z)，与 convertPathIndex2PathPos 一致
    /// </summary>
    private static void buildGraphs(int width, int height)
    {
        // Reuses the scene's AstarPath if there is one; otherwise it creates one.
        AstarPath astar = AstarPath.active;
        if (astar == null)
        {
            astar = new GameObject("AstarPath").AddComponent<AstarPath>();
        }
        AstarData astarData = astar.astarData;
        // Makes sure graph slots 0 and 1 both exist; extra graphs are left untouched.
        while (astarData.graphs.Length < 2)
        {
            astarData.AddGraph(typeof(GridGraph));
        }
        gridGraph = setGridGraph((GridGraph)astarData.graphs[0], width, height);
        wallGraph = setGridGraph((GridGraph)astarData.graphs[1], width, height);
        // Scanning creates the nodes, so walkability can only be written afterwards. Node i is row
        // z = i / width, column x = i % width, which matches the pathfinding index used for
        // MapNodes.
        astar.Scan();
        for (int i = 0; i < MapNodes.Length; i++)
        {
            gridGraph.nodes[i].Walkable = MapNodes[i];
            wallGraph.nodes[i].Walkable = MapNodes[i];
        }
        seeker = astar.GetComponent<Seeker>();
        if (seeker == null)
        {
            seeker = astar.gameObject.AddComponent<Seeker>();
        }
    }

    private static GridGraph setGridGraph(GridGraph graph, int width, int height)
    {
        graph.SetDimensions(width, height, 1);
        // The centre is half a cell below the middle. For example, width 10 gives 4.5, so with a
        // node size of 1 the nodes span x 0 through 9, as convertPathIndex2PathPos expects.
        graph.center = new Vector3(width / 2f - 0.5f, 0, height / 2f - 0.5f);
        return graph;
    }

    /// <summary>
    /// 草丛：相连的草丛瓦片是同一个草丛（hideNum 相同）
    /// </summary>
    private static void createHides(Dictionary<MapPos, string> types)
    {
        // Flood fill: each grass tile not yet placed starts a new patch number, and its four-way
        // neighbours are added to the same patch.
        int hideNum = 0;
        foreach (KeyValuePair<MapPos, string> kv in types)
        {
            if (kv.Value != TYPE_HIDE || hideGoDic.ContainsKey(kv.Key))
            {
                continue;
            }
            hideNum++;
            Queue<MapPos> queue = new Queue<MapPos>();
            queue.Enqueue(kv.Key);
            while (queue.Count > 0)
            {
                MapPos pos = queue.Dequeue();
                string type;
                // Skips tiles already placed, tiles off the map (absent from types) and tiles that
                // are not grass.
                if (hideGoDic.ContainsKey(pos) || !types.TryGetValue(pos, out type) || type != TYPE_HIDE)
                {
                    continue;
                }
                // Grass uses its map index as sorting order, like the other items.
                GameObject go = spawn(LoadResourceUtils.hideGo, pos, "hide", hides, "HideSprite", tilePos2Index(pos));
                getOrAdd<Hide>(go).hideNum = hideNum;
                hideGoDic.Add(pos, go);
                queue.Enqueue(new MapPos { x = pos.x + 1, y = pos.y });
                queue.Enqueue(new MapPos { x = pos.x - 1, y = pos.y });
                queue.Enqueue(new MapPos { x = pos.x, y = pos.y + 1 });
                queue.Enqueue(new MapPos { x = pos.x, y = pos.y - 1 });
            }
        }
    }
    #endregion

    #region 坐标转换
    /// <summary>
    /// 一格在世界坐标里的尺寸（地图预设体缩放 1/42）
    /// </summary>
    private static float tileSize()
    {
        // For example, a tilewidth of 84 gives 2 world units per tile.
        return mapData.tilewidth / 42f;
    }

    private static int mapWidth()
    {
        return (int)mapData.width;
    }

    private static int mapHeight()
    {
        return (int)mapData.height;
    }

    private static bool inMap(MapPos pos)
    {
        return pos.x >= 0 && pos.y >= 0 && pos.x < mapWidth() && pos.y < mapHeight();
    }

    /// <summary>
    /// 玩家所在的瓦片
    /// </summary>
    public static MapPos calculatePlayerTiledMapPosition(Peekaboo.Player player)
    {
        // 地图未加载（狩猎中途加入/重连时先收到缓存的玩家）：无格子，(0,0) 即“未定”
        if (mapData == null) return new MapPos();
        // The position is floored into a tile; points outside the map give coordinates that fail
        // inMap.
        return convertWorldPos2TiledPos(player.getWorldPosition());
    }

    public static int tilePos2Index(MapPos pos)
    {
        return pos.x + pos.y * mapWidth();
    }

    public static MapPos MapIndex2TiledMapPos(int mapIndex)
    {
        // For example, width 10 and index 23 give tile (3,2).
        return new MapPos { x = mapIndex % mapWidth(), y = mapIndex / mapWidth() };
    }

    /// <summary>
    /// 地图索引转寻路索引（寻路图的行从下往上）
    /// </summary>
    public static int currentMapIndexToFindIndex(int mapIndex)
    {
        int x = mapIndex % mapWidth();
        int y = mapIndex / mapWidth();
        // Flips the row. With width 4 and height 3, map index 1 (x 1, y 0) becomes (3-1-0)*4+1 =
        // 9. The reverse method uses the same formula, so applying it to 9 (x 1, z 2) gives back
        // 1.
        return (mapHeight() - 1 - y) * mapWidth() + x;
    }

    public static int findIndexToCurrentMapIndex(int findIndex)
    {
        int x = findIndex % mapWidth();
        int z = findIndex / mapWidth();
        return (mapHeight() - 1 - z) * mapWidth() + x;
    }

    /// <summary>
    /// 寻路索引转寻路图坐标 (x, z)，寻路时用 new Vector3(x, 0, z)
    /// </summary>
    public static MapPos convertPathIndex2PathPos(int findIndex)
    {
        return new MapPos { x = findIndex % mapWidth(), y = findIndex / mapWidth() };
    }

    /// <summary>
    /// 瓦片中心的世界坐标（地图左上角在原点，y 向下为负）
    /// </summary>
    public static Vector3 convertTiledMapPos2WorldPos(MapPos pos)
    {
        float size = tileSize();
        // For example, with a size of 2, tile (1,2) centres at (3, -5, 0).
        return new Vector3((pos.x + 0.5f) * size, -(pos.y + 0.5f) * size, 0);
    }

    public static MapPos convertWorldPos2TiledPos(Vector3 worldPos)
    {
        float size = tileSize();
        // Inverse of the above: (3, -5) gives x = floor(1.5) = 1 and y = floor(2.5) = 2.
        return new MapPos { x = Mathf.FloorToInt(worldPos.x / size), y = Mathf.FloorToInt(-worldPos.y / size) };
    }

    /// <summary>
    /// from 到 to 的夹角，顺时针为正（度）
    /// </summary>
    public static float VectorAngle(Vector2 from, Vector2 to)
    {
        // Atan2 of the cross and dot products gives the signed angle, negated so that clockwise is
        // positive. From (1,0) to (0,1) gives cross 1, dot 0, so -90.
        float cross = from.x * to.y - from.y * to.x;
        float dot = from.x * to.x + from.y * to.y;
        return -Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;
    }

    private static MapPos parseKey(string key)
    {
        int index;
        return parseKey(key, out index);
    }

    private static MapPos parseKey(string key, out int index)
    {
        // "3A5A17" gives tile (3,5) with index 17. "3A5" gives the same tile with its map index, 3
        // + 5*width.
        string[] parts = key.Split('A');
        MapPos pos = new MapPos { x = Convert.ToInt32(parts[0]), y = Convert.ToInt32(parts[1]) };
        index = parts.Length > 2 ? Convert.ToInt32(parts[2]) : tilePos2Index(pos);
        return pos;
    }
    #endregion

    #region 地图物品
    private static T getOrAdd<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    /// <summary>
    /// 在瓦片上生成地图物品：标签、触发器、图片层级
    /// </summary>
    private static GameObject spawn(GameObject prefab, MapPos pos, string tag, GameObject parent, string spriteName, int index)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, convertTiledMapPos2WorldPos(pos), new Quaternion());
        go.tag = tag;
        // With no sprite child name, the root object's SpriteRenderer is used, and one is added if
        // it is missing.
        GameObject spriteGo = spriteName == null ? go : go.transform.FindChild(spriteName).gameObject;
        // Sorting order is the map index, so tiles further down and right draw on top.
        getOrAdd<SpriteRenderer>(spriteGo).sortingOrder = index;
        // Only prefabs without any 2D collider get a one-tile trigger box.
        if (go.GetComponent<Collider2D>() == null)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(tileSize(), tileSize());
        }
        go.transform.SetParent(parent.transform);
        return go;
    }

    private static GameObject createPropGo(MapPos pos, int propType, int index)
    {
        GameObject go;
        if (!propGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.propBoxGo, pos, "propbox", props, "PropBoxSprite", index);
            getOrAdd<Prop>(go);
            getOrAdd<PropBox>(go);
            propGoDict.Add(pos, go);
        }
        Prop prop = go.GetComponent<Prop>();
        prop.index = index;
        // Type 0 keeps the box's previous type and marks it as not available to eat; a non-zero
        // type sets the type, the name and isEat.
        if (propType != 0)
        {
            prop.propType = (PropType)propType;
            setPropName(prop);
        }
        go.GetComponent<PropBox>().isEat = propType != 0;
        return go;
    }

    private static GameObject createPowerGo(MapPos pos, int index)
    {
        GameObject go;
        if (!powerGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.powerGo, pos, "power", powers, null, index);
            powerGoDict.Add(pos, go);
        }
        getOrAdd<Power>(go).index = index;
        return go;
    }

    private static GameObject createLightnGo(MapPos pos, int index)
    {
        GameObject go;
        if (!lightnGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.lightnGo, pos, "Lightn", lightns, "LightnSprite", index);
            // The index is set only when the object is first made; later calls keep the first
            // index.
            getOrAdd<Lightn>(go).index = index;
            lightnGoDict.Add(pos, go);
        }
        return go;
    }

    private static GameObject createGhostGo(MapPos pos, int index)
    {
        GameObject go;
        if (!ghostGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.GhostGo, pos, "Ghost", ghost, "PropBoxSprite", index);
            ghostGoDict.Add(pos, go);
        }
        getOrAdd<GhostProp>(go).index = index;
        return go;
    }

    private static GameObject createAngelGo(MapPos pos, int index)
    {
        GameObject go;
        if (!angelsGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.angelGo, pos, "Angel", angel, "PropBoxSprite", index);
            angelsGoDict.Add(pos, go);
        }
        getOrAdd<AngelProp>(go).index = index;
        return go;
    }

    private static GameObject createEmpirGo(MapPos pos, int level, int index)
    {
        GameObject go;
        if (!empirGoDict.TryGetValue(pos, out go))
        {
            go = spawn(LoadResourceUtils.EmpirGo, pos, "Empir", empirs, "PropBoxSprite", index);
            empirGoDict.Add(pos, go);
        }
        EmpirProp empir = getOrAdd<EmpirProp>(go);
        empir.index = index;
        if (level != 0)
        {
            // Level 0 keeps the empir's previous type.
            empir.propType = (EmpirType)level;
        }
        return go;
    }

    /// <summary>
    /// 宝箱以道具名命名（当前道具图标按名字加载）
    /// </summary>
    public static void setPropName(Prop prop)
    {
        // Prop data is looked up under the current game mode; a prop type missing from that table
        // leaves the object's name unchanged.
        Dictionary<int, PropData> propData = GamePlayData.GetInstance().propData[GamePlayData.GetInstance().GetGameMode()];
        PropData data;
        if (propData.TryGetValue((int)prop.propType, out data))
        {
            prop.gameObject.name = data.itemName;
        }
    }

    private static bool isDay()
    {
        // Without a GameManager it is treated as night, so angels stay visible.
        return GameManager.getInstance() != null && GameManager.getInstance().getCurrentDayNight() == DayOrNight.Day;
    }
    #endregion

    #region 吃掉
    /// <summary>
    /// Positions with no object of that kind are ignored by every eat method.
    /// </summary>
    public static void eatPower(MapPos pos)
    {
        GameObject go;
        if (powerGoDict.TryGetValue(pos, out go))
        {
            go.SetActive(false);
        }
    }

    public static void eatProp(MapPos pos)
    {
        GameObject go;
        if (propGoDict.TryGetValue(pos, out go))
        {
            PropBox box = go.GetComponent<PropBox>();
            // isEat is cleared before eatPropBox runs.
            box.isEat = false;
            box.eatPropBox();
        }
    }

    public static void eatLightn(MapPos pos)
    {
        GameObject go;
        if (lightnGoDict.TryGetValue(pos, out go))
        {
            go.GetComponent<Lightn>().eatLightn(pos);
        }
    }

    public static void eatGhost(MapPos pos)
    {
        GameObject go;
        if (ghostGoDict.TryGetValue(pos, out go))
        {
            GhostProp ghostProp = go.GetComponent<GhostProp>();
            ghostProp.eatGhost(pos);
            //鬼头重生倒计时
            ghostProp.showCountTime((int)GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].DemonMarkRebornTime);
        }
    }

    public static void eatAngel(MapPos pos)
    {
        GameObject go;
        if (angelsGoDict.TryGetValue(pos, out go))
        {
            go.GetComponent<AngelProp>().eatAngel(pos);
        }
    }

    public static void eatEmpir(MapPos pos)
    {
        GameObject go;
        if (empirGoDict.TryGetValue(pos, out go))
        {
            go.GetComponent<EmpirProp>().eatEmpir();
        }
    }
    #endregion

    #region 生成
    public static void CreatePower(MapPos pos, int index)
    {
        GameObject go = createPowerGo(pos, index);
        go.SetActive(true);
    }

    public static void CreatePprop(MapPos pos, int propType, int index)
    {
        GameObject go = createPropGo(pos, propType, index);
        go.transform.FindChild("PropBoxSprite").GetComponent<SpriteRenderer>().sprite = LoadResourceUtils.PropBoxNomal;
        go.SetActive(true);
        go.GetComponent<PropBox>().CreateAnimation();
    }

    public static void CreateGhost(MapPos pos, int level, int index)
    {
        // Checked before creation: the first appearance at a tile plays no animation, while a
        // reappearance does.
        bool isReborn = ghostGoDict.ContainsKey(pos);
        GameObject go = createGhostGo(pos, index);
        go.SetActive(true);
        go.transform.FindChild("PropBoxSprite").gameObject.SetActive(true);
        if (isReborn)
        {
            go.GetComponent<GhostProp>().CreateAnimation();
        }
    }

    /// <summary>
    /// 天使只有一个：调用方先隐藏所有天使；白天生成的先藏起来，夜晚显示
    /// </summary>
    public static void CreateAngel(MapPos pos, int isFlash, int index)
    {
        // Only the newest angel is recorded as hidden by day.
        dayHiddenAngels.Clear();
        bool isReborn = angelsGoDict.ContainsKey(pos);
        GameObject go = createAngelGo(pos, index);
        go.transform.FindChild("PropBoxSprite").gameObject.SetActive(true);
        if (isDay())
        {
            go.SetActive(false);
            dayHiddenAngels.Add(pos);
            return;
        }
        go.SetActive(true);
        // The reappear animation plays only when the server flags it and the angel existed here
        // before.
        if (isFlash != 0 && isReborn)
        {
            go.GetComponent<AngelProp>().CreateAnimation();
        }
    }

    public static void CreateEmpir(MapPos pos, int level, int index)
    {
        GameObject go = createEmpirGo(pos, level, index);
        go.SetActive(true);
        go.transform.FindChild("PropBoxSprite").gameObject.SetActive(true);
    }

    public static void CreateLightn(MapPos pos)
    {
        bool isReborn = lightnGoDict.ContainsKey(pos);
        // Uses the tile's map index, since the server sends no index for this call.
        GameObject go = createLightnGo(pos, tilePos2Index(pos));
        go.SetActive(true);
        go.transform.FindChild("LightnSprite").gameObject.SetActive(true);
        if (isReborn)
        {
            go.GetComponent<Lightn>().CreateAnimation();
        }
    }

    /// <summary>
    /// 光芒重生倒计时（秒）
    /// </summary>
    public static void countTimeLightn(MapPos pos, int lightnIndex)
    {
        GameObject go;
        if (lightnGoDict.TryGetValue(pos, out go))
        {
            go.GetComponent<Lightn>().showCountTime(lightnIndex);
        }
    }
    #endregion

    #region 狩猎模式显示
    /// <summary>
    /// 白天隐藏天使
    /// </summary>
    public static void HideAngelProp()
    {
        // Only angels active right now are recorded, so angels that were already inactive are not
        // brought back by ShowAngelProp.
        foreach (KeyValuePair<MapPos, GameObject> kv in angelsGoDict)
        {
            if (kv.Value.activeSelf)
            {
                kv.Value.SetActive(false);
                dayHiddenAngels.Add(kv.Key);
            }
        }
    }

    /// <summary>
    /// 夜晚显示天使
    /// </summary>
    public static void ShowAngelProp()
    {
        foreach (MapPos pos in dayHiddenAngels)
        {
            GameObject go;
            if (angelsGoDict.TryGetValue(pos, out go))
            {
                go.SetActive(true);
            }
        }
        dayHiddenAngels.Clear();
    }

    /// <summary>
    /// 自己变成迷失者：看不到鬼头和天使
    /// </summary>
    public static void huntModePursuerHideProp()
    {
        // The parents are null before the first map load, so these calls do nothing then.
        if (ghost != null)
        {
            ghost.SetActive(false);
        }
        if (angel != null)
        {
            angel.SetActive(false);
        }
    }

    public static void huntModePursuerShowProp()
    {
        if (ghost != null)
        {
            ghost.SetActive(true);
        }
        if (angel != null)
        {
            angel.SetActive(true);
        }
    }
    #endregion
}
