/*
 * Walks the voxel grid cell by cell along a ray and returns the first block the ray actually
 * intersects within the given distance, or an empty block. The five-argument overload reports the
 * hit cell and the last cell visited before it, and it also picks non-solid blocks. The ref
 * overload reports the hit distance and skips non-solid blocks.
 */
using System;
using UnityEngine;

/**
 * Raycasts the map (dda algorithm)
 */
public static class MapRayIntersection
{
	/**
	 * Raycasts the map (dda algorithm)
	 */
	public static DataBlock Raycast(MapModel map, Ray ray, float distance, out Vector3i pos, out Vector3i prevPos, bool pickFluid = false)
	{
		return Raycast(map, ray, ref distance, out pos, out prevPos, pickFluid, true);
	}

	/**
	 * Raycasts the map (dda algorithm)
	 */
	public static DataBlock Raycast(MapModel map, Ray ray, ref float distance)
	{
		Vector3i pos;
		Vector3i prevPos;
		return Raycast(map, ray, ref distance, out pos, out prevPos, false, false);
	}

	/**
	 * Raycasts the map (dda algorithm)
	 */
	static DataBlock Raycast(MapModel map, Ray ray, ref float distance, out Vector3i pos, out Vector3i prevPos,
		bool pickFluid, bool pickNotSolid)
	{
		Vector3 origin = ray.origin;
		Vector3 dir = ray.direction;

		pos = prevPos = Vector3i.Floor(origin);

		// Grid traversal, algorithm A2

		Vector3 ps01 = Div((Vector3)pos - origin + (Vector3)Sign01(dir), dir);

		// ps01 holds, per axis, the ray parameter t where the ray reaches the next cell boundary,
		// and delta holds the t needed to cross one whole cell. A zero direction component yields
		// infinity, so that axis is never stepped. For example, origin x 0.5 with direction x 1
		// gives ps01.x values of 0.5, then 1.5, then 2.5.
		Vector3 delta = Vector3.Scale(Vector3.one, Div(Vector3.one, Abs(dir)));

		var step = Sign(dir);

		float maxt = distance;
		// distance becomes the t of the last boundary crossed; on a miss it ends at or beyond
		// maxt.
		distance = -1f;

		while (distance < maxt)
		{
			var block = map.GetBlock(pos);
			if (!block.IsEmpty())
			{
				if (block.IsFluid())
				{
					if (pickFluid)
					{
						distance = BlockIntersection.BlockRayIntersection(block, pos, ray, distance);

						if (distance > 0f)
						{
							return block;
						}
					}
				}
				else if (pickNotSolid || block.IsSolid())
				{
					distance = BlockIntersection.BlockRayIntersection(block, pos, ray, distance);

					if (distance > 0f)
					{
						return block;
					}
				}
			}

			prevPos = pos;

			distance = Min(ps01);

			// On equal crossings x is stepped first, then y.
			if (distance == ps01.x)
			{
				ps01.x += delta.x;
				pos.x += step.x;
			}
			else if (distance == ps01.y)
			{
				ps01.y += delta.y;
				pos.y += step.y;
			}
			else
			{
				ps01.z += delta.z;
				pos.z += step.z;
			}
		}

		return new DataBlock();
	}

	static Vector3 Div(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
	}

	static Vector3i Sign(Vector3 v)
	{
		Vector3i r;
		r.x = v.x < 0f ? -1 : 1;
		r.y = v.y < 0f ? -1 : 1;
		r.z = v.z < 0f ? -1 : 1;
		return r;
	}

	static Vector3i Sign01(Vector3 v)
	{
		Vector3i r;
		r.x = v.x < 0f ? 0 : 1;
		r.y = v.y < 0f ? 0 : 1;
		r.z = v.z < 0f ? 0 : 1;
		return r;
	}

	static Vector3 Abs(Vector3 v)
	{
		v.x = Math.Abs(v.x);
		v.y = Math.Abs(v.y);
		v.z = Math.Abs(v.z);
		return v;
	}

	static float Min(Vector3 v)
	{
		float r = v.x < v.y ? v.x : v.y;
		return r < v.z ? r : v.z;
	}
}
