using UnityEngine;

/// <summary>
/// A component the TouchManager hands the touches that hit its game object.
/// </summary>
public interface ITouchSubscriber
{
    void TouchDetected(Touch touch);
}
