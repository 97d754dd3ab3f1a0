/*
 * Holds the game's data in one place, reached through the static Ins. Awake reads the fixed CSV
 * tables from Resources/Data through LoadTable. It then loads each saved-progress list from
 * PlayerPrefs JSON, or builds defaults when nothing is saved. The tables load first because the
 * material and level-info row counts set how many default entries the progress lists get. The Save
 * methods write a list back under the same key LoadSave reads, so a save from one run is loaded in
 * the next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class DataController : MonoBehaviour
{
    public static DataController Ins;

    // Static tables (Resources/Data/*.csv)
    public List<PlayerData> LstHero1Data;
    /// <summary>
    /// Each stat table is read from its own CSV file.
    /// </summary>
    public List<PlayerData> LstHero2Data;
    public List<WeaponInfo> LstWeapon1Info;
    public List<WeaponInfo> LstWeapon2Info;
    public List<WeaponInfo> LstWeapon3Info;
    public List<WeaponInfo> LstWeapon4Info;
    public List<WeaponInfo> LstWeapon5Info;
    public List<WeaponInfo> LstWeapon6Info;
    public List<MaterialData> LstMaterialData;
    public List<StarChestData> LstStarChest;
    public List<LevelInfo> LstLevelInfo;
    public List<MissionData> LstMisssionData;
    public List<ItemInfo> LstItemInfo;

    // Saved progress (JSON in PlayerPrefs)
    public List<GunPP> LstGunsPP;
    /// <summary>
    /// Saved progress. Two default players are made, and only player 0 starts unlocked.
    /// </summary>
    public List<PlayerPP> LstPlayersPP;
    public List<int> LstNumMat;
    /// <summary>
    /// By default these get one entry per LevelInfo row, and ShowWin indexes both by IdMap.
    /// </summary>
    public List<LevelPP> LstLvPP;
    public List<MissionCampaignPP> LstMissionCampaign;

    private void Awake()
    {
        Ins = this;

        LstHero1Data = LoadTable<PlayerData>("Hero1");
        LstHero2Data = LoadTable<PlayerData>("Hero2");
        LstWeapon1Info = LoadTable<WeaponInfo>("Weapon1");
        LstWeapon2Info = LoadTable<WeaponInfo>("Weapon2");
        LstWeapon3Info = LoadTable<WeaponInfo>("Weapon3");
        LstWeapon4Info = LoadTable<WeaponInfo>("Weapon4");
        LstWeapon5Info = LoadTable<WeaponInfo>("Weapon5");
        LstWeapon6Info = LoadTable<WeaponInfo>("Weapon6");
        LstMaterialData = LoadTable<MaterialData>("Material");
        LstStarChest = LoadTable<StarChestData>("StarChest");
        LstLevelInfo = LoadTable<LevelInfo>("LevelInfo");
        LstMisssionData = LoadTable<MissionData>("Mission");
        LstItemInfo = LoadTable<ItemInfo>("ItemInfo");

        // Six default guns at level 1 are made, and only gun 0 starts unlocked.
        LstGunsPP = LoadSave<GunPP>("DataGuns", 6, i => new GunPP { Level = 1, Unlock = i == 0 });
        LstPlayersPP = LoadSave<PlayerPP>("DataPlayers", 2, i => new PlayerPP { Level = 1, Unlock = i == 0, Exp = 0 });
        LstNumMat = LoadSave<int>("NumMaterial", LstMaterialData.Count, i => 0);
        LstLvPP = LoadSave<LevelPP>("DataLevels", LstLevelInfo.Count, i => new LevelPP());
        LstMissionCampaign = LoadSave<MissionCampaignPP>("DataMission", LstLevelInfo.Count, i => new MissionCampaignPP());
    }

    /// <summary>
    /// Reads Resources/Data/name: the header row names the fields, each further line is one row.
    /// </summary>
    public static List<T> LoadTable<T>(string name) where T : new()
    {
        List<T> lst = new List<T>();
        // Splitting on '\n' and then trimming each line also strips a trailing '\r', so files with
        // Windows line endings read the same.
        string[] rowData = Resources.Load<TextAsset>("Data/" + name).text.Split('\n');
        string[] header = rowData[0].Trim().Split(',');
        for (int i = 1; i < rowData.Length; i++)
        {
            string line = rowData[i].Trim();
            if (line.Length == 0)
            {
                continue;
            }
            string[] cells = line.Split(',');
            T row = new T();
            // Cells are matched to headers by position. Extra cells are ignored, and fields with
            // no cell keep their default value.
            for (int j = 0; j < header.Length && j < cells.Length; j++)
            {
                // Headers must match a public field's exact name; a header naming no field is
                // skipped.
                FieldInfo field = typeof(T).GetField(header[j]);
                if (field != null)
                {
                    // Cells are converted with the invariant culture, so with header "Hp,Def" the
                    // row "120.5,5" gives Hp 120.5 and Def 5 in any locale.
                    field.SetValue(row, Convert.ChangeType(cells[j], field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            lst.Add(row);
        }
        return lst;
    }

    List<T> LoadSave<T>(string key, int count, Func<int, T> def)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // A saved list is returned as stored, so count and def are used only when the key has
            // never been saved.
            return JsonUtility.FromJson<SaveList<T>>(PlayerPrefs.GetString(key)).Items;
        }
        List<T> lst = new List<T>();
        for (int i = 0; i < count; i++)
        {
            lst.Add(def(i));
        }
        return lst;
    }

    void Save<T>(string key, List<T> lst)
    {
        // The list is wrapped in SaveList because Unity's JsonUtility serializes an object with
        // fields, not a bare list at the top level.
        PlayerPrefs.SetString(key, JsonUtility.ToJson(new SaveList<T> { Items = lst }));
    }

    public void SaveDataGuns()
    {
        Save("DataGuns", LstGunsPP);
    }

    public void SaveDataPlayers()
    {
        Save("DataPlayers", LstPlayersPP);
    }

    public void SaveNumMaterial()
    {
        Save("NumMaterial", LstNumMat);
    }

    public void SaveDataLevels()
    {
        Save("DataLevels", LstLvPP);
        // Both lists are written together because ShowWin updates both in one win.
        Save("DataMission", LstMissionCampaign);
    }
}

[Serializable]
public class SaveList<T>
{
    public List<T> Items;
}

[Serializable]
public class PlayerData
{
    public int Level;
    public string Name;
    public string Description;
    public float Hp;
    public float Def;
    public float Speed;
    public int Exp;
    public int CoinUpgrade;
    public int GemBuy;
}

[Serializable]
public class WeaponInfo
{
    public float Damage;
    public float Firerate;
    public float Delay;
    public int NumberBull;
    public int CoinUp;
    public int GemBuy;
}

[Serializable]
public class MaterialData
{
    public string Name;
    public int TypeMaterial;
    public int IdMat1;
    public int NumMat1;
    public int IdMat2;
    public int NumMat2;
    public int NumMin;
    public int NumMax;
}

[Serializable]
public class StarChestData
{
    public int Star;
    public int Type;
    public int IdGift;
    public int CountGift;
}

[Serializable]
public class LevelInfo
{
    public int IdMap;
    public int NumBoxItem;
}

[Serializable]
public class MissionData
{
    public int Stage;
    public int Level;
    public int NumE;
    public int NumBoss;
    public int Time;
    public int PercentE;
    public int HP;
    public int Gun;
    public int Bomb;
    public int Revive;
}

[Serializable]
public class ItemInfo
{
    public int ParamMin;
    public int ParamMax;
    public int CoolDown;
}

[Serializable]
public class GunPP
{
    public int Level;
    public bool Unlock;
}

[Serializable]
public class PlayerPP
{
    public int Level;
    public bool Unlock;
    public float Exp;
}

[Serializable]
public class LevelPP
{
    public int NumStarNormal;
    public int NumStarHard;
    public int NumStarCrazy;
}

[Serializable]
public class MissionCampaignPP
{
    public bool Star1Normal;
    public bool Star2Normal;
    public bool Star3Normal;
    public bool Star1Hard;
    public bool Star2Hard;
    public bool Star3Hard;
    public bool Star1Crazy;
    public bool Star2Crazy;
    public bool Star3Crazy;
}
