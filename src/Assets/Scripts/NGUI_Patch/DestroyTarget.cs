/*
 * Destroys the assigned target, or its own GameObject when none is set.
 */
using UnityEngine;

public class DestroyTarget : MonoBehaviour
{
	public GameObject target;

	public void Destroy()
	{
		if(target == null)
		{
			target = gameObject;
		}

		Destroy(target);
	}
}
