/*
 * Pairs a block with a weight from 0 to 10; Compare orders such pairs by ascending probability.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public struct RandomBlock
{
	public Block block;

	[Range(0f, 10f)]
	public float probability;

	public static int Compare(RandomBlock a, RandomBlock b)
	{
		return Comparer<float>.Default.Compare(a.probability, b.probability);
	}
}
