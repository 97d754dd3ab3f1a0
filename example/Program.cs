/*
 * Runs one of two scenes and prints what it shows. The first argument "game" picks Scenes.Game and
 * any other input picks Scenes.Home. Run(3) then steps the host in 0.02 s frames. The results are
 * read back through the scene objects and the singletons (PlayerCrl.Ins, CanvasController.Ins),
 * and last comes every error the host gathered.
 */
using System;
using UnityEngine;

/// <summary>
/// The start: builds the Home scene (default) or the Game scene ("game"), runs a few simulated
/// seconds of frames and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool game = args.Length > 0 && args[0] == "game";
        if (game)
        {
            var map = Scenes.Game();
            // Three simulated seconds at 0.02 s per step is about 150 calls to Host.Step, so
            // Awake, Start and the first updates have run before anything is printed.
            Run(3);
            var hero = PlayerCrl.Ins;
            var bounds = Camera.main.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DNumericBoundaries>();
            // The height is printed as the negated Bottom, so a map whose bottom edge lies at y =
            // -12 reads as 12 units.
            Console.WriteLine("Map: Map" + map.Stage + "-" + map.Level + " (" + map.Map.Right + " x " + -map.Map.Bottom + " units)");
            Console.WriteLine("Enemies: " + map.NumEnemy + "/" + map.NumEnemyMax);
            Console.WriteLine("Hero: at " + hero.transform.position + ", on ground " + hero.IsGround + ", Hp " + hero.Hp + "/" + hero.MaxHp);
            Console.WriteLine("Ammo: " + CanvasController.Ins.TxtBull.text + "  Grenades: " + CanvasController.Ins.TxtNade.text);
            Console.WriteLine("Camera boundaries: top " + bounds.TopBoundary + ", left " + bounds.LeftBoundary + ", bottom " + bounds.BottomBoundary + ", right " + bounds.RightBoundary);
        }
        else
        {
            var home = Scenes.Home();
            Run(3);
            Console.WriteLine("Hero: " + home.TxtNameHero.text + "  Level " + home.TxtLevelHero.text + "  Exp " + home.TxtExp.text);
            Console.WriteLine("Coins: " + home.TxtCoin.text + "  Gems: " + home.TxtGem.text);
            // "ready" or "claimed" comes only from whether the Button on the daily-gift image is
            // enabled, which is why Scenes.Home adds that Button.
            Console.WriteLine("Daily gift: " + (home.ImgBtnDailyGift.GetComponent<UnityEngine.UI.Button>().enabled ? "ready" : "claimed"));
            Console.WriteLine("Star chest: " + home.TxtStarChest.text);
            Console.WriteLine("Warnings: weapon " + home.WarningWeapon.gameObject.activeSelf + ", processing " + home.WarningProcessing.gameObject.activeSelf
                + ", hero " + home.WarningHero.gameObject.activeSelf + ", achievement " + home.WarningAcm.activeSelf);
        }
        // Reached after either branch, so errors from the Home and Game builds are both listed.
        foreach (var e in Host.Errors) Console.WriteLine("Error: " + e.Message);
    }

    static void Run(float seconds)
    {
        // The loop bound is a float quotient, seconds / 0.02f, so the step count is that quotient
        // rounded up by the i < bound test.
        for (int i = 0; i < seconds / 0.02f; i++)
        {
            Host.Step(0.02f);
            // Sleeping 20 ms per step keeps wall-clock time roughly in line with the simulated
            // 0.02 s frames.
            System.Threading.Thread.Sleep(20);
        }
    }
}
