/*
 * Stores one chunk of the map as a flat array of 8 × 32 × 8 = 2048 DataBlock values, reached by a
 * BlockPosition, by x/y/z converted through BlockPosition.ToIndex, or by a raw index. The six
 * neighbour getters each step one cell with a ChunkBlockIndex helper. They read locally when the
 * step stays in this chunk, ask the owning MapModel when it lands in another chunk that passes
 * Check(), and otherwise return an empty block.
 */
using UnityEngine;

public class Chunk
{
	/// <summary>
	/// Bit counts set the sizes: 1 &lt;&lt; 3 = 8 cells on x and z and 1 &lt;&lt; 5 = 32 on y, and
	/// each mask and maximum is size − 1 (7 and 31).
	/// </summary>
	public const int BITS = 3;
	public const int BITS_Y = 5;

	public const int X_BITS = BITS;
	public const int Y_BITS = BITS_Y;
	public const int Z_BITS = BITS;

	public const int X_SIZE = 1 << X_BITS;
	public const int Y_SIZE = 1 << Y_BITS;
	public const int Z_SIZE = 1 << Z_BITS;

	public const int X_MASK = X_SIZE - 1;
	public const int Y_MASK = Y_SIZE - 1;
	public const int Z_MASK = Z_SIZE - 1;

	public const int X_MAX = X_MASK;
	public const int Y_MAX = Y_MASK;
	public const int Z_MAX = Z_MASK;

	public static readonly Vector3i SIZE = new Vector3i( X_SIZE, Y_SIZE, Z_SIZE );

	/// <summary>
	/// 3 + 5 + 3 = 11 bits, so 2048 cells.
	/// </summary>
	public const int ARRAY_SIZE = 1 << (X_BITS + Y_BITS + Z_BITS);
	public const int NUM_BLOCKS = ARRAY_SIZE;
	public const int CHUNK_DIMENSION = Y_SIZE;

	public readonly ChunkPosition position;
	/// <summary>
	/// This chunk's own index, compared with the chunk index each neighbour step returns to tell
	/// whether the step left this chunk.
	/// </summary>
	public readonly int index;
	public readonly ChunkRenderer chunkRenderer;
	public readonly MapModel map;

	public readonly DataBlock[] blocks = new DataBlock[ARRAY_SIZE];

	public Chunk( ChunkPosition position, MapModel map )
	{
		this.position = position;
		this.map = map;

		index = position.ToIndex();

		// Temporary maps get no renderer, so chunkRenderer stays null for them.
		if ( !map.temporary )
		{
			chunkRenderer = ChunkRenderer.CreateChunkRenderer( this, map.chunkParent );
		}
	}

	public void SetBlock( BlockPosition pos, DataBlock block )
	{
		int i = pos.ToIndex();
		blocks[i] = block;
	}

	public void SetBlock( int x, int y, int z, DataBlock block )
	{
		int i = BlockPosition.ToIndex( x, y, z );
		blocks[i] = block;
	}

	/// <summary>
	/// No range check here: an index outside 0..2047 throws IndexOutOfRangeException.
	/// </summary>
	public void SetBlock( int index, DataBlock block )
	{
		blocks[index] = block;
	}

	public DataBlock GetBlock( BlockPosition pos )
	{
		int i = pos.ToIndex();
		return blocks[i];
	}

	public DataBlock GetBlock( int x, int y, int z )
	{
		int i = BlockPosition.ToIndex( x, y, z );
		return blocks[i];
	}

	public DataBlock GetBlock( int index )
	{
		return blocks[index];
	}

	public DataBlock GetFrontBlock( int blockIndex )
	{
		// A result in another chunk is read through the map only when p.Check() passes; otherwise
		// default(DataBlock), with blockID 0, is returned, which IsEmpty reports as empty. The
		// other five getters follow this pattern with their own step.
		ChunkBlockIndex p = ChunkBlockIndex.AddZ( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}

	public DataBlock GetBackBlock( int blockIndex )
	{
		ChunkBlockIndex p = ChunkBlockIndex.SubZ( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}

	public DataBlock GetRightBlock( int blockIndex )
	{
		ChunkBlockIndex p = ChunkBlockIndex.AddX( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}

	public DataBlock GetLeftBlock( int blockIndex )
	{
		ChunkBlockIndex p = ChunkBlockIndex.SubX( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}

	public DataBlock GetTopBlock( int blockIndex )
	{
		ChunkBlockIndex p = ChunkBlockIndex.AddY( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}

	public DataBlock GetBottomBlock( int blockIndex )
	{
		ChunkBlockIndex p = ChunkBlockIndex.SubY( index, blockIndex );

		if ( p.chunk == index )
		{
			return blocks[p.block];
		}
		else if ( p.Check() )
		{
			return map.GetBlock( p );
		}
		else
		{
			return default( DataBlock );
		}
	}
}
