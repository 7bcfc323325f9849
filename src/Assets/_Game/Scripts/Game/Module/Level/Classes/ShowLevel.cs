using UnityEngine;

public class ShowLevel : BaseUI
{
	public enum LevelType
	{
		Prev = 0,
		Current = 1,
		Next = 2
	}

	public UILabel levelDisplayLabel;

	public LevelType levelType;

	private void Start()
	{
		Init();
		if (levelDisplayLabel == null)
		{
			levelDisplayLabel = base.gameObject.GetComponentInChildren<UILabel>();
		}
		int num = ManagerBase<LevelManager>.Instance.Level;
		switch (levelType)
		{
		case LevelType.Prev:
			num--;
			break;
		case LevelType.Next:
			num++;
			break;
		}
		levelDisplayLabel.text = num.ToString();
	}
}
