/*
 * Names of the bag items the scripts use; each value is its own name, the item's row in the
 * Items table.
 */
public static class ItemName
{
    public static readonly string L1Clippers = "L1Clippers";
    public static readonly string L5Screw = "L5Screw";
    public static readonly string L5Cup = "L5Cup";
    public static readonly string L8Match = "L8Match";
    public static readonly string L10Remote = "L10Remote";
}
