/// <summary>
/// Sizes the grid of chunks at 32 × 4 × 32 from bit counts 5, 2 and 5, giving 1 &lt;&lt; 12 = 4096
/// chunk slots plus per-axis masks and maxima.
/// </summary>
public class ChunkGrid
{
	public const int X_BITS = 5;
	public const int Y_BITS = 2;
	public const int Z_BITS = 5;

	public const int X_SIZE = 1 << X_BITS;
	public const int Y_SIZE = 1 << Y_BITS;
	public const int Z_SIZE = 1 << Z_BITS;

	public const int X_MASK = X_SIZE - 1;
	public const int Y_MASK = Y_SIZE - 1;
	public const int Z_MASK = Z_SIZE - 1;

	public const int X_MAX = X_MASK;
	public const int Y_MAX = Y_MASK;
	public const int Z_MAX = Z_MASK;

	public const int ARRAY_SIZE = 1 << ( X_BITS + Y_BITS + Z_BITS );
}
