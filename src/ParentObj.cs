using System.Collections.Generic;
using UnityEngine;

public class ParentObj : MonoBehaviour
{
    /// <summary>
    /// The map object's polygon points in units, set by MapManager.
    /// </summary>
    public List<Vector3> LstPoints;
}
