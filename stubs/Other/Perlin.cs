// Stand-in for the Perlin noise helper (Keijiro-style): 1D gradient noise and its fractal sum, own code. Not the real library.

public static class Perlin
{
    /// <summary>
    /// Gradient noise in about -1..1: each integer lattice point gets a slope from a hash of
    /// the point, blended with the quintic fade; 0 at every integer.
    /// </summary>
    private static float Noise(float x)
    {
        var i = (int)System.Math.Floor(x);
        var f = x - i;
        var g0 = Gradient(i) * f;
        var g1 = Gradient(i + 1) * (f - 1f);
        var t = f * f * f * (f * (f * 6f - 15f) + 10f);
        return (g0 + (g1 - g0) * t) * 2f;
    }

    /// <summary>Fractal sum: octave layers of Noise, each at double frequency and half weight.</summary>
    public static float Fbm(float x, int octave)
    {
        var sum = 0f;
        var weight = 0.5f;
        for (var i = 0; i < octave; i++)
        {
            sum += weight * Noise(x);
            x *= 2f;
            weight *= 0.5f;
        }
        return sum;
    }

    /// <summary>A slope in -1..1 from an integer hash of the lattice point.</summary>
    private static float Gradient(int i)
    {
        unchecked
        {
            var h = (uint)i * 0x9E3779B1u;
            h ^= h >> 15;
            h *= 0x85EBCA77u;
            h ^= h >> 13;
            h *= 0xC2B2AE3Du;
            h ^= h >> 16;
            return (h & 0xFFFF) / 32767.5f - 1f;
        }
    }
}
