/*
 * Marks its object with the drop-position tag and reports its current world Y and Z.
 */
using UnityEngine;

public class DropPositions : MonoBehaviour
{
	private Transform	selfTransform;

	public float	GetDropY(){return this.selfTransform.position.y;}
	public float	GetDropZ(){return this.selfTransform.position.z;}

	void Awake()
	{
		// The tag is set in Awake so that it is in place before other objects' Start methods run.
		this.gameObject.tag	= "DropPositionObject";
		this.selfTransform	= this.transform;
	}
}
