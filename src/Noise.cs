using UnityEngine;

public static class Noise
{
    /// <summary>
    /// Mathf.PerlinNoise returns roughly 0 to 1. It takes the same value at every integer point,
    /// so the grid coordinates are scaled down for neighbouring cells to sample different points.
    /// </summary>
    public static float GetNoise(int x, int y) => Mathf.PerlinNoise(x * 0.1f, y * 0.1f);
}
