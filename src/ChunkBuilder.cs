/*
 * Fills a ChunkMeshBuilder by letting each non-empty block of a chunk build its own geometry.
 */
using UnityEngine;

public static class ChunkBuilder
{
	static readonly ChunkMeshBuilder builder = new ChunkMeshBuilder();

	/// <summary>
	/// Hands back one shared static builder, which the next call clears.
	/// </summary>
	public static ChunkMeshBuilder BuildChunk( Chunk chunk )
	{
		BuildChunk( builder, chunk );

		return builder;
	}

	public static void BuildChunk( ChunkMeshBuilder builder, Chunk chunk )
	{
		builder.Clear();
		builder.chunk = chunk;

		DataBlock[] blocks = chunk.blocks;

		int count = 0;

		// count matches the array index only if storage puts y fastest, then x, then z.
		for ( sbyte z = 0; z <= Chunk.Z_MAX; z++ )
			for ( sbyte x = 0; x <= Chunk.X_MAX; x++ )
				for ( sbyte y = 0; y <= Chunk.Y_MAX; y++ )
				{
					DataBlock block = blocks[count];

					if ( !block.IsEmpty() )
					{
						BlockPosition pos;

						pos.x = x;
						pos.y = y;
						pos.z = z;

						block.block.Build( builder, block, pos, count );
					}
					count++;
				}
	
	}
}
