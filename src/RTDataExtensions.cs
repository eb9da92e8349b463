/*
 * Adds Vector2, Vector3 and Vector4 support to GameSparks real-time data by converting to and from
 * RTVector at a numeric index. Setters return the same RTData, so calls can be chained. Getters
 * return null when no vector is stored at the index, or when the stored vector lacks the highest
 * component the requested type needs.
 */
using GameSparks.RT;
using UnityEngine;

public static class RTDataExtensions
{
    public static RTData SetVector2(this RTData data, uint index, Vector2 vector2)
    {
        data.SetRTVector(index, new RTVector(vector2.x, vector2.y));
        return data;
    }

    /// <summary>
    /// Reads only x and y, so a vector stored with three or four components still yields a Vector2.
    /// </summary>
    public static Vector2? GetVector2(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            var vector = data.GetRTVector(index).Value;
            return new Vector2(vector.x.Value, vector.y.Value);
        }
        return null;
    }
    
    
    public static RTData SetVector3(this RTData data, uint index, Vector3 vector3)
    {
        data.SetRTVector(index, new RTVector(vector3.x, vector3.y, vector3.z));
        return data;
    }

    public static Vector3? GetVector3(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            var vector = data.GetRTVector(index).Value;
            // A vector stored through SetVector2 has no z, so this returns null rather than a
            // Vector3.
            return vector.z == null ? (Vector3?) null : new Vector3(vector.x.Value, vector.y.Value, vector.z.Value);
        }
        return null;
    }
    
 
    public static RTData SetVector4(this RTData data, uint index, Vector4 vector4)
    {
        data.SetRTVector(index, new RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
        return data;
    }

    public static Vector4? GetVector4(this RTData data, uint index)
    {
        if (data.GetRTVector(index).HasValue)
        {
            var vector = data.GetRTVector(index).Value;
            // Only w is checked, since a stored w implies a vector written with all four
            // components.
            return vector.w == null ? (Vector4?) null : new Vector4(vector.x.Value, vector.y.Value, vector.z.Value, vector.w.Value);
        }
        return null;
    }
}
