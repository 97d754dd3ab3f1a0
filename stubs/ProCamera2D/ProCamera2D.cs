// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera component and its numeric
// boundaries. Nothing is followed or smoothed here; the game places the camera itself.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        /// <summary>Nothing is followed or smoothed here, so there is no movement to reset.</summary>
        public void ResetMovement() { }
    }

    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float TopBoundary, LeftBoundary, BottomBoundary, RightBoundary;
    }
}
