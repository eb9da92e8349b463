using UnityEngine;

public class StairIntersection
{
	/**
	 * Computes the first intersection between a scene ray and a block box
	 */
	public static float StairRayIntersection(Vector3i pos, BlockDirection dir, Ray ray)
	{
		// The stair is tested as two boxes, each placed at pos and turned to face dir.
		var box1 = Box.TransformBox(StairCollision.box1, pos, dir);
		var box2 = Box.TransformBox(StairCollision.box2, pos, dir);

		float r1 = BoxIntersection.BoxRayIntersection(box1, ray);

		// The first box's result is passed into the second test, so the two boxes are checked as
		// one shape.
		return BoxIntersection.BoxRayIntersection(box2, ray, r1);
	}
}
