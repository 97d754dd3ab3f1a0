/*
 * Drives one 2D platformer hero built on a Spine skeleton. Each Update, unless the hero has won or
 * died, a set of box casts around the body looks for pickups, materials, enemies, enemy bullets
 * and death zones, and then ground contact and the foot-smoke effect are worked out. Stats, the
 * chosen gun slots and ammo come from DataController and PlayerPrefs and are reloaded by OnEnable
 * and Revive. Move, Jump, TryShoot, TryMelee, AtkBomb and ChangeGun act on those values. Animation
 * is layered on Spine tracks: 0 for body loops, 1 aim, 2 shooting, 3 melee, 5 grenade and 6 hit
 * reactions, with each overlay ended by a queued empty animation. Damage goes through EnemyHit,
 * TrapHit or LaserHited, which share Hp, NoHit and IsDie and end in Die's coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class PlayerCrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at whichever instance ran Awake last.
    /// </summary>
    public static PlayerCrl Ins;
    public SkeletonAnimation Ske;
    Rigidbody2D _rigd;
    public float Hp;
    public float MaxHp;
    public float Defend;
    /// <summary>
    /// Jump increments this and Update resets it to 0 only while grounded and not rising, so only
    /// the first press after landing makes a jump.
    /// </summary>
    public int _countjump;
    public bool IsMove,IsJump,IsDie;
    PlayerInput _playerInput;
    public PlayerConstant PlayerConstant;
    public Transform CheckEnemy;
    public LayerMask LayerEnemy;
    public LayerMask LayerBullEnemy;
    public float SizeX;
    public float SizeY;
    public float AtkSizeX;
    public float AtkSizeY;
    public Transform CheckLeft;
    public Transform CheckRight;
    /// <summary>
    /// Width and height of the side wall-check boxes that Move casts at CheckLeft and CheckRight.
    /// </summary>
    public float X , Y;
    public LayerMask LayerGround;
    public Transform CheckGround;
    public bool CanJump;
    public bool IsGround;
    /// <summary>
    /// Revive moves both the hero and the camera to this point.
    /// </summary>
    public Vector3 CheckPointPos;
    public Transform PosBull;
    public Transform PosBull1, PosBull2;
    /// <summary>
    /// True during the invulnerability after a hit. EnemyHit and TrapHit return early while it is
    /// set, and the contact and bullet checks deal no damage, though bullets still vanish.
    /// </summary>
    public bool NoHit;
    /// <summary>
    /// 0 selects the IdGun0 slot and NumArmor0, 1 selects the IdGun1 slot and NumArmor1.
    /// </summary>
    public int WeaponUsed;
    public bool IsAtkBomb;
    public LayerMask LayerItem, LayerMaterial;
    public Bone TarGetAnim;
    public GameObject PosTarget,PosTarget1,PosTarget2,PosDefault,PosDefault1,PosDefault2;
    public bool IsWin;
    public LayerMask LayerDie;
    public bool IsMelee,IsMelee2;
    /// <summary>
    /// Ammo left per gun slot. A value of -1 means unlimited: TryShoot and ammo pickups leave it
    /// unchanged and it is never treated as empty.
    /// </summary>
    public int NumArmor0, NumArmor1;
    public int NumNade;
    public int IdPlayer;
    public int BonusDmg;
    public bool IsPowerUp;
    public Transform PosCheckNade1;
    public Transform PosCheckNade2;
    public GameObject Camera;
    public int IdGun0;
    public int IdGun1;
    public GameObject PowerUpEff;
    public GameObject PowerUpEff2;
    public GameObject SmokeLeg;
    public bool IsSounding;
    /// <summary>
    /// Written by AtkBomb with the nearest enemy's position, or with the probe point when no enemy
    /// is found.
    /// </summary>
    public Vector3 PosETar;
    [Header("Balance")]
    public float Dmg;
    /// <summary>
    /// Shared by TryShoot and TryMelee, so the Firerate gap applies across shots and swings alike.
    /// </summary>
    private float lastShootTime;
    public float DelayGun;
    /// <summary>
    /// Numbull is the burst size. DeltaNumbull counts the shots left in the current burst, and
    /// DeltaDelay counts down the pause after a burst.
    /// </summary>
    public int Numbull;
    public int DeltaNumbull;
    public float DeltaDelay;
    public Transform PosPunchShort;
    public Transform PosMeleeShort;
    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// Returns at once if a power-up is already running, so a second one neither stacks nor extends
    /// the first. Otherwise BonusDmg holds param for cooldown seconds and the effects show
    /// meanwhile. StopAllCoroutines in OnEnable, Revive and Die can cut it short, which is why
    /// OnEnable and Revive reset IsPowerUp and hide the effects themselves.
    /// </summary>
    public IEnumerator PowerUp(int param, int cooldown)
    {
        if (IsPowerUp)
        {
            yield break;
        }
        PowerUpEff.SetActive(true);
        PowerUpEff2.SetActive(true);
        IsPowerUp = true;
        BonusDmg = param;
        yield return new WaitForSeconds(cooldown);
        PowerUpEff.SetActive(false);
        PowerUpEff2.SetActive(false);
        BonusDmg = 0;
        IsPowerUp = false;
    }

    /// <summary>
    /// Picks the per-level stat table for the hero chosen by IdPlayer and reads the row for the
    /// saved level. IdPlayer must be 0 or 1; any other value leaves the list empty and the indexing
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public void LoadData()
    {
        List<PlayerData> lsd = new List<PlayerData>();
        
        
        switch (IdPlayer)
        {
            case 0:
                lsd = DataController.Ins.LstHero1Data;
                break;
            case 1:
                lsd = DataController.Ins.LstHero2Data;
                break;
        }

        // Levels start at 1, so level 3 reads lsd[2].
        MaxHp = lsd[DataController.Ins.LstPlayersPP[IdPlayer].Level- 1].Hp;
        SpeedMove = lsd[DataController.Ins.LstPlayersPP[IdPlayer].Level- 1].Speed;
        Defend = lsd[DataController.Ins.LstPlayersPP[IdPlayer].Level- 1].Def;
    }

    /// <summary>
    /// Resets the hero for a fresh life every time the object is enabled, for example after ShowWin
    /// disables it. Invokes and coroutines are cancelled first so a leftover power-up, hit or jump
    /// timer cannot fire into the new life. LoadData has to run before Hp = MaxHp, or Hp would take
    /// the previous MaxHp.
    /// </summary>
    private void OnEnable()
    {
        hsItems.Clear();
        CancelInvoke();
        StopAllCoroutines();
        IsSounding = false;
        IsPowerUp = false;
        PowerUpEff.SetActive(false);
        PowerUpEff2.SetActive(false);
        transform.SetParent(null);
        StartCoroutine(SetAnimDefault());
        // A missing "Grenade" key starts with 5 grenades. A missing "IdGun1" gives -1, meaning the
        // second slot is empty.
        IdPlayer = PlayerPrefs.GetInt("IdPlayer",0);
        LoadData();
        NumNade = PlayerPrefs.GetInt("Grenade",5);
        BonusDmg = 0;
        CanvasController.Ins.SetNumNade(NumNade);
        IsStun = false;
        CanJump = true;
        _playerInput = GetComponent<PlayerInput>();
        _rigd = GetComponent<Rigidbody2D>();
        
        WeaponUsed = 0;
        IsAtkBomb = false;
        NoHit = false;
        IsWin = false;
        IsDie = false;
        Hp = MaxHp;
        IdGun0 = PlayerPrefs.GetInt("IdGun0", 0);
        IdGun1 = PlayerPrefs.GetInt("IdGun1", -1);
       
        int idw1 = PlayerPrefs.GetInt("IdGun0",0);
        int idw2 = PlayerPrefs.GetInt("IdGun1",-1);
        // GetInfoGun returns an empty list for -1 or any unknown id, so the Count check below
        // guards the second slot. With no second gun, NumArmor1 keeps its old value. lf1[0]
        // requires a valid first gun.
        List<WeaponInfo> lf1 = GetInfoGun(idw1);

        List<WeaponInfo> lf2 = GetInfoGun(idw2);
        
        NumArmor0 = lf1[0].NumberBull;
        if (lf2.Count > 0)
        {
            NumArmor1 = lf2[0].NumberBull;
        }
       
        CanvasController.Ins.SetNumBull(NumArmor0);
        
        SetAnimAim();
        TarGetAnim = Ske.Skeleton.FindBone("crosshare");
        PlayAnimation(PlayerConstant.AnimIdle,true);
        ChangeAnimGun(idw1);  
        ChangeInfoGun(idw1);
        IsMelee2 = false;
    }

    /// <summary>
    /// Adds experience to both the current map's tally and the saved hero, doubled when IsX2Exp is
    /// set: exp 50 adds 100 to each. The hero data is saved on every call.
    /// </summary>
    public void BonusExp(float exp)
    {
        int x = 1;
        if (MapManager.Ins.IsX2Exp)
        {
            x = 2;
        }
        MapManager.Ins.ExpCollect += exp * x;
        DataController.Ins.LstPlayersPP[IdPlayer].Exp += exp * x;
        DataController.Ins.SaveDataPlayers();
        CanvasController.Ins.SetInfo();
    }

    /// <summary>
    /// Waits until Ske is assigned, then applies skin "PL1" or "PL2" from IdPlayer + 1 and resets
    /// pose and animation state. The event handler is removed before it is added, so repeated calls
    /// from OnEnable and Revive leave exactly one subscription.
    /// </summary>
    public IEnumerator SetAnimDefault()
    {
        yield return new WaitUntil(() => Ske != null);
        Ske.skeleton.SetSkin("PL" + (IdPlayer+ 1));
        Ske.skeleton.SetToSetupPose();
        Ske.ClearState();
        Ske.AnimationState.Event -= EventSkill;
        Ske.AnimationState.Event += EventSkill;
        SetAnimAim();
        TarGetAnim = Ske.Skeleton.FindBone("crosshare");
        int idw1 = PlayerPrefs.GetInt("IdGun0",0);
        PlayAnimation(PlayerConstant.AnimIdle,true);
        ChangeAnimGun(idw1);  
        ChangeInfoGun(idw1);
        _playerInput.ResetInput();
    }

    /// <summary>
    /// Does the same reset as OnEnable and also counts the revive for missions, moves the hero and
    /// camera to CheckPointPos, and restarts any boss. The boss check object is hidden during the
    /// reset and shown again at the end.
    /// </summary>
    public void Revive()
    {
        hsItems.Clear();
        StopAllCoroutines();
        IsSounding = false;
        IsPowerUp = false;
        PowerUpEff.SetActive(false);
        PowerUpEff2.SetActive(false);
        transform.SetParent(null);
        MapManager.Ins.Revive += 1;
        MapManager.Ins.CheckMisssion();
        BGController.Instance.CheckBoss.SetActive(false);
        // The camera keeps z = -10 so it stays in front of the 2D scene.
        Camera.transform.position = new Vector3(CheckPointPos.x,CheckPointPos.y,-10);
        Camera.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().ResetMovement();
        _playerInput.ResetInput();
        StartCoroutine(SetAnimDefault());
        
        LoadData();
        NumNade = PlayerPrefs.GetInt("Grenade",5);
        BonusDmg = 0;
        CanvasController.Ins.SetNumNade(NumNade);
        
        transform.position = CheckPointPos;
        CanJump = true;
        _playerInput = GetComponent<PlayerInput>();
        _rigd  = GetComponent<Rigidbody2D>();
        
        WeaponUsed = 0;
        IsAtkBomb = false;
        IsStun = false;
        IsWin = false;
        IsDie = false;
        Hp = MaxHp;
        IdGun0 = PlayerPrefs.GetInt("IdGun0", 0);
        IdGun1 = PlayerPrefs.GetInt("IdGun1", -1);
        
        int idw1 = PlayerPrefs.GetInt("IdGun0", 0);
        int idw2 = PlayerPrefs.GetInt("IdGun1", -1);
        List<WeaponInfo> lf1 = GetInfoGun(idw1);

        List<WeaponInfo> lf2 = GetInfoGun(idw2);
        
        NumArmor0 = lf1[0].NumberBull;
        if (lf2.Count > 0)
        {
            NumArmor1 = lf2[0].NumberBull;
        }
        
        TarGetAnim = Ske.Skeleton.FindBone("crosshare");
        PlayAnimation(PlayerConstant.AnimIdle,true);
        ChangeAnimGun(idw1);  
        ChangeInfoGun(idw1);
        NoHit = false;
        CanvasController.Ins.SetNumBull(NumArmor0);
        IsMelee2 = false;
        
        CanvasController.Ins.ResetCanvasRevive();
        if (MapManager.Ins.Boss != null )
            MapManager.Ins.Boss.InitBoss();
        BGController.Instance.CheckBoss.SetActive(true);
        Camera.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2D>().enabled = true;
    }
    void Start()
    {
    }
    

    /// <summary>
    /// Aim runs on track 1, independent of the body animation on track 0.
    /// </summary>
    public void SetAnimAim()
    {
        Ske.gameObject.SetActive(true);
        Ske.AnimationState.SetAnimation(1,PlayerConstant.AnimAim,false);
    }
    /// <summary>
    /// A win or a death freezes every per-frame check and the ground logic.
    /// </summary>
    void Update()
    {
        if (IsWin)
        {
            return;
        }
        if (IsDie)
        {
            return;
        }
        CheckMagnet();
        CheckItem();
        CheckMaterial();
        CheckAttackEnemy();
        CheckColEnemy();
        CheckBullEnemy();
        CheckDie();
        // A zero direction makes the cast an overlap test of a 0.5 by 0.1 box at the feet. Casts
        // with a zero direction work the same way throughout this class.
        RaycastHit2D hit = Physics2D.BoxCast(CheckGround.position, new Vector2(0.5f, 0.1f), 1f, Vector2.zero, 1f,
            LayerGround);
        if (hit.collider != null)
        {
            // The jump counter resets only when the hero is not rising. On the take-off frame the
            // feet still touch the ground while moving up, and resetting then would allow a second
            // jump.
            if (_rigd.velocity.y <= 0)
            {
                _countjump = 0;
                IsJump = false;
            }

            CanJump = true;
            // The hero is parented to a "boxfly" collider so it rides along with that object;
            // leaving the ground removes the parent.
            if (hit.collider.tag == "boxfly")
            {
                transform.SetParent(hit.transform);
            }

            IsGround = true;
        }
        else
        {
            IsGround = false;
            CanJump = false;
            transform.SetParent(null);
        }
        if (IsGround)
        {
            if (IsMove)
            {
                // Smoke shows only when the hero walks on the ground. It is rotated 180 degrees
                // about Y when the skeleton is flipped to face left.
                if (!Ske.skeleton.FlipX)
                {
                    SmokeLeg.SetActive(true);
                    SmokeLeg.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                else if (Ske.skeleton.FlipX)
                {
                    SmokeLeg.SetActive(true);
                    SmokeLeg.transform.localRotation = Quaternion.Euler(0, 180, 90);
                }
                else
                {
                    SmokeLeg.SetActive(false);
                }
            }
            else
            {
                SmokeLeg.SetActive(false);
            }
            
        }
        else
        {
            SmokeLeg.SetActive(false);
        }
    }

    /// <summary>
    /// Adds numnade to the stock, which is negative when spending, saves it under "Grenade" and
    /// updates the HUD. The "DailyBomb" counter goes up by one on every call, whatever the sign.
    /// </summary>
    public void SetNumNade(int numnade)
    {
        NumNade += numnade;
        PlayerPrefs.SetInt("DailyBomb", PlayerPrefs.GetInt("DailyBomb", 0) + 1);
        PlayerPrefs.SetInt("Grenade",NumNade);
        CanvasController.Ins.SetNumNade(NumNade);
    }

    /// <summary>
    /// Collects the items inside a 2 by 0.5 box just below the centre and compares them with the
    /// previous frame's set in hsItems. Items from the last frame are flagged IsMagnet if still
    /// inside and cleared if they left. Because only the old set is walked, a new item gets flagged
    /// one frame late: item A entering on frame 1 is only recorded, and on frame 2 it is flagged.
    /// Several colliders on one item collapse in the HashSet.
    /// </summary>
    public void CheckMagnet()
    {
        HashSet<ItemCs> hs = new HashSet<ItemCs>();
        var hits = Physics2D.BoxCastAll(transform.position + new Vector3(0,-0.3f), new Vector2(2f,0.5f), 1, Vector2.zero,
            1f, LayerItem);
 
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider != null)
            {
                ItemCs item = hits[i].collider.GetComponent<ItemCs>();
                if (item)
                {
                    hs.Add(item);
                }
            }
            
        }
        foreach (var item in hsItems)
        {
            if (hs.Contains(item))
            {
                item.IsMagnet = true;
            }
            else
            {
                item.IsMagnet = false;
            }
        }
        hsItems = hs;
    }
    /// <summary>
    /// Handles at most one item per frame, the first collider the box cast returns. The IdItem
    /// cases: 0 heals, 1 adds ammo to the current slot, 2 to 5 start a power-up using that item's
    /// parameter and cooldown, and 7 wins the level. Other ids match no case and nothing happens.
    /// </summary>
    public void CheckItem()
    {
        RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(SizeX,SizeY), 1, Vector2.zero, 1f, LayerItem);
        if (hit.collider != null)
        {
            int id = hit.collider.GetComponent<ItemCs>().IdItem;
            switch (id)
            {
                case 0 :
                    float percent = GetParamItem(0);
                    
                    // Heals a percentage of MaxHp, capped at MaxHp: MaxHp 200 with percent 25 adds
                    // 50.
                    Hp += MaxHp *percent / 100f;
                    if (Hp >= MaxHp)
                    {
                        Hp = MaxHp;
                    }
                    CanvasController.Ins.ChangeHealthBar(Hp,MaxHp);
                    hit.collider.gameObject.SetActive(false);
                    PoolManager.Ins.CreatEffNew(6,hit.collider.transform.position);
                    SoundController.Ins.PlaySound(SoundController.Ins.ichp);
                    PoolManager.Ins.CreatEffNew(4,transform.position,new Vector3(-90,0,0));
                    CanvasController.Ins.CheckEatHp();
                    break;
                case 1 : 
                    int numbull = GetParamItem(1);
                    // Ammo goes to the slot in use. An unlimited slot (-1) is left alone, but the
                    // item is still consumed.
                    if (WeaponUsed == 0)
                    {
                        if (NumArmor0 != -1)
                        {
                            NumArmor0 += numbull;
                        }
                        CanvasController.Ins.SetNumBull(NumArmor0);
                    }
                    else
                    {
                        if (NumArmor1 != -1)
                        {
                            NumArmor1 += numbull;
                        }
                        CanvasController.Ins.SetNumBull(NumArmor1);
                    }
                    PoolManager.Ins.CreatEffNew(6,hit.collider.transform.position);
                    hit.collider.gameObject.SetActive(false);
                    
                    SoundController.Ins.PlaySound(SoundController.Ins.icbull);
                    break;
                case 2 :
                    // If a power-up is already active, the item is still consumed and played as
                    // picked up, with no effect.
                    if (!IsPowerUp)
                    {
                        StartCoroutine(PowerUp(GetParamItem(2),DataController.Ins.LstItemInfo[2].CoolDown));
                    }
                    PoolManager.Ins.CreatEffNew(10,hit.collider.transform.position);
                    hit.collider.gameObject.SetActive(false);
                    SoundController.Ins.PlaySound(SoundController.Ins.icpow);
                    break;
                case 3 :
                    if (!IsPowerUp)
                    {
                        StartCoroutine(PowerUp(GetParamItem(3),DataController.Ins.LstItemInfo[3].CoolDown));
                    }
                    PoolManager.Ins.CreatEffNew(10,hit.collider.transform.position);
                    hit.collider.gameObject.SetActive(false);
                    SoundController.Ins.PlaySound(SoundController.Ins.icpow);
                    break;
                case 4 :
                    if (!IsPowerUp)
                    {
                        StartCoroutine(PowerUp(GetParamItem(4),DataController.Ins.LstItemInfo[4].CoolDown));
                    }
                    PoolManager.Ins.CreatEffNew(10,hit.collider.transform.position);
                    hit.collider.gameObject.SetActive(false);
                    SoundController.Ins.PlaySound(SoundController.Ins.icpow);
                    break;
                case 5 :
                    if (!IsPowerUp)
                    {
                        StartCoroutine(PowerUp(GetParamItem(5),DataController.Ins.LstItemInfo[5].CoolDown));
                    }
                    PoolManager.Ins.CreatEffNew(10,hit.collider.transform.position);
                    hit.collider.gameObject.SetActive(false);
                    SoundController.Ins.PlaySound(SoundController.Ins.icpow);
                    break;
                case 7 :
                    // The win item is not deactivated, but IsWin stops Update, so it is not
                    // handled again.
                    if (!IsWin)
                    {
                        IsWin = true;
                        CanvasController.Ins.ResetBtnControl();
                        PlayAnimation(PlayerConstant.AnimIdle,true);
                        _playerInput.ResetInput();
                        StartCoroutine(ShowWin());
                    }
                    break;
                
                
                

            }
        }
    }

    /// <summary>
    /// Limits the coin sound to once per 0.1 seconds through the IsSounding flag.
    /// </summary>
    public void CallSoundCoin()
    {
        if (!IsSounding)
        {
            StartCoroutine(SoundCoin());
        }
    }

    

    public IEnumerator SoundCoin()
    {
        IsSounding = true;
        SoundController.Ins.PlaySound(SoundController.Ins.iccoin);
        yield return new WaitForSeconds(0.1f);
        IsSounding = false;
    }

    /// <summary>
    /// Plays a win effect, waits 2 seconds, plays a second effect, waits 0.5 seconds, then shows
    /// the win screen and disables the hero. Re-enabling it runs OnEnable's full reset.
    /// </summary>
    IEnumerator ShowWin()
    {
        PoolManager.Ins.CreatEffNew(11,transform.position);
        yield return new WaitForSeconds(2f);
        PoolManager.Ins.CreatEffNew(12,transform.position + new Vector3(0,-0.5f),new Vector3(-90,0,0));
        yield return new WaitForSeconds(0.5f);
        CanvasController.Ins.ShowWin();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Adds one to both the saved count and the current map's count for the material's Id, saves,
    /// and hides the pickup. Id 6 and Ids 12 to 17 have their own sounds; every other Id uses the
    /// default material sound.
    /// </summary>
    public void CheckMaterial()
    {
        
        RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(SizeX,SizeY), 1, Vector2.zero, 1f, LayerMaterial);
        if (hit.collider != null)
        {
            
            DataController.Ins.LstNumMat[hit.collider.GetComponent<MaterialCs>().Id] += 1;
            DataController.Ins.SaveNumMaterial();
            MapManager.Ins.LstMaterialCollect[hit.collider.GetComponent<MaterialCs>().Id] += 1;
            hit.collider.gameObject.SetActive(false);
            
            int id = hit.collider.GetComponent<MaterialCs>().Id;
            if (id == 6)
            {
                SoundController.Ins.PlaySound(SoundController.Ins.icsoul);
            }else if (id == 12 || id == 13 || id == 14 || id == 15 || id == 16 || id == 17)
            {
                SoundController.Ins.PlaySound(SoundController.Ins.icmapw);
            }
            else
            {
                SoundController.Ins.PlaySound(SoundController.Ins.icmaterial);
            }
            
            
            
        }
    }

    /// <summary>
    /// Draws uniformly from ParamMin to ParamMax inclusive (hence PMAX + 1, since the int
    /// Random.Range excludes its maximum) and redraws until the value is a multiple of 5. With 10
    /// and 30, the results are 10, 15, 20, 25 or 30, each equally likely. The range must contain a
    /// multiple of 5, or the loop never ends.
    /// </summary>
    public int GetParamItem(int id)
    {
        int PMIN = DataController.Ins.LstItemInfo[id].ParamMin;
        int PMAX = DataController.Ins.LstItemInfo[id].ParamMax;
        int ParamInd;
        do
        {
            ParamInd = Random.Range(PMIN, PMAX + 1);
        } while (ParamInd % 5 != 0);

        return ParamInd;
    }
    public void CheckAttackEnemy()
    {
        // The burst cooldown counts down every frame before the grenade check, so it keeps running
        // during a throw. It is only reduced here, so TryShoot and TryMelee depend on this method
        // running each frame.
        DeltaDelay -= Time.deltaTime;
        if (IsAtkBomb)
        {
            return;
        }
        // Fires on held shoot input or HUD auto-fire. The enemy box only decides whether
        // CheckAnimDefault runs first; both branches call TryShoot either way.
        if (_playerInput.IsShoot || CanvasController.Ins.IsAutoFire)
        {
            
            RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(AtkSizeX,AtkSizeY), 1, Vector2.zero, 1f, LayerEnemy);
            if (hit.collider != null)
            {
                if (!IsMelee)
                {
                    TryShoot();
                }
                else
                {
                    
                    TryShoot();
                }
            }
            else
            {
                CheckAnimDefault();
                
                if (!IsMelee)
                {
                    TryShoot();
                }
                else
                {
                    TryShoot();
                }
            }
           
        }
        
    }

    /// <summary>
    /// Runs only while IsMelee2 is set. It restores the crosshair bone, target, muzzle point and
    /// gun attachment for the slot in use. Slot 0 also restores the "khansau" attachment and
    /// resumes walking or idle; slot 1 always goes to idle.
    /// </summary>
    public void CheckAnimDefault()
    {
        if (!IsMelee2)
        {
            return;
        }
        IsMelee2 = false;
        int idw1 = PlayerPrefs.GetInt("IdGun0",0);
        int idw2 = PlayerPrefs.GetInt("IdGun1",-1);
        if (WeaponUsed == 0)
        {
            
            TarGetAnim = Ske.Skeleton.FindBone("crosshare");
            PosTarget = PosTarget1;
            PosBull = PosBull1;
            Ske.Skeleton.SetAttachment("khansau", "khansau");
            Ske.Skeleton.SetAttachment("Gun","G"+(idw1+1));
            IsMelee = false;
            if (IsMove)
            {
                PlayAnimation(PlayerConstant.AnimMove,true);
            }
            else
            {
                PlayAnimation("idle",true);
            }
        }else if (WeaponUsed == 1)
        {
            
            TarGetAnim = Ske.Skeleton.FindBone("crosshare");
            PosTarget = PosTarget1;
            PosBull = PosBull1;
            Ske.Skeleton.SetAttachment("Gun","G"+(idw2+1));
            IsMelee = false;
            PlayAnimation("idle",true);
        }
    }
    /// <summary>
    /// Ignored while a throw is in progress. The 15 by 5 probe sits at PosCheckNade1 when facing
    /// right and PosCheckNade2 when facing left. Squared distances find the nearest enemy without
    /// square roots and keep the same order. The grenade count is only checked in SpawnBomb, so
    /// PosETar updates even with no grenades.
    /// </summary>
    public void AtkBomb()
    {
      
        if (IsAtkBomb)
        {
            return;
        }

        Vector3 posSpawnBomb = new Vector3();
        if (!Ske.skeleton.FlipX)
        {
            posSpawnBomb = PosCheckNade1.position;
        }
        else
        {
            posSpawnBomb = PosCheckNade2.position;
        }

        var hits = Physics2D.BoxCastAll(posSpawnBomb, new Vector2(15, 5), 1, Vector2.zero, 1f,
            LayerEnemy);
        if (hits.Length != 0)
        {
            float closestDistanceSqr = Mathf.Infinity;
            Vector3 currentPosition = transform.position;
            foreach (var hit in hits)
            {
                // Tính khoảng cách từ enemy tới Player và tìm khoảng cách nhỏ nhất
                Vector3 directionToTarget = hit.collider.transform.position - currentPosition;
                float dSqrToTarget = directionToTarget.sqrMagnitude;
                if (dSqrToTarget < closestDistanceSqr)
                {
                    closestDistanceSqr = dSqrToTarget;
                    PosETar = hit.collider.transform.position;
                }
            }
        }
        else
        {
            PosETar = posSpawnBomb;
        }

        StartCoroutine(SpawnBomb());

    }

    /// <summary>
    /// Returns the nearest transform by squared distance. On a tie it keeps the earlier one, and an
    /// empty list returns null.
    /// </summary>
    Transform GetClosestEnemy (List<Transform> enemies, Vector3 fromThis)
    {
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        foreach(Transform potentialTarget in enemies)
        {
            Vector3 directionToTarget = potentialTarget.position - fromThis;
            float dSqrToTarget = directionToTarget.sqrMagnitude;
            if(dSqrToTarget < closestDistanceSqr)
            {
                closestDistanceSqr = dSqrToTarget;
                bestTarget = potentialTarget;
            }
        }
 
        return bestTarget;
    }

    /// <summary>
    /// Does nothing with no grenades. Otherwise it spends one, which also counts toward "DailyBomb"
    /// through SetNumNade, records the throw for missions, plays the throw on track 5 and takes a
    /// grenade from the pool 0.09175 seconds in, one unit above the hero. IsAtkBomb blocks shooting
    /// and further throws for 0.367 seconds in total.
    /// </summary>
    IEnumerator SpawnBomb()
    {
        if (NumNade <= 0)
        {
            yield break;
        }
        SetNumNade(-1);
        MapManager.Ins.Bomb += 1;
        MapManager.Ins.CheckMisssion();
        
        IsAtkBomb = true;
        TrackEntry tr = Ske.AnimationState.SetAnimation(5,PlayerConstant.AnimBomb,false);
        tr.AttachmentThreshold = 1;
        tr.MixDuration = 0;
        // Queues an empty animation on track 5 so the throw overlay fades out, with the 0.5 mix
        // time and 0.1 delay given here.
        var trEmpty = Ske.state.AddEmptyAnimation(5, 0.5f, 0.1f);
        trEmpty.AttachmentThreshold = 1;
        
        yield return new WaitForSeconds(0.09175f);
        GameObject newbull =  PoolManager.Ins.GetObj(PoolManager.Ins.Nade, PoolManager.Ins.GNade, Vector2.zero);
        newbull.transform.position = this.transform.position + new Vector3(0,1);
        newbull.GetComponent<Grenade>().startPos = this.transform.position + new Vector3(0,1);
        yield return new WaitForSeconds(0.27525f);
        IsAtkBomb = false;
    }
    /// <summary>
    /// Switches to the other slot only if that slot holds a gun. Each slot keeps its own ammo
    /// counter, so switching back shows what was left. The HUD slot display refreshes even when no
    /// switch happens.
    /// </summary>
    public void ChangeGun()
    {
        int idw1 = PlayerPrefs.GetInt("IdGun0",0);
        int idw2 = PlayerPrefs.GetInt("IdGun1",-1);
        if (WeaponUsed == 0)
        {
            if (idw2 != -1)
            {
                WeaponUsed = 1;
                ChangeAnimGun(idw2);  
                ChangeInfoGun(idw2);
                CanvasController.Ins.SetNumBull(NumArmor1);
            }
        }else if (WeaponUsed == 1)
        {
            if (idw1 != -1)
            {
                WeaponUsed = 0;
                ChangeAnimGun(idw1);  
                ChangeInfoGun(idw1);
                CanvasController.Ins.SetNumBull(NumArmor0);
            }
            
        }
        
        CanvasController.Ins.ChangeGunSlot();
    }

    /// <summary>
    /// Performs the same slot switch as ChangeGun, but only when the Spine event "atk 1" fires
    /// during the "changeweapon" animation, so the swap lines up with that animation's frame.
    /// SetAnimDefault subscribes it.
    /// </summary>
    void EventSkill(TrackEntry trackentry, Spine.Event e)
    {
        if (e.Data.Name == "atk 1" && trackentry.Animation.Name == "changeweapon")
        {
            int idw1 = PlayerPrefs.GetInt("IdGun0",0);
            int idw2 = PlayerPrefs.GetInt("IdGun1",-1);
            if (WeaponUsed == 0)
            {
                if (idw2 != -1)
                {
                    WeaponUsed = 1;
                    ChangeAnimGun(idw2);  
                    ChangeInfoGun(idw2);
                    CanvasController.Ins.SetNumBull(NumArmor1);
                }
            }else if (WeaponUsed == 1)
            {
                if (idw1 != -1)
                {
                    WeaponUsed = 0;
                    ChangeAnimGun(idw1);  
                    ChangeInfoGun(idw1);
                    CanvasController.Ins.SetNumBull(NumArmor0);
                }
            
            }
        }
       
    }

    /// <summary>
    /// Reapplies the gun saved for the slot in use without switching slots. Ammo counters are not
    /// reloaded.
    /// </summary>
    public void ChangeGunBuySeller()
    {
        int idw1 = PlayerPrefs.GetInt("IdGun0",0);
        int idw2 = PlayerPrefs.GetInt("IdGun1",-1);
        if (WeaponUsed == 0)
        {
            ChangeAnimGun(idw1);  
            ChangeInfoGun(idw1);
            CanvasController.Ins.SetNumBull(NumArmor0);
        }else if (WeaponUsed == 1)
        {
            ChangeAnimGun(idw2);  
            ChangeInfoGun(idw2);
            CanvasController.Ins.SetNumBull(NumArmor1);
        }
        CanvasController.Ins.ChangeGunSlot();
    }

    /// <summary>
    /// Copies the first entry of the gun's table into the live stats. The burst restarts full, and
    /// DeltaDelay starts at the gun's Delay, so a fresh gun waits that long before its first shot.
    /// NumberBull is used both as burst size here and as the starting magazine in OnEnable and
    /// Revive.
    /// </summary>
    public void ChangeInfoGun(int id)
    {
        List<WeaponInfo> lw = GetInfoGun(id);
        Dmg = lw[0].Damage;
        Firerate = lw[0].Firerate;
        DelayGun = lw[0].Delay;
        Numbull = lw[0].NumberBull;
        DeltaNumbull = lw[0].NumberBull;
        DeltaDelay = lw[0].Delay;
    }

    /// <summary>
    /// Ids 0 to 5 map to the six weapon tables. Any other id, including the empty-slot value -1,
    /// returns a new empty list.
    /// </summary>
    public List<WeaponInfo> GetInfoGun(int id)
    {
        List<WeaponInfo> lw = new List<WeaponInfo>();
        switch (id)
        {
            case 0:
                lw = DataController.Ins.LstWeapon1Info;
                break;
            case 1:
                lw = DataController.Ins.LstWeapon2Info;
                break;
            case 2:
                lw = DataController.Ins.LstWeapon3Info;
                break;
            case 3:
                lw = DataController.Ins.LstWeapon4Info;
                break;
            case 4:
                lw = DataController.Ins.LstWeapon5Info;
                break;
            case 5:
                lw = DataController.Ins.LstWeapon6Info;
                break;
        }

        return lw;
    }
    /// <summary>
    /// Remembers the current track-0 animation and its looping, swaps the "Gun" attachment, and
    /// replays that animation. The attachment is "G" plus id + 1, with "-up" once the gun reaches
    /// level 6: id 2 at level 6 becomes "G3-up".
    /// </summary>
    public void ChangeAnimGun(int id)
    {
        string nameAnim = Ske.AnimationName;
        bool isloop = Ske.loop;
        TarGetAnim = Ske.Skeleton.FindBone("crosshare");
        PosTarget = PosTarget1;
        PosBull = PosBull1;
        if (DataController.Ins.LstGunsPP[id].Level < 6)
        {
            Ske.Skeleton.SetAttachment("Gun","G"+(id+1));
        }
        else
        {
            Ske.Skeleton.SetAttachment("Gun", "G" + (id + 1) + "-up");
        }
        
        IsMelee = false;
        PlayAnimation(nameAnim,isloop);
    }
    /// <summary>
    /// Moves the crosshair bone to PosTarget's local position when aiming up and to PosDefault's
    /// otherwise. TarGetAnim must already be found.
    /// </summary>
    public void SetTargetAnim(bool isShootup)
    {
        
        if (isShootup)
        {
            TarGetAnim.SetPosition(PosTarget.transform.localPosition );
        }
        else
        {
            TarGetAnim.SetPosition(PosDefault.transform.localPosition);
        }
    }
    /// <summary>
    /// Contact damage from the first enemy collider in the body box. Dead enemies and those flagged
    /// NoHitPlayer are skipped.
    /// </summary>
    public void CheckColEnemy()
    {
        RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(SizeX,SizeY), 1, Vector2.zero, 1f, LayerEnemy);
        if (hit.collider != null)
        {
            if (!NoHit)
            {
                if (hit.collider.GetComponent<ParentEnemy>() != null && !hit.collider.GetComponent<ParentEnemy>().IsDie && !hit.collider.GetComponent<ParentEnemy>().NoHitPlayer)
                {
                    // Contact damage is reduced by Defend down to 0. DmgE 30 and Defend 10 deal 20,
                    // while DmgE 5 and Defend 10 deal 0.
                    EnemyHit(Mathf.Max(0, hit.collider.GetComponent<ParentEnemy>().DmgE - Defend));
                }
                
                
            }
        }
    }

    /// <summary>
    /// The bullet is deactivated even while NoHit is set, so bullets are absorbed during
    /// invulnerability without doing damage.
    /// </summary>
    public void CheckBullEnemy()
    {
        RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(SizeX,SizeY), 1, Vector2.zero, 1f, LayerBullEnemy);
        if (hit.collider != null)
        {
            if (!NoHit)
            {
                EnemyHit(Mathf.Max(0, hit.collider.GetComponent<BulletE>().Dmg - Defend));
            }
            hit.collider.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// A death-layer overlap applies 100000 damage through TrapHit. Because TrapHit returns during
    /// NoHit, the zone is ignored while invulnerable and checked again on each later frame.
    /// </summary>
    public void CheckDie()
    {
        RaycastHit2D hit = Physics2D.BoxCast(CheckEnemy.position,new Vector2(SizeX,SizeY), 1, Vector2.zero, 1f, LayerDie);
        if (hit.collider != null)
        {
            TrapHit(100000);
        }
    }
    

    /// <summary>
    /// Ignored while dead or invulnerable. Hp can drop below zero; at zero or less Die runs,
    /// otherwise StartNoHit gives 0.467 seconds of invulnerability.
    /// </summary>
    public void EnemyHit(float damage)
    {
        if (IsDie)
        {
            return;
        }

        if (NoHit)
        {
            return;
        }
        Hp -= damage;
        CanvasController.Ins.ChangeHealthBar(Hp,MaxHp);
        if (Hp <= 0)
        {
            Die();
        }
        else
        {
           StartCoroutine(StartNoHit());
        }
    }
    
    /// <summary>
    /// Works like EnemyHit, but a surviving hit starts the longer trap reaction of 1.067 seconds.
    /// </summary>
    public void TrapHit(float dmg)
    {
        if (IsDie)
        {
            return;
        }

        if (NoHit)
        {
            return;
        }
        Hp -= dmg;
        CanvasController.Ins.ChangeHealthBar(Hp,MaxHp);
        if (Hp <= 0)
        {
            Die();
        }
        else
        {
            StartCoroutine(StartNoHitTrap());
        }
    }
    

    /// <summary>
    /// Saves the body animation, plays the heavy hit on track 6, and after 1.067 seconds restores
    /// the body animation and ends invulnerability.
    /// </summary>
    IEnumerator StartNoHitTrap()
    {
        string nameAnim = Ske.AnimationName;
        bool isloop = Ske.loop;
        NoHit = true;
        CanvasController.Ins.PlayerHit();
        var tr = Ske.AnimationState.SetAnimation(6, PlayerConstant.AnimHit1,false);
        tr.AttachmentThreshold = 1;
        tr.MixDuration = 1.067f;
        var trEmpty = Ske.state.AddEmptyAnimation(6, 1.067f, 0.5f);
        trEmpty.AttachmentThreshold = 1;
        yield return new WaitForSeconds(1.067f);
        PlayAnimation(nameAnim,isloop);
        NoHit = false;
    }
    /// <summary>
    /// Invulnerability lasts 0.267 seconds for the hit animation plus 0.2 seconds after the body
    /// animation is restored, 0.467 seconds in total.
    /// </summary>
    IEnumerator StartNoHit()
    {
        string nameAnim = Ske.AnimationName;
        bool isloop = Ske.loop;
        NoHit = true;
        CanvasController.Ins.PlayerHit();
        TrackEntry trackEntry = Ske.AnimationState.SetAnimation(6, PlayerConstant.AnimHit, false);
        trackEntry.AttachmentThreshold = 1;
        trackEntry.MixDuration = 0.267f;
        var trEmpty = Ske.state.AddEmptyAnimation(6, 0.267f, 0f);
        trEmpty.AttachmentThreshold = 1;
        yield return new WaitForSeconds(0.267f);
        PlayAnimation(nameAnim,isloop);
        yield return new WaitForSeconds(0.2f);
        NoHit = false;
    }
    
    /// <summary>
    /// Not gated by NoHit and starts no invulnerability, so every call takes damage while alive.
    /// </summary>
    public void LaserHited(float dmg)
    {
        if (IsDie)
        {
            return;
        }
        Hp -= dmg;
        CanvasController.Ins.ChangeHealthBar(Hp,MaxHp);
        if (Hp <= 0)
        {
            Die();
        }
    }
    /// <summary>
    /// Fires one shot when ammo and both timers allow it. A magazine of -1 is unlimited; 0 or below
    /// blocks the shot. DeltaDelay must have counted down and more than Firerate seconds must have
    /// passed since the last shot. With Numbull 3, Firerate 0.2 and DelayGun 1, three shots go out
    /// about 0.2 seconds apart, then DeltaNumbull reaches 0 and a 1-second pause starts before the
    /// next burst.
    /// </summary>
    public void TryShoot()
    {
        int idw;
        int magazine;
        if (WeaponUsed == 0)
        {
            idw  = PlayerPrefs.GetInt("IdGun0",0);
            magazine = NumArmor0;
        }
        else
        {
            idw  = PlayerPrefs.GetInt("IdGun1",-1);
            magazine = NumArmor1;
        }

        if (magazine != -1)
        {
            if (magazine <= 0) return;
        }
        
        string shootAction = PlayerConstant.AnimShootShort;
        
        if(DeltaDelay <= 0)
        {
            float currentTime = Time.time;
            if (currentTime - lastShootTime > Firerate)
            {
                lastShootTime = currentTime;
                var tr = Ske.AnimationState.SetAnimation(2, shootAction, false);
                tr.AttachmentThreshold = 1;
                tr.MixDuration = 0;
                var trEmpty = Ske.state.AddEmptyAnimation(2, 0.5f, 0.1f);
                trEmpty.AttachmentThreshold = 1;
                SoundController.Ins.PlaySound(SoundController.Ins.LstSoundWeapon[idw]);
                // Aiming up fires at 90 degrees with sideways jitter. Otherwise the shot goes 180
                // degrees when the skeleton is flipped and 0 when not, with ±0.1 vertical jitter.
                // The muzzle flash sits 0.8 units ahead of the barrel.
                if (!_playerInput.IsShootUp)
                {
                    if (Ske.skeleton.FlipX)
                    {
                        PoolManager.Ins.CreatBullP(idw, PosBull.position + new Vector3(0,Random.Range(-0.1f,0.1f)), new Vector3(0, 0, 180));
                        PoolManager.Ins.CreatEffGun(idw, PosBull.position + new Vector3(-0.8f,0), new Vector3(0, 0, 180));
                    }
                    else if (!Ske.skeleton.FlipX)
                    {
                        PoolManager.Ins.CreatBullP(idw, PosBull.position + new Vector3(0,Random.Range(-0.1f,0.1f)), new Vector3(0, 0, 0));
                        PoolManager.Ins.CreatEffGun(idw, PosBull.position + new Vector3(0.8f,0), new Vector3(0, 0, 0));
                    }
                }
                else
                {
                    PoolManager.Ins.CreatBullP(idw, PosBull.position + new Vector3(Random.Range(-0.1f,0.1f),0), new Vector3(0, 0, 90));
                    PoolManager.Ins.CreatEffGun(idw, PosBull.position + new Vector3(0,0.8f), new Vector3(0, 0, 90));
                }

                if (WeaponUsed == 0)
                {
                    if (NumArmor0 != -1)
                    {
                        NumArmor0 -= 1;
                        magazine -= 1;
                        
                    }
                }
                else
                {
                    if (NumArmor1 != -1)
                    {
                        NumArmor1 -= 1;
                        magazine -= 1;
                        
                    }
                }

                // Shows the local count, which stays -1 for an unlimited gun.
                CanvasController.Ins.SetNumBull( magazine);
                DeltaNumbull -= 1;
                if (DeltaNumbull <= 0)
                {
                    DeltaDelay = DelayGun;
                    DeltaNumbull = Numbull;
                }
                    
                
            
            }
        }
    }

    /// <summary>
    /// Uses the same timers and burst counter as TryShoot but no ammo. The swing plays on track 3,
    /// and HitMeleeRoutine applies damage 0.533 seconds later, matching the delay of the queued
    /// empty animation.
    /// </summary>
    public void TryMelee()
    {
        
        int idw;
        
        if (WeaponUsed == 0)
        {
            idw  = PlayerPrefs.GetInt("IdGun0",0);
            
        }
        else
        {
            idw  = PlayerPrefs.GetInt("IdGun1",-1);
            
        }
        
        string shootAction = PlayerConstant.AnimCanchien;

        if(DeltaDelay <= 0)
        {
            float currentTime = Time.time;
            if (currentTime - lastShootTime > Firerate)
            {
                lastShootTime = currentTime;
                var tr = Ske.AnimationState.SetAnimation(3, shootAction, false);
                tr.AttachmentThreshold = 1;
                tr.MixDuration = 0.5f;
                var trEmpty = Ske.state.AddEmptyAnimation(3, 0.533f, 0f);
                trEmpty.AttachmentThreshold = 1;
                SoundController.Ins.PlaySound(SoundController.Ins.LstSoundWeapon[idw]);
                DeltaNumbull -= 1;
                if (DeltaNumbull <= 0)
                {
                    DeltaDelay = DelayGun;
                    DeltaNumbull = Numbull;
                }

                StartCoroutine(HitMeleeRoutine());

            }
        }
        
    }

    /// <summary>
    /// After the swing delay, damages every enemy-layer collider in a 3 by 2 box around the hero
    /// with Dmg. Every collider on LayerEnemy needs a ParentEnemy component, or the call throws.
    /// </summary>
    public IEnumerator HitMeleeRoutine()
    {
        yield return new WaitForSeconds(0.533f);
        int idw1  = PlayerPrefs.GetInt("IdGun0",0);
        int idw2  = PlayerPrefs.GetInt("IdGun1",-1);
        RaycastHit2D[] hit = Physics2D.BoxCastAll(transform.position, new Vector2(3, 2), 1, Vector2.zero, 1f, LayerEnemy);

        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider != null)
            {
                PoolManager.Ins.CreatEffNew(1,hit[i].transform.position);
                hit[i].collider.GetComponent<ParentEnemy>().PlayerMeleeHit(Dmg);
               
            }
        }

        yield return new WaitForSeconds(0.1835f);
    }
    /// <summary>
    /// Same area hit as HitMeleeRoutine, after 0.1835 seconds and with the caller's damage.
    /// </summary>
    public IEnumerator HitMelee2Routine(float dmg)
    {
        yield return new WaitForSeconds(0.1835f);
        RaycastHit2D[] hit = Physics2D.BoxCastAll(transform.position, new Vector2(3, 2), 1, Vector2.zero, 1f, LayerEnemy);

        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider != null)
            {
                PoolManager.Ins.CreatEffNew(1,hit[i].transform.position);
                hit[i].collider.GetComponent<ParentEnemy>().PlayerMeleeHit(dmg);
               
            }
        }
    }

    public bool IsStun;
    /// <summary>
    /// Deals the damage, then sets IsStun for 3 seconds, during which ConfirmAnimation does
    /// nothing. Each stun queues its own EndStun, so stuns at 0 and 2 seconds end together at 3.
    /// </summary>
    public void Stun(float dmg)
    {
        EnemyHit(dmg);
        IsStun = true;
        Invoke("EndStun",3f);
        
    }

    public void EndStun()
    {
        IsStun = false;
    }
    /// <summary>
    /// Shows the wall checks, foot box, grenade probes and magnet box in the editor, using the
    /// sizes the casts use.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(CheckLeft.position, new Vector3(X, Y));
        
        Gizmos.color = Color.red;
        Gizmos.DrawCube(CheckRight.position, new Vector3(X, Y));
        
        Gizmos.color = Color.red;
        Gizmos.DrawCube(CheckGround.position, new Vector3(0.5f, 0.1f));

        Gizmos.color = Color.yellow;
        
        Gizmos.DrawWireCube(PosCheckNade1.position,new Vector3(15,5));
        
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(PosCheckNade2.position,new Vector3(15,5));
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position + new Vector3(0,-0.3f),new Vector3(2,0.5f));
    }
    /// <summary>
    /// Starting walk speed, which LoadData replaces with the hero's level value.
    /// </summary>
    public float SpeedMove = 3f;

    /// <summary>
    /// The axis sign sets facing. A wall box on that side stops movement unless the blocking object
    /// is named "xuyen". Movement uses transform.Translate rather than velocity, so axis 1, speed 3
    /// and a frame of 0.02 seconds move the hero 0.06 units. IsMove also drives the smoke and the
    /// landing animation.
    /// </summary>
    public void Move(float axis)
    {
        RaycastHit2D LeftCheck = Physics2D.BoxCast(CheckLeft.position, new Vector2(X,Y), 1, Vector2.zero, 1f, LayerGround);
        RaycastHit2D RightCheck = Physics2D.BoxCast(CheckRight.position, new Vector2(X,Y), 1, Vector2.zero, 1f, LayerGround);
        if (axis < 0)
        {
            Ske.skeleton.FlipX = true;
            if (LeftCheck.collider!= null)
            {
                if (LeftCheck.collider.gameObject.name == "xuyen")
                {
                    IsMove = true;
                }
                else
                {
                    IsMove = false;
                }
            }
            else
            {
                IsMove = true;
            }

        }
	    else if(axis > 0)
        {
	        Ske.skeleton.FlipX = false;
            if (RightCheck.collider != null)
            {
                if (RightCheck.collider.gameObject.name == "xuyen")
                {
                    IsMove = true;
                }
                else
                {
                    IsMove = false;
                }
            }
            else
            {
	            IsMove = true;
            }
        }
	    else
	    {
		    IsMove = false;
        }

	   

	    Vector2 movement = new Vector2(axis, 0);

	    if (IsMove)
	    {
	       
		    transform.Translate(movement * SpeedMove * Time.deltaTime);
	    }
    }

    public void ResetMove()
    {
        IsMove = false;
    }
    Coroutine _coroutineMove;
    /// <summary>
    /// Starts the walk loop unless the hero is dead, stunned, has won or is mid-jump. Any pending
    /// landing sequence is stopped first so its idle does not replace the walk.
    /// </summary>
    public void ConfirmAnimation()
    {
        if (IsDie)
        {
            return;
        }
        if (IsStun)
        {
            return;
        }
        if (IsWin)
        {
            return;
        }
        if (IsJump)
        {
            return;
        }
        
        if (_coroutineMove != null)
        {
            StopCoroutine(_coroutineMove);
        }
	    PlayAnimation(PlayerConstant.AnimMove,true);
    }

    public float JumpForce1 = 9f;
    public float JumpForce2 = 5f;
    /// <summary>
    /// Acts only when the counter reaches exactly 1, which is the first press since Update last saw
    /// the ground. Vertical speed is zeroed before the impulse so every jump reaches the same
    /// height. Jumpdown switches to the falling animation after 0.5 seconds.
    /// </summary>
    public void Jump()
    {
        _countjump++;
        if (_countjump == 1)
        {
            IsJump = true;
            PlayAnimation(PlayerConstant.AnimJump1,false);
            _rigd.velocity = Vector2.zero;
            _rigd.AddForce(new Vector2(0,JumpForce1),ForceMode2D.Impulse);
            Invoke("Jumpdown",0.5f);
        }
    }

    void Jumpdown()
    {
        PlayAnimation(PlayerConstant.AnimJump2,false);
    }

    /// <summary>
    /// A landing counts only on "ground", "boxitem" or "boxfly" and only once Update's foot check
    /// has set IsGround. Track 0 is cleared, then the walk loop plays, or the landing clip plays
    /// and idle follows 0.133 seconds later.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision2d)
    {
        if (IsDie)
        {
            return;
        }
        if (collision2d.gameObject.tag == "ground" || collision2d.gameObject.tag == "boxitem" ||  collision2d.gameObject.tag == "boxfly")
        {
            if (IsGround)
            {
                IsJump = false;
                if (IsMove)
                {
                    // Only the pending Jumpdown is dropped: a stun's EndStun must still run.
                    CancelInvoke("Jumpdown");
                    Ske.state.ClearTrack(0);
                    PlayAnimation(PlayerConstant.AnimMove, true);
                }
                else
                {
                    CancelInvoke("Jumpdown");
                    Ske.state.ClearTrack(0);
                    // Kept so ConfirmAnimation can stop the landing sequence if walking starts
                    // during it.
                    _coroutineMove = StartCoroutine(PlayTwoAnimation(PlayerConstant.AnimJump3,PlayerConstant.AnimIdle,0.133f));
                }
            }
            
            
        }
        
    }

    /// <summary>
    /// A trigger tagged "Die" kills at once, ignoring Hp and NoHit.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Die")
        {
            if(!IsDie)
                Die();
            
        }
    }
    /// <summary>
    /// IsDie guards against running twice. The hero leaves any platform, and every running
    /// coroutine, including invulnerability and power-ups, stops before the death routine starts.
    /// </summary>
    private void Die()
    {
        if (!IsDie)
        {
            IsDie = true;
            transform.SetParent(null);
            StopAllCoroutines();
            StopCoroutine(RoutineDie());
            StartCoroutine(RoutineDie());
        }
    }

    /// <summary>
    /// After 2 seconds, map 0 under the "Idmap" key shows the win screen, marking IsWin so it shows
    /// once. Other maps show the continue screen.
    /// </summary>
    IEnumerator RoutineDie()
    {
        PlayAnimation(PlayerConstant.AnimDie,false);
        SoundController.Ins.PlaySound(SoundController.Ins.pldie);
        yield return new WaitForSeconds(2);
        if (PlayerPrefs.GetInt("Idmap",0)==0)
        {
            if (!IsWin)
            {
                IsWin = true;
                CanvasController.Ins.ShowWin();
            }
        }
        else
        {
            CanvasController.Ins.ShowContinue();
        }
    }
    public void SetSkin(string nameSkin)
    {
    }
    /// <summary>
    /// Track 0 carries the body animation, and each call replaces it.
    /// </summary>
    public void PlayAnimation(string nameAnimation, bool isloop)
    {
        Ske.state.SetAnimation(0,nameAnimation,isloop);
        
    }
    /// <summary>
    /// Plays aniStart once, then aniEnd looping after time seconds. The variant below plays aniEnd
    /// once instead.
    /// </summary>
    IEnumerator  PlayTwoAnimation(string aniStart , string aniEnd ,float time)
    {
        PlayAnimation(aniStart,false);
        yield return new WaitForSeconds(time);
        PlayAnimation(aniEnd,true); 
    }

    IEnumerator PlayTwoAnimationNoLoop(string aniStart, string aniEnd, float time)
    {
        PlayAnimation(aniStart, false);
        yield return new WaitForSeconds(time);
        PlayAnimation(aniEnd,false); 
    }

    /// <summary>
    /// Items inside the magnet box on the previous frame; OnEnable and Revive clear it.
    /// </summary>
    private HashSet<ItemCs> hsItems = new HashSet<ItemCs>();
    
    
    /// <summary>
    /// Minimum seconds between shots or swings, replaced by the gun's value in ChangeInfoGun.
    /// </summary>
    public float Firerate = 0.5f;
    public float atkInterval = 0.5f; 
}
