/// <summary>
/// Which pooled graphic a bullet shows.
/// </summary>
public enum BulletGraphicType
{
    RangeStandard = 0
}
