/*
 * Checks that a level is built from its saved map data: enemy groups and the boss, colliders,
 * objects, items, decor, tiles, the hero's checkpoint and camera bounds, missions and the material
 * drop plan. It also covers replaying, which resets pooled objects instead of adding new ones, and
 * the eight conditions of the mission star. The timed mission and its clock are tested, along with
 * the double coin and exp flags. Positions are compared with Near, and Kill hits enemies
 * alternately from the first two groups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
    /// <summary>
    /// The z value defaults to 0; the camera check passes -10.
    /// </summary>
    static void Near(float x, float y, Vector3 v, float z = 0) => Assert.True(new Vector3(x, y, z) == v, x + ", " + y + " != " + v);

    /// <summary>
    /// Counts the active children of each group, giving one number per group.
    /// </summary>
    static int[] Active(IEnumerable<Transform> groups) => groups.Select(g => g.Cast<Transform>().Count(t => t.gameObject.activeSelf)).ToArray();

    static void Kill(MapManager map, int count)
    {
        // Alternates between groups 0 and 1. For example, count 3 hits group 0 child 0, group 1
        // child 0 and then group 0 child 1.
        for (int i = 0; i < count; i++) map.GEnemies[i % 2].GetChild(i / 2).GetComponent<ParentEnemy>().BullPlayerHit(1000);
    }

    [Fact]
    public void StartBuildsTheSavedLevelFromItsMap()
    {
        var map = Scenes.Game();
        // The prefs are set after the scene is created but before the first step, and the level is
        // still built from them.
        PlayerPrefs.SetInt("Idmap", 1);
        PlayerPrefs.SetInt("Difficult", 1);
        // Setting this star as already earned on hard makes map.Star2 start true.
        DataController.Ins.LstMissionCampaign[1].Star2Hard = true;
        string log = Log(() => Host.Step(0.02f));

        var music = SoundController.Ins.Music;
        Assert.Contains(music.clip, SoundController.Ins.Bg.Skip(1));
        Assert.True(music.isPlaying && music.loop);
        Assert.True(BGController.Instance.LstBg[0].activeSelf && !BGController.Instance.LstBg[1].activeSelf);
        Assert.Equal("MapView1(Clone)", map.LvView.name);
        Assert.Equal(DataController.Ins.LstLevelInfo[1].NumBoxItem, map.NumBoxItem);

        // Counts per enemy group, 4 + 5 + 1 + 1 = 11, which matches NumEnemy below; group 12 holds
        // the boss.
        Assert.Equal(new[] { 4, 5, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 1 }, Active(map.GEnemies));
        Assert.Same(map.GEnemies[12].GetChild(0).GetComponent<ParentEnemy>(), map.Boss);
        Near(6.4f, -4.48f, map.GEnemies[1].GetChild(0).localPosition);
        var area = map.GEnemies[8].GetChild(0).GetComponent<ParentEnemy>();
        Near(5.12f, -2.56f, area.transform.localPosition);
        Near(7.68f, -3.2f, area.LstPoints[2]);
        Assert.All(map.GEnemies.SelectMany(g => g.Cast<Transform>()), e => Assert.Equal(100, e.GetComponent<ParentEnemy>().Hp));
        Assert.True(map.NumEnemy == 11 && map.NumEnemyMax == 11 && map.NumEnemyMaterial == 5);

        var cols = map.GCollider.Cast<Transform>().Select(t => t.gameObject).ToList();
        Assert.Equal(new[] { "ground", "ground", "ground", "xuyen" }, cols.Select(c => c.name));
        Assert.All(cols, c => Assert.True(c.activeSelf && c.tag == "ground" && c.layer == LayerMask.NameToLayer("ground")));
        Near(12.8f, -3.84f, cols[1].transform.localPosition);
        // The fourth collider is a one-way polygon platform that still carries the ground tag and
        // layer.
        Assert.True(cols[3].GetComponent<PolygonCollider2D>().usedByEffector && cols[3].GetComponent<PlatformEffector2D>().surfaceArc == 50);

        var box = map.GObjs[0].GetChild(0).GetComponent<BoxItem>();
        Assert.True(box.IsConfig && box.IdItem == 1 && box.NumItem == 2 && box.LstPoints.Count == 4 && map.NumBox == 1);
        Near(17.92f, -4.58f, map.GObjs[9].GetChild(0).localPosition);
        Near(18.56f, -4.48f, map.GItems[0].GetChild(0).localPosition);
        Near(0.64f, -4.83f, map.GDecor[1].GetChild(0).localPosition);
        Assert.Equal(new[] { 1, 1, 1, 1 }, Active(new[] { map.GObjs[0], map.GObjs[9], map.GItems[0], map.GDecor[1] }));

        Assert.True(PlayerCrl.Ins.gameObject.activeSelf);
        Near(1.28f, -4.48f, PlayerCrl.Ins.CheckPointPos);
        Near(1.28f, -4.48f, Camera.main.transform.position, -10);
        var b = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
        // Packed into a Vector3 only to reuse Near, with top and left here and bottom and right on
        // the next line.
        Near(-0.32f, 0.32f, new Vector3(b.TopBoundary, b.LeftBoundary));
        Near(-6.72f, 19.52f, new Vector3(b.BottomBoundary, b.RightBoundary));
        Near(0.32f, -0.32f, map.transform.position);

        var tiles = map.TilePrefab.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal(new[] { 30, 30, 4, 4 }, new[] { "Tile1", "Tile2", "Tile3", "Tile4" }
            .Select(n => tiles.Count(t => t.GetComponent<SpriteRenderer>().sprite.name == n)));

        Assert.True(!map.Star1 && map.Star2 && !map.Star3);
        Assert.Equal(new[] { 3, 6, 10 }, map.LstMissionLv.Select(m => m.NumE));
        // Each material's planned drop count falls within its data's range.
        Assert.All(DataController.Ins.LstMaterialData, (m, i) => Assert.InRange(map.LstNumMatDrop[i], m.NumMin, m.NumMax));
        Assert.Equal(DataController.Ins.LstMaterialData.Count, map.LstNumMatDrop.Count);
        // Difficulty 1 is logged as Hard for map 1-1.
        Assert.Contains("Analytics Hard_1_1 Hard_1_1=0.1", log);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReplayReusesThePooledObjectsAndReadsTheNewLevelsMissions()
    {
        var map = Scenes.Game();
        Run(0.1f);
        // Records every pool's child count and active count before replay, so reuse can be seen as
        // unchanged totals.
        var pools = map.GEnemies.Concat(map.GItems).Concat(map.GObjs).Concat(map.GDecor).Append(map.GCollider).Append(map.TilePrefab.transform).ToList();
        int[] active = Active(pools), all = pools.Select(g => g.childCount).ToArray();
        PoolManager.Ins.CreatEffNew(1, Vector3.zero);
        var eff = PoolManager.Ins.GEff[1].GetChild(0).gameObject;
        var enemy = map.GEnemies[0].GetChild(0).GetComponent<ParentEnemy>();
        map.LstNumMatDrop[0] = 1;
        enemy.BullPlayerHit(1000);
        var mat = PoolManager.Ins.GMaterial.GetChild(0).gameObject;
        var view = map.LvView;

        map.CreateNewLevel();
        Run(0.1f);
        // The old level view has been destroyed, so the reference compares as false.
        Assert.False(view);
        Assert.True(map.LvView.activeSelf);
        Assert.Equal(all, pools.Select(g => g.childCount));
        Assert.Equal(active, Active(pools));
        Assert.True(enemy.gameObject.activeSelf && !enemy.IsDie && enemy.Hp == enemy.MaxHp);
        Assert.True(map.NumEnemy == 11 && map.NumEnemyMax == 11 && map.NumEKill == 0);
        Assert.False(eff.activeSelf || mat.activeSelf);
        PoolManager.Ins.CreatEffNew(1, Vector3.zero);
        // The new effect reuses the pooled object deactivated by the replay rather than adding a
        // child.
        Assert.True(eff.activeSelf && PoolManager.Ins.GEff[1].childCount == 1);

        // The next level (Map1-1 without its boss): its first mission asks 5 kills, so 3 earn no star.
        Host.AddResource("Maps/Map1-2", new TextAsset(Resources.Load<TextAsset>("Maps/Map1-1").text.Replace(",20,", ",0,")));
        // CreateNewLevel reads the Level pref, so the second replay loads Map1-2.
        PlayerPrefs.SetInt("Level", 2);
        map.CreateNewLevel();
        Run(0.1f);
        Kill(map, 3);
        Assert.Equal(3, map.NumEKill);
        Assert.False(map.Star1);
        Assert.Null(map.Boss);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MissionStarNeedsAllEightConditionsAndStaysEarned()
    {
        var map = Scenes.Game();
        Run(0.1f);
        var hero = PlayerCrl.Ins;
        Kill(map, 3);
        Assert.True(map.Star1 && !map.Star2 && !map.Star3);

        // Mission 3: 10 kills, a boss, 300 s, 80 %, Hp 50 %, 10 kills with gun 0, no revive.
        System.Action good = () =>
        {
            map.NumEKill = 10; map.NumBKill = 1; map.Time = 300; map.NumEnemyMax = 10;
            hero.Hp = hero.MaxHp / 2; map.Gun1Kill = 10; map.Revive = 0;
        };
        // Each action breaks exactly one condition, and good() restores them all before the next
        // one is applied.
        var breaks = new System.Action[] { () => map.NumEKill = 9, () => map.NumBKill = 0, () => map.Time = 301, () => map.NumEnemyMax = 13,
            () => hero.Hp -= 1, () => map.Gun1Kill = 9, () => map.Revive = 1, () => PlayerPrefs.SetInt("IdGun0", 2) };
        foreach (var b in breaks)
        {
            good();
            b();
            map.CheckMisssion();
            Assert.False(map.Star3);
        }
        // Star 2 has its own conditions and stays off until the bomb and slot-1 gun kills are set
        // below.
        Assert.False(map.Star2);
        map.Bomb = 1;
        PlayerPrefs.SetInt("IdGun1", 0);
        map.Gun2Kill = 10;
        map.CheckMisssion();
        Assert.True(map.Star2 && map.Star3);
        map.NumEKill = 0;
        // Dropping the kills back to 0 does not remove stars already earned.
        map.CheckMisssion();
        Assert.True(map.Star1 && map.Star2 && map.Star3);
    }

    [Fact]
    public void TimeMissionIsMissedAfterItsLimitAndTheClockRestartsWithTheLevel()
    {
        var map = Scenes.Game();
        var mission = DataController.Ins.LstMisssionData[0];
        mission.NumE = 1;
        mission.Time = 3; // the first mission: a kill within 3 s
        Run(2);
        PlayerInput.Ins.BtnFireDown();
        // The kill lands after about 4.6 s of level time, past the 3 s limit, so no star is
        // earned.
        Run(2.6f);
        Assert.Equal(1, map.NumEKill);
        Assert.False(map.Star1);

        // Replay restarts the clock, so the same firing kills within about 2.7 s and earns the
        // star.
        map.CreateNewLevel();
        Run(0.1f);
        PlayerInput.Ins.BtnFireDown();
        Run(2.6f);
        Assert.Equal(1, map.NumEKill);
        Assert.True(map.Star1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DoubleCoinAndExpWhileSecondsAreLeftOrTheFlagIsSaved()
    {
        var map = Scenes.Game();
        Run(0.1f);
        Assert.False(map.IsX2Coin || map.IsX2Exp);
        PlayerCrl.Ins.BonusExp(50);
        Assert.Equal(50, map.ExpCollect);

        // Seconds left on the exp boost turn double exp on, and the X2Coin pref turns double coin
        // on.
        IAPData.Ins.SecondX2Exp = 60;
        PlayerPrefs.SetInt("X2Coin", 1);
        map.CheckX2();
        Assert.True(map.IsX2Coin && map.IsX2Exp);
        PlayerCrl.Ins.BonusExp(50);
        Assert.Equal(150, map.ExpCollect);

        IAPData.Ins.SecondX2Exp = 0;
        PlayerPrefs.SetInt("X2Coin", 0);
        map.CheckX2();
        // Double exp stays on after its seconds run out, until the X2Exp pref is set to 0.
        Assert.True(!map.IsX2Coin && map.IsX2Exp);
        PlayerPrefs.SetInt("X2Exp", 0);
        map.CheckX2();
        Assert.False(map.IsX2Coin || map.IsX2Exp);
        Assert.Empty(Host.Errors);
    }
}
