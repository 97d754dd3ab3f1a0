/*
 * Runs a hero selection screen. On enable it reads the equipped hero index from PlayerPrefs
 * ("IdPlayer"), fills the hero list items, shows the picked hero and computes a power figure. Each
 * hero's stats come from a DataController table: row Level-1 holds the current level and row Level
 * holds the next level's costs and Exp requirement. The buy, upgrade and equip buttons write to
 * DataController and PlayerPrefs, then call ShowInfoPlayer and CheckPowerPlayer again so the
 * screen shows the new state. IdHeroPick is the hero on display, and PlayerPickInfo caches its
 * table for the button handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeroController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the instance that woke last is the one other scripts reach.
    /// </summary>
    public static HeroController Ins;

    public List<Sprite> LstSpritePlayer;
    public Sprite ImgPickPlayer, ImgItemPlayer;
    public List<ItemHeroCs> LstItemHero;
    public Color ColorPlayerLock;
    public Text TxtNamePlayer;
    public Image ProgressHpNext, ProgressArmorNext, ProgressSpeedNext, ProgressHp, ProgressArmor, ProgressSpeed;
    public Text TxtHp, TxtArmor, TxtSpeed;
    public GameObject BtnEquip, BtnBuy, BtnUpgradeCoin, BtnUpgradeGem;
    public Text TxtGem, TxtGemUp, TxtCoin;
    /// <summary>
    /// IdHeroPick is the hero being viewed and can differ from the equipped hero saved under
    /// "IdPlayer". IdHeroSelected is set only in OnEnable.
    /// </summary>
    public int IdHeroPick, IdHeroSelected;
    public GameObject Power;
    public Text TxtPower;
    public List<Sprite> LstIconHero;
    public Image IconHero;
    public Text TxtLevelArmor;
    public Color ColorStarMin, ColorStarMax;

    public GameObject PopupWarning;

    public Image ImgInfoHero;
    public Text TxtInfoNameHero, TxtInfoDesHero;
    public Image InfoProgressHp, InfoProgressArmor, InfoProgressSpeed;
    public Text TxtInfoHpHero, TxtInfoArmorHero, TxtInfoSpeedHero;
    public GameObject PopupInfoHero;

    /// <summary>
    /// Reassigned by every ShowInfoPlayer call. The buy and upgrade handlers index it, so they rely
    /// on ShowInfoPlayer having run first, which OnEnable ensures.
    /// </summary>
    List<PlayerData> PlayerPickInfo;
    private void Awake(){
        Ins = this;
    }
    private void OnEnable() {
        // Gives the canvas the scene's main camera, since a canvas created at runtime has none
        // assigned.
        this.GetComponent<Canvas>().worldCamera = Camera.main;

        IdHeroSelected = PlayerPrefs.GetInt("IdPlayer", 0);
        // The view opens on the equipped hero.
        IdHeroPick = IdHeroSelected; 
        LoaditemPlayer();
        ShowInfoPlayer(IdHeroPick);
        CheckPowerPlayer();
    }

    /// <summary>
    /// Power is a plain sum truncated to int: the equipped hero's Hp, Speed and Def at its level,
    /// plus the Damage of the guns saved under "IdGun0" and "IdGun1". For example, Hp 1200, Speed
    /// 5, Def 30 and gun damage 40 with no second gun gives 1275. It always uses the equipped hero,
    /// never IdHeroPick.
    /// </summary>
    public void CheckPowerPlayer() {
        int idPlayer = PlayerPrefs.GetInt("IdPlayer", 0);
        int idGun1 = PlayerPrefs.GetInt("IdGun0", 0);
        // -1 marks "no second gun". GetInfoGun(-1) returns an empty list, and the guard below
        // keeps it from being indexed.
        int idGun2 = PlayerPrefs.GetInt("IdGun1", -1);
        List<PlayerData> LstPlayer = new List<PlayerData>();
        // Only ids 0 and 1 have hero tables here. Any other id leaves the empty list.
        switch (idPlayer) {
            case 0:
                LstPlayer = DataController.Ins.LstHero1Data;
            break;
            case 1:
                LstPlayer = DataController.Ins.LstHero2Data;
            break;
        }
        // Levels are 1-based, so level 1 reads row 0.
        float hp = LstPlayer[DataController.Ins.LstPlayersPP[idPlayer].Level - 1].Hp;
        float speed = LstPlayer[DataController.Ins.LstPlayersPP[idPlayer].Level - 1].Speed;
        float def = LstPlayer[DataController.Ins.LstPlayersPP[idPlayer].Level - 1].Def;

        List<WeaponInfo> LstGun1 = GetInfoGun(idGun1);
        List<WeaponInfo> LstGun2 = GetInfoGun(idGun2);
        float damage1 = LstGun1[DataController.Ins.LstGunsPP[idGun1].Level - 1].Damage;
        float damage2 = 0;
        if (idGun2 != -1) damage2 = LstGun2[DataController.Ins.LstGunsPP[idGun2].Level - 1].Damage;
        int pow = (int)(hp + speed + def + damage1 + damage2);
        TxtPower.text = pow.ToString();
        // The score is posted only when a LeaderBoard instance exists.
        if (LeaderBoard.Ins) LeaderBoard.Ins.OnAddScoreToLeaderBoard("YOUR_LEADERBOARD_ID", pow);// leaderboard
    }

    /// <summary>
    /// Maps gun ids 0 to 5 to their per-level tables. Any other id, including -1, returns a new
    /// empty list.
    /// </summary>
    public List<WeaponInfo> GetInfoGun(int id) {
        List<WeaponInfo> Lst = new List<WeaponInfo>();
        switch (id) {
            case 0:
                Lst = DataController.Ins.LstWeapon1Info;
            break;
            case 1:
                Lst = DataController.Ins.LstWeapon2Info;
            break;
            case 2:
                Lst = DataController.Ins.LstWeapon3Info;
            break;
            case 3:
                Lst = DataController.Ins.LstWeapon4Info;
            break;
            case 4:
                Lst = DataController.Ins.LstWeapon5Info;
            break;
            case 5:
                Lst = DataController.Ins.LstWeapon6Info;
            break;
        }
        return Lst;
    }

    public void LoaditemPlayer() {
        // An item's position in LstItemHero is the hero id it displays.
        for (int i = 0; i < LstItemHero.Count; i++) {
            LstItemHero[i].LoadInfoPlayer(i);
        }
    }
    /// <summary>
    /// Makes id the picked hero and redraws everything: the skeleton skin and gun, the list
    /// highlight, the current and next-level bars, the texts, which buttons show and whether they
    /// are greyed. The skin name is "PL" + (id+1), so id 0 shows "PL1".
    /// </summary>
    public void ShowInfoPlayer(int id) {
        HomeCtrl.Ins.Ske.Skeleton.SetSkin("PL" + (id + 1));
        HomeCtrl.Ins.Ske.Skeleton.SetToSetupPose();
        int idGun = PlayerPrefs.GetInt("IdGun0", 0);
       // The equipped gun switches to its "-up" attachment from level 6 on. For example, idGun 2
       // shows "G3" at level 5 and "G3-up" at level 6.
       if(DataController.Ins.LstGunsPP[idGun].Level < 6 ){
             HomeCtrl.Ins.Ske.Skeleton.SetAttachment("Gun", "G" + (idGun + 1));
        }else{
        HomeCtrl.Ins.Ske.Skeleton.SetAttachment("Gun", "G" + (idGun + 1) + "-up");
        }

        // Only the item at id gets the picked sprite. SetNativeSize makes each image take the size
        // of its new sprite.
        for (int i = 0; i < LstItemHero.Count; i++) {
            if (i == id) {
                LstItemHero[i].ImgItem.sprite = ImgPickPlayer;
                LstItemHero[i].ImgItem.SetNativeSize(); 
            }
            else {
                LstItemHero[i].ImgItem.sprite = ImgItemPlayer;
                LstItemHero[i].ImgItem.SetNativeSize();
            }
        }
        IdHeroPick = id;
        LoadInfoHero();
        IconHero.sprite = LstIconHero[IdHeroPick];

        PlayerPickInfo = new List<PlayerData>();
        switch (id) {
            case 0:
                PlayerPickInfo = DataController.Ins.LstHero1Data;
            break;
            case 1:
                PlayerPickInfo = DataController.Ins.LstHero2Data;
            break;
        }
        // Shows the Level field of the current row rather than the saved level itself.
        TxtLevelArmor.text = "Level: " + PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Level.ToString();
        
        TxtNamePlayer.text = PlayerPickInfo[0].Name;
        // 50 is the level cap, and only below it does a next row (index Level) exist to preview.
        // Level 10 previews row 10, the stats of level 11. The fills divide Hp by 50000, Def by
        // 400 and Speed by 10, so Hp 25000 fills half the bar.
        if (DataController.Ins.LstPlayersPP[id].Level < 50) {
            ProgressHpNext.fillAmount = (PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level].Hp )/ 50000 ;
            ProgressArmorNext.fillAmount = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level].Def / 400;
            ProgressSpeedNext.fillAmount = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level].Speed / 10;
        }


        // An earlier showing's pulses stop first, so they neither stack nor tint the hidden bars.
        ProgressHpNext.DOKill();
        ProgressSpeedNext.DOKill();
        ProgressArmorNext.DOKill();
        // Below the cap, each preview bar loops between ColorStarMin and ColorStarMax every 0.3 s
        // without end. At the cap the bars turn transparent because there is no next level.
        if (DataController.Ins.LstPlayersPP[id].Level < 50) {
            ProgressHpNext.color = ColorStarMin;
            ProgressHpNext.DOColor(ColorStarMax, 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

          
            ProgressSpeedNext.color = ColorStarMin;
            ProgressSpeedNext.DOColor(ColorStarMax, 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

          
            ProgressArmorNext.color = ColorStarMin;
            ProgressArmorNext.DOColor(ColorStarMax, 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        else {
    
            ProgressHpNext.color = Color.clear;
        
            ProgressSpeedNext.color = Color.clear;
         
            ProgressArmorNext.color = Color.clear;
        }

        // Uses the same divisors as the preview bars, so the current and next values fill on one
        // scale.
        ProgressHp.fillAmount = (PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Hp )/ 50000;
        ProgressArmor.fillAmount = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Def / 400;
        ProgressSpeed.fillAmount = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Speed / 10;
        // Hp is shortened through ConvertNumber.GetAbreviation, while Def and Speed print raw.
        TxtHp.text = ConvertNumber.GetAbreviation( PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Hp);
        TxtArmor.text = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Def.ToString();
        TxtSpeed.text = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level - 1].Speed.ToString();

        // An unlocked hero hides Buy and shows Equip only if it isn't already equipped. A locked
        // hero shows Buy alone.
        if (DataController.Ins.LstPlayersPP[id].Unlock) {
            int id1 = PlayerPrefs.GetInt("IdPlayer", 0);
            if (id1 == id) {
                BtnEquip.SetActive(false);

            }
            else {
                BtnEquip.SetActive(true);

            }
            BtnBuy.SetActive(false);
            if (DataController.Ins.LstPlayersPP[id].Level < 50) {
                // A next level with GemBuy 0 is paid in coins, and the coin button appears only
                // for the equipped hero. Otherwise the gem button appears for any unlocked hero.
                // At the cap both are hidden.
                if (PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level].GemBuy == 0) {
                    if (id == id1) BtnUpgradeCoin.SetActive(true);
                    else BtnUpgradeCoin.SetActive(false);
                    BtnUpgradeGem.SetActive(false);
                   
                }
                else{
                    BtnUpgradeCoin.SetActive(false);
                    BtnUpgradeGem.SetActive(true);
                }

            }
            else {
                BtnUpgradeCoin.SetActive(false);
                BtnUpgradeGem.SetActive(false);
                
            }
        }
        else {
            BtnEquip.SetActive(false);
            BtnBuy.SetActive(true);

            BtnUpgradeCoin.SetActive(false);
            BtnUpgradeGem.SetActive(false);
           
        }

        // Costs and tints are set only below the cap. Each cost is written to its text and parsed
        // back to compare with the "Gem" or "Coin" balance. A button turns grey when the cost
        // exceeds the balance or the hero's Exp is below the next row's Exp. The grey is visual
        // only; the click handlers check again.
        if(DataController.Ins.LstPlayersPP[id].Level < 50) {
            TxtGemUp.text = PlayerPickInfo[DataController.Ins.LstPlayersPP[id].Level].GemBuy.ToString();
            if(int.Parse(TxtGemUp.text) > PlayerPrefs.GetInt("Gem") || DataController.Ins.LstPlayersPP[IdHeroPick].Exp < PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].Exp ){
                BtnUpgradeGem.GetComponent<Image>().color = Color.grey;
            }
            else{
                    BtnUpgradeGem.GetComponent<Image>().color = Color.white;
             }

            TxtCoin.text = PlayerPickInfo[DataController.Ins.LstPlayersPP[id ].Level].CoinUpgrade.ToString();
            if(int.Parse(TxtCoin.text) > PlayerPrefs.GetInt("Coin") || DataController.Ins.LstPlayersPP[IdHeroPick].Exp < PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].Exp ){
                BtnUpgradeCoin.GetComponent<Image>().color = Color.grey;
            }
            else{
                    BtnUpgradeCoin.GetComponent<Image>().color = Color.white;
             }
            // The buy price shown is row 0's GemBuy.
            TxtGem.text = PlayerPickInfo[0].GemBuy.ToString();
            if (int.Parse(TxtGem.text) > PlayerPrefs.GetInt("Gem")) {
              
                BtnBuy.GetComponent<Image>().color = Color.grey;

            }
            else {
               
                BtnBuy.GetComponent<Image>().color = Color.white;
            }
        }

    }

    /// <summary>
    /// Coin upgrade. It needs a level below 50, Exp at or above the next row's Exp, and a cost
    /// within the balance. It then raises Level, saves, deducts the coins, adds the cost to
    /// "DailyCoinUse", redraws and plays effects. Too little Exp opens PopupWarning, too few coins
    /// does nothing, and CheckPowerPlayer runs either way.
    /// </summary>
    public void BtnUpgradeClick() {
        int CoinNow = PlayerPrefs.GetInt("Coin");
        int Coin = PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].CoinUpgrade;

        SoundController.Ins.PlaySound(SoundController.Ins.uiclickui, 1);
        if (DataController.Ins.LstPlayersPP[IdHeroPick].Level < 50) {
            if (DataController.Ins.LstPlayersPP[IdHeroPick].Exp >= PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].Exp) {
                if (Coin <= CoinNow) {
                    DataController.Ins.LstPlayersPP[IdHeroPick].Level += 1;
                    DataController.Ins.SaveDataPlayers();
                    PlayerPrefs.SetInt ("Coin", CoinNow - Coin);
                    PlayerPrefs.SetInt("DailyCoinUse", PlayerPrefs.GetInt("DailyCoinUse", 0) + Coin);

                    // Must follow the Level increment so the redraw reads the new rows and button
                    // states.
                    ShowInfoPlayer(IdHeroPick);

                    HomeCtrl.Ins.SetInfo();
                    HomeCtrl.Ins.Eff.gameObject.SetActive(true);
                    // Stop before Play restarts the effect from the beginning even if it is still
                    // playing.
                    HomeCtrl.Ins.Eff.Stop();
                    HomeCtrl.Ins.Eff.Play();
                    ScalePower();
                    SoundController.Ins.PlaySound(SoundController.Ins.uiupgrade, 1);
                    

                }
            
            }
            else {

                PopupWarning.SetActive(true);
            }

        }
        CheckPowerPlayer();
    }

    /// <summary>
    /// Gem upgrade, with the same steps as the coin path. Here the balance is checked before Exp,
    /// and too little Exp gives no warning popup.
    /// </summary>
    public void BtnUpgradeGemClick() {
        int GemNow = PlayerPrefs.GetInt("Gem");
        int Gem = PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].GemBuy;

        SoundController.Ins.PlaySound(SoundController.Ins.uiclickui, 1);
        if (DataController.Ins.LstPlayersPP[IdHeroPick].Level < 50) {
            if (Gem <= GemNow) {

                if (DataController.Ins.LstPlayersPP[IdHeroPick].Exp >= PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level].Exp) {
                    DataController.Ins.LstPlayersPP[IdHeroPick].Level += 1;
                    DataController.Ins.SaveDataPlayers();
                    PlayerPrefs.SetInt("Gem", GemNow - Gem);
                    PlayerPrefs.SetInt("DailyGemUse", PlayerPrefs.GetInt("DailyGemUse", 0) + Gem);
                    ShowInfoPlayer(IdHeroPick);

                    HomeCtrl.Ins.SetInfo();
                    HomeCtrl.Ins.Eff.gameObject.SetActive(true);
                    HomeCtrl.Ins.Eff.Stop();
                    HomeCtrl.Ins.Eff.Play();
                    ScalePower();
                    SoundController.Ins.PlaySound(SoundController.Ins.uiupgrade, 1);
                   
                }

            }
            
        }
        CheckPowerPlayer();
    }

    /// <summary>
    /// Kills any running scale tween, snaps to 0.5, then grows to 0.8 and back with two 0.1 s yoyo
    /// loops. It ends at 0.5 about 0.2 s later.
    /// </summary>
    public void ScalePower() {
        Power.transform.DOKill();
        Power.transform.localScale = new Vector3(0.5f, 0.5f);
        Power.transform.DOScale(new Vector3(0.8f, 0.8f), 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
    }
    /// <summary>
    /// Acts only on a locked hero. At level 1 the price comes from row 0, the same as the displayed
    /// price. If gems suffice, it unlocks, saves, deducts, records "DailyGemUse", reloads the list
    /// items because the lock state changed, and checks achievements.
    /// </summary>
    public void BtnBuyClick() {
        int GemNow = PlayerPrefs.GetInt("Gem");
        int Gem = PlayerPickInfo[DataController.Ins.LstPlayersPP[IdHeroPick].Level - 1].GemBuy;
        if (!DataController.Ins.LstPlayersPP[IdHeroPick].Unlock) {
            if (Gem <= GemNow) {
                DataController.Ins.LstPlayersPP[IdHeroPick].Unlock = true;
                DataController.Ins.SaveDataPlayers();
                PlayerPrefs.SetInt ("Gem", GemNow - Gem);
                PlayerPrefs.SetInt("DailyGemUse", PlayerPrefs.GetInt("DailyGemUse", 0) + Gem);
                ShowInfoPlayer(IdHeroPick);
                LoaditemPlayer();
                AchievementCtrl.Ins.CheckAchievement();

                SoundController.Ins.PlaySound(SoundController.Ins.uibuy, 1);
            }
        }
    }

    /// <summary>
    /// Compares the Hp+Speed+Def sum of the outgoing equipped hero with that of the picked hero. A
    /// drop plays EffDown, and a tie or gain plays Eff; for example, 1500 to 1400 plays EffDown.
    /// </summary>
    public void BtnEquipClick() {

        int idHeroNow = PlayerPrefs.GetInt("IdPlayer", 0);
        List<PlayerData> LstHeroNow = new List<PlayerData>();
        switch (idHeroNow) {
            case 0:
                LstHeroNow = DataController.Ins.LstHero1Data;
            break;
            case 1:
                LstHeroNow = DataController.Ins.LstHero2Data;
            break;

        }
        float hpHeroNow = LstHeroNow[DataController.Ins.LstPlayersPP[idHeroNow].Level - 1].Hp;
        float speedHeroNow = LstHeroNow[DataController.Ins.LstPlayersPP[idHeroNow].Level - 1].Speed;
        float defHeroNow = LstHeroNow[DataController.Ins.LstPlayersPP[idHeroNow].Level - 1].Def;

        // The picked hero becomes the equipped one, so reading "IdPlayer" back returns IdHeroPick.
        // The redraw and power check below read this key, so they must come after this line; the
        // Equip button then hides.
        PlayerPrefs.SetInt("IdPlayer", IdHeroPick);
        int idHeroNext = PlayerPrefs.GetInt("IdPlayer", 0);
        List<PlayerData> LstHeroNext = new List<PlayerData>();
        switch (idHeroNext) {
            case 0:
                LstHeroNext = DataController.Ins.LstHero1Data;
                break;
            case 1:
                LstHeroNext = DataController.Ins.LstHero2Data;
                break;

        }
        float hpHeroNext = LstHeroNext[DataController.Ins.LstPlayersPP[idHeroNext].Level - 1].Hp;
        float speedHeroNext = LstHeroNext[DataController.Ins.LstPlayersPP[idHeroNext].Level - 1].Speed;
        float defHeroNext = LstHeroNext[DataController.Ins.LstPlayersPP[idHeroNext].Level - 1].Def;
        print("1_" + (hpHeroNow + speedHeroNow + defHeroNow));
        print("2_" + (hpHeroNext + speedHeroNext + defHeroNext));
        if ((hpHeroNow + speedHeroNow + defHeroNow) > (hpHeroNext + speedHeroNext + defHeroNext)) {
            HomeCtrl.Ins.EffDown.gameObject.SetActive(true);
            HomeCtrl.Ins.EffDown.Stop();
            HomeCtrl.Ins.EffDown.Play();
        }
        else {
            HomeCtrl.Ins.Eff.gameObject.SetActive(true);
            HomeCtrl.Ins.Eff.Stop();
            HomeCtrl.Ins.Eff.Play();
        }
        SoundController.Ins.PlaySound(SoundController.Ins.uiclickui, 1);
        ShowInfoPlayer(IdHeroPick);
        CheckPowerPlayer();
        HomeCtrl.Ins.SetInfo();
        HomeCtrl.Ins.SetAnim();
    }

    /// <summary>
    /// Shows the home screen groups again, refreshes the home state and destroys this screen
    /// object.
    /// </summary>
    public void BtnExitOnClick() {
        HomeCtrl.Ins.GroupMid.SetActive(true);
        HomeCtrl.Ins.GroupBot.SetActive(true);

        SoundController.Ins.PlaySound(SoundController.Ins.uiclickui, 1);
        HomeCtrl.Ins.SetAnim();
        HomeCtrl.Ins.CheckAll();

        Destroy(gameObject);
    }

    public void BtnExitPopupWarning() {
        PopupWarning.SetActive(false);

    }
    public void BtnInfoHeroClick() {
        PopupInfoHero.SetActive(true);
        LoadInfoHero();
    }

    public void BtnExitInfoHeroClick() {
        PopupInfoHero.SetActive(false);
    }

    /// <summary>
    /// Fills the info popup with the name and description from row 0 and the stats of row 49, the
    /// level-50 row. Its bars divide Hp by 10000, Def by 10 and Speed by 10, which differs from the
    /// main bars.
    /// </summary>
    public void LoadInfoHero() {
        ImgInfoHero.sprite = LstIconHero[IdHeroPick];
        List<PlayerData> LstHeroInfo = new List<PlayerData>();
        switch (IdHeroPick) {
            case 0:
                LstHeroInfo = DataController.Ins.LstHero1Data;
                break;
            case 1:
                LstHeroInfo = DataController.Ins.LstHero2Data;
                break;
        }

        TxtInfoNameHero.text = LstHeroInfo[0].Name;
        TxtInfoDesHero.text = LstHeroInfo[0].Description;

        InfoProgressHp.fillAmount = (LstHeroInfo[49].Hp / 10000);
        InfoProgressArmor.fillAmount = LstHeroInfo[49].Def / 10;
        InfoProgressSpeed.fillAmount = LstHeroInfo[49].Speed / 10;
        TxtInfoHpHero.text = ConvertNumber.GetAbreviation(LstHeroInfo[49].Hp);
        TxtInfoArmorHero.text = LstHeroInfo[49].Def.ToString();
        TxtInfoSpeedHero.text = LstHeroInfo[49].Speed.ToString();
    }

}
