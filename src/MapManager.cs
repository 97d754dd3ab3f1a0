/*
 * Builds and runs one level at a time from saved choices: PlayerPrefs supply the map id, stage,
 * level and difficulty. Each new level first deactivates everything under the pool groups and then
 * reads the loaded map's tile layers and object groups. Those become enemies, objects, items,
 * decor and ground colliders, each taken from its group through GetObjInPool. During play the
 * public result counters are filled in, and CheckMisssion compares them with three mission rows to
 * set the stars. DropMaterial spends a material budget that CreateMap sets at the end of each
 * build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class MapManager : MapBase
{
    /// <summary>
    /// Set in Awake, so it points at the instance that woke most recently.
    /// </summary>
    public static MapManager Ins;

    /// <summary>
    /// Indexed by IdMap; CreateNewLevel instantiates the chosen entry as LvView.
    /// </summary>
    public List<GameObject> MapView;
    /// <summary>
    /// Paired with GEnemies by index, but tile indices are not mapped in order: CreatEnemy sends
    /// tile 1 to slot 0 and tile 0 to slot 1.
    /// </summary>
    public List<GameObject> EnemiesPrefab;
    public List<GameObject> ItemsPrefab;
    public List<GameObject> ObjsPrefab;
    public List<GameObject> DecorPrefab;
    /// <summary>
    /// Each Transform is a pool. GetObjInPool reuses its first inactive child, whatever prefab that
    /// child came from.
    /// </summary>
    public List<Transform> GEnemies;

    public List<Transform> GItems;

    public List<Transform> GObjs;

    public List<Transform> GDecor;
    /// <summary>
    /// Parent of the ground colliders. Children are reused by their name, "ground" or "xuyen", once
    /// RecycleAll has deactivated them.
    /// </summary>
    public Transform GCollider;


    /// <summary>
    /// Read from "Idmap". It indexes MapView, LstLevelInfo and LstMissionCampaign.
    /// </summary>
    public int IdMap;
    /// <summary>
    /// Together with Level it names the map to load, e.g. Stage 2 and Level 3 give "Map2-3".
    /// </summary>
    public int Stage;
    /// <summary>
    /// Also scales the material budget in CreateMap: higher levels get fewer material drops.
    /// </summary>
    public int Level;
    public GameObject Player;
    public GameObject Laser;
    public GameObject LvView;
    public PopupSeller Popupseller;
    /// <summary>
    /// 0, 1 and 2 pick the Normal, Hard and Crazy star flags and analytics name. Any other value
    /// leaves the stars as they were and the name empty.
    /// </summary>
    public int LvDifficult;
    #region ThongTinMap

    /// <summary>
    /// Số rương vật phẩm
    /// </summary>
    public int NumBoxItem;

    /// <summary>
    /// Số rương đang mở
    /// </summary>
    public int NumBox;
    /// <summary>
    /// Holds the last boss tile spawned by CreatEnemy. It stays null when the map has no tile 15.
    /// </summary>
    public ParentEnemy Boss;
    /// <summary>
    /// Tổng Số Enemy
    /// </summary>
    public int NumEnemyMax;
    /// <summary>
    /// Số Enemy hiện tại khi vào màn
    /// </summary>
    public int NumEnemy;

    /// <summary>
    /// Số lượng Enemy sẽ đc rớt vật liệu khi bị giết
    /// </summary>
    public int NumEnemyMaterial;

    /// <summary>
    /// Sồ lượng từng loại vật liệu sẽ rớt khi giết thêm quái
    /// </summary>
    public List<int> LstNumMatDrop;

    /// <summary>
    /// Mission rows whose Stage and Level match the current ones. CheckMisssion reads entries 0, 1
    /// and 2, so there must be at least three.
    /// </summary>
    public List<MissionData> LstMissionLv;
    #endregion

    #region KetQua
    public int NumEKill;
    public int NumBKill;
    /// <summary>
    /// Whole seconds since the level started, written every frame by Update.
    /// </summary>
    public int Time;
    /// <summary>
    /// Written by CheckMisssion as the truncated percentage of enemies killed.
    /// </summary>
    public int PercentE;
    /// <summary>
    /// Written by CheckMisssion as the player's truncated health percentage.
    /// </summary>
    public int Hp;
    public int Gun1Kill;
    public int Gun2Kill;
    public int Bomb;
    public int Revive;
    /// <summary>
    /// Reset to zero by CreateNewLevel; nothing shown here raises it.
    /// </summary>
    public int Numstar;
    /// <summary>
    /// Star1 to Star3 start from the saved campaign flags for the difficulty. CheckMisssion can
    /// only turn them on, never off.
    /// </summary>
    public bool Star1;
    public bool Star2;
    public bool Star3;
    public int GemCollect;
    public int CoinCollect;
    public float ExpCollect;
    public bool IsX2Coin;
    public bool IsX2Exp;
    /// <summary>
    /// Fifty zeroed slots from CreateNewLevel, indexed by material id.
    /// </summary>
    public List<int> LstMaterialCollect;
    #endregion

    /// <summary>
    /// Each mission row has eight criteria, and a row's star is set only when all eight pass, since
    /// eight is the most a row can score. The three blocks differ only in the row index.
    /// NumEnemyMax must be above zero, because the percentage is integer division.
    /// </summary>
    public void CheckMisssion()
    {
         // Integer math truncates: 7 kills of 9 enemies give 700 / 9 = 77.
         PercentE = NumEKill * 100 / NumEnemyMax;
        // E.g. 45 of 60 health gives 75. The float result is cut, not rounded.
        Hp = (int)(PlayerCrl.Ins.Hp * 100f / PlayerCrl.Ins.MaxHp);
        //Lw1
        int numStar1 = 0;
        // Giết đủ Enemy
        if (NumEKill >= LstMissionLv[0].NumE)
        {
            numStar1++;
        }
        // Giết boss 
        if (NumBKill >= LstMissionLv[0].NumBoss)
        {
            numStar1++;
        }
        // xong trong thời gian
        if (LstMissionLv[0].Time > 0)
        {
            if (Time <= LstMissionLv[0].Time)
            {
                numStar1++;
            }
        }
        else
        {
            numStar1++;
        }
        //% enemy max
        if (PercentE >= LstMissionLv[0].PercentE)
        {
            numStar1++;
        }
        //% hp cua player
        if (Hp >= LstMissionLv[0].HP)
        {
            numStar1++;
        }
        //giet bang vu khi cu the
        if (LstMissionLv[0].Gun != 0)
        {
            // GetInt returns 0 when "IdGun0" is unset. Slot 1 defaults to -1 instead, so an empty
            // second slot only matches a Gun of 0, which never gets here.
            if (LstMissionLv[0].Gun - 1 == PlayerPrefs.GetInt("IdGun0"))
            {
                if (Gun1Kill >= LstMissionLv[0].NumE)
                {
                    numStar1++;
                }
            }
            else if (LstMissionLv[0].Gun - 1 == PlayerPrefs.GetInt("IdGun1", -1))
            {
                if (Gun2Kill >= LstMissionLv[0].NumE)
                {
                    numStar1++;
                }
            }
        }
        else
        {
            numStar1++;
        }
        //ban so bom
        if (Bomb >= LstMissionLv[0].Bomb)
        {
            numStar1++;
        }
        //ban so luot hoi sinh
        if (LstMissionLv[0].Revive == -1)
        {
            numStar1++;
        }
        else
        {
            if (Revive <= LstMissionLv[0].Revive)
            {
                numStar1++;
            }
        }

        // Eight passes means every criterion held. A star already earned is left as is.
        if (numStar1 >= 8 && !Star1)
        {
            Star1 = true;
        }
        #region m2
        //lw2
        int numStar2 = 0;
        // Giết đủ Enemy
        if (NumEKill >= LstMissionLv[1].NumE)
        {
            numStar2++;
        }
        // Giết boss 
        if (NumBKill >= LstMissionLv[1].NumBoss)
        {
            numStar2++;
        }
        // xong trong thời gian
        if (LstMissionLv[1].Time > 0)
        {
            if (Time <= LstMissionLv[1].Time)
            {
                numStar2++;
            }
        }
        else
        {
            numStar2++;
        }
        //% enemy max
        if (PercentE >= LstMissionLv[1].PercentE)
        {
            numStar2++;
        }
        //% hp cua player
        if (Hp >= LstMissionLv[1].HP)
        {
            numStar2++;
        }
        //giet bang vu khi cu the
        if (LstMissionLv[1].Gun != 0)
        {
            if (LstMissionLv[1].Gun - 1 == PlayerPrefs.GetInt("IdGun0"))
            {
                if (Gun1Kill >= LstMissionLv[1].NumE)
                {
                    numStar2++;
                }
            }
            else if (LstMissionLv[1].Gun - 1 == PlayerPrefs.GetInt("IdGun1", -1))
            {
                if (Gun2Kill >= LstMissionLv[1].NumE)
                {
                    numStar2++;
                }
            }
        }
        else
        {
            numStar2++;
        }
        //ban so bom
        if (Bomb >= LstMissionLv[1].Bomb)
        {
            numStar2++;
        }
        //ban so luot hoi sinh
        if (LstMissionLv[1].Revive == -1)
        {
            numStar2++;
        }
        else
        {
            if (Revive <= LstMissionLv[1].Revive)
            {
                numStar2++;
            }
        }

        if (numStar2 >= 8 && !Star2)
        {
            Star2 = true;
        }

        #endregion

        #region m3
        //lw3
        int numStar3 = 0;
        // Giết đủ Enemy
        if (NumEKill >= LstMissionLv[2].NumE)
        {
            numStar3++;
        }
        // Giết boss 
        if (NumBKill >= LstMissionLv[2].NumBoss)
        {
            numStar3++;
        }
        // xong trong thời gian
        if (LstMissionLv[2].Time > 0)
        {
            if (Time <= LstMissionLv[2].Time)
            {
                numStar3++;
            }
        }
        else
        {
            numStar3++;
        }
        //% enemy max
        if (PercentE >= LstMissionLv[2].PercentE)
        {
            numStar3++;
        }
        //% hp cua player
        if (Hp >= LstMissionLv[2].HP)
        {
            numStar3++;
        }
        //giet bang vu khi cu the
        if (LstMissionLv[2].Gun != 0)
        {
            if (LstMissionLv[2].Gun - 1 == PlayerPrefs.GetInt("IdGun0"))
            {
                if (Gun1Kill >= LstMissionLv[2].NumE)
                {
                    numStar3++;
                }
            }
            else if (LstMissionLv[2].Gun - 1 == PlayerPrefs.GetInt("IdGun1", -1))
            {
                if (Gun2Kill >= LstMissionLv[2].NumE)
                {
                    numStar3++;
                }
            }
        }
        else
        {
            numStar3++;
        }
        //ban so bom
        if (Bomb >= LstMissionLv[2].Bomb)
        {
            numStar3++;
        }
        //ban so luot hoi sinh
        if (LstMissionLv[2].Revive == -1)
        {
            numStar3++;
        }
        else
        {
            if (Revive <= LstMissionLv[2].Revive)
            {
                numStar3++;
            }
        }

        if (numStar3 >= 8 && !Star3)
        {
            Star3 = true;
        }
        #endregion
    }
    public override void Awake()
    {
        // Ins is assigned before base.Awake runs.
        Ins = this;
        base.Awake();
    }
    void Start()
    {
        // Builds the first level once the scene starts; later levels call CreateNewLevel directly.
        CreateNewLevel();
    }
    /// <summary>
    /// Fractional play time; CreateNewLevel resets it along with Time.
    /// </summary>
    float _timePlay;
    void Update()
    {
        // The level's whole seconds of play, for the missions' time limits.
        _timePlay += UnityEngine.Time.deltaTime;
        // Truncated to whole seconds, so 59.9 s still counts as 59.
        Time = (int)_timePlay;
    }
    /// <summary>
    /// Each flag ends true when its purchased timer has seconds left or the saved flag is 1. A
    /// positive timer writes 1 to PlayerPrefs first, so the read right after it is true. In this
    /// method the saved flags are only ever set to 1.
    /// </summary>
    public void CheckX2()
    {
        IsX2Exp = false;
        IsX2Coin = false;
        if (IAPData.Ins.SecondX2Coin > 0)
        {
            PlayerPrefs.SetInt("X2Coin", 1);
            if (PlayerPrefs.GetInt("X2Coin") == 1)
            {
                IsX2Coin = true;
            }
            else
            {
                IsX2Coin = false;
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("X2Coin") == 1)
            {
                IsX2Coin = true;
            }
            else
            {
                IsX2Coin = false;
            }
        }
        if (IAPData.Ins.SecondX2Exp > 0)
        {
            PlayerPrefs.SetInt("X2Exp", 1);
            if (PlayerPrefs.GetInt("X2Exp") == 1)
            {
                IsX2Exp = true;
            }
            else
            {
                IsX2Exp = false;
            }
        }
        else
        {
            if (PlayerPrefs.GetInt("X2Exp") == 1)
            {
                IsX2Exp = true;
            }
            else
            {
                IsX2Exp = false;
            }
        }
    }
    /// <summary>
    /// The order matters. RecycleAll runs before CreateMap so the pool children are inactive and
    /// reusable. NumEnemy, NumEnemyMax, NumBox and Boss are cleared first because CreateMap's
    /// spawners add to them. Player and Laser are hidden first so only map tiles 30 and 23 bring
    /// them back.
    /// </summary>
    public void CreateNewLevel()
    {
        // Checked because these singletons may not be set yet, as on the first call from Start.
        if (CanvasController.Ins)
        {
            CanvasController.Ins.ResetBtnControl();
        }
        if (PlayerInput.Ins)
        {
            PlayerInput.Ins.ResetInput();
        }
        // Runs first so the x2 flags are fresh for the whole level.
        CheckX2();
        CoinCollect = 0;
        ExpCollect = 0;
        // One counter per material id, 50 slots, all starting at zero.
        LstMaterialCollect = Enumerable.Repeat(0, 50).ToList();
        BGController.Instance.ChangeBg();
        IdMap = PlayerPrefs.GetInt("Idmap");
        // Number of item boxes for this map, taken from its level info row.
        NumBoxItem = DataController.Ins.LstLevelInfo[IdMap].NumBoxItem;
        NumBox = 0;
        NumEnemyMax = 0;
        NumEnemy = 0;
        Boss = null;
        LvDifficult = PlayerPrefs.GetInt("Difficult", 0);
        // The int overload of Random.Range excludes its maximum, so this picks tracks 1 to Count -
        // 1. Track 0 is never chosen here, and the list needs at least two clips.
        int num = UnityEngine.Random.Range(1, SoundController.Ins.Bg.Count);
        SoundController.Ins.PlayMusic(SoundController.Ins.Bg[num], 1.0f, true);
        Player.SetActive(false);
        Laser.SetActive(false);
        CanvasController.Ins.ResetCanvas();
        RecycleAll();
        PoolManager.Ins.RecycleAll();
        // The background view sits at z = 1.
        LvView = Instantiate(MapView[IdMap], new Vector3(0, 0, 1), transform.rotation);
        Stage = PlayerPrefs.GetInt("Stage", 1);
        Level = PlayerPrefs.GetInt("Level", 1);
        // E.g. Stage 1 and Level 4 load "Map1-4". Both default to 1 when unsaved.
        CreateMap("Map" + Stage + "-" + Level);
        Numstar = 0;
        // Stars start from what the campaign already records for this map at this difficulty.
        // CheckMisssion can then only add to them.
        if (LvDifficult == 0)
        {
            Star1 = DataController.Ins.LstMissionCampaign[IdMap].Star1Normal;
            Star2 = DataController.Ins.LstMissionCampaign[IdMap].Star2Normal;
            Star3 = DataController.Ins.LstMissionCampaign[IdMap].Star3Normal;
        }
        else if (LvDifficult == 1)
        {
            Star1 = DataController.Ins.LstMissionCampaign[IdMap].Star1Hard;
            Star2 = DataController.Ins.LstMissionCampaign[IdMap].Star2Hard;
            Star3 = DataController.Ins.LstMissionCampaign[IdMap].Star3Hard;
        }
        else if (LvDifficult == 2)
        {
            Star1 = DataController.Ins.LstMissionCampaign[IdMap].Star1Crazy;
            Star2 = DataController.Ins.LstMissionCampaign[IdMap].Star2Crazy;
            Star3 = DataController.Ins.LstMissionCampaign[IdMap].Star3Crazy;
        }
        NumEKill = 0;
        NumBKill = 0;
        // Time and _timePlay are both cleared so Update restarts counting from zero.
        Time = 0;
        _timePlay = 0;
        PercentE = 0;
        Hp = 0;
        Gun1Kill = 0;
        Gun2Kill = 0;
        Bomb = 0;
        Revive = 0;
        // Rows are kept in DataController order. CheckMisssion treats the first three as the one-,
        // two- and three-star missions.
        LstMissionLv.Clear();
        for (int i = 0; i < DataController.Ins.LstMisssionData.Count; i++)
        {
            if (DataController.Ins.LstMisssionData[i].Stage == Stage && DataController.Ins.LstMisssionData[i].Level == Level)
            {
                LstMissionLv.Add(DataController.Ins.LstMisssionData[i]);
            }
        }
        string level = "";
        if (LvDifficult == 0)
        {
            level = "Normal";
        }
        else if (LvDifficult == 1)
        {
            level = "Hard";
        }
        else if (LvDifficult == 2)
        {
            level = "Crazy";
        }
        // The event name doubles as the parameter name, e.g. "Hard_2_3", logged with the value
        // 0.1.
        Firebase.Analytics.FirebaseAnalytics.LogEvent(level + "_" + Stage + "_" + Level, level + "_" + Stage + "_" + Level, 0.1f);
    }
    /// <summary>
    /// Nothing pooled is destroyed. Every child of every enemy, item, object, decor and collider
    /// group is only deactivated, so GetObjInPool and CreateColliderMap reuse them for the next
    /// map. Only the map view is destroyed.
    /// </summary>
    public void RecycleAll()
    {
        BGController.Instance.Check.Clear();
        Destroy(LvView);
        for (int i = 0; i < GEnemies.Count; i++)
        {
            for (int j = 0; j < GEnemies[i].childCount; j++)
            {
                GEnemies[i].GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < GItems.Count; i++)
        {
            for (int j = 0; j < GItems[i].childCount; j++)
            {
                GItems[i].GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < GObjs.Count; i++)
        {
            for (int j = 0; j < GObjs[i].childCount; j++)
            {
                GObjs[i].GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < GDecor.Count; i++)
        {
            for (int j = 0; j < GDecor[i].childCount; j++)
            {
                GDecor[i].GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < GCollider.childCount; i++)
        {
            GCollider.GetChild(i).gameObject.SetActive(false);
        }
    }
    public override void CreateMap(string mapName)
    {
        // The tile pool is emptied before base.CreateMap builds the new tiles and fills Map.
        TilePrefab.GetComponent<TileBasic>().RecycleAll();
        base.CreateMap(mapName);

        var proCamera = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
        // Camera limits follow the map edges, each moved by 0.32. Top and bottom go down, left and
        // right go right, the same offset the manager's own position gets below.
        proCamera.TopBoundary = Map.Top -0.32f;
        proCamera.LeftBoundary = Map.Left + 0.32f;
        proCamera.BottomBoundary = Map.Bottom - 0.32f;
        proCamera.RightBoundary = Map.Right + 0.32f;
        Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = true;

        // Layers are matched by exact name; layers with any other name are skipped.
        for (int i = 0; i < Map.Layers.Count; i++)
        {
            if (Map.Layers[i].Name == "Enemy")
            {
                CreatEnemy(Map.Layers[i]);
            }
            else if (Map.Layers[i].Name == "Object")
            {
                CreatObject(Map.Layers[i]);
            }
            else if (Map.Layers[i].Name == "Decor")
            {
                CreatDecor(Map.Layers[i]);
            }
            else if(Map.Layers[i].Name == "Item")
            {
                CreatItem(Map.Layers[i]);
            }
        }
        // Object groups are matched by exact name. "Colenemy" enemies add to NumEnemy and
        // NumEnemyMax just like the tile enemies.
        for (int i = 0; i < Map.Objects.Count; i++)
        {
            List<ObjectInfor> listPolygon = Map.Objects[i].Items;
            if (Map.Objects[i].Name.Equals("Collider"))
            {
                CreateColliderMap(listPolygon);
            }
            if (Map.Objects[i].Name.Equals("Colobject"))
            {
                CreatColliderObjects(listPolygon);
            }
            if (Map.Objects[i].Name.Equals("Colenemy"))
            {
                CreateColliderEnemy(listPolygon);
            }
        }

        // Percent of enemies that will drop material: 50 minus 3 per level. Level 5 gives 35%, so
        // 20 enemies give (int)(20 × 35 / 100) = 7 drops. From level 17 the percent is negative
        // and no enemy drops.
        float perLv = 50 - Level * 3f;
        transform.position = new Vector3(0.32f, -0.32f, 0);
        NumEnemyMaterial =(int)( NumEnemyMax * perLv / 100);
        LstNumMatDrop = new List<int>();
        for (int i = 0; i < DataController.Ins.LstMaterialData.Count; i++)
        {
            // The int overload excludes NumMax, so each material drops between NumMin and NumMax -
            // 1 times.
            int num = UnityEngine.Random.Range(DataController.Ins.LstMaterialData[i].NumMin, DataController.Ins.LstMaterialData[i].NumMax);
            LstNumMatDrop.Add(num);
        }

    }
    /// <summary>
    /// Tạo Enemy đc đặt thẳng trong Map
    /// </summary>
    private void CreatEnemy(TileLayer layer)
    {
        List<TileInfor> objects = layer.Items;
        int count = objects.Count;
        // The loop increment adds to NumEnemy and NumEnemyMax for every tile in the layer,
        // including indices the switch ignores.
        for (int j = 0; j < count; ++j, NumEnemy++, NumEnemyMax++)
        {
            switch (objects[j].TileIndex)
            {
                case 1:
                    GetEnemy(EnemiesPrefab[0], GEnemies[0], objects[j].TilePosition);
                    break;
                case 0:
                    GetEnemy(EnemiesPrefab[1], GEnemies[1], objects[j].TilePosition);
                    break;
                case 2:
                    GetEnemy(EnemiesPrefab[2], GEnemies[2], objects[j].TilePosition);
                    break;
                case 3:
                    GetEnemy(EnemiesPrefab[3], GEnemies[3], objects[j].TilePosition);
                    break;
                case 5:
                    GetEnemy(EnemiesPrefab[4], GEnemies[4], objects[j].TilePosition);
                    break;
                case 4:
                    GetEnemy(EnemiesPrefab[5], GEnemies[5], objects[j].TilePosition);
                    break;
                case 7:
                    GetEnemy(EnemiesPrefab[9], GEnemies[9], objects[j].TilePosition);
                    break;
                case 8:
                    GetEnemy(EnemiesPrefab[10], GEnemies[10], objects[j].TilePosition);
                    break;
                case 16:
                    GetEnemy(EnemiesPrefab[6], GEnemies[6], objects[j].TilePosition);//skeleton
                    break;
                case 24://fren
                    // This enemy is placed 1.5 units below its tile.
                    GetEnemy(EnemiesPrefab[11], GEnemies[11], objects[j].TilePosition + new Vector2(0, -1.5f));
                    break;
                case 15://Boss DongBoss
                    // The boss spawns 1.5 units above its tile. If the map has several boss tiles,
                    // the last one is kept in Boss.
                    Boss = GetEnemy(EnemiesPrefab[12], GEnemies[12], objects[j].TilePosition + new Vector2(0, 1.5f));
                    break;
                default:
                    break;
            }
        }
    }
    public ParentEnemy GetEnemy(GameObject prefab, Transform group, Vector2 pos)
    {
        GameObject obj = GetObjInPool(prefab, group, pos);
        // Init is called on every spawn, so an enemy reused from the pool is set up again.
        obj.GetComponent<ParentEnemy>().Init();
        return obj.GetComponent<ParentEnemy>();
    }
    /// <summary>
    /// An enemy died at pos: while the level's plan has drops left, a material of a random planned id
    /// appears there, and both counts go down.
    /// </summary>
    public void DropMaterial(Vector3 pos)
    {
        // Collects the material ids that still have drops left, e.g. a plan of [0, 2, 1] gives ids
        // [1, 2].
        List<int> ids = new List<int>();
        for (int i = 0; i < LstNumMatDrop.Count; i++)
        {
            if (LstNumMatDrop[i] > 0)
            {
                ids.Add(i);
            }
        }
        // Nothing drops once the enemy budget is spent or every material's count has run out.
        if (NumEnemyMaterial <= 0 || ids.Count == 0)
        {
            return;
        }
        // Each remaining id is equally likely, however many drops it has left.
        int id = ids[UnityEngine.Random.Range(0, ids.Count)];
        NumEnemyMaterial--;
        LstNumMatDrop[id]--;
        GameObject mat = PoolManager.Ins.GetObj(PoolManager.Ins.MaterialPrefab, PoolManager.Ins.GMaterial, pos);
        // MaterialCs reads its id from the sprite's name (id + 1) when it is enabled.
        mat.SetActive(false);
        mat.GetComponent<SpriteRenderer>().sprite = PoolManager.Ins.LstSpriteMaterial[id];
        mat.SetActive(true);
    }
    /// <summary>
    /// Tạo Enemy đc đặt trên Object thiết lập vùng đi của Enemy
    /// </summary>
    private void CreateColliderEnemy(List<ObjectInfor> objects)
    {
        for (int i = 0; i < objects.Count; i++)
        {
            ObjectInfor enemy = objects[i];
            // Only polygons with an "ene" property become enemies. int.Parse throws if its value
            // is not a number.
            if (enemy.GetProperty<string>("ene") != null)
            {
                // Polygon points are relative, so adding the object's position turns them into map
                // coordinates for the enemy's path.
                List<Vector3> ls = enemy.Points.Select(s => (Vector3)(s + enemy.Position)).ToList();
                int id = int.Parse(enemy.GetProperty<string>("ene"));
                switch (id)
                {
                    // Only id 0 spawns an enemy (slot 8). Other ids are still counted in NumEnemy
                    // and NumEnemyMax below.
                    case 0:
                        GetColEne(EnemiesPrefab[8], GEnemies[8], enemy.Position, ls, enemy);
                        break;
                    default:
                        break;
                }
                NumEnemy++;
                NumEnemyMax++;
            }
        }
    }
    public void GetColEne(GameObject prefab, Transform group, Vector2 pos, List<Vector3> lstPoint, ObjectInfor enemy)
    {
        GameObject obj = GetObjInPool(prefab, group, pos);
        // The path points are assigned before Init so that Init can use them.
        obj.GetComponent<ParentEnemy>().LstPoints = lstPoint;
        obj.GetComponent<ParentEnemy>().Init();
    }
    /// <summary>
    /// Tạo Object đc đặt trên một Object thiết lập vùng đặt Object
    /// </summary>
    private void CreatColliderObjects(List<ObjectInfor> objects)
    {
        foreach (ObjectInfor item in objects)
        {
            List<Vector3> lstPoint = item.Points.Select(s => (Vector3)(s + item.Position)).ToList();
            // Every polygon in this group must carry a numeric "id"; int.Parse throws otherwise.
            int id = int.Parse(item.GetProperty<string>("id"));
            switch (id)
            {
                case 0://BoxItem
                    // Ids 0 and 1 use the prefab and group of the same index. Ids 2 to 4 jump to
                    // slots 4, 11 and 13.
                    GetColObj(ObjsPrefab[id], GObjs[id], item.Position, lstPoint, item);
                    // Counts the item boxes built from this group.
                    NumBox++;
                    break;
                case 1://Laser
                    GetColObj(ObjsPrefab[id], GObjs[id], item.Position, lstPoint, item);
                    break;
                case 2://Mine
                    GetColObj(ObjsPrefab[4], GObjs[4], item.Position, lstPoint, item);
                    break;
                case 3://bom luc lac
                    GetColObj(ObjsPrefab[11], GObjs[11], item.Position, lstPoint, item);
                    break;
                case 4://quan tu
                    // This object is placed one unit above its polygon's position.
                    GetColObj(ObjsPrefab[13], GObjs[13], item.Position + new Vector2(0, 1), lstPoint, item);
                    break;
                default:
                    break;
            }
        }
    }
    public void GetColObj(GameObject prefab, Transform group, Vector2 pos, List<Vector3> lstPoint, ObjectInfor item)
    {
        GameObject obj = GetObjInPool(prefab, group, pos);
        obj.GetComponent<ParentObj>().LstPoints = lstPoint;
        // Only boxes (id 0) get item settings. With "iditem" present, "count" must be present too;
        // without it the box is marked unconfigured with item 0 and count 0.
        if (int.Parse(item.GetProperty<string>("id")) == 0)
        {
            if (item.GetProperty<string>("iditem") != null)
            {
                obj.GetComponent<BoxItem>().IsConfig = true;
                obj.GetComponent<BoxItem>().IdItem = int.Parse(item.GetProperty<string>("iditem"));
                obj.GetComponent<BoxItem>().NumItem = int.Parse(item.GetProperty<string>("count"));
            }
            else
            {
                obj.GetComponent<BoxItem>().IsConfig = false;
                obj.GetComponent<BoxItem>().IdItem = 0;
                obj.GetComponent<BoxItem>().NumItem = 0;
            }
        }
        // Any object with "ene" must have an EneGate component and a "nume" property. NumE and
        // NumElive both start from "nume".
        if (item.GetProperty<string>("ene") != null)
        {
            obj.GetComponent<EneGate>().IdE = int.Parse(item.GetProperty<string>("ene"));
            obj.GetComponent<EneGate>().NumE = int.Parse(item.GetProperty<string>("nume"));
            obj.GetComponent<EneGate>().NumElive = int.Parse(item.GetProperty<string>("nume"));
        }
    }
    /// <summary>
    /// GetObjValue writes its grid into this instance.
    /// </summary>
    public Obj _obj;
    /// <summary>
    /// Points come as space-separated "x,y" pairs in pixels. Each is divided by 64 and its y is
    /// flipped, e.g. "128,64" becomes (2, -1). The grid size is the truncated largest x and y.
    /// </summary>
    public void GetObjValue(ObjectInfor polygon, Vector2 pos)
    {
        List<Vector3> polygonPoint = new List<Vector3>();
        var linePoints = polygon.PolygonPoints.Split(' ');
        foreach (var point in linePoints)
        {
            Vector2 worldPoint = new Vector2();
            var xVal = float.Parse(point.Split(',')[0]);
            var yVal = float.Parse(point.Split(',')[1]);
            worldPoint.x = (xVal / 64f);
            worldPoint.y = -(yVal / 64f);
            polygonPoint.Add(worldPoint);
        }
        int width = (int)polygonPoint.Max(a => a.x);
        int height = (int)polygonPoint.Max(a => a.y);
        _obj.values = new bool[width, height];
        GetMatrix(_obj.values, pos,polygonPoint);

    }
    public SpriteRenderer prefab;
    public Vector3 sizeTile;
    /// <summary>
    /// Each grid cell is tested at its centre (x + 0.5, y + 0.5). Every inside cell spawns
    /// ObjsPrefab[0] at pos, offset by the cell times the tile size plus an eighth of a tile in x
    /// and half a tile in y.
    /// </summary>
    public void GetMatrix(bool[,] param, Vector2 pos, List<Vector3> listPosition)
    {
        // The tile size is taken from the sprite's world bounds.
        sizeTile = prefab.bounds.size;
        for (int y = 0; y < param.GetLength(1); y++)
        {
            for (int x = 0; x < param.GetLength(0); x++)
            {
                param[x, y] = IsPointInPolygon(listPosition, new Vector2(x + 0.5f, y + 0.5f));
                if (param[x, y])
                {
                    GetObj(ObjsPrefab[0], GObjs[0], pos+ new Vector2( x*sizeTile.x + sizeTile.x / 8, y*sizeTile.y + sizeTile.y / 2));
                }
            }
        }
    }
    /// <summary>
    /// Even-odd ray test. Each edge that crosses the point's horizontal line to the right of the
    /// point flips the result. For the square (0,0), (2,0), (2,2), (0,2) and the point (1,1), only
    /// the edge at x = 2 qualifies, so the result is true. An empty polygon throws.
    /// </summary>
    public bool IsPointInPolygon(List<Vector3> polygon, Vector2 point)
    {
        int polygonLength = polygon.Count, i = 0;
        bool inside = false;
        // x, y for tested point.
        float pointX = point.x, pointY = point.y;
        // start / end point for the current polygon segment.
        float startX, startY, endX, endY;
        // The first edge runs from the last vertex to the first, which closes the polygon.
        Vector3 endPoint = polygon[polygonLength - 1];
        endX = endPoint.x;
        endY = endPoint.y;
        while (i < polygonLength)
        {
            startX = endX; startY = endY;
            Vector3 point2 = polygon[i++];
            endX = point2.x; endY = point2.y;
            // Horizontal edges fail the first test, so the && skips the division by startY - endY.
            inside ^= (endY > pointY ^ startY > pointY) /* ? pointY inside [startY;endY] segment ? */
                      && (pointX - endX < (pointY - endY) * (startX - endX) / (startY - endY)); /* if so, test if it is under the segment */
        }
        return inside;
    }
    /// <summary>
    /// Tạo Object đc đặt thẳng lên Map
    /// </summary>
    private void CreatObject(TileLayer layer)
    {
        List<TileInfor> objects = layer.Items;
        int count = objects.Count;
        for (int j = 0; j < count; ++j)
        {
            // Offsets in the cases below lift or lower each object from its tile position.
            switch (objects[j].TileIndex)
            {
                case 19://cafe
                    GetObj(ObjsPrefab[9], GObjs[9], objects[j].TilePosition + new Vector2(0f, -0.1f));
                    break;
                case 20:
                    GetObj(ObjsPrefab[12], GObjs[12], objects[j].TilePosition + new Vector2(0, 1.33f));
                    break;
                case 21://bridge lift
                    GetObj(ObjsPrefab[14], GObjs[14], objects[j].TilePosition + new Vector2(0, 1.33f));
                    break;
                // Every pool group must only receive one prefab, because reuse ignores what a
                // child is. Printers always go to GObjs[8] and couches to GObjs[5].
                case 22://breakcwall
                    GetObj(ObjsPrefab[2], GObjs[2], objects[j].TilePosition);
                    break;
                case 23://Laser goc dat
                    // There is a single Laser object; it is moved here rather than pooled, so the
                    // last tile 23 decides where it sits.
                    Laser.transform.position = objects[j].TilePosition;
                    Laser.SetActive(true);
                    break;
                case 31://Table hospital
                    GetObj(ObjsPrefab[3], GObjs[3], objects[j].TilePosition + new Vector2(0, 1.3f));
                    break;
                case 30://Player
                    // The player start is also the first checkpoint. Input and movement are reset,
                    // and the camera is snapped onto the player at z = -10 so it does not pan in
                    // from the last level.
                    Player.transform.position = objects[j].TilePosition;
                    Player.SetActive(true);
                    Player.GetComponent<PlayerCrl>().CheckPointPos = objects[j].TilePosition;
                    Player.GetComponent<PlayerInput>().ResetInput();
                    Player.GetComponent<PlayerCrl>().ResetMove();
                    Camera.main.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -10);
                    Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().ResetMovement();
                    Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = true;
                    break;
                case 32://bomb Drop
                    GetObj(ObjsPrefab[7], GObjs[7], objects[j].TilePosition + new Vector2(0, -0.18f));
                    break;
                case 33://printer
                    GetObj(ObjsPrefab[5], GObjs[8], objects[j].TilePosition + new Vector2(0, 1.3f));
                    break;
                case 34://couch
                    GetObj(ObjsPrefab[8], GObjs[5], objects[j].TilePosition + new Vector2(0, -0.25f));
                    break;
                case 35://Programer
                    GetObj(ObjsPrefab[10], GObjs[10], objects[j].TilePosition + new Vector2(0, 0.9f));
                    break;
                default:
                    break;
            }
        }
    }
    public void GetObj(GameObject prefab, Transform group, Vector2 pos)
    {
        // The spawned object is not returned; position and activation are all that this object
        // type needs.
        GetObjInPool(prefab, group, pos);
    }
    /// <summary>
    /// Tạo Items đc đặt thẳng trong Map
    /// </summary>
    private void CreatItem(TileLayer layer)
    {
        List<TileInfor> objects = layer.Items;
        int count = objects.Count;
        for (int j = 0; j < count; ++j)
        {
            // Only item tile 0 is recognised.
            switch (objects[j].TileIndex)
            {
                case 0:
                    GetItem(ItemsPrefab[0], GItems[0], objects[j].TilePosition);
                    break;
                default:
                    break;
            }
        }
    }
    public void GetItem(GameObject prefab, Transform group, Vector2 pos)
    {
        GetObjInPool(prefab, group, pos);
    }
    /// <summary>
    /// Tạo Decor đc đặt thẳng trong Map
    /// </summary>
    private void CreatDecor(TileLayer layer)
    {
        List<TileInfor> objects = layer.Items;
        int count = objects.Count;
        for (int j = 0; j < count; ++j)
        {
            // Only decor tile 67 is recognised, and it uses decor slot 1.
            switch (objects[j].TileIndex)
            {
                case 67:
                    GetDecor(DecorPrefab[1], GDecor[1], objects[j].TilePosition + new Vector2(0, -0.35f));
                    break;
                default:
                    break;
            }
        }
    }
    public void GetDecor(GameObject prefab, Transform group, Vector2 pos)
    {
        GetObjInPool(prefab, group, pos);
    }
    /// <summary>
    /// Tạo vật cản trên Map
    /// </summary>
    private void CreateColliderMap(List<ObjectInfor> objects)
    {
        foreach (ObjectInfor polygon in objects)
        {
            GameObject checkpolygon = null;
            PolygonCollider2D checkcol = null;
            // Polygons with "xuyen" become one-way platforms through a PlatformEffector2D with a
            // 50° surface arc. Others are solid "ground". Each kind reuses only an inactive child
            // of the same name, so renaming these objects breaks reuse.
            if (polygon.GetProperty<string>("xuyen") != null)
            {
                for (int i = 0; i < GCollider.childCount; i++)
                {
                    Transform t = GCollider.GetChild(i);
                    if (!t.gameObject.activeSelf)
                    {
                        if (t.name == "xuyen")
                        {
                            checkpolygon = t.gameObject;
                            checkcol = checkpolygon.GetComponent<PolygonCollider2D>();
                            checkpolygon.SetActive(true);
                            break;
                        }
                    }
                }
                if (checkpolygon == null)
                {
                    checkpolygon = new GameObject();
                    checkcol = checkpolygon.AddComponent<PolygonCollider2D>();
                    checkpolygon.AddComponent<PlatformEffector2D>();
                    // Without usedByEffector the collider would ignore the platform effector.
                    checkcol.usedByEffector = true;
                    checkpolygon.GetComponent<PlatformEffector2D>().surfaceArc = 50;
                    checkpolygon.tag = "ground";
                    checkpolygon.layer = LayerMask.NameToLayer("ground");
                    checkpolygon.name = "xuyen"; // name of the object
                }
                
            }
            else
            {
                for (int i = 0; i < GCollider.childCount; i++)
                {
                    Transform t = GCollider.GetChild(i);
                    if (!t.gameObject.activeSelf)
                    {
                        if (t.name == "ground")
                        {
                            checkpolygon = t.gameObject;
                            checkcol = checkpolygon.GetComponent<PolygonCollider2D>();
                            checkpolygon.SetActive(true);
                            break;
                        }
                    }
                }
                if (checkpolygon == null)
                {
                    checkpolygon = new GameObject();
                    checkpolygon.tag = "ground";
                    checkpolygon.layer = LayerMask.NameToLayer("ground");
                    checkpolygon.name = "ground"; // name of the object
                    checkcol = checkpolygon.AddComponent<PolygonCollider2D>();
                }
            }
            // New objects are parented here; reused ones are already children.
            checkpolygon.transform.SetParent(GCollider);
            // The points stay relative to the object, which is then moved to the polygon's
            // position inside GCollider.
            checkcol.points = polygon.Points.ToArray();
            checkpolygon.transform.localPosition = polygon.Position;
        }
    }
    /// <summary>
    /// lay Object trong Pool
    /// </summary>
    public GameObject GetObjInPool(GameObject prefab, Transform group, Vector2 pos)
    {
        // The first inactive child is reused and only activated, so its OnEnable runs before it is
        // moved. An inactive child of any kind is taken, which is why each group must hold one
        // prefab only.
        GameObject obj = null;
        for (int i = 0; i < group.childCount; i++)
        {
            Transform _t = group.GetChild(i);
            if (!_t.gameObject.activeSelf)
            {
                obj = _t.gameObject;
                obj.SetActive(true);
                break;
            }
        }
        if (obj == null)
        {
            // Instantiated only when every child is in use, so the group grows to the most objects
            // ever active at once.
            obj = Instantiate(prefab);
            obj.transform.SetParent(group);
        }
        // The position is local to the group, set after parenting for new and reused objects
        // alike.
        obj.transform.localPosition = pos;
        if (obj.GetComponent<Boxfly3>() != null)
        {
            // Boxfly3 objects remember their spawn point.
            obj.GetComponent<Boxfly3>().OldPos = pos;
        }
        return obj;
    }
}
