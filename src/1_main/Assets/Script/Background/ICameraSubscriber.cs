using UnityEngine;

/// <summary>
/// Told by the CameraScrollController when the camera moves, with the distance it moved.
/// </summary>
public interface ICameraSubscriber
{
    void CameraPositionChanged(Vector3 deltaPosition);
}
