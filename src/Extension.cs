/*
 * String conversions for stored values that never throw: ToBool is true for any non-empty text,
 * even "false" or "0", and the parse helpers return 0 on failure.
 */
using UnityEngine;
using UnityEngine.UI;

//扩展
public static class Extension
{
    public static bool ToBool(this string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return false;
        }
        return true;
    }
    public static float ToFloat(this string value)
    {
        if(float.TryParse(value, out float result))
        {
            return result;
        }
        return 0;
    }
    public static int ToInt(this string value)
    {
        if (int.TryParse(value, out int result))
        {
            return result;
        }
        return 0;
    }
}
