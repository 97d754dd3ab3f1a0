/*
 * Exercises the home scene: hero info, the intro shown once, daily gifts and the day counter, star
 * chests, warning badges, and the buttons that open canvases. Small helpers read saved progress
 * from PlayerPrefs JSON lists, so a test can compare a stored count before and after a reward.
 * Canvas prefabs are registered as resources carrying a component that records its name on Awake,
 * which shows which canvas each button opened. Several tests call Host.Reset mid-test to start a
 * fresh home scene with new prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : SceneTest
{
    /// <summary>
    /// Added to each registered canvas prefab, so every clone that is created records its name,
    /// such as "CanvasShop(Clone)". The list is static, so it is cleared before each button check.
    /// </summary>
    class Opened : MonoBehaviour
    {
        public static List<string> Names = new();
        void Awake() => Names.Add(name);
    }

    static SoundController Snd => SoundController.Ins;
    static string Anim(Spine.AnimationState s) => s.GetCurrent(0).Animation.Name;
    /// <summary>
    /// Reads a saved SaveList under the key, with an empty list when the key is missing.
    /// </summary>
    static List<T> Save<T>(string key) => JsonUtility.FromJson<SaveList<T>>(PlayerPrefs.GetString(key, "{\"Items\":[]}")).Items;
    /// <summary>
    /// Pads the saved counts with zeros and cuts them to 18, so a missing or short save still
    /// indexes safely; for example, [2, 1] becomes 2, 1 and sixteen zeros.
    /// </summary>
    static List<int> Mats => Save<int>("NumMaterial").Concat(new int[18]).Take(18).ToList();
    /// <summary>
    /// Maps a reward kind to its stored amount. "Mat" gives one material's count, "EXP" gives the
    /// sum over all saved heroes, and anything else is an int pref that defaults to 5 for Grenade
    /// and 0 otherwise.
    /// </summary>
    static int Saved(string what, int id) => what == "Mat" ? Mats[id]
        : what == "EXP" ? (int)Save<PlayerPP>("DataPlayers").Sum(p => p.Exp)
        : PlayerPrefs.GetInt(what, what == "Grenade" ? 5 : 0);

    [Fact]
    public void InfoShowsHeroExpCoinsAndSkin()
    {
        PlayerPrefs.SetInt("IdPlayer", 1);
        PlayerPrefs.SetInt("IdGun0", 2);
        PlayerPrefs.SetInt("Gem", 7);
        var h = Scenes.Home();
        var d = DataController.Ins;
        (d.LstPlayersPP[1].Exp, d.LstGunsPP[2].Level) = (1200, 6);
        Run(1);
        var ske = h.Ske.Skeleton;
        Assert.Equal(d.LstHero2Data[0].Name + " 5 1.2K/1.5K 5000 7 PL2 G3-up",
            string.Join(" ", h.TxtNameHero.text, h.TxtLevelHero.text, h.TxtExp.text, h.TxtCoin.text, h.TxtGem.text, ske.SkinName, ske.GetAttachmentName("Gun")));
        var anims = new List<string>();
        // Samples the current animation every 3 s, so the idle loop is seen to mix in "mix-idle"
        // once.
        for (int i = 0; i < 3; i++, Run(3)) anims.Add(Anim(h.Ske.AnimationState));
        Assert.Equal(new[] { "idle", "mix-idle", "idle" }, anims);
        Assert.Empty(Host.Errors);
    }

    static void IntroOver(HomeCtrl h)
    {
        // The intro flag is saved, all intro UI is hidden, and background track 0 loops.
        Assert.Equal(1, PlayerPrefs.GetInt("Intro"));
        Assert.False(h.Intro.gameObject.activeSelf || h.PanelIntro.activeSelf || h.BtnSkip.activeSelf);
        Assert.True(Snd.Music.isPlaying && Snd.Music.loop && Snd.Music.clip == Snd.Bg[0]);
    }

    [Fact]
    public void IntroPlaysOnceEndsByEventOrSkip()
    {
        var h = Scenes.Home();
        Run(0.1f);
        var intro = h.Intro.AnimationState;
        Assert.Equal("Animate", Anim(intro));
        Assert.True(h.PanelIntro.activeSelf && h.BtnSkip.activeSelf && !Snd.Music.isPlaying);
        // Each named intro event plays its own one-shot, in that order, and "end" then finishes
        // the intro.
        foreach (var e in new[] { "Intro-Bg", "uitransition2", "bossapear" }) intro.FireEvent(0, e);
        Assert.Equal(new[] { Snd.IntroBg, Snd.uitransition2, Snd.Bossapear }, Snd.Sound.oneShots);
        intro.FireEvent(0, "end");
        IntroOver(h);
        // After a reset, the intro plays again and is ended with the skip button instead.
        Host.Reset();
        h = Scenes.Home();
        Run(0.1f);
        h.BtnSkipOnClick();
        IntroOver(h);
        // No reset happens here, so the saved Intro flag remains and the next home scene starts
        // with the intro already over.
        UnityEngine.Object.Destroy(h.gameObject);
        h = Scenes.Home();
        Run(0.1f);
        IntroOver(h);
        Assert.Empty(Host.Errors);
    }

    [Theory, InlineData(1), InlineData(2), InlineData(3), InlineData(4), InlineData(6)]
    public void DailyGiftGivesTheDaysReward(int day)
    {
        PlayerPrefs.SetInt("GiftDay", day);
        var h = Scenes.Home();
        Run(0.1f);
        var gift = DailyGift.Ins.LstDailyGift[day - 1];
        // TypeGift 1 to 5 picks the reward kind, which is Coin, Gem, Grenade, Box and Mat in that
        // order.
        string what = new[] { "Coin", "Gem", "Grenade", "Box", "Mat" }[gift.TypeGift - 1];
        int before = Saved(what, gift.IdGift);
        var btn = h.ImgBtnDailyGift.GetComponent<Button>();
        var shown = new[] { h.GroupRewardDaily, h.RewardGift, h.GroupBoxMaterial, h.BoxMaterial.gameObject, h.GroupBoxMatReward };
        Assert.True(btn.enabled && h.WarningGift.activeSelf && !shown.Any(g => g.activeSelf));
        h.BtnDailyGiftClick();
        // After claiming, the button is disabled and grey, its warning is off, and that day is
        // saved as claimed.
        Assert.False(btn.enabled || h.WarningGift.activeSelf || h.ImgBtnDailyGift.color != Color.grey);
        Assert.Equal(1, PlayerPrefs.GetInt("DailyGift" + (day - 1)));
        if (what == "Box")
        {
            Run(0.1f);
            var box = h.BoxMaterial.AnimationState;
            Assert.True(h.GroupBoxMaterial.activeSelf && Anim(box) == "Box");
            box.FireEvent(0, "uisucess");
            // The box gives three material kinds, all three in indices 3 to 8, and the three shown
            // counts add up to the total received.
            Assert.Equal("3 3", Mats.Count(n => n > 0) + " " + Mats.Skip(3).Take(6).Count(n => n > 0));
            Assert.Equal(Mats.Sum(), new[] { h.NumBoxMat1, h.NumBoxMat2, h.NumBoxMat3 }.Sum(t => int.Parse(t.text)));
            Assert.True(h.GroupBoxMatReward.activeSelf);
        }
        else
        {
            Assert.Equal(before + gift.NumGift, Saved(what, gift.IdGift));
            Assert.Equal(PlayerPrefs.GetInt("Coin") + " " + gift.NumGift, h.TxtCoin.text + " " + h.TxtCountGiftDaily.text);
            Assert.Same(h.LstImgDailyGift[gift.TypeGift - 1], h.ImgGiftDaily.sprite);
            Assert.True(h.GroupRewardDaily.activeSelf && h.RewardGift.activeSelf);
        }
        // Every reward display is hidden again 3.1 s after the claim.
        Run(3.1f);
        Assert.DoesNotContain(shown, g => g.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GiftDayMovesOnNextDay()
    {
        string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        // Starts a fresh home with the given day, claim flag and last gift date. It returns the
        // resulting GiftDay, negated when the gift warning is off.
        int DayAfter(int day, int claimed, string date)
        {
            Host.Reset();
            PlayerPrefs.SetInt("GiftDay", day);
            PlayerPrefs.SetInt("DailyGift" + (day - 1), claimed);
            PlayerPrefs.SetString("GiftDate", date);
            var h = Scenes.Home();
            Run(0.1f);
            return PlayerPrefs.GetInt("GiftDay") * (h.WarningGift.activeSelf ? 1 : -1);
        }
        // A gift claimed yesterday moves the day on from 3 to 4. An unclaimed one keeps day 3
        // open, the same day claimed today stays 3 with no warning, and day 7 wraps to 1.
        Assert.Equal(4, DayAfter(3, 1, yesterday));
        Assert.Equal(3, DayAfter(3, 0, yesterday));
        Assert.Equal(-3, DayAfter(3, 1, DateTime.Now.ToString("yyyy-MM-dd")));
        Assert.Equal(1, DayAfter(7, 1, yesterday));
    }

    [Fact]
    public void StarChestsGiveTheirRewards()
    {
        var h = Scenes.Home();
        var btn = h.BtnChest;
        // Sums up the chest as its star text plus three flags: the open sprite, the button enabled
        // and a non-zero tilt.
        string Chest() => h.TxtStarChest.text + " " + (btn.sprite == h.ChestOn) + btn.GetComponent<Button>().enabled + (btn.transform.eulerAngles.z != 0);
        Run(2.1f);
        Assert.Equal("0/3 FalseFalseFalse", Chest());
        Host.Reset();
        h = Scenes.Home();
        btn = h.BtnChest;
        // With every level at 3, 2 and 4 stars, the total reaches 18, past the first chest's need
        // of 3.
        foreach (var lv in DataController.Ins.LstLvPP) (lv.NumStarNormal, lv.NumStarHard, lv.NumStarCrazy) = (3, 2, 4);
        Run(2.1f);
        Assert.Equal("18/3 TrueTrueTrue", Chest());
        // The tilt flag goes off after 1 s and is back after 3 more, so a ready chest keeps
        // shaking.
        Run(1);
        Assert.Equal("18/3 TrueTrueFalse", Chest());
        Run(3);
        Assert.Equal("18/3 TrueTrueTrue", Chest());
        for (int i = 0; i < 6; i++)
        {
            var c = DataController.Ins.LstStarChest[i];
            // Star chest Type 1 to 5 picks Coin, Gem, Mat, Grenade or EXP; the reward is applied
            // on the box's "uisucess" event.
            string what = new[] { "Coin", "Gem", "Mat", "Grenade", "EXP" }[c.Type - 1];
            int before = Saved(what, c.IdGift);
            h.BtnChestOnClick();
            Run(0.1f);
            Assert.True(h.GroupChest.activeSelf && Anim(h.AnimChest.AnimationState) == "Box");
            h.AnimChest.AnimationState.FireEvent(0, "uisucess");
            Assert.Equal(before + c.CountGift, Saved(what, c.IdGift));
            Assert.Equal(c.CountGift + " " + (what == "Mat" ? DataController.Ins.LstMaterialData[c.IdGift].Name : what), h.TxtCountGift.text);
            Run(3.1f);
            Assert.False(h.GroupChest.activeSelf || h.ImgGiftChest.gameObject.activeSelf);
        }
        // After all six chests, hero exp reads 500/600 and the chest button is hidden.
        Assert.Equal("500/600", h.TxtExp.text);
        Assert.False(btn.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }

    static string Warnings(int coin, int gem, int gunLevel, int mat9, int claimed)
    {
        Host.Reset();
        // Fixed setup for each case: the intro already seen and DailyBomb at 10; only coin, gem
        // and the Acm2 claim flag vary.
        foreach (var (key, v) in new[] { ("First", 1), ("Coin", coin), ("Gem", gem), ("DailyBomb", 10), ("Acm2", claimed) }) PlayerPrefs.SetInt(key, v);
        var h = Scenes.Home();
        var d = DataController.Ins;
        (d.LstGunsPP[0].Level, d.LstPlayersPP[0].Exp, d.LstNumMat[12], d.LstNumMat[4], d.LstNumMat[9]) = (gunLevel, 100, 1, 2, mat9);
        Run(1.1f);
        Assert.Empty(Host.Errors);
        // Returns four digits for the weapon, processing, hero and achievement warnings, with 1
        // for shown.
        return string.Concat(new[] { h.WarningWeapon.gameObject, h.WarningProcessing.gameObject, h.WarningHero.gameObject, h.WarningAcm }.Select(g => g.activeSelf ? 1 : 0));
    }

    [Fact]
    public void WarningsFollowTheirRules()
    {
        Assert.Equal("1111", Warnings(600, 0, 1, 3, 0));
        // With 399 coins, two of material 9 and the achievement claimed, none of the four warnings
        // show.
        Assert.Equal("0000", Warnings(399, 0, 1, 2, 1));
        Assert.Equal("1000", Warnings(0, 50, 4, 0, 1));
    }

    [Fact]
    public void ButtonsOpenCanvasesWithSoundAndEvent()
    {
        var h = Scenes.Home();
        foreach (var name in Scenes.Canvases.Append("CanvasHero"))
            Host.AddResource("Prefabs/" + name, Host.Prefab(name).AddComponent<Opened>().gameObject);
        Run(0.1f);
        // Btn<name>OnClick, Canvas<name> (- none), sound (s/u: uiclicksence/uiclickui), event if not Btn<name>OnClick
        foreach (var row in new[] { "Campaign SelectLv s", "Hero Hero u", "Processing Processing u", "Weapon Weapon u", "Shop Shop u", "AddCoinGem Shop u Shop",
            "Inapp IAP", "Setting Setting u", "Acm Achievement u Achievement", "DailyQuest DailyQuest u", "Boss - s", "Tournament - s", "LeaderBoard - u" })
        {
            // The padding turns a short row into four fields, with "-" for each missing one. For
            // example, "Inapp IAP" becomes Inapp, IAP, -, -: it opens CanvasIAP with no sound and,
            // as an exception, no analytics event.
            var r = (row + " - -").Split(' ');
            Opened.Names.Clear();
            Snd.Sound.oneShots.Clear();
            h.GroupMid.SetActive(true);
            h.GroupBot.SetActive(true);
            string log = Log(() => typeof(HomeCtrl).GetMethod("Btn" + r[0] + "OnClick").Invoke(h, null));
            // Exactly one canvas clone, or none for "-", must have been created by the click.
            Assert.Equal(r[1] == "-" ? new string[0] : new[] { "Canvas" + r[1] + "(Clone)" }, Opened.Names);
            Assert.Equal(r[2] == "-" ? new AudioClip[0] : new[] { r[2] == "s" ? Snd.uiclicksence : Snd.uiclickui }, Snd.Sound.oneShots);
            // Analytics logs the fourth field when given, otherwise the button's own name.
            Assert.Equal(r[0] != "Inapp", log.Contains("Analytics Btn" + (r[3] == "-" ? r[0] : r[3]) + "OnClick"));
            // Only the Hero and Weapon buttons hide the middle and bottom groups; they are set
            // visible again before each row.
            Assert.Equal(r[0] != "Hero" && r[0] != "Weapon", h.GroupMid.activeSelf && h.GroupBot.activeSelf);
        }
        Assert.Contains("Leaderboards:", Log(h.BtnLeaderBoardOnClick));
        // Rating opens the store page built from the app identifier.
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=" + Application.identifier, Log(h.BtnRateClick));
        Assert.Empty(Host.Errors);
    }
}
