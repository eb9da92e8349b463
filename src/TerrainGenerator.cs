/*
 * Shapes Perlin noise through an inspector curve. Awake pre-samples the curve into a 1024-entry
 * table clamped to 0 to 1, and lookups read that table.
 */
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
	[SerializeField]
	private AnimationCurve curve;

	public readonly FastPerlinNoise2D noise = new FastPerlinNoise2D(0.05f, 5);

	readonly float[] curveTable = new float[1024];

	void Awake()
	{
		for (int i = 0; i < curveTable.Length; i++)
		{
			float l = curve.Evaluate(i / (float)curveTable.Length);
			curveTable[i] = Mathf.Clamp01(l);
		}
	}

	/**
	 * @return noise in [0..1] range 
	 */
	public float GetNoise(float x, float z)
	{
		int i = noise.Noise01(x, z, curveTable.Length - 1);
		return curveTable[i];
	}

	public int GetNoise(float x, float z, int max)
	{
		int i = noise.Noise01(x, z, curveTable.Length - 1);
		float l = curveTable[i];
		// For example, a table value of 0.5 with max 64 gives 32.
		return Mathf.Clamp((int)(l * max), 0, max);
	}
}
