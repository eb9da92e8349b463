/// <summary>
/// Bit-shift constants for power-of-two sizes.
/// </summary>
public static class MathUtil
{
    /// <summary>
    /// Shifting left by 5 multiplies by 32 (a chunk's height).
    /// </summary>
    public const int SHIFT_ON_32 = 5;
}
