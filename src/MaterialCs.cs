/*
 * Sets Id from the sprite's numeric name, minus one, when enabled.
 */
using UnityEngine;

public class MaterialCs : MonoBehaviour {
    public int Id;
    void OnEnable()
    {
        Id =int.Parse( GetComponent<SpriteRenderer>().sprite.name) -1;
    }
}
