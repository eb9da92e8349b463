/*
 * Unity component that fronts a MapModel: every block and chunk getter or setter forwards to
 * model, and Awake registers the component as ServiceLocator.map. Create builds a GameObject
 * carrying the map manager, the map and three lightmap components. It gives the map a
 * non-temporary model parented to that transform, then runs both Awake methods directly. Two
 * static flags, shared by all Map instances, record whether lights and light recalculation are
 * allowed.
 */
using UnityEngine;

[AddComponentMenu("VoxelEngine/Map")]
public class Map : MonoBehaviour
{
	[HideInInspector]
	public Cluster[,] clusters;

	[HideInInspector]
	public BorderSet[,] westEastBorders;
	[HideInInspector]
	public BorderSet[,] southNorthBorders;

	public bool isBuilt = false;

	public MapModel model { get; private set; }

	/// <summary>
	/// Throws NullReferenceException while model is still unset, before Awake or Create.
	/// </summary>
	public Chunk[] chunks { get { return model.chunks; } }

	/// <summary>
	/// Static, so a value set through one map stays in force for maps created later.
	/// </summary>
	static bool allowLights = true;
	static bool allowLightsRecalculate = true;
	public void AllowLights( bool _allowLights )
	{
		if ( _allowLights != allowLights )
		{
			allowLights = _allowLights;
		}
	}

	public void AllowRecalculateLights( bool _allowLightsRecalculate )
	{
		if ( _allowLightsRecalculate != allowLightsRecalculate )
		{
			allowLightsRecalculate = _allowLightsRecalculate;
		}
	}

	public bool MustAllowLights()
	{
		return allowLights;
	}

	public bool MustAllowLightsRecalculate()
	{
		return allowLightsRecalculate;
	}

	public static Map Create()
	{
		GameObject map = new GameObject( "Map", typeof( MapManager ), typeof( Map ), typeof( DirectSunLightmap ), typeof( SunLightmap ), typeof( GlowLightmap ) );

		Map map_map = map.GetComponent<Map>();

		// The model is set before the direct Awake call so that Awake finds it non-null and only
		// registers the map.
		map_map.model = new MapModel();
		map_map.model.temporary = false;

		map_map.model.chunkParent = map.transform;

		map_map.Awake();

		map.GetComponent<MapManager>().Awake();

		return map_map;
	}

	public void Awake()
	{
		// A map added without Create builds its own non-temporary model here, and this transform
		// becomes the chunkParent passed to each chunk's renderer.
		if ( model == null )
		{
			model = new MapModel();
			model.temporary = false;

			model.chunkParent = transform;
		}

		ServiceLocator.map = this;
	}

	void Destroy()
	{
		ServiceLocator.map = null;
	}

	public void SetBlock( Vector3i pos, Block block )
	{
		model.SetBlock( pos, block );
	}

	public void SetBlock( int x, int y, int z, Block block )
	{
		model.SetBlock( x, y, z, block );
	}

	public void SetBlock( Vector3i pos, DataBlock block )
	{
		model.SetBlock( pos, block );
	}

	public void SetBlock( int x, int y, int z, DataBlock block )
	{
		model.SetBlock( x, y, z, block );
	}


	public void SetBlock( ChunkBlockIndex index, DataBlock block )
	{
		model.SetBlock( index, block );
	}

	public DataBlock GetBlock( BlockPosition pos )
	{
		return model.GetBlock( pos.x, pos.y, pos.z );
	}

	public DataBlock GetBlock( Vector3i pos )
	{
		return model.GetBlock( pos.x, pos.y, pos.z );
	}

	public DataBlock GetBlock( int x, int y, int z )
	{
		return model.GetBlock( x, y, z );
	}

	public DataBlock GetBlock( ChunkBlockIndex index )
	{
		return model.GetBlock( index );
	}

	public DataBlock GetBlock( int chunkIndex, int blockIndex )
	{
		return model.GetBlock( chunkIndex, blockIndex );
	}

	public Chunk GetChunkInstance( int cx, int cy, int cz )
	{
		return model.GetChunkInstance( cx, cy, cz );
	}

	public Chunk GetChunkInstance( ChunkPosition pos )
	{
		return model.GetChunkInstance( pos );
	}

	public Chunk GetChunkInstance( int chunkIndex )
	{
		return model.GetChunkInstance( chunkIndex );
	}

	public Chunk GetChunk( ChunkPosition pos )
	{
		return model.GetChunk( pos );
	}

	public Chunk GetChunk( int x, int y, int z )
	{
		return model.GetChunk( x, y, z );
	}

	public Chunk GetChunk( int chunkIndex )
	{
		return model.GetChunk( chunkIndex );
	}

	public Vector3i MaxChunkExtent()
	{
		return model.MaxChunkExtent();
	}
}
