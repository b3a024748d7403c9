/*
 * Names of the operations of levels 8 and 9 and of the gun counter; each value is its own name.
 */
public static class LevelOperation
{
    public static readonly string SetL8GunPaper = "SetL8GunPaper";
    public static readonly string SetL8Tomato = "SetL8Tomato";
    public static readonly string SetL8Match = "SetL8Match";
    public static readonly string SetL8Match2 = "SetL8Match2";
    public static readonly string GunIndex = "GunIndex";
    public static readonly string SetL9File1 = "SetL9File1";
    public static readonly string SetL9Tape = "SetL9Tape";
}
