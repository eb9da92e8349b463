/// <summary>
/// An integer pair, for example cluster coordinates (x, z).
/// </summary>
public struct Vector2i
{
    public int x;
    public int y;

    public Vector2i(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public override bool Equals(object other)
    {
        // Null or a boxed value of any other type is never equal.
        if (!(other is Vector2i))
            return false;
        Vector2i v = (Vector2i)other;
        return x == v.x && y == v.y;
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than XOR, so each coordinate is scaled by its own constant
        // first: (1, 0) hashes to 73856093.
        return 73856093 * x ^ 19349663 * y;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", x, y);
    }
}
