/*
 * Picks one, two or three split indices along a border of a given length, using more splits for
 * longer borders.
 */
using UnityEngine;

public class BorderSplitter
{
	public BorderSplitter()
	{
	}

    public static int[] GetSplitPoints(int length)
    {
        // Lengths under 6 get one split at the middle: length 5 gives (5-1)/2 = 2. Length 6 gives
        // two splits at 1 and 4, and lengths of 11 or more get three.
        if (length < 6) return OneSplit(length);
        if (length < 11) return TwoSplits(length);
        return ThreeSplits(length);
    }

    static int[] OneSplit(int length)
    {
        return new int[]
        {
            (length - 1)/2
        };
    }

    static int[] TwoSplits(int length)
    {
        float percentage = .21f;

        return new int[]
        {
            Mathf.RoundToInt((length - 1) * percentage),
            Mathf.RoundToInt((length - 1) * (1-percentage))
        };
    }

    static int[] ThreeSplits(int length)
    {
        float percentage = .12f;

        return new int[]
        {
            Mathf.RoundToInt((length - 1) * percentage),
                (length - 1)/2,
            Mathf.RoundToInt((length - 1) * (1-percentage))
        };
    }
}
