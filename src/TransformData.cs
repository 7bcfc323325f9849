/*
 * Plain holder for a transform's scale, parent, position and rotation values.
 */
using UnityEngine;

public class TransformData
{
    public Vector3 localScale;
    public Transform parent;
    public Vector3 position;
    public Quaternion rotation;
}
