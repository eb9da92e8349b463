/*
 * Pairs a Vector3 with an isNull flag set by the caller.
 */
using UnityEngine;

public class VectorAvaliable
{
    public Vector3 vector3;
    public bool isNull;
    public VectorAvaliable(Vector3 _vector3,bool _isNull)
    {
        vector3 = _vector3;
        isNull = _isNull;
    }
}
