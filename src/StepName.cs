/*
 * Names of the level operations the scripts check; each value is its own name, the key the
 * operation is saved under.
 */
public static class StepName
{
    /// <summary>
    /// These are static readonly strings rather than const, so they cannot be used as case labels
    /// or attribute arguments and must be compared with equality.
    /// </summary>
    public static readonly string SetL1Clippers = "SetL1Clippers";
    /// <summary>
    /// This is a separate key from SetL1Clippers, so saving one of them leaves the other unset.
    /// </summary>
    public static readonly string SetL1Clippers2 = "SetL1Clippers2";
    public static readonly string SetL4Handle = "SetL4Handle";
    public static readonly string SetL4Disc = "SetL4Disc";
    public static readonly string Pop4Disc = "Pop4Disc";
    public static readonly string SetL5Circle = "SetL5Circle";
    public static readonly string SetL5Stick = "SetL5Stick";
    public static readonly string SetL5Screw = "SetL5Screw";
    public static readonly string GetL5Handle = "GetL5Handle";
    public static readonly string SetL5Gear = "SetL5Gear";
    public static readonly string SetL5Handle = "SetL5Handle";
    public static readonly string SetL6DeskHandle = "SetL6DeskHandle";
    public static readonly string SetL6Wrench3 = "SetL6Wrench3";
    public static readonly string Pop6Tube = "Pop6Tube";
    public static readonly string Pop6Gear = "Pop6Gear";
    public static readonly string SetL7Egg = "SetL7Egg";
    public static readonly string SetL7Fuel = "SetL7Fuel";
    public static readonly string SetL10Wheel = "SetL10Wheel";
    public static readonly string OpenL10Gate = "OpenL10Gate";
    public static readonly string SetL10Wire = "SetL10Wire";
    public static readonly string SetL10EnergyBlock = "SetL10EnergyBlock";
    public static readonly string Pop10Consolo1 = "Pop10Consolo1";
    public static readonly string Pop10Serial = "Pop10Serial";
    public static readonly string Pop10Consolo3 = "Pop10Consolo3";
    public static readonly string Pop10DoorLock = "Pop10DoorLock";
    public static readonly string SetL10ScrewDriver = "SetL10ScrewDriver";
}
