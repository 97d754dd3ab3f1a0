using UnityEngine;

public class ItemCs : MonoBehaviour
{
    public int IdItem;
    /// <summary>
    /// Set by PlayerCrl while the item is near the hero.
    /// </summary>
    public bool IsMagnet;
    public float Speed = 5f;

    private void Update()
    {
        if (IsMagnet)
        {
            transform.position = Vector3.MoveTowards(transform.position, PlayerCrl.Ins.transform.position, Speed * Time.deltaTime);
        }
    }
}
