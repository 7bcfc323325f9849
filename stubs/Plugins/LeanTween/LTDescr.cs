// Replacement for LeanTween's LTDescr (Dented Pixel): one running tween, configured by chained set... calls and
// advanced by the LeanTween driver; when its time is up it sets the end value and runs its onComplete callback.
using System;
using UnityEngine;

public class LTDescr
{
    public Transform trans;

    public float time;

    public float delay;

    public float passed;

    public bool orientToPath;

    public LTSpline spline;

    public Action onComplete;

    public LTDescr(Transform trans, float time)
    {
        this.trans = trans;
        this.time = time;
    }

    public LTDescr setOrientToPath(bool doesOrient)
    {
        orientToPath = doesOrient;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    // Moves the tween on by dt seconds; true once it has finished.
    internal bool Advance(float dt)
    {
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }

        passed += dt;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        Apply(ratio);
        if (ratio < 1f)
        {
            return false;
        }

        if (onComplete != null)
        {
            onComplete();
        }
        return true;
    }

    private void Apply(float ratio)
    {
        if (spline == null)
        {
            return;
        }
        Vector3 point = spline.point(ratio);
        if (orientToPath && ratio < 1f)
        {
            trans.LookAt(spline.point(Mathf.Min(1f, ratio + 0.001f)));
        }
        trans.position = point;
    }
}
