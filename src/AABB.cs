/*
 * Represents an axis-aligned box by its center position and half-size extents. It answers three
 * queries: whether a line segment touches the box, a random point strictly inside it, and a random
 * point outside it within a given distance. The random helpers draw each coordinate independently,
 * one axis at a time, from UnityEngine.Random.
 */
using UnityEngine;

public class AABB {
    public Vector3 position;
    public Vector3 extents;

    public AABB(Vector3 _position, Vector3 _extents) {
        position = _position;
        extents = _extents;
    }

    /// <summary>
    /// Separating-axis test: the box and segment are disjoint if their projections separate on any
    /// of six axes, first the three world axes, then the segment direction crossed with each world
    /// axis. Here center is end minus start, w2 its length, dir its unit vector and halfExtents the
    /// segment midpoint. Example: box at origin with extents (1,1,1) and segment (2,0,0) to (4,0,0)
    /// give diff (-3,0,0); since 3 &gt; 1 + 1*1, the x test returns false.
    /// </summary>
    public bool Overlaps(LineSegment line) {
        Vector3 center = line.end - line.start;
        float w2 = center.magnitude;
        float AWkiekolwiek = w2 / 2;
        Vector3 dir = center / w2;
        Vector3 halfExtents = (line.start + line.end) / 2;
        Vector3 diff = position - halfExtents;

        // Z osie globalne
        if (Mathf.Abs(diff.x) > extents.x + AWkiekolwiek * Mathf.Abs(dir.x))
            return false;

        if (Mathf.Abs(diff.y) > extents.y + AWkiekolwiek * Mathf.Abs(dir.y))
            return false;

        if (Mathf.Abs(diff.z) > extents.z + AWkiekolwiek * Mathf.Abs(dir.z))
            return false;

        // Z osie prostopadłe do ścian prostokąta
        float r = extents.y * Mathf.Abs(dir.z) + extents.z * Mathf.Abs(dir.y);
        // Each r is the box's projected radius on dir crossed with a world axis, and the left side
        // is the matching component of diff crossed with dir.
        if (Mathf.Abs(diff.y * dir.z - diff.z * dir.y) > r)
            return false;

        r = extents.x * Mathf.Abs(dir.z) + extents.z * Mathf.Abs(dir.x);
        if (Mathf.Abs(diff.z * dir.x - diff.x * dir.z) > r)
            return false;

        r = extents.x * Mathf.Abs(dir.y) + extents.y * Mathf.Abs(dir.x);
        if (Mathf.Abs(diff.x * dir.y - diff.y * dir.x) > r)
            return false;

        return true;
    }

    /// <summary>
    /// Bounds are inclusive, so a point exactly on a face counts as inside.
    /// </summary>
    bool PointIsInside(Vector3 point) {
        Vector3 diff = point - position;
        return Mathf.Abs(diff.x) <= extents.x &&
        Mathf.Abs(diff.y) <= extents.y &&
        Mathf.Abs(diff.z) <= extents.z;
    }

    public Vector3 RandomPointInsideVolume() {
        return new Vector3 (RandomPointInsideBounds(position.x - extents.x, position.x + extents.x),
        RandomPointInsideBounds(position.y - extents.y, position.y + extents.y),
        RandomPointInsideBounds(position.z - extents.z, position.z + extents.z));
    }
    float RandomPointInsideBounds (float lower, float upper) {
        float result = Random.Range(lower, upper);

        // Given that lower is not the same as upper,
        // and that result is between lower and upper,
        // result cannot be either lower or upper.
        // Making it by chance equal to them is over-complicating things tho.
        if (result <= lower || result >= upper) {
            return RandomPointInsideBounds(lower, upper);
        }

        return result;
    }

    public Vector3 RandomPointOutsideVolume(float maxDistance) {
        return new Vector3 (RandomPointOutsideBounds(position.x - extents.x, position.x + extents.x, maxDistance),
        RandomPointOutsideBounds(position.y - extents.y, position.y + extents.y, maxDistance),
        RandomPointOutsideBounds(position.z - extents.z, position.z + extents.z, maxDistance));
    }
    /// <summary>
    /// Each coordinate lands beyond the box on its axis by a nonzero offset below maxDistance: with
    /// bounds -1 and 1, offset 0.5 gives 1.5 and offset -0.3 gives -1.3. Because all three axes are
    /// pushed out, the point always lies off a corner of the box, never beside a face.
    /// </summary>
    float RandomPointOutsideBounds (float lower, float upper, float maxDistance) {
        const float epsilon = 0.0000001f;
        float result = 0;
        while (Mathf.Abs(result) < epsilon) {
            result = Random.Range(-maxDistance, maxDistance);
        }


        if (result > 0) {
            return upper + result;
        }
        else {
            return lower + result;
        }
    }

    public int CreateChecksum() {
        return position.GetHashCode() * 3 + extents.GetHashCode() * 7;
    }

    public override string ToString() {
        return string.Format ("#{0} AABB position:{1} extents:{2}", CreateChecksum(), position.ToDetailedString(), extents.ToDetailedString());
    }
}
