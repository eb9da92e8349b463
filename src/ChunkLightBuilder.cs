/*
 * Computes per-vertex light colours for a chunk mesh, one BlockTopology entry at a time, with sun
 * light in red and glow light in green. Loose vertices and models get one flat colour for all
 * their vertices. Cube faces get four corner colours blended from a 3×3 grid of samples, whose
 * offsets are precomputed per side in points. BuildLight reads the SunLightmap and GlowLightmap
 * instances; BuildLightLow reads only the sun's low value and uses fixed colours for vertices and
 * models. The caller's vertexCount must equal the number of colours written.
 */
using UnityEngine;

public static class ChunkLightBuilder
{
	/// <summary>
	/// Floor for every sampled light channel, so unlit places stay at 85 of 255 rather than 0.
	/// </summary>
	private const int MINIMUM_LIGHT_VALUE = 85;

	/// <summary>
	/// Indexed by (int)side, so the order here must match CubeSide's numeric values.
	/// </summary>
	static readonly Vector3i[][] points = new Vector3i[][]
	{
		CreateFacePoints( CubeSide.Front ),
		CreateFacePoints( CubeSide.Back ),
		CreateFacePoints( CubeSide.Right ),
		CreateFacePoints( CubeSide.Left ),
		CreateFacePoints( CubeSide.Top ),
		CreateFacePoints( CubeSide.Bottom )
	};

	static Vector3i[] CreateFacePoints( CubeSide side )
	{
		// Nine offsets one step along +z, row by row: indices 1, 3, 5 and 7 are edge neighbours, 4
		// is straight ahead, and 0, 2, 6 and 8 are diagonals. Each is then passed through
		// BuildUtils.TransformVector for the side.
		Vector3i[] facePoints = new Vector3i[]
		{
			new Vector3i( 1, -1, 1),
			new Vector3i( 1, 0, 1),
			new Vector3i( 1, 1, 1),

			new Vector3i( 0, -1, 1),
			new Vector3i( 0, 0, 1),
			new Vector3i( 0, 1, 1),

			new Vector3i( -1, -1, 1),
			new Vector3i( -1, 0, 1),
			new Vector3i( -1, 1, 1)
		};

		for ( int i = 0; i < facePoints.Length; i++ )
			facePoints[i] = BuildUtils.TransformVector( side, facePoints[i] );

		return facePoints;
	}

	public static Color32[] BuildLight( BlockTopology[] topology, int vertexCount, Chunk chunk )
	{
		Map map = ServiceLocator.map;
		SunLightmap sun = SunLightmap.instance;
		GlowLightmap glow = GlowLightmap.instance;

		Color32[] colors = new Color32[vertexCount];
		int index = 0;

		foreach ( BlockTopology bt in topology )
		{
			Vector3i worldPos = WorldPosition.ToWorldPosition( chunk.position, bt.pos );

			if ( bt.type == BlockTopologyType.Vertex || bt.type == BlockTopologyType.Model )
			{
				Color32 light = GetLightColor( sun, glow, worldPos );

				for ( int i = 0; i < bt.vertexCount; i++ )
					colors[index++] = light;

				continue;
			}
			
			// Any other type is cast straight to CubeSide, so face types must share CubeSide's
			// numbering; each face writes exactly four colours whatever bt.vertexCount says.
			CubeSide side = (CubeSide)bt.type;

			BuildFaceLight( colors, ref index, side, worldPos, map, sun, glow );
		}


		return colors;
	}

	public static Color32[] BuildLightLow( BlockTopology[] topology, int vertexCount, Chunk chunk )
	{
		Map map = ServiceLocator.map;
		SunLightmap sun = SunLightmap.instance;

		Color32[] colors = new Color32[vertexCount];
		int index = 0;

		foreach ( BlockTopology bt in topology )
		{
			if ( bt.type == BlockTopologyType.Vertex || bt.type == BlockTopologyType.Model )
			{
				// With no lightmap read, transparent blocks get 127 in both channels and all
				// others get 85.
				Color32 light = GetColorWithoutLight( map.GetBlock( WorldPosition.ToWorldPosition( chunk.position, bt.pos ) ).IsAlpha() );

				for ( int i = 0; i < bt.vertexCount; i++ )
					colors[index++] = light;

				continue;
			}

			Vector3i worldPos = WorldPosition.ToWorldPosition( chunk.position, bt.pos );
			CubeSide side = (CubeSide)bt.type;

			BuildFaceLightLow( colors, ref index, side, worldPos, map, sun );
		}

		return colors;
	}

