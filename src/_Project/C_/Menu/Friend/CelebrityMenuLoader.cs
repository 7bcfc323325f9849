using UnityEngine;

public class CelebrityMenuLoader : BaseUI
{
	public UIGrid grid;
	private UIPanel parentPanel;

	private void CreateCelebrityButton(Celebrity celebrity)
	{
		var celebrityButton = NGUITools.AddChild(grid.gameObject, Resources.Load<GameObject>("Prefabs/Menu/Friend/CelebrityPopUpButton"));
		var celebrityButtonUiComponent = celebrityButton.GetComponent<CelebrityButtonUI>();
		celebrityButtonUiComponent.celebrityInfo = celebrity;
		celebrityButtonUiComponent.GetComponent<UIPanel>().depth = parentPanel.depth + 1;
	}

	private void LoadCelebrities()
	{
		foreach (var celebrity in ManagerBase<CustomEvlevoManager>.Instance.celebrityCollection.Celebrities)
		{
			CreateCelebrityButton(celebrity);
		}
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
