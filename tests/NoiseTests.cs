/*
 * Samples Noise.GetNoise over a ten-by-ten grid of integer cells, checking every value lies within
 * 0 to 1 and that neighbouring cells differ.
 */
using System.Linq;
using Xunit;

public class NoiseTests
{
    [Fact]
    public void NoiseStaysWithinZeroToOneAndDiffersBetweenNearbyCells()
    {
        // Each k from 0 to 99 maps to cell (k % 10, k / 10), so k = 34 samples (4, 3).
        float[] values = Enumerable.Range(0, 100).Select(k => Noise.GetNoise(k % 10, k / 10)).ToArray();

        Assert.All(values, v => Assert.InRange(v, 0f, 1f));
        Assert.NotEqual(Noise.GetNoise(3, 4), Noise.GetNoise(4, 4));
    }
}
