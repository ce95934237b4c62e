using UnityEngine;

public static class Noise
{
    /// <summary>
    /// Mathf.PerlinNoise returns roughly 0 to 1, sampled here at unscaled grid coordinates.
    /// </summary>
    public static float GetNoise(int x, int y) => Mathf.PerlinNoise(x, y);
}
