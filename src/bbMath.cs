using UnityEngine;

/// <summary>
/// Garbage free collection of mathf functions
/// </summary>
public class bbMath {
    /// <summary>
    /// Determines whether argValue is close or equal to zero.
    /// </summary>
    public static bool IsZero(float argValue) {
        // Values strictly inside ±float.Epsilon count as zero; float.Epsilon is the smallest
        // positive float, so in practice only 0 and -0 qualify.
        if (argValue < 0)
            return argValue > -float.Epsilon;
        return argValue < float.Epsilon;
    }

    /// <summary>
    /// Determines whether argVector is close or equal to Vector3.zero
    /// </summary>
    public static bool IsZero(Vector3 argVector) {
        return IsZero(argVector.x) && IsZero(argVector.y) && IsZero(argVector.z);
    }

    /// <summary>
    /// Returns 1 when argValue is greater than zero, -1 when argValue is less than zero, otherwise 0.
    /// </summary>
    public static float SignOrZero(float argValue) {
        if (argValue > float.Epsilon)
            return 1;
        if (argValue < -float.Epsilon)
            return -1;
        return 0;
    }

    /// <summary>
    /// Slices a value over a period of time, where duration is the length of time until the value is at the target value.
    /// </summary>
    public static float Slice(ref float argValue, ref float argDuration, float argDeltaTime) {
        // A zero duration means nothing is left to apply, so the result is 0 and state is
        // untouched.
        if (argDuration == 0)
            return 0;
        var result = argValue;
        // The final step returns the whole remainder and resets both refs, so the value reaches
        // its target exactly.
        if (argDeltaTime >= argDuration) {
            argValue = 0;
            argDuration = 0;
            return result;
        }
        // The slice is proportional to the share of time used; e.g. value 10, duration 2 and delta
        // 0.5 return 2.5, leaving 7.5 over 1.5.
        result *= argDeltaTime / argDuration;
        argValue -= result;
        argDuration -= argDeltaTime;
        return result;
    }

    /// <summary>
    /// Slices an angle over a period of time, where duration is the length of time until the value is at the target value.
    /// </summary>
    public static float SliceAngle(ref float argValue, ref float argDuration, float argDeltaTime) {
        if (argDuration == 0)
            return 0;
        var result = argValue;
        if (argDeltaTime >= argDuration) {
            argValue = 0;
            argDuration = 0;
            return result;
        }
        result *= argDeltaTime / argDuration;
        argValue -= result;
        argDuration -= argDeltaTime;
        return result;
    }

    /// <summary>
    /// Returns an angle within the range from 0 to 360, inclusively.
    /// </summary>
    public static float WrapAngle(float argAngle) {
        // Only values down to -360 or up to 720 are handled with a single add or subtract; the
        // modulo covers the larger ranges.
        if (argAngle < -360)
            return argAngle % 360 + 360;
        if (argAngle < 0)
            return argAngle + 360;
        if (argAngle > 720)
            return argAngle % 360;
        if (argAngle > 360)
            return argAngle - 360;
        return argAngle;
    }
}
