/// <summary>
/// A ParentObj that adds only the integer fields IdE, NumE and NumElive.
/// </summary>
public class EneGate : ParentObj
{
    public int IdE;
    public int NumE;
    public int NumElive;
}
