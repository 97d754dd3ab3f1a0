using System.Collections.Generic;
using UnityEngine;

public class ParentEnemy : MonoBehaviour
{
    public float MaxHp;
    public float Hp;
    /// <summary>
    /// Damage dealt to the hero on contact, before the hero's Defend.
    /// </summary>
    public float DmgE;
    public bool IsDie;
    /// <summary>
    /// While true, touching this enemy does not hurt the hero.
    /// </summary>
    public bool NoHitPlayer;
    /// <summary>
    /// The enemy's area from the map (Colenemy polygon), in units.
    /// </summary>
    public List<Vector3> LstPoints;

    public void Init()
    {
        Hp = MaxHp;
        IsDie = false;
    }

    public void InitBoss()
    {
        Init();
    }

    public void BullPlayerHit(float dmg)
    {
        TakeDmg(dmg);
    }

    public void PlayerMeleeHit(float dmg)
    {
        TakeDmg(dmg);
    }

    void TakeDmg(float dmg)
    {
        if (IsDie)
        {
            return;
        }
        Hp -= dmg;
        if (Hp <= 0)
        {
            Hp = 0;
            IsDie = true;
            if (MapManager.Ins.Boss == this)
            {
                MapManager.Ins.NumBKill++;
            }
            else
            {
                MapManager.Ins.NumEKill++;
            }
            if (PlayerCrl.Ins.WeaponUsed == 0)
            {
                MapManager.Ins.Gun1Kill++;
            }
            else
            {
                MapManager.Ins.Gun2Kill++;
            }
            MapManager.Ins.NumEnemy--;
            MapManager.Ins.CheckMisssion();
            MapManager.Ins.DropMaterial(transform.position);
            gameObject.SetActive(false);
        }
    }
}
