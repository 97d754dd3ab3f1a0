using UnityEngine;

public class IAPData : MonoBehaviour
{
    public static IAPData Ins;
    /// <summary>
    /// Seconds left of bought double coin and double exp. Billing is not rebuilt, so both stay 0.
    /// </summary>
    public int SecondX2Coin;
    public int SecondX2Exp;

    private void Awake()
    {
        Ins = this;
    }
}
