using System;
using UnityEngine;

/// <summary>
/// A range of floats set in the inspector; GetRandom picks a value in it.
/// </summary>
[Serializable]
public class FloatRange
{
    public float min;
    public float max;

    public float GetRandom()
    {
        return UnityEngine.Random.Range(min, max);
    }
}