	static void BuildFaceLight( Color32[] colors, ref int index, CubeSide side, Vector3i pos, Map map, SunLightmap sun, GlowLightmap glow )
	{
		var facePoints = points[(int)side];

		DataBlock faceBlockBack = map.GetBlock( pos + facePoints[1] );
		DataBlock faceBlockLeft = map.GetBlock( pos + facePoints[3] );
		DataBlock faceBlockRight = map.GetBlock( pos + facePoints[5] );
		DataBlock faceBlockFront = map.GetBlock( pos + facePoints[7] );

		Color32 topLeft = GetLightColor( sun, glow, pos + facePoints[0] );
		Color32 top = GetLightColor( sun, glow, pos + facePoints[1] );
		Color32 topRight = GetLightColor( sun, glow, pos + facePoints[2] );
		Color32 left = GetLightColor( sun, glow, pos + facePoints[3] );
		Color32 center = GetLightColor( sun, glow, pos + facePoints[4] );
		Color32 right = GetLightColor( sun, glow, pos + facePoints[5] );
		Color32 bottomLeft = GetLightColor( sun, glow, pos + facePoints[6] );
		Color32 bottom = GetLightColor( sun, glow, pos + facePoints[7] );
		Color32 bottomRight = GetLightColor( sun, glow, pos + facePoints[8] );

		// For each corner, the diagonal sample joins the average only if one of the two edge
		// blocks beside that corner is transparent; if both are opaque, three samples are used.
		// Corners are written as top-left, top-right, bottom-right, bottom-left of the sample
		// grid.
		if ( faceBlockLeft.IsAlpha() || faceBlockBack.IsAlpha() )
			colors[index++] = Average( topLeft, top, left, center );
		else
			colors[index++] = Average( top, left, center );

		if ( faceBlockBack.IsAlpha() || faceBlockRight.IsAlpha() )
			colors[index++] = Average( top, topRight, center, right );
		else
			colors[index++] = Average( top, center, right );

		if ( faceBlockRight.IsAlpha() || faceBlockFront.IsAlpha() )
			colors[index++] = Average( center, right, bottom, bottomRight );
		else
			colors[index++] = Average( center, right, bottom );

		if ( faceBlockFront.IsAlpha() || faceBlockLeft.IsAlpha() )
			colors[index++] = Average( left, center, bottom, bottomLeft );
		else
			colors[index++] = Average( left, center, bottom );
	}

	static void BuildFaceLightLow( Color32[] colors, ref int index, CubeSide side, Vector3i pos, Map map, SunLightmap sun )
	{
		var facePoints = points[(int)side];

		Color32 top = GetLightColorLow( sun, pos + facePoints[1] );
		Color32 left = GetLightColorLow( sun, pos + facePoints[3] );
		Color32 center = GetLightColorLow( sun, pos + facePoints[4] );
		Color32 right = GetLightColorLow( sun, pos + facePoints[5] );
		Color32 bottom = GetLightColorLow( sun, pos + facePoints[7] );

		colors[index++] = Average( top, left, center );
		colors[index++] = Average( top, center, right );
		colors[index++] = Average( center, right, bottom );
		colors[index++] = Average( left, center, bottom );
	}

	static Color32 GetLightColor( SunLightmap sun, GlowLightmap glow, Vector3i pos )
	{
		// If either lightmap instance is missing, the unlit 85/85 colour is returned.
		if ( sun == null || glow == null )
			return GetColorWithoutLight( false );

		int lSun = sun.GetLight( pos );
		int lGlow = glow.GetLight( pos );

		// 10 aparentemente eh o valor maximo de luz.
		// queremos entao ir de 0..255
		byte byteLSun = (byte)( lSun * byte.MaxValue / (byte)10 );
		// Both channels scale levels 0..10 onto 0..255 in int arithmetic: level 5 gives 1275 / 10
		// = 127, and level 3 gives 76, which is raised to 85.
		byte byteLGlow = (byte)( lGlow * byte.MaxValue / (byte)10 );

		if ( byteLSun < MINIMUM_LIGHT_VALUE )
			byteLSun = MINIMUM_LIGHT_VALUE;

		if ( byteLGlow < MINIMUM_LIGHT_VALUE )
			byteLGlow = MINIMUM_LIGHT_VALUE;

		return new Color32(byteLSun, byteLGlow, 0, 0 );
	}

	static Color32 GetLightColorLow( SunLightmap sun, Vector3i pos )
	{
		if ( sun == null )
			return GetColorWithoutLight( false );

		byte light = (byte)( sun.GetLightLow( pos.x, pos.y, pos.z ) * byte.MaxValue / (byte)10 );

		if ( light < MINIMUM_LIGHT_VALUE )
			light = MINIMUM_LIGHT_VALUE;

		// Green is fixed at the minimum because this path reads no glow.
		return new Color32( light, MINIMUM_LIGHT_VALUE, 0, 0 );
	}

	static Color32 GetColorWithoutLight( bool isAlpha )
	{
		if ( isAlpha )
		{
			const byte alphaLightValue = byte.MaxValue / 2;

			return new Color32( alphaLightValue, alphaLightValue, 0, 0 );
		}
		return new Color32( MINIMUM_LIGHT_VALUE, MINIMUM_LIGHT_VALUE, 0, 0 );
	}

	static Color32 Average( Color32 c0, Color32 c1, Color32 c2, Color32 c3 )
	{
		// Shifting by 2 divides by four: 200, 200, 100, 100 give 600 >> 2 = 150. Blue is 0 and
		// alpha is 255.
		int r = ( c0.r + c1.r + c2.r + c3.r ) >> 2;
		int g = ( c0.g + c1.g + c2.g + c3.g ) >> 2;

		return new Color32( (byte)r, (byte)g, 0, byte.MaxValue );
	}

	static Color32 Average( Color32 c0, Color32 c1, Color32 c2 )
	{
		// Integer division truncates: 100, 100, 101 give 301 / 3 = 100.
		int r = ( ( c0.r + c1.r + c2.r ) / 3 );
		int g = ( ( c0.g + c1.g + c2.g ) / 3 );

		return new Color32( (byte)r, (byte)g, 0, byte.MaxValue );
	}
}
