using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager Ins;
    /// <summary>
    /// Effects by id, each with its group.
    /// </summary>
    public List<GameObject> EffPrefab;
    public List<Transform> GEff;
    /// <summary>
    /// Player bullets by gun id, each with its group.
    /// </summary>
    public List<GameObject> BullPPrefab;
    public List<Transform> GBullP;
    /// <summary>
    /// Muzzle flashes by gun id, each with its group.
    /// </summary>
    public List<GameObject> EffGunPrefab;
    public List<Transform> GEffGun;
    public GameObject Nade;
    public Transform GNade;
    /// <summary>
    /// The material an enemy drops (MapManager.DropMaterial), with its sprites by material id.
    /// </summary>
    public GameObject MaterialPrefab;
    public Transform GMaterial;
    public List<Sprite> LstSpriteMaterial;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// Reuses an inactive child of group, or makes a new one in it, placed at pos and active.
    /// </summary>
    public GameObject GetObj(GameObject prefab, Transform group, Vector3 pos)
    {
        for (int i = 0; i < group.childCount; i++)
        {
            GameObject child = group.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                child.transform.position = pos;
                child.SetActive(true);
                return child;
            }
        }
        GameObject obj = Instantiate(prefab, pos, prefab.transform.rotation);
        obj.transform.SetParent(group);
        return obj;
    }

    public void CreatEffNew(int id, Vector3 pos)
    {
        CreatEffNew(id, pos, Vector3.zero);
    }

    public void CreatEffNew(int id, Vector3 pos, Vector3 euler)
    {
        GetObj(EffPrefab[id], GEff[id], pos).transform.rotation = Quaternion.Euler(euler);
    }

    public void CreatBullP(int gun, Vector3 pos, Vector3 euler)
    {
        GetObj(BullPPrefab[gun], GBullP[gun], pos).transform.rotation = Quaternion.Euler(euler);
    }

    public void CreatEffGun(int gun, Vector3 pos, Vector3 euler)
    {
        GetObj(EffGunPrefab[gun], GEffGun[gun], pos).transform.rotation = Quaternion.Euler(euler);
    }

    public void RecycleAll()
    {
        List<Transform> groups = new List<Transform>();
        groups.AddRange(GEff);
        groups.AddRange(GBullP);
        groups.AddRange(GEffGun);
        groups.Add(GNade);
        groups.Add(GMaterial);
        foreach (Transform group in groups)
        {
            for (int i = 0; i < group.childCount; i++)
            {
                group.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
