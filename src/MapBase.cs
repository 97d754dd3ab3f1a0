/*
 * Turns a Tiled XML map into data and scene tiles. CreateMap records the map bounds and each
 * tileset's first gid, stores every tile layer as tileset-local indexes with positions, places
 * visible tiles through the TileBasic that Awake caches, and stores object groups as ObjectInfor
 * entries. Each CreateMap call replaces Map, and GetProperty later converts an object's stored
 * property text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class MapBase : MonoBehaviour
{
    public GameObject TilePrefab;
    public MapInfor Map;
    TileBasic _tile;

    public virtual void Awake()
    {
        // _tile is the TileBasic on the TilePrefab object itself, so its transform is the parent
        // of every placed tile and the map's origin.
        _tile = TilePrefab.GetComponent<TileBasic>();
    }

    /// <summary>
    /// Reads the Tiled map Resources/Maps/mapName (CSV layers, embedded tilesets). 100 pixels = 1 unit,
    /// y flipped, origin at the map's top-left. Tiles of visible layers are placed through TileBasic.
    /// </summary>
    public virtual void CreateMap(string mapName)
    {
        XmlDocument doc = new XmlDocument();
        // For a missing map Resources.Load gives null, so reading .text throws
        // NullReferenceException.
        doc.LoadXml(Resources.Load<TextAsset>("Maps/" + mapName).text);
        XmlElement root = doc.DocumentElement;
        int width = int.Parse(root.GetAttribute("width"));
        int height = int.Parse(root.GetAttribute("height"));
        int tileW = int.Parse(root.GetAttribute("tilewidth"));
        int tileH = int.Parse(root.GetAttribute("tileheight"));
        Map = new MapInfor();
        Map.Left = 0;
        Map.Top = 0;
        // Pixels become units at 100 per unit: 30 columns of 64-pixel tiles give Right = 19.2, and
        // 10 rows give Bottom = -6.4.
        Map.Right = width * tileW / 100f;
        Map.Bottom = -height * tileH / 100f;
        Map.Layers = new List<TileLayer>();
        Map.Objects = new List<ObjectGroup>();
        List<int> lstFirstGid = new List<int>();
        foreach (XmlNode node in root.ChildNodes)
        {
            XmlElement e = node as XmlElement;
            if (e == null)
            {
                continue;
            }
            if (e.Name == "tileset")
            {
                // Firstgids are collected while the children are walked in order, so a layer only
                // uses tilesets written before it.
                lstFirstGid.Add(int.Parse(e.GetAttribute("firstgid")));
            }
            else if (e.Name == "layer")
            {
                TileLayer layer = new TileLayer();
                layer.Name = e.GetAttribute("name");
                layer.Items = new List<TileInfor>();
                bool visible = e.GetAttribute("visible") != "0";
                string[] gids = e["data"].InnerText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < gids.Length; i++)
                {
                    // The top three bits are Tiled's flip flags.
                    int gid = (int)(uint.Parse(gids[i].Trim()) & 0x1FFFFFFF);
                    // Gid 0 is an empty cell. After masking, a flipped tile such as 0x80000005
                    // reads as 5, so the flip is dropped.
                    if (gid == 0)
                    {
                        continue;
                    }
                    int firstGid = 0;
                    // Picks the largest firstgid not above gid, which is the tileset the gid
                    // belongs to: with firstgids 1 and 65, gid 70 gives 65 and TileIndex 5. Gid 1
                    // and gid 65 both give index 0.
                    foreach (int f in lstFirstGid)
                    {
                        if (f <= gid && f > firstGid)
                        {
                            firstGid = f;
                        }
                    }
                    TileInfor tile = new TileInfor();
                    tile.TileIndex = gid - firstGid;
                    // Integer math runs before the division: with width 30 and 64-pixel tiles,
                    // cell 35 is column 5, row 1, giving (3.2, -0.64), the cell's top-left corner.
                    tile.TilePosition = new Vector2(i % width * tileW / 100f, -(i / width) * tileH / 100f);
                    layer.Items.Add(tile);
                    if (visible)
                    {
                        _tile.CreateTile(tile.TileIndex, tile.TilePosition);
                    }
                }
                Map.Layers.Add(layer);
            }
            else if (e.Name == "objectgroup")
            {
                ObjectGroup group = new ObjectGroup();
                group.Name = e.GetAttribute("name");
                group.Items = new List<ObjectInfor>();
                foreach (XmlNode o in e.GetElementsByTagName("object"))
                {
                    group.Items.Add(new ObjectInfor((XmlElement)o));
                }
                Map.Objects.Add(group);
            }
        }
    }
}

[Serializable]
public class MapInfor
{
    public float Top;
    public float Left;
    public float Bottom;
    public float Right;
    public List<TileLayer> Layers;
    public List<ObjectGroup> Objects;
}

[Serializable]
public class TileLayer
{
    public string Name;
    public List<TileInfor> Items;
}

[Serializable]
public class TileInfor
{
    public int TileIndex;
    public Vector2 TilePosition;
}

[Serializable]
public class ObjectGroup
{
    public string Name;
    public List<ObjectInfor> Items;
}

[Serializable]
public class ObjectInfor
{
    public Vector2 Position;
    public List<Vector2> Points;
    public string PolygonPoints;
    Dictionary<string, string> _properties = new Dictionary<string, string>();

    /// <summary>
    /// Reads one Tiled object: position and points in units (y up), the polygon's raw pixel text
    /// (a rectangle gives its 4 corners) and its custom properties.
    /// </summary>
    public ObjectInfor(XmlElement e)
    {
        // Tiled's x and y become units with y negated, so (250, 120) gives (2.5, -1.2). Points are
        // relative to this position.
        Position = new Vector2(float.Parse(e.GetAttribute("x"), CultureInfo.InvariantCulture) / 100f, -float.Parse(e.GetAttribute("y"), CultureInfo.InvariantCulture) / 100f);
        if (e["polygon"] != null)
        {
            PolygonPoints = e["polygon"].GetAttribute("points");
        }
        else
        {
            // With width 64 and height 32 the text is "0,0 64,0 64,32 0,32", giving points (0,0),
            // (0.64,0), (0.64,-0.32) and (0,-0.32). An object with no size gives four (0,0)
            // points.
            string w = e.HasAttribute("width") ? e.GetAttribute("width") : "0";
            string h = e.HasAttribute("height") ? e.GetAttribute("height") : "0";
            PolygonPoints = "0,0 " + w + ",0 " + w + "," + h + " 0," + h;
        }
        Points = new List<Vector2>();
        foreach (string point in PolygonPoints.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] xy = point.Split(',');
            Points.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture) / 100f, -float.Parse(xy[1], CultureInfo.InvariantCulture) / 100f));
        }
        if (e["properties"] != null)
        {
            foreach (XmlNode p in e["properties"].GetElementsByTagName("property"))
            {
                XmlElement prop = (XmlElement)p;
                _properties[prop.GetAttribute("name")] = prop.HasAttribute("value") ? prop.GetAttribute("value") : prop.InnerText;
            }
        }
    }

    /// <summary>
    /// A missing property gives default(T), such as 0, false or null. A present one is converted
    /// with invariant culture, so "1.5" becomes 1.5f, and text that does not fit T throws.
    /// </summary>
    public T GetProperty<T>(string name)
    {
        string value;
        if (!_properties.TryGetValue(name, out value))
        {
            return default(T);
        }
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
