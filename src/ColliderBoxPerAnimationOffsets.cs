using System;
using UnityEngine;

/// <summary>
/// Sizes (half extents) and offsets of a character's head and body hit boxes for one pose. Offsets
/// are local: x along the character's right, y up, z along its forward.
/// </summary>
[Serializable]
public struct ColliderBoxPerAnimationOffsets
{
    public Vector3 headSize;
    public Vector3 headOffset;
    public Vector3 bodySize;
    public Vector3 bodyOffset;
}
