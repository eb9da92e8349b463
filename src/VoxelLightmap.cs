/*
 * Keeps one light level per block for the whole chunk grid, allocating a LightChunk for a chunk
 * only on first write. SetMaxLight and RemoveLight apply one step of a change. They report through
 * their return value whether the stored level changed, pass the resulting level back through ref,
 * and mark the map chunk dirty on change. SetLight and Clear write without marking, and reads of
 * unallocated chunks or positions failing WorldPosition.Check return 0.
 */
using UnityEngine;

public class VoxelLightmap
{
	readonly Map map;
	readonly LightChunk[] chunks = new LightChunk[ChunkGrid.ARRAY_SIZE];

	public VoxelLightmap( Map map )
	{
		this.map = map;
	}

	public bool SetMaxLight( ChunkBlockIndex index, ref byte light )
	{
		// check if its is a transparent block
		DataBlock data = map.GetBlock( index );

		// The block's opacity is subtracted: light 10 through opacity 1 gives 9, and a result of 0
		// or less returns false with light unchanged.
		int lightValue = light - data.GetOpaque();

		if ( lightValue <= 0 )
			return false;

		light = (byte)lightValue;

		// check its light and assign if biggest
		LightChunk lightChunk = GetChunkInstance( index.chunk );

		// GetChunkInstance above allocates the chunk even when the level ends up not raised.
		byte blockLight = lightChunk.lights[index.block];

		if ( light > blockLight )
		{
			lightChunk.lights[index.block] = light;

			MapUtils.MarkChunkAsDirtyLight( map, index.chunk );

			return true;
		}
		return false;
	}

	public bool RemoveLight( ChunkBlockIndex index, ref byte light )
	{
		LightChunk lightChunk = chunks[index.chunk];
		int blockLight = 0;

		if ( lightChunk != null )
			blockLight = lightChunk.lights[index.block];

		// Only a nonzero level below the incoming one is cleared. Stored 4 with light 6 is
		// cleared, light becomes 4 and the call returns true; stored 7 with light 6 is kept and
		// light becomes 7.
		if ( blockLight != 0 && blockLight < light )
		{
			lightChunk.lights[index.block] = 0;

			light = (byte)blockLight;

			MapUtils.MarkChunkAsDirtyLight( map, index.chunk );

			return true;
		}

		light = (byte)blockLight;

		return false;
	}

	public int Clear( int x, int y, int z )
	{
		if ( WorldPosition.Check( x, y, z ) )
		{
			ChunkBlockIndex index = WorldPosition.ToChunkAndBlockIndex( x, y, z );

			LightChunk chunk = chunks[index.chunk];

			if ( chunk != null )
			{
				int light = chunk.lights[index.block];

				chunk.lights[index.block] = 0;

				return light;
			}
		}

		return 0;
	}

	public void SetLight( Vector3i pos, byte light )
	{
		SetLight(WorldPosition.ToChunkAndBlockIndex( pos ), light );
	}

	public void SetLight( int x, int y, int z, byte light )
	{
		SetLight(WorldPosition.ToChunkAndBlockIndex( x, y, z ), light );
	}

	public void SetLight( ChunkBlockIndex index, byte light )
	{
		LightChunk chunk = GetChunkInstance( index.chunk );

		chunk.lights[index.block] = light;
	}

	public int GetLight( Vector3i pos )
	{
		return GetLight( pos.x, pos.y, pos.z );
	}
	public int GetLight( int x, int y, int z )
	{
		if ( WorldPosition.Check( x, y, z ) )
		{
			ChunkBlockIndex index = WorldPosition.ToChunkAndBlockIndex( x, y, z );

			return GetLight( index );
		}
		return 0;
	}

	public int GetLight( ChunkBlockIndex index )
	{
		if (index.chunk >= 0 )
		{
			LightChunk chunk = chunks[index.chunk];

			if ( chunk != null )
			{
				return chunk.lights[index.block];
			}
		}
		return 0;
	}

	LightChunk GetChunkInstance( int index )
	{
		LightChunk chunk = chunks[index];

		if (chunk == null)
		{
			return chunks[index] = new LightChunk();
		}
		return chunk;
	}
}
