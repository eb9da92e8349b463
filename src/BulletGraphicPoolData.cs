using System;

/// <summary>
/// Inspector data for one kind of bullet graphic: its prefab and how many to create up front.
/// </summary>
[Serializable]
public class BulletGraphicPoolData
{
    public BulletGraphicType graphicType;
    public BulletGraphic prefab;
    public int initialAmount = 10;
}
