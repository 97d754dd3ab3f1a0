/*
 * Holds only the damage value Dmg; it has no methods.
 */
using UnityEngine;

public class BulletE : MonoBehaviour
{
    public float Dmg;
}
