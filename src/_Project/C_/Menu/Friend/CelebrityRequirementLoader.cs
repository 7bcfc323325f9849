/*
 * Builds one CelebrityRequirementUI child per entry in requirementList under the UIGrid on the
 * same object, and then lays the grid out.
 */
using System.Collections.Generic;
using com.calnero.requirements;
using UnityEngine;

public class CelebrityRequirementLoader : BaseUI
{
	private UIGrid grid;
	public List<Requirement> requirementList = new List<Requirement>();

	private void Start()
	{
		grid = gameObject.GetComponent<UIGrid>();
		foreach (var req in requirementList)
		{
			// Each entry is wrapped separately so one failing requirement does not stop the rest;
			// only a generic message is logged.
			try
			{
				CreateRequirementUI(req);
			}
			catch (System.Exception)
			{
				LogManager.Instance.logError("CreateRequirementUI exception");
			}
		}
		grid.Reposition();
	}

	private void CreateRequirementUI(Requirement req)
	{
		// The prefab is loaded and instantiated for each requirement. Its requirement is set right
		// away, before that child's Start runs.
		var requirementGameObject = Instantiate(Resources.Load<GameObject>("Prefabs/Menu/Friend/CelebrityRequirementUI"));
		Util.SetUiParent(requirementGameObject, grid.gameObject);
		var requirement = requirementGameObject.GetComponent<CelebrityRequirementUI>();
		requirement.requirement = req;
	}
}
