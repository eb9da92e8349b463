using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers used across the game. Rounding is done in double with Math.Round (to even), so every
/// peer of a lock-step match gets the same floats from the same inputs.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Simulated values are kept to this many decimals, e.g. 1.23456f gives 1.235f.
    /// </summary>
    private const int SIMULATION_DECIMALS = 3;

    public static float Rounded(this float value)
    {
        return (float)Math.Round((double)value, SIMULATION_DECIMALS);
    }

    public static Vector3 Rounded(this Vector3 value)
    {
        return new Vector3(value.x.Rounded(), value.y.Rounded(), value.z.Rounded());
    }

    /// <summary>
    /// Rounds each component to SIMULATION_DECIMALS decimals, like Rounded.
    /// </summary>
    public static Vector3 RoundedByDecimal(this Vector3 value)
    {
        return value.Rounded();
    }

    /// <summary>
    /// Rounds to the nearest 1/precision: 12.3456f.GetRoundedValue(100f) gives 12.35f.
    /// </summary>
    public static float GetRoundedValue(this float value, float precision)
    {
        return (float)(Math.Round((double)value * precision) / precision);
    }

    /// <summary>
    /// The hash of the value rounded to SIMULATION_DECIMALS decimals, so values that round alike
    /// check alike. float.GetHashCode is taken from the bits and is the same in every run.
    /// </summary>
    public static int Checksum(this float value)
    {
        return value.Rounded().GetHashCode();
    }

    /// <summary>
    /// Four spaces per level.
    /// </summary>
    public static string ToIndent(this int indentationLevel)
    {
        return new string(' ', 4 * indentationLevel);
    }

    /// <summary>
    /// "[1, 2, 3]".
    /// </summary>
    public static string ArrayToString<T>(this T[] array)
    {
        var builder = new StringBuilder("[");
        for (int i = 0; i < array.Length; i++)
        {
            if (i > 0)
            {
                builder.Append(", ");
            }
            builder.Append(array[i]);
        }
        return builder.Append("]").ToString();
    }

    /// <summary>
    /// A new list holding a Clone of each element.
    /// </summary>
    public static List<T> CloneList<T>(this List<T> list) where T : ICloneable
    {
        var result = new List<T>(list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            result.Add((T)list[i].Clone());
        }
        return result;
    }

    /// <summary>
    /// Flattens [x, z] to [x * sizeZ + z], cloning each element so the result shares nothing with
    /// the source.
    /// </summary>
    public static T[] ToOneDimensionArray<T>(this T[,] array) where T : ICloneable
    {
        int sizeX = array.GetLength(0);
        int sizeZ = array.GetLength(1);
        var result = new T[sizeX * sizeZ];
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                result[x * sizeZ + z] = (T)array[x, z].Clone();
            }
        }
        return result;
    }

    /// <summary>
    /// The inverse of ToOneDimensionArray, also cloning each element, so every caller gets its own
    /// copy.
    /// </summary>
    public static T[,] ToTwoDimensionalArray<T>(this T[] array, int sizeX, int sizeZ) where T : ICloneable
    {
        var result = new T[sizeX, sizeZ];
        for (int x = 0; x < sizeX; x++)
        {
            for (int z = 0; z < sizeZ; z++)
            {
                result[x, z] = (T)array[x * sizeZ + z].Clone();
            }
        }
        return result;
    }

    /// <summary>
    /// Every component with round-trip precision, e.g. "(0.1, 2, -3.25)".
    /// </summary>
    public static string ToDetailedString(this Vector3 value)
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", value.x, value.y, value.z);
    }

    public static Vector3 Copy(this Vector3 value)
    {
        return new Vector3(value.x, value.y, value.z);
    }

    /// <summary>
    /// True when every component differs by at most tolerance.
    /// </summary>
    public static bool AlmostEquals(this Vector3 value, Vector3 other, float tolerance)
    {
        return value.x.AlmostEquals(other.x, tolerance)
            && value.y.AlmostEquals(other.y, tolerance)
            && value.z.AlmostEquals(other.z, tolerance);
    }

    public static bool AlmostEquals(this float value, float other, float tolerance)
    {
        return Math.Abs(value - other) <= tolerance;
    }

    public static T DeepClone<T>(this T obj)
    {
        return ClonableTool.DeepClone(obj);
    }

    /// <summary>
    /// The largest units only: "1d 2h 3m 4s", "2h 3m 4s", "3m 4s" or "4s".
    /// </summary>
    public static string GetTimeSpanToDHMSString(this TimeSpan span)
    {
        if (span.Days > 0)
        {
            return string.Format("{0}d {1}h {2}m {3}s", span.Days, span.Hours, span.Minutes, span.Seconds);
        }
        if (span.Hours > 0)
        {
            return string.Format("{0}h {1}m {2}s", span.Hours, span.Minutes, span.Seconds);
        }
        if (span.Minutes > 0)
        {
            return string.Format("{0}m {1}s", span.Minutes, span.Seconds);
        }
        return string.Format("{0}s", span.Seconds);
    }

    /// <summary>
    /// The time of day as hours and minutes, e.g. "3h 05m".
    /// </summary>
    public static string ToStringWithHoursAndMinutes(this DateTime date)
    {
        return string.Format("{0}h {1:00}m", date.Hour, date.Minute);
    }

    /// <summary>
    /// Puts the transform back at its parent's origin: no offset, no rotation, scale one.
    /// </summary>
    public static void LocalReset(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    public static bool GetActive(this GameObject gameObject)
    {
        return gameObject.activeSelf;
    }
}
