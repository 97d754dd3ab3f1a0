/*
 * An empty MonoBehaviour with no fields and no code.
 */
using UnityEngine;

public class PopupSeller : MonoBehaviour
{
}
