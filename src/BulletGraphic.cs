using UnityEngine;

/// <summary>
/// The visible part of a bullet, pooled by BulletGraphicsPool and attached to a BulletBody while it flies.
/// </summary>
public class BulletGraphic : MonoBehaviour
{
    public BulletGraphicType graphicType;
}
