/*
 * Tests for the hero screen opened from Home. Open sets hero 0's level and exp and the gem count
 * before clicking the hero button. The tests check the stat texts and the fill bars for the
 * current and next level, and the item colours for locked heroes. They also check which of the
 * upgrade-with-coins, upgrade-with-gems, buy and equip buttons show and when they are greyed.
 * Upgrading and buying spend coins or gems in PlayerPrefs, add to the daily-use counts and save
 * levels under "DataPlayers". Equip and exit are checked last.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HeroScreenTests : SceneTest
{
    static DataController D => DataController.Ins;

    // Home, hero 0 at this level and exp, then the hero screen.
    static HeroController Open(int level = 1, float exp = 0, int gem = 0)
    {
        Scenes.Home();
        Run(0.1f);
        // These values are set after Home has run but before the screen opens, so the screen reads
        // them on opening.
        D.LstPlayersPP[0].Level = level;
        D.LstPlayersPP[0].Exp = exp;
        PlayerPrefs.SetInt("Gem", gem);
        HomeCtrl.Ins.BtnHeroOnClick();
        return HeroController.Ins;
    }

    /// <summary>
    /// Reads the level back from the saved JSON, so it proves the upgrade was written.
    /// </summary>
    static int Saved(int id) => JsonUtility.FromJson<SaveList<PlayerPP>>(PlayerPrefs.GetString("DataPlayers")).Items[id].Level;

    [Fact]
    public void OpenShowsTheEquippedHero()
    {
        HeroController h = null;
        // Log captures output while the screen opens; the leaderboard line with the power 1033 is
        // expected there.
        var log = Log(() => h = Open());
        Assert.Equal(new[] { "Jack", "Level: 1", "1K", "10", "3", "400", "1033" }, new[] { h.TxtNamePlayer.text,
            h.TxtLevelArmor.text, h.TxtHp.text, h.TxtArmor.text, h.TxtSpeed.text, h.TxtCoin.text, h.TxtPower.text });
        // Each bar is the stat over its maximum. Level 1 has HP 1000 of 50000, armor 10 of 400 and
        // speed 3 of 10; the Next bars hold level 2's 1980, 17 and 3.1.
        Assert.Equal(new[] { 1000f / 50000, 10f / 400, 3f / 10, 1980f / 50000, 17f / 400, 3.1f / 10 },
            new[] { h.ProgressHp.fillAmount, h.ProgressArmor.fillAmount, h.ProgressSpeed.fillAmount,
                h.ProgressHpNext.fillAmount, h.ProgressArmorNext.fillAmount, h.ProgressSpeedNext.fillAmount });
        Assert.Equal(h.ColorStarMin, h.ProgressSpeedNext.color);
        Assert.Same(h.ImgPickPlayer, h.LstItemHero[0].ImgItem.sprite);
        Assert.Same(h.LstSpritePlayer[1], h.LstItemHero[1].ImgPlayer.sprite);
        Assert.Equal(Color.white, h.LstItemHero[0].ImgPlayer.color);
        Assert.Equal(h.ColorPlayerLock, h.LstItemHero[1].ImgPlayer.color);
        Assert.False(h.BtnEquip.activeSelf || h.BtnBuy.activeSelf || h.BtnUpgradeGem.activeSelf);
        Assert.True(h.BtnUpgradeCoin.activeSelf);
        // At level 1 with 0 exp the coin upgrade is shown but greyed.
        Assert.Equal(Color.grey, h.BtnUpgradeCoin.GetComponent<Image>().color);
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 1033", log);
        Run(0.3f);
        // After 0.3 s of play the next-level HP bar's alpha is above 0.8.
        Assert.True(h.ProgressHpNext.color.a > 0.8f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OpenGreysByExpGemsAndCountsBothGuns()
    {
        PlayerPrefs.SetInt("IdGun1", 2);
        var h = Open(9, 4500, 40);
        // At level 9 the gem upgrade, costing 50, replaces the coin upgrade; with 40 gems it is
        // greyed.
        Assert.True(h.BtnUpgradeGem.activeSelf && !h.BtnUpgradeCoin.activeSelf);
        Assert.Equal("50", h.TxtGemUp.text);
        Assert.Equal(Color.grey, h.BtnUpgradeGem.GetComponent<Image>().color);
        // The sum, 8989.8, is truncated to 8989, with gun id 2 as the second gun.
        Assert.Equal(((int)(8840 + 3.8f + 66 + 20 + 60)).ToString(), h.TxtPower.text);
        h.LstItemHero[1].BtnItemClick();
        Assert.Equal("100", h.TxtGem.text);
        // Hero 1 costs 100 gems, more than the 40 held, so Buy is greyed.
        Assert.Equal(Color.grey, h.BtnBuy.GetComponent<Image>().color);
        PlayerPrefs.SetInt("Gem", 50);
        h.LstItemHero[0].BtnItemClick();
        // Clicking hero 0 again refreshes the buttons; 50 gems now pay for the upgrade.
        Assert.Equal(Color.white, h.BtnUpgradeGem.GetComponent<Image>().color);
        D.LstPlayersPP[0].Level = 50;
        h.LstItemHero[0].BtnItemClick();
        Assert.Equal(Color.clear, h.ProgressHpNext.color);
        // At level 50 there is no next-level bar and no upgrade button.
        Assert.False(h.BtnUpgradeGem.activeSelf || h.BtnUpgradeCoin.activeSelf);
    }

    [Fact]
    public void PickShowsTheHero()
    {
        var h = Open();
        h.LstItemHero[1].BtnItemClick();
        Assert.Equal("Sarah", h.TxtNamePlayer.text);
        Assert.Same(h.ImgPickPlayer, h.LstItemHero[1].ImgItem.sprite);
        Assert.Same(h.ImgItemPlayer, h.LstItemHero[0].ImgItem.sprite);
        Assert.True(h.BtnBuy.activeSelf);
        Assert.False(h.BtnEquip.activeSelf || h.BtnUpgradeCoin.activeSelf);
        // Picking a hero also changes the skin on Home's spine model.
        Assert.Equal("PL2", HomeCtrl.Ins.Ske.Skeleton.SkinName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpgradeWithCoins()
    {
        var h = Open(1, 100);
        h.BtnUpgradeClick();
        // Exp 100 is enough at level 1. 400 coins are spent, leaving 4600, and counted in
        // DailyCoinUse; the level is saved as 2.
        Assert.Equal(new[] { 2, 2, 4600, 400 }, new[] { D.LstPlayersPP[0].Level, Saved(0), PlayerPrefs.GetInt("Coin"), PlayerPrefs.GetInt("DailyCoinUse") });
        Assert.Equal(new[] { "Level: 2", "4600", "2020" }, new[] { h.TxtLevelArmor.text, HomeCtrl.Ins.TxtCoin.text, h.TxtPower.text });
        Assert.True(HomeCtrl.Ins.Eff.isPlaying);
        Assert.False(h.PopupWarning.activeSelf);
        PlayerPrefs.SetInt("Coin", 100);
        D.LstPlayersPP[0].Exp = 300;
        h.BtnUpgradeClick();
        // With exp 300 but only 100 coins, nothing changes and no warning shows.
        Assert.Equal(new[] { 2, 100 }, new[] { D.LstPlayersPP[0].Level, PlayerPrefs.GetInt("Coin") });
        Assert.False(h.PopupWarning.activeSelf);
        PlayerPrefs.SetInt("Coin", 5000);
        D.LstPlayersPP[0].Exp = 299;
        h.BtnUpgradeClick();
        // With enough coins but exp 299, the warning shows and the level stays 2.
        Assert.True(h.PopupWarning.activeSelf);
        Assert.Equal(2, D.LstPlayersPP[0].Level);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UpgradeWithGems()
    {
        var h = Open(9, 4499, 60);
        h.BtnUpgradeGemClick();
        // The gem upgrade at level 9 needs 4500 exp. At 4499 it does nothing and, unlike the coin
        // path, shows no warning.
        Assert.Equal(9, D.LstPlayersPP[0].Level);
        Assert.False(h.PopupWarning.activeSelf);
        D.LstPlayersPP[0].Exp = 4500;
        PlayerPrefs.SetInt("Gem", 49);
        h.BtnUpgradeGemClick();
        // 49 gems are one short of the 50 cost.
        Assert.Equal(9, D.LstPlayersPP[0].Level);
        PlayerPrefs.SetInt("Gem", 60);
        h.BtnUpgradeGemClick();
        // 60 gems minus 50 leaves 10, and DailyGemUse counts the 50.
        Assert.Equal(new[] { 10, 10, 50 }, new[] { Saved(0), PlayerPrefs.GetInt("Gem"), PlayerPrefs.GetInt("DailyGemUse") });
        Assert.Equal(new[] { "10", "Level: 10" }, new[] { HomeCtrl.Ins.TxtGem.text, h.TxtLevelArmor.text });
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BuyUnlocksWithoutEquipping()
    {
        var h = Open(1, 0, 99);
        h.LstItemHero[1].BtnItemClick();
        h.BtnBuyClick();
        Assert.False(D.LstPlayersPP[1].Unlock);
        // 99 gems are one short of the price, so nothing is spent.
        Assert.Equal(99, PlayerPrefs.GetInt("Gem"));
        PlayerPrefs.SetInt("Gem", 150);
        h.BtnBuyClick();
        Assert.True(D.LstPlayersPP[1].Unlock);
        // 150 minus 100 leaves 50. The hero is unlocked at level 1, but IdPlayer stays 0, so
        // buying does not equip.
        Assert.Equal(new[] { 1, 0, 50, 100 }, new[] { D.LstPlayersPP[1].Level, PlayerPrefs.GetInt("IdPlayer"), PlayerPrefs.GetInt("Gem"), PlayerPrefs.GetInt("DailyGemUse") });
        Assert.Equal(Color.white, h.LstItemHero[1].ImgPlayer.color);
        Assert.True(h.BtnEquip.activeSelf);
        Assert.False(h.BtnBuy.activeSelf);
        Assert.True(AchievementCtrl.Ins.CanClaim);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EquipPlaysEffByStats()
    {
        var h = Open();
        D.LstPlayersPP[1].Unlock = true;
        h.LstItemHero[1].BtnItemClick();
        h.BtnEquipClick();
        Assert.Equal(1, PlayerPrefs.GetInt("IdPlayer"));
        Assert.True(HomeCtrl.Ins.Eff.isPlaying);
        Assert.False(HomeCtrl.Ins.EffDown.isPlaying);
        Assert.False(h.BtnEquip.activeSelf);
        // Sarah's power, 1238, is above Jack's 1033, and equipping her plays Eff; going back to
        // Jack plays EffDown.
        Assert.Equal(new[] { "Sarah", "PL2", "1238" }, new[] { HomeCtrl.Ins.TxtNameHero.text, HomeCtrl.Ins.Ske.Skeleton.SkinName, h.TxtPower.text });
        HomeCtrl.Ins.Eff.Stop();
        h.LstItemHero[0].BtnItemClick();
        h.BtnEquipClick();
        Assert.True(HomeCtrl.Ins.EffDown.isPlaying);
        Assert.False(HomeCtrl.Ins.Eff.isPlaying);
        Assert.Equal("Jack", HomeCtrl.Ins.TxtNameHero.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PopupsCloseAndExitRestoresHome()
    {
        var h = Open();
        // At level 1 with 0 exp, upgrading shows the warning that BtnExitPopupWarning then closes.
        h.BtnUpgradeClick();
        h.BtnExitPopupWarning();
        Assert.False(h.PopupWarning.activeSelf);
        h.LstItemHero[1].BtnItemClick();
        h.BtnInfoHeroClick();
        Assert.True(h.PopupInfoHero.activeSelf);
        Assert.Equal(new[] { "Sarah", "48.2K", "358", "9.38" },
            new[] { h.TxtInfoNameHero.text, h.TxtInfoHpHero.text, h.TxtInfoArmorHero.text, h.TxtInfoSpeedHero.text });
        h.BtnExitInfoHeroClick();
        Assert.False(h.PopupInfoHero.activeSelf);
        Assert.False(HomeCtrl.Ins.WarningHero.gameObject.activeSelf);
        D.LstPlayersPP[0].Exp = 100;
        h.BtnExitOnClick();
        Run(0.1f);
        Assert.True(HomeCtrl.Ins.GroupMid.activeSelf && HomeCtrl.Ins.GroupBot.activeSelf);
        // On exit, Home shows WarningHero because exp 100 is enough for hero 0's next upgrade.
        Assert.True(HomeCtrl.Ins.WarningHero.gameObject.activeSelf);
        // The screen object no longer exists after exit.
        Assert.True(h == null);
        Assert.Empty(Host.Errors);
    }
}
