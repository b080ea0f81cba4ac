using System;

/// <summary>
/// Easing curves from start to end. value runs from 0 to 1, giving start at 0 and end at 1.
/// </summary>
public static class TweenFunc
{
    /// <summary>
    /// Starts slowly and speeds up; halfway it gives a quarter of the way.
    /// </summary>
    public static float easeInQuad(float start, float end, float value)
    {
        end -= start;
        return end * value * value + start;
    }

    /// <summary>
    /// Starts slowly along a quarter sine wave.
    /// </summary>
    public static float easeInSine(float start, float end, float value)
    {
        end -= start;
        return -end * (float)Math.Cos(value * (Math.PI / 2)) + end + start;
    }

    /// <summary>
    /// Slow at both ends and fastest in the middle; halfway it gives half of the way.
    /// </summary>
    public static float easeInOutSine(float start, float end, float value)
    {
        end -= start;
        return -end * 0.5f * ((float)Math.Cos(Math.PI * value) - 1) + start;
    }
}
