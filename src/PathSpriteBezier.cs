/*
 * Approximates a cubic Bezier's length by summing chords at fixed parameter steps, then maps a 0–1
 * fraction of that length back to the curve parameter, so Point returns roughly evenly spaced
 * positions.
 */
using UnityEngine;


public class PathSpriteBezier
{
    public float length;
    
    private Vector3 a;
    private Vector3 aa;
    private Vector3 bb;
    private Vector3 cc;
    private float len;
    private float[] arcLengths;

    public PathSpriteBezier (Vector3 a, Vector3 b, Vector3 c, Vector3 d, float precision)
    {
        this.a = a;

        // These are the power-basis coefficients, so the curve is aa·t³ + bb·t² + cc·t + a, which
        // BezierPoint evaluates in Horner form.
        aa = -a + 3f * (b - c) + d;
        bb = 3f * (a + c) - 6f * b;
        cc = 3f * (b - a);

        // Precision 0.05 gives 20 steps and 21 cumulative lengths, with arcLengths[0] at the start
        // point.
        len = 1f / precision;

        arcLengths = new float[(int)len + 1];

        arcLengths[0] = 0f;

        var ox = a;
        float clen = 0f;

        for (var i = 1; i <= len; i++)
        {
            var vect = BezierPoint(i * precision);

            clen += (ox - vect).magnitude;

            arcLengths[i] = clen;

            ox = vect;
        }

        length = clen;
    }

    private float Map (float u)
    {
        var targetLength = u * arcLengths[(int)len];

        var low = 0;
        var high = (int)len;
        var index = 0;

        while (low < high)
        {
            // Binary search finds the first sample whose cumulative length reaches the target; the
            // steps below then pick the sample before it and interpolate linearly toward the next.
            index = low + ((int)((high - low) / 2f) | 0);

            if (arcLengths[index] < targetLength)
            {
                low = index + 1;
            }
            else
            {
                high = index;
            }
        }

        if (arcLengths[index] > targetLength)
        {
            index--;
        }

        if (index < 0)
            index = 0;

        var lengthBefore = arcLengths[index];

        return (index + (targetLength - lengthBefore) / (arcLengths[index + 1] - lengthBefore)) / len;
    }

    private Vector3 BezierPoint(float t)
    {
        return ((aa * t + bb) * t + cc) * t + a;
    }

    public Vector3 Point(float t)
    {
        return BezierPoint(Map(t));
    }
}
