/*
 * Plain data classes shaped like a tile-map JSON export. They hold map and tile sizes, layers with
 * flat tile-id arrays, and tilesets with their image, spacing and per-tile properties. MapData
 * also groups MapUtils.MapPos positions by role in string-keyed dictionaries, which start empty so
 * they can be filled after loading.
 */
using System;
using System.Collections.Generic;

public class MapData
{
    public float height;
    public List<Layers> layers;
    public float nextobjectid;
    public string orientation;
    public MapProperties properties;
    public string renderorder;
    public float tileheight;
    public float tilewidth;
    public List<TitleSets> tilesets;
    public float version;
    public float width;
    public string mapName;

    /// <summary>
    /// Each role dictionary starts empty, so an unfilled role gives an empty lookup instead of
    /// null.
    /// </summary>
    public Dictionary<string, MapUtils.MapPos> roads = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> hide = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> obstacles = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> propBoxs = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> bounds = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> power = new Dictionary<string, MapUtils.MapPos>();
    public Dictionary<string, MapUtils.MapPos> Lightns = new Dictionary<string, MapUtils.MapPos>();
}

public class Layers
{
    /// <summary>
    /// Flat array of tile ids for the layer's cells.
    /// </summary>
    public int[] data;
    public int height;
    public string name;
    public int opacity;
    public LayerProperties properties;
    public string type;
    public bool visible;
    public float width;
    public float x;
    public float y;

}

public class LayerProperties
{
    public string Type;
}

public class MapProperties
{
}

public class TitleSets
{
    /// <summary>
    /// Lowest tile id belonging to this tileset.
    /// </summary>
    public int firstgid;
    public string image;
    public float imageheight;
    public float imagewidth;
    public float margin;
    public string name;
    public TitleProperties properties;
    public float spacing;
    public List<Terrains> terrains;
    public float tileheigh;
    public float tilewidth;
    /// <summary>
    /// Per-tile properties: the outer key identifies a tile as a string, and the inner map holds
    /// property name to value.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> tileproperties;
}

public class TitleProperties
{
}

public class Terrains
{
    public string name;
    public float title;
}

public class TitleTitleProperties
{
    public string Test;
    public string Type;
}
