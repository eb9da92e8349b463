/*
 * Builds a shuffled permutation table once, from a fixed seed, in the constructor. Noise01 then
 * sums octaves of Noise, divides by the summed amplitudes and maps the result to an integer from 0
 * to max. Noise hashes the four lattice corners around a point through that table, dots each
 * corner's gradient with the offset to the point, and blends the four values along a fade curve.
 */
using System;

/// <summary>
/// 2D gradient (Perlin) noise over a fixed permutation table, summed over octaves that double
/// the frequency and halve the amplitude. The same input always gives the same value.
/// </summary>
public class FastPerlinNoise2D
{
    readonly float frequency;
    readonly int octaves;
    /// <summary>
    /// The 256 shuffled values are stored twice, so permutation[xi + 1] + yi + 1 can reach 511
    /// without wrapping.
    /// </summary>
    readonly int[] permutation = new int[512];

    static readonly float[] gradientX = { 1f, -1f, 1f, -1f, 1f, -1f, 0f, 0f };
    static readonly float[] gradientY = { 1f, 1f, -1f, -1f, 0f, 0f, 1f, -1f };

    public FastPerlinNoise2D(float frequency, int octaves)
    {
        this.frequency = frequency;
        this.octaves = octaves;

        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = i;
        }
        // Seed 0 with a Fisher–Yates shuffle gives every instance the same table.
        Random random = new Random(0);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i];
            p[i] = p[j];
            p[j] = t;
        }
        for (int i = 0; i < 512; i++)
        {
            permutation[i] = p[i & 255];
        }
    }

    /// <summary>
    /// The noise at (x, y) scaled from 0..1 to an integer in 0..max.
    /// </summary>
    public int Noise01(float x, float y, int max)
    {
        float sum = 0f;
        float amplitude = 1f;
        float total = 0f;
        float f = frequency;
        for (int i = 0; i < octaves; i++)
        {
            sum += Noise(x * f, y * f) * amplitude;
            total += amplitude;
            amplitude *= 0.5f;
            f *= 2f;
        }
        // Dividing by total keeps the sum within the single-octave range, and the + 1 and * 0.5
        // move it to 0..1.
        float value = (sum / total + 1f) * 0.5f;
        // For example, value 0.5 with max 10 gives (int)5.5 = 5. Value 1 would give 11, which the
        // clamp cuts back to max.
        int result = (int)(value * (max + 1));
        return result < 0 ? 0 : (result > max ? max : result);
    }

    /// <summary>
    /// Single-octave noise in -1..1.
    /// </summary>
    float Noise(float x, float y)
    {
        int x0 = (int)Math.Floor(x);
        int y0 = (int)Math.Floor(y);
        float fx = x - x0;
        float fy = y - y0;
        // The & 255 also wraps negative cells, for example -1 & 255 = 255.
        int xi = x0 & 255;
        int yi = y0 & 255;

        float n00 = Gradient(permutation[permutation[xi] + yi], fx, fy);
        float n10 = Gradient(permutation[permutation[xi + 1] + yi], fx - 1f, fy);
        float n01 = Gradient(permutation[permutation[xi] + yi + 1], fx, fy - 1f);
        float n11 = Gradient(permutation[permutation[xi + 1] + yi + 1], fx - 1f, fy - 1f);

        float u = Fade(fx);
        float v = Fade(fy);
        float nx0 = n00 + u * (n10 - n00);
        float nx1 = n01 + u * (n11 - n01);
        return nx0 + v * (nx1 - nx0);
    }

    static float Gradient(int hash, float x, float y)
    {
        // The low three bits pick one of the eight gradient directions.
        int h = hash & 7;
        return gradientX[h] * x + gradientY[h] * y;
    }

    static float Fade(float t)
    {
        // This is 6t^5 - 15t^4 + 10t^3. Its slope is zero at t = 0 and t = 1, so values join
        // smoothly across cell edges.
        return t * t * t * (t * (t * 6f - 15f) + 10f);
    }
}
