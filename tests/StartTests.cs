/*
 * Builds the Home and Game scenes, runs a frame or two, then checks the starting coins and hero
 * shown, and that the hero stands on the collider with all enemies active and camera bounds around
 * the map.
 */
using UnityEngine;
using Xunit;

public class StartTests : SceneTest
{
    [Fact]
    public void HomeStartsWithCoinsOnceAndTheEquippedHero()
    {
        var home = Scenes.Home();
        Run(1);
        Assert.Equal("5000", home.TxtCoin.text);
        Assert.Equal(DataController.Ins.LstHero1Data[0].Name, home.TxtNameHero.text);
        Assert.Equal("1", home.TxtLevelHero.text);
        Assert.Empty(Host.Errors);

        // A stored 120 replaces the 5000 shown on the first build, so the second Home reads the
        // saved coin value.
        PlayerPrefs.SetInt("Coin", 120);
        Object.Destroy(home.gameObject);
        home = Scenes.Home();
        Run(1);
        Assert.Equal("120", home.TxtCoin.text);
    }

    [Fact]
    public void GameBuildsTheMapWithTheHeroOnTheGround()
    {
        var map = Scenes.Game();
        Run(2);
        var hero = PlayerCrl.Ins;
        Assert.True(hero.gameObject.activeSelf);
        Assert.True(hero.IsGround);
        // Ground height is the first Collider item plus the map's own offset, compared to two
        // decimals.
        Assert.Equal(map.Map.Objects.Find(g => g.Name == "Collider").Items[0].Position.y + map.transform.position.y,
            hero.transform.position.y, 2);
        Assert.Equal(1.28f, hero.transform.position.x, 2);
        Assert.Equal(hero.CheckPointPos.x, hero.transform.position.x, 2);
        Assert.Equal(11, map.NumEnemyMax);
        Assert.Equal(11, map.NumEnemy);
        int live = 0;
        // Counts active children across all enemy groups, which must match both counters.
        foreach (var group in map.GEnemies)
            foreach (Transform enemy in group)
                if (enemy.gameObject.activeSelf) live++;
        Assert.Equal(11, live);
        var bounds = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
        // Bounds extend 0.32 past the map's right and bottom edges.
        Assert.Equal(map.Map.Right + 0.32f, bounds.RightBoundary, 3);
        Assert.Equal(map.Map.Bottom - 0.32f, bounds.BottomBoundary, 3);
        Assert.Empty(Host.Errors);
    }
}
