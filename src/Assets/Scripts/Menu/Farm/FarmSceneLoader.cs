/*
 * Builds the farm scene on Start: it lets the FarmManager unlock its entity instances, loads the
 * entity template prefab, spawns one ingame object per non-seed instance under this transform,
 * places the character and sets a standard downward gravity. The previous gravity is kept in
 * oldGravity and restored in OnDestroy.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class FarmSceneLoader : MonoBehaviour
{
	// Props
	private List<FarmEntityIngameBase> ingameFarmEntityList;
	private GameObject farmEntityIngameTemplate;
	private Vector3 oldGravity;

	// Singleton
	public static FarmSceneLoader Instance
	{
		get; private set;
	}

	// Unity functions
	private void Start()
	{
		if(Instance != null)
		{
			LogManager.Instance.logError("Multiple instances of FarmSceneLoader");
			return;
		}
		
		Instance = this;

		ManagerBase<FarmManager>.Instance.unlockViableFarmEntityInstances();

		farmEntityIngameTemplate = Resources.Load<GameObject>("Prefabs/Menu/Farm/FarmEntityIngameTemplate");

		createFarmScene();

		// Init SNPocky
		GameObject pocky = ManagerBase<CharacterManager>.Instance.GetEvlevoForFarm(new Vector3(-2.5f, 0, 12));
		pocky.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

		oldGravity = Physics.gravity;
		Physics.gravity = new Vector3(0f, -9.81f, 0f);
	}
	private void OnDestroy()
	{
		Instance = null;
		Physics.gravity = oldGravity;
	}
	
	private void createFarmScene()
	{
		// Entities left from an earlier build are destroyed before the list is rebuilt, so a
		// second call replaces the scene rather than duplicating it.
		if(ingameFarmEntityList != null && ingameFarmEntityList.Count > 0)
		{
			LogManager.Instance.logWarning("CreateFarmScene called multiple times without getting cleaned");
			foreach(FarmEntityIngameBase ingameFarmEntity in ingameFarmEntityList)
			{
				Util.SafetyDestroy(ingameFarmEntity.gameObject);
			}
		}
		ingameFarmEntityList = new List<FarmEntityIngameBase>();

		foreach(FarmEntityInstance farmEntity in ManagerBase<FarmManager>.Instance.FarmEntityInstanceList)
		{
			if(farmEntity.FarmEntityBase.EntityType == FarmEntityType.Seed)
			{
				LogManager.Instance.logError("FarmSeed's can't be FarmEntityInstances. Skipping...");
				continue;
			}

			GameObject template = getFarmEntityIngameTemplate();
			template.transform.parent = transform;
			// The entity's own type chooses which ingame script is attached to the fresh template,
			// and initialize hands that script the instance data.
			FarmEntityIngameBase ingameFarmEntity = farmEntity.FarmEntityBase.addIngameScript(template);
			ingameFarmEntity.initialize(farmEntity);
			ingameFarmEntityList.Add(ingameFarmEntity);
		}
	}

	public GameObject getFarmEntityIngameTemplate()
	{
		// When the prefab failed to load, an empty object with an Animation component is created
		// instead.
		return (farmEntityIngameTemplate == null) ? new GameObject("FarmEntityIngameTemplate", typeof(Animation)) : Instantiate(farmEntityIngameTemplate);
	}
}
