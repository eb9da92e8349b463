/// <summary>
/// Holds a chunk's light bytes: 4096 / 2 = 2048, one per block index.
/// </summary>
public class LightChunk
{
	public readonly byte[] lights = new byte[ChunkGrid.ARRAY_SIZE / 2];

	public LightChunk()
	{
	}
}
