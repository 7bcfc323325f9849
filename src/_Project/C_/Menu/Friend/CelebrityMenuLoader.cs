/*
 * Fills a grid with one CelebrityButtonUI per celebrity in the manager's collection. Each button
 * gets its own panel one depth above the enclosing panel, so it draws on top of it.
 */
using UnityEngine;

public class CelebrityMenuLoader : BaseUI
{
	public UIGrid grid;
	private UIPanel parentPanel;

	/// <summary>
	/// celebrityInfo is set straight after creation, before the button's own Start reads it;
	/// parentPanel must already be resolved here.
	/// </summary>
	private void CreateCelebrityButton(Celebrity celebrity)
	{
		var celebrityButton = grid.gameObject.AddChild("Prefabs/Menu/Friend/CelebrityPopUpButton");
		var celebrityButtonUiComponent = NGUITools.AddMissingComponent<CelebrityButtonUI>(celebrityButton);
		celebrityButtonUiComponent.celebrityInfo = celebrity;
		NGUITools.AddMissingComponent<UIPanel>(celebrityButton).depth = parentPanel.depth + 1;
	}

	private void LoadCelebrities()
	{
		foreach (var celebrity in ManagerBase<CustomEvlevoManager>.Instance.celebrityCollection.Celebrities)
		{
			CreateCelebrityButton(celebrity);
		}
		// Repositions once, after every button has been added.
		grid.Reposition();
	}

	private void Start()
	{
		Init();
		parentPanel = gameObject.GetComponentInParent<UIPanel>();
		if (grid == null)
		{
			grid = gameObject.GetComponentInChildren<UIGrid>();
		}
		LoadCelebrities();
	}
}
