/*
 * Calls an action on every element position of an array of any rank, passing the array and the
 * index vector. ArrayTraverse counts like an odometer with dimension 0 changing fastest, so a 2 by
 * 3 array is visited at [0,0], [1,0], [0,1], [1,1], [0,2], [1,2].
 */
using System;

namespace System.ArrayExtensions
{
    public static class ArrayExtensions
    {
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            // Without this check, an empty array would still get one call at the all-zero
            // position.
            if (array.LongLength == 0) return;
            ArrayTraverse walker = new ArrayTraverse(array);
            // The same Position array is passed on every call and changed in place, so an action
            // that keeps indices must copy them.
            do action(array, walker.Position);
            while (walker.Step());
        }
    }

    internal class ArrayTraverse
    {
        public int[] Position;
        private int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// Advances the lowest dimension that is not yet at its maximum and resets every dimension
        /// below it to zero; it returns false once all dimensions are at their maximum.
        /// </summary>
        public bool Step()
        {
            for (int i = 0; i < Position.Length; ++i)
            {
                if (Position[i] < maxLengths[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
