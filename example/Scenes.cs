/*
 * Builds a scene in code. Make creates each root object inactive and records it in roots, then the
 * scene fills in components, prefabs and inspector values. Wake turns the roots on in creation
 * order, so their Awake calls run in that order. Common runs first in both scenes, so
 * DataController and SoundController wake before the objects built after them. Prefabs from
 * Host.Prefab and child objects under a parent are never added to roots, so Wake leaves them
 * alone. After a build, Host.Step drives the frames.
 */
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of loading a scene, as Unity would from the scene files: the GameObjects, their
/// components and inspector values, with blank placeholders for art and UI. Objects are built
/// inactive and woken in order, then Host.Step runs the frames.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each name is registered by Home as the resource "Prefabs/" + name, for example
    /// "Prefabs/CanvasShop".
    /// </summary>
    public static readonly string[] Canvases =
        { "CanvasSelectLv", "CanvasProcessing", "CanvasWeapon", "CanvasShop", "CanvasIAP", "CanvasSetting", "CanvasAchievement", "CanvasDailyQuest" };

    /// <summary>The Game scene's cheat panel (inactive until shown).</summary>
    public static HackCs CheatPanel;

    /// <summary>
    /// Root objects waiting for the next Wake. The list is cleared there, so a later build does not
    /// turn the earlier scene's objects back on.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// A root is deactivated before AddComponent, so the component's Awake waits for Wake. An
    /// object given a parent instead follows its parent's active state, and SetParent with false
    /// keeps its local transform values.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Passes the component to Host.Blank and returns it, so the call can wrap a Make or
    /// AddComponent inline.
    /// </summary>
    static T Blank<T>(T component) where T : Component
    {
        Host.Blank(component);
        return component;
    }

    /// <summary>
    /// Because worldPositionStays is false, x and y are local to the parent: Child("Bg1", t, 2, 1)
    /// sits 2 right and 1 up from t.
    /// </summary>
    static GameObject Child(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Names are numbered from 1: Sprites("Ava", 2) gives "Ava1" and "Ava2", and Sprites("", 18)
    /// gives "1" to "18".
    /// </summary>
    static List<Sprite> Sprites(string name, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++) list.Add(new Sprite(name + (i + 1), Vector2.one));
        return list;
    }

    /// <summary>
    /// Roots listed in stayInactive stay off, but they are still dropped from roots, so from then
    /// on only other code can activate them.
    /// </summary>
    static void Wake(params GameObject[] stayInactive)
    {
        foreach (var go in roots)
            if (System.Array.IndexOf(stayInactive, go) < 0) go.SetActive(true);
        roots.Clear();
    }

    /// <summary>
    /// Made first in both scenes so these two managers wake before the objects built after them.
    /// The sound lists get 3 background clips (Bg0 to Bg2) and 6 weapon clips (Gun1 to Gun6).
    /// </summary>
    static void Common()
    {
        Make<DataController>("DataController");
        var sound = Blank(Make<SoundController>("SoundController"));
        for (int i = 0; i < 3; i++) sound.Bg.Add(new AudioClip { name = "Bg" + i });
        for (int i = 0; i < 6; i++) sound.LstSoundWeapon.Add(new AudioClip { name = "Gun" + (i + 1) });
    }

    /// <summary>The home screen: data, sound, achievements, daily gift, leaderboard, sheet loader, camera and HomeCtrl.</summary>
    public static HomeCtrl Home()
    {
        Common();
        Make<AchievementCtrl>("AchievementCtrl");
        Make<DailyGift>("DailyGift");
        Make<LeaderBoard>("LeaderBoard");
        Make<GetDataGoogleSheet>("GetDataGoogleSheet");
        Make<Camera>("Main Camera").tag = "MainCamera";
        HeroPrefab();
        // The canvases become loadable resources before HomeCtrl wakes.
        foreach (var name in Canvases) Host.AddResource("Prefabs/" + name, Host.Prefab(name));

        var home = Blank(Make<HomeCtrl>("HomeCtrl"));
        home.LstAvaPlayer = Sprites("Ava", 2);
        for (int i = 0; i < 3; i++) home.LstOuter.Add(Child("Outer" + i, home.transform).AddComponent<Image>());
        home.LstImgGiftChest = Sprites("GiftChest", 4);
        home.LstImgMaterial = Sprites("Material", 18);
        home.LstImgDailyGift = Sprites("DailyGift", 5);
        // Buttons are added to these image objects, and Program reads the daily-gift Button's
        // enabled flag.
        home.ImgBtnDailyGift.gameObject.AddComponent<Button>();
        home.BtnChest.gameObject.AddComponent<Button>();
        // These parts of HomeCtrl are switched off before Wake, so they start hidden.
        foreach (var go in new[] { home.BtnSkip, home.GroupRewardDaily, home.RewardGift, home.GroupBoxMaterial, home.BoxMaterial.gameObject, home.GroupBoxMatReward }) go.SetActive(false);
        Wake();
        return home;
    }

    /// <summary>
    /// The hero canvas is built from Host.Prefab rather than Make, so Wake never activates it. It
    /// is reached only through the resource "Prefabs/CanvasHero".
    /// </summary>
    static void HeroPrefab()
    {
        var canvas = Host.Prefab("CanvasHero");
        canvas.AddComponent<Canvas>();
        var hero = Blank(canvas.AddComponent<HeroController>());
        hero.LstSpritePlayer = Sprites("Player", 2);
        hero.LstIconHero = Sprites("IconHero", 2);
        hero.ColorPlayerLock = new Color(0.3f, 0.3f, 0.3f, 1);
        hero.ColorStarMin = new Color(1, 1, 1, 0.2f);
        hero.ColorStarMax = Color.white;
        for (int i = 0; i < 2; i++) hero.LstItemHero.Add(Blank(Child("ItemHero" + i, canvas.transform).AddComponent<ItemHeroCs>()));
        // Each purchase or upgrade button gets an Image component.
        foreach (var button in new[] { hero.BtnEquip, hero.BtnBuy, hero.BtnUpgradeCoin, hero.BtnUpgradeGem }) button.AddComponent<Image>();
        hero.PopupWarning.SetActive(false);
        hero.PopupInfoHero.SetActive(false);
        Host.AddResource("Prefabs/CanvasHero", canvas);
    }

    /// <summary>A prefab on a layer with a trigger box, as enemies, items and materials have.</summary>
    static GameObject Trigger(string name, string layer)
    {
        // The layer is set by name before the trigger box is added. The box's size is left at its
        // default unless the caller changes it, as the enemy loop in Game does.
        var go = Host.Prefab(name);
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    /// <summary>
    /// Names are numbered from 0: Groups("GEff", 13, t) gives GEff0 to GEff12 under t.
    /// </summary>
    static List<Transform> Groups(string name, int count, Transform parent)
    {
        var list = new List<Transform>();
        for (int i = 0; i < count; i++) list.Add(Child(name + i, parent).transform);
        return list;
    }

    /// <summary>The level: data, sound, boosts, backgrounds, pools, HUD, cheat panel, camera, hero and MapManager.</summary>
    public static MapManager Game()
    {
        Common();
        Make<IAPData>("IAPData");
        var bg = Blank(Make<BGController>("BGController"));
        bg.LstBg.Add(Child("Bg1", bg.transform));
        bg.LstBg.Add(Child("Bg2", bg.transform));

        var pool = Blank(Make<PoolManager>("PoolManager"));
        // Thirteen effect prefabs, matched one for one by the 13 GEff groups made next.
        for (int i = 0; i < 13; i++) pool.EffPrefab.Add(Host.Prefab("Eff" + i));
        pool.GEff = Groups("GEff", 13, pool.transform);
        // Each of the 6 gun slots gets a bullet prefab and a gun-effect prefab at the same index,
        // matched by 6 GBullP and 6 GEffGun groups.
        for (int i = 0; i < 6; i++)
        {
            var bullet = Host.Prefab("BulletP" + i).AddComponent<BulletP>();
            // BulletP's circle cast only sees colliders on the "enemy" layer through this mask.
            bullet.LayerEnemy = LayerMask.GetMask("enemy");
            pool.BullPPrefab.Add(bullet.gameObject);
            pool.EffGunPrefab.Add(Host.Prefab("EffGun" + i));
        }
        pool.GBullP = Groups("GBullP", 6, pool.transform);
        pool.GEffGun = Groups("GEffGun", 6, pool.transform);
        pool.Nade = Host.Prefab("Grenade");
        pool.Nade.AddComponent<Rigidbody2D>();
        var grenade = pool.Nade.AddComponent<Grenade>();
        grenade.LayerEnemy = LayerMask.GetMask("enemy");
        grenade.LayerGround = LayerMask.GetMask("ground");
        pool.MaterialPrefab = Trigger("Material", "material");
        pool.MaterialPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite("1", Vector2.one);
        pool.MaterialPrefab.AddComponent<MaterialCs>();
        pool.LstSpriteMaterial = Sprites("", 18);

        var canvas = Blank(Make<CanvasController>("CanvasController"));
        canvas.LstSpriteGun = Sprites("Gun", 6);
        for (int i = 0; i < 3; i++) canvas.LstStarWin.Add(Child("Star" + i, canvas.transform));

        // The panel is kept in the static CheatPanel and passed to Wake as an exception, so it
        // starts hidden.
        var hack = CheatPanel = Blank(Make<HackCs>("HackCs"));
        hack.LstGun = Sprites("Gun", 6);
        for (int i = 0; i < 6; i++)
        {
            var button = Child("BtnGun" + i, hack.transform);
            Child("Img", button.transform).AddComponent<Image>();
            hack.LstBtn.Add(button);
        }
        // The two gun buttons sit 100 units either side of the panel's centre.
        hack.BtnGun1.transform.localPosition = new Vector3(-100, 0);
        hack.BtnGun2.transform.localPosition = new Vector3(100, 0);

        var camera = Make<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<ProCamera2D>();
        camera.gameObject.AddComponent<ProCamera2DNumericBoundaries>();

        // Built after the camera because the hero keeps a reference to the camera object.
        var player = Hero(camera.gameObject);

        var map = Blank(Make<MapManager>("MapManager"));
        map.Player = player.gameObject;
        map.MapView.Add(Host.Prefab("MapView0"));
        map.MapView.Add(Host.Prefab("MapView1"));
        map.GEnemies = Groups("GEnemies", 13, map.transform);
        map.GItems = Groups("GItems", 1, map.transform);
        map.GObjs = Groups("GObjs", 15, map.transform);
        map.GDecor = Groups("GDecor", 2, map.transform);
        map.GCollider = Child("GCollider", map.transform).transform;
        // Thirteen enemy prefabs, each with MaxHp 100 and DmgE 50. Index 12 gets a 1.2 x 3 box,
        // while the others get 0.6 x 1.2.
        for (int i = 0; i < 13; i++)
        {
            var enemy = Trigger("Enemy" + i, "enemy");
            enemy.GetComponent<BoxCollider2D>().size = i == 12 ? new Vector2(1.2f, 3) : new Vector2(0.6f, 1.2f); // 12: the boss
            var parent = enemy.AddComponent<ParentEnemy>();
            parent.MaxHp = 100;
            parent.DmgE = 50;
            map.EnemiesPrefab.Add(enemy);
        }
        // Fifteen object prefabs to match the 15 GObjs groups: index 0 is a BoxItem and the rest
        // are plain ParentObj.
        for (int i = 0; i < 15; i++)
        {
            var obj = Host.Prefab("Obj" + i);
            if (i == 0) obj.AddComponent<BoxItem>();
            else obj.AddComponent<ParentObj>();
            map.ObjsPrefab.Add(obj);
        }
        var item = Trigger("Item0", "item");
        item.AddComponent<ItemCs>().IdItem = 7; // the map's item is the goal
        map.ItemsPrefab.Add(item);
        map.DecorPrefab.Add(Host.Prefab("Decor0"));
        map.DecorPrefab.Add(Host.Prefab("Decor1"));
        // Tiles is made under map.transform, so it is a child rather than a root and MapManager
        // reaches it through TilePrefab.
        var tiles = Make<TileBasic>("Tiles", map.transform);
        tiles.TileObj = Host.Prefab("Tile");
        tiles.TileObj.AddComponent<SpriteRenderer>();
        tiles.LstSprite = Sprites("Tile", 4);
        map.TilePrefab = tiles.gameObject;
        map.prefab.sprite = new Sprite("Box", new Vector2(0.64f, 0.64f));

        // Both the cheat panel and the player stay inactive.
        Wake(hack.gameObject, player.gameObject);
        return map;
    }

    /// <summary>
    /// The body box is 0.6 x 1.2 with offset 0.6, so it spans y 0 to 1.2 from the hero's origin.
    /// CheckGround then sits 0.15 below the feet, and CheckLeft and CheckRight sit at mid-height
    /// 0.4 to each side, just past the 0.3 half-width.
    /// </summary>
    static PlayerCrl Hero(GameObject camera)
    {
        var hero = Make<PlayerCrl>("Player");
        var go = hero.gameObject;
        go.AddComponent<PlayerInput>();
        go.AddComponent<Rigidbody2D>().gravityScale = 3;
        var body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(0.6f, 1.2f);
        body.offset = new Vector2(0, 0.6f);
        // Blank(hero) comes before the lines that set CheckGround, PosBull1 and the other child
        // references, which are read straight off the component afterwards.
        Blank(hero);
        hero.Camera = camera;
        hero.CheckGround.localPosition = new Vector3(0, -0.15f);
        hero.CheckLeft.localPosition = new Vector3(-0.4f, 0.6f);
        hero.CheckRight.localPosition = new Vector3(0.4f, 0.6f);
        hero.X = 0.1f;
        hero.Y = 1f;
        hero.CheckEnemy.localPosition = new Vector3(0, 0.6f);
        hero.SizeX = 0.8f;
        hero.SizeY = 1.2f;
        hero.AtkSizeX = 8;
        hero.AtkSizeY = 2;
        hero.PosBull1.localPosition = new Vector3(0.6f, 0.7f);
        hero.PosBull2.localPosition = new Vector3(0.6f, 0.7f);
        // The first bullet origin and the first aim target are the starting choices.
        hero.PosBull = hero.PosBull1;
        hero.PosTarget1.transform.localPosition = new Vector3(0, 3);
        hero.PosTarget2.transform.localPosition = new Vector3(0, 3);
        hero.PosTarget = hero.PosTarget1;
        hero.PosDefault.transform.localPosition = new Vector3(3, 0.7f);
        // The two grenade check points lie 7.5 units ahead of and behind the hero, 1 unit up.
        hero.PosCheckNade1.localPosition = new Vector3(7.5f, 1);
        hero.PosCheckNade2.localPosition = new Vector3(-7.5f, 1);
        // Each mask is built from one layer name, so one physics query reaches only that layer.
        hero.LayerGround = LayerMask.GetMask("ground");
        hero.LayerEnemy = LayerMask.GetMask("enemy");
        hero.LayerBullEnemy = LayerMask.GetMask("bullenemy");
        hero.LayerItem = LayerMask.GetMask("item");
        hero.LayerMaterial = LayerMask.GetMask("material");
        hero.LayerDie = LayerMask.GetMask("die");
        return hero;
    }
}
