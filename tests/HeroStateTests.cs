/*
 * Exercises the hero inside a running game scene: healing, ammo and power-up pickups, planned
 * material drops, damage through armour with a pause after each hit, laser and stun, traps, death
 * panels, revive, reaching the goal and bonus experience. Each test calls Play, which sets the map
 * id in PlayerPrefs, builds the game scene, runs one second and then caches the hero, map and
 * canvas singletons. Helpers spawn items, enemy bullets and trap prefabs at the hero's position.
 * Time advances with Run in 0.02 s frames, and assertions read hero fields, UI elements, pooled
 * effects and the recorded one-shot clips. Every test ends by requiring Host.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroStateTests : SceneTest
{
    MapManager map;
    PlayerCrl hero;
    CanvasController ui;
    static SoundController S => SoundController.Ins;
    /// <summary>
    /// One-shot clips played so far, so a test can check that a sound was played and how many
    /// times.
    /// </summary>
    static List<AudioClip> Sounds => S.Sound.oneShots;

    void Play(int idMap = 0)
    {
        // Idmap is set before the scene is built so that the first frames load that map, and
        // Run(1) lets start-up finish before the singletons are read.
        PlayerPrefs.SetInt("Idmap", idMap);
        map = Scenes.Game();
        Run(1);
        hero = PlayerCrl.Ins;
        ui = CanvasController.Ins;
    }

    // A trap's or enemy bullet's prefab: a trigger box on the layer.
    static GameObject Prefab(string layer)
    {
        var go = Host.Prefab(layer);
        // The layer is looked up by name so the hero's trigger handling sees the object as a trap
        // or an enemy bullet.
        go.layer = LayerMask.NameToLayer(layer);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    // A copy placed where the hero meets it, as a drop would place it.
    GameObject Put(GameObject prefab, float dx = 0, float dy = 0.6f) =>
        Object.Instantiate(prefab, hero.transform.position + new Vector3(dx, dy), Quaternion.identity);

    GameObject Item(int id, float dx = 0, float dy = 0.6f)
    {
        // Uses the map's first item prefab and sets its kind by id; as these tests use it, 0
        // heals, 1 gives ammo, and 2 and 3 are power-ups.
        var go = Put(map.ItemsPrefab[0], dx, dy);
        go.GetComponent<ItemCs>().IdItem = id;
        return go;
    }

    GameObject Bullet(float dmg)
    {
        // The bullet is built first and then copied at the hero by Put, so the damage set on the
        // prefab carries into the copy that hits.
        var go = Prefab("bullenemy");
        go.AddComponent<BulletE>().Dmg = dmg;
        return Put(go);
    }

    /// <summary>
    /// True when the first pooled instance of effect id is active, meaning that effect has been
    /// spawned.
    /// </summary>
    static bool Eff(int id) => PoolManager.Ins.GEff[id].GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// A roll must fall in [min, max] and be a multiple of 5; for example, 25 passes for 20..30,
    /// while 22 and 35 fail. The message shows the value.
    /// </summary>
    static void Rolled(int value, int min, int max) =>
        Assert.True(value >= min && value <= max && value % 5 == 0, "rolled " + value);

    [Fact]
    public void HealthItemHealsARolledPercentUpToMaxHp()
    {
        Play();
        // The item sits 1.6 to the right, out of reach until the hero walks right, so the damage
        // lands first.
        var item = Item(0, 1.6f);
        Bullet(810);
        Run(0.6f);
        // 810 damage less 10 of armour leaves 1000 - 800 = 200, which is low enough to show the Hp
        // warning.
        Assert.Equal(200, hero.Hp);
        Assert.True(ui.WarningHp.activeSelf);
        PlayerInput.Ins.BtnRightDown();
        Run(0.5f);
        // Max Hp is 1000, so each 10 Hp gained is 1 %. A heal to 450 reads (450 - 200) / 10 = 25.
        Rolled((int)(hero.Hp - 200) / 10, 20, 30);
        Assert.Equal(hero.Hp / 1000, ui.ImgHp.fillAmount, 3);
        Assert.False(item.activeSelf || ui.WarningHp.activeSelf);
        Assert.Contains(S.ichp, Sounds);
        Assert.True(Eff(6) && Eff(4));

        // From 900, even the smallest 20 % heal would pass 1000, so the result is capped at max
        // Hp.
        hero.Hp = 900;
        var second = Item(0);
        Run(0.1f);
        Assert.Equal(1000, hero.Hp);
        Assert.Equal(1, ui.ImgHp.fillAmount);
        Assert.False(second.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AmmoItemFillsTheGunInUseNotAnUnlimitedOneAndTheMagnetBringsIt()
    {
        // Gun slot 1 holds a limited gun, while slot 0 stays the unlimited gun in use, shown as -1
        // and "∞".
        PlayerPrefs.SetInt("IdGun1", 1);
        Play();
        var first = Item(1);
        Run(0.1f);
        Assert.False(first.activeSelf);
        Assert.Equal(-1, hero.NumArmor0);
        Assert.Equal(30, hero.NumArmor1);
        Assert.Equal("∞", ui.TxtBull.text);
        Assert.Contains(S.icbull, Sounds);

        PlayerInput.Ins.BtnChangeGunClick();
        // This item is placed off to the side and below, beyond the touch range; it must first be
        // flagged as magnetised and then pulled to the hero.
        var second = Item(1, 0.95f, -0.5f);
        Run(0.04f);
        Assert.True(second.activeSelf && second.GetComponent<ItemCs>().IsMagnet);
        Run(0.5f);
        Assert.False(second.activeSelf);
        // The gain is counted on slot 1 only because the change-gun click made that gun the one in
        // use.
        Rolled(hero.NumArmor1 - 30, 10, 20);
        Assert.Equal(hero.NumArmor1.ToString(), ui.TxtBull.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PowerUpItemRaisesDamageForItsCooldownAndAnotherIsUsedUpMeanwhile()
    {
        Play();
        var first = Item(2);
        Run(0.1f);
        int bonus = hero.BonusDmg;
        // The first power-up rolls a damage bonus of 10 to 25 in steps of 5.
        Rolled(bonus, 10, 25);
        Assert.True(hero.PowerUpEff.activeSelf && hero.PowerUpEff2.activeSelf);
        var second = Item(3);
        Run(0.1f);
        Assert.False(first.activeSelf || second.activeSelf);
        // The second power-up is consumed and plays its sound, but while the first is active it
        // does not change the bonus.
        Assert.Equal(bonus, hero.BonusDmg);
        Assert.Equal(2, Sounds.FindAll(c => c == S.icpow).Count);
        Assert.True(Eff(10));
        // After 9.9 s the effect is still on, and by 10.1 s it has ended, which brackets the
        // ten-second duration.
        Run(9.7f);
        Assert.Equal(bonus, hero.BonusDmg);
        Run(0.2f);
        Assert.Equal(0, hero.BonusDmg);
        Assert.False(hero.PowerUpEff.activeSelf || hero.PowerUpEff2.activeSelf || hero.IsPowerUp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyDeathDropsAPlannedMaterialThatTheHeroPicksUp()
    {
        Play();
        // The drop plan is cleared to 18 zeros with one unit at index 6, so the first enemy killed
        // can only drop that material.
        map.LstNumMatDrop = new List<int>(new int[18]);
        map.LstNumMatDrop[6] = 1; // the plan: one Soul Stone
        int left = map.NumEnemyMaterial;
        PlayerInput.Ins.BtnFireDown();
        // Holding fire for 2.6 s kills the nearest enemy, whose drop lands at the asserted spot.
        Run(2.6f);
        var mat = Assert.Single(PoolManager.Ins.GMaterial.Cast<Transform>()).gameObject;
        Assert.True(mat.activeSelf && mat.GetComponent<MaterialCs>().Id == 6);
        Assert.Equal(new Vector3(4.16f, -4.8f), mat.transform.position);
        Assert.True(map.NumEnemyMaterial == left - 1 && map.LstNumMatDrop[6] == 0);
        PlayerInput.Ins.BtnFireUp();
        PlayerInput.Ins.BtnRightDown();
        Run(1);
        Assert.False(mat.activeSelf);
        Assert.Equal(1, DataController.Ins.LstNumMat[6]);
        Assert.Equal(1, JsonUtility.FromJson<SaveList<int>>(PlayerPrefs.GetString("NumMaterial")).Items[6]);
        Assert.Equal(1, map.LstMaterialCollect[6]);
        // The pickup plays only the soul sound and not the generic material sound.
        Assert.Equal(new[] { S.icsoul }, Sounds.FindAll(c => c == S.icsoul || c == S.icmaterial));

        // With the plan now empty, this kill adds no new pooled material, so the single child
        // stays the inactive one already collected.
        map.GEnemies[1].GetChild(0).GetComponent<ParentEnemy>().BullPlayerHit(1000); // nothing left in the plan
        Assert.False(Assert.Single(PoolManager.Ins.GMaterial.Cast<Transform>()).gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EnemyAndBulletHurtLessArmourWithAPauseAfterEachHit()
    {
        Play();
        var enemy = Put(map.EnemiesPrefab[0]);
        Run(0.02f);
        // Touching the enemy costs 40 Hp and flashes the screen.
        Assert.Equal(960, hero.Hp);
        Assert.Equal(0.96f, ui.ImgHp.fillAmount, 3);
        Assert.True(ui.HitFlash.activeSelf);
        // No second hit comes at 0.48 s, but one does at 0.52 s, so contact damage repeats about
        // every half second.
        Run(0.46f);
        Assert.Equal(960, hero.Hp);
        Run(0.04f);
        Assert.Equal(920, hero.Hp);
        enemy.SetActive(false);
        // This bullet arrives during the pause after the last enemy hit, so it is used up without
        // changing Hp.
        var absorbed = Bullet(110);
        Run(0.02f);
        Assert.Equal(920, hero.Hp);
        Run(0.5f);
        var bullet = Bullet(110);
        Run(0.02f);
        Assert.False(absorbed.activeSelf || bullet.activeSelf);
        // The bullet's 110 damage less 10 of armour gives 920 - 100 = 820.
        Assert.Equal(820, hero.Hp);
        // Below the armour a hit takes nothing and heals nothing.
        Run(0.5f);
        // A 5-damage bullet and a 5-damage enemy are both at or below the armour of 10.
        Bullet(5);
        Run(0.5f);
        enemy.GetComponent<ParentEnemy>().DmgE = 5;
        enemy.SetActive(true);
        Run(0.02f);
        Assert.Equal(820, hero.Hp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LaserHurtsWithoutAPauseAndAStunInTheAirEndsAfterThreeSeconds()
    {
        Play();
        PlayerInput.Ins.BtnJumpClick();
        // The stun starts mid-jump and also makes the hero unhittable by normal hits, yet the
        // laser still lands twice with no pause between the hits.
        hero.Stun(50);
        Assert.True(hero.IsStun && hero.NoHit);
        hero.LaserHited(100);
        hero.LaserHited(100);
        Assert.Equal(750, hero.Hp);
        Assert.Equal(0.75f, ui.ImgHp.fillAmount, 3);
        Run(1);
        Assert.True(hero.IsGround && hero.IsStun);
        PlayerInput.Ins.BtnRightDown();
        // While stunned, right input does not start the move animation; the button is released
        // again before the stun runs out.
        Assert.NotEqual(PlayerConstant.AnimMove, hero.Ske.AnimationName);
        PlayerInput.Ins.BtnMoveUp();
        // 3.1 s after the stun the hero can act again, just past its three-second length.
        Run(2.1f);
        Assert.False(hero.IsStun);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TrapHitsWithALongerPauseThenKillsAndTheContinuePanelShows()
    {
        Play(1);
        // A huge Hp lets the first trap hit land without killing, so the trap's pause can be
        // measured.
        hero.MaxHp = hero.Hp = 200000;
        Put(Prefab("die"));
        Run(0.02f);
        Assert.Equal(100000, hero.Hp);
        // There is still no second hit at 1.06 s, but the hero is dead by 1.12 s, so the trap
        // pauses longer than enemy hits do.
        Run(1.04f);
        Assert.Equal(100000, hero.Hp);
        Run(0.06f);
        Assert.True(hero.IsDie);
        Assert.Equal(0, ui.ImgHp.fillAmount);
        Assert.Equal(PlayerConstant.AnimDie, hero.Ske.AnimationName);
        Assert.Contains(S.pldie, Sounds);
        // The continue panel is still hidden 1.9 s after death and is shown by 2.1 s; map 1 never
        // shows the win panel.
        Run(1.9f);
        Assert.False(ui.PanelContinue.activeSelf);
        Run(0.2f);
        Assert.True(ui.PanelContinue.activeSelf);
        Assert.False(ui.PanelWin.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DieTriggerOnMapZeroShowsTheWinPanel()
    {
        Play();
        // A plain object tagged Die, not a layered prefab; it kills without taking Hp and, on map
        // 0, leads to the win panel.
        var trap = new GameObject("Trap");
        trap.tag = "Die";
        trap.AddComponent<BoxCollider2D>().isTrigger = true;
        trap.transform.position = hero.transform.position;
        Run(0.1f);
        Assert.True(hero.IsDie);
        Assert.Equal(1000, hero.Hp);
        Run(2);
        Assert.True(ui.PanelWin.activeSelf);
        Assert.False(ui.PanelContinue.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReviveBringsTheHeroBackAtItsCheckpointReloaded()
    {
        PlayerPrefs.SetInt("IdGun0", 1);
        PlayerPrefs.SetInt("IdGun1", 2);
        Play(1);
        // Grenades and slot-0 ammo are changed before death so the revive is seen to refill them:
        // grenades to 5 and the gun in use to 30.
        hero.NumNade = 0;
        hero.NumArmor0 = 3;
        Bullet(5000);
        Run(2.1f);
        ui.BtnReviveClick();
        Assert.False(ui.PanelContinue.activeSelf || hero.IsDie);
        Assert.Equal(hero.CheckPointPos, hero.transform.position);
        var p = hero.CheckPointPos;
        // The camera is moved to the checkpoint at its own z of -10.
        Assert.Equal(new Vector3(p.x, p.y, -10), hero.Camera.transform.position);
        Assert.Equal(1000, hero.Hp);
        Assert.Equal(1, ui.ImgHp.fillAmount);
        Assert.Equal("5", ui.TxtNade.text);
        Assert.Equal("30", ui.TxtBull.text);
        Assert.Equal(1, map.Revive);
        Run(1);
        Assert.True(hero.IsGround);
        // A weapon-change animation firing its "atk 1" event on track 4 must switch the hero to
        // weapon slot 1 after the revive.
        hero.Ske.AnimationState.SetAnimation(4, "changeweapon", false);
        hero.Ske.AnimationState.FireEvent(4, "atk 1");
        Assert.Equal(1, hero.WeaponUsed);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WalkingToTheGoalWinsKeepingStarsAndCoinsForTheHomeStarChest()
    {
        PlayerPrefs.SetInt("First", 1);
        PlayerPrefs.SetInt("Coin", 100);
        Play();
        int kills = 0;
        foreach (var group in map.GEnemies)
            foreach (Transform e in group)
                if (kills < 3 && e.gameObject.activeSelf && ++kills > 0)
                    e.GetComponent<ParentEnemy>().BullPlayerHit(1000);
        map.CoinCollect = 40;
        PlayerInput.Ins.BtnRightDown();
        // Walks right for at most 600 frames (12 s), jumping every 25 frames (0.5 s) to clear the
        // wall, and stops as soon as IsWin is set.
        for (int i = 0; i < 600 && !hero.IsWin; i++)
        {
            if (i % 25 == 0) PlayerInput.Ins.BtnJumpClick(); // hops over the wall
            Run(0.02f);
        }
        Assert.True(hero.IsWin);
        float x = hero.transform.position.x;
        Assert.True(x > 17.5f);
        Run(2.4f);
        // After winning, the hero stays still. The win panel appears between 2.4 and 2.6 s later,
        // and the hero object is then disabled.
        Assert.Equal(x, hero.transform.position.x);
        Assert.False(ui.PanelWin.activeSelf);
        Run(0.2f);
        Assert.True(ui.PanelWin.activeSelf);
        Assert.False(hero.gameObject.activeSelf);
        Assert.Equal("40", ui.TxtCoinWin.text);
        // Three of the level's 11 enemies were killed; only the first star shows, and 40 collected
        // coins are added to the saved 100.
        Assert.Equal("3/11", ui.TxtKillWin.text);
        Assert.True(ui.LstStarWin[0].activeSelf);
        Assert.False(ui.LstStarWin[1].activeSelf);
        Assert.Equal(140, PlayerPrefs.GetInt("Coin"));
        Assert.Empty(Host.Errors);

        var home = Scenes.Home();
        Run(1);
        // Back at home, the star chest counts the one star earned against the first chest's need.
        Assert.Equal("1/" + DataController.Ins.LstStarChest[0].Star, home.TxtStarChest.text);
        Assert.Equal("140", home.TxtCoin.text);
    }

    [Fact]
    public void BonusExpAddsToTheRunAndTheSavedHeroDoubledOnX2()
    {
        Play();
        hero.BonusExp(50);
        map.IsX2Exp = true;
        // The second 50 is doubled to 100, so the run shows 150 and saved hero 0 also gains 150.
        hero.BonusExp(50);
        Assert.Equal("150", ui.TxtExp.text);
        Assert.Equal(150, JsonUtility.FromJson<SaveList<PlayerPP>>(PlayerPrefs.GetString("DataPlayers")).Items[0].Exp);
        Assert.Empty(Host.Errors);
    }
}
