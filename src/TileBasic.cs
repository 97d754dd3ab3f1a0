/*
 * Pools tile sprites as children of this object. CreateTile reuses the first inactive child or
 * instantiates TileObj, places it at a local position and sets its sprite from LstSprite by tile
 * index. RecycleAll deactivates every child so the next map can reuse them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileBasic : MonoBehaviour
{
    /// <summary>
    /// Prefab of one tile: a GameObject with a SpriteRenderer.
    /// </summary>
    public GameObject TileObj;
    /// <summary>
    /// Tile sprites by tile index.
    /// </summary>
    public List<Sprite> LstSprite;

    public void CreateTile(int tileIndex, Vector2 pos)
    {
        GameObject obj = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (!transform.GetChild(i).gameObject.activeSelf)
            {
                obj = transform.GetChild(i).gameObject;
                break;
            }
        }
        if (obj == null)
        {
            obj = Instantiate(TileObj);
            obj.transform.SetParent(transform);
        }
        obj.transform.localPosition = pos;
        // A tileIndex outside LstSprite throws ArgumentOutOfRangeException.
        obj.GetComponent<SpriteRenderer>().sprite = LstSprite[tileIndex];
        obj.SetActive(true);
    }

    public void RecycleAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
