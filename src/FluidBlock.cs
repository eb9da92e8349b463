using System;

/// <summary>
/// Water and the like: never solid, so characters pass through and rays only stop on it when
/// asked to pick fluids.
/// </summary>
[Serializable]
public class FluidBlock : Block
{
    public override bool IsSolid()
    {
        return false;
    }
}
