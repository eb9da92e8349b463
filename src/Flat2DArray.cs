/*
 * Stores a 2D grid in one serializable 1D array, with cell (x, y) at y * sizeX + x. The
 * constructors make an empty grid, copy another grid's buffer, or copy a multidimensional array
 * cell by cell. FloatFlat2DArray fixes the element type to float.
 */
using System.Text;

[System.Serializable]
// ReSharper disable once InconsistentNaming
public class Flat2DArray<T>
{
    public int sizeX, sizeY;
    public T[] buffer;

    public Flat2DArray(int _sizeX, int _sizeY)
    {
        sizeX = _sizeX;
        sizeY = _sizeY;

        buffer = new T[sizeX * sizeY];
    }

    public Flat2DArray(Flat2DArray<T> _other)
    {
        sizeX = _other.sizeX;
        sizeY = _other.sizeY;

        // Array.Clone is shallow, so reference-type elements are shared between the two grids.
        buffer = (T[]) _other.buffer.Clone();
    }

    public Flat2DArray(T[,] _other)
    {
        sizeX = _other.GetLength(0);
        sizeY = _other.GetLength(1);

        buffer = new T[sizeX * sizeY];

        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                this[x, y] = _other[x, y];
            }
        }
    }

    public T this[int keyX, int keyY]
    {
        get
        {
            // For example, with sizeX 4, cell (1, 2) is buffer[9]. x is not checked against sizeX,
            // so (4, 0) reads buffer[4], which is cell (0, 1).
            return buffer[keyY * sizeX + keyX];
        }
        set
        {
            buffer[keyY * sizeX + keyX] = value;
        }
    }

    public int GetLength(int dimension)
    {
        //If it wasn't for dim 0, it was dim 1
        if (dimension == 0)
        {
            return sizeX;
        }
        return sizeY;    
    }

    public override string ToString()
    {
        StringBuilder returnString = new StringBuilder();
        returnString.Append("[");
        // Each output line holds one x with all of its y values, and every line, including the
        // last, ends with ",\n".
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                returnString.Append(this[x, y]);

                if (y < sizeY - 1)
                {
                    returnString.Append(" , ");
                }
            }
            returnString.Append(",\n");
        }
        returnString.Append("]");
        return returnString.ToString();
    }
}

[System.Serializable]
public class FloatFlat2DArray : Flat2DArray<float>
{
    public FloatFlat2DArray(int _sizeX, int _sizeY) : base(_sizeX, _sizeY) { }

    public FloatFlat2DArray(FloatFlat2DArray _other) : base(_other) { }

    public FloatFlat2DArray(float[,] _other) : base(_other) { }
}
