/*
 * A player bullet. Each frame it moves along its right axis and checks for enemies around its new
 * position. It damages the first enemy that is still alive and hides, or it hides once it has
 * flown Range.
 */
using UnityEngine;

public class BulletP : MonoBehaviour
{
    /// <summary>
    /// Units per second along transform.right.
    /// </summary>
    public float Speed = 15f;
    /// <summary>
    /// Distance flown before the bullet hides.
    /// </summary>
    public float Range = 10f;
    public float Radius = 0.2f;
    public LayerMask LayerEnemy;
    float _distance;

    private void OnEnable()
    {
        // The distance is reset on each enable, so a bullet reused from a pool gets its full Range
        // again.
        _distance = 0;
    }

    private void Update()
    {
        float step = Speed * Time.deltaTime;
        transform.position += transform.right * step;
        _distance += step;
        // With a zero direction, the cast only tests the circle at the bullet's current position.
        RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, Radius, Vector2.zero, 1f, LayerEnemy);
        for (int i = 0; i < hits.Length; i++)
        {
            ParentEnemy enemy = hits[i].collider.GetComponent<ParentEnemy>();
            if (enemy != null && !enemy.IsDie)
            {
                // With Dmg 20 and BonusDmg 50, the enemy takes 20 + 20 * 50 / 100 = 30.
                enemy.BullPlayerHit(PlayerCrl.Ins.Dmg + PlayerCrl.Ins.Dmg * PlayerCrl.Ins.BonusDmg / 100);
                gameObject.SetActive(false);
                return;
            }
        }
        if (_distance >= Range)
        {
            gameObject.SetActive(false);
        }
    }
}
