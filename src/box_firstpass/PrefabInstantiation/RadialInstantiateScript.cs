/*
 * Creates a "Radial Root" child under a given object and fills it with copies of a prefab, rotated
 * evenly around local Z. The instance method uses the serialized fields, and Start runs it only
 * when createAtStart is set.
 */
using UnityEngine;
using FluxCore;

public class RadialInstantiate : MonoBehaviour
{
	[SerializeField]
	bool createAtStart;
	[SerializeField]
	GameObject toCreatePrefab;
	[SerializeField]
	int howManyToCreate = 1;
	
	public static GameObject Create(GameObject prefab, GameObject root, int howManyToCreate)
	{
		var radialRoot = new GameObject("Radial Root").transform;
		radialRoot.parent = root.transform;
		radialRoot.localPosition = Vector3.zero;
		radialRoot.localRotation = Quaternion.identity;
		radialRoot.localScale = Vector3.one;
		
		// The empty root is still created and returned for a count of zero or less.
		if(howManyToCreate <= 0) {
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new []{
				"Requested: ",
				howManyToCreate.ToString(),
				" radial objects. Returning the root"
			}));
			
			return radialRoot.gameObject;
		}
		
		// For 4 copies the step is 90, so the children sit at 0, 90, 180 and 270 degrees around Z.
		var step = 360f / howManyToCreate;
		for (var i = 0; i < howManyToCreate; i++)
		{
			var childTransform = NGUITools.AddChild(radialRoot.gameObject, prefab).transform;
			
			// Activated in case the prefab is saved inactive.
			childTransform.gameObject.SetActive(true);
			childTransform.localPosition = Vector3.zero;
			childTransform.localEulerAngles = Vector3.forward * step * i;
		}
		
		return radialRoot.gameObject;
	}
	
	[ContextMenu("Create")]
	public GameObject Create()
	{
		return Create(toCreatePrefab, gameObject, howManyToCreate);
	}
	
	void Start()
	{
		if (createAtStart)
		{
			// The prefab null check happens only here, not in the static Create.
			if(toCreatePrefab == null) {
				SingletonComponent<LogManager>.Instance.logError("ToCreatePrefab is null");
				return;
			}
			
			Create();
		}
	}
}
