/*
 * Resizes the box collider to the width and height computed by the base class, which sets its
 * depth to zero.
 */
using UnityEngine;

public class FitBoxColliderToOrthoCamera : FitToOrthoCameraBase<BoxCollider>
{
	public override void Fit(BoxCollider toFitObject)
	{
		Vector2 widthHeight = GetToFitWidthHeight(toFitObject);
		toFitObject.size = new Vector3(widthHeight.x, widthHeight.y);
	}
}
