using UnityEngine;

public class Boxfly3 : MonoBehaviour
{
    /// <summary>
    /// Where MapManager placed the platform.
    /// </summary>
    public Vector3 OldPos;
}
