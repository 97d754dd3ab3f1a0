/*
 * Flies a projectile in a parabolic arc from where it was enabled to a target point, then deals
 * area damage to enemies. OnEnable records the start and target points, sets the horizontal speed
 * and calls SetData, which works out damage from the level of the equipped weapon. Update moves
 * the projectile each frame and then checks three things in order: arrival, ground contact and
 * enemy contact. Every ending disables the object rather than destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour
{
    [Tooltip("Horizontal speed, in units/sec")]
    public float speed = 10;
    [Tooltip("How high the arc should be, in units")]
    public float arcHeight = 1;
    public LayerMask LayerEnemy;
    public LayerMask LayerGround;
    public Transform Tar;
    [Tooltip("Position we want to hit")] public Vector3 targetPos;
    public Vector3 startPos;
    public float Dmg;

    private void OnEnable()
    {
        // Gravity is turned off because Update sets the position directly each frame.
        GetComponent<Rigidbody2D>().gravityScale = 0;
        startPos = transform.position;
        targetPos = PlayerCrl.Ins.PosETar;
        // The speed equals the player-to-target x distance, so the horizontal trip takes about one
        // second; with the player at x 2 and the target at x 7, the speed is 5 units/sec.
        speed = Mathf.Abs(PlayerCrl.Ins.transform.position.x - targetPos.x);
        SetData();
    }

    public void SetData()
    {
        int id;
        // Weapon slot 0 reads the saved gun id with a default of 0, and the other slot reads it
        // with a default of -1.
        if (PlayerCrl.Ins.WeaponUsed == 0)
        {
            id = PlayerPrefs.GetInt("IdGun0", 0);
        }
        else
        {
            id = PlayerPrefs.GetInt("IdGun1", -1);
        }

        var lst = new List<WeaponInfo>();
        switch (id)
        {
            case 0: lst = DataController.Ins.LstWeapon1Info; break;
            case 1: lst = DataController.Ins.LstWeapon2Info; break;
            case 2: lst = DataController.Ins.LstWeapon3Info; break;
            case 3: lst = DataController.Ins.LstWeapon4Info; break;
            case 4: lst = DataController.Ins.LstWeapon5Info; break;
            case 5: lst = DataController.Ins.LstWeapon6Info; break;
        }
        int lv = DataController.Ins.LstGunsPP[id].Level;
        // Levels start at 1, so level 3 reads lst[2], and that damage is tripled. Any id outside 0
        // to 5 leaves lst empty.
        Dmg = lst[lv - 1].Damage*3;
    }
    private void Update()
    {
        Vector3 nextPos = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
        float x0 = startPos.x;
        float x1 = targetPos.x;
        float dist = x1 - x0;
        float nextX = Mathf.MoveTowards(transform.position.x, x1, speed * Time.deltaTime);
        // The lerp fraction is the share of the x distance covered so far; when dist is 0 it is
        // forced to 1 to avoid dividing by zero.
        float baseY = Mathf.Lerp(startPos.y, targetPos.y, dist == 0 ? 1 : (nextX - x0) / dist);
        // The product (nextX-x0)(nextX-x1) is zero at both ends and equals -dist²/4 at the
        // midpoint, so the arc peaks at arcHeight: with dist 4 and nextX at x0+2,
        // (2)(-2)/(-0.25*16) = 1.
        float arc = dist == 0 ? 0 : arcHeight * (nextX - x0) * (nextX - x1) / (-0.25f * dist * dist);
        nextPos = new Vector3(nextX, baseY + arc, transform.position.z);

        transform.rotation = LookAt2D(nextPos - transform.position);
        transform.position = nextPos;
        // Once nextX reaches x1, the fraction is 1 and the arc is 0, so the position matches
        // targetPos when the z values agree.
        if (transform.position == targetPos)
        {
            Boom();
            return;
        }
        
        // A cast with a zero direction works as an overlap test with a 0.3 radius at the current
        // position.
        RaycastHit2D r = Physics2D.CircleCast(transform.position, 0.3f, Vector2.zero, 1, LayerGround);
        if (r.collider != null)
        {
            // When the projectile touches the ground, it damages enemies within radius 2, like
            // Boom, but plays no sound.
            RaycastHit2D[] r1 = Physics2D.CircleCastAll(transform.position, 2, Vector2.zero, 1, LayerEnemy);
            for (var i = 0; i < r1.Length; i++)
            {
                if (r1[i].collider != null && r1[i].collider.GetComponent<ParentEnemy>())
                {
                    r1[i].collider.GetComponent<ParentEnemy>().BullPlayerHit(Dmg);
                }
            }
            PoolManager.Ins.CreatEffNew(2,transform.position,new Vector3());
            gameObject.SetActive(false);
            return;
        }
        
        RaycastHit2D r2 = Physics2D.CircleCast(transform.position, 0.3f, Vector2.zero, 1, LayerEnemy);
        if (r2.collider != null)
        {
            Boom();
        }

    }

    void Arrived()
    {
        Destroy(gameObject);
    }

    static Quaternion LookAt2D(Vector2 forward)
    {
        // The angle from Atan2 turns the sprite's local x axis to point along the direction of
        // travel.
        return Quaternion.Euler(0, 0, Mathf.Atan2(forward.y, forward.x) * Mathf.Rad2Deg);
    }

    public void Boom()
    {
        RaycastHit2D[] r = Physics2D.CircleCastAll(transform.position, 2, Vector2.zero, 1, LayerEnemy);
        for (var i = 0; i < r.Length; i++)
        {
            if (r[i].collider != null && r[i].collider.GetComponent<ParentEnemy>())
            {
                r[i].collider.GetComponent<ParentEnemy>().BullPlayerHit(Dmg);
            }
        }

        SoundController.Ins.PlaySound(SoundController.Ins.boom);
        PoolManager.Ins.CreatEffNew(2, transform.position, new Vector3());
        gameObject.SetActive(false);
    }
}
