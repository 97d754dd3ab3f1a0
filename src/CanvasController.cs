/*
 * The level HUD, reached through the static Ins. It formats the ammo, grenade, health, coin and
 * exp displays from values it is given, or reads them from PlayerCrl.Ins and MapManager.Ins.
 * ResetCanvas prepares the panels at level start. ShowWin ends a level by writing stars and coins
 * into DataController's saved lists and PlayerPrefs before showing the win panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
    public static CanvasController Ins;

    public Text TxtBull;
    public Text TxtNade;
    public Image ImgHp;
    /// <summary>
    /// Red flash shown for TimeHit seconds when the hero is hurt.
    /// </summary>
    public GameObject HitFlash;
    public float TimeHit = 0.2f;
    /// <summary>
    /// Shown while the hero's Hp is below PercentWarning of MaxHp.
    /// </summary>
    public GameObject WarningHp;
    public float PercentWarning = 30f;
    public Text TxtCoin;
    public Text TxtExp;
    public Image ImgGun;
    /// <summary>
    /// Gun pictures by gun id.
    /// </summary>
    public List<Sprite> LstSpriteGun;
    public bool IsAutoFire;
    public Image ImgBtnAutoFire;
    public Color ColorAutoFireOn = Color.yellow;
    public Color ColorAutoFireOff = Color.white;

    public GameObject PanelWin;
    public Text TxtCoinWin;
    public Text TxtExpWin;
    public Text TxtKillWin;
    /// <summary>
    /// The win panel's three stars, shown for the missions done.
    /// </summary>
    public List<GameObject> LstStarWin;

    public GameObject PanelContinue;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// A count of -1 is shown as "∞"; any other value is shown as the number.
    /// </summary>
    public void SetNumBull(int num)
    {
        if (num == -1)
        {
            TxtBull.text = "∞";
        }
        else
        {
            TxtBull.text = num.ToString();
        }
    }

    public void SetNumNade(int num)
    {
        TxtNade.text = num.ToString();
    }

    /// <summary>
    /// Hp 50 of 200 fills the bar to 0.25.
    /// </summary>
    public void ChangeHealthBar(float hp, float maxHp)
    {
        ImgHp.fillAmount = hp / maxHp;
    }

    /// <summary>
    /// Cancelling first means a new hit restarts the timer, so the flash stays on for TimeHit after
    /// the last hit. With MaxHp 200 and PercentWarning 30, the warning appears once Hp drops below
    /// 60.
    /// </summary>
    public void PlayerHit()
    {
        HitFlash.SetActive(true);
        CancelInvoke("HideHitFlash");
        Invoke("HideHitFlash", TimeHit);
        if (PlayerCrl.Ins.Hp < PlayerCrl.Ins.MaxHp * PercentWarning / 100f)
        {
            WarningHp.SetActive(true);
        }
    }

    void HideHitFlash()
    {
        HitFlash.SetActive(false);
    }

    /// <summary>
    /// This only hides the warning, once Hp is back to 60 or more of 200. Showing it is left to
    /// PlayerHit.
    /// </summary>
    public void CheckEatHp()
    {
        if (PlayerCrl.Ins.Hp >= PlayerCrl.Ins.MaxHp * PercentWarning / 100f)
        {
            WarningHp.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the win panel and keeps the level's stars and coins.
    /// </summary>
    public void ShowWin()
    {
        MapManager map = MapManager.Ins;
        // Both saved lists are indexed by IdMap, so each must have an entry for every map.
        var mission = DataController.Ins.LstMissionCampaign[map.IdMap];
        var lv = DataController.Ins.LstLvPP[map.IdMap];
        map.Numstar = (map.Star1 ? 1 : 0) + (map.Star2 ? 1 : 0) + (map.Star3 ? 1 : 0);
        // LvDifficult 0, 1 and 2 write the Normal, Hard and Crazy fields. Any other value writes
        // no stars, though the coins are still paid.
        if (map.LvDifficult == 0)
        {
            mission.Star1Normal = map.Star1;
            mission.Star2Normal = map.Star2;
            mission.Star3Normal = map.Star3;
            lv.NumStarNormal = map.Numstar;
        }
        else if (map.LvDifficult == 1)
        {
            mission.Star1Hard = map.Star1;
            mission.Star2Hard = map.Star2;
            mission.Star3Hard = map.Star3;
            lv.NumStarHard = map.Numstar;
        }
        else if (map.LvDifficult == 2)
        {
            mission.Star1Crazy = map.Star1;
            mission.Star2Crazy = map.Star2;
            mission.Star3Crazy = map.Star3;
            lv.NumStarCrazy = map.Numstar;
        }
        int coin = map.CoinCollect;
        if (map.IsX2Coin)
        {
            // With X2 coin, 120 collected coins become 240. The doubled amount is both added to
            // "Coin" and shown.
            coin *= 2;
        }
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + coin);
        // Writes both the level and mission lists to PlayerPrefs, saving the star changes made
        // above.
        DataController.Ins.SaveDataLevels();

        PanelWin.SetActive(true);
        TxtCoinWin.text = coin.ToString();
        // Exp is cut to a whole number for display; 12.8 shows as 12.
        TxtExpWin.text = ((int)map.ExpCollect).ToString();
        TxtKillWin.text = map.NumEKill + "/" + map.NumEnemyMax;
        LstStarWin[0].SetActive(map.Star1);
        LstStarWin[1].SetActive(map.Star2);
        LstStarWin[2].SetActive(map.Star3);
    }

    public void ShowContinue()
    {
        PanelContinue.SetActive(true);
    }

    public void BtnReviveClick()
    {
        PlayerCrl.Ins.Revive();
    }

    /// <summary>
    /// Hides the continue panel and redraws the health bar and the low-Hp warning from the revived
    /// hero's values.
    /// </summary>
    public void ResetCanvasRevive()
    {
        PanelContinue.SetActive(false);
        ChangeHealthBar(PlayerCrl.Ins.Hp, PlayerCrl.Ins.MaxHp);
        CheckEatHp();
    }

    /// <summary>
    /// Start of a level: panels and warnings hidden, Hp bar full, run info shown.
    /// </summary>
    public void ResetCanvas()
    {
        PanelWin.SetActive(false);
        PanelContinue.SetActive(false);
        HitFlash.SetActive(false);
        WarningHp.SetActive(false);
        ImgHp.fillAmount = 1;
        SetInfo();
    }

    public void SetInfo()
    {
        TxtCoin.text = MapManager.Ins.CoinCollect.ToString();
        TxtExp.text = ((int)MapManager.Ins.ExpCollect).ToString();
    }

    /// <summary>
    /// WeaponUsed 0 shows IdGun0's picture and any other value shows IdGun1's, which is the index
    /// into LstSpriteGun.
    /// </summary>
    public void ChangeGunSlot()
    {
        int id;
        if (PlayerCrl.Ins.WeaponUsed == 0)
        {
            id = PlayerCrl.Ins.IdGun0;
        }
        else
        {
            id = PlayerCrl.Ins.IdGun1;
        }
        ImgGun.sprite = LstSpriteGun[id];
    }

    public void BtnAutoFireClick()
    {
        IsAutoFire = !IsAutoFire;
        // The button's colour follows the toggle so the on and off states can be told apart.
        ImgBtnAutoFire.color = IsAutoFire ? ColorAutoFireOn : ColorAutoFireOff;
    }

    public void ResetBtnControl()
    {
        IsAutoFire = false;
        ImgBtnAutoFire.color = ColorAutoFireOff;
    }
}
