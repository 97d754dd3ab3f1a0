public class BoxItem : ParentObj
{
    /// <summary>
    /// True when the map names the item and count the box gives.
    /// </summary>
    public bool IsConfig;
    public int IdItem;
    public int NumItem;
}
