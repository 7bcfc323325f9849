/*
 * Holds one serialized Bounds value, targetBounds, for the Inspector or other code to set.
 */
using UnityEngine;

public class ResizeParticleShapeToParentMesh : MonoBehaviour {

	public Bounds targetBounds;

	
}
