/*
 * Tests for the hero in the Game scene. They press PlayerInput buttons, advance time with Run and
 * then read the results: the hero's position and spine animation, pooled bullets and gun effects,
 * one-shot sounds used as a shot count, enemy HP, the map's kill and bomb counters and the HUD
 * texts. Level saves the slot gun ids and starts the level. Place puts the hero on the ground at a
 * chosen x. Event fires a spine event by hand. Turn flips the facing. Enemy finds an enemy by its
 * starting x.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayerConstant;

public class HeroActionTests : SceneTest
{
    static PlayerCrl Hero => PlayerCrl.Ins;
    static PlayerInput Pad => PlayerInput.Ins;
    static CanvasController Hud => CanvasController.Ins;
    static PoolManager Pool => PoolManager.Ins;
    static SoundController Snd => SoundController.Ins;
    static float X => Hero.transform.position.x;
    static float Y => Hero.transform.position.y;
    static string Anim => Hero.Ske.AnimationName;
    static string Gun => Hero.Ske.skeleton.GetAttachmentName("Gun");
    /// <summary>
    /// FlipX is true when the hero faces left, as the move test checks after pressing left.
    /// </summary>
    static bool Left => Hero.Ske.skeleton.FlipX;

    static MapManager Map => MapManager.Ins;

    /// <summary>
    /// A gun1 of -1 means no second gun. The one second of play passes before any input.
    /// </summary>
    static void Level(int gun0 = 0, int gun1 = -1)
    {
        PlayerPrefs.SetInt("IdGun0", gun0);
        PlayerPrefs.SetInt("IdGun1", gun1);
        Scenes.Game();
        Run(1);
    }

    static void Place(float x)
    {
        // y -5.44 is the height the jump test lands back on. The 0.1 s lets the hero settle there.
        Hero.transform.position = new Vector3(x, -5.44f);
        Run(0.1f);
    }

    static void Event(string name)
    {
        // Setting "changeweapon" on track 4 and then firing the named event stands in for the
        // animation reaching its keyframe. The change-gun tests send "atk 1" and "atk 2" this way.
        Hero.Ske.AnimationState.SetAnimation(4, "changeweapon", false);
        Hero.Ske.AnimationState.FireEvent(4, name);
    }

    static void Turn(int way)
    {
        // 0.02 s of input flips the facing but moves the hero only speed × 0.02.
        if (way < 0) Pad.BtnLeftDown(); else Pad.BtnRightDown();
        Run(0.02f);
        Pad.BtnMoveUp();
    }

    /// <summary>
    /// Matches children of every enemy group by x within 0.01, so it must run before that enemy
    /// moves. First throws if no enemy is there.
    /// </summary>
    static ParentEnemy Enemy(float x) => Map.GEnemies.SelectMany(g => g.Cast<Transform>())
        .First(e => Mathf.Abs(e.position.x - x) < 0.01f).GetComponent<ParentEnemy>();

    static int Sounds(AudioClip clip) => Snd.Sound.oneShots.Count(c => c == clip);
    /// <summary>
    /// Counts plays of the gun's weapon sound, one per shot.
    /// </summary>
    static int Shots(int gun) => Sounds(Snd.LstSoundWeapon[gun]);
    /// <summary>
    /// Only active children count, so pooled objects that are returned drop out.
    /// </summary>
    static Transform[] Live(Transform g) => g.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    static Transform Last(Transform g) => g.GetChild(g.childCount - 1);

    [Fact]
    public void MoveGoesAtSpeedFacingThatWayStopsAtAWallNotAtXuyen()
    {
        Level();
        float speed = DataController.Ins.LstHero1Data[0].Speed;
        Pad.BtnRightDown();
        Run(0.5f);
        // The hero starts at x 1.28 and walks for 0.5 s at the hero's speed; the check is to two
        // decimals.
        Assert.Equal(1.28f + speed * 0.5f, X, 2);
        Assert.False(Left);
        Assert.Equal(AnimMove, Anim);
        Pad.BtnMoveUp();
        float x = X;
        Run(0.2f);
        // Releasing stops the hero at once, with no sliding.
        Assert.Equal(x, X);
        Assert.Equal(AnimIdle, Anim);
        Pad.BtnLeftDown();
        Run(1);
        Assert.True(Left);
        Assert.InRange(X, 0.7f, 0.77f); // the map's left wall ends at x 0.32
        Pad.BtnMoveUp();

        Place(12); // the wall starts at x 13.12
        Pad.BtnRightDown();
        Run(1);
        // The hero stops at least 0.3 short of the wall's edge at 13.12.
        Assert.InRange(X, 12.5f, 13.12f - 0.3f);
        Pad.BtnMoveUp();

        Place(9.15f); // jumps under xuyen's end (x 8)
        Pad.BtnJumpClick();
        Pad.BtnLeftDown();
        Run(0.5f);
        // The jump starts under xuyen, yet the hero still moves left the full speed × 0.5 without
        // being blocked.
        Assert.Equal(9.15f - speed * 0.5f, X, 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void JumpLiftsOnceLandsThenIdlesOrMovesAndJumpsAgain()
    {
        Level();
        var body = Hero.GetComponent<Rigidbody2D>();
        Pad.BtnJumpClick();
        Run(0.1f);
        // After 0.1 s the hero is above -5.2, up from -5.44.
        Assert.True(Y > -5.2f);
        Assert.Equal(AnimJump1, Anim);
        float vy = body.velocity.y;
        Pad.BtnJumpClick();
        // A second click in the air leaves the vertical velocity unchanged, so there is no double
        // jump.
        Assert.Equal(vy, body.velocity.y);
        Run(0.5f);
        // Landed back on the ground within a further 0.5 s, with AnimJump3 as the landing
        // animation; 0.2 s later the hero is idle.
        Assert.Equal(-5.44f, Y, 3);
        Assert.Equal(AnimJump3, Anim);
        Run(0.2f);
        Assert.Equal(AnimIdle, Anim);

        Pad.BtnJumpClick();
        Run(0.1f);
        Assert.True(Y > -5.2f);
        Pad.BtnRightDown();
        // Pressing right in the air keeps the jump animation; AnimMove only follows the landing.
        Assert.Equal(AnimJump1, Anim);
        Run(0.5f);
        Assert.Equal(AnimMove, Anim);

        Pad.BtnMoveUp();
        Pad.BtnJumpClick();
        Run(0.6f);
        Assert.Equal(AnimJump3, Anim);
        // Pressing right while AnimJump3 plays also ends in AnimMove.
        Pad.BtnRightDown(); // landing
        Run(0.2f);
        Assert.Equal(AnimMove, Anim);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FireShootsTheUnlimitedGunOnceADelayAndKillsForSlot0()
    {
        Level();
        var enemy = Enemy(4.16f);
        Pad.BtnFireDown();
        Run(0.02f);
        var bullet = Assert.Single(Live(Pool.GBullP[0]));
        // The bullet starts within 0.1 of PosBull, and one muzzle effect and one weapon sound come
        // with it.
        Assert.InRange((bullet.position - Hero.PosBull.position).magnitude, 0, 0.1f);
        Assert.Single(Live(Pool.GEffGun[0]));
        Assert.Equal(1, Shots(0));
        Run(0.48f);
        // Still one shot at 0.5 s. By then the bullet has hit the enemy at 4.16 once and is gone.
        Assert.Equal(1, Shots(0));
        Assert.Equal(100 - Hero.Dmg, enemy.Hp);
        Assert.Empty(Live(Pool.GBullP[0]));
        Run(0.04f);
        // The second shot comes between 0.5 and 0.54 s, which is the gun's delay.
        Assert.Equal(2, Shots(0));
        Run(2);
        Assert.False(enemy.gameObject.activeSelf);
        // Gun1Kill counts kills with the slot 0 gun; slot 0's unlimited ammo shows as "∞".
        Assert.Equal(1, Map.Gun1Kill);
        Assert.Equal(1, Map.NumEKill);
        Assert.Equal("∞", Hud.TxtBull.text);
        Pad.BtnFireUp();
        int shots = Shots(0);
        Run(1);
        // After release no further shots come.
        Assert.Equal(shots, Shots(0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBossShotDeadCountsForTheSecondStar()
    {
        Level();
        // The preset counters leave only the boss to kill for the second star.
        Map.NumEKill = 5; // as if five were killed and a grenade thrown: the boss is what is missing
        Map.Bomb = 1;
        Place(12);
        Pad.BtnFireDown();
        Run(5);
        Assert.True(Map.Boss.IsDie && !Map.Boss.gameObject.activeSelf);
        Assert.Equal(1, Map.NumBKill);
        // The boss raises both NumBKill and NumEKill, from 5 to 6.
        Assert.Equal(6, Map.NumEKill);
        Assert.True(Map.Star2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AutoFireShootsTheWayTheHeroFacesOrAimsWithPowerUp()
    {
        Level();
        Hero.StartCoroutine(Hero.PowerUp(50, 10)); // as a pickup does
        Hud.BtnAutoFireClick();
        Run(0.3f);
        Assert.Equal(1, Shots(0));
        // With the power-up the first hit takes 1.5 × Dmg, not Dmg.
        Assert.Equal(100 - Hero.Dmg * 1.5f, Enemy(4.16f).Hp);

        Turn(-1);
        Run(0.5f);
        Assert.Equal(2, Shots(0));
        Assert.All(Live(Pool.GBullP[0]), b => Assert.Equal(180, b.rotation.eulerAngles.z));
        // Facing left turns bullets to 180° and puts the muzzle effect 0.8 left of PosBull.
        Assert.Equal(Hero.PosBull.position.x - 0.8f, Last(Pool.GEffGun[0]).position.x, 3);

        Pad.BtnAimUpDown();
        // Holding aim-up moves the aim target to PosTarget's height.
        Assert.Equal(Hero.PosTarget.transform.localPosition.y, Hero.TarGetAnim.Y);
        Run(0.5f);
        Assert.Equal(3, Shots(0));
        // Aiming up turns bullets to 90° and puts the effect 0.8 above PosBull.
        Assert.All(Live(Pool.GBullP[0]), b => Assert.Equal(90, b.rotation.eulerAngles.z));
        Assert.Equal(Hero.PosBull.position + new Vector3(0, 0.8f), Last(Pool.GEffGun[0]).position);
        Pad.BtnAimUpUp();
        // Releasing aim-up returns the aim target's x to PosDefault.
        Assert.Equal(Hero.PosDefault.transform.localPosition.x, Hero.TarGetAnim.X);

        Hud.BtnAutoFireClick();
        Run(1);
        // A second click turns auto fire off, so the count stays at 3.
        Assert.Equal(3, Shots(0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChangeGunSwapsToTheSecondGunWhoseAmmoRunsOut()
    {
        Level(0, 4);
        var info = DataController.Ins.LstWeapon5Info[0];
        Pad.BtnChangeGunClick();
        Assert.Equal(1, Hero.WeaponUsed);
        // Gun id 4 shows as "G5" and "Gun5", one more than the id: ids 0 and 2 give "G1" and "G3".
        Assert.Equal("G5", Gun);
        Assert.Equal(info.Damage, Hero.Dmg);
        Assert.Equal(info.Firerate, Hero.Firerate);
        // The damage, fire rate and ammo count come from the slot's gun info; ammo counts down
        // from NumberBull.
        Assert.Equal(info.NumberBull.ToString(), Hud.TxtBull.text);
        Assert.Equal("Gun5", Hud.ImgGun.sprite.name);

        Pad.BtnFireDown();
        Run(6);
        Assert.Equal("0", Hud.TxtBull.text);
        Assert.Equal(info.NumberBull, Shots(4));
        Assert.True(Map.Gun2Kill > 0);
        // Every kill made with the slot 1 gun counts on Gun2Kill.
        Assert.Equal(Map.NumEKill, Map.Gun2Kill);

        Pad.BtnChangeGunClick();
        Assert.Equal(0, Hero.WeaponUsed);
        Assert.Equal("G1", Gun);
        Assert.Equal("∞", Hud.TxtBull.text);
        Assert.Equal("Gun1", Hud.ImgGun.sprite.name);

        Event("atk 2");
        Assert.Equal(0, Hero.WeaponUsed);
        // "atk 2" keeps slot 0, while "atk 1" switches to slot 1 even with its ammo at 0.
        Event("atk 1");
        Assert.Equal(1, Hero.WeaponUsed);
        Assert.Equal("G5", Gun);
        Assert.Equal("0", Hud.TxtBull.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChangeGunWithoutASecondGunStaysOnTheFirst()
    {
        Level(2);
        Pad.BtnChangeGunClick();
        Event("atk 1");
        // With no second gun, neither the button nor "atk 1" leaves gun id 2 ("G3").
        Assert.Equal("G3", Gun);
        Assert.Equal("Gun3", Hud.ImgGun.sprite.name);
    }

    [Fact]
    public void MeleeHitsEveryEnemyInTheBoxAfter0533()
    {
        Level();
        Place(2.9f);
        var front = Enemy(4.16f);
        var back = Enemy(6.72f);
        // This enemy is moved behind the hero, who stands at 2.9, so it is checked that melee hits
        // both sides.
        back.transform.position = new Vector3(1.6f, -4.8f);
        var far = Enemy(9.92f);
        Pad.BtnMeleeClick();
        Pad.BtnMeleeClick();
        Assert.Equal(AnimCanchien, Hero.Ske.AnimationState.GetCurrent(3).Animation.Name);
        // The second click starts no second swing: one canchien on track 3 and one weapon sound.
        Assert.Equal(1, Shots(0));
        Run(0.52f);
        Assert.Equal(100, front.Hp);
        Run(0.04f);
        // Nothing is hit at 0.52 s. By 0.56 s the enemies at 4.16 and 1.6 take Dmg once; the one
        // at 9.92 takes nothing.
        Assert.Equal(100 - Hero.Dmg, front.Hp);
        Assert.Equal(100 - Hero.Dmg, back.Hp);
        Assert.Equal(100, far.Hp);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GrenadeIsSpentAndHurtsAllWithin2OfTheNearestEnemyInFront()
    {
        PlayerPrefs.SetInt("Grenade", 3);
        Level(5);
        DataController.Ins.LstGunsPP[5].Level = 3;
        DataController.Ins.SaveDataGuns();
        // The expected damage is the gun's level 3 entry (index 2), times 3.
        float dmg = DataController.Ins.LstWeapon6Info[2].Damage * 3;
        ParentEnemy near = Enemy(4.16f), above = Enemy(5.44f), far = Enemy(9.92f);
        near.MaxHp = above.MaxHp = 1000;
        // A MaxHp of 1000 with Init lets these two survive, so their HP shows the damage.
        near.Init();
        above.Init();
        Pad.BtnGrenadeClick();
        Assert.Equal(near.transform.position, Hero.PosETar);
        Assert.Equal("2", Hud.TxtNade.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Grenade"));
        // Each throw lowers the saved "Grenade" count and raises "DailyBomb" and Map.Bomb.
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBomb"));
        Assert.Equal(1, Map.Bomb);
        Run(0.5f);
        // Half a second in, the grenade is more than 1.5 above the hero.
        Assert.True(Assert.Single(Live(Pool.GNade)).position.y > Y + 1.5f);
        Run(1);
        Assert.Empty(Live(Pool.GNade));
        Assert.Equal(1, Sounds(Snd.boom));
        Assert.Equal(1000 - dmg, near.Hp);
        Assert.Equal(1000 - dmg, above.Hp);
        // The enemies at 4.16 and 5.44 are hit; the one at 9.92, outside the blast, is not.
        Assert.Equal(100, far.Hp);

        Turn(-1); // none in front: box centre, past the map's left wall
        Pad.BtnGrenadeClick();
        Assert.Equal(Hero.PosCheckNade2.position, Hero.PosETar);
        Run(1.5f);
        // The pool holds a single grenade object, which ends below x 1.
        Assert.True(Assert.Single(Pool.GNade.Cast<Transform>()).position.x < 1);
        Assert.Equal(1, Sounds(Snd.boom));

        Place(12); // enemy behind the wall: explodes on it
        near.transform.position = new Vector3(14.9f, -4.8f);
        Turn(1);
        Pad.BtnGrenadeClick();
        Run(1.5f);
        Assert.Equal(1, Sounds(Snd.boom));
        // The enemy at 14.9 is hit a second time, so its HP is 1000 - 2 × dmg.
        Assert.Equal(1000 - 2 * dmg, near.Hp);

        Pad.BtnGrenadeClick(); // none left
        Run(0.2f);
        Assert.Empty(Live(Pool.GNade));
        Assert.Equal(3, PlayerPrefs.GetInt("DailyBomb"));
        // Three throws in all; the fourth click with none left throws nothing and counts nothing.
        Assert.Equal(3, Map.Bomb);
        Assert.Equal("0", Hud.TxtNade.text);
        Assert.Empty(Host.Errors);
    }
}
