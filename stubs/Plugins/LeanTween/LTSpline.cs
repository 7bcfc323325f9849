// Replacement for LeanTween's LTSpline (Dented Pixel): a Catmull-Rom spline through pts[1]..pts[n-2] (the first
// and last points are control points), walked at an even speed by measuring its length.
using UnityEngine;

public class LTSpline
{
    private const int SubdivisionsPerSection = 20;

    public Vector3[] pts;

    public float distance;

    private readonly Vector3[] samples;

    private readonly float[] sampleDistances;

    public LTSpline(params Vector3[] pts)
    {
        this.pts = new Vector3[pts.Length];
        System.Array.Copy(pts, this.pts, pts.Length);

        int sections = Mathf.Max(1, this.pts.Length - 3);
        int count = sections * SubdivisionsPerSection + 1;
        samples = new Vector3[count];
        sampleDistances = new float[count];
        for (int i = 0; i < count; i++)
        {
            samples[i] = interp((float)i / (count - 1));
            if (i > 0)
            {
                distance += Vector3.Distance(samples[i - 1], samples[i]);
            }
            sampleDistances[i] = distance;
        }
    }

    // The point reached after the given ratio (0..1) of the spline's length.
    public Vector3 point(float ratio)
    {
        ratio = Mathf.Clamp01(ratio);
        if (distance <= 0f)
        {
            return samples[0];
        }

        float target = ratio * distance;
        for (int i = 1; i < samples.Length; i++)
        {
            if (sampleDistances[i] >= target)
            {
                float segment = sampleDistances[i] - sampleDistances[i - 1];
                float t = segment > 0f ? (target - sampleDistances[i - 1]) / segment : 0f;
                return Vector3.Lerp(samples[i - 1], samples[i], t);
            }
        }
        return samples[samples.Length - 1];
    }

    // The point at t (0..1) of the curve's parameter, each section taking an equal share.
    public Vector3 interp(float t)
    {
        if (pts.Length < 4)
        {
            return pts.Length == 0 ? Vector3.zero : Vector3.Lerp(pts[0], pts[pts.Length - 1], t);
        }

        int numSections = pts.Length - 3;
        int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
        float u = t * numSections - currPt;

        Vector3 a = pts[currPt];
        Vector3 b = pts[currPt + 1];
        Vector3 c = pts[currPt + 2];
        Vector3 d = pts[currPt + 3];

        return .5f * (
            (-a + 3f * b - 3f * c + d) * (u * u * u)
            + (2f * a - 5f * b + 4f * c - d) * (u * u)
            + (-a + c) * u
            + 2f * b);
    }
}
