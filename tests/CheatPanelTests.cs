/*
 * Tests for the cheat panel, run in the Game scene. Open saves the two slot gun ids and the hero
 * id, builds the level, sets gun and hero levels, and only then shows the panel. The tests check
 * that opening fills the six gun buttons and both slots and puts the stroke on slot 0. SelectSlot
 * picks the slot that SelectGun fills. The slot level buttons keep gun levels between 1 and 10 and
 * save them under "DataGuns". The hero level buttons and Exit are checked last.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CheatPanelTests : SceneTest
{
    static DataController D => DataController.Ins;

    // The Game scene with the saved guns, the level built, then the panel shown.
    static HackCs Open(int gun0, int gun1)
    {
        PlayerPrefs.SetInt("IdGun0", gun0);
        if (gun1 >= 0) PlayerPrefs.SetInt("IdGun1", gun1);
        PlayerPrefs.SetInt("IdPlayer", 1);
        Scenes.Game();
        Run(0.1f);
        // The levels are set after the level has run but before the panel is activated, and the
        // tests expect the panel to show them when opened (gun 3, hero 4).
        D.LstGunsPP[gun0].Level = 3;
        D.LstPlayersPP[1].Level = 4;
        Scenes.CheatPanel.gameObject.SetActive(true);
        return Scenes.CheatPanel;
    }

    /// <summary>
    /// Reads the level back from the saved JSON, not from D.LstGunsPP, so it proves the value was
    /// written to PlayerPrefs.
    /// </summary>
    static int SavedGun(int id) => JsonUtility.FromJson<SaveList<GunPP>>(PlayerPrefs.GetString("DataGuns")).Items[id].Level;

    [Fact]
    public void OpenShowsGunsSlotsAndHeroLevel()
    {
        var h = Open(2, 4);
        for (int i = 0; i < 6; i++)
            Assert.Same(h.LstGun[i], h.LstBtn[i].transform.GetChild(0).GetComponent<Image>().sprite);
        Assert.Same(h.LstGun[2], h.ImgGun1.sprite);
        Assert.Same(h.LstGun[4], h.ImgGun2.sprite);
        Assert.Equal("3", h.TxtLvGun1.text);
        // Open sets no level for gun 4, and its slot is expected to show 1.
        Assert.Equal("1", h.TxtLvGun2.text);
        Assert.Equal("4", h.TxtLvPlayer.text);
        Assert.Equal(h.BtnGun1.transform.position, h.Stroke.transform.position);
        Assert.Equal(0, h.IdSlot);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SelectSlotThenGun()
    {
        var h = Open(0, 1);
        D.LstGunsPP[5].Level = 7;
        h.SelectSlot(1);
        Assert.Equal(h.BtnGun2.transform.position, h.Stroke.transform.position);
        h.SelectGun(h.LstBtn[5]);
        Assert.Same(h.LstGun[5], h.ImgGun2.sprite);
        // The level shown is the picked gun's own: gun 5 was set to 7 before SelectGun.
        Assert.Equal("7", h.TxtLvGun2.text);
        Assert.Same(h.LstGun[0], h.ImgGun1.sprite);
        h.SelectSlot(0);
        Assert.Equal(h.BtnGun1.transform.position, h.Stroke.transform.position);
        h.SelectGun(h.LstBtn[3]);
        Assert.Same(h.LstGun[3], h.ImgGun1.sprite);
        // Gun 3 was never set by this test and shows 1.
        Assert.Equal("1", h.TxtLvGun1.text);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GunLevelsStayIn1To10AndBothSlotsSave()
    {
        var h = Open(0, 2);
        D.LstGunsPP[0].Level = 9;
        D.LstGunsPP[2].Level = 2;
        // The levels were changed after opening, so SetInfoSlot refreshes the slot texts before
        // the buttons are pressed.
        h.SetInfoSlot();
        h.BtnBtnDownLvSlot2();
        h.BtnBtnDownLvSlot2();
        // Two presses take gun 2 from 2 to 1, then it stays at 1.
        Assert.Equal("1", h.TxtLvGun2.text);
        Assert.Equal(1, D.LstGunsPP[2].Level);
        h.BtnUpLvSlot2();
        Assert.Equal("2", h.TxtLvGun2.text);
        Assert.Equal(2, SavedGun(2));
        h.BtnUpLvSlot1();
        h.BtnUpLvSlot1();
        // Two presses take gun 0 from 9 to 10, then it stays at 10.
        Assert.Equal("10", h.TxtLvGun1.text);
        Assert.Equal(10, SavedGun(0));
        for (int i = 0; i < 10; i++) h.BtnBtnDownLvSlot1();
        // Nine presses reach 1 from 10; the tenth leaves it at 1.
        Assert.Equal(1, SavedGun(0));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void NoSecondGunLeavesSlot2Alone()
    {
        var h = Open(1, -1);
        Assert.Null(h.ImgGun2.sprite);
        h.BtnUpLvSlot2();
        h.BtnBtnDownLvSlot2();
        Assert.Equal("", h.TxtLvGun2.text ?? "");
        // With no second gun, the slot 2 buttons change no level: only gun 1 was raised, to 3, by
        // Open.
        Assert.All(D.LstGunsPP, g => Assert.True(g.Level <= 3));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HeroLevelAndExit()
    {
        var h = Open(0, -1);
        h.BtnUpLvPlayer();
        Assert.Equal(5, D.LstPlayersPP[1].Level);
        Assert.Equal("5", h.TxtLvPlayer.text);
        h.BtnBtnDownLvPlayer();
        h.BtnBtnDownLvPlayer();
        Assert.Equal("3", h.TxtLvPlayer.text);
        Assert.Equal(3, D.LstPlayersPP[1].Level);
        h.Exit();
        // Exit only deactivates the panel object.
        Assert.False(h.gameObject.activeSelf);
        Assert.Empty(Host.Errors);
    }
}
